using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Visual;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace TELBEZO.Hive.Cms.Revit.Extensions
{
    /// <summary>
    /// The members of DocumentExtensions that its other pieces call and that none of them holds.
    /// </summary>
    internal static partial class DocumentExtensions
    {
        /// <summary>
        /// The project the element loader works on, registered by it before any load.
        /// </summary>
        internal static Document LoadTargetDocument { get; private set; }

        internal static void SetDocument(Document document) => LoadTargetDocument = document;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ThrowIfNullOrDisposed(this Document document)
        {
            if (document == null) throw new ArgumentNullException(nameof(document));
            if (!document.IsValidObject) throw new ObjectDisposedException(nameof(document), "The document has been closed.");
        }

        /// <summary>
        /// Loads the appearance assets of the open documents, so the rendering assets read while copying materials are complete.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CacheAssetObjects(this Document document)
        {
            document.ThrowIfNullOrDisposed();
            document.Application.GetAssets(AssetType.Appearance);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static IEnumerable<Element> GetLineStyles(this Document document)
        {
            return new FilteredElementCollector( document ).OfClass( typeof( GraphicsStyle ) ).ToElements();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static IEnumerable<Element> GetLinePatterns(this Document document)
        {
            return new FilteredElementCollector( document ).OfClass( typeof( LinePatternElement ) ).ToElements();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static IEnumerable<Element> GetViewFilters(this Document document)
        {
            return new FilteredElementCollector( document ).OfClass( typeof( ParameterFilterElement ) ).ToElements();
        }
    }
}

/*
 * Copies materials between two open Revit documents and gathers the kinds of elements that can be
 * shared between them. The material copy either duplicates a missing material or overwrites an
 * existing one's graphic properties in place. It then reconciles the material's appearance,
 * structural and thermal assets, asking a name helper for a free name before renaming any asset it
 * copies. FindCopy maps an element of one document to its counterpart in another by name, or by
 * sheet number for sheets. GetSupportedSharedElements concatenates the results of the per-kind
 * collectors into one list.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace TELBEZO.Hive.Cms.Revit.Extensions
{
    internal static partial class DocumentExtensions
    {
        /// <summary>
        /// Returns the id of the material in otherDoc that stands for item. That is a fresh copy
        /// when no material there has the same name, otherwise the id of the existing material,
        /// whose data is then overwritten. It calls CopyElements and sets element properties, so
        /// otherDoc must have an open transaction while this runs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ElementId Copy( Document currentDocument, Document otherDoc, Material item, CopyPasteOptions options)
        {
            ElementId copiedElementId = ElementId.InvalidElementId;

            // Only non-type Material elements of the target are scanned. The test at the next step
            // is an exact, case-sensitive name match, and the first hit wins.
            FilteredElementCollector existingMaterials = new FilteredElementCollector( otherDoc ).WhereElementIsNotElementType().OfClass( typeof( Material ) );
            Material existing = null;
            foreach ( Material mat in existingMaterials )
            {
                if (mat.Name.Equals( item.Name ) )
                {
                    existing = mat;
                    break;
                }
            }

            if (existing == null)
            {
                // Single throws if CopyElements returns anything other than exactly one id, so a
                // failed copy surfaces as an exception rather than as InvalidElementId.
                copiedElementId = ElementTransformUtils.CopyElements( currentDocument, new List<ElementId>() { item.Id }, otherDoc, Transform.Identity, options ).Single();
            }
            else
            {
                // This id is returned even if none of the property updates below succeed.
                copiedElementId = existing.Id;
                // Material exists, so only update it's data
                // Need to wrap in try catch as some properties area read only but cannot check without trying to set
                try
                {
                    // The setters run in order, and the first one that throws skips every later
                    // setter in this block. For example, a throw on Smoothness leaves Color
                    // through SurfaceForegroundPatternColor unchanged.
                    existing.MaterialCategory = item.MaterialCategory;
                    existing.MaterialClass = item.MaterialClass;
                    existing.Smoothness = item.Smoothness;
                    existing.Color = item.Color;
                    existing.Transparency = item.Transparency;
                    existing.Shininess = item.Shininess;
                    existing.CutBackgroundPatternColor = item.CutBackgroundPatternColor;
                    existing.CutForegroundPatternColor = item.CutForegroundPatternColor;
                    existing.SurfaceBackgroundPatternColor = item.SurfaceBackgroundPatternColor;
                    existing.SurfaceForegroundPatternColor = item.SurfaceForegroundPatternColor;
                }
                catch
                {

                }

                // The pattern ids sit in a block of their own, so a throw among the colour setters
                // above cannot stop them, and the reverse also holds.
                try
                {
                    existing.CutBackgroundPatternId = item.CutBackgroundPatternId;
                    existing.CutForegroundPatternId = item.CutForegroundPatternId;
                    existing.SurfaceBackgroundPatternId = item.SurfaceBackgroundPatternId;
                    existing.SurfaceForegroundPatternId = item.SurfaceForegroundPatternId;
                }
                catch
                {

                }

            }

            // Each of the three asset sections follows one pattern. It resolves the source asset
            // in currentDocument and computes a free name in otherDoc. For an existing material it
            // replaces the asset only when the contents differ; for a new material it copies the
            // asset.
            ElementId appearanceAssetId = item.AppearanceAssetId;
            if (null != appearanceAssetId)
            {
                AppearanceAssetElement appearanceElem = currentDocument.GetElement( appearanceAssetId ) as AppearanceAssetElement;
                if (null != appearanceElem)
                {
                    string name = appearanceElem.Name;
                    // This is computed before any copy is made. Item1 is true only when the source
                    // name is already taken in otherDoc, and Item2 is the name to use in that
                    // case.
                    Tuple<bool, string> nameData = GetAppearanceAssetName( otherDoc, name );
                    // Check to see Appearance Asset is the same
                    if (existing != null)
                    {
                        // Looks up the asset the existing material already points at. If that
                        // lookup gives nothing or a non-appearance element, nothing is copied and
                        // the material keeps its current asset id.
                        AppearanceAssetElement existingAppearanceElement = otherDoc.GetElement( existing.AppearanceAssetId ) as AppearanceAssetElement;
                        if (null != existingAppearanceElement)
                        {
                            // A copy is made only when AppearanceAssetsMatch reports a difference.
                            // The copy is then attached to the existing material and, if its name
                            // collided, renamed to the name chosen before the copy.
                            if (!AppearanceAssetsMatch( existingAppearanceElement, appearanceElem ))
                            {
                                ElementId newAppearanceAssetId = ElementTransformUtils.CopyElements( currentDocument, new List<ElementId>() { appearanceAssetId }, otherDoc, Transform.Identity, options ).Single();
                                existing.AppearanceAssetId = newAppearanceAssetId;
                                Element appAsset = otherDoc.GetElement( newAppearanceAssetId );
                                if (null != appAsset && nameData.Item1)
                                {
                                    appAsset.Name = nameData.Item2;
                                }
                            }
                        }
                    }
                    else
                    {
                        // For a newly copied material the asset is copied on its own. The returned
                        // id is not stored and no rename is applied here.
                        ElementTransformUtils.CopyElements( currentDocument, new List<ElementId>() { appearanceAssetId }, otherDoc, Transform.Identity, options ).Single();
                    }
                }
            }

            ElementId structureElementId = item.StructuralAssetId;
            if (null != structureElementId)
            {
                // GetElement followed by an "as" cast yields null when the id resolves to nothing
                // or to something other than a property set, and that skips the whole section.
                PropertySetElement structureElement = currentDocument.GetElement( structureElementId ) as PropertySetElement;
                if (null != structureElement)
                {
                    StructuralAsset structureAsset = structureElement.GetStructuralAsset();
                    if (null != structureAsset)
                    {
                        string name = structureAsset.Name;
                        Tuple<bool, string> nameData = GetStructuralAssetName( otherDoc, name );
                        // Check to see structural asset is the same
                        if (existing != null)
                        {
                            PropertySetElement existingStructureElement = otherDoc.GetElement( existing.StructuralAssetId ) as PropertySetElement;
                            if (null != existingStructureElement)
                            {
                                // The comparison uses StructuralAsset.Equals. When it reports
                                // false, the source property set is copied, attached to the
                                // existing material, and renamed if its name was taken.
                                if (!existingStructureElement.GetStructuralAsset().Equals( structureAsset ))
                                {
                                    ElementId newStructureAssetId = ElementTransformUtils.CopyElements( currentDocument, new List<ElementId>() { structureElementId }, otherDoc, Transform.Identity, options ).Single();
                                    existing.StructuralAssetId = newStructureAssetId;
                                    Element structureAsset2 = otherDoc.GetElement( newStructureAssetId );
                                    if (null != structureAsset2 && nameData.Item1)
                                    {
                                        structureAsset2.Name = nameData.Item2;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // The copied property set's id is discarded and it keeps its source
                            // name.
                            ElementTransformUtils.CopyElements( currentDocument, new List<ElementId>() { structureElementId }, otherDoc, Transform.Identity, options ).Single();
                        }
                    }
                }
            }

            // Mirrors the structural section step for step, using the thermal asset and its own
            // naming helper.
            ElementId thermalElementId = item.ThermalAssetId;
            if (null != thermalElementId)
            {
                PropertySetElement thermalElement = currentDocument.GetElement( thermalElementId ) as PropertySetElement;
                if (null != thermalElement)
                {
                    ThermalAsset thermalAsset = thermalElement.GetThermalAsset();
                    if (null != thermalAsset)
                    {
                        string name = thermalAsset.Name;
                        Tuple<bool, string> nameData = GetThermalAssetName( otherDoc, name );
                        // Check to see thermal asset is the same
                        if (existing != null)
                        {
                            PropertySetElement existingThermalElement = otherDoc.GetElement( existing.ThermalAssetId ) as PropertySetElement;
                            if (null != existingThermalElement)
                            {
                                // The comparison uses ThermalAsset.Equals. A mismatch copies the
                                // source property set, attaches it to the existing material, and
                                // renames it when the name collided.
                                if (!existingThermalElement.GetThermalAsset().Equals( thermalAsset ))
                                {
                                    ElementId newThermalAssetId = ElementTransformUtils.CopyElements( currentDocument, new List<ElementId>() { thermalElementId }, otherDoc, Transform.Identity, options ).Single();
                                    existing.ThermalAssetId = newThermalAssetId;
                                    Element thermalAsset2 = otherDoc.GetElement( newThermalAssetId );
                                    if (null != thermalAsset2 && nameData.Item1)
                                    {
                                        thermalAsset2.Name = nameData.Item2;
                                    }
                                }
                            }
                        }
                        else
                        {
                            ElementTransformUtils.CopyElements( currentDocument, new List<ElementId>() { thermalElementId }, otherDoc, Transform.Identity, options ).Single();
                        }
                    }
                }
            }

            return copiedElementId;
        }

        /// <summary>
        /// Finds an appearance asset name that is unused in doc. It tries originalName, then
        /// originalName_1, _2 and so on, until no AppearanceAssetElement carries it. Example: with
        /// "Brick" and "Brick_1" taken it returns (true, "Brick_2"); with "Brick" free it returns
        /// (false, "Brick").
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Tuple<bool, string> GetAppearanceAssetName(Document doc, string originalName)
        {
            FilteredElementCollector collector = new FilteredElementCollector( doc );
            IList<AppearanceAssetElement> assets = collector.OfClass( typeof( AppearanceAssetElement ) ).Cast<AppearanceAssetElement>().ToList();

            bool isRepeat = false;
            string nameToUse = originalName;
            int counter = 1;
            do
            {
                // Every pass rescans the full list, so a suffix that is itself taken moves on to
                // the next number.
                isRepeat = assets.Where( x => x.Name == nameToUse ).Any();
                if ( isRepeat )
                {
                    nameToUse = $"{ originalName }_{ counter }";
                    ++counter;
                }
            }
            while (isRepeat);

            return Tuple.Create<bool, string>( originalName != nameToUse, nameToUse );
        }

        /// <summary>
        /// Suffixes are counted from _0, once per property set whose structural asset is named
        /// originalName. Trace: one match gives "Steel_0" with counter 1; a second match gives
        /// "Steel_1" with counter 2. With no match the name is returned unchanged and Item1 is
        /// false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Tuple<bool, string> GetStructuralAssetName(Document doc, string originalName)
        {
            FilteredElementCollector collector = new FilteredElementCollector( doc );
            IList<Element> assets = collector.OfClass( typeof( PropertySetElement ) ).ToElements();

            string nameToUse = originalName;
            int counter = new int();
            foreach ( PropertySetElement asset in assets )
            {
                // Any exception raised while reading a property set's structural asset is
                // swallowed, so that element simply counts as no match.
                try
                {
                    StructuralAsset structuralAsset = asset.GetStructuralAsset();
                    if (null != structuralAsset && structuralAsset.Name == originalName)
                    {
                        nameToUse = $"{ originalName }_{ counter }";
                        counter++;
                    }
                }
                catch
                {

                }
            }

            // A suffixed name that another asset already holds moves on to the next suffix.
            while (originalName != nameToUse && assets.Any( x => x.Name == nameToUse ))
            {
                // This loop compares element Names rather than the structural asset names counted
                // above. It runs only when a suffix was already chosen.
                nameToUse = $"{ originalName }_{ counter }";
                counter++;
            }

            return Tuple.Create<bool, string>( originalName != nameToUse, nameToUse );
        }

        /// <summary>
        /// Works like GetStructuralAssetName but counts property sets by their thermal asset name.
        /// Suffixes start at _0, and a property set whose thermal asset cannot be read is skipped
        /// by the empty catch.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Tuple<bool, string> GetThermalAssetName(Document doc, string originalName)
        {
            FilteredElementCollector collector = new FilteredElementCollector( doc );
            IList<Element> assets = collector.OfClass( typeof( PropertySetElement ) ).ToElements();

            string nameToUse = originalName;
            int counter = new int();
            foreach ( PropertySetElement asset in assets )
            {
                try
                {
                    ThermalAsset structuralAsset = asset.GetThermalAsset();
                    if (null != structuralAsset && structuralAsset.Name == originalName)
                    {
                        nameToUse = $"{ originalName }_{ counter }";
                        counter++;
                    }
                }
                catch
                {

                }
            }

            // A suffixed name that another asset already holds moves on to the next suffix.
            while (originalName != nameToUse && assets.Any( x => x.Name == nameToUse ))
            {
                nameToUse = $"{ originalName }_{ counter }";
                counter++;
            }

            return Tuple.Create<bool, string>( originalName != nameToUse, nameToUse );
        }

        /// <summary>
        /// Returns the id of the element in otherDocument that corresponds to id in
        /// currentDocument. Element types are matched by Name and FamilyName; views are matched by
        /// sheet number or by view type and name. It returns null when id does not resolve, when
        /// the element is neither an ElementType nor a View, or when no counterpart exists.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static ElementId FindCopy(this Document currentDocument, ElementId id, Document otherDocument)
        {
            currentDocument.ThrowIfNullOrDisposed();
            otherDocument.ThrowIfNullOrDisposed();

            Element element = currentDocument.GetElement( id );
            if (null == element) return null;

            ElementType type = element as ElementType;
            if (null != type)
            {
                // An unmatched type falls through to the view check, which it fails, so the result
                // is null.
                ElementType copyType= otherDocument.GetSimilarInstanceByNameAndFamily( type );
                if (null != copyType) return copyType.Id;
            }

            View view = element as View;
            if (null != view)
            {
                View copyView = otherDocument.GetSimilarInstanceOf( view );
                if (null != copyView) return copyView.Id;
            }
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static IEnumerable<Element> GetSupportedSharedElements(this Document document)
        {
            // The lists are appended in this fixed order, and no de-duplication is done across
            // them.
            document.ThrowIfNullOrDisposed();
            List<Element> supportElementTypes = new List<Element>();
            supportElementTypes.AddRange( document.GetViewElements() );
            supportElementTypes.AddRange( document.GetLineStyles() );
            supportElementTypes.AddRange( document.GetFamilyTypes() );
            supportElementTypes.AddRange( document.GetLinePatterns() );
            supportElementTypes.AddRange( document.GetFillPatterns() );
            supportElementTypes.AddRange( document.GetFilledRegionTypes() );
            supportElementTypes.AddRange( document.GetViewTemplates() );
            supportElementTypes.AddRange( document.GetViewFilters() );
            supportElementTypes.AddRange( document.GetTextNoteTypes() );
            supportElementTypes.AddRange( document.GetDimensionTypes() );
            return supportElementTypes;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static IEnumerable<Element> GetTextNoteTypes(this Document document)
        {
            // Returns every TextNoteType in the document.
            FilteredElementCollector collector = new FilteredElementCollector( document );
            IList<TextNoteType> textNoteTypes = collector.OfClass( typeof( TextNoteType ) ).Cast<TextNoteType>().ToList();
            return textNoteTypes ?? new List<TextNoteType>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static IEnumerable<Element> GetDimensionTypes(this Document document)
        {
            FilteredElementCollector collector = new FilteredElementCollector( document );
            // Keeps only dimension types whose Name differs from their FamilyName, with each Id
            // added once. A type whose name equals its family name is dropped.
            IList<DimensionType> dimensionTypes = collector.OfClass( typeof( DimensionType ) ).Cast<DimensionType>().ToList();
            IList<DimensionType> results = new List<DimensionType>();
            if (dimensionTypes == null)
            {
                return results;
            }
            foreach ( DimensionType dimensionType in dimensionTypes )
            {
                if (dimensionType.FamilyName != dimensionType.Name && !results.Where( x => x.Id == dimensionType.Id ).Any())
                {
                    if (null != dimensionType)
                    {
                        results.Add( dimensionType );
                    }
                }
            }
            return results;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static IEnumerable<Element> GetFilledRegionTypes(this Document document)
        {
            // Returns every FilledRegionType in the document.
            FilteredElementCollector collector = new FilteredElementCollector( document );
            IList<FilledRegionType> filledRegionTypes = collector.OfClass( typeof( FilledRegionType ) ).Cast<FilledRegionType>().ToList();
            return filledRegionTypes ?? new List<FilledRegionType>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static IEnumerable<Element> GetFillPatterns(this Document document)
        {
            // Returns every FillPatternElement in the document.
            FilteredElementCollector collector = new FilteredElementCollector( document );
            IList<FillPatternElement> fillPatterns = collector.OfClass( typeof( FillPatternElement ) ).Cast<FillPatternElement>().ToList();
            return fillPatterns ?? new List<FillPatternElement>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static IEnumerable<Element> GetViewTemplates(this Document document)
        {
            FilteredElementCollector collector = new FilteredElementCollector( document );
            // The collector also yields derived view classes such as sheets and schedules. Only
            // those flagged IsTemplate are kept.
            IList<View> viewsAndViewSheets = collector.OfClass( typeof( View ) ).Cast<View>().ToList();
            IList<Element> results = new List<Element>();
            foreach ( View view in viewsAndViewSheets )
            {
                if (view.IsTemplate)
                {
                    results.Add( view );
                }
            }
            return results;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static IEnumerable<Element> GetFamilyTypes(this Document document)
        {
            // The class filter selects the listed system and MEP type classes, among others, and
            // it is ANDed with the category filter below.
            document.ThrowIfNullOrDisposed();
            ElementMulticlassFilter typeFilter = new ElementMulticlassFilter( new List<Type>()
                { typeof( WallType ), typeof( RoofType ), typeof( FloorType ), typeof( CeilingType ),
                typeof( PipeType ), typeof( DuctType ), typeof( ConduitType ), typeof( CableTrayType ), typeof( StairsType ), typeof( RailingType ),
                typeof( GroupType ), typeof( MullionType ), typeof( SlabEdgeType ), typeof( WallSweep ), typeof( FasciaType ), typeof( GutterType ) } );

            // The true argument inverts the category filter, so elements of this category are
            // excluded. The AND therefore keeps elements of the listed classes that fall outside
            // it.
            ElementCategoryFilter catFilter = new ElementCategoryFilter( (BuiltInCategory)( -2000097 ), true );
            LogicalAndFilter filter = new LogicalAndFilter( typeFilter, catFilter );


            FilteredElementCollector collector = new FilteredElementCollector( document );
            collector.WherePasses( filter );

            // WhereElementIsElementType narrows this same collector and returns it unevaluated, so
            // the query runs when the caller enumerates the result.
            return collector.WhereElementIsElementType();
        }


        /// <summary>
        /// Looks for a family in the current document by name
        /// </summary>
        /// <param name="document"></param>
        /// <param name="familyName"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Family GetFamilyByName(this Document document, string familyName)
        {
            // Whitespace-only names are rejected the same way as null or empty ones. Otherwise the
            // first Family whose Name matches exactly is returned, or null when none matches.
            if (string.IsNullOrWhiteSpace( familyName )) throw new ArgumentNullException( familyName );

            FilteredElementCollector collector = new FilteredElementCollector( document );
            collector.OfClass( typeof( Family ) );

            IEnumerable<Family> families = collector.Cast<Family>();

            return families.FirstOrDefault( f => f.Name == familyName );
        }

        /// <summary>
        /// Looks for a instance in the document of the same type based off of name and family name
        /// </summary>
        /// <param name="document"></param>
        /// <param name="typeToFind"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ElementType GetSimilarInstanceByNameAndFamily(this Document document, ElementType typeToFind)
        {
            document.ThrowIfNullOrDisposed();
            if (null == typeToFind) throw new ArgumentNullException( nameof( typeToFind ) );

            FilteredElementCollector collector = new FilteredElementCollector( document );
            collector.OfClass( typeof( ElementType ) );

            // The first type whose Name and FamilyName both match exactly is returned. Any
            // exception while reading a candidate is swallowed, and that candidate is skipped.
            foreach ( ElementType elementType in collector.ToElements().Cast<ElementType>().ToList() )
            {
                try
                {
                    if (elementType.Name.Equals( typeToFind.Name ) && elementType.FamilyName.Equals( typeToFind.FamilyName ))
                    {
                        return elementType;
                    }
                }
                catch { }
            }

            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static View GetSimilarInstanceOf(this Document document, View viewToFind)
        {
            document.ThrowIfNullOrDisposed();
            if (null == viewToFind) throw new ArgumentNullException( nameof( viewToFind ) );

            FilteredElementCollector collector = new FilteredElementCollector( document );
            List<View> viewsInDb = collector.OfClass( typeof( View ) ).ToElements().Cast<View>().ToList();

            // Sheets are matched only by SheetNumber. Non-sheet views give a null number, so they
            // never match a sheet whose number is set.
            ViewSheet viewSheetToFind = viewToFind as ViewSheet;
            if (null != viewSheetToFind)
            {
                return viewsInDb.FirstOrDefault( x => (x as ViewSheet)?.SheetNumber == viewSheetToFind.SheetNumber );
            }

            // Any other view needs the same ViewType and an exact Name match, and the first view
            // in collector order wins.
            return viewsInDb.FirstOrDefault( x => (x.ViewType == viewToFind.ViewType && x.Name == viewToFind.Name) );
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static IEnumerable<View> GetViewElements(this Document document)
        {
            document.ThrowIfNullOrDisposed();
            // Only drafting views, schedules and sheets are collected. The view-independent filter
            // drops elements owned by a particular view.
            ElementMulticlassFilter multiClassFilter = new ElementMulticlassFilter( new List<Type>() { typeof( ViewDrafting ),
                typeof( ViewSchedule ), typeof( ViewSheet ) } );

            FilteredElementCollector collector = new FilteredElementCollector( document );
            collector.WherePasses( multiClassFilter );
            collector.WhereElementIsViewIndependent();

            List<View> viewElements = collector.ToElements().Cast<View>().ToList();
            List<View> providedViews = new List<View>();

            foreach ( View x in viewElements )
            {
                // Only views that Revit accepts for thumbnail creation are returned, and the rest
                // are dropped without notice.
                if (x.CheckIsAcceptableToCreateThumbnail())
                {
                    providedViews.Add( x );
                }
            }
            return providedViews;
              
        }
    }
}

/*
 * Copies a group type into another document together with the attached detail group types
 * available for it, and returns the first id Revit reports for the copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using System.Runtime.CompilerServices;

namespace TELBEZO.Hive.Cms.Revit.Extensions
{
    internal static class GroupTypeExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static ElementId ConvertGroupTypeToModelType(this GroupType groupType, Document document, CopyPasteOptions options)
        {
            if (groupType == null) throw new ArgumentNullException(nameof(groupType));

            var ids = new List<ElementId> { groupType.Id };
            List<ElementId> detailIds = groupType.GetAdditionalInstanceIds();
            ids.AddRange(detailIds);

            // First() takes the first id from the copy result and throws InvalidOperationException
            // if nothing was copied.
            return ElementTransformUtils.CopyElements(groupType.Document, ids, document, Transform.Identity, options).First();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<ElementId> GetAdditionalInstanceIds(this GroupType groupType)
        {
            if (groupType == null) throw new ArgumentNullException(nameof(groupType));

            var additionalInstances = new List<ElementId>();
            // The attached detail group type ids are added to the copy list so the destination
            // document receives them along with the group type.
            var availableDetailTypeIds = groupType.GetAvailableAttachedDetailGroupTypeIds();
            additionalInstances.AddRange(availableDetailTypeIds.ToList());
            return additionalInstances;
        }
    }
}

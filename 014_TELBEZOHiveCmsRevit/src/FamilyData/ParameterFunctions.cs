using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using TELBEZO.Revit.FamilyUtilsData;

namespace TELBEZO.Revit.FamilyUtils
{
    /// <summary>
    /// Reads the parameters of a family's types and their values.
    /// </summary>
    public class ParameterFunctions
    {
        private readonly string callerName;
        private readonly Document document;

        /// <summary>
        /// Functions for a family document; callerName names the calling code in error messages, and the document
        /// is used when a call passes none.
        /// </summary>
        public ParameterFunctions(string callerName, Document document)
        {
            this.callerName = callerName;
            this.document = document;
        }

        /// <summary>
        /// Every type of the family (FamilyManager.Types) with the parameters of its type element and their values;
        /// parameterNames (null for all) keeps only the parameters named in it, compared without regard to case.
        /// A document that is not a family gives no types.
        /// </summary>
        public ParamValuesForAllTypesDS GetAllParamValuesForAllTypes(Document doc, ICollection<string> parameterNames, bool includeReadOnlyParameters, bool includeBuiltInParameters)
        {
            doc = doc ?? this.document;
            if (doc == null)
            {
                throw new ArgumentNullException(nameof(doc), this.callerName + ": no family document.");
            }

            var result = new ParamValuesForAllTypesDS();
            if (!doc.IsFamilyDocument || doc.FamilyManager == null)
            {
                return result;
            }

            var names = parameterNames == null ? null : new HashSet<string>(parameterNames, StringComparer.OrdinalIgnoreCase);
            foreach (FamilyType familyType in doc.FamilyManager.Types)
            {
                var typeRow = result.Type.AddTypeRow(familyType.Name);
                FamilySymbol typeElement = FamilyFunctions.FindTypeElement(doc, familyType.Name);
                if (typeElement == null)
                {
                    continue;
                }

                foreach (Parameter parameter in typeElement.GetOrderedParameters())
                {
                    bool isBuiltIn = parameter.Id != ElementId.InvalidElementId && parameter.Id.IntegerValue < 0;
                    if ((names != null && !names.Contains(parameter.Definition.Name))
                        || (!includeReadOnlyParameters && parameter.IsReadOnly)
                        || (!includeBuiltInParameters && isBuiltIn))
                    {
                        continue;
                    }

                    AddParameter(result, typeRow, typeElement, parameter);
                }
            }

            result.AcceptChanges();
            return result;
        }

        /// <summary>
        /// Adds a type parameter of a type element, with its definition and value.
        /// </summary>
        private static void AddParameter(ParamValuesForAllTypesDS result, ParamValuesForAllTypesDS.TypeRow typeRow, Element typeElement, Parameter parameter)
        {
            Definition definition = parameter.Definition;
            BuiltInParameterGroup group = definition.ParameterGroup;
            string unitTypeId = GetUnitTypeId(parameter);
            string specTypeId = definition.GetDataType().TypeId ?? string.Empty;
            string groupTypeId = definition.GetGroupTypeId().TypeId ?? string.Empty;

            var row = result.Parameter.AddParameterRow(
                typeRow,
                definition.Name,
                (int)group,
                group.ToString(),
                group.ToString(),
                (int)parameter.StorageType,
                definition.ParameterType.ToString(),
                (int)definition.ParameterType,
                parameter.StorageType.ToString(),
                false,
                parameter.IsReadOnly,
                string.Empty,
                string.Empty,
                -1,
                parameter.IsShared,
                false,
                parameter.Id.IntegerValue,
                parameter.IsShared ? parameter.GUID.ToString() : string.Empty,
                definition.ParameterType.ToString(),
                true,
                false,
                false,
                typeElement.Id.IntegerValue,
                unitTypeId,
                WithoutVersion(unitTypeId),
                specTypeId,
                WithoutVersion(specTypeId),
                groupTypeId,
                WithoutVersion(groupTypeId),
                string.Empty);

            // No display unit number is read; the unit is in UnitTypeId.
            row.SetDisplayUnitTypeIDNull();

            if (!parameter.HasValue)
            {
                row.SetValueAsStringNull();
                row.SetValueInSystemUnitsNull();
                return;
            }

            row.ValueAsString = parameter.StorageType == StorageType.String ? parameter.AsString() : parameter.AsValueString();
            if (parameter.StorageType == StorageType.Double)
            {
                row.ValueInSystemUnits = parameter.AsDouble();
            }
            else if (parameter.StorageType == StorageType.Integer)
            {
                row.ValueInSystemUnits = parameter.AsInteger();
            }
            else
            {
                row.SetValueInSystemUnitsNull();
            }
        }

        /// <summary>
        /// The unit type id of a number with a unit; empty for other parameters.
        /// </summary>
        private static string GetUnitTypeId(Parameter parameter)
        {
            if (parameter.StorageType != StorageType.Double)
            {
                return string.Empty;
            }

            try
            {
                return parameter.GetUnitTypeId().TypeId ?? string.Empty;
            }
            catch (InvalidOperationException)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// A type id without its version suffix, e.g. "autodesk.unit.unit:millimeters-1.0.1" gives
        /// "autodesk.unit.unit:millimeters".
        /// </summary>
        private static string WithoutVersion(string typeId)
        {
            int dash = typeId.LastIndexOf('-');
            if (dash > 0 && Version.TryParse(typeId.Substring(dash + 1), out _))
            {
                return typeId.Substring(0, dash);
            }

            return typeId;
        }
    }
}

using Autodesk.Revit.DB;
using TELBEZO.Hive.Cms.Shared.Exceptions;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Revit.DashboardData;
using TELBEZO.Revit.FileReader;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace TELBEZO.Hive.Cms.Revit.Extensions
{
    internal static partial class DocumentExtensions
    {
        internal static ElementId CurrentElementId;

        /// <summary>
        /// Check that Revit document is a family document and throw an exception if FALSE
        /// </summary>
        /// <param name="doc">
        /// Revit family document
        /// </param>
        internal static void ValidateFamilyDocument(this Document doc)
        {
            if (doc == null)
            {
                throw new ArgumentNullException("doc");
            }

            if (!doc.IsFamilyDocument)
            {
                throw new HiveCmsException("Document is not a family document.");
            }
        }

        /// <summary>
        /// Gets the Am I Valid Status of the document's file.
        /// </summary>
        /// <param name="doc">
        /// The Revit family document
        /// </param>
        /// <param name="amIValidStatus">
        /// The file reading functions used to check the file
        /// </param>
        /// <returns>
        /// The retrieved Am I Valid Status
        /// </returns>
        internal static int AmIValid(this Document doc, RevitFileReadingFunctions amIValidStatus)
        {
            if (doc == null)
            {
                throw new ArgumentNullException("doc");
            }

            // The reader's result is converted to decimal and then truncated to int.
            return (int)(decimal)DocumentUtils.AmIValid(doc.GetContentPath(), amIValidStatus);
        }

        /// <summary>
        /// Returns Metric only when the length display unit is one of the five metric units listed;
        /// any other unit, or any failure reading the units, gives Imperial.
        /// </summary>
        internal static DisplayUnit GetDefaultDisplayUnits(this Document doc)
        {
            if (doc == null)
            {
                throw new ArgumentNullException("doc");
            }
            try
            {
                var formatOptions = doc.GetUnits().GetFormatOptions(SpecTypeId.Length);
                ForgeTypeId revitDefaultDisplayUnit = null;

                try
                {
                    // Reading the unit id can throw for some format options; the null left then
                    // gives Imperial.
                    revitDefaultDisplayUnit = formatOptions.GetUnitTypeId();
                }
                catch
                { }

                if (revitDefaultDisplayUnit != null)
                {
                    if (revitDefaultDisplayUnit.TypeId == UnitTypeId.Centimeters.TypeId ||
                        revitDefaultDisplayUnit.TypeId == UnitTypeId.Millimeters.TypeId ||
                        revitDefaultDisplayUnit.TypeId == UnitTypeId.Meters.TypeId ||
                        revitDefaultDisplayUnit.TypeId == UnitTypeId.MetersCentimeters.TypeId ||
                        revitDefaultDisplayUnit.TypeId == UnitTypeId.Decimeters.TypeId)
                    {
                        return DisplayUnit.Metric;
                    }
                }

                return DisplayUnit.Imperial;
            }
            catch
            {
                return DisplayUnit.Imperial;
            }
        }

        /// <summary>
        /// Gets the Content Path of the document.
        /// </summary>
        /// <param name="doc">
        /// The Revit family document
        /// </param>
        /// <returns>
        /// The full path
        /// </returns>
        internal static string GetContentPath(this Document doc)
        {
            if (doc == null)
            {
                throw new ArgumentNullException("doc");
            }
            try
            {
                // Any failure reading the path gives an empty string instead of an exception.
                return doc.PathName;
            }
            catch
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// Copies an element in to the target document.
        /// This also ensures that any dependent information like copies, parameters for views are transferred as well.
        /// </summary>
        /// <param name="sourceDocument">The source document of the element to copy.</param>
        /// <param name="id">The element Id to copy.</param>
        /// <param name="targetDocument">The target document to copy the element into.</param>
        /// <param name="copyPasteOptions">Options for the copy opeartion.</param>
        /// <returns>The element Id of the newly copied element in the target document.</returns>
        internal static ElementId CopyElementWithDependencies(this Document sourceDocument, ElementId id, Document targetDocument, CopyPasteOptions copyPasteOptions, List<int> sheetIdsToExportAsIndex = null)
        {


            var element = sourceDocument.GetElement(id);
            if (element == null)
                throw new HiveCmsException(string.Format("Cannot Find element with Id: {0}", id));

            if (element is GroupType)
                return ((GroupType)element).CopyGroupTypeWithDependencies(targetDocument, copyPasteOptions);

            if (element is ViewDrafting)
                return ((ViewDrafting)element).CopyViewWithDependencies(targetDocument, copyPasteOptions);

            if (element is ViewSheet)
                return ((ViewSheet)element).CopyToDocument(targetDocument, sheetIdsToExportAsIndex).Id;

            if (element is ViewSchedule)
            {
                var schedule = (ViewSchedule)element;
                var sharedParameterIds = new List<ElementId>();
                var fids = schedule.Definition.GetFieldOrder();
                foreach (var fid in fids)
                {
                    schedule.Definition.GetField(fid).GetCombinedParameters()
                        .AsQueryable()
                        .Where(p => p.ParamId.ConvertedValue() > 0)
                        .ToList()
                        .ForEach(p => sharedParameterIds.Add(p.ParamId));
                }

                // Shared parameters are bound in the target before the schedule is copied below,
                // so its fields can refer to them.
                if (sharedParameterIds.Any())
                {
                    CopySharedParametersToFile(sourceDocument, targetDocument, schedule, sharedParameterIds);
                }
            }

            // Schedules do not return early; after their parameters are copied they fall through
            // to the general copy below.
            if (element is Material)
            {
                return CopyMaterial(sourceDocument, targetDocument, (Material)element, copyPasteOptions);
            }

            // Single throws unless exactly one element id comes back from the copy.
            var newId = ElementTransformUtils.CopyElements(sourceDocument, new List<ElementId>() { id }, targetDocument, Transform.Identity, copyPasteOptions).Single();


            //This code resolves the return type for Length Type Schedule columns that occurs when copying a Scheduke that reference a length parameter.
            ResolveParameterReturnType(sourceDocument, id, targetDocument, newId);

            return newId;
        }

        private static void CopySharedParametersToFile(Document sourceDocument, Document targetDocument, ViewSchedule schedule, IList<ElementId> sharedParameterIds)
        {
            if (sourceDocument == null)
                throw new ArgumentNullException(nameof(sourceDocument));

            if (targetDocument == null)
                throw new ArgumentNullException(nameof(targetDocument));

            if (schedule == null)
                throw new ArgumentNullException(nameof(schedule));

            // An empty list is rejected here as well as null, because the caller only calls this
            // method when at least one id was found.
            if (sharedParameterIds == null || !sharedParameterIds.Any())
                throw new ArgumentNullException(nameof(sharedParameterIds));

            var categoryId = schedule.Definition.CategoryId;

            var tempFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            var newSharedParamsFile = Path.Combine(tempFolder, "Temp_HiveCms_SharedParams.txt");
            var sharedParamsPath = EmbeddedResourceTools.SaveEmbeddedResourceToFile("TELBEZO.Hive.Cms.Revit.Resources.Revit_Hive_SharedParamsBackup.txt", newSharedParamsFile);
            var originalRevitSharePramFileLocation = Common.GetRevitApp().Application.SharedParametersFilename;
            var app = Common.GetRevitApp().Application;

            var newParameterDefinitions = new Dictionary<SharedParameterElement, Tuple<CategorySet, ForgeTypeId, bool>>();
            var scheduleSParamterDefinitions = CopySharedParameterDefinitions(sourceDocument, sharedParameterIds, sharedParamsPath);

            //Find all instances of the schedule 
            var collector = new FilteredElementCollector(sourceDocument, schedule.Id);
            // Collects the family instances in the schedule's view; these are searched for the
            // parameter only when the source document has no binding for it.
            var viewSchedules = collector.OfClass(typeof(FamilyInstance))
                .Cast<FamilyInstance>()
                .ToList();

            //Go through each shared parameter for the scheule to get its Parameter definition, category, datatype and instance/type/no-type values.
            foreach (var sharedParameterDefinition in scheduleSParamterDefinitions)
            {
                // A source binding found here is also added to newParameterDefinitions, so both
                // lookup paths fill the same dictionary used when binding in the target.
                var existingParameterDefinition = GetExistingParameterDefinition(sourceDocument, sharedParameterDefinition, newParameterDefinitions);
                if (existingParameterDefinition != null)
                {
                    //There is an existing parameter in the source document so we do not need to do anything.
                    continue;
                }

                //Source Document does not have a Parameter Binding for the Shared Parameter, we will use the Schedule to get the parameter definition from its exiting instances.
                AddParameterDefinitionFromScheduleInstance(viewSchedules, app, newParameterDefinitions, sharedParameterDefinition);
            }

            // Open transaction and create new Shared Parameters.
            using (var t = new SubTransaction(targetDocument))
            {
                try
                {
                    t.Start();

                    //Create new Shared Parameter if needed.
                    app.SharedParametersFilename = sharedParamsPath;
                    var definitionFile = app.OpenSharedParameterFile();

                    var bindingMap = targetDocument.ParameterBindings;
                    foreach (var definitionGroup in definitionFile.Groups)
                    {
                        foreach (var parameterDefinition in definitionGroup.Definitions)
                        {
                            var externalDefinition = parameterDefinition as ExternalDefinition;

                            // Get its name
                            var definitionName = parameterDefinition.Name;

                            // Using the parameter name get the definition from our dictionary of needed parameters.
                            var existingParameterDefinition = newParameterDefinitions.FirstOrDefault(n => n.Key.Name.Equals(definitionName, StringComparison.CurrentCultureIgnoreCase)).Value;
                            Binding binding = null;
                            if (existingParameterDefinition != null)
                            {
                                var categorySet = existingParameterDefinition.Item1;
                                var groupId = existingParameterDefinition.Item2;
                                var bindingTypeIsInstance = existingParameterDefinition.Item3;

                                //Bind the parameter to the schedules category, which will be in its Categories, and the required Definition Group
                                if (bindingTypeIsInstance)
                                {
                                    binding = app.Create.NewInstanceBinding(categorySet);
                                }
                                else
                                {
                                    binding = app.Create.NewTypeBinding(categorySet);
                                }

                                // If the definition has not been inserted in the file, do so.
                                if (bindingMap[externalDefinition] == null)
                                {
                                    // An empty group id, as left when the source group could not
                                    // be read, is bound under the INVALID built-in group instead
                                    // of a named group.
                                    if (String.IsNullOrWhiteSpace(groupId.TypeId))
                                    {
                                        bindingMap.Insert(externalDefinition, binding, BuiltInParameterGroup.INVALID);
                                    }
                                    else
                                    {
                                        bindingMap.Insert(externalDefinition, binding, groupId);
                                    }

                                }
                            }
                        }
                    }
                    t.Commit();
                }
                catch
                {
                    if (t.HasStarted())
                    {
                        t.RollBack();
                    }

                    throw;
                }
                finally
                {
                    app.SharedParametersFilename = originalRevitSharePramFileLocation;
                }
            }
            //Cleanup
            Directory.Delete(tempFolder, true);
        }

        private static void AddParameterDefinitionFromScheduleInstance(List<FamilyInstance> viewSchedules, Autodesk.Revit.ApplicationServices.Application app, Dictionary<SharedParameterElement, Tuple<CategorySet, ForgeTypeId, bool>> newParameterDefinitions, SharedParameterElement sharedParameterDefinition)
        {
            if (viewSchedules == null)
            {
                return;
            }

            // Stops at the first instance that has the parameter, checking instance parameters
            // before type parameters, so the binding becomes an instance binding whenever both
            // sets contain it.
            foreach (var scheduleInstance in viewSchedules)
            {
                var foundDefinition = false;
                //Use the Instance Parameter Set for the current schedule instance to find the shared parameter Definition of the same name.
                var instanceParameters = scheduleInstance.Parameters;
                foundDefinition = GetParameterDefinition(app, newParameterDefinitions, sharedParameterDefinition, scheduleInstance, foundDefinition, instanceParameters, true);


                if (foundDefinition)
                {
                    break;
                }

                //Use the Type Parameter Set for the current scheudle instance to find the shared parameter Defintiion of the same name.
                var typeParameters = scheduleInstance.Symbol.Parameters;

                foundDefinition = GetParameterDefinition(app, newParameterDefinitions, sharedParameterDefinition, scheduleInstance, foundDefinition, typeParameters, false);
                if (foundDefinition)
                {
                    break;
                }
            }
        }

        private static bool GetParameterDefinition(Autodesk.Revit.ApplicationServices.Application app, Dictionary<SharedParameterElement, Tuple<CategorySet, ForgeTypeId, bool>> newParameterDefinitions, SharedParameterElement sharedParameterDefinition, FamilyInstance scheduleInstance, bool foundDefinition, ParameterSet parameters, bool bindingTypeIsInstance)
        {
            foreach (Parameter parameter in parameters)
            {
                // Matches by name with case-sensitive comparison, unlike the case-insensitive
                // lookup against source bindings.
                if (sharedParameterDefinition.Name.Equals(parameter.Definition.Name))
                {
                    var spCategory = scheduleInstance.Category;
                    var cSet = app.Create.NewCategorySet();
                    cSet.Insert(spCategory);

                    ForgeTypeId groupTypeId = new ForgeTypeId("");
                    try
                    {
                        groupTypeId = sharedParameterDefinition.GetDefinition().GetGroupTypeId();
                    }
                    catch
                    { }

                    var parameterData = new Tuple<CategorySet, ForgeTypeId, bool>(cSet, groupTypeId, bindingTypeIsInstance);
                    // Dictionary.Add throws on a duplicate key, so each shared parameter element
                    // must be added once only; the caller's early continue keeps this true.
                    newParameterDefinitions.Add(sharedParameterDefinition, parameterData);
                    foundDefinition = true;
                    break;
                }
            }

            return foundDefinition;
        }

        private static Tuple<CategorySet, ForgeTypeId, bool> GetExistingParameterDefinition(Document sourceDocument, SharedParameterElement sharedParameterDefinition, Dictionary<SharedParameterElement, Tuple<CategorySet, ForgeTypeId, bool>> newParameterDefinitions)
        {
            //Use the Source Document's Parameter Bindings to get the Parameter Definition for the Shared Parameter.
            var iterator = sourceDocument.ParameterBindings.ForwardIterator();
            while (iterator.MoveNext())
            {
                var key = iterator.Key;

                var eb = (ElementBinding)iterator.Current;
                if (sharedParameterDefinition.Name.Equals(key.Name, StringComparison.CurrentCultureIgnoreCase))
                {
                    // If the Binding is an Instance Binding.
                    var bindingTypeIsInstance = eb is InstanceBinding;

                    var cSet = Common.GetRevitApp().Application.Create.NewCategorySet();
                    foreach (Category cat in eb.Categories)
                    {
                        // Categories are mapped back through their built-in id to the source
                        // document's category; categories that do not resolve are dropped from the
                        // set.
                        var cbic = (BuiltInCategory)cat.Id.ConvertedValue();

                        var category = sourceDocument.Settings.Categories.get_Item(cbic);
                        if (category != null)
                        {
                            cSet.Insert(category);
                        }
                    }

                    // Starts as an empty id so a failed group lookup still yields a non-null
                    // value, which the binding step treats as the INVALID group.
                    var groupId = new ForgeTypeId("");
                    try
                    {
                        groupId = sharedParameterDefinition.GetDefinition().GetGroupTypeId();
                    }
                    catch
                    { }


                    var parameterData = new Tuple<CategorySet, ForgeTypeId, bool>(cSet, groupId, bindingTypeIsInstance);
                    newParameterDefinitions.Add(sharedParameterDefinition, parameterData);
                    return parameterData;
                }
            }

            return null;
        }

        private static List<SharedParameterElement> CopySharedParameterDefinitions(Document sourceDocument, IList<ElementId> sharedParameterIds, string pathToSharedParamsFile)
        {
            var scheduleSParamterDefinitions = new List<SharedParameterElement>();

            var sharedParameterStringData = new StringBuilder();

            if (File.Exists(pathToSharedParamsFile))
            {
                //Create a string for the data that needs to be added to the temp shared parameters file that contains the parameters used by the schedule.
                foreach (var sharedParameterId in sharedParameterIds)
                {
                    var sparameterDefinition = sourceDocument.GetElement(sharedParameterId) as SharedParameterElement;
                    if (sparameterDefinition != null)
                    {
                        scheduleSParamterDefinitions.Add(sparameterDefinition);

                        // Each row starts with the parameter's GUID and name, so the definition
                        // created from it in the target document keeps the same identity as the
                        // source shared parameter.
                        sharedParameterStringData.Append("PARAM" + "\t" + sparameterDefinition.GuidValue + "\t" + sparameterDefinition.Name + "\t");

                        ForgeTypeId protoType = null;
                        // Falls back to "Text" when the data type cannot be read or is not found
                        // in the dashboard table.
                        var type = "Text";
                        try
                        {
                            protoType = sparameterDefinition.GetDefinition().GetDataType();
                        }
                        catch
                        { }

                        if (protoType != null)
                        {
                            var dp = Common.GetDashboardDS();

                            // The data type id is looked up without its version suffix, so that
                            // versioned ids of the same spec match one entry in the dashboard
                            // table.
                            var cleanId = ForgeUtils.GetForgeTypeIDWithoutVersionNumber(protoType.TypeId);
                            var types = dp.SpecTypeId.FindByTypeId(cleanId);
                            if (types != null)
                            {
                                type = types.DisplayName;
                                // When the spec has a legacy parameter type, that enum name
                                // replaces the display name, since the shared parameter file row
                                // expects a type name and not a display label.
                                if (!types.IsLegacyParameterTypeEnumValueNull())
                                {
                                    var legacy = dp.ParameterType.FindByID(types.LegacyParameterTypeEnumValue);
                                    if (legacy != null)
                                    {
                                        type = legacy.EnumName;
                                    }
                                }
                            }
                        }

                        // Each appended part begins with a tab, so the row keeps a fixed column
                        // count even where group and dropdown are empty; the description column is
                        // always written as 0.
                        type = ReplaceInvaildTypes(type) + "\t";
                        string group = "\t";

                        var groupType =
                            sparameterDefinition.GetDefinition().Visible ? "\t" + "VISIBLE" : "\t" + "HIDDEN";
                        var dropdown = "\t";
                        var description = "\t" + "0";
                        sharedParameterStringData.Append(type + group + groupType + dropdown + description + Environment.NewLine);
                    }
                }

                // Appends one tab-separated PARAM row per shared parameter to the copy of the
                // embedded file, so the file opened later for binding holds these definitions; if
                // the file is missing nothing is written, but the elements are still returned.
                File.AppendAllText(pathToSharedParamsFile, sharedParameterStringData.ToString(), Encoding.UTF8);
            }

            return scheduleSParamterDefinitions;
        }
    }
}

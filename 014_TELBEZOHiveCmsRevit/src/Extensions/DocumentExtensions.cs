using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using TELBEZO.Hive.Cms.Shared.Exceptions;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Revit.FileReader;

namespace TELBEZO.Hive.Cms.Revit.Extensions
{
    internal static partial class DocumentExtensions
    {
        internal static ElementId FamilyTypeParameterFilterElementIdRule = null;

        #region Internal Methods

        /// <summary>
        /// Verifies a given Revit <see cref="Document"/> is a Revit project and not a family.
        /// </summary>
        /// <param name="doc">The Revit <see cref="Document"/> to verify.</param>
        /// <exception cref="ArgumentNullException">
        /// Thrown if the given <see cref="Document"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="HiveCmsException">
        /// Thrown if the given <see cref="Document"/> is a Revit family.
        /// </exception>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void VerifyProjectDocument(this Document doc)
        {
            if (doc is null)
            {
                throw new ArgumentNullException(nameof(doc));
            }

            // Family documents are rejected; only project documents pass.
            if (doc.IsFamilyDocument)
            {
                throw new HiveCmsException("The family cannot be uploaded to Hive.");
            }
        }

        /// <summary>
        /// Gets the file size of a Revit document.
        /// </summary>
        /// <param name="doc">The Revit document.</param>
        /// <param name="fileReaderFunctions">A copy of the <see cref="RevitFileReadingFunctions"/> required for file size.</param>
        /// <returns>
        /// An <see cref="Int32"/> equal to the file's size in bytes if possible;
        /// otherwise, <see langword="0"/>.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// Thrown if the given <see cref="Document"/> is <see langword="null"/>.
        /// </exception>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int GetFileSize(this Document doc, RevitFileReadingFunctions fileReaderFunctions)
        {
            if (doc is null)
            {
                throw new ArgumentNullException(nameof(doc));
            }

            // The size comes back as a wider value and is cast to int. An empty path from GetPath
            // is passed through as it is.
            return (int)DocumentUtils.GetFileSize(doc.GetPath(), fileReaderFunctions);
        }

        /// <summary>
        /// Gets the display unit type of this document.
        /// </summary>
        /// <param name="doc">The Revit document.</param>
        /// <returns>The display unit type of this document.</returns>
        /// <exception cref="ArgumentNullException">
        /// Thrown if the given <see cref="Document"/> is <see langword="null"/>.
        /// </exception>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static DisplayUnit GetDisplayUnits(this Document doc)
        {
            if (doc is null)
            {
                throw new ArgumentNullException(nameof(doc));
            }

            try
            {
                var formatOptions = doc.GetUnits().GetFormatOptions(SpecTypeId.Length);

                ForgeTypeId forgeTypeId = null;
                // Reading the unit id can throw for some format options. In that case the id stays
                // null and the method falls through to Imperial.
                try
                {
                    forgeTypeId = formatOptions.GetUnitTypeId();
                }
                catch
                {
                    // Do nothing; the unit type falls back to imperial below.
                }

                if (forgeTypeId != null)
                {
                    // Unit ids are compared by their TypeId strings. Any unit not listed here,
                    // including feet and inches, counts as Imperial.
                    if (forgeTypeId.TypeId == UnitTypeId.Centimeters.TypeId ||
                        forgeTypeId.TypeId == UnitTypeId.Millimeters.TypeId ||
                        forgeTypeId.TypeId == UnitTypeId.Meters.TypeId ||
                        forgeTypeId.TypeId == UnitTypeId.MetersCentimeters.TypeId ||
                        forgeTypeId.TypeId == UnitTypeId.Decimeters.TypeId)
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
        /// Gets the file path for a Revit document.
        /// </summary>
        /// <param name="doc">The Revit document.</param>
        /// <returns>A <see cref="String"/> equal to the document's file path if possible; otherwise, <see cref="String.Empty"/>.</returns>
        /// <exception cref="ArgumentNullException">
        /// Thrown if the given <see cref="Document"/> is <see langword="null"/>.
        /// </exception>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static string GetPath(this Document doc)
        {
            if (doc is null)
            {
                throw new ArgumentNullException(nameof(doc));
            }

            try
            {
                return doc.PathName;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Copies an element (and all of its dependent objects) from a document and inserts it in another document.
        /// </summary>
        /// <param name="srcDoc">The document from which we are copying the elements.</param>
        /// <param name="srcElementId">The Revit element being copied.</param>
        /// <param name="targetDoc">The document into which the copied elements will be inserted.</param>
        /// <param name="copyPasteOptions">An object that specifies copy-paste options.</param>
        /// <param name="missingSharedParameterUids">List of missing Shared Parameter UIDs that need to be copied to the target Document.</param>
        /// <returns>An <see cref="ElementId"/> representing the id of the element that was copied, in the new document.</returns>
        /// <exception cref="HiveCmsException">Thrown if the element to copy no longer exists.</exception>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static ElementId CopyElementFromExternalDocument(this Document srcDoc, ElementId srcElementId, Document targetDoc, CopyPasteOptions copyPasteOptions, List<int> missingSharedParameterUids = null)
        {
            var srcElement = srcDoc.GetElement(srcElementId);

            // GetElement returns null for an id that does not exist in the source document.
            if (srcElement is null)
            {
                throw new HiveCmsException($"The element with ID {srcElementId} could not be converted. Element does not exist.");
            }

            // Group types and drafting views are copied by their own extensions and returned at
            // once, so they skip type replacement.
            if (srcElement is GroupType groupType)
            {
                return groupType.ConvertGroupTypeToModelType(targetDoc, copyPasteOptions);
            }

            if (srcElement is ViewDrafting viewDrafting)
            {
                return viewDrafting.CopyTo(targetDoc, copyPasteOptions);
            }

            if (srcElement is ViewSheet viewSheet)
            {
                // A sheet is copied by its own extension, which takes the missing shared parameter
                // uids instead of the copy-paste options; the result is an element, so its id is
                // returned.
                return SheetExportHelper.ExportSheetAndAllEmbeddedContent(viewSheet, targetDoc, missingSharedParameterUids).Id;
            }

            if (srcElement is ViewSchedule viewSchedule)
            {
                var viewScheduleFieldIds = viewSchedule.Definition.GetFieldOrder();

                // Gets a list of shared parameter element ids from a view schedule.
                var sharedParameterIds = new List<ElementId>();

                foreach (var fieldId in viewScheduleFieldIds)
                {
                    // Only parameter ids above zero are kept: built-in parameters have negative
                    // ids, so what remains are ids of parameter elements in the source document,
                    // such as shared parameters.
                    var fieldParameterData = viewSchedule.Definition.GetField(fieldId).GetCombinedParameters().AsQueryable().Where(x => x.ParamId.ConvertedValue() > 0).ToList();

                    fieldParameterData.ForEach(x => sharedParameterIds.Add(x.ParamId));
                }

                // Copies over shared parameters.
                if (sharedParameterIds.Any())
                {
                    // The parameters are bound in the target before the schedule is copied below,
                    // so the schedule's fields can refer to parameters that already exist there. A
                    // schedule is not returned early; it falls through to the general copy.
                    srcDoc.CopyMissingSharedParametersToDocument(targetDoc, viewSchedule, sharedParameterIds);
                }
            }

            if (srcElement is Material material)
            {
                // Materials are copied by a separate routine, so type replacement is skipped for
                // them.
                return Copy(srcDoc, targetDoc, material, copyPasteOptions);
            }

            // Exactly one id is expected back. Single throws if the copy yields none or more than
            // one.
            var copiedElement = ElementTransformUtils.CopyElements(srcDoc, new List<ElementId> { srcElementId }, targetDoc, Transform.Identity, copyPasteOptions).Single();

            CopyAcceptableTypeProperties(srcDoc, srcElementId, targetDoc, copiedElement);

            return copiedElement;
        }
        #endregion

        #region Private Helper Methods

        /// <summary>
        /// Copies shared parameters from one Revit Document to another.
        /// </summary>
        /// <param name="srcDoc">Revit Document to copy Shared Parameters from.</param>
        /// <param name="targetDoc">Revit Document to copy Shared Parameters to.</param>
        /// <param name="viewSchedule">The View Schedule used to obtain category for copied shared parameters.</param>
        /// <param name="sharedParameterIds">List of ElementIds for Shared Parameters used in the View Schedule.</param>
        /// <exception cref="ArgumentNullException">
        /// Thrown if any of the parameters are <see langword="null"/>.
        /// </exception>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void CopyMissingSharedParametersToDocument(this Document srcDoc, Document targetDoc, ViewSchedule viewSchedule, IList<ElementId> sharedParameterIds)
        {
            if (srcDoc is null)
            {
                throw new ArgumentNullException(nameof(srcDoc));
            }

            if (targetDoc is null)
            {
                throw new ArgumentNullException(nameof(targetDoc));
            }

            if (viewSchedule is null)
            {
                throw new ArgumentNullException(nameof(viewSchedule));
            }

            if (sharedParameterIds is null || !sharedParameterIds.Any())
            {
                throw new ArgumentNullException(nameof(sharedParameterIds));
            }

            var categoryId = viewSchedule.Definition.CategoryId;

            // Saves the embedded shared parameters file into a temporary folder.
            var sharedParametersFilepathSrc = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            var sharedParamsPathSrc = Path.Combine(sharedParametersFilepathSrc, Constants.Export.SharedParametersFile);
            // The embedded template is written first; GetSharedParameterElements then appends
            // PARAM lines to this same file.
            var sharedParametersPath = EmbeddedResourceTools.SaveEmbeddedResourceToFile(Constants.Targets.SharedParameterPath, sharedParamsPathSrc);

            // Stores the current shared parameters file path.
            var sharedParameterFilenameTarget = Common.GetUIApplication().Application.SharedParametersFilename;

            var application = Common.GetUIApplication().Application;

            var categoriesToBind = new System.Collections.Generic.Dictionary<SharedParameterElement, Tuple<CategorySet, BuiltInParameterGroup, bool>>();

            var sharedParameterElements = GetSharedParameterElements(srcDoc, sharedParameterIds, sharedParametersPath);

            // Creates filtered element collection at view.
            var collector = new FilteredElementCollector(srcDoc, viewSchedule.Id);
            var elementsInView = collector.OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().ToList();

            // Iterates through Shared parameters to assess if they have been added to the categoriesToBind Dictionary.
            foreach (var sharedParameterElement in sharedParameterElements)
            {
                // A binding already present in the source document's binding map gives the
                // categories directly. Only when there is none are the schedule's family instances
                // searched for a parameter with the same name.
                if (FindCategoriesFromSharedParameterElement(srcDoc, sharedParameterElement, categoriesToBind) == null)
                {
                    FindParameterInDocumentObjects(application, categoriesToBind, sharedParameterElement, elementsInView);
                }
            }

            // Re-sets the Shared Parameter file for the target document prior to copying missing shared parameters.
            using (var subTransaction = new SubTransaction(targetDoc))
            {
                try
                {
                    subTransaction.Start();
                    // Revit reads shared parameter definitions only from the application-wide
                    // file, so the path is switched to the temporary file for the duration of the
                    // binding and restored in the finally block.
                    application.SharedParametersFilename = sharedParametersPath;
                    var definitionFile = application.OpenSharedParameterFile();
                    var bindingMap = targetDoc.ParameterBindings;

                    // Copies each parameter that has been added to the categoriesToBind dictionary.
                    foreach (var group in definitionFile.Groups)
                    {
                        foreach (var parameterDefinition in @group.Definitions)
                        {
                            // Defines category binding sets for the insert.
                            var exParameterDefinition = parameterDefinition as ExternalDefinition;

                            var parameterUid = parameterDefinition.Name;

                            // Definitions are matched to collected elements by name alone. A
                            // definition with no entry gets no binding, so parameters that were
                            // not found on any binding or instance are skipped.
                            var parameterBindingValue = categoriesToBind.FirstOrDefault(x => x.Key.Name == parameterDefinition.Name).Value;

                            Binding binding = null;

                            if (parameterBindingValue != null)
                            {
                                var categoryBindingSet = parameterBindingValue.Item1;
                                var parameterGroup = parameterBindingValue.Item2;

                                // Sets Instance vs Type binding for the parameter, based on the tuple value of IsInstance.
                                if (parameterBindingValue.Item3)
                                {
                                    binding = application.Create.NewInstanceBinding(categoryBindingSet);
                                }
                                else
                                {
                                    binding = application.Create.NewTypeBinding(categoryBindingSet);
                                }

                                // An existing binding for the definition is left untouched; Insert
                                // runs only when the target has none.
                                if (bindingMap.get_Item(exParameterDefinition) == null)
                                {
                                    bindingMap.Insert(exParameterDefinition, binding, parameterGroup);
                                }
                            }
                        }

                        subTransaction.Commit();
                    }
                }
                catch
                {
                    if (subTransaction.HasStarted())
                    {
                        subTransaction.RollBack();
                    }

                    // The sub-transaction is rolled back if it started, then the exception is
                    // rethrown. The temporary folder is not deleted on this path, because the
                    // delete after the using block is never reached.
                    throw;
                }
                finally
                {
                    // Restores the shared parameter source filepath of the initial Document being exported.
                    application.SharedParametersFilename = sharedParameterFilenameTarget;
                }
            }

            // Deletes the temp folder
            Directory.Delete(sharedParametersFilepathSrc, true);
        }

        /// <summary>
        /// Iterates through Shared Parameter Definitions to bind them to the corresponding Object that is also using them.
        /// </summary>
        /// <param name="application">The Revit Application object for the exported Document.</param>
        /// <param name="categoriesToBind">List of Binding Category Sets to create bindings.</param>
        /// <param name="sharedParameterElement">Shared Parameters used in View Schedule.</param>
        /// <param name="elementsInView">List of Elements used within View Schedule.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void FindParameterInDocumentObjects(Autodesk.Revit.ApplicationServices.Application application, Dictionary<SharedParameterElement, Tuple<CategorySet, BuiltInParameterGroup, bool>> categoriesToBind, SharedParameterElement sharedParameterElement, List<FamilyInstance> elementsInView)
        {
            if (elementsInView is null)
            {
                // A null list means there are no instances to search, and the parameter stays
                // unbound.
                return;
            }

            // Iterates through all elements in the View Schedule.
            foreach (var element in elementsInView)
            {
                // Ensures correct parameters are being inserted into the correct bindings.
                var hasPair = false;

                var instanceParameterSet = element.Parameters;
                // Instance parameters are checked first, so a name found on the instance gives an
                // instance binding even if the type has it too.
                hasPair = HasCategorySetBeenFound(application, categoriesToBind, sharedParameterElement, element, hasPair, instanceParameterSet, true);

                if (hasPair)
                {
                    break;
                }

                // Type parameters are checked only when no instance parameter matched. A hit here
                // makes the binding a type binding.
                var typeParameterSet = element.Symbol.Parameters;
                hasPair = HasCategorySetBeenFound(application, categoriesToBind, sharedParameterElement, element, hasPair, typeParameterSet, false);

                if (hasPair)
                {
                    break;
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static bool HasCategorySetBeenFound(Autodesk.Revit.ApplicationServices.Application application, Dictionary<SharedParameterElement, Tuple<CategorySet, BuiltInParameterGroup, bool>> categoriesToBind, SharedParameterElement sharedParameterElement, FamilyInstance element, bool hasPair, ParameterSet parameterSet, bool isInstance)
        {
            // Tries to retrieve the category set.
            foreach (Parameter parameter in parameterSet)
            {
                // Check that checks the name of the shared parameter Element against the parameter on the FamilyInstance
                if (!sharedParameterElement.Name.Equals(parameter.Definition.Name))
                {
                    continue;
                }

                var category = element.Category;
                var categorySet = application.Create.NewCategorySet();
                categorySet.Insert(category);
                // The group id stored on the shared parameter element is cast directly to
                // BuiltInParameterGroup for the binding.
                var parameterGroup = (BuiltInParameterGroup)sharedParameterElement.GroupId.IntegerValue;

                // Constructs a tuple to add to the dictionary of categoriesToBind with its associated shared parameter element.
                var currentPair = new Tuple<CategorySet, BuiltInParameterGroup, bool>(categorySet, parameterGroup, isInstance);
                // Dictionary.Add throws if the same shared parameter element has already been
                // added. The caller stops at the first match so that each element is added only
                // once.
                categoriesToBind.Add(sharedParameterElement, currentPair);

                hasPair = true;

                break;
            }

            return hasPair;
        }

        /// <summary>
        /// Finds the Category Set associated with a Shared Parameter Element used in a view schedule.
        /// </summary>
        /// <param name="targetDoc">The target document. Used to find category set from a parameter element.</param>
        /// <param name="sharedParameterElement">The Shared Parameter used to find the category set.</param>
        /// <param name="categoriesToBind">Dictionary containing the categories of a given parameter.</param>
        /// <returns>Tuple containing Category Set, Built in Parameter Group, and instance. Null if no matching shared parameter element for the schedule.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static Tuple<CategorySet, BuiltInParameterGroup, bool> FindCategoriesFromSharedParameterElement(Document targetDoc, SharedParameterElement sharedParameterElement, Dictionary<SharedParameterElement, Tuple<CategorySet, BuiltInParameterGroup, bool>> categoriesToBind)
        {
            var bindingMap = targetDoc.ParameterBindings;
            var iterator = bindingMap.ForwardIterator();

            // Sets up an iterator to find the source parameters that have already been added to the target document.
            while (iterator.MoveNext())
            {
                var key = iterator.Key;
                var value = (ElementBinding)iterator.Current;

                // Checks that keys (parameters) being compared are of the same type.
                if (!sharedParameterElement.Name.Equals(key.Name, StringComparison.CurrentCultureIgnoreCase))
                {
                    continue;
                }

                var isInstance = value is InstanceBinding;
                var categorySet = Common.GetUIApplication().Application.Create.NewCategorySet();
                foreach (Category current in value.Categories)
                {
                    // Converts to built-in category and inserts a valid category into category set that is required for the schedule.
                    var builtInCategory = (BuiltInCategory)current.Id.ConvertedValue();
                    var targetCategory = targetDoc.Settings.Categories.get_Item(builtInCategory);

                    if (targetCategory != null)
                    {
                        categorySet.Insert(targetCategory);
                    }
                }

                var parameterGroup = (BuiltInParameterGroup)sharedParameterElement.GroupId.IntegerValue;

                var paringValuesToExport = new Tuple<CategorySet, BuiltInParameterGroup, bool>(categorySet, parameterGroup, isInstance);
                categoriesToBind.Add(sharedParameterElement, paringValuesToExport);
                // Returns on the first name match; later bindings with the same name are not
                // considered.
                return paringValuesToExport;
            }

            return null;
        }

        /// <summary>
        /// Gets a list of Shared Parameter elements from one document to use in the other.
        /// </summary>
        /// <param name="doc">The Revit document where the view schedule being copied is located.</param>
        /// <param name="sharedParameterIds">The list of shared parameters on the view schedule that need to be converted.</param>
        /// <param name="sharedParametersPath">The filepath where the converted shared parameters will be exported.</param>
        /// <returns>A list of shared parameters converted from the source document.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static List<SharedParameterElement> GetSharedParameterElements(Document doc, IList<ElementId> sharedParameterIds, string sharedParametersPath)
        {
            // Gets a list of associated shared parameter elements from a view schedule.
            var sharedParameterElements = new List<SharedParameterElement>();

            // Stores the shared parameter element string information ahead of converting it to a shared parameter file.
            var sharedParameterElementsStringBuilder = new StringBuilder();

            // Checks that the shared parameter file path exists before building the file, prior to copying over missing parameters.
            if (!File.Exists(sharedParametersPath))
            {
                return sharedParameterElements;
            }

            // Converts the Element IDs into Shared Parameter Elements
            foreach (var elementId in sharedParameterIds)
            {
                // Ids that do not resolve to a SharedParameterElement in the source document are
                // skipped, so the returned list can be shorter than the input.
                if (doc.GetElement(elementId) is not SharedParameterElement sharedParameterElement)
                {
                    continue;
                }

                sharedParameterElements.Add(sharedParameterElement);

                // Each record is one tab-separated PARAM line: GUID, name, data type, an empty
                // data category, group 2, visibility flag, an empty description and the
                // user-modifiable flag. Every field except the last carries its own trailing tab.
                var prmParameterId1 = "PARAM" + "\t";
                var prmGUID = sharedParameterElement.GuidValue.ToString() + "\t";
                var prmParamName = sharedParameterElement.Name + "\t";
                var prmDataType = EncryptHeader(sharedParameterElement.GetDefinition().ParameterType.ToString()) + "\t";
                var prmDataCategory = "" + "\t";
                var prmGroup = "2" + "\t";
                // The visibility flag carries its own trailing tab, like the other fields.
                var prmVisible = (sharedParameterElement.GetDefinition().Visible ? "1" : "0") + "\t";
                var prmDescription = "" + "\t";
                var prmUserModifiable = "1";

                sharedParameterElementsStringBuilder.Append(prmParameterId1 + prmGUID + prmParamName + prmDataType + prmDataCategory + prmGroup + prmVisible + prmDescription + prmUserModifiable + Environment.NewLine);
            }

            // Appends the files together so that each parameter can be converted
            File.AppendAllText(sharedParametersPath, sharedParameterElementsStringBuilder.ToString(), Encoding.UTF8);

            return sharedParameterElements;
        }

        /// <summary>
        /// Replaces a matching element type on the calling Document with the copied element type
        /// and moves its instances over to the copied type.
        /// </summary>
        /// <param name="source">The Source Document used to obtain the Element's category type.</param>
        /// <param name="elementId">The Element that needs the identification set.</param>
        /// <param name="doc">The Calling Document for which the Element Id is to be set.</param>
        /// <param name="convertedElementId">The proper instance of the Element to use for the calling Document.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void CopyAcceptableTypeProperties(this Document source, ElementId elementId, Document doc, ElementId convertedElementId)
        {
            var elementToCopy = source.GetElement(elementId);
            var convertedElement = doc.GetElement(convertedElementId);

            // Type replacement applies only when both the source element and the copied element
            // are element types; anything else is returned unchanged.
            if (!(elementToCopy is ElementType) || !(convertedElement is ElementType)) return;

            var classType = elementToCopy.GetType();

            var similarElementsCollector = new FilteredElementCollector(doc);

            Element matchingType = null;

            // Duct, conduit and cable tray types are matched by comparing their FamilyName to the
            // copied element's Name. SingleOrDefault throws if more than one type matches.
            if (elementToCopy is DuctType or ConduitType or CableTrayType)
            {
                // For Duct, Cable Tray and Conduit, we match on classType
                // Casting is required since this a different overload than below.
                matchingType = similarElementsCollector.OfClass(classType).WhereElementIsElementType().Cast<ElementType>().SingleOrDefault(el => el.FamilyName == elementToCopy.Name);
            }
            else if (elementToCopy is DimensionType dimensionTypeToCopy)
            {
                // Dimension types are matched on these two parameter values, not on the name.
                // LookupParameter returns null when a parameter is missing, so both parameters
                // must exist on every dimension type.
                matchingType = similarElementsCollector.OfClass(classType)
                    .WhereElementIsElementType()
                    .Cast<DimensionType>().Where(el => el.LookupParameter("Superscript Mode").AsInteger() == dimensionTypeToCopy.LookupParameter("Superscript Mode").AsInteger() &&
                                                       el.LookupParameter("Center Dimension Line Between Witness Lines").AsInteger() == dimensionTypeToCopy.LookupParameter("Center Dimension Line Between Witness Lines").AsInteger())
                    .FirstOrDefault();
            }
            else
            {
                matchingType = similarElementsCollector.OfClass(classType).WhereElementIsElementType().FirstOrDefault(el => el.Name == elementToCopy.Name);
            }

            // Stops when there is no match, or when the match is the copied type itself, so the
            // copy is never deleted.
            if (matchingType is null || matchingType.Id == convertedElementId) return;

            similarElementsCollector = new FilteredElementCollector(doc);
            IEnumerable<Element> instancesToChange = null;

            var dimensionType = convertedElement as DimensionType;
            if (dimensionType != null)
            {
                instancesToChange = similarElementsCollector.OfClass(typeof(Dimension))
                    .WhereElementIsNotElementType()
                    .Where(el => el.GetTypeId() == matchingType.Id)
                    .Cast<Element>();
            }
            else
            {
                instancesToChange = similarElementsCollector.OfCategoryId(convertedElement.Category.Id).WhereElementIsNotElementType().Where(el => el.GetTypeId() == matchingType.Id).Cast<Element>();
            }

            // Instances are moved onto the copied type before the old type is deleted.
            foreach (var instance in instancesToChange)
            {
                instance.ChangeTypeId(convertedElementId);
            }

            // Deleting the matching type also deletes any elements that still depend on it.
            doc.Delete(matchingType.Id);

            // Remove " (COPY #)" from the name
            ((ElementType)convertedElement).Name = ((ElementType)elementToCopy).Name;
        }
        #endregion
    }
}

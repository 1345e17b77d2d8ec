using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using TELBEZO.Hive.Cms.Revit.Extensions;
using TELBEZO.Hive.Cms.Shared.Exceptions;
using TELBEZO.Hive.Cms.Shared.Utils;
using TELBEZO.Hive.Cms.UI.Shared.Revit.Models;
using TELBEZO.Hive.Cms.UI.Shared.Revit.Requests;
using TELBEZO.Revit.FileReader;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.ApplicationServices;

namespace TELBEZO.Hive.Cms.Revit
{
	/// <summary>
	/// Utility class that creates a RevitProjectElementData from a ProcessRevitProjectElementRequest
	/// </summary>
	internal class RevitProjectElementBuilder
	{
		#region Constructor and member variables
		private readonly Autodesk.Revit.ApplicationServices.Application m_uiApp;
		private readonly RevitFileReadingFunctions m_revitFileReader;
		private readonly RevitContainerProjectFactory m_containerProjectFactory;
		private readonly CopyElementFailuresPreprocessor m_failureProcessor;

		internal RevitProjectElementBuilder(
			Autodesk.Revit.ApplicationServices.Application uiApp,
			RevitFileReadingFunctions revitFileReader,
			RevitContainerProjectFactory containerProjectFactory)
		{
			m_failureProcessor = new CopyElementFailuresPreprocessor();
			m_uiApp = uiApp ?? throw new ArgumentNullException(nameof(uiApp));
			m_revitFileReader = revitFileReader ?? throw new ArgumentNullException(nameof(revitFileReader));
			m_containerProjectFactory = containerProjectFactory ?? throw new ArgumentNullException(nameof(containerProjectFactory));
		}
		#endregion

		#region Internal Methods
		/// <summary>
		/// Calls below method
		/// </summary>
		/// <param name="processRevitProjectElementRequest"></param>
		/// <returns></returns>
		internal RevitProjectElementData GetProjectElementData(
			ProcessRevitProjectElementRequest processRevitProjectElementRequest)
		{
			if (processRevitProjectElementRequest == null)
			{
				throw new ArgumentNullException(nameof(processRevitProjectElementRequest));
			}

			Autodesk.Revit.DB.Document doc =
				m_uiApp.GetOpenDocument(processRevitProjectElementRequest.ProjectFilePath);
			if (doc == null)
			{
				throw new HiveCmsException(
					"Error retrieving document using the project filePath: " +
						processRevitProjectElementRequest.ProjectFilePath);
			}

			// The source document's asset objects are cached before any element is copied out of
			// it.
			doc.CacheAssetObjects();

			Autodesk.Revit.DB.Element element = doc.GetElement(
				new Autodesk.Revit.DB.ElementId(processRevitProjectElementRequest.ElementId));
			if (element == null)
			{
				throw new HiveCmsException(
					"Error retrieving element using the projectElementId in the API request obj.");
			}

			return GetProjectElementData(doc, element);
		}

		/// <summary>
		/// Creates a RevitProjectElementData object from the passed params.
		/// </summary>
		/// <param name="currentDoc"></param>
		/// <param name="currentElement"></param>
		private RevitProjectElementData GetProjectElementData(
			Autodesk.Revit.DB.Document currentDoc,
			Autodesk.Revit.DB.Element currentElement)
		{
			if (currentElement == null)
			{
				throw new ArgumentNullException(nameof(currentElement));
			}

			//Export the Element
			string originalDocPath = currentElement.Document.GetPath();
			if (string.IsNullOrWhiteSpace(originalDocPath))
			{
				throw new HiveCmsException("Original Document Path is null.");
			}

			// Don't allow things to pop up here
			App.SuppressRevitUiDialogs = true;
			// The flags and headers are cleared before each export so that warnings from an
			// earlier request are not reported again here.
			App.GreatSuspression = false;
			App.SuppressedRevitUiHeaders.Clear();

			RevitProjectElementData toReturn;
			// Create a container document and copy the element into it
			Autodesk.Revit.DB.Document containerDoc = m_containerProjectFactory.GetContainerDocument();
			string exportedRvtFilePath = containerDoc.GetPath();
			Autodesk.Revit.DB.Transaction copyTransaction = null;
			try
			{
				// Copy the element being processed into the container project
				copyTransaction = new Autodesk.Revit.DB.Transaction(containerDoc);
				// A transaction must be open on the container document before
				// CopyElementToDocument can add anything to it.
				copyTransaction.Start(currentElement.Name + " RevitElementRequestJob");
				toReturn = CopyElement(currentElement, containerDoc, originalDocPath);
				// The preprocessor is attached after CopyElement has run but before Commit, which
				// is the point where Revit reports failures from the copy.
				var failureOptions = copyTransaction.GetFailureHandlingOptions();
				failureOptions.SetFailuresPreprocessor(m_failureProcessor);
				copyTransaction.SetFailureHandlingOptions(failureOptions);
				// Commit runs the failure preprocessor, which can record suppressed warnings, so
				// the App.GreatSuspression check below is only meaningful after this call.
				copyTransaction.Commit();

				// GreatSuspression is reset to false before the copy, so a true value here can
				// only come from something raised during this copy.
				if (App.GreatSuspression)
				{
					// Build The Exception Message
					var exceptionMessage = string.Empty;
					if (App.SuppressedRevitUiHeaders.Count > 0)
					{
						exceptionMessage = "], [" + string.Join("], [", App.SuppressedRevitUiHeaders);
					}
					throw new HiveCmsException("Transaction exception(s) occurred. These MIGHT be from HIVE, " +
						"or they might be from sketchup. Examine error headers for clues. Error ids: " + exceptionMessage);
				}

				// The copy returns the container's id for the new element; if that id no longer
				// resolves after commit, the failure handling removed what was copied.
				Autodesk.Revit.DB.Element containerElement =
					containerDoc.GetElement(new ElementId(toReturn.ContainerProjectElementId));
				if (containerElement == null)
				{
					throw new System.Exception("Container Document is Null," +
						" copy operation Likely failed. Inspect the failures: " +
						string.Join("], [", App.SuppressedRevitUiHeaders));
				}

				// Save the doc
				containerDoc.Save();

				// Close it
				containerDoc.Close();

				// Get the bytes (close my eager eyes)
				toReturn.FileBytes = File.ReadAllBytes(exportedRvtFilePath);
				if (App.SuppressedRevitUiHeaders.Count > 0)
				{
					toReturn.Message = "], [" + string.Join("], [", App.SuppressedRevitUiHeaders);
				}
			}
			catch
			{
				// Make sure we leave it the way we found it
				if (copyTransaction != null && copyTransaction.HasStarted())
				{
					copyTransaction.RollBack();
				}

				// Closing without saving means the deleted temp file in the finally block never
				// receives a half-built copy.
				containerDoc.Close(false);
				throw;
			}
			finally
			{
				// These flags are shared through App, so they are reset on every path to keep
				// dialogs from staying suppressed after this call.
				App.SuppressRevitUiDialogs = false;
				App.GreatSuspression = false;

				// Cleanup the container rvt doc
				DeleteFile(exportedRvtFilePath);
			}

			return toReturn;
		}

		/// <summary>
		/// Copies the selected element to the container doc and populates the revit object with the params
		/// from that element.
		/// </summary>
		/// <param name="sourceElement">Original element, pre-copy</param>
		/// <param name="containerDoc">Container document</param>
		/// <param name="originalDocPath">originaldocPath to be populated in returned object</param>
		private RevitProjectElementData CopyElement(
			Autodesk.Revit.DB.Element sourceElement, 
			Autodesk.Revit.DB.Document containerDoc,
			string originalDocPath)
		{
			// The container's asset cache is refreshed before anything is copied into it.
			containerDoc.CacheAssetObjects();
			if (sourceElement == null)
			{
				throw new ArgumentNullException(nameof(sourceElement));
			}

			if (string.IsNullOrWhiteSpace(originalDocPath))
			{
				throw new ArgumentNullException(nameof(originalDocPath));
			}

			//Copy the Element Over
			ElementId copiedElementId = sourceElement.Document.CopyElementFromExternalDocument(
				sourceElement.Id, containerDoc, DocumentUtils.CreateCopyPasteOptions(), null);

			//Parse Basic properties from the element
			int revitCategoryId = sourceElement.GetBuiltInCategoryId();
			byte[] thumbnail = sourceElement.GetPreviewImageBytes(true);
			int familyCsId = Common.GetCurrentRevitVersion();

			//Parse Name
			string elementName = sourceElement.Name;
			Autodesk.Revit.DB.ViewSheet sheet = sourceElement as Autodesk.Revit.DB.ViewSheet;
			if (sheet != null)
			{
				// Sheets are named by number and name together, for example "A101 - Floor Plan".
				elementName = sheet.SheetNumber + " - " + sheet.Name;
			}
			//Revit is weird with Materials. ALSO - The material id is different in the new container document!!
			Autodesk.Revit.DB.Material mat = sourceElement as Autodesk.Revit.DB.Material;
			if (mat != null)
			{
				elementName = sourceElement.Name + " (Material)";
				ProcessAssetDataOfCopiedMaterial(mat, containerDoc);
			}
			
			//Parse a special name for Dimension Types
			Autodesk.Revit.DB.DimensionType dtype = sourceElement as Autodesk.Revit.DB.DimensionType;
			if (dtype != null)
			{
				// Dimension types get the family name as a prefix, since their type name on its
				// own does not tell them apart.
				elementName = dtype.FamilyName + " - " + dtype.Name;
			}
		
			// Transfer Values to the RevitProjectElementData
			RevitProjectElementData toReturn = new RevitProjectElementData(
				elementName,
				originalDocPath,
				FileUtils.GetFileSizeInBytes(originalDocPath),
				FileUtils.GetCreatedDateUtc(originalDocPath),
				FileUtils.GetLastModifiedDateUtc(originalDocPath),
				null,
				thumbnail,
				revitCategoryId,
				sourceElement.Document.GetDisplayUnits(), // get the instant element doc GUID
				familyCsId,
				sourceElement.Id.ConvertedValue(),
				copiedElementId.ConvertedValue());

			//Parse All the parameters while we are here.
			SetParameterData(sourceElement, toReturn);

			return toReturn;
		}

		/// <summary>
		/// Process the generic and structural assets not being handled by the default copy routine.
		/// CopyElementToDocument does not handle these embedded asset types attached to materials.
		/// </summary>
		/// <param name="mat">Revit Material</param>
		/// <param name="containerDoc">Revit Container Document</param>
		private void ProcessAssetDataOfCopiedMaterial(Material mat, Autodesk.Revit.DB.Document containerDoc)
		{
			// Specific asset retrieval using AssetId
			ElementId appearance = mat.AppearanceAssetId;
			ElementId thermal = mat.ThermalAssetId;
			ElementId structure = mat.StructuralAssetId;

			// Look for the actual AppearanceAssetElement
			if (appearance != ElementId.InvalidElementId)
			{
				AppearanceAssetElement assetElement = mat.Document.GetElement(
					appearance) as AppearanceAssetElement;

				if (assetElement != null)
				{
					// Copy it into the container
					mat.Document.CopyElementFromExternalDocument(assetElement.Id, containerDoc, DocumentUtils.CreateCopyPasteOptions(), null);
				}
			}

			// Look for the actual Structural Property Set element
			if (structure != ElementId.InvalidElementId)
			{
				PropertySetElement psElement = mat.Document.GetElement(structure) as PropertySetElement;
				if (psElement != null)
				{
					// Get structural asset
					var structElement = psElement.GetStructuralAsset();
					if (structElement != null)
					{
						// Copy it into the container
						mat.Document.CopyElementFromExternalDocument(psElement.Id, containerDoc, DocumentUtils.CreateCopyPasteOptions(), null);
					}
				}
			}

			// Look for the actual thermal asset element
			if (thermal != ElementId.InvalidElementId)
			{
				PropertySetElement psElement = mat.Document.GetElement(thermal) as PropertySetElement;
				if (psElement != null)
				{
					// Get thermal asset
					var thermStruct = psElement.GetThermalAsset();
					if (thermStruct != null)
					{
						// Copy it into the container
						mat.Document.CopyElementFromExternalDocument(psElement.Id, containerDoc, DocumentUtils.CreateCopyPasteOptions(), null);
					}
				}
			}
		}

		/// <summary>
		/// Sets the parameter data
		/// </summary>
		/// <param name="currentElement"></param>
		/// <param name="revitObj"></param>
		private void SetParameterData(
			Autodesk.Revit.DB.Element currentElement,
			RevitProjectElementData revitObj)
		{
			try
			{
				if (currentElement == null)
				{
					throw new ArgumentNullException(nameof(currentElement));
				}

				if (revitObj == null)
				{
					throw new ArgumentNullException(nameof(revitObj));
				}

				// Anything that is not an ElementType is treated as an instance, so its parameters
				// are marked as instance parameters.
				bool isNotElementType = !(currentElement is ElementType);
				IList<Autodesk.Revit.DB.Parameter> parameters = currentElement.GetOrderedParameters();
				foreach (Autodesk.Revit.DB.Parameter param in parameters)
				{
					RevitParameterData revitParamData = GetRevitParameter(param, isNotElementType);
					if (revitParamData != null)
					{
						revitObj.RevitParameters.Add(revitParamData);
					}
				}
			}
			catch (Exception ex)
			{
				// Rethrowing keeps only the message, so the stack trace and type of the original
				// exception are lost.
				throw new Exception("Error setting parameter Data: " + ex.Message);
			}
		}

		/// <summary>
		/// Retrieves the RevitParameterData from the Parameter
		/// </summary>
		/// <param name="param"></param>
		/// <param name="isInstanceParam"></param>
		private RevitParameterData GetRevitParameter(Autodesk.Revit.DB.Parameter param, bool isInstanceParam)
		{
			if (param == null)
			{
				return null;
			}

			try
			{
				//Gather the Basic Params
				int parameterType = -1;
				// Definition.ParameterType is stored as its enum integer value; the -1 assigned
				// above is always overwritten when this line succeeds.
				parameterType = (int)param.Definition.ParameterType;
				string stringValueOfParam = GetValueAsStringSafe(param);

				//Package everything
				return new RevitParameterData(
					param.Definition.Name,
					isInstanceParam,
					param.IsReadOnly,
					parameterType,
					(int)param.Definition.ParameterGroup,
					(int)param.StorageType,
					stringValueOfParam,
					null,
					null,
					null)
				{
					// [v24.19.0.3] The underlying value in internal units
					ValueInSystemUnit = GetDoubleDataTypeSafe(param),

					// [24.19.0.3] The guid of the shared parameter
					SharedParameterGuid = GetSharedParameterGuidSafe(param),

					// [v24.19.0.3] Specify the engineering forge type id for the param
					UnitTypeIdVersionless = GetVersionlessComputeEngineeringForgeUnitType(param)
				};
			}
			catch (Exception ex)
			{
				throw new Exception("Error parsing single parameter: " + ex.Message);
			}
		}

		/// <summary>
		/// Gets the versionless data type of the [v24.19.0.3]
		/// </summary>
		/// <param name="param"></param>
		/// <returns></returns>
		private string GetVersionlessComputeEngineeringForgeUnitType(Autodesk.Revit.DB.Parameter param)
		{
			ForgeTypeId forgeUnitType = null;
			try
			{
				// GetUnitTypeId can throw for parameters that have no unit, and that case is
				// reported as an empty string.
				forgeUnitType = param.GetUnitTypeId();
			}
			catch
			{
				return string.Empty;
			}

			if (forgeUnitType == null)
			{
				return string.Empty;
			}

			return UnitsOfMeasure.GetForgeTypeIdWithoutVersionNumber(forgeUnitType.TypeId);
		}

		/// <summary>
		/// [24.19.0.3] gets the guid of the shared parameter.
		/// </summary>
		/// <param name="param"></param>
		/// <returns></returns>
		private Guid? GetSharedParameterGuidSafe(Autodesk.Revit.DB.Parameter param)
		{
			if (param == null)
			{
				throw new ArgumentNullException(nameof(param));
			}

			Guid? toReturn = null;
			try
			{
				// Only shared parameters with a real GUID are reported; any exception thrown here
				// also results in null.
				if (param.IsShared && param.GUID != Guid.Empty)
				{
					toReturn = param.GUID;
				}
			}
			catch
			{
			}

			return toReturn;
		}

		/// <summary>
		/// Returns the string representation of the parameter
		/// </summary>
		/// <param name="param"></param>
		/// <returns></returns>
		private string GetValueAsStringSafe(Autodesk.Revit.DB.Parameter param)
		{
			if (param == null)
			{
				throw new ArgumentNullException(nameof(param));
			}

			// AsValueString returns formatted text for numeric and id storage; string-stored
			// parameters use AsString for their raw text.
			string stringValueOfParam = param.AsValueString();
			if (param.StorageType == StorageType.String)
			{
				stringValueOfParam = param.AsString();
			}

			return stringValueOfParam;
		}

		/// <summary>
		/// Gets the values as unique as possible given possible units.
		/// </summary>
		/// <param name="param"></param>
		/// <returns></returns>
		private double? GetDoubleDataTypeSafe(Autodesk.Revit.DB.Parameter param)
		{
			if (param == null)
			{
				throw new ArgumentNullException(nameof(param));
			}

			double? toReturn = null;
			try
			{
				switch (param.StorageType)
				{
				case StorageType.Double:
					// Doubles are in internal units, and integers and element ids are widened to
					// double; string storage stays null.
					toReturn = param.AsDouble();
					break;
				case StorageType.Integer:
					toReturn = param.AsInteger();
					break;
				case StorageType.ElementId:
					toReturn = param.AsElementId().ConvertedValue();
					break;
				default:
					break;
				}
			}
			catch
			{
				// eat it
			}

			return toReturn;
		}

		/// <summary>
		/// Deletes a file (without exception)
		/// </summary>
		/// <param name="filePath"></param>
		private void DeleteFile(string filePath)
		{
			// Deleting the file is best effort, so a file that is missing or locked never hides
			// the result or the original exception.
			if (!string.IsNullOrWhiteSpace(filePath) && File.Exists(filePath))
			{
				try
				{
					File.Delete(filePath);
				}
				catch
				{ }
			}
		}
		#endregion
	}
}

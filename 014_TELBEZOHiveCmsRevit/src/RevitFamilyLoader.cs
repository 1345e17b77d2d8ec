using System;
using System.Linq;
using System.Collections.Generic;

using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

using TELBEZO.Hive.Cms.Revit.Extensions;
using TELBEZO.Hive.Cms.Shared.Exceptions;
using TELBEZO.Hive.Cms.UI.Shared.Revit.Models;
using TELBEZO.Hive.Cms.UI.Shared.Revit.Requests;

using TELBEZO.Revit.FileReader;

namespace TELBEZO.Hive.Cms.Revit
{
	/// <summary>
	/// provides functionality to handle Revit family loading related operations
	/// </summary>
	internal class RevitFamilyLoader
	{
		#region ctor

		/// <summary>
		/// ctor
		/// </summary>
		/// <param name="uiApplication"></param>
		/// <param name="revitFileReader"></param>
		public RevitFamilyLoader(
			UIApplication uiApplication, 
			RevitFileReadingFunctions revitFileReader
			)
		{
			_uiApplication = uiApplication
				?? throw new ArgumentNullException($"{nameof(uiApplication)}");
			_revitFileReader = revitFileReader
				?? throw new ArgumentNullException($"{nameof(revitFileReader)}");
		}

		#endregion

		#region functionality

		/// <summary>
		/// identfies if a family exists within an active Revit document
		/// </summary>
		/// <param name="familyName"></param>
		/// <returns></returns>
		internal bool FindDocumentFamily(string familyName)
		{
			if (string.IsNullOrWhiteSpace(value: familyName))
			{
				throw new ArgumentNullException($"{nameof(familyName)}");
			}

			var documentFamily = _uiApplication
				.ActiveUIDocument
				.Document
				.GetFamilyByName(familyName);

			if(documentFamily is null)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// provides handling of family element type placement
		/// </summary>
		/// <param name="loadRevitFamilyRequest"></param>
		internal ActiveRevitDocumentData LoadDocumentFamilySymbol(
			LoadRevitFamilyRequest loadRevitFamilyRequest)
		{
			if (loadRevitFamilyRequest is null)
			{
				throw new ArgumentNullException($"{nameof(loadRevitFamilyRequest)}");
			}

			// Design application data is read before any branch, so every return path reports the
			// state from before this request changed anything.
			var designApplication = _uiApplication
				.GetActiveRevitDocumentData(
					_revitFileReader
					);

			// 1. when the active UI document is null, we simply open the file
			// identified by the load request
			if (_uiApplication.ActiveUIDocument is null)
			{
				// With no active document, the family file is only opened and activated; no family
				// is loaded and no placement is prompted, and the returned data was gathered
				// before the open.
				_uiApplication.OpenAndActivateDocument(loadRevitFamilyRequest.FamilyFilePath);

				// when open a new revit project, return and do nothing else
				return designApplication;
			}

			// 2. when family types to load are present, we load each
			// requested element type
			if (loadRevitFamilyRequest
				.FamilyTypesToLoad is not null
				&& loadRevitFamilyRequest
					.FamilyTypesToLoad
					.Any()
				)
			{
				// This path ignores ReloadFamily; each listed type is loaded through the symbol
				// overload, whose load options decide what happens to types already present.
				LoadFamilySymbol(
					familyName: loadRevitFamilyRequest.FamilyName,
					familyFilePath: loadRevitFamilyRequest.FamilyFilePath,
					familyElementTypeNames: loadRevitFamilyRequest.FamilyTypesToLoad,
					initiatePlacement: loadRevitFamilyRequest.PromptFamilyInstancePlacement
					);

				return designApplication;
			}

			// no family types were requested, defaulting to standard behavior
			LoadFamilySymbol(
				familyName: loadRevitFamilyRequest.FamilyName,
				familyFilePath: loadRevitFamilyRequest.FamilyFilePath,
				reload: loadRevitFamilyRequest.ReloadFamily,
				initiatePlacement: loadRevitFamilyRequest.PromptFamilyInstancePlacement
				);

			return designApplication;
		}

		/// <summary>
		/// provides support loading a Revit Family. When the family already exists within the
		/// active document and is not reloaded, the existing family is used.
		/// </summary>
		/// <param name="familyName">Family name</param>
		/// <param name="familyFilePath">Family filepath</param>
		/// <param name="reload">Indicates whether or not to reload a family that already exists</param>
		/// <param name="initiatePlacement">Indiciates whether or not to prompt placement</param>
		private void LoadFamilySymbol(
			string familyName, 
			string familyFilePath, 
			bool reload, 
			bool initiatePlacement
			)
		{
			if (string.IsNullOrWhiteSpace(value: familyName))
			{
				throw new ArgumentNullException($"{nameof(familyName)}");
			}

			// With reload requested, the document lookup is skipped and the family is always
			// loaded from its file path.
			Family? loadedFamily = null;

			// 1. examine the current document for a the desired family
			if (reload is false)
			{
				loadedFamily = _uiApplication
					.ActiveUIDocument
					.Document
					.GetFamilyByName(familyName);

				// 2. if the family is already loaded and we are not reloading it,
				// then we maintain the previous behavior and exit immediately
				if (loadedFamily is not null)
				{
					// An existing family is reused without touching its file, so placement can be
					// prompted even when no file path was given.
					if (initiatePlacement)
					{
						ProcessRevitPlacementRequest(loadedFamily);
					}
					return;
				}
			}

			// 3. otherwise, the family is loaded from its file path
			if (string.IsNullOrWhiteSpace(value: familyFilePath))
			{
				// A missing path is only an error once the family is absent from the document or a
				// reload was asked for.
				throw new HiveCmsException($"{familyName}.rfa family was not found. Load request did not identify a family file path.");
			}

			loadedFamily = LoadDocumentFamily(
				familyName: familyName,
				familyFilePath: familyFilePath);

			// 4. therewith, after the upsert check, the family must be found
			if (loadedFamily is null)
			{
				// Reached when both the load and the later lookup by name come back empty.
				throw new HiveCmsException($"The application could not locate {familyName}.rfa. Please contact your support club.");
			}

			// 5. once the family is found, then initiate element type placement
			// when requested by the user
			if (initiatePlacement)
			{
				ProcessRevitPlacementRequest(loadedFamily);
			}
		}

		/// <summary>
		/// provides process to load a Revit document family, either loads a family symbol or reloads
		/// the family over the existing family when the family was available in the active document.
		/// </summary>
		/// <param name="familyName"></param>
		/// <param name="familyFilePath"></param>
		private Family? LoadDocumentFamily(string familyName, string familyFilePath)
		{
			Family? loadedFamily = null;

			var revitDocument = _uiApplication
				.ActiveUIDocument
				.Document;

			// Loading into a project document must happen inside an open transaction; every exit
			// either commits it or rolls it back.
			using var manualParameterMappingTransaction = new Transaction(document: revitDocument);

			try
			{
				// start family loading transaction
				manualParameterMappingTransaction
					.Start($"{familyName} - Start Family Load Transaction");
				{
					revitDocument.LoadFamily(
						familyFilePath,
						new FamilyLoadOptions(),
						out loadedFamily);

					// LoadFamily can leave the out family null, for example when the family is
					// already in the document, so each type is then loaded one by one by the names
					// read from the family file.
					if (loadedFamily is null) 
					{
						bool familyWasOpen = _uiApplication.Application.IsDocumentOpened(familyFilePath);
						var revitFamilyDocument = _uiApplication
							.Application
							.OpenDocumentFile(familyFilePath);

						// Types are read from the family document opened from the same path, so
						// the loop loads every type that file defines.
						foreach (FamilyType familyElementType in revitFamilyDocument.FamilyManager.Types)
						{
							revitDocument.LoadFamilySymbol(
								familyFilePath,
								familyElementType.Name);
						}

						// A family document opened only to read its type names is closed again.
						if (!familyWasOpen)
						{
							revitFamilyDocument.Close(false);
						}
					}

					manualParameterMappingTransaction.Commit();
				}
			}
			catch
			{
				// The rollback is guarded because Start itself may throw before the transaction
				// has begun; the original exception is always rethrown.
				if (manualParameterMappingTransaction.HasStarted())
				{
					manualParameterMappingTransaction.RollBack();
				}

				throw;
			}

			// After the commit the family is looked up by name, so a family that was updated in
			// place is still returned to the caller.
			if (loadedFamily is null)
			{
				var upsertFamily = _uiApplication
					.ActiveUIDocument
					.Document
					.GetFamilyByName(familyName);

				if (upsertFamily is not null)
				{
					loadedFamily = upsertFamily;
				}
			}

			return loadedFamily;
		}

		/// <summary>
		/// Here familyName carries a type name, not a family name; it is passed to Revit as the
		/// symbol name to load from the file.
		/// </summary>
		private FamilySymbol? LoadFamilySymbol(
			string familyName,
			string fFileName)
		{
			FamilySymbol? loadedSymbol = null;

			using var loadSymbolTransaction = new Transaction(document: _uiApplication.ActiveUIDocument.Document);

			try
			{
				loadSymbolTransaction.Start($"Load (Start Symbol Transaction) {familyName}");
				{
					_uiApplication
						.ActiveUIDocument
						.Document
						.LoadFamilySymbol(
						fFileName,
						familyName,
						new FamilyLoadOptions(),
						out loadedSymbol
						);

					loadSymbolTransaction.Commit();
				}
			}
			catch
			{
				if (loadSymbolTransaction.HasStarted())
				{
					loadSymbolTransaction.RollBack();
				}

				throw;
			}

			return loadedSymbol;
		}

		private void LoadFamilySymbol(
			string? familyName, 
			string? familyFilePath, 
			List<string> familyElementTypeNames, 
			bool initiatePlacement)
		{
			if (string.IsNullOrWhiteSpace(familyName))
			{
				throw new ArgumentNullException($"{nameof(familyName)}");
			}

			if (familyElementTypeNames is null
				|| !familyElementTypeNames.Any()
				)
			{
				// An empty or null list is a no-op, so nothing is loaded and no placement is
				// prompted.
				return;
			}

			FamilySymbol? elementType = default;

			if (string.IsNullOrWhiteSpace(value: familyFilePath))
			{
				throw new HiveCmsException($"{familyName}.rfa family was not found. Load request did not identify a family file path.");
			}

			// we process loading all element types requested by the load request
			foreach(var elementTypeName in familyElementTypeNames)
			{
				// Each type gets its own transaction, so types loaded before a later failure stay
				// committed in the document.
				// A type already loaded unchanged loads no symbol; the document's own type of that
				// name is then the one requested.
				elementType = LoadFamilySymbol(
					familyName: elementTypeName,
					fFileName: familyFilePath)
					?? _uiApplication.ActiveUIDocument.Document.GetFamilyByName(familyName)?.GetFamilySymbolIds()
						.Select(id => _uiApplication.ActiveUIDocument.Document.GetElement(id) as FamilySymbol)
						.FirstOrDefault(symbol => symbol?.Name == elementTypeName);

				// A null symbol for any listed type stops the whole request with an error naming
				// the family.
				if (elementType is null)
				{
					throw new HiveCmsException($"The application could not locate {familyName}.rfa. Please contact your support club.");
				}	
			}

			// when prompt placement is ordained, we initiate family placement process
			// however, as we won't be placing an instance, we have to reference one or more element types
			// that exist within the family, that's why we use the last one
			if (initiatePlacement)
			{
				// elementType holds only the last requested type, so placement is offered for that
				// one.
				if (elementType is null)
				{
					throw new HiveCmsException("An element type to place could not be found. The application could not load this familty.");
				}

				// check if the family can have its instances placed in the active Revit document
				if (elementType.Family.CanBePlaced() is false)
				{
					// and do nothing if it can't; the only requirement of the load process is to have a family loaded
					// in the active Revit Document
					return;
				}

				_uiApplication
					.ActiveUIDocument
					.PostRequestForElementTypePlacement(elementType);
			}
		}

		/// <summary>
		/// provides support for requesting an element type placement
		/// </summary>
		/// <param name="loadedFamily"></param>
		private void ProcessRevitPlacementRequest(Family loadedFamily)
		{
			// when our family does not exist within the active document, and it
			// isn't loaded then simply return immediately
			if (loadedFamily is null)
			{
				return;
			}

			// check if the family can have its instances placed in the active Revit document
			if (loadedFamily.CanBePlaced() is false)
			{
				// and do nothing if it can't; the only requirement of the load process is to have a family loaded
				// in the active Revit Document
				return;
			}

			FamilySymbol? familySymbol = loadedFamily.BuildInFamilySymbol();

			if (familySymbol is null)
			{
				throw new HiveCmsException($"An element type to place for {loadedFamily.Name} could not be found. The application could not load this familty.");
			}

			try
			{
				_uiApplication
					.ActiveUIDocument
					.PostRequestForElementTypePlacement(
						elementType: familySymbol
						);
			}
			catch(Exception ex)
			{
				// Placement failures are wrapped so the caller receives one application exception
				// type with the family name and the inner cause.
				throw new HiveCmsException($"The Revit Family {loadedFamily.Name} was unable to handle the placement request. Please share this message with support personnel. Contact support@helpdesk.example", ex);
			}
		}

		#endregion

		#region fields

		private readonly RevitFileReadingFunctions _revitFileReader;
		private readonly UIApplication _uiApplication;

		#endregion
	}

	/// <summary>
	/// Provides Revit API family loading handling
	/// </summary>
	public class FamilyLoadOptions : IFamilyLoadOptions
	{
		public bool OnFamilyFound(
			bool familyInUse, 
			out bool overwriteParameterValues
			)
		{
			// The out value must be set on every path; when the family is not in use, existing
			// parameter values are kept.
			overwriteParameterValues = false;

			if (familyInUse)
			{
				var loadNewFamilyRevisions = TaskDialog.Show(
					"The family is currently in use by this Revit Model",
					"Please verify if you wish to overwrite any parameter values on any existing instances or types",
					TaskDialogCommonButtons.No | TaskDialogCommonButtons.Yes
					);

				overwriteParameterValues = loadNewFamilyRevisions.Equals(TaskDialogResult.Yes);
			}

			// Returning true always lets the load continue, even if the user answers No; that
			// answer only keeps current parameter values.
			return true;
		}

		public bool OnSharedFamilyFound(
			Family sharedFamily, 
			bool familyInUse, 
			out FamilySource source, 
			out bool overwriteParameterValues
			)
		{
			overwriteParameterValues = false;
			// Nested shared families come from the loaded family file rather than from the copy
			// already in the project.
			source = FamilySource.Family;

			if (familyInUse)
			{
				var loadNewFamilyRevisions = TaskDialog.Show(
					"The family is currently in use by this Revit Model",
					"Please verify if you wish to overwrite any parameter values on any existing instances or types",
					TaskDialogCommonButtons.No | TaskDialogCommonButtons.Yes
					);

				overwriteParameterValues = loadNewFamilyRevisions.Equals(TaskDialogResult.Yes);
			}

			return true;
		}
	}
}

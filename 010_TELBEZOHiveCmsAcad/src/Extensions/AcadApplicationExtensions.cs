/*
 * Static helpers that let the add-in query and drive the running AutoCAD session: document state,
 * window state, drawing headers, tool palette contents, standards storage and rendered block
 * previews. Drawing queries read either the active document or a side database loaded from a path
 * and disposed afterwards. Tool palette files are loaded as catalog items and walked two levels
 * deep, and Block, Subassembly, Assembly and command tools are parsed into insert data gathered in
 * one result object. Preview methods open or create a document, turning document activation on and
 * back off, then hand it to a private renderer that draws model space off screen and closes the
 * document.
 */
using AcadAP = Autodesk.AutoCAD.ApplicationServices;
using AcadAPCore = Autodesk.AutoCAD.ApplicationServices.Core;
using AcadCore = Autodesk.AutoCAD.Internal;
using AcadDb = Autodesk.AutoCAD.DatabaseServices;
using AcadDynamoApp = Autodesk.AutoCAD.DynamoApp;
using AcadDynamoRuntime = Autodesk.AutoCAD.DynamoApp.AcDynamoRuntime;
using AcadGs = Autodesk.AutoCAD.GraphicsSystem;
using AcadGeneral = Autodesk.AutoCAD.GraphicsInterface;
using AcadGeometry = Autodesk.AutoCAD.Geometry;
using AcadInterop = Autodesk.AutoCAD.Interop;
using AcadRunTime = Autodesk.AutoCAD.Runtime;
using AcadWindows = Autodesk.AutoCAD.Windows;
using AcadPalette = Autodesk.AutoCAD.Windows.ToolPalette;
using AutoCADStorage = TELBEZO.AutoCAD.Storage;
using Autodesk.AutoCAD.ApplicationServices;
using TELBEZO.AutoCAD.Storage.Classes;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Media.Imaging;
using System.Xml;
using System.Xml.Linq;
using XMLSerialization = System.Xml.Serialization;
using TELBEZO.Hive.Cms.Acad.Classes.AcadToolData.AssemblyToolData;
using TELBEZO.Hive.Cms.Acad.Classes.AcadToolData.BlockToolData;
using TELBEZO.Hive.Cms.Acad.Classes.AcadToolData.SubAssemblyToolData;
using TELBEZO.Hive.Cms.Acad.Classes.ToolDataParser;
using TELBEZO.Hive.Cms.Acad.Properties;
using TELBEZO.Hive.Cms.Shared.Acad;
using TELBEZO.Hive.Cms.Shared.Acad.Models;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.Shared.Utils;
using TELBEZO.Hive.Cms.UI.Shared.Acad;
using TELBEZO.Hive.Cms.UI.Shared.Acad.Models;
using TELBEZO.Hive.Cms.UI.Shared.Acad.Requests;
using TELBEZO.Hive.Cms.UI.Shared.Responses;

namespace TELBEZO.Hive.Cms.Acad.Extensions
{
	internal static partial class AcadApplicationExtensions
	{
		/// <summary>
		/// If an AutoCAD document is open.
		/// </summary>
		/// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsDocumentActive()
		{
			// False when no drawing is open in the MDI client area.
			return AcadAPCore.Application.DocumentManager.MdiActiveDocument != null;
		}

		/// <summary>
		/// If a TELBEZO Standards document is open.
		/// </summary>
		/// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsTELBEZODocumentActive(AcadDb.Database database)
		{
			bool result = false;
			// The transaction only reads the named objects dictionary; it is committed so that it
			// ends normally instead of being aborted on dispose.
			using (AcadDb.Transaction transaction = database.TransactionManager.StartTransaction())
			{
				// The drawing counts as a standards document only if its named objects dictionary
				// holds an entry under this key, which is also one of the keys handled by
				// LoadDocumentProperty.
				result = (transaction.GetObject(database.NamedObjectsDictionaryId, AcadDb.OpenMode.ForRead) as AcadDb.DBDictionary).Contains(@"TELBEZO_STANDARD_USER");
				transaction.Commit();
			}

			return result;
		}

		/// <summary>
		/// If the document activation is enabled for the application.
		/// Document activation indicates whether the behavior is to 
		/// open a document in a new window or switch the active document
		/// when the DocumentCollection::Add or DocumentCollection::Open 
		/// methods are called.
		/// </summary>
		/// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsAllowingAutoCADDocumentActivation()
		{
			// This is the same flag that OpenDocument and the preview methods switch on for a
			// moment and switch off again afterwards.
			return AcadAPCore.Application.DocumentManager.DocumentActivationEnabled;
		}

		/// <summary>
		/// Gets the data of the current document.
		/// </summary>
		/// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static ActiveAcadDocumentData GetActiveDocumentData()
		{
			var data = new ActiveAcadDocumentData();
			// CurrentDocument is read here rather than MdiActiveDocument, so the data describes
			// the document the current command works on.
			AcadAP.Document activeDocument = AcadAPCore.Application.DocumentManager.CurrentDocument;
			try
			{
				// A missing or never-saved drawing yields a default data object with no path, not
				// null, so callers must check FilePath to tell the cases apart.
				if (activeDocument is null) { return data; }
				if (!activeDocument.IsNamedDrawing) { return data; }

				string path = string.Empty;
				if (activeDocument.IsNamedDrawing) { path = activeDocument.Name; }

				data.FilePath = path;
				// This is always true at this point, because unnamed drawings returned above.
				data.IsSaved = activeDocument.IsNamedDrawing;
				data.Version = Common.GetActiveDrawingReleaseYear();
				data.Type = DocumentType.DWG;
			}
			catch { }

			// An exception in the steps above keeps whatever fields were already set and still
			// returns the object.
			return data;
		}

		/// <summary>
		/// Creates and returns a <see cref="ContentProperty"/> from a sheet set file.
		/// </summary>
		/// <param name="fullDocPath"></param>
		/// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static ContentProperty GetDwgContentProperty(string fullDocPath)
		{
			ContentProperty property = null;

			try
			{
				// The sheet set file is opened through the COM sheet set manager; the freshly
				// built database object is replaced by the one OpenDatabase returns.
				var sheetSetMgr = new AcadInterop.AcSmSheetSetMgr();
				AcadInterop.AcSmDatabase sheetSetDatabase = new AcadInterop.AcSmDatabase();

				sheetSetDatabase = sheetSetMgr.OpenDatabase(fullDocPath, false) as AcadInterop.AcSmDatabase;

				// The property carries the sheet set's description under the fixed key Sheetset,
				// tagged with the Dwg content source.
				property = new ContentProperty
				{
					Source = ContentSource.Dwg,
					Key = "Sheetset",
					Value = sheetSetDatabase.GetSheetSet().GetDesc()
				};

				// Close is reached only when opening the file and reading its description both
				// succeeded.
				sheetSetMgr.Close(sheetSetDatabase);
			}
			catch { }

			// Null means the file could not be opened as a sheet set or its description could not
			// be read.
			return property;
		}

		/// <summary>
		/// Adds a document from the given file (or a new one) and makes it active.
		/// </summary>
		/// <param name="filePath"></param>
		/// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool OpenDocument(string filePath = null)
		{
			try
			{
				// Check for valid file path
				if (!String.IsNullOrWhiteSpace(filePath) && !File.Exists(filePath))
				{
					// A blank path skips the existence check and is passed on to Add as is; a
					// non-blank path that does not exist returns false before the document manager
					// is touched.
					return false;
				}

				// Determine if allowing document activation
				bool tempIsAllowingDocumentActivation = false;
				// tempIsAllowingDocumentActivation records whether this method turned activation
				// on, so only that case is undone afterwards.
				AcadAP.DocumentCollection docMgr = AcadAPCore.Application.DocumentManager;
				if (!docMgr.DocumentActivationEnabled)
				{
					// Activation is turned on so that Add switches to the new document instead of
					// leaving the current one in front.
					docMgr.DocumentActivationEnabled = tempIsAllowingDocumentActivation = true;
				}

				// Add/Open document & make it active
				AcadAP.Document doc = docMgr.Add(filePath);
				// Setting MdiActiveDocument explicitly makes the new document current even if Add
				// did not switch to it.
				docMgr.MdiActiveDocument = doc;

				// Restore doc mgr add/open
				if (tempIsAllowingDocumentActivation)
				{
					// Restores the disabled state found on entry; if activation was already
					// enabled it is left enabled.
					docMgr.DocumentActivationEnabled = false;
				}

				return true;
			}
			catch
			{
				// Any exception, including one from Add, is reported as false.
				return false;
			}
		}

		/// <summary>
		/// Closes the active drawing without saving. 
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool CloseActiveDrawing()
		{
			try
			{
				// Whatever document is MdiActiveDocument at call time is closed and its unsaved
				// changes are discarded; any exception gives false.
				AcadAP.DocumentExtension.CloseAndDiscard(AcadAPCore.Application.DocumentManager.MdiActiveDocument);
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Gets the main window state.
		/// </summary>
		/// <returns>The main window state as an <see cref="int"/> value.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int GetMainWindowState()
		{
			try
			{
				// The window state enum is returned as its integer value; -1 below marks a failure
				// to read it.
				return (int)AcadAPCore.Application.MainWindow.WindowState;
			}
			catch
			{
				return -1;
			}
		}

		/// <summary>
		/// Sets the main window state.
		/// </summary>
		/// <returns>"True" if update was successful, "False" if it failed.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool SetMainWindowState(int state)
		{
			try
			{
				// The cast accepts any integer, so an out-of-range value is only rejected if
				// assigning WindowState throws, which returns false.
				AcadWindows.Window.State stateValue = (AcadWindows.Window.State)state;
				AcadAPCore.Application.MainWindow.WindowState = stateValue;
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Toggles the main window state.
		/// </summary>
		/// <returns>The previous main window state as an <see cref="int"/> value.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int ToggleMainWindowState()
		{
			try
			{
				// The previous state is captured before the window is set to minimized, whatever
				// that state was, so the caller can pass it back to SetMainWindowState.
				AcadWindows.Window.State priorWindowState = AcadAPCore.Application.MainWindow.WindowState;
				AcadAPCore.Application.MainWindow.WindowState = AcadWindows.Window.State.Minimized;

				return (int)priorWindowState;
			}
			catch
			{
				return -1;
			}
		}

		/// <summary>
		/// Gets AutoCAD model thickness.
		/// </summary>
		/// <returns>The thickness system variable value.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double GetModelThickness()
		{
			// THICKNESS comes back as an object and is unboxed to double; the cast throws if the
			// variable holds another type.
			return (double)(AcadAPCore.Application.GetSystemVariable(@"THICKNESS"));
		}

		/// <summary>
		/// Read a drawing file version
		/// </summary>
		/// <param name="filePath"></param>
		/// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int ReadDrawingFileVersion(string filePath)
		{
			string docVersion = string.Empty;
			int _fileVersion = 0;
			int _dwgMajorVersion = 0;

			try
			{
				// A blank path reads the active document; with no active document the null access
				// ends in the catch and -1 is returned.
				if (string.IsNullOrWhiteSpace(filePath))
				{
					AcadDb.Database db = AcadAPCore.Application.DocumentManager.MdiActiveDocument.Database;
					{
						// DwgVersion names such as AC1032 have six characters; their last two
						// characters are parsed, here 32, and handed to Common.DwgVersionToYear.
						docVersion = db.OriginalFileVersion.ToString();

						if (!string.IsNullOrWhiteSpace(docVersion) && docVersion.Length == 6)
						{
							docVersion = docVersion.Substring(docVersion.Length - 2);
							_fileVersion = int.Parse(docVersion);
						}

						// A version name of any other length leaves _fileVersion at 0, so the
						// method returns 0 rather than -1.
						if (_fileVersion > 0)
						{
							_dwgMajorVersion = Common.DwgVersionToYear(_fileVersion);
						}
					}
				}
				else
				{
					// The side database is built without a default drawing and without a document,
					// read only for its header, and disposed when the using block ends.
					using (AcadDb.Database db = new AcadDb.Database(false, true))
					{
						db.ReadDwgFile(filePath, AcadDb.FileOpenMode.OpenForReadAndAllShare, false, null);
						// When LastSavedAsVersion is MC0To0 the original file version is used;
						// otherwise the saved-as version is parsed the same six-character way.
						docVersion = (db.LastSavedAsVersion == AcadDb.DwgVersion.MC0To0) ?
							db.OriginalFileVersion.ToString() :
							db.LastSavedAsVersion.ToString();

						if (!string.IsNullOrWhiteSpace(docVersion) && docVersion.Length == 6)
						{
							docVersion = docVersion.Substring(docVersion.Length - 2);
							_fileVersion = int.Parse(docVersion);
						}

						if (_fileVersion > 0)
						{
							_dwgMajorVersion = Common.DwgVersionToYear(_fileVersion);
						}
					}
				}
			}
			catch
			{
				// Any failure, such as an unreadable file or a bad parse, gives -1, which callers
				// can tell apart from 0 for an unrecognised version name.
				_dwgMajorVersion = -1;
			}

			return _dwgMajorVersion;
		}

		/// <summary>
		/// Get Current culture in AutoCAD
		/// </summary>
		/// <returns>Name of the current culture in AutoCAD</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetCurrentCultureInAutoCAD()
		{
			// ProductLcid is the locale id of the running product; for example 1033 becomes the
			// culture name en-US.
			CultureInfo ci = new CultureInfo(AcadRunTime.SystemObjects.DynamicLinker.ProductLcid);

			return ci.Name;
		}

		/// <summary>
		/// Read the measurement system (English vs Metric) of a drawing
		/// </summary>
		/// <param name="filePath"></param>
		/// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int ReadDrawingMeasurementSystem(string filePath)
		{
			// A blank path inspects the active drawing; a non-blank path reads the file into a
			// side database.
			if (string.IsNullOrWhiteSpace(filePath))
			{
				AcadAP.Document acadDoc = AcadAPCore.Application.DocumentManager.MdiActiveDocument;
				// With no drawing open the answer defaults to English.
				if (acadDoc == null)
				{
					return (int)AcadDb.MeasurementValue.English;
				}

				AcadDb.Database db = acadDoc.Database;
				{
					// Only two results exist: English, or Metric for every other measurement
					// value.
					if (db.Measurement == AcadDb.MeasurementValue.English)
					{
						return (int)AcadDb.MeasurementValue.English;
					}

					return (int)AcadDb.MeasurementValue.Metric;
				}
			}

			// There is no try here, so errors from reading the file reach the caller.
			using (AcadDb.Database db = new AcadDb.Database(false, true))
			{
				db.ReadDwgFile(filePath, AcadDb.FileOpenMode.OpenForReadAndAllShare, false, null);
				if (db.Measurement == AcadDb.MeasurementValue.English)
				{
					return (int)AcadDb.MeasurementValue.English;
				}

				return (int)AcadDb.MeasurementValue.Metric;
			}
		}

		/// <summary>
		/// Get the data related to a Tool in a tool palette
		/// </summary>
		/// <param name="filePath"></param>
		/// <returns>The tool data</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static AcadElementsFromToolPalettes GetToolInformation(string filePath)
		{
			// The outer try turns a failure in walking the catalog into null, while a failure to
			// load the file gives a result that carries an error response.
			try
			{
				AcadPalette.CatalogItem catalogItem = null;
				try
				{
					// Deep loading brings in the nested catalog items so that the walk below can
					// reach tools inside groups.
					catalogItem = AcadPalette.CatalogItem.FromFile(filePath, true, AcadPalette.LoadFlags.Deep);

				}
				catch (Exception ex)
				{
					// The result is otherwise empty and holds a single error response naming the
					// file.
					return new AcadElementsFromToolPalettes()
					{
						ErrorResponses = { new Response() {
							Type = ResponseType.Error,
							Message = "Error for Tool information of " + filePath + ".  You might choose the PKT instead of the PKD or ensure the name of the file is right."
						} }
					};
				}

				// Hands the loaded catalog tree to the private overload that walks it.
				return GetToolInformation(catalogItem);
			}
			catch (Exception ex)
			{
				return null;
			}


		}

		/// <summary>
		/// Get the data related to a Tool in a tool palette
		/// </summary>
		/// <param name="catalogItem"></param>
		/// <returns>The tool data</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static AcadElementsFromToolPalettes GetToolInformation(AcadPalette.CatalogItem catalogItem)
		{
			var elements = new AcadElementsFromToolPalettes();

			catalogItem.Refresh = true;

			// Visits each direct child and each of that child's children; items nested deeper than
			// two levels are not visited.
			for (int i = 0; i < catalogItem.ChildCount; i++)
			{
				var item = catalogItem.GetChild(i);

				// elements is passed by ref, and AssignCatalogItem adds to it only through its Add
				// methods.
				AssignCatalogItem(item, ref elements);

				for (int j = 0; j < item.ChildCount; j++)
				{
					AssignCatalogItem(item.GetChild(j), ref elements);
				}
			}

			return elements;
		}

		/// <summary>
		/// Assign a catalog item.  Get all available types.  Blocks, Commands, Assemblies etc.
		/// </summary>
		/// <param name="catalogItem"></param>
		private static void AssignCatalogItem(AcadPalette.CatalogItem catalogItem, ref AcadElementsFromToolPalettes elements)
		{
			// Only Tool items are handled; other catalog item types pass through with no effect.
			AcadPalette.Tool tool = catalogItem as AcadPalette.Tool;
			if (tool != null)
			{
				// Stock tools are sorted by the name of their stock tool; Block and Dynamic Block
				// both go to GetBlock, and the whole tuple returned, null included, is handed to
				// the Add method.
				if (tool.ToolType == AcadPalette.ToolType.Stock)
				{
					// A stock tool with an empty stock tool id is skipped.
					if (tool.StockToolId != default(Guid))
					{
						if (tool.StockTool.Name.Equals("Block") || tool.StockTool.Name.Equals("Dynamic Block"))
						{

							elements.AddBlocks(GetBlock(tool));
							return;
						}
						else if (tool.StockTool.Name.Equals("Subassembly"))
						{
							elements.AddSubAssemblies(GetSubassembly(tool));
							return;
						}
						else if (tool.StockTool.Name.Equals("Assembly"))
						{
							elements.AddAssemblies(GetAssembly(tool));
							return;
						}
						else
						{
							// Any other stock tool name is ignored.
							return;
						}
					}
				}
				else if (tool.ToolType == AcadPalette.ToolType.Command)
				{
					// Command tools need a stock tool id and must not be flyouts; unnamed tools
					// and tools without tool data are skipped below.
					if (tool.StockToolId != default(Guid) && !tool.IsFlyoutEnabled)
					{
						if (string.IsNullOrWhiteSpace(tool.Name)) { return; }

						if (tool.ToolData == null) { return; }

						// The command macro keeps the tool's display name and the command text it
						// runs; the preview is attached only when GetPreviewImage finds an image
						// file.
						CommandMacroInsertData command = new CommandMacroInsertData()
						{
							Name = tool.Name,
							CommandString = tool.ToolData.CommandToExecute
						};

						byte[] _preview = GetPreviewImage(tool);
						if (_preview != null)
						{
							command.PreviewImage = _preview;
						}

						elements.AddCommandMacro(command);
					}
				}
			}
		}

		/// <summary>
		/// Get the subassembly of a tool palette tool
		/// </summary>
		/// <param name="tool"></param>
		/// <returns></returns>
		private static Tuple<SubassemblyInsertData, Response> GetSubassembly(AcadPalette.Tool tool)
		{
			try
			{
				// Empty tool data returns null instead of a tuple with a response.
				if (string.IsNullOrWhiteSpace(tool.ToolData.ToolData)) { return null; }

				// Deserialize the subassembly tool data
				XElement toolData = ((XDocument)XDocument.Parse(tool.ToolData.ToolData)).Descendants("Data").FirstOrDefault();
				// The tool XML is read three ways: the first Data element is located with
				// XDocument, deserialized by XmlSerializer, and the full text is loaded into an
				// XmlDocument whose root is passed to SubassemblyHelper.
				var serializer = new XMLSerialization.XmlSerializer(typeof(Classes.AcadToolData.SubAssemblyToolData.Data));
				Classes.AcadToolData.SubAssemblyToolData.Data deserializedData;
				using (TextReader reader = new StringReader(toolData.ToString()))
				{
					deserializedData = (Classes.AcadToolData.SubAssemblyToolData.Data)serializer.Deserialize(reader);
				}

				// Get the data
				var doc = new XmlDocument();
				doc.LoadXml(tool.ToolData.ToolData);

				XmlNode rootNode = doc.DocumentElement;

				SubassemblyInsertData subassemblyInsertData = new SubassemblyInsertData();
				// Item id and name come from the palette tool; the rest of the insert data is
				// filled by ExtractDataFromNode through its ref parameter.
				subassemblyInsertData.ItemID = tool.ID.ToString();
				subassemblyInsertData.SubassemblyName = tool.Name;

				SubassemblyHelper.ExtractDataFromNode(rootNode, ref subassemblyInsertData, true);
				// This branch covers the helper setting the ref argument to null, in which case an
				// information response is returned with a null item.
				if (subassemblyInsertData == null)
				{
					return new Tuple<SubassemblyInsertData, Response>(
						subassemblyInsertData,
						new Response()
						{
							Type = ResponseType.Information,
							Message = $@"Subassembly data for {tool.Name} does not exist."
						});
				}

				// get the help file
				string helpFile = tool.HelpInfoCommand;
				// HelpInfoCommand is used as a file path; an existing file is copied into the
				// temporary folder under its own name, and File.Copy throws if that target already
				// exists, which ends in the catch.
				if (File.Exists(helpFile))
				{
					File.Copy(helpFile, Path.Combine(subassemblyInsertData.TempPKTFolderPath, FileUtils.GetNameOnly(helpFile)));
				}

				// Preview Image
				if (tool.ImageList != null && tool.ImageList.Count > 0)
				{
					// Only the first image of the tool is used; it is copied beside the help file
					// and also loaded into PreviewImage in its original format.
					string previewImage = tool.GetImageFilePath(0);

					if (!string.IsNullOrWhiteSpace(previewImage) && File.Exists(previewImage))
					{
						File.Copy(previewImage, Path.Combine(subassemblyInsertData.TempPKTFolderPath, FileUtils.GetNameOnly(previewImage)));

						Image image = Image.FromFile(previewImage);

						if (image != null)
						{
							using (var _memoryStream = new MemoryStream())
							{
								image.Save(_memoryStream, image.RawFormat);
								subassemblyInsertData.PreviewImage = _memoryStream.ToArray();
							}
						}
					}
				}

				// The archive sits beside the temporary folder and takes its name with .zip
				// appended, so a folder named Pipe gives Pipe.zip.
				string targetFile = $@"{subassemblyInsertData.TempPKTFolderPath}.zip";
				SubassemblyHelper.ZipPKT(subassemblyInsertData.TempPKTFolderPath, targetFile);
				if (File.Exists(targetFile))
				{
					// ZipFile.CreateFromDirectory throws when its target exists, so any archive
					// already at that path, including one written by ZipPKT just above, is removed
					// first.
					File.Delete(targetFile);
				}
				ZipFile.CreateFromDirectory(subassemblyInsertData.TempPKTFolderPath, targetFile);
				// PKTFilePath points at the archive created from the folder's current contents.
				subassemblyInsertData.PKTFilePath = targetFile;

				return new Tuple<SubassemblyInsertData, Response>(
					subassemblyInsertData,
					new Response()
					{
						Type = ResponseType.Information,
						Message = $"{subassemblyInsertData.SubassemblyName} sucessfully extracted."
					});

			}
			catch (Exception ex)
			{
				// Any exception from parsing, copying or zipping gives null rather than an error
				// response.
				return null;
			}
		}

		/// <summary>
		/// Runs a Dynamo script and returns the data for the active document afterwards.
		/// </summary>
		/// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static ActiveAcadDocumentData GetDynamoDataForActiveDocument(string scriptPath)
		{
			try
			{
				// The document data is read only after RunDynamoScript returns, so it reflects the
				// state left by the script; any failure gives null.
				AcadDynamoRuntime.RunDynamoScript(scriptPath);

				return GetActiveDocumentData();
			}
			catch (Exception ex)
			{
				return null;
			}
		}

		/// <summary>
		/// Load TELBEZO Standards document property to Acad document.
		/// </summary>
		/// <param name="keyString">TELBEZO Standards document property key.</param>
		/// <param name="jsonString">Path of the file holding the TELBEZO Standards document property value.</param>
		/// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Response LoadDocumentProperty(string keyString, string jsonString)
		{
			AcadAP.Document doc = AcadAPCore.Application.DocumentManager.MdiActiveDocument;
			// jsonString is a file path whose whole text becomes the stored value; it is read
			// before the extension check, so a missing file throws to the caller.
			string jsonkvp = File.ReadAllText(jsonString);

			// The matching standards API extension must load first; otherwise an error response is
			// returned and nothing is written.
			if (!IncludeTelbezoStandardsDll(keyString))
			{
				return new Response()
				{
					Type = ResponseType.Error,
					Message = $"Unable to load appropriate namespace. TelbezoStandardsApi.{keyString}.dll does on exist."
				};
			}

			// A missing storage bag for the key is thrown as an exception, not returned as a
			// response.
			var storageBag = AutoCADStorage.Common.GetStorageBag(keyString);
			if (storageBag == null)
			{
				throw new KeyNotFoundException($"Unable to access storage bag");
			}

			// Each key picks one of two store routines and a verify command: DPROJECT follows the
			// USER path and CPROJECT the COMPANY path, while an unknown key stores nothing.
			switch (keyString)
			{
				case "TELBEZO_STANDARD_USER":
					StoreTelbezoStandardClientProperty(doc, storageBag, jsonkvp);

					// The verify command is queued with SendStringToExecute and runs after control
					// returns to AutoCAD, by which time the write above has been committed.
					doc.SendStringToExecute("CTCSTANDARDUSERVERIFY ", true, false, false);
					break;
				case "TELBEZO_STANDARD_COMPANY":
					StoreTelbezoStandardUserProperty(doc, storageBag, jsonkvp);

					doc.SendStringToExecute("CTCSTANDARDCOMPANYVERIFY ", true, false, false);
					break;
				case "DPROJECT":
					StoreTelbezoStandardClientProperty(doc, storageBag, jsonkvp);

					doc.SendStringToExecute("CTCSTANDARDUSERVERIFY ", true, false, false);
					break;
				case "CPROJECT":
					StoreTelbezoStandardUserProperty(doc, storageBag, jsonkvp);

					doc.SendStringToExecute("CTCSTANDARDCOMPANYVERIFY ", true, false, false);
					break;
				case "TELBEZO_STANDARD_PROJECT":
					StoreTelbezoStandardUserProperty(doc, storageBag, jsonkvp);

					doc.SendStringToExecute("CTCSTANDARDPROJECTVERIFY ", true, false, false);
					break;
				default:
					break;
			}

			// Null is returned both on success and for an unknown key; only the failed extension
			// load produces a response.
			return null;
		}

		/// <summary>
		/// Attempts to resolve the TELBEZO Standards APIs.
		/// </summary>
		/// <param name="keyString">Which DLL to load.</param>
		/// <returns></returns>
		private static bool IncludeTelbezoStandardsDll(string keyString)
		{
			// The file name joins the fixed prefix, the key, the platform suffix from Common and
			// .dll; a null result from ExtensionLoader.Load counts as failure.
			if (AcadRunTime.ExtensionLoader.Load(@"CTCstandardsapi." + keyString + Common.GetPlatformBitDescription() + @".dll") == null)
			{
				return false;
			}

			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void StoreTelbezoStandardUserProperty(AcadAP.Document acaddoc, AutoCADStorage.Models.StorageBag storagebag, string _clientProjPropertyString)
		{
			// The document is locked because the write happens outside a command; the value goes
			// to the drawing's summary info under the storage bag key.
			using (acaddoc.LockDocument())
			using (AcadDb.Transaction transaction = acaddoc.Database.TransactionManager.StartTransaction())
			{
				using (DbSummaryInfoManager dbManager = new DbSummaryInfoManager(Common.ClientStandardsHiveDllKey))
				{
					dbManager.Write(storagebag.Key, _clientProjPropertyString);
				}
				transaction.Commit();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void StoreTelbezoStandardClientProperty(AcadAP.Document acaddoc, AutoCADStorage.Models.StorageBag storagebag, string _clientProjPropertyString)
		{
			// Start a transaction
			using (acaddoc.LockDocument())
			using (AcadDb.Transaction transaction = acaddoc.Database.TransactionManager.StartTransaction())
			{
				// The value is written under the bag's HiveNod dictionary and Entry key in the
				// named objects dictionary, inside this transaction, so it persists only if Commit
				// below runs.
				using (AutoCADStorage.StorageManager sManager = new AutoCADStorage.StorageManager(Common.ClientStandardsHiveDllKey, transaction, acaddoc.Database.NamedObjectsDictionaryId))
				{
					sManager.WriteToDBDictionary(acaddoc.Database.NamedObjectsDictionaryId, storagebag.HiveNod, storagebag.Entry, _clientProjPropertyString);
				}
				transaction.Commit();
			}
		}

		/// <summary>
		/// Get the data related to a Block in the tool palette
		/// </summary>
		/// <param name="tool"></param>
		/// <returns>The block data</returns>
		private static Tuple<BlockInsertData, Response> GetBlock(AcadPalette.Tool tool)
		{
			try
			{
				// Empty tool data returns null.
				if (string.IsNullOrWhiteSpace(tool.ToolData.ToolData)) { return null; }

				// Deserialize the block tool data
				XElement toolData = ((XDocument)XDocument.Parse(tool.ToolData.ToolData)).Descendants("Data").FirstOrDefault();
				// XmlSerializer maps the first Data element of the tool XML onto the block tool
				// data classes.
				var serializer = new XMLSerialization.XmlSerializer(typeof(Classes.AcadToolData.BlockToolData.Data));
				Classes.AcadToolData.BlockToolData.Data deserializedData = null;
				using (TextReader reader = new StringReader(toolData.ToString()))
				{
					deserializedData = (Classes.AcadToolData.BlockToolData.Data)serializer.Deserialize(reader);
				}

				// General properties stay an empty object when the tool data has no such section.
				AcadGeneralProperties general = new AcadGeneralProperties();
				if (deserializedData.GeneralProperties != null)
				{
					general = BlockToolDataParser.GetGeneralProperties(deserializedData.GeneralProperties);
				}

				BlockInsertData block = null;
				// A Block section is parsed directly; dynamic properties are taken only when a
				// DynamicProperties section exists, and are read from the Block section by
				// GetConstantProperties.
				if (deserializedData.Block != null)
				{
					block = BlockToolDataParser.GetBlockProperties(deserializedData.Block, tool.Name);
					if (deserializedData.DynamicProperties != null)
					{
						block.DynamicProperties = BlockToolDataParser.GetConstantProperties(deserializedData.Block);
					}
				}
				else if (deserializedData.Command != null)
				{
					// Without a Block section, the source drawing path is pulled out of the
					// command macro and the block is named after that file.
					string filePath = BlockToolDataParser.GetFilePathFromCommand(deserializedData.Command.Macro);
					if (!string.IsNullOrEmpty(filePath))
					{
						block = new BlockInsertData()
						{
							SourceFile = filePath,
							BlockName = FileUtils.GetNameOnly(filePath)
						};
					}
				}

				// The source drawing must exist on disk; otherwise an error response is returned
				// with a null block.
				if (string.IsNullOrWhiteSpace(block.SourceFile) || !File.Exists(block.SourceFile))
				{
					return new Tuple<BlockInsertData, Response>(
						null,
						new Response()
						{
							Type = ResponseType.Error,
							Message = $@"Block data for {block.SourceFile} does not exist."
						});
				}

				// General properties are merged first, then the name is overwritten with the
				// palette tool's display name.
				block.AddGeneralProps(general);
				block.Name = tool.Name;

				// A blank tool name skips all of the steps below and the method returns null at
				// its end.
				if (!string.IsNullOrWhiteSpace(tool.Name))
				{
					// A block named exactly like its source file gets ".dwg" appended unless the
					// name already ends in ".dwg" (case-insensitive), so that the whole drawing is
					// inserted. For example, "valve" from valve.dwg becomes "valve.dwg".
					if (string.Equals(FileUtils.GetNameOnlyWithoutExtension(block.SourceFile), block.BlockName, StringComparison.InvariantCultureIgnoreCase) &&
						!block.BlockName.ToLower().EndsWith(CoreConstants.DWG_FILE_EXTENSION))
					{
						block.BlockName += CoreConstants.DWG_FILE_EXTENSION;
					}

					AcadDrawingService acadDrawingService = new AcadDrawingService();
					// Version, measurement system and insert units are each read from the source
					// drawing separately.
					block.Version = acadDrawingService.GetDwgVersion(block.SourceFile);
					block.SystemMeasure = ReadDrawingMeasurementSystem(block.SourceFile);
					block.InsertUnits = GetBlockInsertUnits(block.SourceFile);
					// The stored color text is replaced by its converted form through
					// AcadColorUtils.
					block.ColorName = AcadColorUtils.ConvertColorToString(block.ColorName);

					if (tool.ImageList != null && tool.ImageList.Count > 0)
					{
						string previewImage = tool.GetImageFilePath(0);

						if (!string.IsNullOrWhiteSpace(previewImage) && File.Exists(previewImage))
						{
							Image image = Image.FromFile(previewImage);

							if (image != null)
							{
								using (var _memoryStream = new MemoryStream())
								{
									image.Save(_memoryStream, image.RawFormat);
									block.PreviewImage = _memoryStream.ToArray();
								}
							}
						}
					}

					// Properties read from a block instance in the source file are merged with the
					// tool's: a matching name takes the file's Options, a new name is appended.
					// For example, tool property Width plus file properties Width and Flip give
					// Width with the file's options, then Flip.
					IList<AcadPropertyBag> dynamicProperties = acadDrawingService.GetDynamicPropertiesFromInstance(block.SourceFile, block.BlockName);
					if (dynamicProperties != null)
					{
						List<AcadPropertyBag> instanceProperties = block.CopyOfDynamicProperties();

						foreach (AcadPropertyBag bag in dynamicProperties)
						{
							var exists = instanceProperties.Where(x => x.Name == bag.Name).FirstOrDefault();
							if (exists != null) { exists.Options = bag.Options; } else { instanceProperties.Add(bag); }
						}

						if (block.DynamicProperties != null)
						{
							block.DynamicProperties.Clear();
						}

						block.DynamicProperties = instanceProperties;
					}

					// Success is reported as an information response naming the block.
					return new Tuple<BlockInsertData, Response>(
						block,
						new Response()
						{
							Type = ResponseType.Information,
							Message = $"{block.Name} sucessfully extracted."
						});
				}

				return null;
			}
			catch (Exception ex)
			{
				// Any exception, including a deserialization error, gives null.
				return null;
			}
		}

		/// <summary>
		/// Get the data related to an Assembly in the tool palette
		/// </summary>
		/// <param name="tool"></param>
		/// <returns>The assembly data</returns>
		private static Tuple<AssemblyInsertData, Response> GetAssembly(AcadPalette.Tool tool)
		{
			try
			{
				// Get the tool data
				if (string.IsNullOrWhiteSpace(tool.ToolData.ToolData)) { return null; }

				// Deserialize the assembly tool data
				XElement toolData = ((XDocument)XDocument.Parse(tool.ToolData.ToolData)).Descendants("Data").FirstOrDefault();
				// The first Data element is deserialized into the assembly tool data classes, and
				// only its AeccDbAssembly section feeds the parser.
				var serializer = new XMLSerialization.XmlSerializer(typeof(Classes.AcadToolData.AssemblyToolData.Data));
				Classes.AcadToolData.AssemblyToolData.Data deserializedData = null;
				using (TextReader reader = new StringReader(toolData.ToString()))
				{
					deserializedData = (Classes.AcadToolData.AssemblyToolData.Data)serializer.Deserialize(reader);
				}

				AssemblyInsertData assembly = null;
				if (deserializedData.AeccDbAssembly != null)
				{
					assembly = AssemblyToolDataParser.GetAeccDbAssemblyData(deserializedData, tool.Name);
				}

				// An assembly whose source drawing is missing returns an error response with a
				// null item.
				if (string.IsNullOrWhiteSpace(assembly.SourceFile) || !File.Exists(assembly.SourceFile))
				{
					return new Tuple<AssemblyInsertData, Response>(
						null,
						new Response()
						{
							Type = ResponseType.Error,
							Message = $@"Assembly data for {assembly.SourceFile} does not exist."
						});
				}

				// Name and description come from the palette tool, replacing whatever the parser
				// set; the version is read from the source drawing.
				assembly.Name = tool.Name;
				assembly.Description = tool.Description;
				assembly.Version = new AcadDrawingService().GetDwgVersion(assembly.SourceFile);
				byte[] _preview;
				_preview = GetPreviewImage(tool);
				if (_preview != null)
				{
					assembly.PreviewImage = _preview;
				}

				return new Tuple<AssemblyInsertData, Response>(
					assembly,
					new Response()
					{
						Type = ResponseType.Information,
						Message = $"{assembly.Name} sucessfully extracted."
					});
			}
			catch
			{
				// Any failure gives null.
				return null;
			}
		}

		private static byte[] GetPreviewImage(AcadPalette.Tool tool)
		{
			// Uses the tool's first image file only, re-encoded in its own raw format; returns
			// null when the tool has no images or the file is missing.
			if (tool.ImageList != null && tool.ImageList.Count > 0)
			{
				string previewImage = tool.GetImageFilePath(0);

				if (!string.IsNullOrWhiteSpace(previewImage) && File.Exists(previewImage))
				{
					Image image = Image.FromFile(previewImage);

					if (image != null)
					{
						using (var _memoryStream = new MemoryStream())
						{
							image.Save(_memoryStream, image.RawFormat);
							return _memoryStream.ToArray();
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Get the client standards folder for AutoCAD.
		/// </summary>
		/// <param name="path">
		/// One of the following (case insensitive):
		/// - desktop
		/// - module
		/// - roaming
		/// - userlocal
		/// - publiclocal
		/// - ppl
		/// - ctcappdata
		/// - publicdata
		/// - \telbezo
		/// - root
		/// - support
		/// </param>
		/// <returns></returns>
		internal static string GetClientStandardsPathToAutoCAD(string path)
		{
			// An unknown key leaves the result empty; a null key throws at ToLower.
			string result = string.Empty;
			switch (path.ToLower())
			{
				case "desktop":
					// desktop returns the user profile folder, the same folder as ctcappdata.
					result = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
					break;
				case "module":
					// module is the folder that holds the host process executable.
					result = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
					break;
				case "roaming":
					result = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
					break;
				case "userlocal":
					result = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
					break;
				case "publiclocal":
					result = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
					break;
				case "ppl":
					result = $@"\\plotserver.example\DWGS\";
					break;
				case "ctcappdata":
					result = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
					break;
				case "publicdata":
					result = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
					break;
				case @"\telbezo":
					// This key combines the common application data folder with a fixed subfolder.
					result = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"TELBEZO");
					break;
				case "root":
					var langCode = GetCurrentCultureInAutoCAD();
					// root is a per-culture folder under UserData beside the executable, for
					// example UserData\en-US.
					result = Path.Combine(Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName), @"UserData", langCode);
					break;
				case "support":
					// support reads DLogPath from the product's registry key under local machine;
					// one trailing backslash is removed, so C:\Logs\ becomes C:\Logs, and a
					// missing value leaves the result empty.
					var key = AcadRunTime.Registry.LocalMachine.OpenSubKey(AcadDb.HostApplicationServices.Current.UserRegistryProductRootKey);
					object value = key.GetValue("DLogPath");
					if (value != null)
					{
						result = value.ToString();

						if (result.EndsWith("\\"))
						{
							result = result.Remove(result.Length - 1, 1);
						}
					}
					break;
				default:
					break;
			}

			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Response ExtractCoreInformation(string filePath)
		{
			// _wasOpenedByExt marks a drawing created here, so the listener command is not sent to
			// it and finally closes it.
			bool _wasOpenedByExt = false;
			try
			{
				AcadAP.Document activeDocument = AcadAPCore.Application.DocumentManager.MdiActiveDocument;

				// With no drawing open, a new one is created through OpenDocument with no path;
				// the definition is inserted into it and discarded when it closes.
				if (activeDocument == null && OpenDocument())
				{
					_wasOpenedByExt = true;
					activeDocument = AcadAPCore.Application.DocumentManager.MdiActiveDocument;
				}
				if (activeDocument != null)
				{
					AcadDb.Database destDb = activeDocument.Database;
					// The block definition is named after the file, with the "zzTELBEZOMeta-"
					// prefix removed.
					string blockname = FileUtils.GetNameOnly(filePath).Replace("zzTELBEZOMeta-", "");

					using (activeDocument.LockDocument())
					{
						using (AcadDb.Database blockDb = new AcadDb.Database(false, true))
						{
							// The source file is read into a side database with code page
							// conversion allowed and an empty password.
							blockDb.ReadDwgFile(filePath, AcadDb.FileOpenMode.OpenForReadAndAllShare, true, "");
							// Insert adds the side database as a block definition named blockname;
							// true keeps the source database intact so it can be disposed
							// afterwards.
							destDb.Insert(blockname, blockDb, true);
						}

						if (!_wasOpenedByExt)
						{
							// The listener command is queued to the drawing that now holds the
							// definition and runs after control returns to AutoCAD.
							activeDocument.SendStringToExecute("AcadCoreInformationListener ", true, false, false);
						}
					}
				}
			}
			catch (AcadRunTime.Exception e)
			{
				// AutoCAD and other exceptions both become error responses carrying the message,
				// and finally still closes a drawing created here.
				return new Response()
				{
					Type = ResponseType.Error,
					Message = e.Message
				};
			}
			catch (System.Exception ex)
			{
				return new Response()
				{
					Type = ResponseType.Error,
					Message = ex.Message
				};
			}
			finally
			{
				if (_wasOpenedByExt)
				{
					CloseActiveDrawing();
				}
			}

			// On success the response message is the method's own name.
			return new Response()
			{
				Type = ResponseType.Information,
				Message = @"ExtractCoreInformation"
			};
		}

		/// <summary>
		/// Get the insert units of an AutoCAD drawing.
		/// </summary>
		/// <param name="filePath"></param>
		/// <returns></returns>
		public static int GetBlockInsertUnits(string filePath)
		{
			// 0 is returned when the units are Undefined, both for the active drawing and for a
			// file.
			int _fileUnit = 0;

			if (string.IsNullOrWhiteSpace(filePath))
			{
				AcadAP.Document acadDoc = AcadAPCore.Application.DocumentManager.MdiActiveDocument;
				if (acadDoc != null)
				{
					AcadDb.Database db = acadDoc.Database;
					{
						if (db.Insunits != AcadDb.UnitsValue.Undefined)
						{
							_fileUnit = (int)db.Insunits;
						}
					}
				}
				else
				{
					// With no active drawing the integer value of Undefined is returned.
					return (int)AcadDb.UnitsValue.Undefined;
				}
			}
			else
			{
				// A path is read into a side database; read errors reach the caller.
				using (AcadDb.Database db = new AcadDb.Database(false, true))
				{
					db.ReadDwgFile(filePath, AcadDb.FileOpenMode.OpenForReadAndAllShare, false, null);
					if (db.Insunits != AcadDb.UnitsValue.Undefined)
					{
						_fileUnit = (int)db.Insunits;
					}
				}
			}

			return _fileUnit;
		}

		/// <summary>
		/// Gets a Blocks Thumbnail from the DWG and returns it as a byte[]
		/// </summary>
		/// <param name="filePath">FilePath of the block</param>
		/// <returns></returns>
		public static byte[] GetBlockPreviewImage(string filePath)
		{
			byte[] _previewImage = null;
			bool _isDocActive = false;
			// _isDocActive records that activation was turned on here, so it is switched off again
			// at the end.
			if (!IsAllowingAutoCADDocumentActivation())
			{
				AcadAPCore.Application.DocumentManager.DocumentActivationEnabled = _isDocActive = true;
			}

			// Open doc and make active; a drawing that was not open yet is closed again at the end
			int openDocuments = AcadAPCore.Application.DocumentManager.Count;
			// The document count taken just before Open is compared afterwards to tell whether
			// Open added a document.
			AcadAP.Document document = AcadAPCore.Application.DocumentManager.Open(filePath);
			if (AcadAPCore.Application.DocumentManager.MdiActiveDocument != document)
			{
				AcadAPCore.Application.DocumentManager.MdiActiveDocument = document;
			}
			using (document.LockDocument())
			{
				// Zooming to extents under the document lock frames the whole drawing before the
				// thumbnail is read.
				document.Editor.ZoomExtents();
			}

			AcadDb.Database acadDatabase = document.Database;
			{
				_ = acadDatabase.UpdateThumbnail;
				// The database thumbnail is saved as BMP bytes; bitmap and stream are disposed
				// after the copy.
				using (Bitmap acadThumbnail = acadDatabase.ThumbnailBitmap)
				{
					using (var _memoryStream = new MemoryStream())
					{
						acadThumbnail.Save(_memoryStream, System.Drawing.Imaging.ImageFormat.Bmp);
						_previewImage = _memoryStream.ToArray();
					}
				}
			}
			// A higher count means Open added this document, which is then closed without saving;
			// an already open drawing stays open.
			if (AcadAPCore.Application.DocumentManager.Count > openDocuments)
			{
				AcadAP.DocumentExtension.CloseAndDiscard(document);
			}

			// Restores the disabled activation state found on entry.
			if (_isDocActive)
			{
				AcadAPCore.Application.DocumentManager.DocumentActivationEnabled = false;
			}

			return _previewImage;
		}

		/// <summary>
		/// Sends the load command for a file to the active document.
		/// </summary>
		/// <param name="request">The command and the file to load.</param>
		internal static void LoadAcadCore(LoadAcadCoreRequest request)
		{
			AcadAP.Document acadDoc = AcadAPCore.Application.DocumentManager.MdiActiveDocument;
			if (acadDoc != null)
			{
				// The file path is quoted with its backslashes doubled, so C:\a\b.x is sent as
				// "C:\\a\\b.x", and the text ends with a space and a newline.
				string commandString = string.Format(@"{0} ""{1}"" ", request.CommandString, request.FilePath.Replace(@"\", @"\\"));
				// The text is queued and runs after control returns to AutoCAD, activating the
				// document first and without echo; with no active drawing nothing is sent.
				acadDoc.SendStringToExecute(commandString + Environment.NewLine, true, false, false);
			}
		}

		/// <summary>
		/// Sends the load command for a lisp file to the active document and runs the given function.
		/// </summary>
		/// <param name="request">The command, the file to load and the function to run.</param>
		internal static void LoadAcadLisp(LoadAcadLispRequest request)
		{
			AcadAP.Document acadDoc = AcadAPCore.Application.DocumentManager.MdiActiveDocument;
			try
			{
				if (acadDoc != null)
				{
					// The load string is built as in LoadAcadCore, and the function name, if
					// given, is queued next so it runs after the load.
					string commandString = string.Format(@"{0} ""{1}"" ", request.CommandString, request.FilePath.Replace(@"\", @"\\"));
					acadDoc.SendStringToExecute(commandString + Environment.NewLine, true, false, false);
					if (!string.IsNullOrWhiteSpace(request.FunctionName))
					{
						acadDoc.SendStringToExecute(request.FunctionName + Environment.NewLine, true, false, false);
					}
				}
			}
			catch (System.Exception ex)
			{
				if (acadDoc != null)
				{
					// A failure while queuing is written to the drawing's command line and not
					// rethrown.
					acadDoc.Editor.WriteMessage($"SendStringToExecute failed {ex.Message}\n");
				}
			}
		}

		/// <summary>
		/// Gets a Blocks preview image and returns it as a byte[]
		/// </summary>
		/// <param name="request">The block to load</param>
		/// <returns></returns>
		public static byte[] GetBlockPreviewImage(LoadAcadBlockRequest request)
		{
			AcadAP.DocumentCollection docMgr = AcadAPCore.Application.DocumentManager;
			byte[] _previewImage = null;

			// A blank block path renders the active drawing itself, which the private overload
			// closes afterwards.
			if (string.IsNullOrWhiteSpace(request.BlockFilePath))
			{
				// Arguments 1 and 100 select 2D wireframe and a 100 by 100 pixel off-screen
				// render, with no thumbnail capture and no zoom.
				_previewImage = GetBlockPreviewImage(docMgr.MdiActiveDocument, 1, 100, false, false, request);
			}
			else
			{
				bool _isDocActive = false;
				if (!IsAllowingAutoCADDocumentActivation())
				{
					docMgr.DocumentActivationEnabled = _isDocActive = true;
				}

				// Add a new doc and make it active
				AcadAP.Document document = docMgr.Add(null);
				docMgr.MdiActiveDocument = document;

				_previewImage = GetBlockPreviewImage(document, 1, 100, false, false, request);

				// Restores the disabled activation state found on entry.
				if (_isDocActive)
				{
					docMgr.DocumentActivationEnabled = false;
				}
			}

			return _previewImage;
		}

		/// <summary>
		/// Gets a Blocks preview image from the DWG and returns it as a byte[]
		/// </summary>
		/// <param name="filePath">FilePath of the block</param>
		/// <returns></returns>
		public static byte[] GetBlockPreviewImage(string filePath, int visualmode, int theSize, bool isThumbnail, bool zoomToDoc)
		{
			bool _isDocActive = false;
			if (!IsAllowingAutoCADDocumentActivation())
			{
				AcadAPCore.Application.DocumentManager.DocumentActivationEnabled = _isDocActive = true;
			}

			// Open doc and make active
			AcadAP.Document document = AcadAPCore.Application.DocumentManager.Open(filePath);
			if (AcadAPCore.Application.DocumentManager.MdiActiveDocument != document)
			{
				AcadAPCore.Application.DocumentManager.MdiActiveDocument = document;
			}
			using (document.LockDocument())
			{
				document.Editor.ZoomExtents();
			}

			byte[] _image = GetBlockPreviewImage(document, visualmode, theSize, isThumbnail, zoomToDoc, null);

			if (_isDocActive)
			{
				AcadAPCore.Application.DocumentManager.DocumentActivationEnabled = false;
			}

			return _image;
		}

		/// <summary>
		/// Gets a Blocks preview image from a document, closes the document and returns the image as a byte[]
		/// </summary>
		/// <param name="doc">The document to render</param>
		/// <returns></returns>
		private static byte[] GetBlockPreviewImage(AcadAP.Document doc, int visualmode, int theSize, bool isThumbnail, bool zoomToDoc, LoadAcadBlockRequest activeDoc)
		{
			// Exceptions are swallowed, so a failure returns whatever image was produced so far,
			// which may be null.
			byte[] image = default(byte[]);

			ActiveAcadDocumentData newDoc = default(ActiveAcadDocumentData);
			try
			{
				if (isThumbnail)
				{
					// Thumbnail mode asks AutoCAD for a square preview of theSize pixels and
					// returns it as BMP, skipping the off-screen renderer.
					Bitmap bitmap = AcadAP.DocumentExtension.CapturePreviewImage(doc, (uint)theSize, (uint)theSize);
					using (var memoryStream = new MemoryStream())
					{
						bitmap.Save(memoryStream, ImageFormat.Bmp);
						image = memoryStream.ToArray();
					}
				}
				else
				{
					// With a block request the block is first loaded into doc; the returned data
					// supplies the annotative flag for the icon overlay.
					if (activeDoc is object)
					{
						var loader = new AcadBlockLoader();
						newDoc = loader.LoadBlock(doc, activeDoc.BlockInsertInstructions, activeDoc.BlockInsertInstructions.BlockName, activeDoc.BlockFilePath, true, false, false);
					}

					AcadDb.Database db = doc.Database;
					AcadGs.Manager gsm = doc.GraphicsManager;
					// The TILEMODE value is used as the viewport number passed to
					// SetViewFromViewport.
					int _id = Convert.ToInt32(AcadAPCore.Application.GetSystemVariable("TILEMODE"));

					AcadGeneral.VisualStyleType _visualStyle = GetVisualStyle(visualmode);

					bool _hasDynamicProperties = false;
					bool _isAnnotative = false;

					if (activeDoc is object)
					{
						// A request whose insert instructions carry at least one dynamic property
						// gets the dynamic icon.
						if (activeDoc.BlockInsertInstructions.DynamicProperties != null && activeDoc.BlockInsertInstructions.DynamicProperties.Count > 0)
						{
							_hasDynamicProperties = true;
						}

						if (newDoc is object)
						{
							_isAnnotative = newDoc.IsAnnotative;
						}
					}

					using (AcadGs.View view = new AcadGs.View())
					{
						gsm.SetViewFromViewport(view, _id);

						if (zoomToDoc)
						{
							using (doc.LockDocument())
							{
								doc.Editor.ZoomExtents();
							}
						}

						view.VisualStyle = new AcadGeneral.VisualStyle(_visualStyle);

						AcadGs.KernelDescriptor kernelDesc = new AcadGs.KernelDescriptor();
						// The off-screen device is created on a graphics kernel that requires the
						// OpenGL renderer.
						kernelDesc.addRequirement(Autodesk.AutoCAD.UniqueString.Intern("Autodesk.AutoCAD.Windows.OpenGLRenderer"));

						AcadGs.GraphicsKernel graphKernal = AcadGs.Manager.AcquireGraphicsKernel(kernelDesc);
						AcadGs.Device gsDevice = gsm.CreateAutoCADOffScreenDevice(graphKernal);
						using (gsDevice)
						{
							Size theSizes = new Size(theSize, theSize);
							// The device is square, theSize pixels on each side.
							gsDevice.OnSize(theSizes);

							gsDevice.DeviceRenderType = AcadGs.RendererType.Default;

							// Visual modes up to 3 get a black background and higher modes white;
							// mode 1 gives black, mode 5 white.
							if (visualmode <= 3)
							{
								gsDevice.BackgroundColor = Color.Black;
							}
							else
							{
								gsDevice.BackgroundColor = Color.White;
							}

							gsDevice.Add(view);
							gsDevice.Update();

							using (AcadGs.Model model = gsm.CreateAutoCADModel(graphKernal))
							{
								AcadDb.Transaction transaction = db.TransactionManager.StartTransaction();
								using (transaction)
								{
									AcadDb.BlockTable blkTbl = (AcadDb.BlockTable)transaction.GetObject(db.BlockTableId, AcadDb.OpenMode.ForRead);
									AcadDb.BlockTableRecord modelSpace = (AcadDb.BlockTableRecord)transaction.GetObject(blkTbl[AcadDb.BlockTableRecord.ModelSpace], AcadDb.OpenMode.ForRead);

									// Without a request, the annotative flag is set when model
									// space reports NotApplicable as its annotative state.
									if (activeDoc is null && modelSpace.Annotative == AcadDb.AnnotativeStates.NotApplicable)
									{
										_isAnnotative = true;
									}

									// Model space is added to the view inside the transaction,
									// which is committed before the snapshot is taken.
									view.Add(modelSpace, model);
									transaction.Commit();
								}

								// The extents are scaled by theSize; maxPnt holds the scaled lower
								// corner and minPnt the upper one. Extents 0,0 to 1,1 at size 100
								// give the rectangle 0,0,100,100, as width and height use absolute
								// differences.
								AcadGeometry.Point2d maxPnt = view.ViewportExtents.MinPoint * theSize;
								AcadGeometry.Point2d minPnt = view.ViewportExtents.MaxPoint * theSize;

								System.Drawing.Rectangle bounds = new System.Drawing.Rectangle((int)maxPnt.X * theSize, (int)maxPnt.Y * theSize, (int)Math.Abs(minPnt.X - maxPnt.X), (int)Math.Abs(minPnt.Y - maxPnt.Y));

								using (Bitmap bitmap = view.GetSnapshot(bounds))
								{
									using (MemoryStream memoryStream = new MemoryStream())
									{
										// The two flags choose the overlay: both icons, the
										// dynamic icon alone, the annotative icon alone, or none;
										// every branch writes PNG.
										Bitmap _dynamicIcon = new Bitmap(Resources.HasDynamicIcon);
										Bitmap _annotativeIcon = new Bitmap(Resources.AnnoScaleIconForDetails);

										if (_hasDynamicProperties && _isAnnotative)
										{
											DrawAnnotativeAndDynamicIcons(memoryStream, bitmap, _dynamicIcon, _annotativeIcon);
										}
										else if (_hasDynamicProperties && !_isAnnotative)
										{
											DrawIconOntoImage(memoryStream, bitmap, _dynamicIcon, true);
										}
										else if (_isAnnotative)
										{
											DrawIconOntoImage(memoryStream, bitmap, _annotativeIcon, false);
										}
										else
										{
											bitmap.Save(memoryStream, ImageFormat.Png);
										}

										image = memoryStream.ToArray();
									}

									// The view is emptied and removed from the device before both
									// are disposed.
									view.EraseAll();
									gsDevice.Erase(view);
								}
							}
						}
					}
				}

				// Make the doc active, then close it without saving
				if (AcadAPCore.Application.DocumentManager.MdiActiveDocument != doc)
				{
					// doc is made active, its database disposed, and the document closed without
					// saving.
					AcadAPCore.Application.DocumentManager.MdiActiveDocument = doc;
				}
				doc.Database.Dispose();
				AcadAP.DocumentExtension.CloseAndDiscard(doc);
			}
			catch (System.Exception)
			{
			}

			return image;
		}

		/// <summary>
		/// Draw an icon on the lower left (or, for the dynamic icon, lower right) corner of the preview image.
		/// </summary>
		/// <param name="memoryStream"></param>
		/// <param name="image"></param>
		/// <param name="icon"></param>
		private static void DrawIconOntoImage(MemoryStream memoryStream, Bitmap image, Bitmap icon, bool isdynamic)
		{
			// Icons are 32 pixels square on the bottom edge: x is 0 for the annotative icon and
			// width minus 32 for the dynamic one, so on a 100 by 100 image the dynamic icon starts
			// at 68,68.
			int start = 0;
			if (isdynamic)
			{
				start = image.Width - 32;
			}

			// The preview is redrawn onto a new 32-bit ARGB bitmap so the icon can be painted over
			// it, and the result is saved as PNG into the caller's stream.
			Bitmap bitmap = new Bitmap(image.Width, image.Height, PixelFormat.Format32bppArgb);
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				graphics.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height));
				graphics.DrawImage(icon, new Rectangle(start, image.Height - 32, 32, 32));
				bitmap.Save(memoryStream, ImageFormat.Png);
			}
		}

		/// <summary>
		/// Draw the dynamic icon on the lower right and the annotative icon on the lower left corner of the preview image.
		/// </summary>
		/// <param name="memoryStream"></param>
		/// <param name="image"></param>
		/// <param name="dynamicicon"></param>
		/// <param name="annotativeicon"></param>
		private static void DrawAnnotativeAndDynamicIcons(MemoryStream memoryStream, Bitmap image, Bitmap dynamicicon, Bitmap annotativeicon)
		{
			// Both icons go onto one copy, dynamic at bottom right and annotative at bottom left;
			// on an image under 64 pixels wide they overlap.
			Bitmap annotativedynamicbitmap = new Bitmap(image.Width, image.Height, PixelFormat.Format32bppArgb);
			using (Graphics graphics = Graphics.FromImage(annotativedynamicbitmap))
			{
				graphics.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height));
				graphics.DrawImage(dynamicicon, new Rectangle(image.Width - 32, image.Height - 32, 32, 32));
				graphics.DrawImage(annotativeicon, new Rectangle(0, image.Height - 32, 32, 32));
				annotativedynamicbitmap.Save(memoryStream, ImageFormat.Png);
			}
		}

		/// <summary>
		/// Given a path/folder in AutoCAD Options -> Files -> Support File Search Path
		/// This method will return a List<string> of the paths given in that location. 
		/// Format stored in the AutoCAD profile Profile Manager for AutoCAD: maxpathlength = maxcharactersinpath-1;Value1; Value2; ... etc.
		/// If none exist, return a new List<string>.
		/// </summary>
		/// <returns>List<string></returns>
		public static List<string> GetCurrentAutoCADProfilesSupportPaths()
		{
			List<string> result = new List<string>();

			// Reads the ACAD value of the FileNames section of the current profile, with an empty
			// string as the default.
			string profileValue = (string)AcadAPCore.Application.UserConfigurationManager.OpenCurrentProfile()
				.OpenSubsection("FileNames").ReadProperty("ACAD", string.Empty);

			if (string.IsNullOrWhiteSpace(profileValue))
			{
				return result;
			}

			// Empty segments are dropped, so A;;B; gives two paths, while segments made of spaces
			// are kept.
			string[] paths = profileValue.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

			result = paths.ToList();

			return result;
		}

		/// <summary>
		/// Renders the model space of a document off screen and returns it as a PNG byte[].
		/// </summary>
		/// <param name="doc">The document to render</param>
		/// <param name="visualmode">The visual style, see <see cref="GetVisualStyle"/></param>
		/// <param name="theSize">Width and height of the image</param>
		/// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static byte[] GetModelSpaceSnapshot(AcadAP.Document doc, int visualmode, int theSize)
		{
			byte[] image;
			// Renders like the private preview renderer but loads no block, draws no icons and
			// leaves doc open.
			AcadDb.Database db = doc.Database;
			AcadGs.Manager gsm = doc.GraphicsManager;
			// The TILEMODE value is used as the viewport number for the view.
			int viewportNumber = Convert.ToInt32(AcadAPCore.Application.GetSystemVariable("TILEMODE"));
			AcadGeneral.VisualStyleType visualStyle = GetVisualStyle(visualmode);

			using (AcadGs.View view = new AcadGs.View())
			{
				gsm.SetViewFromViewport(view, viewportNumber);
				view.VisualStyle = new AcadGeneral.VisualStyle(visualStyle);

				AcadGs.KernelDescriptor kernelDesc = new AcadGs.KernelDescriptor();
				kernelDesc.addRequirement(Autodesk.AutoCAD.UniqueString.Intern("Autodesk.AutoCAD.Windows.OpenGLRenderer"));

				AcadGs.GraphicsKernel kernel = AcadGs.Manager.AcquireGraphicsKernel(kernelDesc);
				AcadGs.Device device = gsm.CreateAutoCADOffScreenDevice(kernel);
				using (device)
				{
					device.OnSize(new Size(theSize, theSize));
					device.DeviceRenderType = AcadGs.RendererType.Default;
					// Visual modes up to 3 get a black background, higher modes white.
					device.BackgroundColor = visualmode <= 3 ? Color.Black : Color.White;

					device.Add(view);
					device.Update();

					using (AcadGs.Model model = gsm.CreateAutoCADModel(kernel))
					{
						using (AcadDb.Transaction transaction = db.TransactionManager.StartTransaction())
						{
							var blockTable = (AcadDb.BlockTable)transaction.GetObject(db.BlockTableId, AcadDb.OpenMode.ForRead);
							var modelSpace = (AcadDb.BlockTableRecord)transaction.GetObject(blockTable[AcadDb.BlockTableRecord.ModelSpace], AcadDb.OpenMode.ForRead);

							view.Add(modelSpace, model);
							transaction.Commit();
						}

						// Extents 0,0 to 1,1 with theSize 100 give bounds of 0,0,100,100.
						AcadGeometry.Point2d minPoint = view.ViewportExtents.MinPoint * theSize;
						AcadGeometry.Point2d maxPoint = view.ViewportExtents.MaxPoint * theSize;
						var bounds = new Rectangle((int)minPoint.X * theSize, (int)minPoint.Y * theSize, (int)Math.Abs(maxPoint.X - minPoint.X), (int)Math.Abs(maxPoint.Y - minPoint.Y));

						using (Bitmap snapshot = view.GetSnapshot(bounds))
						{
							using (var memoryStream = new MemoryStream())
							{
								// The snapshot is returned as PNG bytes.
								snapshot.Save(memoryStream, ImageFormat.Png);
								image = memoryStream.ToArray();
							}

							view.EraseAll();
							device.Erase(view);
						}
					}
				}
			}

			return image;
		}

		/// <summary>
		/// Where value is a string BYLAYER, BYBLOCK, FOREGROUND or a packed color value.
		/// </summary>
		/// <param name="theValue"></param>
		/// <returns></returns>
		public static string ConvertColorToString(string theValue)
		{
			// BYBLOCK is the fallback for blank input, non-numeric text, zero and any unlisted
			// high byte.
			string result = InsertColorEnum.BYBLOCK.ToString();

			if (string.IsNullOrWhiteSpace(theValue)) { return result; }

			// Names are matched case-insensitively, so ByLayer returns BYLAYER.
			switch (theValue.ToLower())
			{
				case "byblock":
					return InsertColorEnum.BYBLOCK.ToString();
				case "bylayer":
					return InsertColorEnum.BYLAYER.ToString();
				case "foreground":
					return InsertColorEnum.FOREGROUND.ToString();
				default:
					break;
			}

			uint argb = 0;

			try
			{
				// Non-numeric or out-of-range text throws here and is caught, leaving BYBLOCK.
				argb = Convert.ToUInt32(theValue);

				if (argb != 0)
				{
					// The bytes are reversed so index 0 holds the highest byte on a little-endian
					// machine: 3271524352, which is 0xC2FF8000, gives a 194, r 255, g 128, b 0 and
					// the result 255 128 0.
					byte[] bytes = BitConverter.GetBytes(argb);
					Array.Reverse(bytes);

					var a = bytes[0];
					var r = bytes[1];
					var g = bytes[2];
					var b = bytes[3];

					// The high byte picks the result: 192 gives BYBLOCK, 193 BYLAYER, 194 the r g
					// b text, and 195 only the lowest byte as a number.
					switch (a)
					{
						case 192:
							return InsertColorEnum.BYBLOCK.ToString();
						case 193:
							return InsertColorEnum.BYLAYER.ToString();
						case 194:
							return $"{r} {g} {b}";
						case 195:
							result = b.ToString();
							break;
						default:
							break;
					}
				}
			}
			catch
			{

			}

			return result;
		}

		#region

		private static System.Drawing.Image BitmapSourceToBitmap(System.Windows.Media.Imaging.BitmapSource srs)
		{
			// The stream is left open because Image.FromStream needs it for as long as the image
			// is used.
			System.IO.MemoryStream ms = new System.IO.MemoryStream();
			// The source is encoded as a single BMP frame before GDI+ reads it back.
			var enc = new System.Windows.Media.Imaging.BmpBitmapEncoder();
			enc.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(srs));
			enc.Save(ms);
			ms.Flush();

			return System.Drawing.Image.FromStream(ms);
		}

		/// <summary>
		/// Brings an angle in degrees into the range 0 to 360.
		/// </summary>
		/// <param name="val"></param>
		/// <returns></returns>
		private static double NormalizeToThreeSixty(double val)
		{
			// Values from 0 to 360 are returned unchanged, 360 included; 725 becomes 5 and -30
			// becomes 330.
			double returnValue = val;

			if (val > 360)
			{
				do
				{
					returnValue -= 360;
				} while (returnValue > 360);
			}
			else if (val < 0)
			{
				do
				{
					returnValue = 360 + returnValue;
				} while (returnValue < 0);
			}

			return returnValue;
		}

		/// <summary>
		/// Where 1 = 2dWireframe, 2 = Hidden, 3 = Basic, 4 = Color Change, 5 = Conceptual, 6 = Flat, 7 = Gouraud, 8 = Realistic
		/// </summary>
		/// <param name="theValue"></param>
		/// <returns></returns>
		private static AcadGeneral.VisualStyleType GetVisualStyle(int theValue)
		{
			AcadGeneral.VisualStyleType visualStyle;
			// Anything outside 1 to 8 falls back to 2D wireframe, the same as 1.
			switch (theValue)
			{
				case 1:
					visualStyle = AcadGeneral.VisualStyleType.Wireframe2D;
					break;
				case 2:
					visualStyle = AcadGeneral.VisualStyleType.Hidden;
					break;
				case 3:
					visualStyle = AcadGeneral.VisualStyleType.Basic;
					break;
				case 4:
					visualStyle = AcadGeneral.VisualStyleType.ColorChange;
					break;
				case 5:
					visualStyle = AcadGeneral.VisualStyleType.Conceptual;
					break;
				case 6:
					visualStyle = AcadGeneral.VisualStyleType.Flat;
					break;
				case 7:
					visualStyle = AcadGeneral.VisualStyleType.Gouraud;
					break;
				case 8:
					visualStyle = AcadGeneral.VisualStyleType.Realistic;
					break;
				default:
					visualStyle = AcadGeneral.VisualStyleType.Wireframe2D;
					break;
			}

			return visualStyle;
		}
		#endregion
	}
}

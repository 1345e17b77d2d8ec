#if (ACAD)
#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using TELBEZO.Hive.Cms.Shared.Acad.Commands;
using TELBEZO.Hive.Cms.Shared.Acad.Models;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.Shared.Requests;
using TELBEZO.Hive.Cms.UI.Shared.Acad.Models;
using TELBEZO.Hive.Cms.UI.Shared.Acad.Requests;
using TELBEZO.Hive.Cms.UI.Shared.Responses;
using Microsoft.WindowsAPICodePack.Shell;
using Microsoft.WindowsAPICodePack.Shell.PropertySystem;
using System.IO.Compression;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Windows;
using System.Windows.Media.Imaging;
using TELBEZO.Hive.Cms.DocumentLogging;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.ViewModels;
using TELBEZO.Util.LoggingTools;
using SpreadsheetGear;
using TELBEZO.Hive.Cms.Model.Configs.v42;
using TELBEZO.Hive.Cms.Model.Managers;
using TELBEZO.Hive.Cms.Shared.Helpers;
using TELBEZO.Hive.Cms.SharedProps.Acad;
using TELBEZO.Hive.Cms.UI.Shared;
using Microsoft.Win32;
using TELBEZO.Hive.Cms.Services.Acad;
using TELBEZO.Hive.Cms.SharedProps;

#endregion

namespace TELBEZO.Hive.Cms.DesignApplication
{
    public partial class AcadDesignApplication : TELBEZO.Hive.Cms.DesignApplication.DesignApplication
    {
        private readonly string _baseUrl;
        private readonly int _acadImageStyle;
        private readonly int _acadImageSize;

        internal async Task<AcadElementsFromDwg> GetDrawingElementsAsync(string filename)
        {
            try
            {
                var request = new LoadTaskRequest((int)AcadCommands.GetDrawingElements, filename);

                var result = await LoadTaskAsync(request);

                if (result.GetType() == typeof(AcadElementsFromDwg))
                {
                    var response = (AcadElementsFromDwg)result;

                    if (response.DataBlocks != null && response.DataBlocks.Count > 0)
                    {
                        foreach (var block in response.DataBlocks)
                        {
                            block.CategoryPath = GetCategory(filename, true).DesignPath;
                        }
                    }

                    if (response.DataAssemblies != null && response.DataAssemblies.Count > 0)
                    {
                        foreach (var ass in response.DataAssemblies)
                        {
                            ass.CategoryPath = GetCategory(filename, false).DesignPath;
                        }
                    }
                }
                return (AcadElementsFromDwg)result;
            }
            catch (Exception e)
            {
                TELBEZO.Client.Shared.Logger.Log("Error in GetDrawingElementsAsync():  " + e);
                return new AcadElementsFromDwg();
            }
        }

        internal BlockInsertData GetDefaultBlockInsertValues(int measurement)
        {
            try
            {
                var retVal = new BlockInsertData();

                if (measurement == 0)
                {
                    retVal.ScaleX = 1.0;
                    retVal.ScaleY = 1.0;
                    retVal.ScaleZ = 1.0;
                }
                else
                {
                    retVal.ScaleX = 0.001;
                    retVal.ScaleY = 0.001;
                    retVal.ScaleZ = 0.001;
                }

                retVal.RotationX = 0.0;
                retVal.RotationY = 0.0;
                retVal.RotationZ = 0.0;

                retVal.CoordinateX = 0.0;
                retVal.CoordinateY = 0.0;
                retVal.CoordinateZ = 0.0;

                retVal.Layer = "0";
                retVal.LineType = "ByLayer";
                retVal.LineWeight = 0;
                retVal.IsPaperSpaceItem = false;

                retVal.PlotStyle = "ByLayer";

                retVal.IsAutodeskBlock = true;

                retVal.IsDynamicBlock = false;
                retVal.DynamicProperties = null;

                var baseFolder = Path.Combine(BaseFolderPath(), "UserPreferences");

                if (Directory.Exists(baseFolder))
                {
                    var path = Path.Combine(baseFolder, "CMS_RenamePattern.txt");

                    if (File.Exists(path))
                    {
                        var text = File.ReadAllText(path);
                        var tokens = text.Split('\t');

                        if (tokens.Length == 3)
                        {
                            retVal.RenameName = tokens[0];
                            retVal.RenameType = Convert.ToInt32(tokens[1]);
                            retVal.RenameRev = Convert.ToInt32(tokens[2]);
                        }
                    }
                }

                return retVal;
            }
            catch (Exception e)
            {
                TELBEZO.Client.Shared.Logger.Log("Error in GetDefaultBlockInsertValues():  " + e);
                return null;
            }
        }

        internal async Task<ActiveAcadDocumentData> GetActiveDocumentAsync()
        {
            try
            {
                var request = new LoadTaskRequest((int)AcadCommands.GetActiveDocument);

                var result = await LoadTaskAsync(request);

                if (result.GetType() == typeof(ActiveAcadDocumentData))
                {
                    var response = (ActiveAcadDocumentData)result;

                    return response;
                }

                return new ActiveAcadDocumentData() { DocumentName = "" };
            }
            catch (Exception e)
            {
                TELBEZO.Client.Shared.Logger.Log("Error in GetActiveDocumentAsync():  " + e);
                return new ActiveAcadDocumentData() { DocumentName = "" };
            }
        }

        internal async Task<int> GetDocumentVersionAsync(string filename)
        {
            try
            {
                var request = new LoadTaskRequest((int)AcadCommands.GetDocumentVersion, filename);

                var result = await LoadTaskAsync(request);

                if (result.GetType() == typeof(string))
                {
                    return Convert.ToInt32(result);
                }

                return (int)AcadVersions.Acad2000;
            }
            catch (Exception e)
            {
                TELBEZO.Client.Shared.Logger.Log("Error in GetDocumentVersionAsync():  " + e);
                return (int)AcadVersions.Acad2000;
            }
        }

        internal async Task<Response> CheckIfSelfReferencedDwgAsync(string filename)
        {
            try
            {
                var request = new LoadTaskRequest((int)AcadCommands.CheckIfSelfReferencedDwg, filename);

                var result = await LoadTaskAsync(request);

                if (result is Response response)
                {
                    return response;
                }

                return new Response { Success = false, Message = "Error checking for self-references." };
            }
            catch (Exception e)
            {
                TELBEZO.Client.Shared.Logger.Log("Error in CheckIfSelfReferencedDwgAsync(): " + e);
                return new Response { Success = false, Message = e.Message };
            }
        }

        internal async Task<bool> IsDrawingSavedAsync()
        {
            try
            {
                var request = new LoadTaskRequest((int)AcadCommands.IsDrawingSaved);

                var result = await LoadTaskAsync(request);

                return Convert.ToBoolean(result);
            }
            catch (Exception e)
            {
                TELBEZO.Client.Shared.Logger.Log("Error in IsDrawingSavedAsync():  " + e);
                return false;
            }
        }

        internal async Task<int> GetCurrentDocumentVersionAsync()
        {
            var request = new LoadTaskRequest((int)AcadCommands.GetCurrentDocumentVersion);

            return Convert.ToInt32(await LoadTaskAsync(request));
        }

        internal async Task<int> GetDocumentMeasurementAsync(string filename)
        {
            try
            {
                var request = new LoadTaskRequest((int)AcadCommands.GetDocumentMeasurement, filename);

                var result = await LoadTaskAsync(request);

                if (result.GetType() == typeof(string))
                {
                    return Convert.ToInt32(result);
                }

                return (int)AcadMeasurementType.Imperial;
            }
            catch (Exception e)
            {
                TELBEZO.Client.Shared.Logger.Log("Error in GetDocumentMeasurementAsync():  " + e);
                return (int)AcadMeasurementType.Imperial;
            }
        }

        internal async Task<int> GetDocumentInsUnitAsync(string filename)
        {
            try
            {
                var request = new LoadTaskRequest((int)AcadCommands.GetDocumentInsUnit, filename);

                var result = await LoadTaskAsync(request);

                if (result.GetType() == typeof(string))
                {
                    return Convert.ToInt32(result);
                }

                return (int)AcadInsUnits.Unitless;
            }
            catch (Exception e)
            {
                TELBEZO.Client.Shared.Logger.Log("Error in GetDocumentInsUnitAsync():  " + e);
                return (int)AcadInsUnits.Unitless;
            }
        }

        internal async Task<string> GetColorFromAtc(string colorname)
        {
            try
            {
                var request = new LoadTaskRequest((int)AcadCommands.GetColorFromAtc, colorname);

                var result = await LoadTaskAsync(request);

                if (result.GetType() == typeof(string))
                {
                    return result.ToString();
                }

                return "0";
            }
            catch (Exception e)
            {
                TELBEZO.Client.Shared.Logger.Log("Error in GetColorFromAtc():  " + e);
                return "0";
            }
        }

        internal async Task<List<ThumbnailItem>> GetThumbnailsAsync(string filename)
        {
            try
            {
                var request = new LoadTaskRequest((int)AcadCommands.GetThumbnails, filename);

                var result = await LoadTaskAsync(request);

                if (result.GetType() == typeof(List<ThumbnailItem>))
                {
                    return (List<ThumbnailItem>)result;
                }

                return null;
            }
            catch (Exception e)
            {
                TELBEZO.Client.Shared.Logger.Log("Error in GetThumbnailsAsync():  " + e);
                return null;
            }
        }

        internal async Task<ThumbnailItem> GetThumbnailAsync(string filename, string blockname)
        {
            try
            {
                var request = new LoadTaskRequest((int)AcadCommands.GetThumbnail, $"{filename.Replace("|", @"\")}|{blockname}");

                var result = await LoadTaskAsync(request);

                if (result.GetType() == typeof(ThumbnailItem))
                {
                    return (ThumbnailItem)result;
                }

                return null;
            }
            catch (Exception e)
            {
                TELBEZO.Client.Shared.Logger.Log("Error in GetThumbnailAsync():  " + e);
                return null;
            }
        }

        public async Task<byte[]> CreatePreviewFromBlockAsync(LoadAcadBlockRequest request)
        {
            try
            {
                var loadRequest = new LoadTaskRequest((int)AcadCommands.LoadBlockOrAssembly, Serialization.Serialize(request));

                DataContainer contents = (DataContainer)await LoadTaskAsync(loadRequest);

                if (contents.Block != null && contents.Block.Length > 0) return contents.Block;

                if (contents.Assembly != null && contents.Assembly.Length > 0) return contents.Assembly;

                return null;
            }
            catch (Exception e)
            {
                TELBEZO.Client.Shared.Logger.Log("Error in CreatePreviewFromBlockAsync():  " + e);
                return null;
            }
        }

        public async Task<IList<AcadPropertyBag>> GetDynamicPropertiesFromInstanceAsync(string filename, string blockname)
        {
            try
            {
                var blockData = new NameValueCollection();
                blockData.Add("blockname", blockname);
                blockData.Add("filename", filename);

                var request = new LoadTaskRequest((int)AcadCommands.GetDynamicPropertiesFromInstance, Serialization.Serialize(blockData));

                return (IList<AcadPropertyBag>)await LoadTaskAsync(request);
            }
            catch (Exception e)
            {
                TELBEZO.Client.Shared.Logger.Log("Error in GetDynamicPropertiesFromInstanceAsync():  " + e);
                return null;
            }
        }

        public async Task<IList<AcadPropertyBag>> GetDynamicPropertiesFromInstanceAsync2(string blockname)
        {
            try
            {
                var blockData = new NameValueCollection();
                blockData.Add("blockname", blockname);

                var request = new LoadTaskRequest((int)AcadCommands.GetDynamicPropertiesFromInstance, Serialization.Serialize(blockData));

                return (IList<AcadPropertyBag>)await LoadTaskAsync(request);
            }
            catch (Exception e)
            {
                TELBEZO.Client.Shared.Logger.Log("Error in GetDynamicPropertiesFromInstanceAsync2():  " + e);
                return null;
            }
        }

        internal async Task<int> GetDocumentBlockCountAsync(string filename)
        {
            try
            {
                var request = new LoadTaskRequest((int)AcadCommands.GetDocumentBlockCount, filename);

                var result = await LoadTaskAsync(request);

                return Convert.ToInt32(result);
            }
            catch (Exception e)
            {
                TELBEZO.Client.Shared.Logger.Log("Error in GetDocumentBlockCountAsync():  " + e);
                return 0;
            }
        }

        internal async Task<byte[]> GetDocumentPreviewImageAsync(string filename)
        {
            return await GetDocumentPreviewImageAsync(filename, _acadImageStyle, _acadImageSize);
        }

        internal async Task<byte[]> GetDocumentPreviewImageAsync(string filename, int imageStyle, int imageSize)
        {
            try
            {
                var blockData = new NameValueCollection();
                blockData.Add("filename", filename);
                blockData.Add("blockcolor", colorToHex(new byte[] { 255, 255, 255 }));
                blockData.Add("backgroundcolor", colorToHex(new byte[] { 255, 255, 255 }));
                blockData.Add("setimageform", imageStyle.ToString());
                blockData.Add("setimagesize", imageSize.ToString());

                var request = new LoadTaskRequest((int)AcadCommands.GetDocumentPreviewImage, Serialization.Serialize(blockData));

                var data = (DataContainer)await LoadTaskAsync(request);
                
                return data.Block;
            }
            catch (Exception e)
            {
                TELBEZO.Client.Shared.Logger.Log("Error in GetDocumentPreviewImageAsync():  " + e);
                return null;
            }
        }

        internal async Task<AcadFileData> ProcessAcadBlock(FileItem fileItem)
        {
            try
            {
                var request = new LoadTaskRequest((int)AcadCommands.ProcessBlock, fileItem.Path);

                return (AcadFileData)await LoadTaskAsync(request);
            }
            catch (Exception e)
            {
                TELBEZO.Client.Shared.Logger.Log("Error in ProcessAcadBlock():  " + e);
                return null;
            }
        }

        internal async Task<AcadFileData> ProcessAcadPalette(FileItem fileItem)
        {
            try
            {
                var request = new LoadTaskRequest((int)AcadCommands.ProcessPalette, fileItem.Path);

                return (AcadFileData)await LoadTaskAsync(request);
            }
            catch (Exception e)
            {
                TELBEZO.Client.Shared.Logger.Log("Error in ProcessAcadPalette():  " + e);

                return null;
            }
        }

        internal async Task<string> GetCulture()
        {
            try
            {
                var request = new LoadTaskRequest((int)AcadCommands.GetCulture);

                return (string)await LoadTaskAsync(request);
            }
            catch (Exception e)
            {
                TELBEZO.Client.Shared.Logger.Log("Error in GetCulture():  " + e);

                return null;
            }
        }

        protected async Task<bool> VerifyAvailabilityAsync()
        {
            try
            {
                var request = new LoadTaskRequest((int)AcadCommands.None);

                return Convert.ToBoolean(await LoadTaskAsync(request));
            }
            catch (Exception e)
            {
                TELBEZO.Client.Shared.Logger.Log("Error in VerifyAvailabilityAsync():  " + e);
                return false;
            }
        }

        private IReadOnlyCollection<ContentProperty> GetProperties(string filePath)
        {
            try
            {
                var attributes = new List<ContentProperty>
            {
                new ContentProperty( "Fidelity", "2"),
            };

                {
                    // Revit HIVE attributes
                    var shellFile = ShellObject.FromParsingName(filePath);
                    Add(attributes, "HIVE.Cost", GetValueAsString(shellFile.Properties.System.HIVE.Cost));
                    Add(attributes, "HIVE.Source", GetValueAsString(shellFile.Properties.System.HIVE.Source));
                    Add(attributes, "HIVE.Summary", GetValueAsString(shellFile.Properties.System.HIVE.Summary)); // Description
                    Add(attributes, "HIVE.Version", "AOR");
                    // Revit original attributes
                    Add(attributes, "SID.SummaryInfo.AppName", GetValueAsString(shellFile.Properties.System.SID.SummaryInfo.AppName));
                    Add(attributes, "SID.SummaryInfo.Author", GetValueAsString(shellFile.Properties.System.SID.SummaryInfo.Author));
                    Add(attributes, "SID.SummaryInfo.Comment", GetValueAsString(shellFile.Properties.System.SID.SummaryInfo.Comment));
                    Add(attributes, "SID.SummaryInfo.KeyWords", GetValueAsString(shellFile.Properties.System.SID.SummaryInfo.KeyWords));
                    Add(attributes, "SID.SummaryInfo.LastAuthor", GetValueAsString(shellFile.Properties.System.SID.SummaryInfo.LastAuthor));
                    Add(attributes, "SID.SummaryInfo.LastSavedDate", GetValueAsString(shellFile.Properties.System.SID.SummaryInfo.LastSavedDate));
                    Add(attributes, "SID.SummaryInfo.RevisionNumber", GetValueAsString(shellFile.Properties.System.SID.SummaryInfo.RevisionNumber));
                    Add(attributes, "SID.SummaryInfo.Title", GetValueAsString(shellFile.Properties.System.SID.SummaryInfo.Title));
                    Add(attributes, "SID.SummaryInfo.TotalEditingTime", GetValueAsString(shellFile.Properties.System.SID.SummaryInfo.TotalEditingTime));
                }

                foreach (ContentProperty property in attributes)
                {
                    TELBEZO.Client.Shared.Logger.Log($"property.Key: {property.Key} property.Value: {property.Value}");
                }

                return attributes.AsReadOnly();
            }
            catch (Exception e)
            {
                TELBEZO.Client.Shared.Logger.Log("Error in GetProperties():  " + e);

                return null;
            }

        }

        private void Add(List<ContentProperty> attributes, string attributeKey, string propertyValue)
        {
            attributes.Add(new ContentProperty(attributeKey, propertyValue));
        }

        private string GetValueAsString(IShellProperty property)
        {
            var result = property.ValueAsObject as string;
            return result != null ? new string(result.Where(c => char.IsLetterOrDigit(c) || char.IsWhiteSpace(c)).ToArray()) : property.ValueAsObject?.ToString() ?? "";
        }

        public async Task<ActiveAcadDocumentData> LoadBlockAsync(LoadAcadBlockRequest request)
        {
            try
            {
                var loadRequest = new LoadTaskRequest((int)AcadCommands.LoadBlock, Serialization.Serialize(request));

                TELBEZO.Client.Shared.Logger.Log("Attempting to call LoadTaskAsync");

                var result = await LoadTaskAsync(loadRequest);

                TELBEZO.Client.Shared.Logger.Log("Returning from LoadTaskAsync");

                return (ActiveAcadDocumentData)result;
            }
            catch (Exception e)
            {
                TELBEZO.Client.Shared.Logger.Log("Error in LoadBlockAsync():  " + e);

                return null;
            }
        }

        public async Task<ActiveAcadDocumentData> CopyBlockAsync(LoadAcadBlockRequest request)
        {
            try
            {
                var loadRequest = new LoadTaskRequest((int)AcadCommands.CopyBlock, Serialization.Serialize(request));

                var result = await LoadTaskAsync(loadRequest);

                return (ActiveAcadDocumentData)result;
            }
            catch (Exception e)
            {
                TELBEZO.Client.Shared.Logger.Log("Error in CopyBlockAsync():  " + e);
                return new ActiveAcadDocumentData() { DocumentName = "" };
            }
        }

        internal async Task LoadAcadCoreAsync(LoadAcadCoreRequest request)
        {
            try
            {
                var loadRequest = new LoadTaskRequest((int)AcadCommands.LoadAcadCore, Serialization.Serialize(request));

                await LoadTaskAsync(loadRequest);
            }
            catch (Exception e)
            {
                TELBEZO.Client.Shared.Logger.Log("Error in LoadAcadCoreAsync():  " + e);
            }
        }

        internal async Task LoadAcadLispAsync(LoadAcadLispRequest request)
        {
            try
            {
                var loadRequest = new LoadTaskRequest((int)AcadCommands.LoadAcadLisp, Serialization.Serialize(request));

                await LoadTaskAsync(loadRequest);
            }
            catch (Exception e)
            {
                TELBEZO.Client.Shared.Logger.Log("Error in LoadAcadLispAsync():  " + e);
            }
        }

        internal async Task LoadAcadDrawingTemplateAsync(LoadAcadCoreRequest request)
        {
            try
            {
                var loadRequest = new LoadTaskRequest((int)AcadCommands.LoadAcadDrawingTemplate, Serialization.Serialize(request));

                await LoadTaskAsync(loadRequest);
            }
            catch (Exception e)
            {
                TELBEZO.Client.Shared.Logger.Log("Error in LoadAcadDrawingTemplateAsync():  " + e);
            }
        }

        internal async Task<ContentProperty> GetSheetSetProperties(string filePath)
        {
            try
            {
                var request = new LoadTaskRequest((int)AcadCommands.GetSheetSheetProperties, filePath);

                var result = (NameValueCollection)await LoadTaskAsync(request);

                var properties = new List<ContentProperty>();

                foreach (string key in result)
                {
                    properties.Add(new ContentProperty(key, result[key]));
                }

                return new ContentProperty("Properties", properties.AsReadOnly());
            }
            catch (Exception e)
            {
                TELBEZO.Client.Shared.Logger.Log("Error in GetSheetSetProperties():  " + e);

                return new ContentProperty("Properties");
            }
        }

        internal async Task<short> GetSecureLoadSetting()
        {
            try
            {
                var request = new LoadTaskRequest((int)AcadCommands.GetSecureLoadSetting);

                var result = await LoadTaskAsync(request);

                return Convert.ToInt16(result);
            }
            catch (Exception e)
            {
                TELBEZO.Client.Shared.Logger.Log("Error in GetSecureLoadSetting():  " + e);

                return 0;
            }
        }

        internal async Task<string> GetTrustedLocations()
        {
            try
            {
                var request = new LoadTaskRequest((int)AcadCommands.GetTrustedLocations);

                return (string)await LoadTaskAsync(request);
            }
            catch (Exception e)
            {
                TELBEZO.Client.Shared.Logger.Log("Error in GetTrustedLocations():  " + e);

                return null;
            }
        }

        internal async Task AddToAcadTrustedLocations(string trustedPaths)
        {
            try
            {
                var request = new LoadTaskRequest((int)AcadCommands.AddToAcadTrustedLocations, trustedPaths);

                await LoadTaskAsync(request);
            }
            catch (Exception e)
            {
                TELBEZO.Client.Shared.Logger.Log("Error in AddToAcadTrustedLocations():  " + e);
            }
        }

        internal async Task<Response> LoadCIMTemplateAsync(string appName, string filePath)
        {
            try
            {
                var loadRequest = new NameValueCollection();
                loadRequest[appName] = filePath;

                var request = new LoadTaskRequest((int)AcadCommands.LoadCIMTemplate, Serialization.Serialize(loadRequest));

                var result = await LoadTaskAsync(request);

                return (Response)result;
            }
            catch (Exception e)
            {
                TELBEZO.Client.Shared.Logger.Log("Error in LoadCIMTemplateAsync():  " + e);

                return new Response { Success = false, Message = e.Message };
            }
        }

        internal async Task<ActiveAcadDocumentData> LoadAcadDynamoScriptAsync(string dynamoScriptPath)
        {
            try
            {
                var loadRequest = new NameValueCollection();
                loadRequest["dynamoScriptPath"] = dynamoScriptPath;

                var request = new LoadTaskRequest((int)AcadCommands.LoadDynamoScript, Serialization.Serialize(loadRequest));

                var result = await LoadTaskAsync(request);

                return (ActiveAcadDocumentData)result;
            }
            catch (Exception e)
            {
                TELBEZO.Client.Shared.Logger.Log("Error in LoadAcadDynamoScriptAsync():  " + e);

                return null;
            }
        }

        public async Task<Response> LoadAcadAssemblyAsync(LoadAcadAssemblyRequest request)
        {
            try
            {
                var loadRequest = new LoadTaskRequest((int)AcadCommands.LoadAssembly, Serialization.Serialize(request));

                TELBEZO.Client.Shared.Logger.Log("Attempting to call LoadTaskAsync in LoadAcadAssemblyAsync");

                var result = await LoadTaskAsync(loadRequest);

                TELBEZO.Client.Shared.Logger.Log("returning from LoadTaskAsync in LoadAcadAssemblyAsync");

                return (Response)result;
            }
            catch (Exception e)
            {
                TELBEZO.Client.Shared.Logger.Log("Error in LoadAcadAssemblyAsync():  " + e);

                return new Response { Success = false, Message = e.Message };
            }
        }

        public async Task<Response> LoadAcadSubassemblyAsync(LoadAcadSubassemblyRequest request)
        {
            try
            {
                var loadRequest = new LoadTaskRequest((int)AcadCommands.LoadSubassembly, Serialization.Serialize(request));

                var result = await LoadTaskAsync(loadRequest);

                return (Response)result;
            }
            catch (Exception e)
            {
                TELBEZO.Client.Shared.Logger.Log("Error in LoadAcadSubassemblyAsync():  " + e);

                return new Response { Success = false, Message = e.Message };
            }
        }

        public async Task<Response> LoadAcadCommandMacroAsync(LoadAcadCommandMacroRequest request)
        {
            try
            {
                var loadRequest = new LoadTaskRequest((int)AcadCommands.LoadCommandMacro, Serialization.Serialize(request));

                var result = await LoadTaskAsync(loadRequest);

                return (Response)result;
            }
            catch (Exception e)
            {
                TELBEZO.Client.Shared.Logger.Log("Error in LoadAcadCommandMacroAsync():  " + e);

                return new Response { Success = false, Message = e.Message };
            }
        }

        public async Task<AssemblyInsertData> GetAssemblyPropertiesAsync(LoadAcadAssemblyRequest request)
        {
            try
            {
                var loadRequest = new NameValueCollection();
                loadRequest["defined"] = request.Defined.ToString();
                loadRequest["filePath"] = request.FilePath;
                loadRequest["handleId"] = request.HandleId;

                var loadTaskRequest = new LoadTaskRequest((int)AcadCommands.GetAssemblyProperties, Serialization.Serialize(loadRequest));

                var result = await LoadTaskAsync(loadTaskRequest);

                return (AssemblyInsertData)result;
            }
            catch (Exception e)
            {
                TELBEZO.Client.Shared.Logger.Log("Error in GetAssemblyPropertiesAsync():  " + e);

                return null;
            }
        }

        public async Task<ActiveAcadDocumentData> LoadPaletteArchiveAsync(LoadAcadPaletteRequest request)
        {
            try
            {
                var loadRequest = new LoadTaskRequest((int)AcadCommands.LoadPalette, Serialization.Serialize(request));

                var result = await LoadTaskAsync(loadRequest);

                return (ActiveAcadDocumentData)result;
            }
            catch (Exception e)
            {
                TELBEZO.Client.Shared.Logger.Log("Error in LoadPaletteArchiveAsync():  " + e);

                return null;
            }
        }

        public int GetCompatableDrawingVersionFromAppVersion(int acadAppVersion)
        {
            switch (acadAppVersion)
            {
                case 2000:
                    return (int)AcadVersions.Acad2000;
                case 2001:
                    return (int)AcadVersions.Acad2000;
                case 2002:
                    return (int)AcadVersions.Acad2000;
                case 2003:
                    return (int)AcadVersions.Acad2000;
                case 2004:
                    return (int)AcadVersions.Acad2000;
                case 2005:
                    return (int)AcadVersions.Acad2000;
                case 2006:
                    return (int)AcadVersions.Acad2000;
                case 2007:
                    return (int)AcadVersions.Acad2000;
                case 2008:
                    return (int)AcadVersions.Acad2000;
                case 2009:
                    return (int)AcadVersions.Acad2000;
                case 2010:
                    return (int)AcadVersions.Acad2000;
                case 2011:
                    return (int)AcadVersions.Acad2000;
                case 2012:
                    return (int)AcadVersions.Acad2000;
                case 2013:
                    return (int)AcadVersions.Acad2000;
                case 2014:
                    return (int)AcadVersions.Acad2000;
                case 2015:
                    return (int)AcadVersions.Acad2000;
                case 2016:
                    return (int)AcadVersions.Acad2000;
                case 2017:
                    return (int)AcadVersions.Acad2000;
                case 2018:
                    return (int)AcadVersions.Acad2000;
                case 2019:
                    return (int)AcadVersions.Acad2000;
                case 2020:
                    return (int)AcadVersions.Acad2000;
                case 2021:
                    return (int)AcadVersions.Acad2000;
                case 2022:
                    return (int)AcadVersions.Acad2000;
                case 2023:
                    return (int)AcadVersions.Acad2000;
                case 2024:
                    return (int)AcadVersions.Acad2000;
                case 2025:
                    return (int)AcadVersions.Acad2000;
            }

            return (int)AcadVersions.Acad2000;
        }

        internal AcadCategory GetCategory(string filename, bool isBlock)
        {
            AcadCategory retVal = new AcadCategory();

            // Are we inserting a block or an Attribute using block
            if (isBlock)
            {
                retVal.CategoryPath = "cat|Blocks";
            }
            else
            {
                retVal.CategoryPath = "cat|Assemblies";
            }

            retVal.DesignPath = "design|Acad|";

            string subObjectName = Path.GetFileName(filename);
            subObjectName = subObjectName.Replace("\\", "|");

            TELBEZO.Client.Shared.Logger.Log("TEST_FILENAME: " + subObjectName);

            retVal.DesignPath = retVal.DesignPath + subObjectName;

            return retVal;
        }

        internal async Task<List<List<string>>> GetDocumentPropsAsync(string filename)
        {
            try
            {
                var request = new LoadTaskRequest((int)AcadCommands.GetDocumentProps, filename);

                var result = await LoadTaskAsync(request);

                if (result.GetType() == typeof(List<List<string>>))
                {
                    return (List<List<string>>)result;
                }

                return null;
            }
            catch (Exception e)
            {
                TELBEZO.Client.Shared.Logger.Log("Error in GetDocumentPropsAsync():  " + e);
                return null;
            }
        }

        internal async Task<List<CmsAcadLayerProps>> GetDocumentLayerPropsAsync(string filename)
        {
            try
            {
                var request = new LoadTaskRequest((int)AcadCommands.GetDocumentLayerProps, filename);

                var result = await LoadTaskAsync(request);

                if (result.GetType() == typeof(List<CmsAcadLayerProps>))
                {
                    return (List<CmsAcadLayerProps>)result;
                }

                return null;
            }
            catch (Exception e)
            {
                TELBEZO.Client.Shared.Logger.Log("Error in GetDocumentLayerPropsAsync():  " + e);
                return null;
            }
        }

        internal async Task<List<string>> GetDocumentLayersAsync(string filename)
        {
            try
            {
                var request = new LoadTaskRequest((int)AcadCommands.GetDocumentLayers, filename);

                var result = await LoadTaskAsync(request);

                if (result.GetType() == typeof(List<string>))
                {
                    return (List<string>)result;
                }

                TELBEZO.Client.Shared.Logger.Log("Result was not a list");
                return null;
            }
            catch (Exception e)
            {
                TELBEZO.Client.Shared.Logger.Log("Error in GetDocumentLayersAsync():  " + e);
                return null;
            }
        }

        internal async Task<List<string>> GetDocumentLinetypesAsync(string filename)
        {
            try
            {
                var request = new LoadTaskRequest((int)AcadCommands.GetDocumentLinetypes, filename);

                var result = await LoadTaskAsync(request);

                if (result.GetType() == typeof(List<string>))
                {
                    return (List<string>)result;
                }

                return null;
            }
            catch (Exception e)
            {
                TELBEZO.Client.Shared.Logger.Log("Error in GetDocumentLinetypesAsync():  " + e);
                return null;
            }
        }

        internal async Task<List<string>> GetDocumentLineWeightsAsync(string filename)
        {
            try
            {
                var request = new LoadTaskRequest((int)AcadCommands.GetDocumentLineWeights, filename);

                var result = await LoadTaskAsync(request);

                if (result.GetType() == typeof(List<string>))
                {
                    return (List<string>)result;
                }

                return null;
            }
            catch (Exception e)
            {
                TELBEZO.Client.Shared.Logger.Log("Error in GetDocumentLineWeightsAsync():  " + e);
                return null;
            }
        }

        internal async Task<List<string>> GetDocumentPlotStylesAsync(string filename)
        {
            try
            {
                var request = new LoadTaskRequest((int)AcadCommands.GetDocumentPlotStyles, filename);

                var result = await LoadTaskAsync(request);

                if (result.GetType() == typeof(List<string>))
                {
                    return (List<string>)result;
                }

                return null;
            }
            catch (Exception e)
            {
                TELBEZO.Client.Shared.Logger.Log("Error in GetDocumentPlotStylesAsync():  " + e);
                return null;
            }
        }

        public async Task<BlockInsertData> GetBlockInsertDataAsync(string blockname, string filename)
        {
            try
            {
                var blockData = new NameValueCollection();
                blockData.Add("blockname", blockname);
                blockData.Add("filename", filename);

                var request = new LoadTaskRequest((int)AcadCommands.GetBlockInsertData, Serialization.Serialize(blockData));

                return (BlockInsertData)await LoadTaskAsync(request);
            }
            catch (Exception e)
            {
                TELBEZO.Client.Shared.Logger.Log("Error in GetBlockInsertDataAsync():  " + e);
                return null;
            }
        }

        public async Task<BlockInsertData> GetBlockInsertDataAsync2(string blockname)
        {
            try
            {
                var blockData = new NameValueCollection();
                blockData.Add("blockname", blockname);

                var request = new LoadTaskRequest((int)AcadCommands.GetBlockInsertData, Serialization.Serialize(blockData));

                return (BlockInsertData)await LoadTaskAsync(request);
            }
            catch (Exception e)
            {
                TELBEZO.Client.Shared.Logger.Log("Error in GetBlockInsertDataAsync():  " + e);
                return null;
            }
        }

        public async Task<BlockInsertData> GetDrawingInsertDataAsync(string filename)
        {
            try
            {
                var request = new LoadTaskRequest((int)AcadCommands.GetDrawingInsertData, filename);

                return (BlockInsertData)await LoadTaskAsync(request);
            }
            catch (Exception e)
            {
                TELBEZO.Client.Shared.Logger.Log("Error in GetDrawingInsertDataAsync():  " + e);
                return null;
            }
        }

        public async Task<bool> CloseActiveDrawingAsync()
        {
            try
            {
                var request = new LoadTaskRequest((int)AcadCommands.CloseActiveDrawing);

                var result = await LoadTaskAsync(request);

                return true;
            }
            catch (Exception e)
            {
                TELBEZO.Client.Shared.Logger.Log("Error in CloseActiveDrawingAsync():  " + e);

                return false;
            }
        }

        public async Task<bool> SetWindowStateAsync(int state)
        {
            try
            {
                var request = new LoadTaskRequest((int)AcadCommands.SetWindowState, state.ToString());

                var result = await LoadTaskAsync(request);

                return true;
            }
            catch (Exception e)
            {
                TELBEZO.Client.Shared.Logger.Log("Error in SetWindowStateAsync():  " + e);

                return false;
            }
        }

        public async Task<int> MinimizeWindowAsync()
        {
            try
            {
                var request = new LoadTaskRequest((int)AcadCommands.MinimizeWindow);

                var result = await LoadTaskAsync(request);

                return 1;
            }
            catch (Exception e)
            {
                TELBEZO.Client.Shared.Logger.Log("Error in MinimizeWindowAsync():  " + e);

                return 0;
            }
        }

        private string UniqueName(string name, List<FileItem> fileItems)
        {
            if (fileItems.FirstOrDefault(c => c.Name == name) == null)
            {
                return name;
            }

            var tokens = name.Split('_');

            if (tokens.Length >= 2)
            {
                var suffixValue = tokens[tokens.Length - 1];
                try
                {
                    double val = Convert.ToDouble(suffixValue);

                    var newName = name.Replace("_" + suffixValue, "");

                    return UniqueName(newName + "_" + (val + 1), fileItems);
                }
                catch
                {
                    return UniqueName(name + "_1", fileItems);
                }
            }
            else
            {
                return UniqueName(name + "_1", fileItems);
            }
        }

        public async Task<byte[]> ReprocessAcadPreview(string blockToPick, string selectedFile,
            BlockInsertData data)
        {
            try
            {
                var blockRequest = new NameValueCollection();
                blockRequest.Add("file", selectedFile);
                if (!string.IsNullOrEmpty(blockToPick)) blockRequest.Add("block", blockToPick);
                blockRequest.Add("blockcolor", colorToHex(new byte[] { 255, 255, 255 }));
                blockRequest.Add("backgroundcolor", colorToHex(new byte[] { 255, 255, 255 }));
                blockRequest.Add("resetprofilebefore", "1");
                blockRequest.Add("resetprofileafter", "0");
                blockRequest.Add("setimageform", _acadImageStyle.ToString());
                blockRequest.Add("setimagesize", _acadImageSize.ToString());
                blockRequest.Add("redraw", "1");
                blockRequest.Add("zoom", "1");

                int layer = 0;
                int.TryParse(data.Layer, out layer);

                blockRequest.Add("layer", layer.ToString());
                blockRequest.Add("color", data.Color.ToString());
                blockRequest.Add("flipx", data.FlipX ? "1" : "0");
                blockRequest.Add("scalex", data.ScaleX.ToString());
                blockRequest.Add("flipy", data.FlipY ? "1" : "0");
                blockRequest.Add("scaley", data.ScaleY.ToString());
                blockRequest.Add("flipz", data.FlipZ ? "1" : "0");
                blockRequest.Add("scalez", data.ScaleZ.ToString());
                blockRequest.Add("lineweight", data.LineWeight.ToString());

                blockRequest.Add("transparency", data.Alpha.ToString());
                blockRequest.Add("linetype", data.LineType);
                blockRequest.Add("usesystemcolor", "0");
                blockRequest.Add("plotstyle", data.PlotStyle);
                blockRequest.Add("ispaperspaceitem", data.IsPaperSpaceItem.ToString());

                blockRequest.Add("xcoord", data.CoordinateX.ToString());
                blockRequest.Add("ycoord", data.CoordinateY.ToString());
                blockRequest.Add("zcoord", data.CoordinateZ.ToString());
                blockRequest.Add("rotatex", data.RotationX.ToString());
                blockRequest.Add("rotatey", data.RotationY.ToString());
                blockRequest.Add("rotatez", data.RotationZ.ToString());

                var request = new LoadTaskRequest((int)AcadCommands.LoadBlockOrAssembly, Serialization.Serialize(blockRequest));

                var loadContents = (DataContainer)await LoadTaskAsync(request);

                if (loadContents.Block != null && loadContents.Block.Length > 0) return loadContents.Block;

                if (loadContents.Assembly != null && loadContents.Assembly.Length > 0) return loadContents.Assembly;

                return null;
            }
            catch (Exception e)
            {
                TELBEZO.Client.Shared.Logger.Log("Error in ReprocessAcadPreview():  " + e);

                return null;
            }
        }

        public void CompressPalette(string zipFilePath, List<string> files)
        {
            try
            {
                var filesPath = zipFilePath.Replace(".zip", "_files");

                if (files == null || files.Count == 0)
                {
                    return;
                }

                ZipArchive zipArchive;

                if (File.Exists(zipFilePath))
                {
                    zipArchive = ZipFile.Open(zipFilePath, ZipArchiveMode.Update);
                }
                else
                {
                    zipArchive = ZipFile.Open(zipFilePath, ZipArchiveMode.Create);
                }

                if (!Directory.Exists(filesPath))
                {
                    zipArchive.Dispose();
                    return;
                }

                var filesData = new List<FileData>();
                foreach (var file in Directory.GetFiles(filesPath))
                {
                    var entryName = Path.GetFileName(file);
                    zipArchive.CreateEntryFromFile(file, entryName);

                    filesData.Add(new FileData { FileName = entryName });
                }

                var json = Serialization.Serialize(filesData);

                var jsonEntry = zipArchive.CreateEntry("entries.json");

                using (var stream = jsonEntry.Open())
                {
                    var bytes = Encoding.UTF8.GetBytes(json);

                    stream.Write(bytes, 0, bytes.Length);
                }

                zipArchive.Dispose();
            }
            catch (UnauthorizedAccessException)
            {
                var zipFileName = Path.GetFileName(zipFilePath);

                // Check if this item has been applied in the current drawing.
                // If so, it's locked, and can't be written to.
                if (ActiveDocument != null)
                {
                    var activeDocumentData = GetActiveDocumentAsync().GetAwaiter().GetResult();

                    // If we are the current drawing, then show a message, otherwise do nothing.
                    if (string.Equals(activeDocumentData.DocumentName, zipFileName, StringComparison.OrdinalIgnoreCase))
                    {
                        TELBEZO.Client.Shared.DialogManager.ShowOk(
                            "HIVE",
                            $"The item '{zipFileName.Replace(CMS_CATALOG_FILE_EXTENSION, string.Empty)}' has been applied to the current drawing " +
                            "and can't be modified. These changes will take effect when the drawing is opened.");

                        string zipFileNameWithoutExtension =
                            Path.GetFileNameWithoutExtension(zipFilePath);
                        string newFileName = Path.GetDirectoryName(zipFilePath) + @"\" + zipFileNameWithoutExtension + "_New.zip";
                        System.IO.File.Delete(newFileName);
                        string catalogPath =
                            $@"{CMSConfigs.ActiveSession.DesignsFolderPath}\Acad\Catalog\CMS_Catalog.txt";
                        if (System.IO.File.Exists(catalogPath))
                        {
                            System.IO.File.Delete(catalogPath);
                        }
                    }
                }

            }
        }

        public void ExtractPalette(string zipFileName)
        {
            // This really should be it's own exception, but for now just explain the issue.
            if (ActiveDocument != null)
            {
                var zipFileShortName = Path.GetFileName(zipFileName);

                var activeDocumentData = GetActiveDocumentAsync().GetAwaiter().GetResult();

                // If so, it's locked, and can't be written to.
                if (string.Equals(activeDocumentData.DocumentName, zipFileShortName, StringComparison.OrdinalIgnoreCase))
                {
                    TELBEZO.Client.Shared.DialogManager.ShowOk(
                        "HIVE",
                        $"The file '{zipFileShortName.Replace(CMS_CATALOG_FILE_EXTENSION, string.Empty)}' can't be modified and grouped into a palette " +
                        "as it has already been applied to the current drawing. Please create the palette before applying it to the drawing.");
                }
            }
        }

        #region Extract Acad Elements

        internal async Task<List<FileItem>> AddAcadElementsFromPalettes(List<string> selectedFiles, EventLoggingDSFunctions eventLogger, ProgressViewModel progressViewModel, IDialogPresenter dialogPresenter)
        {
            int versions;
            string measurement;
            int measurementType;
            GetDocumentVersionAndMeasurementAsync(selectedFiles[0], out versions, out measurementType, out measurement);
            TELBEZO.Client.Shared.Logger.Log("AcadVersion_22:: " + CMSConfigs.AcadVersions);

            string assemblyName = Path.GetFileNameWithoutExtension(selectedFiles[0]) + assemblyFileExtension;

            dialogPresenter.ProgressBarMarqueeVisibility(Visibility.Visible);
            PaletteObject palObj = await PaletteLogics.ExtractPaletteObject(selectedFiles[0]);

            if (palObj == null) return null;

            dialogPresenter.ProgressBarMarqueeVisibility(Visibility.Collapsed);
            progressViewModel.Maximum = 5 + palObj.SubassemblyInsertValues.Count + selectedFiles.Count + palObj.StyleContentPaths.Count;
            progressViewModel.Value = 1;

            bool existsInDB = true;
            bool existsAssemblyinDB = true;
            var blocks = new List<BlockInsertData>();
            var layerNames = new List<String>();
            foreach (var layerName in palObj.LayerValues)
            {
                layerNames.Add(layerName.Name);
            }

            if (selectedFiles.Count >= 1)
            {
                foreach (var path in selectedFiles)
                {
                    FileInfo fileInfo = new System.IO.FileInfo(path);
                    string blockName = Path.GetFileNameWithoutExtension(path);

                    string assemblyNameFinal = assemblyName.Replace("|", "_");

                    var v = CMSConfigs.ActiveSession.DirectDataAccess.Execute("SELECT InsertBlockValues FROM Attachment WHERE AttachmentId = @attachmentId", new { attachmentId = fileInfo.Name.Replace("|", "_") });
                    var dr = v.Read();
                    existsInDB = dr.HasRows;

                    var va = CMSConfigs.ActiveSession.DirectDataAccess.Execute("SELECT InsertBlockValues FROM Attachment WHERE AttachmentId = @attachmentId", new { attachmentId = assemblyNameFinal });
                    var dra = va.Read();
                    existsAssemblyinDB = dra.HasRows;

                    dynamic drow = null;
                    if (dr.HasRows)
                    {
                        drow = dr.GetData().ToDynamic();
                    }

                    string data = "";
                    if (dr.HasRows && drow != null && drow.InsertBlockValues != null)
                    {
                        data = await ReadAttachmentData(drow.InsertBlockValues);
                    }

                    if (existsInDB && data != "")
                    {
                        var objData = Serialization.Deserialize<BlockInsertData>(data);
                        blocks.Add(objData);
                    }
                    else
                    {
                        blocks.Add(new BlockInsertData
                        {
                            Name = blockName,
                            IsDynamicBlock = false,
                            DynamicProperties = null,
                            IsAutodeskBlock = true,

                            ScaleX = 1.0,
                            ScaleY = 1.0,
                            ScaleZ = 1.0,

                            RotationX = 0.0,
                            RotationY = 0.0,
                            RotationZ = 0.0,

                            CoordinateX = 0.0,
                            CoordinateY = 0.0,
                            CoordinateZ = 0.0,

                            Layer = "0",

                            LineType = "ByLayer",
                            Color = 89,
                            LineWeight = 0,
                            IsPaperSpaceItem = false,

                            PlotStyle = "ByLayer"
                        });
                    }
                }
            }

            blocks[0].DynamicProperties = palObj.BlockProperties;

            progressViewModel.Value = 1 + 5 + palObj.SubassemblyInsertValues.Count + selectedFiles.Count;

            var files = new List<FileItem>();

            AddBlocksToFileItems(blocks, ref files);

            // ----- assemblies -----
            var assemblies = new List<AssemblyInsertData>()
        {
          new AssemblyInsertData()
          {
            Name = Path.GetFileNameWithoutExtension(selectedFiles[0]),
            Defined = false,
            FilePath = new FileInfo(selectedFiles[0]),
            Scale = 1.0,
            Rotation = 0.0,
            x = 0.0,
            y = 0.0,
            HandleId = null,
            Layer = "0",
            LineTypeScale = -1.0,
            Explodable = -1,
            Color = -1,
            LineType = string.Empty,
            LineWeight = -1,
            Alpha = -1,
            IsPaperSpaceItem = false,
            PlotStyle = string.Empty
          }
        };

            progressViewModel.Value = 1 + 2 + palObj.SubassemblyInsertValues.Count + selectedFiles.Count;

            AddAssembliesToFileItems(assemblies, ref files);

            // ----- Subassemblies -----
            progressViewModel.Value = 1 + 3 + palObj.SubassemblyInsertValues.Count + selectedFiles.Count;

            string tempArchiveTargetPath = Path.GetDirectoryName(selectedFiles[0]);
            List<SubassemblyInsertData> subFiles = palObj.SubassemblyInsertValues;

            AddSubassembliesToFileItems(subFiles, tempArchiveTargetPath, ref files);

            GC.Collect();

            GC.WaitForPendingFinalizers();

            // ----- Generic Styles -----
            progressViewModel.Value = 1 + 4 + palObj.SubassemblyInsertValues.Count + selectedFiles.Count;

            string filesPath = null;
            if (selectedFiles.Count >= 2)
            {
                FileInfo fileInfoZip = new System.IO.FileInfo(selectedFiles[0]);
                filesPath = fileInfoZip.DirectoryName + @"\" + Path.GetFileNameWithoutExtension(fileInfoZip.Name) + "_files";
            }

            AddStylesToFileItems(palObj.GenericStyles, filesPath, ref files);

            progressViewModel.Value = 1 + palObj.SubassemblyInsertValues.Count + selectedFiles.Count + palObj.StyleContentPaths.Count + 1;

            // ----- Command Macros -----
            AddCommandMacrosToFileItems(palObj.CommandMacroInsertData, ref files);

            //add fusionusers to files list
            foreach (var fileItem in files) fileItem.FusionUserData = defaultFusionUserObj;

            progressViewModel.Value = files.Count;

            if (multiAddTool)
            {
                _addFolder = "Recent Tools";
                multiAddTool = false;
            }
            else
            {
                _addFolder = $"Tools {new FileInfo(selectedFiles[0]).Name}";
            }

            int dfolder;
            CMSConfigs.ActiveSession.CreateFolderForCatalog(_addFolder, AcadDesignApplication.CatalogID, out dfolder);

            _addFolderID = dfolder;

            AcadDesignApplication.AddToCatalog(this, new DataObject(), null, files);

            CMSConfigs.ActiveSession.LoadFoldersAndItems();

            return files;
        }

        private void AddSubassembliesToFileItems(List<SubassemblyInsertData> subasseblies, string pktFolderPath, ref List<FileItem> files)
        {
            int counter = 0;
            foreach (var subassembly in subasseblies)
            {
                string subassemblyPath = subassembly.FilePath;
                string fileName = Path.GetFileNameWithoutExtension(subassemblyPath) + ".dwg";
                string assemblyName = fileName.Replace(".dwg", cmsAssemblyFileExtension);
                Console.WriteLine(assemblyName);
                string thumbnailPath = Directory.GetFiles(
                            Path.Combine(
                                Path.GetDirectoryName(pktFolderPath),
                                $"{Path.GetFileNameWithoutExtension(pktFolderPath)}{catalogFileExtension}"),
                            $"{Path.GetFileNameWithoutExtension(subasseblies[counter].FilePath)}.{System.Drawing.Imaging.ImageFormat.Png.ToString().ToLower()}")
                           .FirstOrDefault();
                files.Add(new FileItem
                {
                    Name = assemblyName,
                    Path = subassemblyPath,
                    Description = "Automatically added by HIVE.",
                    Properties = GetProperties(subassemblyPath),
                    Thumbnail = thumbnailPath == null ? null : new Uri(thumbnailPath)
                        .LocalPath
                });
                counter++;
            }
        }
        #endregion

        internal void AddBlocksToFileItems(List<BlockInsertData> blocks, ref List<FileItem> files)
        {
            for (int ii = 0; ii < blocks.Count; ii++)
            {
                string name = blocks[ii].Name;

                Uri thumbnailUri = null;

                if (File.Exists(_downloadPath + @"\" + name + ".png"))
                {
                    thumbnailUri =
                        new Uri(_downloadPath + @"\" + name + ".png");
                }

                if (thumbnailUri == null)
                {
                    string tempPath = Path.GetTempPath() + @"CMS_Acad_Cat_Files";

                    if (Directory.Exists(tempPath))
                    {
                        var fileItemName = blocks[ii].Name;
                        string[] charsToRemove = new string[] { @"\", "/", ":", "*", "?", "<", ">", "|", "\"" };
                        foreach (var c in charsToRemove)
                        {
                            fileItemName = fileItemName.Replace(c, "_");
                        }

                        foreach (var filea in Directory.GetFiles(tempPath))
                        {
                            var fileName = Path.GetFileNameWithoutExtension(filea);

                            if (fileName.Contains(fileItemName) && !fileName.Contains("isolated")
                            )
                            {
                                TELBEZO.Client.Shared.Logger.Log("File Name:: " + fileName + "FileItemName " + fileItemName);
                                thumbnailUri = new Uri(filea);
                                break;
                            }
                        }
                    }
                }

                // i don't think there will ever be a case where this is false, but leaving it in just in case
                if (blocks[ii] != null)
                {
                    if (blocks[ii].IsDynamicBlock)
                    {
                        foreach (TELBEZODynamicBlockProperty prop in blocks[ii].DynamicProperties)
                        {
                            TELBEZO.Client.Shared.Logger.Log("Name: " + prop.Name + ": " + "Value: " + prop.Value);
                        }
                    }

                    var fileItem = new FileItem()
                    {
                        Name = name,
                        Description = "Automatically added by HIVE",
                        Properties = new[]
                    {
                        new ContentProperty("HIVE.Author", "Copyright " + DateTime.Now.Year + " Example Vendor Inc."),
                        new ContentProperty("HIVE.Cost", "See attributes in HIVE BSE"),
                        new ContentProperty("HIVE.Source", "Content By Design"),
                        new ContentProperty("HIVE.Summary", "Automatically added by HIVE"),
                        new ContentProperty(InsertData,
                            Serialization.Serialize(blocks[ii])),
                        new ContentProperty(ZipPath,
                         CMSConfigs.ActiveSession.AcadDesignsFolderPath + @"\Catalog\CMS_Catalog.txt"),
                    }
                    };

                    if (thumbnailUri != null)
                    {
                        fileItem.Thumbnail = thumbnailUri;
                    }

                    files.Add(fileItem);
                }
            };
        }

        internal void AddAssembliesToFileItems(List<AssemblyInsertData> assemblies, ref List<FileItem> files)
        {
            for (int ii = 0; ii < assemblies.Count; ii++)
            {
                string name = assemblies[ii].Name;

                Uri thumbnailUri = null;

                if (!System.IO.File.Exists(ViewerFilePath))
                {
                    string fileName = Path.GetFileName(_downloadPath);
                    string parentfilepath = _downloadPath.Replace(fileName, "");

                    if (System.IO.File.Exists(parentfilepath + @"\" + name + ".png"))
                    {
                        thumbnailUri = new Uri(parentfilepath + @"\" + name + ".png");
                    }
                }
                else if (File.Exists(_downloadPath + @"\" + name + ".png"))
                {
                    thumbnailUri =
                        new Uri(_downloadPath + @"\" + name + ".png");
                }

                if (thumbnailUri == null)
                {
                    string tempPath = Path.GetTempPath() + @"\CMS_Acad_Cat_Files";

                    if (Directory.Exists(tempPath))
                    {
                        foreach (var filea in Directory.GetFiles(tempPath))
                        {
                            if (Path.GetFileName(filea).Contains(assemblies[ii].Name.Replace("|", "_")))
                            {
                                thumbnailUri = new Uri(filea);

                                break;
                            }
                        }
                    }
                }

                // i don't think there will ever be a case where this is false, but leaving it in just in case
                if (assemblies[ii] != null)
                {
                    var fileItem = new FileItem()
                    {
                        Name = name,
                        Description = "Automatically added by HIVE",
                        Properties = new[]
                    {
                        new ContentProperty("HIVE.Author", "Copyright " + DateTime.Now.Year + " Example Vendor Inc."),
                        new ContentProperty("HIVE.Cost", "See attributes in HIVE BSE"),
                        new ContentProperty("HIVE.Source", "Content By Design"),
                        new ContentProperty("HIVE.Summary", "Automatically added by HIVE"),
                        new ContentProperty(InsertData, Serialization.Serialize(assemblies[ii])),
                        new ContentProperty(ZipPath, CMSConfigs.ActiveSession.AcadDesignsFolderPath + @"\Catalog\CMS_Catalog.txt"),
                    }
                    };

                    if (thumbnailUri != null)
                    {
                        fileItem.Thumbnail = thumbnailUri;
                    }

                    files.Add(fileItem);
                }
            };
        }

        internal void AddStylesToFileItems(List<C3DStyleElementData> styleElementDatas, string filePath, ref List<FileItem> files)
        {
            if (styleElementDatas.Count > 0)
            {
                for (int ii = 0; ii < styleElementDatas.Count; ii++)
                {
                    var c3dDataRetained = "";
                    try
                    {
                        var splitRetainedStyles = styleElementDatas[ii].Data.Split(new string[] { "RetainedData" }, StringSplitOptions.None);
                        var partsRetainedStyle = splitRetainedStyles[1].Split(new string[] { "ParamData" }, StringSplitOptions.None);
                        c3dDataRetained = partsRetainedStyle[0].Trim('"');
                    }
                    catch (Exception ex)
                    {
                        TELBEZO.Client.Shared.Logger.Log("Serialization of GenericStyle:  " + ex);
                    }

                    string c3dData = styleElementDatas[ii].Data;

                    var splitData = c3dData.Split(new string[] { "<obj" }, StringSplitOptions.None);
                    var parts = splitData[2].Split(new string[] { ">" }, StringSplitOptions.None);
                    var objName = parts[0].Trim('"');

                    string name = styleElementDatas[ii].Name + objName + ".xml";

                    try
                    {
                        CMSConfigs.ActiveSession.DirectDataAccess.Execute(
                                      "UPDATE GENERICSTYLES SET Data=@fileData, DataRetained=@fileDataRetained " +
                                      "WHERE Name = @styleName and ElementFormatGroup = @elementFormatGroup",
                                      new
                                      {
                                          fileData = Serialization.Serialize(styleElementDatas[ii]),
                                          fileDataRetained = c3dDataRetained,
                                          styleName = styleElementDatas[ii].Name,
                                          elementFormatGroup = objName
                                      });

                        Uri thumbnailUri = null;

                        if (File.Exists(_downloadPath + @"\" + name + ".png"))
                        {
                            thumbnailUri =
                                new Uri(_downloadPath + @"\" + name + ".png");
                        }
                        if (thumbnailUri == null)
                        {
                            string tempPath = Path.GetTempPath() + @"CMS_Acad_Cat_Files";

                            if (Directory.Exists(tempPath))
                            {
                                foreach (var file in Directory.GetFiles(tempPath))
                                {
                                    if (Path.GetFileName(file).Contains(name))
                                    {
                                        thumbnailUri = new Uri(file);

                                        break;
                                    }
                                }
                            }
                        }

                        var dataXml = CMSConfigs.ActiveSession.DirectDataAccess.Execute(
                              "SELECT * FROM GENERICSTYLESFILES WHERE FILEDATA IS NOT NULL");

                        var dataXmlRetained = CMSConfigs.ActiveSession.DirectDataAccess.Execute(
                              "SELECT * FROM GENERICSTYLESFILES WHERE FILEDATARETAINED IS NOT NULL");

                        TELBEZO.Client.Shared.Logger.Log("Rows:: " + dataXml.RowCount);

                        if (thumbnailUri != null)
                        {
                            files.Add(new FileItem()
                            {
                                Name = styleElementDatas[ii].Name,
                                Description = "Automatically added by HIVE",
                                Thumbnail = thumbnailUri,
                                Properties = new[]
                        {
                          new ContentProperty("HIVE.Author", "Copyright " + DateTime.Now.Year + " Example Vendor Inc."),
                          new ContentProperty("HIVE.Cost", "See attributes in HIVE BSE"),
                          new ContentProperty("HIVE.Source", "Content By Design"),
                          new ContentProperty("HIVE.Summary", "Automatically added by HIVE"),
                          new ContentProperty(C3dStyleData, Serialization.Serialize(styleElementDatas[ii])),
                          new ContentProperty(ZipPath, CMSConfigs.ActiveSession.AcadDesignsFolderPath + @"\Catalog\CMS_Catalog.txt"),
                        }
                            });
                        }
                        else
                        {
                            files.Add(new FileItem()
                            {
                                Name = styleElementDatas[ii].Name,
                                Description = "Automatically added by HIVE",
                                Properties = new[]
                        {
                          new ContentProperty("HIVE.Author", "Copyright " + DateTime.Now.Year + " Example Vendor Inc."),
                          new ContentProperty("HIVE.Cost", "See attributes in HIVE BSE"),
                          new ContentProperty("HIVE.Source", "Content By Design"),
                          new ContentProperty("HIVE.Summary", "Automatically added by HIVE"),
                          new ContentProperty(C3dStyleData, Serialization.Serialize(styleElementDatas[ii])),
                          new ContentProperty(ZipPath, CMSConfigs.ActiveSession.AcadDesignsFolderPath + @"\Catalog\CMS_Catalog.txt"),
                        }
                            });
                        }
                    }
                    catch (Exception e)
                    {
                        TELBEZO.Client.Shared.Logger.Log("Error: " + e);
                        return;
                    }
                }
            }
        }

        internal void AddCommandMacrosToFileItems(List<CommandMacroInsertData> commandMacros, ref List<FileItem> files)
        {
            for (int ii = 0; ii < commandMacros.Count; ii++)
            {
                string name = commandMacros[ii].Name;

                Uri thumbnailUri = new Uri(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Images", "CommandMacroThumbnail.png"));

                // i don't think there will ever be a case where this is false, but leaving it in just in case
                if (commandMacros[ii] != null)
                {
                    var fileItem = new FileItem()
                    {
                        Name = name,
                        Description = "Automatically added by HIVE",
                        Thumbnail = thumbnailUri,
                        Properties = new[]
                    {
                        new ContentProperty("HIVE.Author", "Copyright " + DateTime.Now.Year + " Example Vendor Inc."),
                        new ContentProperty("HIVE.Cost", "See attributes in HIVE BSE"),
                        new ContentProperty("HIVE.Source", "Content By Design"),
                        new ContentProperty("HIVE.Summary", "Automatically added by HIVE"),
                        new ContentProperty(InsertData,
                          Serialization.Serialize(commandMacros[ii])),
                        new ContentProperty(ZipPath,
                          CMSConfigs.ActiveSession.AcadDesignsFolderPath + @"\Catalog\CMS_Catalog.txt"),
                    }
                    };

                    files.Add(fileItem);
                }
            };
        }

        internal async Task<List<string>> GetPalettePathsAsync()
        {
            var request = new LoadTaskRequest((int)AcadCommands.GetPalettePath);

            var result = (string)await LoadTaskAsync(request);
            result = result?.Replace("|", $"{Path.DirectorySeparatorChar}");

            var palettePaths = new List<string>();
            if (string.IsNullOrWhiteSpace(result))
            {
                palettePaths.Add(@"C:\");
            }
            else
            {
                foreach (var path in result.Split(';'))
                {
                    palettePaths.Add(path);
                }
            }

            return palettePaths;
        }

        internal async Task<AcadElementsFromToolPalettes> GetAcadElementsFromToolPalette(string filename)
        {
            try
            {
                var request = new LoadTaskRequest((int)AcadCommands.GetAcadElementsFromToolPalette, filename);

                var result = await LoadTaskAsync(request);

                if (result.GetType() == typeof(AcadElementsFromToolPalettes))
                {
                    var response = (AcadElementsFromToolPalettes)result;

                    if (response.DataBlocks != null && response.DataBlocks.Count > 0)
                    {
                        foreach (var block in response.DataBlocks)
                        {
                            block.CategoryPath = GetCategory(filename, true).CategoryPath;
                        }
                    }

                    if (response.DataAssemblies != null && response.DataAssemblies.Count > 0)
                    {
                        foreach (var ass in response.DataAssemblies)
                        {
                            ass.CategoryPath = GetCategory(filename, false).CategoryPath;
                        }
                    }
                }
                return (AcadElementsFromToolPalettes)result;
            }
            catch (Exception e)
            {
                TELBEZO.Client.Shared.Logger.Log("Error in GetAcadElementsFromToolPalette():  " + e);
                return new AcadElementsFromToolPalettes();
            }
        }

        internal async Task<C3DStyleInsertData> ProcessC3DStyleAsync(ProcessC3DStyleRequest request)
        {
            try
            {
                var loadRequest = new LoadTaskRequest((int)AcadCommands.ProcessC3DStyle, Serialization.Serialize(request));

                var result = await LoadTaskAsync(loadRequest);

                return ((C3DStyleInsertData)result);
            }
            catch (Exception e)
            {
                TELBEZO.Client.Shared.Logger.Log("Error in ProcessC3DStyleAsync():  " + e);

                return null;
            }
        }

        internal async Task<LoadC3DStyleResult> LoadC3DStyleAsync(LoadC3DStyleRequest request)
        {
            try
            {
                var loadRequest = new LoadTaskRequest((int)AcadCommands.LoadC3DStyle, Serialization.Serialize(request));

                var result = await LoadTaskAsync(loadRequest);

                return ((LoadC3DStyleResult)result);
            }
            catch (Exception e)
            {
                TELBEZO.Client.Shared.Logger.Log("Error in LoadC3DStyleAsync():  " + e);

                return null;
            }
        }
    }
}
#endif

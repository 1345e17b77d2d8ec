/*
 * Validates a zipped PKT subassembly package and reads its XML into a SubassemblyInsertData, and
 * can also rebuild and re-zip such packages. IsValidSubassembly extracts the package into a temp
 * folder named after it. ValidateAndReadSubassembly then checks the companion files listed by
 * presets.xml, loads the single *_subasm.xml and fills the name, preview image, parameters and
 * version, deleting the temp folder in its finally block. ExtractDataFromNode parses the parameter
 * block and, when asked, copies loose subassembly files into a temp folder via
 * CreatePKTAtTempAsync, a folder that ZipPKT can pack into an archive. Errors go to an optional
 * event logger or are thrown as a plain Exception that carries only the message.
 */
using TELBEZO.Hive.Cms.Shared;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.Shared.Utils;
using TELBEZO.Hive.Cms.UI.Shared.Acad.Models;
using TELBEZO.Hive.Cms.UI.Shared.Models;
using TELBEZO.Util.LoggingTools;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml;

namespace TELBEZO.Hive.Cms.UI.Shared.Acad
{
    public static class SubassemblyHelper
    {
        /// <summary>
        /// Checks if the pkt file is valid
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsValidSubassembly(string subAssemblyFilePath, out SubassemblyInsertData subassemblyInsertData, EventLoggingDSFunctions eventLogger = null)
        {
            // Set first so the out value is null on every false return.
            subassemblyInsertData = null;

            string unzipFolderPath = Path.Combine(Path.GetTempPath(), FileUtils.GetNameOnlyWithoutExtension(subAssemblyFilePath));

            // If extraction fails, nothing is validated or logged and the method simply returns
            // false.
            if (UnzipPKT(subAssemblyFilePath, unzipFolderPath))
            {
                // A null result means validation or reading failed and was logged; without a
                // logger that path throws instead of returning.
                subassemblyInsertData = ValidateAndReadSubassembly(subAssemblyFilePath, unzipFolderPath, eventLogger);

                if (subassemblyInsertData != null)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Validate the xml file and get SubassemblyParams
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static SubassemblyInsertData ValidateAndReadSubassembly(string pktFilePath, string unzipFolderPath, EventLoggingDSFunctions eventLogger)
        {
            SubassemblyInsertData subassemblyInsertData = null;
            // Everything that needs the extracted files, including the preview image and the
            // version file, runs inside this try, before the finally block deletes the folder.
            try
            {
                // Throws unless presets.xml loads and exactly one *_subasm.xml exists alongside
                // every companion file it lists, so allFiles[0] below is that single file.
                ValidateUnzipFiles(unzipFolderPath);
                string[] allFiles = Directory.GetFiles(unzipFolderPath, "*_subasm.xml", SearchOption.AllDirectories);

                XmlDocument doc = new XmlDocument();
                doc.Load(allFiles[0]);

                // If the root has no Sysdef_XML child, the next line throws a
                // NullReferenceException, which the catch turns into a logged error or a rethrown
                // message.
                XmlNode Sysdef_XML = doc.DocumentElement.SelectSingleNode("Sysdef_XML");

                // Exactly one child is required; it becomes the root node passed to
                // ReadAndfillSubassemblyData.
                if (Sysdef_XML.ChildNodes.Count != 1)
                {
                    // Without a logger, the throw lands in the catch below, which rethrows it as a
                    // new Exception with the same message.
                    if (eventLogger != null)
                        eventLogger.AddEvent(SeverityLevel.Warning, "Invalid subassembly PKT file.", pktFilePath);
                    else
                        throw new Exception("Invalid subassembly PKT file.");
                    return null;
                }

                // PKTFilePath and Version are set afterwards on the object this returns; with
                // createPKt left false, the reader itself never sets Version.
                subassemblyInsertData = ReadAndfillSubassemblyData(Sysdef_XML.ChildNodes[0], unzipFolderPath);
                subassemblyInsertData.PKTFilePath = pktFilePath;
                // The version file is <root>.xml at the top of the extracted folder, where root is
                // the subasm file's name as returned by FileUtils; GetVersion gives -1 if it is
                // absent or unrecognised.
                subassemblyInsertData.Version = GetVersion(System.IO.Path.Combine(unzipFolderPath, $"{FileUtils.GetNameOnlyWithoutExtension(allFiles[0])}.xml"));
            }
            catch (Exception ex)
            {
                // Only the message is passed on, either to the logger or to the new Exception.
                if (eventLogger != null)
                    eventLogger.AddEvent(SeverityLevel.Error, ex.Message, pktFilePath);
                else
                    throw new Exception(ex.Message);
                return null;
            }
            finally
            {
                //delete the unzipped folder
                try
                {
                    // Cleanup failures are swallowed so they never replace the method's result or
                    // exception.
                    if (Directory.Exists(unzipFolderPath))
                        Directory.Delete(unzipFolderPath, true);
                }
                catch { }
            }
            return subassemblyInsertData;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static SubassemblyInsertData ReadAndfillSubassemblyData(XmlNode rootNode, string unzipFolderPath)
        {
            SubassemblyInsertData subassemblyInsertData = new SubassemblyInsertData();
            // Children are matched by upper-cased name, so tag case does not matter, and unknown
            // tags are ignored.
            foreach (XmlNode childNode in rootNode.ChildNodes)
            {

                switch (childNode.Name.ToUpper())
                {
                    case "ASSEMBLY":
                        // The ID is the first attribute's value with every '.Assembly.' and '.xml'
                        // removed, e.g. 'A.Assembly.B.xml' becomes 'AB.xml' and then 'AB'.
                        subassemblyInsertData.ItemID = childNode.Attributes[0].Value;
                        subassemblyInsertData.ItemID = subassemblyInsertData.ItemID.Replace(".Assembly.", "");
                        subassemblyInsertData.ItemID = subassemblyInsertData.ItemID.Replace(".xml", "");
                        break;
                    case "GENERAL":
                        foreach (XmlNode generalChildNode in childNode.ChildNodes)
                        {
                            switch (generalChildNode.Name.ToUpper())
                            {
                                case "ASSEMBLYNAME":
                                    subassemblyInsertData.SubassemblyName = generalChildNode.InnerText;
                                    break;
                                case "PREVIEW_IMAGE":
                                    string previewImagePath = string.Empty;
                                    var childNodes = generalChildNode.ChildNodes;
                                    // Only the first child of PREVIEW_IMAGE is inspected, and only
                                    // its first REF attribute; the loop stops there whether or not
                                    // the path is accepted.
                                    if (childNodes.Count > 0)
                                    {
                                        foreach (XmlAttribute smallGenAttr in childNodes[0].Attributes)
                                        {
                                            if (smallGenAttr.Name.ToUpper().Equals("REF"))
                                            {
                                                // A REF that resolves outside the extracted folder,
                                                // such as '..\x.png', leaves the path empty, so no
                                                // image is loaded.
                                                string candidatePath = Path.Combine(unzipFolderPath, smallGenAttr.Value);
                                                if (IsPathInsideFolder(candidatePath, unzipFolderPath))
                                                    previewImagePath = Path.GetFullPath(candidatePath);
                                                break;
                                            }
                                        }
                                        // The image bytes are read now because the folder is
                                        // deleted once validation ends.
                                        if (!string.IsNullOrWhiteSpace(previewImagePath))
                                            subassemblyInsertData.PreviewImage = ImageUtils.ConvertToBytes(previewImagePath);
                                    }
                                    break;
                            }
                        }
                        break;
                    case "SYSDEF":
                        // Called with createPKt false, so only the version check and the parameter
                        // list apply here.
                        ExtractDataFromNode(childNode, ref subassemblyInsertData);
                        break;
                }
            }
            return subassemblyInsertData;
        }


        /// <summary>
        /// Resolves both paths to full form and compares them by case-insensitive prefix; the
        /// folder gets a trailing separator so that a sibling such as C:\tmp\pkt2 is not taken as
        /// lying inside C:\tmp\pkt.
        /// </summary>
        private static bool IsPathInsideFolder(string path, string folderPath)
        {
            string fullFolder = Path.GetFullPath(folderPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(fullFolder, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Reads the PKT2_subasmInfo child of the given node and leaves the data unchanged if there
        /// is none. The data is passed by ref because, when createPKt is true and the temp copy
        /// fails, the SUBASM_FILE step sets it to null and stops parsing. That step names the temp
        /// folder after SubassemblyName, so the caller must set the name first.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ExtractDataFromNode(XmlNode xmlNode, ref SubassemblyInsertData subassemblyInsertData, bool createPKt = false)
        {
            XmlNode subAssemblyData = xmlNode.SelectSingleNode("PKT2_subasmInfo");
            if (subAssemblyData != null)
            {
                if (subAssemblyData.ChildNodes.Count > 0)
                {
                    foreach (XmlNode childNode in subAssemblyData.ChildNodes)
                    {
                        switch (childNode.Name.ToUpper())
                        {
                            case "VERSION_NUMBER":
                                // Any version text other than 2.1 throws and ends parsing; inside
                                // ValidateAndReadSubassembly that exception is logged or rethrown.
                                if (!childNode.InnerText.ToUpper().Equals("2.1"))
                                {
                                    throw new Exception("Invalid subassembly PKT file.");
                                }
                                break;
                            case "SUBASM_FILE":
                                if (createPKt)
                                {
                                    // The first attribute is taken as the path of the loose subasm
                                    // file on disk.
                                    var subasmPath = childNode.Attributes[0].Value;
                                    string tempFolderPath;
                                    if (!CreatePKTAtTempAsync(subassemblyInsertData.SubassemblyName, subasmPath, out tempFolderPath))
                                    {
                                        subassemblyInsertData = null;
                                        return;
                                    }
                                    subassemblyInsertData.TempPKTFolderPath = tempFolderPath;
                                    // The version is read from the <name>.xml that was just copied
                                    // into the temp folder.
                                    subassemblyInsertData.Version = GetVersion(System.IO.Path.Combine(tempFolderPath, $"{FileUtils.GetNameOnlyWithoutExtension(subasmPath)}.xml"));
                                }
                                break;
                            case "SUBASM_PARAMETERS":
                                List<SubassemblyParams> subassemblyParams = new List<SubassemblyParams>();
                                // Each child element is one parameter: a text node gives its name,
                                // ValueText and the DATATYPE, DISPLAY_NAME and DESCRIPTION
                                // attributes, and a nested element gives its choice list.
                                foreach (XmlNode xmlParam in childNode.ChildNodes)
                                {
                                    SubassemblyParams subassemblyParam = new SubassemblyParams();
                                    foreach (XmlNode node in xmlParam)
                                    {
                                        if (node.NodeType == XmlNodeType.Text)
                                        {
                                            // The name is the element name, e.g. <Width
                                            // datatype="Double">2.5</Width> gives Name Width,
                                            // ValueText 2.5 and DataType Double.
                                            subassemblyParam.Name = xmlParam.Name;
                                            subassemblyParam.ValueText = node.Value.ToString();

                                            XmlAttributeCollection myXmlAttributeCollection = xmlParam.Attributes;
                                            if (myXmlAttributeCollection != null)
                                            {
                                                foreach (XmlAttribute myXmlAttribute in myXmlAttributeCollection)
                                                {
                                                    switch (myXmlAttribute.Name.ToUpper())
                                                    {
                                                        case "DATATYPE":
                                                            subassemblyParam.DataType = myXmlAttribute.Value;
                                                            break;
                                                        case "DISPLAY_NAME":
                                                            subassemblyParam.DisplayName = myXmlAttribute.Value;
                                                            break;
                                                        case "DESCRIPTION":
                                                            subassemblyParam.Description = myXmlAttribute.Value;
                                                            break;
                                                    }
                                                }
                                            }

                                        }
                                        else if (node.NodeType == XmlNodeType.Element)
                                        {
                                            List<LookupItem> valueChoices = new List<LookupItem>();
                                            // Each grandchild becomes one choice, whose display
                                            // text is its element name and whose value is its
                                            // inner text.
                                            foreach (XmlNode valueChoice in node.ChildNodes)
                                            {
                                                LookupItem lookupItem = new LookupItem();
                                                lookupItem.DisplayValue = valueChoice.Name;
                                                lookupItem.Value = valueChoice.InnerText;

                                                valueChoices.Add(lookupItem);
                                            }

                                            if (valueChoices.Count > 0)
                                            {
                                                subassemblyParam.ValueChoices = valueChoices;
                                            }
                                        }
                                    }
                                    // A parameter with no text node has no Name and is dropped,
                                    // even if it had choices.
                                    if (!string.IsNullOrWhiteSpace(subassemblyParam.Name))
                                    {
                                        if (subassemblyParam.ValueChoices != null)
                                        {
                                            // The selected choice is the first one whose Value
                                            // equals ValueText exactly; if none matches, Value
                                            // stays null.
                                            subassemblyParam.Value = subassemblyParam.ValueChoices.Where(s => s.Value.Equals(subassemblyParam.ValueText)).FirstOrDefault();
                                        }
                                        subassemblyParams.Add(subassemblyParam);
                                    }
                                }
                                // This replaces any earlier Params list on the data.
                                subassemblyInsertData.Params = subassemblyParams;
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the version of the acad
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int GetVersion(string fileName)
        {
            // Any load or parse failure, including source text with no '.', is caught and gives
            // -1.
            try
            {
                XmlDocument doc = new XmlDocument();

                doc.Load(fileName);
                // The document element's first child is treated as the sysdef node, and its first
                // PKT2_source child, matched in any case, supplies the text.
                XmlNode sysdef = doc.DocumentElement.ChildNodes[0];
                var smallGen = string.Empty;
                foreach (XmlNode childNode in sysdef.ChildNodes)
                {
                    if (childNode.Name.Equals("PKT2_source", StringComparison.InvariantCultureIgnoreCase))
                    {
                        smallGen = childNode.InnerText;
                        break;
                    }
                }

                // Takes the second dot-separated field, e.g. 'a.2022.b' gives '2022'; with no
                // PKT2_source the text is empty, the index [1] throws, and the catch returns -1.
                var version = smallGen.Split('.')[1]; // 20180390.2021.EBST.EMAG

                if (!string.IsNullOrWhiteSpace(version))
                {
                    // Only 2019 through 2024 are mapped, and any other field falls through to -1.
                    switch (version)
                    {
                        case "2019":
                            return 2019;
                        case "2020":
                            return 2020;
                        case "2021":
                            return 2021;
                        case "2022":
                            return 2022;
                        case "2023":
                            return 2023;
                        case "2024":
                            return 2024;
                    }
                }
            }
            catch
            {
                return -1;
            }
            return -1;
        }

        /// <summary>
        /// Creates the PKT with subaseembly name as pkt file name at temp
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool CreatePKTAtTempAsync(string pktTempFilePath, string subasemblyFilePath, out string tempFolderPath)
        {
            tempFolderPath = string.Empty;
            try
            {
                // The given subasm file and three siblings with its root name, <root>_assy.xml,
                // <root>.xml and <root>_Thumbnail.png, must all exist, or nothing is copied and
                // false is returned.
                if (File.Exists(subasemblyFilePath))
                {
                    string directoyPath = Path.GetDirectoryName(subasemblyFilePath);
                    string subasmPath = FileUtils.GetNameOnlyWithoutExtension(subasemblyFilePath);
                    string assyFileName = Path.Combine(directoyPath, $"{subasmPath}_assy.xml");
                    string xmlFileName = Path.Combine(directoyPath, $"{subasmPath}.xml");
                    string thumbnailFileName = Path.Combine(directoyPath, $"{subasmPath}_Thumbnail.png");
                    if (!File.Exists(assyFileName) || !File.Exists(xmlFileName) || !File.Exists(thumbnailFileName))
                    {
                        return false;
                    }
                    string tempPath = Path.GetTempPath();
                    // The temp folder is named by the first argument, which ExtractDataFromNode
                    // passes as the subassembly name.
                    tempFolderPath = Path.Combine(tempPath, pktTempFilePath);

                    try
                    {
                        // Removes any earlier folder so old files are not packed with the new
                        // ones; a failure here, such as the folder not existing, is ignored.
                        Directory.Delete(tempFolderPath, true);
                    }
                    catch { }

                    Directory.CreateDirectory(tempFolderPath);
                    // The subasm file is copied as <root>_subasm.xml, the pattern
                    // ValidateUnzipFiles searches for, and existing files are overwritten.
                    File.Copy(subasemblyFilePath, Path.Combine(tempFolderPath, $"{subasmPath}_subasm.xml"), true);
                    File.Copy(assyFileName, Path.Combine(tempFolderPath, $"{subasmPath}_assy.xml"), true);
                    File.Copy(xmlFileName, Path.Combine(tempFolderPath, $"{subasmPath}.xml"), true);
                    File.Copy(thumbnailFileName, Path.Combine(tempFolderPath, $"{subasmPath}_Thumbnail.png"), true);
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                // Any copy or IO failure returns false; by then tempFolderPath may already hold
                // the computed folder path.
                return false;
            }
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool UnzipPKT(string pktFilePath, string unzipFolderPath)
        {
            try
            {
                // The target is cleared first because ZipFile.ExtractToDirectory throws when an
                // extracted file already exists.
                if (Directory.Exists(unzipFolderPath))
                {
                    Directory.Delete(unzipFolderPath, true);
                }

                ZipFile.ExtractToDirectory(pktFilePath, unzipFolderPath);
            }
            catch
            {
                // Any failure, such as a missing file or one that is not a zip, is reported only
                // as false.
                return false;        
            }
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ValidateUnzipFiles(string unzipFolderPath)
        {
            List<string> xmlExtensions = new List<string>();
            XmlDocument xDoc = new XmlDocument();

            // presets.xml must sit at the top of the extracted folder, and loading throws if it is
            // absent.
            xDoc.Load(System.IO.Path.Combine(unzipFolderPath, "presets.xml"));
            foreach (XmlNode item in xDoc.DocumentElement.ChildNodes)
            {
                var attributes = item.Attributes;
                // Each preset child's tagid attribute, when present and not blank, names a
                // companion file suffix that must exist.
                var tagId = attributes.Cast<XmlAttribute>().FirstOrDefault(s => s.Name == "tagid");
                if (tagId != null && !string.IsNullOrWhiteSpace(tagId.Value))
                    xmlExtensions.Add(tagId.Value);
            }

            string[] subassmXmlPath = Directory.GetFiles(unzipFolderPath, "*_subasm.xml", SearchOption.AllDirectories);
            // Zero subasm files and several of them anywhere in the tree both fail with the same
            // generic message.
            if (subassmXmlPath.Count() == 0 || subassmXmlPath.Count() > 1)
            {
                throw new Exception("Unknown error occurred. Please contact Administrator.");
            }

            // The prefix for the companion names comes from FileUtils for the single subasm file.
            var name = FileUtils.GetNameOnlyWithoutExtension(subassmXmlPath[0]);
            List<string> missingFiles = new List<string>();
            foreach (var tagId in xmlExtensions)
            {
                //step 2: For each tagId in xmlExtensions, ensure there is a file with the name <sub-asm-root>_<tagId>
                if (Directory.GetFiles(unzipFolderPath, $"{name}_{tagId}", SearchOption.AllDirectories).Count() == 0)
                {
                    missingFiles.Add($"_{tagId}");
                }
            }

            if (missingFiles.Count > 0)
            {
                // All missing suffixes are reported together in one exception rather than stopping
                // at the first.
                throw new Exception("PKT file validation failed.\nAtleast one of the following files are missing:\n" + string.Join("\n", missingFiles) + "\nPlease rebuild your PKT file.");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<SubassemblyParams> AcadAssignSubassemblyParams(List<ContentFileComponentProperty> contentFileComponentProperties, List<SubassemblyParams> subassemblyParams)
        {
            List<SubassemblyParams> updatedSubassemblyParams = new List<SubassemblyParams>();
            // Matched parameters are changed in place, and a later property with the same name
            // overwrites an earlier one's value.
            foreach (var property in contentFileComponentProperties)
            {
                // Properties are matched to parameters by display name, with a case-sensitive
                // comparison. A parameter with no DisplayName is never matched.
                var param = subassemblyParams.Where(s => s.DisplayName != null && s.DisplayName.Equals(property.Name)).FirstOrDefault();
                if (param != null)
                {
                    param.ValueText = property.Value;
                    updatedSubassemblyParams.Add(param);
                }
            }
            // The returned list is the one passed in, now holding the new ValueText values.
            return subassemblyParams;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ZipPKT(string PKTFolder, string pktFilePath)
        {
            // An existing archive is deleted first because ZipArchiveMode.Create cannot open a
            // file that already exists.
            if (File.Exists(pktFilePath))
            {
                File.Delete(pktFilePath);
            }
            // Only files directly inside PKTFolder are packed, each as a top-level entry under its
            // own file name, and subfolders are skipped.
            string[] filenames = System.IO.Directory.GetFiles(PKTFolder);

            using (ZipArchive newFile = ZipFile.Open(pktFilePath, ZipArchiveMode.Create))
            {
                foreach (string filename in filenames)
                {
                    newFile.CreateEntryFromFile(filename, Path.GetFileName(filename));
                }
            }
        }
    }
}

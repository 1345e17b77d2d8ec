using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using TELBEZO.Hive.Cms.Shared.Acad.Models;
using TELBEZO.Hive.Cms.Shared.Contracts;
using TELBEZO.Hive.Cms.SharedProps.Acad;
using TELBEZO.Hive.Cms.UI.Shared.Messages;

namespace TELBEZO.Hive.Cms.Shared.Acad.Methods.Cms
{
    /// <summary>
    /// Where the AutoCAD content processor keeps the insert settings of blocks (one JSON file a block, named after it,
    /// in the user's HIVE CMS folder), the layers those settings hold, the notes it shows, and its colour and
    /// lineweight conversions.
    /// </summary>
    public static class CmsAcadHelpers
    {
        /// <summary>
        /// The folder of the saved insert settings.
        /// </summary>
        internal static string SettingsFolder { get; set; } = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TELBEZO", "HIVE CMS", "AcadInsertSettings");

        /// <summary>
        /// The file of a block's saved insert settings: its Name (else its BlockName), with the characters a file name
        /// cannot hold replaced by "_"; null when it has neither.
        /// </summary>
        internal static string SettingsFile(BlockInsertData data)
        {
            var name = string.IsNullOrWhiteSpace(data?.Name) ? data?.BlockName : data.Name;
            if (string.IsNullOrWhiteSpace(name))
                return null;
            var fileName = new string(name.Trim().Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '_' : c).ToArray());
            return Path.Combine(SettingsFolder, fileName + ".json");
        }

        /// <summary>
        /// Saves the block's insert settings, replacing those saved before under its name. False, logged, when the
        /// settings have no name or the file cannot be written.
        /// </summary>
        public static async Task<bool> SaveAcadSettingsAsync(BlockInsertData data)
        {
            var file = SettingsFile(data);
            if (file == null)
            {
                TELBEZO.Hive.Cms.Log.Warn("SaveAcadSettingsAsync: the insert settings have no name");
                return false;
            }

            try
            {
                Directory.CreateDirectory(SettingsFolder);
                using (var writer = new StreamWriter(file, false))
                {
                    await writer.WriteAsync(JsonConvert.SerializeObject(data, Formatting.Indented));
                }
                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                TELBEZO.Hive.Cms.Log.Error(e, "SaveAcadSettingsAsync: " + file);
                return false;
            }
        }

        /// <summary>
        /// The layers (with their ByLayer values and locks) that the saved insert settings hold, one a name (the latest
        /// saved first); a failure when none are saved or none can be read.
        /// </summary>
        public static Result<List<CmsAcadLayerProps>> GetCmsLayerProps()
        {
            if (!Directory.Exists(SettingsFolder))
                return Result.Failure<List<CmsAcadLayerProps>>("No insert settings are saved.");

            var layers = new List<CmsAcadLayerProps>();
            foreach (var file in new DirectoryInfo(SettingsFolder).GetFiles("*.json").OrderByDescending(f => f.LastWriteTimeUtc))
            {
                try
                {
                    var layer = JsonConvert.DeserializeObject<BlockInsertData>(File.ReadAllText(file.FullName))?.LayerProps;
                    if (!string.IsNullOrWhiteSpace(layer?.Name) && !layers.Any(l => l.Name.RelaxedEquals(layer.Name)))
                        layers.Add(layer);
                }
                catch (Exception e) when (e is IOException || e is JsonException)
                {
                    TELBEZO.Hive.Cms.Log.Error(e, "GetCmsLayerProps: " + file.FullName);
                }
            }

            return layers.Count > 0
                ? Result.Success(layers)
                : Result.Failure<List<CmsAcadLayerProps>>("The saved insert settings hold no layers.");
        }

        /// <summary>
        /// Shows the note in the program's notifications (a notice without buttons, which closes by itself).
        /// </summary>
        public static void ShowAutoCloseMessageBox(string title, string message)
        {
            MessageDistributor.Publish(new NotificationMessage("Content Processor", "Acad Settings", title, message,
                System.Windows.Forms.DialogResult.None));
        }

        /// <summary>
        /// A layer read from a drawing (its ColorName, LinetypeName and LineWeightName, e.g. "LineWeight025") with those
        /// as its ByLayer values; a lineweight without hundredths of a millimetre in its name (ByLayer, Default...) gets
        /// the fallback.
        /// </summary>
        public static CmsAcadLayerProps WithByLayerValues(this CmsAcadLayerProps layer)
        {
            layer.ByLayerColor = layer.ByLayerColor ?? layer.ColorName;
            layer.ByLayerLinetype = layer.ByLayerLinetype ?? layer.LinetypeName;
            var name = layer.LineWeightName ?? string.Empty;
            layer.ByLayerLineWeight = name.StartsWith("LineWeight", StringComparison.OrdinalIgnoreCase)
                ? name.Substring("LineWeight".Length).ToSafeInt()
                : DefaultAcadFallbacks.ByLayerLineWeight;
            return layer;
        }

        /// <summary>
        /// The AutoCAD colour index (ACI) of the content processor's colour list nearest to the colour (an ARGB value;
        /// alpha is ignored).
        /// </summary>
        public static int GetColorIndex(this int argb)
        {
            int r = (argb >> 16) & 0xFF, g = (argb >> 8) & 0xFF, b = argb & 0xFF;
            var nearest = new AcadColorListHelper().Colors
                .OrderBy(p => (p.Color.R - r) * (p.Color.R - r) + (p.Color.G - g) * (p.Color.G - g) + (p.Color.B - b) * (p.Color.B - b))
                .First();
            return nearest.AcadColor.Name.ToSafeInt();
        }
    }
}

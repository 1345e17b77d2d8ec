/*
 * Carries a palette load: its name, path, catalog data and a reload flag.
 */
using TELBEZO.Hive.Cms.Shared.Acad.Models;

namespace TELBEZO.Hive.Cms.UI.Shared.Acad.Requests
{
    public class LoadAcadPaletteRequest
    {
        public string PaletteName { get; set; }

        public string PalettePath { get; set; }

        public bool ReloadBlock { get; set; }        

        public AcadPaletteCatalog PaletteInstructions { get; set; }       

        public LoadAcadPaletteRequest()
        {

        }
        /// <summary>
        /// Sets the name, path and catalog only; ReloadBlock stays false unless it is set through
        /// its property.
        /// </summary>
        public LoadAcadPaletteRequest(string name, string path, AcadPaletteCatalog data)
        {
            PaletteName = name;
            PalettePath = path;            
            PaletteInstructions = data;
        }
    }
}

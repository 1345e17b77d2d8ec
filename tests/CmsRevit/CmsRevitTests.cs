using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Program.Tests.CmsRevit
{
    /// <summary>
    /// The jobs of the HIVE CMS add-in, each through its route of the add-in's local API.
    /// </summary>
    [Collection("CmsRevit")]
    public class CmsRevitTests
    {
        private readonly CmsAddIn _cms;

        public CmsRevitTests(CmsAddIn cms)
        {
            _cms = cms;
            _cms.CloseAll();
        }

        /// <summary>
        /// A project: a drafting view with a line placed on a sheet, a schedule, text, dimension and filled region types,
        /// a fill pattern, a line style and a material.
        /// </summary>
        private string Project(string name, string attributes = "") => _cms.File(name,
            "<RevitDocument" + attributes + ">" +
            "<Element id=\"5\" class=\"ViewDrafting\" name=\"Detail A\" category=\"OST_Views\"><Parameter name=\"Scale\" storage=\"Integer\">10</Parameter></Element>" +
            "<Element id=\"6\" class=\"DetailLine\" name=\"Detail Line\" category=\"OST_Lines\" view=\"5\"><Parameter name=\"Start\" storage=\"String\">0,0,0</Parameter><Parameter name=\"End\" storage=\"String\">2,0,0</Parameter></Element>" +
            "<Element id=\"7\" class=\"ViewSheet\" name=\"Plans\" category=\"OST_Sheets\"><Parameter name=\"SheetNumber\" storage=\"String\">A101</Parameter></Element>" +
            "<Element id=\"8\" class=\"Viewport\" name=\"Viewport\" category=\"OST_Viewports\" view=\"7\"><Ref name=\"ViewId\" id=\"5\" /><Parameter name=\"BoxCenter\" storage=\"String\">1,1,0</Parameter></Element>" +
            "<Element id=\"11\" class=\"TextNoteType\" name=\"3mm Arial\"><Parameter name=\"TEXT_SIZE\" storage=\"Double\">0.00984</Parameter></Element>" +
            "<Element id=\"12\" class=\"DimensionType\" name=\"Radius 3mm\"><Parameter name=\"FamilyName\" storage=\"String\">Radial Dimension Style</Parameter></Element>" +
            "<Element id=\"13\" class=\"FillPatternElement\" name=\"Diagonal\" />" +
            "<Element id=\"14\" class=\"GraphicsStyle\" name=\"Thin Lines\" category=\"OST_Lines\" />" +
            "<Element id=\"30\" class=\"Material\" name=\"Concrete\" category=\"OST_Materials\" />" +
            "</RevitDocument>");

        [Fact]
        public void Host_info_and_readiness()
        {
            var info = _cms.Get("api/design-application");
            Assert.Equal(Process.GetCurrentProcess().Id, (int)info["ProcessId"]);
            Assert.Equal(2026, (int)info["Version"]);
            Assert.False((bool)_cms.Get("api/design-application/available"));
            _cms.Run("open " + Project("Ready.rvt"));
            Assert.True((bool)_cms.Get("api/design-application/available"));
        }
    }
}

using System.Diagnostics;
using System.IO;
using Xunit;

namespace Program.Tests.CmsAcad
{
    /// <summary>
    /// The jobs of the HIVE CMS AutoCAD add-in: its commands, and its routes over the add-in's local API.
    /// </summary>
    public class CmsAcadTests
    {
        [Fact]
        public void The_host_is_described_and_drawings_are_made_and_closed()
        {
            using (var acad = new AcadProcess())
            {
                var info = acad.Get("api/design-application");
                Assert.Equal(100, (int)info["Type"]);
                Assert.False((bool)acad.Get("api/design-application/available"));
                Assert.True((bool)acad.Get("api/design-application/new"));
                Assert.True((bool)acad.Get("api/design-application/available"));
                string drawing = Path.Combine(acad.Folder, "Plan.dwg");
                acad.Type("saveas " + drawing);
                acad.WaitForOutput("saved " + drawing);
                Assert.Equal(2018, (int)acad.Get("api/design-application/ver"));
                acad.Type("HiveVer");
                acad.WaitForOutput("TELBEZO.Hive.Cms.Acad ");
                Assert.True((bool)acad.Get("api/design-application/close"));
                Assert.False((bool)acad.Get("api/design-application/available"));
            }
        }
    }
}

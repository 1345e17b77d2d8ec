using System;
using System.IO;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;

namespace TELBEZO.Hive.Cms.Revit
{
    /// <summary>
    /// Makes container projects: new empty projects, in the units of the document the add-in works on, with the
    /// drafting views that element previews are drawn in, and a text note to restyle. The add-in copies an element into one to send it on its
    /// own; GetContainerDocument saves the container to a temporary .rvt file first.
    /// </summary>
    internal class RevitContainerProjectFactory
    {
        private static readonly string[] TempViewNames = { "TelbezoElementTempView", "TelbezoFilledRegionTempView", "TelbezoFillPatternTempView" };
        private readonly Document _source;
        private readonly Application _application;

        public RevitContainerProjectFactory(Document source, Application application)
        {
            _source = source ?? throw new ArgumentNullException(nameof(source));
            _application = application ?? throw new ArgumentNullException(nameof(application));
        }

        public Document CreateRevitProject()
        {
            var container = _application.NewProjectDocument(_source.DisplayUnitSystem);
            var draftingType = new FilteredElementCollector(container).OfClass(typeof(ViewFamilyType)).Cast<ViewFamilyType>().First(t => t.ViewFamily == ViewFamily.Drafting);
            using (var transaction = new Transaction(container, "Container views"))
            {
                transaction.Start();
                foreach (var name in TempViewNames)
                {
                    ViewDrafting.Create(container, draftingType.Id).Name = name;
                }
                // The text type preview restyles a placed note in the element view.
                var elementView = new FilteredElementCollector(container).OfClass(typeof(ViewDrafting)).First(v => v.Name == TempViewNames[0]);
                TextNote.Create(container, elementView.Id, XYZ.Zero, "AaBbCc", new FilteredElementCollector(container).OfClass(typeof(TextNoteType)).First().Id);
                transaction.Commit();
            }
            return container;
        }

        public Document GetContainerDocument()
        {
            var container = CreateRevitProject();
            container.SaveAs(Path.Combine(Path.GetTempPath(), "HiveCmsContainer_" + Guid.NewGuid().ToString("N") + ".rvt"));
            return container;
        }
    }
}

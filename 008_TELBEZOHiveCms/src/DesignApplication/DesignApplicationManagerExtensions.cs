using System;
using System.Collections.Generic;
using System.Linq;
using TELBEZO.Hive.Cms.Models;

namespace TELBEZO.Hive.Cms.DesignApplication
{
    /// <summary>
    /// What the drawing-element selector asks of the running design applications.
    /// </summary>
    public static class DesignApplicationManagerExtensions
    {
        /// <summary>
        /// Completes the drawing elements listed for upload from the drawings that contain them (each item's
        /// ContentContainerUrl), as the current AutoCAD reads them (api/acad/documents/elements): an item without a
        /// description or preview takes those of the assembly, else the block, of its name (case-insensitive). Runs
        /// synchronously (the selector calls it on a worker thread); with no AutoCAD current the items stay as they
        /// are.
        /// </summary>
        public static void UpdateContainerAttrib(this IDesignApplicationManager manager, IEnumerable<AcadContainerDrawingItem> items)
        {
            if (!(manager.GetCurrentDesignApplication() is AcadDesignApplication acad))
                return;

            foreach (var drawing in items.Where(i => i.Data != null && !string.IsNullOrEmpty(i.ContentContainerUrl)).ToList()
                .GroupBy(i => i.ContentContainerUrl, StringComparer.OrdinalIgnoreCase))
            {
                var elements = acad.GetDrawingElementsAsync(drawing.Key).GetAwaiter().GetResult();
                foreach (var item in drawing)
                {
                    var assembly = elements?.Assemblies?.FirstOrDefault(a => string.Equals(a?.Name, item.Name, StringComparison.OrdinalIgnoreCase));
                    var block = elements?.Blocks?.FirstOrDefault(b => string.Equals(b?.Name, item.Name, StringComparison.OrdinalIgnoreCase));
                    if (assembly != null)
                    {
                        item.Data.Description = item.Data.Description ?? assembly.Description;
                        item.Data.ImageBytes = item.Data.ImageBytes ?? assembly.PreviewImage;
                    }
                    else if (block != null)
                    {
                        item.Data.ImageBytes = item.Data.ImageBytes ?? block.PreviewImage;
                    }
                }
            }
        }
    }
}

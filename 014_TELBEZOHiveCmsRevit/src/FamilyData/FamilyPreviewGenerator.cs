using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using TELBEZO.Revit.FamilyPreviewGeneratorData;
using TELBEZO.Revit.FamilyUtils;

namespace TELBEZO.Revit.FamilyPreviewGenerator
{
    /// <summary>
    /// Makes the preview image of a family by exporting a view of the family document as an image.
    /// </summary>
    public class FamilyPreviewGenerator
    {
        private readonly string callerName;

        /// <summary>
        /// A generator; callerName names the calling code in error messages (exporting needs nothing of the UI
        /// application).
        /// </summary>
        public FamilyPreviewGenerator(string callerName, UIApplication uiApplication)
        {
            this.callerName = callerName;
        }

        /// <summary>
        /// The preview of the family, imageSize pixels wide and high, exported from its first 3D view (else its
        /// active view); with saveImageFile the image is also saved beside the family file as a .png. Throws when
        /// the settings disable the view for the family's category and host type, or the family has no view.
        /// </summary>
        public Bitmap ProcessFamilyPreviewWithImage(Document doc, FamilyPreviewGeneratorDS settings, string familyFilePath, bool saveImageFile, int imageSize)
        {
            if (doc == null)
            {
                throw new ArgumentNullException(nameof(doc));
            }

            if (string.IsNullOrWhiteSpace(familyFilePath))
            {
                throw new ArgumentNullException(nameof(familyFilePath));
            }

            if (imageSize <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(imageSize), imageSize, "The image size must be positive.");
            }

            if (settings != null && this.IsViewDisabled(doc, settings))
            {
                throw new InvalidOperationException(this.callerName + ": the preview settings disable the view of " + familyFilePath + ".");
            }

            View view = GetPreviewView(doc);
            if (view == null)
            {
                throw new InvalidOperationException(this.callerName + ": no view to make a preview of " + familyFilePath + ".");
            }

            Bitmap image = ExportViewImage(doc, view, Path.GetFileNameWithoutExtension(familyFilePath), imageSize);
            if (saveImageFile)
            {
                image.Save(Path.ChangeExtension(familyFilePath, ".png"), ImageFormat.Png);
            }

            return image;
        }

        /// <summary>
        /// True when the appearance settings of the family's category and host type disable its view.
        /// </summary>
        private bool IsViewDisabled(Document doc, FamilyPreviewGeneratorDS settings)
        {
            Category category = doc.OwnerFamily?.FamilyCategory;
            if (category == null)
            {
                return false;
            }

            int categoryId = category.Id.IntegerValue;
            int hostId = (int)new FamilyFunctions(this.callerName, doc).GetHostType(doc);
            var categoryRow = settings.Category.FirstOrDefault(c => !c.IsNull("ParentCategoryID") && !c.IsNull("HostingID") && c.ParentCategoryID == categoryId && c.HostingID == hostId);
            if (categoryRow == null || categoryRow.SettingsID == Guid.Empty)
            {
                return false;
            }

            var appearanceRow = settings.AppearanceSettings.FirstOrDefault(a => !a.IsNull("ID") && a.ID == categoryRow.SettingsID);
            return appearanceRow != null && appearanceRow.DisableView;
        }

        /// <summary>
        /// The family's first 3D view that is not a template, else its active view.
        /// </summary>
        private static View GetPreviewView(Document doc)
        {
            var threeDView = new FilteredElementCollector(doc)
                .OfClass(typeof(View))
                .Cast<View>()
                .FirstOrDefault(v => !v.IsTemplate && v.ViewType == ViewType.ThreeD);
            return threeDView ?? doc.ActiveView;
        }

        /// <summary>
        /// Exports the view as a PNG to a folder of its own in the temp folder and reads it back; the folder is
        /// deleted afterwards.
        /// </summary>
        private static Bitmap ExportViewImage(Document doc, View view, string imageName, int imageSize)
        {
            string folder = Path.Combine(Path.GetTempPath(), "FamilyPreview-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                var options = new ImageExportOptions
                {
                    ExportRange = ExportRange.SetOfViews,
                    HLRandWFViewsFileType = ImageFileType.PNG,
                    ShadowViewsFileType = ImageFileType.PNG,
                    PixelSize = imageSize,
                    FitDirection = FitDirectionType.Horizontal,
                    ZoomType = ZoomFitType.FitToPage,
                    ImageResolution = ImageResolution.DPI_150,
                    FilePath = Path.Combine(folder, imageName)
                };
                options.SetViewsAndSheets(new[] { view.Id });
                doc.ExportImage(options);

                string imageFile = Directory.GetFiles(folder).FirstOrDefault();
                if (imageFile == null)
                {
                    throw new InvalidOperationException("The view " + view.Name + " was not exported.");
                }

                using (var exported = Image.FromFile(imageFile))
                {
                    return new Bitmap(exported);
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}

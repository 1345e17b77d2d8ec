// Base-class members that the AutoCAD element view models (issue 17, slice AcadElements) call.
namespace TELBEZO.Hive.Cms.ViewModels
{
    public abstract partial class ViewModelBase
    {
        /// <summary>
        /// Lets the user pick one image file (PNG, JPEG, BMP, GIF); its full name, or null when the user cancels.
        /// </summary>
        protected virtual string ImportImage()
        {
            return DialogPresenter.SelectFile(null, "Select an image", "Image files (*.png;*.jpg;*.jpeg;*.bmp;*.gif)|*.png;*.jpg;*.jpeg;*.bmp;*.gif");
        }
    }
}

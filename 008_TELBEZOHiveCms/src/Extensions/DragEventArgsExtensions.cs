/*
 * Handles WPF file drag-and-drop for a PackageDeployViewModel. On drag-enter it switches the view
 * to the drop prompt. On drop it empties the model's supported and unsupported file lists, sorts
 * each dropped path into one of them, and then sets the view and the dirty flag. Both handlers act
 * only on FileDrop data, so any other dragged data leaves the current view as it was.
 */
namespace TELBEZO.Hive.Cms.Extensions
{
    using TELBEZO.Hive.Cms.Models;
    using TELBEZO.Hive.Cms.Shared.Models;
    using TELBEZO.Hive.Cms.ViewModels;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Windows;

    internal static class DragEventArgsExtensions
    {
        internal static IReadOnlyCollection<string> GetFilePaths(this DragEventArgs e)
        {
            // Callers in this class call this only after GetDataPresent has confirmed FileDrop
            // data, so the cast gets the dropped paths.
            return (string[])e.Data.GetData(DataFormats.FileDrop);
        }

        internal static void AddContentOnDrop(this DragEventArgs e, PackageDeployViewModel viewModel)
        {
            // Emptying both lists first makes each drop replace the previous one instead of adding
            // to it.
            viewModel.ClearUnsupportedFiles();
            viewModel.ClearSupportedFiles();
            // Starting from the current view means a drop without file data keeps the view
            // unchanged.
            ActiveView newView = viewModel.CurrentView;
            bool isDirty = false;
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                // The dirty flag is set as soon as file data is present, even if no file is
                // supported or an exception stops the loop.
                isDirty = true;
                try
                {
                    var files = e.GetFilePaths();
                    foreach (var file in files)
                    {
                        if (file.HasFileExtension())
                        {
                            // Each file overwrites newView, so the last file decides the view:
                            // [supported, unsupported] ends on Unsupported, and [unsupported,
                            // supported] ends on Package.
                            newView = ActiveView.Package;

                            var fileName = Path.GetFileNameWithoutExtension(file);
                            // Size uses integer division, so 1500 bytes gives 1 KB and 1023 bytes
                            // gives 0.
                            viewModel.AddSupportedFile(new FileItem(
                                fileName,
                                ContentType.Package,
                                file,
                                Path.GetExtension(file),
                                new FileInfo(file).Length / 1024));
                        }
                        else
                        {
                            newView = e.Data.GetDataPresent(DataFormats.FileDrop) ?
                                ActiveView.Unsupported :
                                ActiveView.NoContent;
                            viewModel.AddUnsupportedFile(file);
                        }
                    }
                }
                catch (Exception exp)
                {
                    // An exception, such as FileInfo failing on a path, ends the loop; files added
                    // before it stay, and the view and dirty flag below are still applied.
                    Debug.WriteLine("disallowed" + exp.Message);
                }
            }
            viewModel.CurrentView = newView;
            viewModel.IsDirty = isDirty;
        }

        internal static void AddContentOnDragEnter(this DragEventArgs e, PackageDeployViewModel viewModel)
        {
            ActiveView newView = viewModel.CurrentView;
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                newView = ActiveView.DropNow;
            }
            viewModel.CurrentView = newView;
        }
    }
}

/*
 * Loads a palette archive for the active AutoCAD document. It resolves the archive (an existing
 * file path, or a search by palette name when no path is given), copies it to the catalog path,
 * and extracts its entries into that folder. It then deletes the copy and tries to add the folder
 * to the profile's RoamingDataFolders. Failures are reported through the editor rather than
 * thrown, and a pline command is always queued at the end.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

using TELBEZO.Hive.Cms.Acad.Extensions;
using TELBEZO.Hive.Cms.UI.Shared.Acad.Models;
using TELBEZO.Hive.Cms.UI.Shared.Acad.Requests;
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace TELBEZO.Hive.Cms.Acad
{
  public class AcadPaletteArchiveLoader
  {
    public ActiveAcadDocumentData LoadPaletteArchive(LoadAcadPaletteRequest request)
    {
      // Captured before any work and returned unchanged whether loading succeeds or fails; only
      // the unresolved-path branch returns null.
      var context = AcadApplicationExtensions.GetActiveDocumentData();
      var document = Application.DocumentManager.MdiActiveDocument;
      var database = document.Database;
      var editor = document.Editor;
      string paletteArchiveDownloadPath = string.Empty;

      try
      {
        // 1. Locate and verify palette archive location

        // if the archive exists in the specified local path
        if (File.Exists(request.PalettePath))
        {
          paletteArchiveDownloadPath = request.PalettePath;
        }
        // else use the Autocad FindFile method to locate the archive
        else if (string.IsNullOrWhiteSpace(request.PalettePath))
        {

          paletteArchiveDownloadPath = HostApplicationServices.Current.FindFile(
            request.PaletteName,
            database,
            FindFileHint.Default);
        }
        // error out - couldn't find the archive to load
        else
        {
          editor.WriteMessage($"\nCould not locate palette archive at path specified for palette {request.PaletteName}.\nPlease check the archive path and try again.");
          // The finally block still queues the pline command on this early return.
          return null;
        }

        // 2. Unpack the archive contents to the specified path

        var catalogBasePath = Path.GetDirectoryName(request.PaletteInstructions.CatalogPath); // cannot use path.changeextension as project guid separated by periods
        if (!Directory.Exists(catalogBasePath))
        {
          Directory.CreateDirectory(catalogBasePath);
        }
        // Overwrite is enabled, so a copy left at the catalog path is replaced.
        File.Copy(paletteArchiveDownloadPath, request.PaletteInstructions.CatalogPath, true);

        // 3. Load the palette archive contents

        var extractBasePath = Path.GetFullPath(catalogBasePath).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
        using (var archive = ZipFile.OpenRead(request.PaletteInstructions.CatalogPath))
        {
          foreach (var entry in archive.Entries)
          {
            var entryPath = Path.GetFullPath(Path.Combine(extractBasePath, entry.FullName));
            // An entry such as ..\x.dll resolves above the base folder and aborts the load;
            // entries extracted before it stay on disk.
            if (!entryPath.StartsWith(extractBasePath, StringComparison.OrdinalIgnoreCase))
            {
              throw new IOException($"Archive entry {entry.FullName} is outside the target directory.");
            }
            // An empty Name means the entry is a directory, so it is created rather than
            // extracted.
            if (string.IsNullOrEmpty(entry.Name))
            {
              Directory.CreateDirectory(entryPath);
              continue;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(entryPath));
            entry.ExtractToFile(entryPath, true);
          }
        }
        editor.WriteMessage($"\nSuccessfully loaded palette {request.PaletteName} to {catalogBasePath}\n");

        // Only the copied archive is removed; the extracted files remain as the loaded palette.
        DeleteFileIfExists(request.PaletteInstructions.CatalogPath);

        // False means the setting was empty or could not be read or written, and the folder was
        // not registered.
        if (!AddToRoamingDataFolders(catalogBasePath))
        {
          editor.WriteMessage("\nLoaded panl");
        }
      }
      catch (System.Exception ex)
      {
        editor.WriteMessage($"\nError validating palette archive.  {ex.Message}\n");
        // Partially extracted files are not cleaned up here, only the copied archive.
        DeleteFileIfExists(request.PaletteInstructions.CatalogPath);
      }
      finally
      {
        document.SendStringToExecute($"_pline ", true, false, false);
      }

      return context;
    }

    /// <summary>
    /// Any deletion error is swallowed so cleanup never masks the original outcome.
    /// </summary>
    private void DeleteFileIfExists(string filePath)
    {
      try
      {
        if (File.Exists(filePath))
        {
          File.Delete(filePath);
        }
      }
      catch { }
    }

    private bool AddToRoamingDataFolders(string folderPath)
    {
      try
      {
        var roamingDataFolders = Application.UserConfigurationManager.OpenCurrentProfile().OpenSubsection("DataLinks");
        var existingRoamingDataFolders = roamingDataFolders.ReadProperty("RoamingDataFolders", string.Empty).ToString();

        // An empty setting is not seeded with the folder; the method returns false without
        // writing.
        if (string.IsNullOrWhiteSpace(existingRoamingDataFolders))
        {
          return false;
        }
        var roamingDataFolderList = existingRoamingDataFolders.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).ToList();
        // The comparison is exact and case-sensitive, so a differently cased path is appended
        // again; for example, C:\A;C:\B plus C:\C becomes C:\A;C:\B;C:\C.
        if (!roamingDataFolderList.Contains(folderPath))
        {
          roamingDataFolderList.Add(folderPath);
          var updatedRoamingDataFolders = string.Join(";", roamingDataFolderList);
          roamingDataFolders.WriteProperty("RoamingDataFolders", updatedRoamingDataFolders);
        }

        // Also true when the folder was already listed and nothing was written.
        return true;
      }
      catch
      {
        return false;
      }
    }
  }
}

using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.SharedProps.Acad.Models.Props;
using TELBEZO.Hive.Cms.Shared.Acad;
using TELBEZO.Hive.Cms.Shared.Acad.Models;
using TELBEZO.Hive.Cms.Shared.Acad.Requests;
using TELBEZO.Hive.Cms.Shared.Features.Acad.ExtendedData;
using TELBEZO.Hive.Cms.UI.Shared.Acad.Models;
using TELBEZO.Hive.Cms.UI.Shared.Acad.Requests;
using TELBEZO.Hive.Cms.UI.Shared.Models;
using TELBEZO.Hive.Cms.UI.Shared.Requests;
using TELBEZO.Hive.Cms.UI.Shared.Requests.Acad;

namespace TELBEZO.Hive.Cms.DesignApplication
{
    /// <summary>
    /// The drawing operations that AcadDesignApplication (AcadDesignApplication.WebApi.cs) serves over
    /// the AutoCAD add-in's web API. A design program whose add-in has no such route (Revit) keeps these
    /// defaults, which throw NotSupportedException naming the program and the operation.
    /// The usings are those of AcadDesignApplication.WebApi.cs that can hold the AutoCAD types named
    /// here, so they resolve the same way in both files.
    /// </summary>
    public partial class DesignApplication
    {
        public virtual Task<AcadFileData> OpenFile(FileItem fileItem)
        {
            throw NotSupported(nameof(OpenFile));
        }

        public virtual Task<bool> CloseFile()
        {
            throw NotSupported(nameof(CloseFile));
        }

        public virtual Task<bool> SaveFile()
        {
            throw NotSupported(nameof(SaveFile));
        }

        public virtual Task<string[]> GetDesignMenuFilterList()
        {
            throw NotSupported(nameof(GetDesignMenuFilterList));
        }

        public virtual Task<List<TreeViewNode>> GetDesignMenuNodes(string blockToPick)
        {
            throw NotSupported(nameof(GetDesignMenuNodes));
        }

        public virtual Task<byte[]> GetDesignMenuNodesImage(BlockInsertData data, string selectedFile, string blockToPick)
        {
            throw NotSupported(nameof(GetDesignMenuNodesImage));
        }

        public virtual Task<bool> ProcessC3DStyle(ProcessC3DStyleRequest request, AcadFileData fileData)
        {
            throw NotSupported(nameof(ProcessC3DStyle));
        }

        public virtual Task<bool> AddZonesToAlignment(AlignmentZonesData data)
        {
            throw NotSupported(nameof(AddZonesToAlignment));
        }

        public virtual Task<bool> ShowSettingsDialog()
        {
            throw NotSupported(nameof(ShowSettingsDialog));
        }

        /// <summary>
        /// True when the process runs and its web service answers the alive check; a service
        /// that does not answer (refused, timed out) gives false instead of an exception. Blocks
        /// the calling thread for up to the 2000 ms timeout of that check.
        /// </summary>
        public virtual bool IsDesignApplicationReady()
        {
            try
            {
                // Run on the thread pool so that a caller on the UI thread does not deadlock on
                // its own synchronisation context.
                return Task.Run(() => VerifyAvailabilityAsync()).GetAwaiter().GetResult();
            }
            catch (HttpRequestException)
            {
                return false;
            }
            catch (TaskCanceledException)
            {
                return false;
            }
        }

        public virtual Task<bool> InsertBlock(AcadBlockInsertData data)
        {
            throw NotSupported(nameof(InsertBlock));
        }

        private NotSupportedException NotSupported(string operation)
        {
            return new NotSupportedException($"{Name} ({Type}) does not serve {operation}.");
        }
    }
}

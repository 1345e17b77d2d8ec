/*
 * Inserts a named block from the selected file into the current CAD document by way of a temporary
 * document, and does so only when App.LoginMode is Acad. InsertBlock reads the file and polls
 * AcadDesignApplication until the block is loaded into a temp document. It then hands the filled
 * BlockInsertData to AddBlockToCurrentCadDocumentFromTempDocument, which polls again to copy the
 * block into the current document. That method ends by setting a value of zero on the application.
 * blockToPick and selectedFile come from the view model's shared state.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Security.Principal;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Shell;
using TELBEZO.Hive.Cms.DesignApplication;
using TELBEZO.Hive.Cms.Events;
using TELBEZO.Hive.Cms.Interfaces;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.Models.OwinUrls;
using TELBEZO.Hive.Cms.Models.UI;
using TELBEZO.Hive.Cms.Properties;
using TELBEZO.Hive.Cms.Shared.Acad.Models;
using TELBEZO.Hive.Cms.UI.Shared.Controllers;
using TELBEZO.Hive.Cms.UI.Shared.Interfaces;
using TELBEZO.Hive.Cms.Utilites;
using TELBEZO.Hive.Cms.Utilites.Acad;
using TELBEZO.Hive.Cms.Utilites.Acad.Interfaces;
using TELBEZO.Hive.Cms.Utilites.Account;
using TELBEZO.Hive.Cms.Utilites.AssemblyLoading;
using TELBEZO.Hive.Cms.Utilites.WebRequest;
using TELBEZO.Hive.Cms.Utilites.WebRequest.PostJson;
using TELBEZO.Hive.Cms.Utilites.WebRequest.PostJson.ReturnType;
using TELBEZO.Hive.Cms.ViewModels;
using TELBEZO.Hive.Cms.Views;
using TELBEZO.Hive.Cms.Views.Controls;
using TELBEZO.Hive.Cms.Views.Controls.CadSelector;
using TELBEZO.Hive.Cms.Views.Login;
using TELBEZO.Hive.Core.Utilities;
using TELBEZO.Util.LoggingTools;
using Microsoft.Win32;
using Convert = System.Convert;

namespace TELBEZO.Hive.Cms.ViewModels
{
   public partial class AddContentViewModel : ViewModelBase, IAddContentViewModel
   {
      /// <summary>
      /// This method is async void, so callers cannot await it. Every exception is caught inside
      /// the outer loop, and one thrown from either polling stage restarts the whole sequence, file
      /// read included. The sequence restarts at most three more times, then gives up without a
      /// message.
      /// </summary>
      public async void InsertBlock() {
         if (string.IsNullOrWhiteSpace(blockToPick))
            return;
         const int retries = 3;
         var attempts = 0;
         while (true) {
            try {
               var blockInsertData = new BlockInsertData();
               if (App.LoginMode == LoginMode.Acad) {
                  var file = File.ReadAllBytes(selectedFile);
                  var readConfig = new BlockInsertData.BlockReadConfig {
                     BlockName = blockToPick,
                     BlockContent = file,
                     DocumentName = selectedFile
                  };
                  // The load is polled up to ten times. The wait starts at 2 s and grows by 2 s
                  // each time (2, 4, ... 20 s, about 110 s in all). A non-zero result means try
                  // again, and the tenth failure logs a warning and ends the insert without
                  // touching the current document.
                  const int tryTimes = 10;
                  var tryCount = 0;
                  while (true) {
                     await Task.Delay(2000 + (2000 * tryCount)).ConfigureAwait(false);
                     var cadDesignApplication = new AcadDesignApplication();
                     var i = await cadDesignApplication.LoadBlockTransferFileAndInsertIntoTempDocument(readConfig, blockInsertData).ConfigureAwait(false);
                     if (i == 0) {
                        break;
                     }
                     tryCount++;
                     if (tryCount >= tryTimes) {
                        EventLoggingDS.EventLog.WriteWarning("Failed to read in Block while trying to add to cad.");
                        return;
                     }
                  }
                  // Runs only after the load returned 0, and passes on the BlockInsertData that
                  // the load filled in.
                  await AddBlockToCurrentCadDocumentFromTempDocument(blockInsertData).ConfigureAwait(false);
               }
               return;
            } catch (Exception ex1) {
               if (attempts < retries) {
                  EventLoggingDS.EventLog.WriteWarning("Error on creating message, Retrying " + ex1.Message);
                  attempts++;
               } else {
                  return;
               }
            }
         }
      }
      private async Task AddBlockToCurrentCadDocumentFromTempDocument(BlockInsertData bid) {
         // Uses the same backoff as the load, ten tries waiting 2 to 20 s. After the tenth
         // non-zero result it logs an error and falls through rather than returning.
         const int tryTimes = 10;
         var tryCount = 0;
         while (true) {
            await Task.Delay(2000 + (2000 * tryCount)).ConfigureAwait(false);
            var cadDesignApplication = new AcadDesignApplication();
            var res = await cadDesignApplication.InsertBlockFromTempToCurrentDocument(bid).ConfigureAwait(false);
            if (res == 0)
               break;

            tryCount++;
            if (tryCount >= tryTimes) {
               EventLoggingDS.EventLog.WriteError("Failed while trying to add Block to Cad Document.");
               break;
            }
         }
         // The loop ends both on success and after the tries run out, so this call runs in either
         // case unless an exception was thrown.
         var tinp = new AcadDesignApplication();
         await tinp.SetIntToCurrentApplication(System.Convert.ToInt16(0)).ConfigureAwait(false);
      }
   }
}

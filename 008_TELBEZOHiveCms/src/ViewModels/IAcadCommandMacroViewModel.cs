/*
 * Declares the view model for an AutoCAD command macro's settings. It holds the
 * CommandMacroInsertData being edited, a flag that those settings were saved, and a flag for
 * disabling the macro name field. SetAcadCommandMacroInsertValues takes a data object to set its
 * values from, and as an INotifyPropertyChanged it reports property changes to bound views.
 */
using TELBEZO.Hive.Cms.Cache;
using TELBEZO.Hive.Cms.DesignApplication;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.Resources.Strings;
using TELBEZO.Hive.Cms.Services;
using TELBEZO.Hive.Cms.SharedProps.Acad;
using TELBEZO.Hive.Cms.Shared.Acad.Clients;
using TELBEZO.Hive.Cms.Shared.Acad.Models;
using TELBEZO.Hive.Cms.Shared.Acad.Requests;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.UI.Shared.Cache;
using TELBEZO.Hive.Cms.UI.Shared.Extensions;
using TELBEZO.Hive.Cms.Views;
using TELBEZO.Util.LoggingTools;
using System.ComponentModel;
using System.Security.Cryptography;

namespace TELBEZO.Hive.Cms.ViewModels
{
    public interface IAcadCommandMacroViewModel : IViewModelBase, INotifyPropertyChanged
    {
        CommandMacroInsertData CommandMacroInsertData { get; set; }
        bool CommandMacroSettingsSaved { get; set; }

        bool ShouldCommandMacroNameDisabled { get; set; }
        void SetAcadCommandMacroInsertValues(CommandMacroInsertData commandMacroInsertData);
    }


}

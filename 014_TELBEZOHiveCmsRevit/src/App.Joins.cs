using System.Collections.Generic;
using Autodesk.Revit.UI;
using TELBEZO.Hive.Cms.UI.Shared.Models;

namespace TELBEZO.Hive.Cms.Revit
{
    /// <summary>
    /// App's members as the other pieces name them: the same instance, events, flags and messages that App.cs keeps
    /// under its own names.
    /// </summary>
    public partial class App
    {
        internal static App Instance => appObject;

        internal DesignApplicationData GetDesignApplicationData() => ApplicationData;

        /// <summary>
        /// The external event that opens a template (Common.TemplateOpenFile).
        /// </summary>
        internal static ExternalEvent MyExternalEvent => neoBaseTemplateEvent;

        /// <summary>
        /// The external event that opens a project (Common.OpenFileProject).
        /// </summary>
        internal static ExternalEvent ExternalEvent => designBrowserAutomationExternalEvent;

        internal static ExternalEvent ExternalProjectEvent => designBrowserAutomationExternalEvent;

        /// <summary>
        /// While the add-in drives Revit, dialogs are dismissed and warnings are collected instead of shown.
        /// </summary>
        internal static bool SuppressRevitUiDialogs
        {
            get => programmatic_addin_interaction;
            set => programmatic_addin_interaction = value;
        }

        internal static bool IsAddInEvent
        {
            get => programmatic_addin_interaction;
            set => programmatic_addin_interaction = value;
        }

        /// <summary>
        /// The warnings collected while the add-in drove Revit.
        /// </summary>
        internal static List<string> SuppressedRevitUiHeaders => lstWarnings;

        internal static List<string> RevitNotifications => lstWarnings;

        /// <summary>
        /// Whether a request's failure is to be reported, and whether its warnings are to be shown.
        /// </summary>
        internal static bool GreatSuspression { get; set; }

        internal static bool ShowRevitNotificationsDialog { get; set; }
    }
}

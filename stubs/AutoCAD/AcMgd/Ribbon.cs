// Stand-in for AutoCAD's ribbon (AcMgd.dll and AdWindows.dll), written for this project: the ribbon keeps its tabs,
// panels and buttons and shows nothing; a command button runs its macro as a command line the host runs next.
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Autodesk.Windows;

namespace Autodesk.AutoCAD.Ribbon
{
    /// <summary>
    /// The palette set that holds AutoCAD's ribbon.
    /// </summary>
    public class RibbonPaletteSet
    {
        internal RibbonPaletteSet()
        {
        }

        public RibbonControl RibbonControl { get; } = new RibbonControl();
    }

    public static class RibbonServices
    {
        public static RibbonPaletteSet RibbonPaletteSet { get; } = new RibbonPaletteSet();
    }
}

namespace Autodesk.Windows
{
    /// <summary>
    /// The ribbon: its tabs.
    /// </summary>
    public class RibbonControl
    {
        public Collection<RibbonTab> Tabs { get; } = new Collection<RibbonTab>();
    }

    public class RibbonTab
    {
        public string Title { get; set; }

        public string Id { get; set; }

        public Collection<RibbonPanel> Panels { get; } = new Collection<RibbonPanel>();
    }

    /// <summary>
    /// A panel of a tab: what it shows is its source.
    /// </summary>
    public class RibbonPanel
    {
        public RibbonPanelSource Source { get; set; }
    }

    public class RibbonPanelSource
    {
        public string Title { get; set; }

        /// <summary>
        /// The item in the panel's corner that opens its dialog.
        /// </summary>
        public RibbonItem DialogLauncher { get; set; }

        public Collection<RibbonItem> Items { get; } = new Collection<RibbonItem>();
    }

    public class RibbonItem
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Text { get; set; }

        public bool ShowText { get; set; }
    }

    public class RibbonButton : RibbonItem
    {
        /// <summary>
        /// What runs when the button is clicked (it is given the button).
        /// </summary>
        public ICommand CommandHandler { get; set; }
    }

    /// <summary>
    /// A button that runs a command macro: executing it (as the command it is) runs the macro.
    /// </summary>
    public class RibbonCommandButton : RibbonButton, ICommand
    {
        /// <summary>
        /// A menu macro: a leading ^C cancels the running command (the host runs none while it idles), and ';' is
        /// Enter.
        /// </summary>
        public string Macro { get; set; }

        event EventHandler ICommand.CanExecuteChanged
        {
            add { }
            remove { }
        }

        bool ICommand.CanExecute(object parameter) => !string.IsNullOrWhiteSpace(Macro);

        /// <summary>
        /// Queues the macro's command lines for the host, as a document's SendStringToExecute does.
        /// </summary>
        void ICommand.Execute(object parameter)
        {
            if (string.IsNullOrWhiteSpace(Macro)) { return; }
            string macro = Macro.TrimStart();
            while (macro.StartsWith("^C", StringComparison.OrdinalIgnoreCase)) { macro = macro.Substring(2); }
            string lines = string.Join("\n", macro.Split(';').Where(line => line.Trim().Length > 0));
            if (lines.Length > 0) { AutoCAD.ApplicationServices.Core.Application.PendingCommands.Enqueue(lines); }
        }
    }
}

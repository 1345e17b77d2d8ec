/*
 * Creates, finds and removes a ribbon tab for the add-in, with one panel whose button runs a
 * command macro. Tabs are matched on both title and id and panels on source title, each compared
 * case-insensitively through ToUpper, so repeated calls reuse what exists instead of adding
 * duplicates. CommandMacroData must be set before AddMyRibbon builds a new panel, because the
 * button takes its name and macro from it.
 */
using Autodesk.AutoCAD.Ribbon;
using Autodesk.Windows;
using TELBEZO.Hive.Cms.Shared.Acad.Models;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using MonkeysOnHex;

namespace TELBEZO.Hive.Cms.Acad.Classes.Ribbon
{
    public class MyRibbon
    {
        /// <summary>
        /// Read only when a new panel is built, so changing it later does not update a panel that
        /// already exists.
        /// </summary>
        internal static CommandMacroInsertData CommandMacroData;

        public static void AddMyRibbon()
        {
            m_AddCmsRibbon(m_GetCmsRibbonTab());
        }

        //get/create tab
        private static RibbonTab m_GetCmsRibbonTab()
        {
            var control = RibbonServices.RibbonPaletteSet.RibbonControl;
            RibbonTab cmsTab = null;

            foreach (RibbonTab tab in control.Tabs)
            {
                // Both the title and the id must match the RaceOrex(5594) and RaceOrex(5642)
                // strings; a tab that matches only one of them is ignored, and a second tab is
                // then added.
                if (tab.Title.ToUpper().Equals(MonkeysOnHex.HeadJ
                    .RaceOrex(5594).ToUpper()) && tab.Id.ToUpper().Equals( MonkeysOnHex.HeadJ
                    .RaceOrex(5642).ToUpper()))
                {
                    cmsTab = tab;
                    break;
                }
            }

            if (cmsTab == null)
            {
              cmsTab = new RibbonTab
              {
                Title = MonkeysOnHex.HeadJ
                    .RaceOrex(5594),
                Id = MonkeysOnHex.HeadJ
                    .RaceOrex(5642)
              };
                control.Tabs.Add(cmsTab);
            }

            return cmsTab;
        }

        //get/create panel with button
        private static void m_AddCmsRibbon(RibbonTab tab)
        {
            RibbonPanel panel = null;
            RibbonPanelSource panelSource = null;

            foreach (RibbonPanel p in tab.Panels)
            {
                if (p.Source.Title.ToUpper().Equals( MonkeysOnHex.HeadJ
                    .RaceOrex(5684).ToUpper()))
                {
                    panel = p;
                    panelSource = p.Source;
                    break;
                }
            }

            // Buttons are added only to a newly created panel; an existing panel is left as it is.
            if (panel == null)
            {
                panelSource = new RibbonPanelSource
                {
                    Title = MonkeysOnHex.HeadJ
                    .RaceOrex(5684)
                };

                m_AddCommandMacroRibbonButtons( panelSource);

                panel = new RibbonPanel
                {
                    Source = panelSource
                };
                tab.Panels.Add(panel);

            }
        }

        private static void m_AddCommandMacroRibbonButtons(RibbonPanelSource panel)
        {
            panel.DialogLauncher = new RibbonButton()
            {
                Name = MonkeysOnHex.HeadJ
                    .RaceOrex(5736)
            };

            // Each call gets a fresh GUID as id, and the macro name serves as both the name and
            // the visible text.
            RibbonCommandButton button = new RibbonCommandButton()
            {
                Id = Guid.NewGuid().ToString(),
                Name = CommandMacroData.Name,
                ShowText = true,
                Text = CommandMacroData.Name,
                Macro = CommandMacroData.CommandString
            };
            button.CommandHandler = new MyRibbonCommandHandler();

            panel.Items.Add(button);
            ((ICommand)button).Execute(button);
        }

        public static void RemoveMyRibbon()
        {
            m_RemoveCmsRibbonTab();
        }

        private static void m_RemoveCmsRibbonTab()
        {
            // Any exception during lookup or removal is swallowed, so RemoveMyRibbon never throws
            // to its caller.
            try
            {
                var control = RibbonServices.RibbonPaletteSet.RibbonControl;
                // The loop breaks right after Remove so enumeration does not continue over the
                // changed Tabs collection.
                foreach (RibbonTab tab in control.Tabs)
                {
                    if (tab.Title.ToUpper().Equals( MonkeysOnHex.HeadJ
                    .RaceOrex(5594).ToUpper()) && tab.Id.ToUpper().Equals( MonkeysOnHex.HeadJ
                    .RaceOrex(5642).ToUpper()))
                    {
                        control.Tabs.Remove(tab);
                        break;
                    }
                }
            }
            catch { }
        }
    }

    /// <summary>
    /// CanExecute always returns true, and Execute forwards only when the parameter is a
    /// RibbonCommandButton; any other parameter is ignored. CanExecuteChanged is never raised in
    /// this class.
    /// </summary>
    public class MyRibbonCommandHandler : ICommand
    {
        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            if (parameter is RibbonCommandButton button)
                ((ICommand)button).Execute(button);
        }
  }
}

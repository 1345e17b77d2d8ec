using System;
using System.Diagnostics;
using System.Linq;
using TELBEZO.PAL.CommonSettings;

namespace TELBEZO.PAL.PosterConfig
{
    public partial class FormMain
    {
        /// <summary>
        /// Ends a test: its result no longer stands, and Cancel is an exit button again.
        /// </summary>
        private void StopTest()
        {
            if (m_TestRun)
            {
                m_TestRun = false;
                m_TestPassed = false;
                BtnCancel.Text = WmxTranslations.BUTTON_EXIT;
            }
        }

        /// <summary>
        /// A running poster is started again, so that it works with the saved settings.
        /// </summary>
        private void Processes_Refresh()
        {
            if (Poster_Find() != null)
            {
                Poster_Kill();
                Poster_Launch(txtLogPath.Text);
            }
        }

        /// <summary>
        /// A running poster of this user, or null.
        /// </summary>
        private Process Poster_Find()
        {
            return Process.GetProcessesByName("TELBEZO.PAL.Poster").FirstOrDefault(p => !p.HasExited);
        }

        /// <summary>
        /// Opens the settings, where the organisation is entered, with the program the system opens them with.
        /// </summary>
        private void Regedit_Launch()
        {
            try
            {
                m_Settings.Save();
                Process.Start(new ProcessStartInfo(ServiceSettings.FilePath) { UseShellExecute = true });
            }
            catch (Exception e)
            {
                m_Logger.Log(PALLogEventType.WARNING, "The settings could not be opened: " + ServiceSettings.FilePath, e);
            }
        }

        /// <summary>
        /// The Cloud HIVE key of the organisation's features.
        /// </summary>
        private string GetFeatureKey()
        {
            return _FunctionKey;
        }
    }
}

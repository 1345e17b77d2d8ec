using System;
using System.Linq;
using System.Windows.Forms;

namespace TELBEZO.PAL.PosterConfig
{
    internal static class Program
    {
        /// <summary>
        /// TELBEZO.PAL.PosterConfig [--cloud]: the poster configuration window.
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            var form = new FormMain(args.Contains("--cloud"));
            form.Init();
            Application.Run(form);
        }
    }
}

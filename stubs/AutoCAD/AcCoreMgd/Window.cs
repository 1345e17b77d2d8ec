// Stand-in for AutoCAD's windows (AcCoreMgd.dll), written for this project: a window keeps its state and shows nothing.
using System;

namespace Autodesk.AutoCAD.Windows
{
    /// <summary>
    /// An AutoCAD window, such as the main window.
    /// </summary>
    public class Window
    {
        private State _windowState = State.Normal;

        internal Window()
        {
        }

        public enum State
        {
            Normal = 0,
            Minimized = 1,
            Maximized = 2
        }

        /// <summary>
        /// Normal, minimized or maximized; any other value is refused.
        /// </summary>
        public State WindowState
        {
            get { return _windowState; }
            set
            {
                if (!Enum.IsDefined(typeof(State), value)) { throw new ArgumentOutOfRangeException(nameof(value), value, "Not a window state."); }
                _windowState = value;
            }
        }
    }
}

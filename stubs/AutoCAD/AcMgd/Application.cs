// Stand-in for AutoCAD's application API (AcMgd.dll), written for this project: not Autodesk's code.
namespace Autodesk.AutoCAD.ApplicationServices
{
    /// <summary>
    /// The application as the user interface knows it: the same session as Core.Application.
    /// </summary>
    public sealed class Application
    {
        private Application()
        {
        }

        public static DocumentCollection DocumentManager => Core.Application.DocumentManager;

        /// <summary>
        /// The session's automation object (AutoCAD's COM application); the stand-in's has no members of its own.
        /// </summary>
        public static object AcadApplication { get; } = new object();

        public static object GetSystemVariable(string name) => Core.Application.GetSystemVariable(name);

        public static void SetSystemVariable(string name, object value) => Core.Application.SetSystemVariable(name, value);
    }
}

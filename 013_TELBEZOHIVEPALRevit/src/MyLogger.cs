/*
 * Lazily builds one shared PALLogger on first access, from Common's destination, PAL name and
 * Revit version, then returns that cached instance on every later access.
 */
namespace TELBEZO.HIVE.PAL.Revit
    {
    static partial class MyLogger
        {
        static TELBEZO.PAL.CommonSettings.PALLogger _myPALLogger;
        static bool _IsDebugOn = false;

        public static TELBEZO.PAL.CommonSettings.PALLogger PALLogger
            {
            get 
                {
                if (_myPALLogger == null)
                    {
                    string pal = Common.GetPALNameFromGUID;

                    int x = System.Convert.ToInt32(Common.RevitVersion);
                    _myPALLogger = new TELBEZO.PAL.CommonSettings.PALLogger(Common.Destination, pal, x, _IsDebugOn);
                    }
                return _myPALLogger;
                }
            }
        }
    }

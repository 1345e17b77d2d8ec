using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.UI;

namespace TELBEZO.RET.ProductStartup
{
    /// <summary>
    /// Starts and shuts down the applications of a suite: the Revit application classes in the dlls of the
    /// suite's root folder, other than the suite loader's own.
    /// </summary>
    public class Startup
    {
        private readonly string m_suiteIdentifier;
        private readonly List<IExternalApplication> m_applications = new List<IExternalApplication>();
        private UIControlledApplication m_application;

        public Startup(string suiteIdentifier)
        {
            m_suiteIdentifier = suiteIdentifier;
        }

        /// <summary>
        /// Calls OnStartup on each application of the suite; Failed when one of them fails. A dll that is not
        /// an assembly that loads is skipped.
        /// </summary>
        public Result StartTheSuite(UIControlledApplication application, string suiteRootDirectory)
        {
            m_application = application;
            Result result = Result.Succeeded;
            foreach (string dll in Directory.GetFiles(suiteRootDirectory, "*.dll"))
            {
                Type[] types;
                try
                {
                    types = Assembly.LoadFrom(dll).GetTypes();
                }
                catch (Exception)
                {
                    continue;
                }

                foreach (Type type in types.Where(t => typeof(IExternalApplication).IsAssignableFrom(t) && t.IsClass && !t.IsAbstract && t.Assembly != typeof(Startup).Assembly))
                {
                    var suiteApplication = (IExternalApplication)Activator.CreateInstance(type);
                    if (suiteApplication.OnStartup(application) != Result.Succeeded)
                    {
                        result = Result.Failed;
                    }
                    m_applications.Add(suiteApplication);
                }
            }
            return result;
        }

        public void ShutDownTheSuite()
        {
            foreach (IExternalApplication suiteApplication in m_applications)
            {
                suiteApplication.OnShutdown(m_application);
            }
            m_applications.Clear();
        }
    }
}

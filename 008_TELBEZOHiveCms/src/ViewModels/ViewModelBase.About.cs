using System;
using System.Linq.Expressions;
using System.Reflection;

namespace TELBEZO.Hive.Cms.ViewModels
{
    /// <summary>
    /// The base members that the About screen and the user settings use: the version comparison of the update
    /// check, and setting a property from a computed value with its change notified.
    /// </summary>
    public abstract partial class ViewModelBase
    {
        /// <summary>
        /// True when the first version ("major.minor.build[.revision]", split on its dots) is newer than the second,
        /// comparing every part but the build (the third); a missing part counts as 0.
        /// </summary>
        protected bool CompareVersionsExceptBuildFromVersionNumbers(string[] newVersion, string[] currentVersion)
        {
            for (int i = 0; i < Math.Max(newVersion.Length, currentVersion.Length); i++)
            {
                if (i == 2)
                {
                    continue;
                }
                int newPart = i < newVersion.Length ? int.Parse(newVersion[i]) : 0;
                int currentPart = i < currentVersion.Length ? int.Parse(currentVersion[i]) : 0;
                if (newPart != currentPart)
                {
                    return newPart > currentPart;
                }
            }
            return false;
        }

        /// <summary>
        /// Sets the property that the expression names to the value computed, and notifies its change.
        /// </summary>
        protected void UpdateProperty<T>(Expression<Func<T>> property, Func<T> value)
        {
            var info = (PropertyInfo)((MemberExpression)property.Body).Member;
            info.SetValue(this, value());
            RaisePropertyChanged(info.Name);
        }
    }
}

using System;

namespace TELBEZO.Hive.Cms.DesignApplication
{
    public static class DesignApplicationExtensions
    {
        /// <summary>
        /// Runs the action with the design application when there is one (not null), e.g. on the
        /// result of IDesignApplicationManager.GetCurrentDesignApplication(); returns the same
        /// value so calls can be chained.
        /// </summary>
        public static DesignApplication OnSuccess(this DesignApplication designApplication, Action<DesignApplication> action)
        {
            if (action == null)
                throw new ArgumentNullException(nameof(action));

            if (designApplication != null)
                action(designApplication);

            return designApplication;
        }
    }
}

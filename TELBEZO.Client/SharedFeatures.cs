// TELBEZO.Shared: what the programs share about the signed-in user, and the usage tracking of their features.
using System;
using TELBEZO.Analytics.Events;
using TELBEZO.Analytics.Shared;

namespace TELBEZO.Shared
{
    /// <summary>
    /// The user signed in to the program.
    /// </summary>
    public class AuthenticatedUser
    {
        public Guid AccountId { get; set; }

        /// <summary>
        /// The name the user signs in with.
        /// </summary>
        public string UserName { get; set; }

        public string Email { get; set; }

        public string DisplayName { get; set; }

        public override string ToString() => DisplayName ?? UserName;
    }

    /// <summary>
    /// Who is signed in, for code that has no session at hand. Until a sign-in sets it, the Windows user.
    /// </summary>
    public static class TELBEZOAuthenticationUtil
    {
        private static AuthenticatedUser _user;

        public static AuthenticatedUser User
        {
            get => _user ?? (_user = new AuthenticatedUser { UserName = Environment.UserName, DisplayName = Environment.UserName });
            set => _user = value;
        }

        public static bool IsSignedIn => _user != null && _user.AccountId != Guid.Empty;

        public static void SignOut() => _user = null;
    }
}

namespace TELBEZO.Shared.Features.Analytics
{
    /// <summary>
    /// Records the use of a feature of the program with the analytics of the session.
    /// </summary>
    public static class FeatureUsage
    {
        public static void Track(string feature, string action, string label = null)
        {
            if (string.IsNullOrEmpty(feature))
                throw new ArgumentException("A feature is needed.", nameof(feature));
            AnalyticsService.Instance.TrackEvent(new AnalyticsEvent(feature, action ?? string.Empty, label));
        }
    }
}

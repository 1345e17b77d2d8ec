using System;

namespace TELBEZO.Hive.Cms.Resources.Exceptions.AccessToken
{
    /// <summary>
    /// Thrown when a session is started while no user is signed in (the sign-in gate of
    /// MainViewModel.StartSessionAsync).
    /// </summary>
    public class AccessTokenException : Exception
    {
        public AccessTokenException()
            : base("No user is signed in: sign in to start a session.")
        {
        }
    }
}

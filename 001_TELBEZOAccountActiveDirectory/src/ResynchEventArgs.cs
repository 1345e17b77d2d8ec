using System;

namespace TELBEZO.Account.ActiveDirectory
{
    /// <summary>
    /// The progress of a sync run, in two levels (the whole run above, the current step below). The sync
    /// raises the same instance again and again; a listener sets Cancel to ask for the run to stop, and
    /// the sync sets AbortCancel when the user then declined to stop it.
    /// </summary>
    public class ResynchProgressEventArgs : EventArgs
    {
        public string UpperProgressMessage { get; set; } = string.Empty;

        public string LowerProgressMessage { get; set; } = string.Empty;

        public int UpperProgressPercent { get; set; }

        public int LowerProgressPercent { get; set; }

        public bool Cancel { get; set; }

        public bool AbortCancel { get; set; }
    }

    /// <summary>
    /// The end of a sync run: whether the user cancelled it.
    /// </summary>
    public class ResynchCompletedEventArgs : EventArgs
    {
        public bool ResynchCanceled { get; set; }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Program.Tests
{
    /// <summary>
    /// Answers each modal dialog that a window opens while it lives, and keeps the message boxes' texts (Mono's
    /// message box keeps its text in the field msgbox_text). An optional action is run on each dialog first (to fill
    /// it in or read it).
    /// </summary>
    internal sealed class Dialogs : IDisposable
    {
        private readonly Timer _timer = new Timer { Interval = 100 };
        public readonly List<string> Shown = new List<string>();

        public Dialogs(params DialogResult[] answers)
            : this(null, answers)
        {
        }

        public Dialogs(Action<Form> act, params DialogResult[] answers)
        {
            int next = 0;
            _timer.Tick += (sender, e) =>
            {
                foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                {
                    act?.Invoke(dialog);
                    Shown.Add(dialog.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(dialog) as string ?? dialog.GetType().Name);
                    dialog.DialogResult = answers[Math.Min(next++, answers.Length - 1)];
                }
            };
            _timer.Start();
        }

        public void Dispose() => _timer.Dispose();

        /// <summary>
        /// A field of a control or form, public or not.
        /// </summary>
        public static T Field<T>(object owner, string name) => (T)owner.GetType().GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
    }
}

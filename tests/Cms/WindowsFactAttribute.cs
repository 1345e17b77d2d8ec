using System;
using Xunit;

namespace Program.Tests.Cms
{
    /// <summary>
    /// A fact about first-commit code that can only run on Windows' .NET Framework: under Mono it is
    /// skipped, for the reason given (WPF's assemblies missing, paths without backslashes).
    /// </summary>
    internal sealed class WindowsFactAttribute : FactAttribute
    {
        public WindowsFactAttribute(string monoReason)
        {
            if (Type.GetType("Mono.Runtime") != null)
            {
                Skip = monoReason;
            }
        }
    }
}

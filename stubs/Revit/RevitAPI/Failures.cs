// Stand-in for the Revit API (RevitAPI.dll), written for this project: not Autodesk's code.
// Failures: the stand-in's operations post none, so a commit finds an empty list.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public enum FailureSeverity
    {
        None,
        Warning,
        Error,
        DocumentCorruption
    }

    public enum FailureProcessingResult
    {
        Continue,
        ProceedWithCommit,
        ProceedWithRollBack
    }

    public class FailureMessageAccessor
    {
        private readonly string _description;
        private readonly FailureSeverity _severity;

        internal FailureMessageAccessor(string description, FailureSeverity severity)
        {
            _description = description;
            _severity = severity;
        }

        public string GetDescriptionText() => _description;

        public FailureSeverity GetSeverity() => _severity;
    }

    public class FailuresAccessor
    {
        private readonly List<FailureMessageAccessor> _failures;

        internal FailuresAccessor(List<FailureMessageAccessor> failures)
        {
            _failures = failures;
        }

        public IList<FailureMessageAccessor> GetFailureMessages() => _failures.ToArray();

        /// <summary>
        /// This removes any failure whatever its severity, whereas Revit's DeleteWarning accepts
        /// only warnings and throws for an error.
        /// </summary>
        public void DeleteWarning(FailureMessageAccessor failure) => _failures.Remove(failure);

        public void DeleteAllWarnings() => _failures.RemoveAll(f => f.GetSeverity() == FailureSeverity.Warning);
    }

    public interface IFailuresPreprocessor
    {
        FailureProcessingResult PreprocessFailures(FailuresAccessor failuresAccessor);
    }

    public class FailureHandlingOptions
    {
        internal IFailuresPreprocessor Preprocessor { get; private set; }

        public FailureHandlingOptions SetFailuresPreprocessor(IFailuresPreprocessor preprocessor)
        {
            Preprocessor = preprocessor;
            return this;
        }
    }
}

namespace Autodesk.Revit.DB.Events
{
    public class FailuresProcessingEventArgs : System.EventArgs
    {
        private readonly FailuresAccessor _accessor;

        internal FailuresProcessingEventArgs(FailuresAccessor accessor)
        {
            _accessor = accessor;
        }

        public FailuresAccessor GetFailuresAccessor() => _accessor;
    }
}

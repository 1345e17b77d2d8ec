// Stand-in for AutoCAD's editor input (AcCoreMgd.dll), written for this project: prompts are answered by the host
// (Core.Application.ReadAnswer), one answer a prompt, as the user would type it or click:
//   "x,y" or "x,y,z"            a point (the cursor is there and the user clicks);
//   "x,y,z on 2A 2B"            a point with the objects of those handles (hex) under the cursor;
//   a number                    a distance, or an angle in degrees;
//   an empty answer             Enter; no answer (null) is Esc.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.EditorInput
{
    public enum PromptStatus
    {
        Error,
        Cancel,
        None,
        Keyword,
        OK
    }

    public enum SamplerStatus
    {
        OK,
        NoChange,
        Cancel
    }

    public class PromptResult
    {
        internal PromptResult(PromptStatus status)
        {
            Status = status;
        }

        public PromptStatus Status { get; }
    }

    public class PromptPointResult : PromptResult
    {
        internal PromptPointResult(PromptStatus status, Point3d value)
            : base(status)
        {
            Value = value;
        }

        public Point3d Value { get; }
    }

    public class PromptDoubleResult : PromptResult
    {
        internal PromptDoubleResult(PromptStatus status, double value)
            : base(status)
        {
            Value = value;
        }

        public double Value { get; }
    }

    public abstract class PromptOptions
    {
        protected PromptOptions(string message)
        {
            Message = message;
        }

        public string Message { get; set; }
    }

    public class PromptPointOptions : PromptOptions
    {
        public PromptPointOptions(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Whether Enter is an answer (the result's status is then None; otherwise Enter cancels).
        /// </summary>
        public bool AllowNone { get; set; }
    }

    public abstract class JigPromptOptions
    {
        protected JigPromptOptions(string message)
        {
            Message = message;
        }

        public string Message { get; set; }
    }

    /// <summary>
    /// A jig prompt measured from a base point (when UseBasePoint is set).
    /// </summary>
    public abstract class JigPromptGeometryOptions : JigPromptOptions
    {
        protected JigPromptGeometryOptions(string message)
            : base(message)
        {
        }

        public Point3d BasePoint { get; set; }

        public bool UseBasePoint { get; set; }
    }

    public class JigPromptPointOptions : JigPromptGeometryOptions
    {
        public JigPromptPointOptions(string message)
            : base(message)
        {
        }
    }

    public class JigPromptDistanceOptions : JigPromptGeometryOptions
    {
        public JigPromptDistanceOptions(string message)
            : base(message)
        {
        }
    }

    public class JigPromptAngleOptions : JigPromptGeometryOptions
    {
        public JigPromptAngleOptions(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// The input a jig's Sampler asks for while the user drags.
    /// </summary>
    public sealed class JigPrompts
    {
        private readonly Editor _editor;

        internal JigPrompts(Editor editor)
        {
            _editor = editor;
        }

        /// <summary>
        /// The status of the last input asked for (null when the Sampler asked for none).
        /// </summary>
        internal PromptStatus? LastStatus { get; private set; }

        /// <summary>
        /// A point in world coordinates (a typed point is in the user coordinate system).
        /// </summary>
        public PromptPointResult AcquirePoint(JigPromptPointOptions options)
        {
            var result = _editor.AskPoint(options.Message, false);
            LastStatus = result.Status;
            return result.Status == PromptStatus.OK
                ? new PromptPointResult(PromptStatus.OK, result.Value.TransformBy(_editor.CurrentUserCoordinateSystem))
                : result;
        }

        /// <summary>
        /// A typed distance, or the distance from the base point to a point.
        /// </summary>
        public PromptDoubleResult AcquireDistance(JigPromptDistanceOptions options)
        {
            var result = _editor.AskMeasure(options, false);
            LastStatus = result.Status;
            return result;
        }

        /// <summary>
        /// An angle in radians: typed in degrees, or the direction from the base point to a point.
        /// </summary>
        public PromptDoubleResult AcquireAngle(JigPromptAngleOptions options)
        {
            var result = _editor.AskMeasure(options, true);
            LastStatus = result.Status;
            return result;
        }
    }

    /// <summary>
    /// Interactive dragging: Editor.Drag calls Sampler for the user's input and, when it changed something, Update.
    /// </summary>
    public abstract class Jig
    {
        protected abstract SamplerStatus Sampler(JigPrompts prompts);

        internal SamplerStatus Sample(JigPrompts prompts) => Sampler(prompts);

        internal virtual bool Apply() => true;
    }

    /// <summary>
    /// A jig that drags an entity: Update applies the sampled input to it.
    /// </summary>
    public abstract class EntityJig : Jig
    {
        protected EntityJig(Entity entity)
        {
            Entity = entity;
        }

        protected Entity Entity { get; }

        /// <summary>
        /// Applies the input to the entity; the stand-in's is virtual (leaving the entity as it is), for jigs that
        /// have none of their own.
        /// </summary>
        protected virtual bool Update() => true;

        internal override bool Apply() => Update();
    }

    /// <summary>
    /// Where the cursor is and what is under it.
    /// </summary>
    public class InputPointContext
    {
        private readonly FullSubentityPath[] _pickedEntities;

        internal InputPointContext(Point3d computedPoint, FullSubentityPath[] pickedEntities)
        {
            ComputedPoint = computedPoint;
            _pickedEntities = pickedEntities;
        }

        /// <summary>
        /// The cursor's point in world coordinates.
        /// </summary>
        public Point3d ComputedPoint { get; }

        public FullSubentityPath[] GetPickedEntities() => _pickedEntities.ToArray();
    }

    public class PointMonitorEventArgs : EventArgs
    {
        private readonly List<string> _toolTipText = new List<string>();

        internal PointMonitorEventArgs(InputPointContext context)
        {
            Context = context;
        }

        public InputPointContext Context { get; }

        /// <summary>
        /// Adds text to the cursor's tooltip (a stand-in: the tooltip is not shown).
        /// </summary>
        public void AppendToolTipText(string value) => _toolTipText.Add(value);
    }

    public delegate void PointMonitorEventHandler(object sender, PointMonitorEventArgs e);

    /// <summary>
    /// A document's command line: messages go to the host's output, prompts are answered from its input.
    /// </summary>
    public partial class Editor
    {
        private readonly ViewTableRecord _view = new ViewTableRecord();

        internal Editor(ApplicationServices.Document document)
        {
            Document = document;
        }

        public ApplicationServices.Document Document { get; }

        /// <summary>
        /// The user coordinate system: user coordinates to world coordinates.
        /// </summary>
        public Matrix3d CurrentUserCoordinateSystem { get; set; } = Matrix3d.Identity;

        /// <summary>
        /// Raised whenever the cursor is at a point the user gives (with what is under it), before the prompt returns.
        /// </summary>
        public event PointMonitorEventHandler PointMonitor;

        public void WriteMessage(string message, params object[] parameter)
        {
            ApplicationServices.Core.Application.Log.Write(parameter.Length == 0 ? message : string.Format(message, parameter));
        }

        /// <summary>
        /// Forced picking reports the objects under the cursor to PointMonitor; the stand-in always reports them.
        /// </summary>
        public void TurnForcedPickOn()
        {
        }

        public void TurnForcedPickOff()
        {
        }

        /// <summary>
        /// The view the document's window shows (a copy: change it and give it to SetCurrentView).
        /// </summary>
        public ViewTableRecord GetCurrentView() => CopyView(_view, new ViewTableRecord());

        public void SetCurrentView(ViewTableRecord value)
        {
            if (value == null) { throw new ArgumentNullException(nameof(value)); }
            CopyView(value, _view);
        }

        public PromptPointResult GetPoint(PromptPointOptions options) => AskPoint(options.Message, options.AllowNone);

        /// <summary>
        /// Drags the jig: its Sampler takes the user's input; when the input changed something, Update applies it. The
        /// result is OK when the user gave the input, Cancel when the Sampler or the user cancelled.
        /// </summary>
        public PromptResult Drag(Jig jig)
        {
            if (jig == null) { throw new ArgumentNullException(nameof(jig)); }
            var prompts = new JigPrompts(this);
            var sampled = jig.Sample(prompts);
            if (sampled == SamplerStatus.Cancel) { return new PromptResult(PromptStatus.Cancel); }
            var status = prompts.LastStatus ?? PromptStatus.OK;
            if (status != PromptStatus.OK) { return new PromptResult(status); }
            if (sampled == SamplerStatus.OK) { jig.Apply(); }
            return new PromptResult(PromptStatus.OK);
        }

        /// <summary>
        /// The host's answer to a prompt, or null when it has none.
        /// </summary>
        internal string Answer(string prompt)
        {
            ApplicationServices.Core.Application.Log.WriteLine(prompt);
            return ApplicationServices.Core.Application.ReadAnswer?.Invoke();
        }

        /// <summary>
        /// Asks for a point (in user coordinates) until the answer is one, Enter or Esc.
        /// </summary>
        internal PromptPointResult AskPoint(string message, bool allowNone)
        {
            while (true)
            {
                string answer = Answer(message);
                if (answer == null) { return new PromptPointResult(PromptStatus.Cancel, Point3d.Origin); }
                if (answer.Trim().Length == 0) { return new PromptPointResult(allowNone ? PromptStatus.None : PromptStatus.Cancel, Point3d.Origin); }
                if (TryCursor(answer, out var point)) { return new PromptPointResult(PromptStatus.OK, point); }
            }
        }

        /// <summary>
        /// Asks for a distance or an angle (typed, or measured from the base point to a point) until the answer is
        /// one, Enter or Esc.
        /// </summary>
        internal PromptDoubleResult AskMeasure(JigPromptGeometryOptions options, bool angle)
        {
            while (true)
            {
                string answer = Answer(options.Message);
                if (answer == null || answer.Trim().Length == 0) { return new PromptDoubleResult(PromptStatus.Cancel, 0); }
                if (double.TryParse(answer.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var typed))
                {
                    return new PromptDoubleResult(PromptStatus.OK, angle ? Normalized(typed * Math.PI / 180) : typed);
                }
                if (!options.UseBasePoint)
                {
                    Log("\nRequires a number.");
                    continue;
                }
                if (TryCursor(answer, out var point))
                {
                    var vector = options.BasePoint.GetVectorTo(point.TransformBy(CurrentUserCoordinateSystem));
                    return new PromptDoubleResult(PromptStatus.OK, angle ? Normalized(Math.Atan2(vector.Y, vector.X)) : vector.Length);
                }
            }
        }

        /// <summary>
        /// Reads a cursor answer ("x,y[,z] [on handle...]"): PointMonitor is raised with the point and the objects
        /// under it. False (with a message) when the answer is not one.
        /// </summary>
        private bool TryCursor(string answer, out Point3d point)
        {
            point = Point3d.Origin;
            var words = answer.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            var coordinates = words[0].Split(',');
            var values = new double[3];
            bool valid = coordinates.Length >= 2 && coordinates.Length <= 3 && (words.Length == 1 || (words[1] == "on" && words.Length > 2));
            for (int i = 0; valid && i < coordinates.Length; i++)
            {
                valid = double.TryParse(coordinates[i], NumberStyles.Float, CultureInfo.InvariantCulture, out values[i]);
            }
            if (!valid)
            {
                Log("\nInvalid point.");
                return false;
            }
            var picked = new List<FullSubentityPath>();
            foreach (var word in words.Skip(2))
            {
                ObjectId id = ObjectId.Null;
                if (long.TryParse(word, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var handle))
                {
                    id = Document.Database.GetObjectId(false, new Handle(handle), 0);
                }
                if (id.IsNull || id.IsErased)
                {
                    Log("\nNo object with the handle " + word + " in the drawing.");
                    return false;
                }
                picked.Add(new FullSubentityPath(new[] { id }));
            }
            point = new Point3d(values[0], values[1], values[2]);
            var context = new InputPointContext(point.TransformBy(CurrentUserCoordinateSystem), picked.ToArray());
            PointMonitor?.Invoke(this, new PointMonitorEventArgs(context));
            return true;
        }

        private static double Normalized(double radians)
        {
            double full = 2 * Math.PI;
            return ((radians % full) + full) % full;
        }

        private static void Log(string message) => ApplicationServices.Core.Application.Log.WriteLine(message);

        private static ViewTableRecord CopyView(ViewTableRecord from, ViewTableRecord to)
        {
            to.CenterPoint = from.CenterPoint;
            to.Height = from.Height;
            to.Width = from.Width;
            to.Target = from.Target;
            to.ViewDirection = from.ViewDirection;
            to.ViewTwist = from.ViewTwist;
            return to;
        }
    }
}

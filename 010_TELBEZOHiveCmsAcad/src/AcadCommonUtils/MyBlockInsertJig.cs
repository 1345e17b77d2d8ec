/*
 * Drives the interactive insertion of a block reference: AutoCAD repeatedly calls Sampler to read
 * user input and Update to apply it to the dragged reference, while DragMe runs one Drag per step.
 * The steps are the insertion point, then an optional scale distance, then an optional rotation
 * angle, tracked by a step counter that both DragMe and Sampler read. A point monitor subscribed
 * in the constructor records the entity under the cursor, which can make a dynamic block skip the
 * scale step. The point is stored in UCS coordinates and turned back into world coordinates when
 * applied; Dispose removes the monitor and forced pick.
 */
using Acad = Autodesk.AutoCAD;
using AcDb = Autodesk.AutoCAD.DatabaseServices;
using AcGs = Autodesk.AutoCAD.DatabaseServices;
using aRx = Autodesk.AutoCAD.Runtime;
using AcGe = Autodesk.AutoCAD.Geometry;
using AcGi = Autodesk.AutoCAD.GraphicsInterface;
using Acap = Autodesk.AutoCAD.ApplicationServices.Application;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using System;
using Autodesk.AutoCAD.Runtime;
using System.Runtime.CompilerServices;
using Autodesk.AutoCAD.ApplicationServices;

namespace TELBEZO.Hive.Cms.Acad.AcadCommonUtils
{
    public class MyBlockInsertJig : EntityJig, IDisposable
    {
        /// <summary>
        /// Current step passed to Sampler: 1 is the point, 2 the scale, 3 the angle; DragMe
        /// advances it after each Drag.
        /// </summary>
        private int _count;
        private bool _isDynamic;
        private double _angleRotation;
        /// <summary>
        /// Entity under the cursor when the insertion point was last sampled, or null when nothing
        /// was picked.
        /// </summary>
        private ObjectId _initialPosition;
        private double _rotationAngle;
        private AcGe.Point3d _mousePosition;
        private double _scale;
        private double _unitConversion;
        /// <summary>
        /// Highest step DragMe runs: 1 for point only, 2 when scaling is asked for, 3 whenever
        /// rotation is asked for, even without scaling.
        /// </summary>
        private int _steps;
        private bool _scaleStep;
        private bool _rotateStep;
        private bool _disposed;
        private bool _dragging;

        /// <summary>
        /// Initializes a new instance of the
        /// BlockInsertionJig class that adds the position
        /// of the dynamic parameter (dynamic blocks) as input.
        /// </summary>
        /// <param name="ent">Entity to drag</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MyBlockInsertJig(
            BlockReference ent,
            double sf,
            bool rotate,
            bool scale,
            double unitConversion
        ) : base(ent)
        {
            _count = 1;
            _mousePosition = AcGe.Point3d.Origin;
            _rotationAngle = ent.Rotation;
            pickObjId = ObjectId.Null;
            _initialPosition = ObjectId.Null;
            _scale = 1.0;
            _steps = 1;


            // If it has position or angle dynamic properties
            if (ent.IsDynamicBlock)
            {
                _isDynamic = true;
            }

            _scale = sf;
            _unitConversion = unitConversion;

            // When scaling is interactive the given factor is replaced by 1.0, so the first scale
            // comparison in Sampler starts from 1.
            if (scale)
            {
                _steps = 2;
                _scaleStep = true;
                _scale = 1.0;
            }
            else
            {
                _steps = 1;
            }

            if (rotate)
            {
                _steps = 3;
                _rotateStep = true;
            }
            // Forced pick and the point monitor make the picked-entity list available while
            // dragging; Dispose reverses both.
            CurEditor.TurnForcedPickOn();
            CurEditor.PointMonitor += Editor_PointMonitor;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        ~MyBlockInsertJig()
        {
            // Runs only if Dispose was never called, because Dispose suppresses finalization.
            CurEditor.PointMonitor -= Editor_PointMonitor;
            CurEditor.TurnForcedPickOff();
            _dragging = true;
        }
        /// <summary>
        /// Deal with all the different steps (position, scale, angle).
        /// </summary>
        /// <param name="prompts">Object used by AutoCAD to prompt the user
        /// and acquire input.</param>
        /// <returns>Object with information on data that has been requested.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            switch (_count)
            {
                case 1:
                    var pPtOpts = new JigPromptPointOptions("\nBlock insertion point: ");
                    var pPtRes = prompts.AcquirePoint(pPtOpts);
                    if (pPtRes.Status == PromptStatus.Cancel)
                    {
                        return SamplerStatus.Cancel;
                    }
                    var thisMousePosition = pPtRes.Value;
                    // Stored in UCS coordinates; Update applies the UCS again to get the world
                    // position back.
                    var curPos = thisMousePosition.TransformBy(UCS.Inverse());
                    // Returning NoChange for an unmoved cursor lets AutoCAD skip redrawing the
                    // reference.
                    if (curPos.IsEqualTo(_mousePosition))
                    {
                        return SamplerStatus.NoChange;
                    }
                    _mousePosition = curPos;
                    // Captures the entity the point monitor last saw, so DragMe can tell whether
                    // the point was placed over an entity.
                    _initialPosition = pickObjId;
                    return SamplerStatus.OK;
                case 2:
                    // With no scale step this returns OK without prompting, so that Drag pass ends
                    // straight away.
                    if (_steps < 2 || _scaleStep == false) { return SamplerStatus.OK; }
                    var pDist = new JigPromptDistanceOptions("\nSpecify length or scale insertion block: ")
                    {
                        BasePoint = _mousePosition.TransformBy(this.UCS),
                        UseBasePoint = true
                    };
                    var _Distres = prompts.AcquireDistance(pDist);
                    if (_Distres.Status == PromptStatus.Cancel)
                    {
                        return SamplerStatus.Cancel;
                    }
                    if (_Distres.Value.Equals(_scale))
                    {
                        return SamplerStatus.NoChange;
                    }
                    _scale = _Distres.Value;
                    return SamplerStatus.OK;
                case 3:
                    // Same shortcut as the scale step when rotation was not requested.
                    if (_steps < 3 || _rotateStep == false) { return SamplerStatus.OK; }
                    var pAngPro = new JigPromptAngleOptions("\nAngle sertion block: ")
                    {
                        BasePoint = _mousePosition.TransformBy(this.UCS),
                        UseBasePoint = true
                    };
                    var pAngRes = prompts.AcquireAngle(pAngPro);
                    if (pAngRes.Status == PromptStatus.Cancel)
                    {
                        return SamplerStatus.Cancel;
                    }
                    if (pAngRes.Value.Equals(_angleRotation))
                    {
                        return SamplerStatus.NoChange;
                    }
                    _angleRotation = pAngRes.Value;
                    return SamplerStatus.OK;
            }
            return SamplerStatus.OK;
        }

        /// <summary>
        /// Applies the sampled input to the BlockReference: the point, and the scale and angle of the steps that
        /// ask for them (the scale given times the unit conversion of the insertion).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override bool Update()
        {
            Entity.Position = _mousePosition.TransformBy(UCS);
            // The uniform scale is the sampled distance times the unit conversion, e.g. a distance
            // of 2 with a conversion of 25.4 gives 50.8.
            if (_scaleStep) { Entity.ScaleFactors = new Scale3d(_scale * _unitConversion); }
            if (_rotateStep) { Entity.Rotation = _angleRotation; }
            return true;
        }

        protected Editor CurEditor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Returns null when there is no application, document manager or active document;
                // UCS then falls back to a default matrix.
                if(Acap.AcadApplication != null && Acap.DocumentManager != null && Acap.DocumentManager.MdiActiveDocument != null)
                {
                    return Acap.DocumentManager.MdiActiveDocument.Editor;
                }
                return null;
            }
        }
        public Matrix3d UCS
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if(CurEditor != null)
                {
                    return CurEditor.CurrentUserCoordinateSystem;
                }
                return new Matrix3d();
            }
        }
        protected ObjectId pickObjId;
        /// <summary>
        /// Property returning the BlockReference that is being constructed.
        /// </summary>
        protected BlockReference Entity
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (BlockReference)base.Entity; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void Editor_PointMonitor(Object sender, Autodesk.AutoCAD.EditorInput.PointMonitorEventArgs e)
        {
            Point3d pt = e.Context.ComputedPoint;
            Autodesk.AutoCAD.DatabaseServices.FullSubentityPath[] selPath = e.Context.GetPickedEntities();
            if (selPath != null && selPath.Length > 0)
            {
                // Keeps only the first object id of the first picked path; an empty pick clears
                // the id.
                pickObjId = selPath[0].GetObjectIds()[0];
            }
            else
            {
                pickObjId = ObjectId.Null;
            }
        }

        /// <summary>
        /// Drag and update the properties of the BlockReference.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DragMe()
        {
            try
            {
                PromptResult pr;

                do
                {
                    pr = CurEditor.Drag(this);
                    // For a dynamic block placed over an entity, this extra increment plus the one
                    // in the loop condition moves the count from 1 to 3, skipping the scale step.
                    if (_count == 1 && _isDynamic && !_initialPosition.IsNull)
                    {
                        _count++;
                    }
                    // Cancel or error ends the loop at once and makes DragMe return false.
                    if (pr.Status == PromptStatus.Cancel || pr.Status == PromptStatus.Error)
                    {
                        break;
                    }
                //STep through the Dynamic Parameters
                } while (_count++ <= _steps);

                // Success depends only on the status of the final Drag; any exception also yields
                // false.
                if (pr.Status == PromptStatus.OK) { return true; }
                else { return false; }
            }
            catch { return false; }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls do nothing after the first.
            if (!_disposed)
            {
                if (disposing)
                {
                    CurEditor.PointMonitor -= Editor_PointMonitor;
                    CurEditor.TurnForcedPickOff();
                }
                _disposed = true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            Dispose(true);
            // Stops the finalizer from removing the monitor and forced pick a second time.
            GC.SuppressFinalize(this);
        }
    }
}

/*
 * Lets the user drag a Civil 3D assembly with the cursor and moves it live to each new point. The
 * constructor turns forced picking on and hooks the editor's point monitor, which records the
 * entity under the cursor. During the drag, Sampler reads each cursor point and copies that
 * entity's id, and Update moves the assembly to the stored point. Run drives the drag and returns
 * true only when it ends with OK. Dispose, or the finalizer if Dispose is never called, removes
 * the hook and turns forced picking off.
 */
using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;

namespace TELBEZO.Hive.Cms.Acad.AcadCommonUtils
{
    class MyAssemblyInsertJig : EntityJig, IDisposable
    {
        /// <summary>
        /// Id of the first entity under the cursor at the last point-monitor event, or
        /// ObjectId.Null when nothing was picked.
        /// </summary>
        protected ObjectId AssemblyId_CurrHoveredOver;

        private readonly Int32 timesToCheckCrossingPoints;

        private Boolean _disposed;
        private Boolean _finalized;
        /// <summary>
        /// Pass counter shared by Run and Sampler: Sampler only reads points while it is 1, and Run
        /// raises it after each drag returns.
        /// </summary>
        private int _dragSamples;

        private ObjectId _ctxEnt;
        /// <summary>
        /// Last accepted cursor point; it starts at the origin, so a first sample exactly at the
        /// origin is treated as unchanged.
        /// </summary>
        private Point3d _oldDraggedPnt;

        /// <summary>
        /// Null when there is no AutoCAD application or no active document.
        /// </summary>
        protected Editor Ed => (Autodesk.AutoCAD.ApplicationServices.Application.AcadApplication != null) && (Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager != null && 
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument != null) ? Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor : null;

        protected Assembly MyAssembly => (Assembly)this.Entity;

        public MyAssemblyInsertJig(Assembly myAssembly) : base(myAssembly)
        {
            AssemblyId_CurrHoveredOver = ObjectId.Null;
            timesToCheckCrossingPoints = 1;
            _dragSamples = 1;

            _ctxEnt = ObjectId.Null;
            _oldDraggedPnt = new Point3d(0.0, 0.0, 0.0);

            timesToCheckCrossingPoints = 1;
            // Forced picking lets the point monitor's context report picked entities while the
            // drag prompt is active.
            Ed.TurnForcedPickOn();
            Ed.PointMonitor += new PointMonitorEventHandler(OnPointMonitor);
        }
        ~MyAssemblyInsertJig()
        {
            Ed.PointMonitor -= new PointMonitorEventHandler(OnPointMonitor);
            Ed.TurnForcedPickOff();
            _finalized = true;
        }
        public void Dispose()
        {
            // call derived class Dispose()
            Dispose(true);
            System.GC.SuppressFinalize(this);   // tell CLR never to finalize
        }
        public Boolean Run()
        {
            try
            {
                PromptResult PrResult;
                // With _dragSamples at 1 and timesToCheckCrossingPoints at 1, the first pass
                // raises the counter to 2, the test 2 <= 1 fails, and Drag runs once.
                do
                {
                    PrResult = Ed.Drag(this);
                    if (_dragSamples == 1)
                    {
                        _dragSamples++;
                    }
                    if (PrResult.Status == PromptStatus.Cancel || PrResult.Status == PromptStatus.Error)
                        break;
                } while (_dragSamples++ <= timesToCheckCrossingPoints);
                if (PrResult.Status == PromptStatus.OK)
                    return true;
                else
                    return false;
            }
            catch
            {
                // Any exception during the drag counts as a failed placement.
                return false;
            }
        }
        protected virtual void Dispose(Boolean disposing)
        {
            // Later calls do nothing once _disposed is set.
            if (!_disposed)
            {
                if (disposing)
                {
                    Ed.PointMonitor -= new PointMonitorEventHandler(OnPointMonitor);
                    Ed.TurnForcedPickOff();
                }
                _disposed = true;
            }
        }
        protected void OnPointMonitor(object sender, PointMonitorEventArgs e)
        {
            FullSubentityPath[] paths = e.Context.GetPickedEntities();

            if (paths != null && paths.Length > 0)
            {
                // Keeps the first object id of the first picked path.
                AssemblyId_CurrHoveredOver = paths[0].GetObjectIds()[0];
            }
            else
            {
                AssemblyId_CurrHoveredOver = ObjectId.Null;
            }
        }
        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            if (_dragSamples == 1)
            {
                JigPromptPointOptions jPrmptPntOptions = new JigPromptPointOptions("s");

                PromptPointResult PointRes = prompts.AcquirePoint(jPrmptPntOptions);

                if (PointRes.Status == PromptStatus.Cancel)
                {
                    return SamplerStatus.Cancel;
                }
                Point3d dragPnt = PointRes.Value;
                // Returning NoChange for a repeated point means Update is not called for it.
                if (dragPnt.IsEqualTo(_oldDraggedPnt))
                {
                    //if nothing has changed, don't need to do anything else
                    return SamplerStatus.NoChange;
                }
                _oldDraggedPnt = dragPnt;
                //the hovered over ent is set by an event handler and assigning _ctxEnt makes it available
                //to other methods
                _ctxEnt = AssemblyId_CurrHoveredOver;
                return SamplerStatus.OK;
            }
            else
            {
                // After the first pass, Sampler accepts without reading a new point.
                return SamplerStatus.OK;
            }
        }
        /// <summary>
        /// Puts the assembly at the point the user gave.
        /// </summary>
        protected override bool Update()
        {
            MyAssembly.Location = _oldDraggedPnt;
            // Returning true reports that the entity changed, so it is redrawn.
            return true;
        }
    }
}

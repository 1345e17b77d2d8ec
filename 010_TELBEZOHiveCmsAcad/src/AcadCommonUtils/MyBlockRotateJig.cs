/*
 * Lets the user rotate a block reference about its insertion point by dragging, through AutoCAD's
 * EntityJig. Rotate runs Editor.Drag on the active document with a new jig for the same entity.
 * Sampler reads the angle prompt, and Update writes that angle to the block's Rotation. _JigFactor
 * selects the stage: only stage 1 prompts or updates. Rotate returns true only when the drag ends
 * with PromptStatus.OK.
 */
using System;
using System.Runtime.CompilerServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

namespace TELBEZO.Hive.Cms.Acad.AcadCommonUtils
{
	public class MyBlockRotateJig: EntityJig, IDisposable
	{
		public int _JigFactor;
		private double _angle;
		private bool _disposed;
		private Entity _entity;
		[MethodImpl(MethodImplOptions.NoInlining)]
		public MyBlockRotateJig(Entity ent)
			: base(ent)
		{
			this._JigFactor = 1;
			this._entity = ent;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override bool Update()
		{
			
			// The jigged entity must be a BlockReference; returning false at any other stage tells
			// the jig nothing was drawn.
			if (this._JigFactor == 1)
			{
				(base.Entity as BlockReference).Rotation = _angle;
			}
			else
			{
				return false;
			}
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override SamplerStatus Sampler(JigPrompts prompts)
		{
			if (this._JigFactor == 1)
			{
				JigPromptAngleOptions jigPromptAngleOptions = new JigPromptAngleOptions("Rotation angle");
				jigPromptAngleOptions.BasePoint = ((base.Entity as BlockReference).Position);
				jigPromptAngleOptions.UseBasePoint = true;
				PromptDoubleResult promptDoubleResult = prompts.AcquireAngle(jigPromptAngleOptions);
				if (promptDoubleResult.Status == PromptStatus.Cancel)
				{
					return SamplerStatus.Cancel;
				}
				// Repeating the previous angle returns NoChange so AutoCAD skips the redraw.
				if (promptDoubleResult.Value.Equals(this._angle))
				{
					return SamplerStatus.NoChange;
				}
				// AcquireAngle yields radians, which is the unit BlockReference.Rotation takes.
				this._angle = promptDoubleResult.Value;
				return SamplerStatus.OK;
			}
			else
			{
				return SamplerStatus.OK;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool Rotate()
		{
			bool result;
			try
			{
				Editor editor = Application.DocumentManager.MdiActiveDocument.Editor;
				MyBlockRotateJig jig = new MyBlockRotateJig(this._entity);
				PromptResult promptResult;
				do
				{
					promptResult = editor.Drag(jig);
					// The first drag raises the value from 1 to 2, so the test jig._JigFactor <= 1
					// ends the loop after one drag whatever its status.
					jig._JigFactor++;
				}
				while (promptResult.Status != PromptStatus.Cancel && promptResult.Status != PromptStatus.Error && promptResult.Status != PromptStatus.Keyword && jig._JigFactor <= 1);
				result = (promptResult.Status == PromptStatus.OK);
			}
			catch
            {
				// Any exception, such as there being no active document, gives false instead of
				// propagating.
				result = false;
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Dispose(bool disposing)
		{
			if (!this._disposed)
			{
				this._disposed = true;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}

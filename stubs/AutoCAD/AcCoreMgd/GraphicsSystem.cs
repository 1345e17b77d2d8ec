// Stand-in for AutoCAD's graphics system (AcCoreMgd.dll), written for this project: views, devices and models keep
// their state and draw nothing; a snapshot is a blank bitmap of the asked size in the device's background colour.
using System;
using System.Collections.Generic;
using System.Drawing;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;

namespace Autodesk.AutoCAD.GraphicsSystem
{
    public enum RendererType
    {
        Default
    }

    /// <summary>
    /// What a graphics kernel must offer (renderer names).
    /// </summary>
    public class KernelDescriptor
    {
        internal readonly HashSet<UniqueString> Requirements = new HashSet<UniqueString>();

        public void addRequirement(UniqueString requirement)
        {
            if (requirement == null) { throw new ArgumentNullException(nameof(requirement)); }
            Requirements.Add(requirement);
        }
    }

    /// <summary>
    /// A renderer that offers what its descriptor asked for.
    /// </summary>
    public class GraphicsKernel
    {
        internal GraphicsKernel(IEnumerable<UniqueString> requirements)
        {
            Requirements = new HashSet<UniqueString>(requirements);
        }

        internal HashSet<UniqueString> Requirements { get; }
    }

    /// <summary>
    /// A document's graphics: it makes devices and models, and sets views up from the document's viewports.
    /// </summary>
    public class Manager
    {
        internal Manager()
        {
        }

        public static GraphicsKernel AcquireGraphicsKernel(KernelDescriptor descriptor)
        {
            if (descriptor == null) { throw new ArgumentNullException(nameof(descriptor)); }
            return new GraphicsKernel(descriptor.Requirements);
        }

        /// <summary>
        /// Sets the view up as the viewport of that number shows the drawing (the stand-in's views all show it whole).
        /// </summary>
        public void SetViewFromViewport(View view, int viewportNumber)
        {
            if (view == null) { throw new ArgumentNullException(nameof(view)); }
            if (viewportNumber < 0) { throw new ArgumentOutOfRangeException(nameof(viewportNumber)); }
        }

        public Device CreateAutoCADOffScreenDevice(GraphicsKernel kernel)
        {
            if (kernel == null) { throw new ArgumentNullException(nameof(kernel)); }
            return new Device();
        }

        public Model CreateAutoCADModel(GraphicsKernel kernel)
        {
            if (kernel == null) { throw new ArgumentNullException(nameof(kernel)); }
            return new Model();
        }
    }

    /// <summary>
    /// Where views are shown: the stand-in's devices draw nothing.
    /// </summary>
    public class Device : IDisposable
    {
        private readonly List<View> _views = new List<View>();

        internal Device()
        {
        }

        internal Size Size { get; private set; }

        public RendererType DeviceRenderType { get; set; }

        public Color BackgroundColor { get; set; } = Color.Black;

        public void OnSize(Size size) => Size = size;

        public bool Add(View view)
        {
            if (view == null) { throw new ArgumentNullException(nameof(view)); }
            if (_views.Contains(view)) { return false; }
            _views.Add(view);
            view.Device = this;
            return true;
        }

        public bool Erase(View view)
        {
            if (view == null || !_views.Remove(view)) { return false; }
            view.Device = null;
            return true;
        }

        /// <summary>
        /// Redraws the device's views (the stand-in draws nothing).
        /// </summary>
        public void Update()
        {
        }

        public void Dispose()
        {
            foreach (var view in _views) { view.Device = null; }
            _views.Clear();
        }
    }

    /// <summary>
    /// What a view shows is drawn through a model.
    /// </summary>
    public class Model : IDisposable
    {
        internal Model()
        {
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// A view of drawables (a block table record such as model space shows its entities).
    /// </summary>
    public class View : IDisposable
    {
        private readonly List<DBObject> _drawables = new List<DBObject>();

        public VisualStyle VisualStyle { get; set; }

        /// <summary>
        /// The part of its device the view takes, from 0,0 to 1,1 (the stand-in's views take all of it).
        /// </summary>
        public Extents2d ViewportExtents { get; set; } = new Extents2d(new Point2d(0, 0), new Point2d(1, 1));

        internal Device Device { get; set; }

        public bool Add(DBObject drawable, Model model)
        {
            if (drawable == null) { throw new ArgumentNullException(nameof(drawable)); }
            if (model == null) { throw new ArgumentNullException(nameof(model)); }
            if (_drawables.Contains(drawable)) { return false; }
            _drawables.Add(drawable);
            return true;
        }

        public void EraseAll() => _drawables.Clear();

        /// <summary>
        /// The part of the view in the rectangle as a bitmap of the rectangle's size: blank, in its device's
        /// background colour.
        /// </summary>
        public Bitmap GetSnapshot(Rectangle rectangle)
        {
            var bitmap = new Bitmap(rectangle.Width, rectangle.Height);
            using (var graphics = Graphics.FromImage(bitmap))
            {
                graphics.Clear(Device?.BackgroundColor ?? Color.Black);
            }
            return bitmap;
        }

        public void Dispose()
        {
            Device?.Erase(this);
            _drawables.Clear();
        }
    }
}

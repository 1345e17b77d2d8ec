// Stand-in for AutoCAD's editor (AcCoreMgd.dll), written for this project: the current viewport, which the HIVE CMS
// AutoCAD add-in's common utilities read.
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.EditorInput
{
    public partial class Editor
    {
        /// <summary>
        /// The viewport the user works in: none (null), as the stand-in has no viewports (the same as the drawing's
        /// paper space viewport, so out of the Model layout the user is in paper space).
        /// </summary>
        public ObjectId CurrentViewportObjectId => ObjectId.Null;
    }
}

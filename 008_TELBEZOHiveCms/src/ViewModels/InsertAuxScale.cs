namespace TELBEZO.Hive.Cms.ViewModels
{
    /// <summary>
    /// An auxiliary scale the AutoCAD content processor offers (inches, feet) and the multiplier that
    /// BlockInsertData.AuxScale keeps. In the view models' namespace: TELBEZO.Hive.Cms.Shared.Acad.Models, which the
    /// content processor also imports, holds the palette tool's InsertAuxScale enum of the same name.
    /// </summary>
    public class InsertAuxScale
    {
        public int Idx { get; set; }

        public string Measurement { get; set; }

        public double Multiplier { get; set; }
    }
}

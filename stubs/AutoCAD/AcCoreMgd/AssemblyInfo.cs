// Stand-in for AutoCAD's core application API (AcCoreMgd.dll), written for this project: not Autodesk's code.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("AcMgd")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("AeccDbMgd")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("AcadHost")]

// Stand-in for AutoCAD's database API (AcDbMgd.dll), written for this project: not Autodesk's code.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("AcCoreMgd")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("AcMgd")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("AeccDbMgd")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("AcadHost")]

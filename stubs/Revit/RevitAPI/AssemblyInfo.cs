// Stand-in for the Revit API (RevitAPI.dll), written for this project: not Autodesk's code.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("RevitAPIUI")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("RevitHost")]

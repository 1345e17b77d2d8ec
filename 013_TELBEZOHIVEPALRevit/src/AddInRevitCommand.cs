/*
 * Lists the add-in's command identifiers; None comes first, so a default value of this type is
 * None.
 */
namespace TELBEZO.HIVE.PAL.Revit
{
	internal enum AddInRevitCommand
	{
		None,
		Command1,
		Command2
	}
}

/*
 * Names request kinds numbered from zero; None comes first, so a default RequestId is None.
 */
namespace TELBEZO.HIVE.PAL.Revit
{
	public enum RequestId
	{
		None,
		ModelProperties,
		ShowItem,
		DeleteItem,
		ModelHealth,
		CurrentUsers,
		Warnings,
		STC,
		AddIns,
		Links,
		InitLoad,
		Refresh,
		DialogPhases,
		DialogDesignOptions,
		DialogMaterials,
		DialogWorksets,
		Rooms,
		Spaces,
		ShowFamily,
		ShowVport
	}
}

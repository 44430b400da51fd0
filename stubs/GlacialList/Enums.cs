// Stand-in for the enumerations of the third-party GlacialComponents.Controls list control
// (not served by any registry): only the values that Evberen.Netmanage.Controls and
// Evberen.Netmanage.Core use.
namespace GlacialComponents.Controls
{
	public enum SortDirections
	{
		None,
		SortDescending,
		SortAscending,
		Ascending = SortAscending
	}

	public enum CompareDirection
	{
		LeftToRight
	}

	public enum SortTypes
	{
		InsertionSort,
		MergeSort
	}

	public enum ChangedTypes
	{
		ColumnWidthChanged
	}

	public enum GLListRegion
	{
		header,
		client,
		Items = client
	}

	public enum ListStates
	{
		stateNone,
		stateColumnResizing
	}

	public enum GLActivatedEmbeddedTypes
	{
		None,
		TextBox,
		DateTimePicker
	}

	public enum GLControlStyles
	{
		Normal,
		XP
	}

	public enum GLGridLines
	{
		gridNone,
		gridHorizontal,
		gridVertical,
		gridBoth
	}

	public enum GLGridLineStyles
	{
		gridSolid
	}

	public enum GLGridTypes
	{
		gridOnExists,
		gridAlways
	}
}

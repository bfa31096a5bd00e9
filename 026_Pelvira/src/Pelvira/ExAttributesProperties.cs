using System;

namespace Pelvira;

/// <summary>
///   Additional properties of McProperties
/// </summary>
[Flags]
public enum ExAttributesProperties
{
	/// <summary>
	/// Values are spaced bits, so they can be combined with other property flags.
	/// </summary>
	None = 0,

	/// <summary>
	///   Update commands of entity after property changed
	/// </summary>
	RefreshListAfterChange = 1 << 4,

	/// <summary>
	///   Value of this property is updated in real time.
	/// </summary>
	CommandTimeProperty = 1 << 20,

	Readonly = 1 << 0,
	System = 1 << 1,
	EA_CUSTOM_FORMAT = 1 << 2,
	EA_ACCEPTS_STD_DESIGNATION = 1 << 3
,
ReadOnly = Readonly,
CanSort = 1 << 5,
    GiveEditorBrowse = 1 << 6,
    DisplayInData = 1 << 7
}

/*
 * Kinds of property editing control; declared order gives values 0 to 2.
 */
namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
	public enum PropertyControlType
	{
		TextBox,
		TextBoxSlide,
		CheckBox,
	}
}

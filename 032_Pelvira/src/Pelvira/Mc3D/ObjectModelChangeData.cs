namespace Pelvira.Mc3D
{
	/// <summary>
	/// Geom and Pos can be combined; ValidMask is both bits, so masking with it drops unknown bits.
	/// </summary>
	public enum ObjectModelChangeData
	{
		Unknown = 0x00000000,
		Geom = 0x00000001,      // изменились данные для vertices, edges, faces
		Pos = 0x00000002,       // компонента сдвинулась, сохранив геометрию
		ValidMask = 0x00000003  // все возможные флаги
	}
}

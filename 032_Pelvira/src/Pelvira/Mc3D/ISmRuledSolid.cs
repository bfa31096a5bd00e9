/*
 * Extends ISmRuledBase with an extrusion type and read-only angle and height variable IDs. The gap
 * value is reached through a Get/Set method pair.
 */
namespace Pelvira.Mc3D
{
	public interface ISmRuledSolid : ISmRuledBase
	{
		SheetSolidRuledExtrusionType ExtrusionType { get; set; }
		McObjectId AngleVarID { get; }
		McObjectId HeightVarID { get; }
		double GetGapValue();
		void SetGapValue(double value);
	}
}

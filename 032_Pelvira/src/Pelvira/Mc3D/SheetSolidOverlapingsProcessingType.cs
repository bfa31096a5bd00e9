/*
 * noProcessing through offset are 0 to 3, and Automatic through WithoutOverlap continue at 4 to 8.
 */
namespace Pelvira.Mc3D
{
	public enum SheetSolidOverlapingsProcessingType
	{
		noProcessing,
		automaticAnglesCutting,
		automaticCuttingByWidth,
		offset
	    , Automatic, ByMaxWidth, ByUser, WithGap, WithoutOverlap // names 012 uses
	}
}

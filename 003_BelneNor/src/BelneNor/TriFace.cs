/*
 * Forwards the cube, the count's raw value and the step data's native pointer to StepDataTune,
 * returning its result.
 */
using System.Runtime.InteropServices;

namespace BelneNor
{
	public static class TriFace
	{
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe static bool StepDataTune(MbCube cube, SizeT count, MbStepData stepData)
		{
			global::MbStepData* nPtr = stepData.NPtr;
			return Module1.StepDataTune(cube.NPtr, count.Value, nPtr);
		}
	}
}

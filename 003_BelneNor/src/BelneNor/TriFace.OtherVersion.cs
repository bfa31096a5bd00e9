namespace BelneNor
{
    /// <summary>
    /// This class implements a method used to process array of steps (MbCube and MbStepData) after TriFace processing
    /// </summary>
    public static class TriFace
    {
        /// <summary>
        /// The method tunes steps: removes steps with big tangential errors, reorders steps to make sequence of steps monotonic, adjusts upper und lower bounds.
        /// </summary>
        /// <param name="cube">Steps</param>
        /// <param name="count">Number of steps</param>
        /// <param name="stepData">Step data - result of TriFace processing</param>
        /// <returns>Whether the steps are tuned successfully</returns>
        public static unsafe bool StepDataTune(/*NOT PURE PTR*/MbCube cube, SizeT count, /*NOT PURE PTR*/MbStepData stepData)
        {
            // The native pointer is read before the call, so stepData must already wrap a native
            // object; cube is passed straight through as the start of the step array.
            global::MbStepData* stepDataPtr = stepData.NPtr;
            // Count is passed as the length of the cube array, so it must not exceed the number of
            // steps the cube pointer actually reaches.
            bool __retVal = global::Module1.StepDataTune(cube.NPtr, count.Value, stepDataPtr);
            return __retVal;
        }
    }
}

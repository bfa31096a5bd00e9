// Stand-in for the native expression-value array (mcsExValueArray) behind 004's ExValueCollection.
// There is no native engine here: the array is empty.
internal partial class Module1
{
    internal static unsafe int ExValueArrayCount(mcsExValueArray* arr) => 0;

    internal static unsafe Pelvira.Parser.ExValue ExValueArrayGet(mcsExValueArray* arr, int index) =>
        throw new System.ArgumentOutOfRangeException(nameof(index));

    internal static unsafe Pelvira.Parser.ExValue ExValueArrayFind(mcsExValueArray* arr, string name) => null;

    internal static unsafe void ExValueArraySet(mcsExValueArray* arr, int index, Pelvira.Parser.ExValue value) =>
        throw new System.ArgumentOutOfRangeException(nameof(index));
}

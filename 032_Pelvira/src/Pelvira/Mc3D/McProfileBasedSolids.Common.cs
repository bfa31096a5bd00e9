namespace Pelvira.Mc3D
{
    using System.Runtime.InteropServices;
    using Pelvira.Geometry;

    /// <summary>
    /// Направление построения элемента
    /// </summary>
    public enum FeatureExtentDirection
    {
        /// <summary>
        /// Не определено
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Только положительное направление
        /// </summary>
        Positive = 1,

        /// <summary>
        /// Только отрицательное направление
        /// </summary>
        Negative = 2,

        /// <summary>
        /// По обеим направлениям
        /// </summary>
        Symmetric = 3,

        /// <summary>
        /// По разным направлениям (для правила "Через Два Объекта")
        /// </summary>
        Different = 4
    }

    /// <summary>
    /// 184-byte opaque block. Its size must match the native edge-common object.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 184)]
    [global::System.Runtime.CompilerServices.NativeCppClass]
    [global::System.Runtime.CompilerServices.UnsafeValueType]
    internal struct NativeEdgeCommon
    {
        #pragma warning disable 169
        private long alignment;
    }
}

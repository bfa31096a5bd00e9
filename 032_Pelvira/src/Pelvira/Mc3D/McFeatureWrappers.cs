namespace Pelvira.Mc3D
{
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Состояние элемента истории построения
    /// </summary>
    public enum HistoryItemStatus
    {
        /// <summary>
        /// Explicit values: add new states at the end and never renumber. Unknown is 0, so a
        /// default value means Unknown.
        /// </summary>
        Unknown = 0,
        Ok = 1,
        Error = 2,
        NeedUpdate = 3,
        Suppressed = 4,
        Erased = 5,
        Warn = 6,
        IsInAssembly = 7
        }

    /// <summary>
    /// Базовый элемент листового тела.
    /// </summary>
    public interface ISmFeature
    {
        /// <summary>
        /// Элемент построения.
        /// </summary>
        FeatureEntity FeatureEnt { get; }

        /// <summary>
        /// Тело, которому принадлежит элемент.
        /// </summary>
        Mc3dSolid Solid { get; }
    }
}

/*
 * Gives constraint kinds fixed codes 0 to 9.
 */
namespace Pelvira.Mc3D
{
    /// <summary>
    /// Задание типов контрейнтов.
    /// </summary>
    public enum Constraint3dType
    {
        Unk = 0,
        Insert = 1,
        Mate = 2,
        Angle = 3,
        Fixation = 4,
        Tangent = 5,
        Symmetry = 6,
        LinearPattern = 7,
        CircPattern = 8,
        MirrorPattern = 9,
        /// <summary>
        /// cnsAngle is a second name for code 3, so Enum.ToString on 3 may return either name.
        /// </summary>
        cnsAngle = Angle
    }
}

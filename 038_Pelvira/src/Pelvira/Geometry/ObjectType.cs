namespace Pelvira.Geometry
{
    /// <summary>
    /// Перечисление типов штриховки
    /// </summary>
    public enum ObjectType
    {
        /// <summary>
        /// Штриховка для объекта DBHatch
        /// </summary>
        HatchObject,
        /// <summary>
        /// Градиентная заливка для объекта DBHatch
        /// </summary>
        GradientObject,
        /// <summary>
        /// Закрашенный прямоугольник для объекта DBWipeout
        /// </summary>
        WipeoutObject
    }
}

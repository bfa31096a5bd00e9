namespace SystemVariable
{
    /// <summary>
    /// The result-buffer type codes of a variable's primary type that pick its editor: colour,
    /// 3D (WCS) and 2D (UCS) points, angles, text; Other stands for no variable.
    /// </summary>
    public enum ResultBufferTypes : short
    {
        Other = 5000,
        Real = 5001,
        UcsPoint = 5002,
        Angle = 5004,
        String = 5005,
        Orientation = 5008,
        WcsPoint = 5009,
        Color = 5011
    }
}

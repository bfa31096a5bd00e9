namespace Pelvira.Mc3D
{
    /// <summary>
    /// I3dQueryable
    /// </summary>
    public interface I3dQueryable
    {
        /// <summary>
        /// Получить SolidBody объекта.
        /// </summary>
        /// <returns>SolidBody.</returns>
        SolidBody GetSolidBody();
    }
}

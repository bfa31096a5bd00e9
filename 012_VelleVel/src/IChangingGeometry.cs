namespace VelleVel
{
    /// <summary>
    /// Интерфейс для проверки изменения данных при редактировании объекта
    /// </summary>
    public interface IChangingGeometry
    {
        /// <summary>
        /// Параметры изменились
        /// </summary>
        bool GeomChanged { get; set; }

        /// <summary>
        /// Обновление флага проверки исходных данных
        /// </summary>
        void SetDataChangeFlag();
    }

}

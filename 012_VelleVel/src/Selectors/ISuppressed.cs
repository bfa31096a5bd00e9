namespace VelleVel.Selectors
{
    /// <summary>
    /// Редактор для объекта, который может выключаться при построении команд
    /// </summary>
    internal interface ISuppressed
    {
        /// <summary>
        /// Подавить редактор сейчас 
        /// </summary>
        void SuppressNow();
        
        /// <summary>
        /// Включить редактор сейчас
        /// </summary>
        void UnsuppressNow();
        
        /// <summary>
        /// Записан способ построения фичи (для элементов расширения)
        /// </summary>
        public bool CreateModeFeature { get; }
    }
}

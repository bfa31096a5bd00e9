namespace lanneren.Drive.DataTransferObjects
{
    /// <summary>
    /// Значение атрибута
    /// </summary>
    public class AttributeDto
    {
        /// <summary>
        /// Код атрибута (AttributeDef.Name)
        /// </summary>
        public string AttributeDefName { get; set; }

        /// <summary>
        /// Описание атрибута
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Пустое значение (не заполнено)
        /// </summary>
        public bool Empty { get; set; }

        public string ClassifierCode { get; set; }

        /// <summary>
        /// Typed as object, so value types arrive boxed and callers must cast.
        /// </summary>
        public object Value { get; set; }
    }
}

using System.Collections.Generic;
using Xbim.Ifc4.Interfaces;


namespace SimpleBim.Internal
{
    /// <summary>
    /// Базовый класс для типовых типов
    /// </summary>
    public class ProductType : BaseType
    {
        internal ProductType(Model model, IIfcTypeObject ifc) : base(model, ifc) { }
        internal ProductType(Model model) : base(model) { }
        /// <summary>
        /// Получает обертку объекта модели, реализующую интерфейс IIfcTypeProduct стандарта IFC
        /// </summary>
        internal IIfcTypeProduct Native
        {
            get
            {
                // Null when the wrapped object is not a type product; the private helpers below
                // dereference it, so they assume it is set.
                if (_NativeIfcObject is IIfcTypeProduct)
                    return _NativeIfcObject as IIfcTypeProduct;

                return null;
            }
        }
        /// <summary>
        /// Добавляет дополнительные представления
        /// </summary>
        /// <param name="representations">Коллекция представлений</param>
        protected void InitCommonRepresentations(IEnumerable<IIfcRepresentation> representations)
        {
            // A null collection is treated as empty.
            if (representations != null)
                foreach (IIfcRepresentation rep in representations)
                    SetRepresentation(rep);
        }
        /// <summary>
        /// Добавляет дополнительные наборы свойств
        /// </summary>
        /// <param name="pSets">Коллекция наборов свойств</param>
        protected void InitCommonPropertySets(IEnumerable<IIfcPropertySetDefinition> pSets)
        {
            // A null collection is treated as empty.
            if (pSets != null)
                foreach (IIfcPropertySetDefinition pSet in pSets)
                    AddPropertySet(pSet);
        }
        /// <summary>
        /// Добавляет коллекцию свойств
        /// </summary>
        /// <param name="pSet">Экземпляр, наследованный от IIfcPropertySetDefinition стандарта IFC</param>
        private void AddPropertySet(IIfcPropertySetDefinition pSet)
        {
            // Assumes Native is not null; a wrapper without a type product throws here.
            Native.HasPropertySets.Add(pSet);
        }
        /// <summary>
        /// Устанавливает дополнительное представление
        /// </summary>
        /// <param name="rep">Экземпляр, наследованный от IIfcRepresentation</param>
        private void SetRepresentation(IIfcRepresentation rep)
        {
            // Each representation is wrapped in its own new map before it is attached to the type.
            IIfcRepresentationMap map = IfcCreator.RepresentationMap(Model, rep, null);
            Native.RepresentationMaps.Add(map);
        }
        /// <summary>
        /// Добавляет коллекцию свойств
        /// </summary>
        /// <param name="pSet">Экземпляр, наследованный от IIfcPropertySetDefinition стандарта IFC</param>
        private static void AddPropertySet(Model model, IIfcTypeProduct type, IIfcPropertySetDefinition pSet)
        {
            type.HasPropertySets.Add(pSet);
        }
        /// <summary>
        /// Устанавливает дополнительное представление
        /// </summary>
        /// <param name="rep">Экземпляр, наследованный от IIfcRepresentation</param>
        private static void SetRepresentation(Model model, IIfcTypeProduct type, IIfcRepresentation rep)
        {
            IIfcRepresentationMap map = IfcCreator.RepresentationMap(model, rep, null);
            type.RepresentationMaps.Add(map);
        }
        /// <summary>
        /// Возвращает коллекцию материалов для объекта
        /// </summary>
        public MaterialCollection Materials
        {
            get
            {
                // Builds a fresh collection on every read from the materials associated with
                // Native.
                return MaterialCollection.Create(Model.RelationHelper.HasAssociatedMaterial(this.Native), Model);
            }
        }
    }
}

using System;
using System.Collections.Generic;

namespace Pelvira.Ifc
{
    /// <summary>
    /// Реализует контейнер трехмерных объектов для построения BIM модели IFC
    /// </summary>
    public class IfcItemsContainter : Pelvira.Bim.IIfcItemsContainter
    {
        /// <summary>
        /// Keyed by item id, so the container holds at most one item per id.
        /// </summary>
        private Dictionary<Guid, Pelvira.Bim.IfcItem> _mapItems;

        /// <summary>
        /// Конструктор
        /// </summary>
        public IfcItemsContainter()
        {
            _mapItems = new Dictionary<Guid, Pelvira.Bim.IfcItem>();
        }
        /// <summary>
        /// Добавляет объект в контейнер
        /// </summary>
        /// <param name="item">Элемент</param>
        public void Add(Pelvira.Bim.IfcItem item)
        {
            if (item == null)
                return;

            // A second item with an id already present is ignored; the first one added is kept.
            if (_mapItems.ContainsKey(item.Id))
                return;

            _mapItems.Add(item.Id, item);
        }
        /// <summary>
        /// Удаление объекта из контейнера
        /// </summary>
        /// <param name="item">Элемент</param>
        public void Remove(Pelvira.Bim.IfcItem item)
        {
            if (item == null)
                return;

            // Removal is by id only, so any item with the same id is removed.
            if (!_mapItems.ContainsKey(item.Id))
                return;

            _mapItems.Remove(item.Id);
        }
        /// <summary>
        /// Получает элемент контейнера по идентификатору
        /// </summary>
        /// <param name="id">Уникальный идентификатор</param>
        /// <returns>Найденный элемент или <see langword="null" />, если элемент не найден.</returns>
        public Pelvira.Bim.IfcItem Get(Guid id) 
        {
            Pelvira.Bim.IfcItem item;
            // Unknown ids give null instead of throwing.
            return _mapItems.TryGetValue(id, out item) ? item : null;
        }
        /// <summary>
        /// Получает перечисление объектов контейнера
        /// </summary>
        public virtual ICollection<Pelvira.Bim.IfcItem> Items
        {
            // This is a live view of the dictionary values, so later adds and removals show up in
            // it.
            get { return _mapItems.Values; }
        }
    }
}

using System;
using System.ComponentModel;
using System.Linq;
using Pelvira.Architecture;
using Pelvira.Architecture.Ifc;
using SimpleBim;
using Pelvira.Bim;
using Pelvira.Ifc.IfcViewer.Tools;

namespace Pelvira.Ifc.IfcViewer
{
    /// <summary>
    /// Адаптер для IFC-файла
    /// </summary>
    internal class IfcModelAdapter
    {
        private readonly IConverter<BaseObject, IfcItem> _converter;
        private float _totalProgress;
        private float _lastNotifiedProgress;
        private SolutionNode _solutionNode;
        private Pelvira.Architecture.Ifc.IfcImportAdapter _ifcArchImportAdapter = null;
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="converter">Конвертер IFC-объектов к объекту IfcItem для статистики импорта</param>
        public IfcModelAdapter(IConverter<BaseObject, IfcItem> converter, SolutionNode solutionNode, Pelvira.Architecture.Ifc.IfcImportAdapter ifcArchImportAdapter)
        {
            _converter = converter;
            _solutionNode = solutionNode;
            _ifcArchImportAdapter = ifcArchImportAdapter;
        }
        /// <summary>
        /// Происходит при обновлении прогресса преобразования
        /// </summary>
        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        /// <summary>
        /// Вызывает событие ProgressChanged
        /// </summary>
        /// <param name="e">Аргументы события</param>
        protected virtual void OnProgressChanged(ProgressChangedEventArgs e)
        {
            var handler = ProgressChanged;
            if (handler != null) handler(this, e);
        }
        /// <summary>
        /// Конвертирует объект
        /// </summary>
        /// <param name="ifcObject">IFC-объект</param>
        /// <param name="container">Контейнер coздаваемых объектов IfcItems со всеми создаваемыми объектами IfcItems. Если задан <see cref="IIfcItemsContainter"/>,
        /// то в него будет добавлен также и текущий созданный объект IfcItem. Если значение <see langword="null"/>, то 
        /// простое копирование атрибутов из IFC-объекта (cписки <see cref="IfcItem.ChildrenIds"/> и <see cref="IfcItem.Properties"/>)</param>
        /// <param name="progressStep">На какую долю необходимо увеличить общий прогресс преобразования</param>
        /// <returns>Созданный и заполненный объект IfcItem</returns>
        private IfcItem Convert(BaseObject ifcObject, IIfcItemsContainter container, float progressStep, ArchNodeBase ownerNode)
        {
            // A null result skips the whole subtree, and that subtree's progress share is never
            // added.
            IfcItem item = _converter.Convert(ifcObject);
            if (item != null)
            {
                //конвертируем детей
                BaseObject[] children = ifcObject.Children<BaseObject>(false, true).ToArray();
                // Children are read once into an array so the progress step can be split by their
                // count.
                if (children.Any())
                {
                    // The parent's share is split evenly among its children, for example 1 over 4
                    // children gives 0.25 each, and 0.25 over 5 grandchildren gives 0.05 each.
                    var itemProgressStep = progressStep / children.Length;
                    foreach (var child in children)
                    {
                        //api_sample_architecture
                        ArchNodeBase childOwnerNode = null;
                        if (_ifcArchImportAdapter != null)
                        {
                            // The node is created before the child is converted, so its own
                            // children are attached under it.
                            childOwnerNode = _ifcArchImportAdapter.ImportArchNode(ownerNode, child);
                        }
                        //конец api_sample_architecture


                        IfcItem childItem = Convert(child, container, itemProgressStep, childOwnerNode);
                        if (childItem != null)
                        {
                            // The parent id is set only after the child's subtree has been
                            // converted.
                            childItem.ParentId = item.Id;
                            item.ChildrenIds.Add(childItem.Id);
                        }
                    }
                }
                else
                    AddToTotalProgress(progressStep);

                // The parent is added after all its children, so items go into the container in
                // post-order.
                if (container != null)
                    container.Add(item);
            }
            return item;
        }

        /// <summary>
        /// Конвертирует <see cref="SimpleBim.Model"/> из библиотеки SimpleBim в иерархическую структуру данных <see cref="IfcItem"/>
        /// </summary>
        /// <param name="model">Модель, представленная в IFC-структуре данных</param>
        /// <param name="container">Контейнер создаваемых объектов IfcItems со всеми создаваемыми объектами IfcItems. Если задан <see cref="IIfcItemsContainter"/>,
        /// то в него будет добавлен также и текущий созданный объект</param>
        /// <returns>Корневой элемент иерархической структуры данных с объектами IfcItem или <see langword="null"/> в случае, если не удалось
        /// преобразовать<see cref="SimpleBim.Model"/></returns>
        public IfcItem Import(SimpleBim.Model model, IIfcItemsContainter container)
        {
            // Progress is reset so that a repeated import starts again from zero.
            _totalProgress = 0;
            _lastNotifiedProgress = 0;

            IfcItem item = null;
            if (model != null)
            {
                Project project = model.Project;
                if (project != null)
                {
                    //api_sample_architecture
                    ArchNodeBase projectArchNode = null;
                    if (_ifcArchImportAdapter != null)
                    {
                        projectArchNode = _ifcArchImportAdapter.ImportArchNode(_solutionNode, project);
                    }
                    //конец api_sample_architecture

                    item = Convert(project, container, 1, projectArchNode);
                    // File properties are added only when Convert returned a root item.
                    if (item != null)
                    {
                        item.Properties.Add(new IfcProperty("FileName", model.FileName));
                        // Reading the file time is best effort; any failure is swallowed and the item
                        // is kept without this property.
                        try
                        {
                            if (System.IO.File.Exists(model.FileName))
                            {
                                DateTime modifiTime = System.IO.File.GetLastWriteTimeUtc(model.FileName);
                                item.Properties.Add(new IfcProperty("IfcFileLastModificationUtcTime", modifiTime));
                            }

                        }
                        catch (Exception)
                        {
                        }
                    }

                }
            }

            // Always reports 100 at the end, even when there was no model or project, or when
            // rounding kept the last report lower.
            OnProgressChanged(new ProgressChangedEventArgs(100, null));

            return item;
        }

        #region Progress

        /// <summary>
        /// Добавляет к общему прогрессу преобразования указанную долю
        /// </summary>
        /// <param name="progressIncrement">Доля, на которую увеличится общий прогресс преобразования</param>
        private void AddToTotalProgress(float progressIncrement)
        {
            // Reports only when progress has grown by more than 0.1, which limits events to about
            // ten per import.
            const double epsilon = 0.1;
            _totalProgress += progressIncrement;
            if (_totalProgress - _lastNotifiedProgress > epsilon)
            {
                _lastNotifiedProgress = _totalProgress;
                // Turns the 0 to 1 fraction into a percentage, for example 0.37 becomes 37.
                OnProgressChanged(new ProgressChangedEventArgs((int)(_totalProgress * 100), null));
            }
        }

        #endregion
    }
}

/*
 * Saves and restores layout state in the current user's registry for any Window or UserControl
 * that has a non-empty StoreName attached. When such a control loads, it reads values from its
 * registry key. When it unloads, it writes them back. Logical descendants that also carry a
 * StoreName are handled first, in one shared RegStorage. Grid column and row definitions store
 * their sizes under their own StoreName. Each element also gets a bubbling Load or Save routed
 * event, so other code can read or write its own values in the same storage.
 */
using System;
using Microsoft.Win32;
using Pelvira.Wpf.Extensions;
using Renlelia.Settings;
using Pelvira.Wpf.Controls;
using System.Windows;
using System.Windows.Controls;
using Pelvira.AplicationServices;

namespace Pelvira.Wpf.AttachedProperties
{
    /// <summary>
    /// Хранилище настроек в реестре
    /// </summary>
    public static class RegistryStorage
    {
        #region StoreName - отвечает за уникальное имя в хранилище.        
        /// <summary>
        /// The owner type given at registration is McWindow, not this class. A non-empty value has
        /// two roles: on a Window or UserControl it names the registry subkey, and on a descendant
        /// it names the entry inside the parent's storage.
        /// </summary>
        public static readonly DependencyProperty StoreNameProperty =
            DependencyProperty.RegisterAttached("StoreName", typeof(string), typeof(McWindow), new PropertyMetadata(StoreNameChanged));


        /// <summary>
        /// A null target gives null, and SaveOrLoadProperties treats null as having nothing to
        /// store.
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(DependencyObject))]
        public static string GetStoreName(DependencyObject target)
        {
            if (target != null)
            {
                return (string)target.GetValue(RegistryStorage.StoreNameProperty);
            }

            return null;
        }


        public static void SetStoreName(DependencyObject target, string name)
        {
            if (target != null)
            {
                target.SetValue(RegistryStorage.StoreNameProperty, name);
            }
        }
        #endregion


        /// <summary>
        /// Обробатывает изменения аттачед-свойства StoreName, добавляя или удаляя обработчики событий загрузки и выгрузки, если объект является окном или пользовательским элементом управления.
        /// </summary>
        /// <param name="d">Объект, для свойства которого вызван обработчик изменения.</param>
        /// <param name="e">Сокращенные данные событий, содержащие изменившее значение.</param>
        private static void StoreNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only windows and user controls get Loaded and Unloaded hooks. On any other element
            // the value is only read as a key during the parent's pass.
            if (d is Window || d is UserControl)
            {
                var control = (FrameworkElement)d;
                string storeName = (string)e.NewValue;
                // Setting a null or empty name unsubscribes. Setting any non-empty name
                // subscribes.
                if (!string.IsNullOrEmpty(storeName))
                {
                    control.Loaded += OnControlLoaded;
                    control.Unloaded += OnControlUnloaded;
                }
                else
                {
                    control.Loaded -= OnControlLoaded;
                    control.Unloaded -= OnControlUnloaded;
                }
            }
        }


        #region Save event - событие для реализации простого механизма сохранения в другие форматы хранения, отличные от реестра.
        /// <summary>
        /// The event bubbles, so a handler attached to a window also receives Save events raised on
        /// UIElements inside it. Every handler in one pass gets the same RegStorage.
        /// </summary>
        public static readonly RoutedEvent SaveEvent =
            EventManager.RegisterRoutedEvent("Save", RoutingStrategy.Bubble, typeof(RegistryStorageOperationEventHandler), typeof(RegistryStorage));


        /// <summary>
        /// Добавить обработчик сохранения.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="handler"></param>
        public static void AddSaveHandler(UIElement d, RegistryStorageOperationEventHandler handler)
        {
            if (d != null)
                d.AddHandler(RegistryStorage.SaveEvent, handler);
        }


        /// <summary>
        /// Удалить обработчик сохранения.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="handler"></param>
        public static void RemoveSaveHandler(UIElement d, RegistryStorageOperationEventHandler handler)
        {
            if (d != null)
                d.RemoveHandler(RegistryStorage.SaveEvent, handler);
        }


        /// <summary>
        /// Raises nothing unless the element is a UIElement. Grid column and row definitions are
        /// not UIElements, so for them only SaveOrLoadDefinitionBase runs.
        /// </summary>
        static void RaiseSaveEvent(DependencyObject d, RegStorage storage)
        {
            if (d is UIElement)
                ((UIElement)d).RaiseEvent(new RegistryStorageOperationEventArgs(storage) { RoutedEvent = SaveEvent });
        }
        #endregion


        #region Load event - событие для реализации простого механизма загрузки из других форматов хранения, отличных от реестра.
        /// <summary>
        /// Mirrors SaveEvent and is raised from the Loaded pass instead of the Unloaded pass.
        /// </summary>
        public static readonly RoutedEvent LoadEvent =
            EventManager.RegisterRoutedEvent("Load", RoutingStrategy.Bubble, typeof(RegistryStorageOperationEventHandler), typeof(RegistryStorage));


        /// <summary>
        /// Добавить обработчик загрузки.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="handler"></param>
        public static void AddLoadHandler(UIElement d, RegistryStorageOperationEventHandler handler)
        {
            if (d != null)
                d.AddHandler(RegistryStorage.LoadEvent, handler);
        }


        /// <summary>
        /// Удалить обработчик загрузки.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="handler"></param>
        public static void RemoveLoadHandler(UIElement d, RegistryStorageOperationEventHandler handler)
        {
            if (d != null)
                d.RemoveHandler(RegistryStorage.LoadEvent, handler);
        }


        static void RaiseLoadEvent(DependencyObject d, RegStorage storage)
        {
            if (d is UIElement)
                ((UIElement)d).RaiseEvent(new RegistryStorageOperationEventArgs(storage) { RoutedEvent = LoadEvent });
        }
        #endregion


        #region Обработчики методов загрузки и выгрузки окон и пользовательских элементов управления.
        /// <summary>
        /// Loaded reads the stored values back (save is false).
        /// </summary>
        static void OnControlLoaded(object sender, RoutedEventArgs e)
        {
            SaveOrLoadProperties(sender as DependencyObject, false);
        }


        /// <summary>
        /// Unloaded writes the current values (save is true).
        /// </summary>
        static void OnControlUnloaded(object sender, RoutedEventArgs e)
        {
            SaveOrLoadProperties(sender as DependencyObject, true);
        }
        #endregion


        /// <summary>
        /// Сохраняет или загружает свойства объекта в хранилище реестра.
        /// </summary>
        /// <param name="d">Объект, свойства которого необходимо сохранить или загрузить.</param>
        /// <param name="save">True, если необходимо сохранить свойства; false, если необходимо загрузить их.</param>
        static void SaveOrLoadProperties(DependencyObject d, bool save)
        {
            // sender is null here when it was not a DependencyObject.
            if (d == null)
            {
                return;
            }

            // Получаем уникальное имя для объекта из хранилища реестра.
            string storeName = GetStoreName(d);

            // Если уникальное имя отсутствует, то завершаем выполнение метода.
            if (string.IsNullOrEmpty(storeName))
            {
                return;
            }

            // Предикат, который будет использоваться для поиска дочерних объектов.
            Predicate<DependencyObject> predicate = d0 => !string.IsNullOrEmpty(GetStoreName(d0));
            // Получаем все дочерние логические объекты, которые соответствуют предикату.
            var children = d.FindLogicalChildren(predicate);

            // Если коллекция дочерних объектов не получена, то завершаем выполнение метода.
            if (children == null)
            {
                return;
            }


            // Any exception is caught here and passed to McContext.DebugOutputMessage, so it does
            // not propagate into WPF, though the rest of the pass stops. This covers opening the
            // storage, converting a grid length and running a handler. For example, the StoreName
            // "Main" gives the key McContext.GetDataPath(Localize) + "\UI Data\Main" under
            // HKEY_CURRENT_USER.
            try
            {
                // Указываем полный путь к данным пользовательского интерфейса.
                RegStorage storage =
                    new RegStorage(McContext.GetDataPath(McContext.DataPathType.Localize) + @"\UI Data\" + storeName, RegistryHive.CurrentUser);
                // All children share the parent's storage. Each child's entry is keyed by that
                // child's own StoreName, so two children with the same name overwrite each other's
                // entry.
                foreach (var child in children)
                {
                    // A definition also reaches the Raise calls below, but they do nothing for it
                    // because it is not a UIElement.
                    if (child is DefinitionBase)
                    {
                        SaveOrLoadDefinitionBase((DefinitionBase)child, storage, save);
                    }


                    if (save)
                    {
                        RaiseSaveEvent(child, storage);
                    }
                    else
                    {
                        RaiseLoadEvent(child, storage);
                    }
                }


                // The root element is raised last. Its handlers therefore run after every child
                // entry has been written or read.
                if (save)
                {
                    RaiseSaveEvent(d, storage);
                }
                else
                {
                    RaiseLoadEvent(d, storage);
                }
            }
            catch (Exception err)
            {
                McContext.DebugOutputMessage(err);
            }
        }


        /// <summary>
        /// 保存或者读取网格的大小信息 
        /// </summary>
        /// <param name="definitionBase"></param>
        /// <param name="storage">保存网格大小的注册表存储</param>
        /// <param name="save"></param>
        static void SaveOrLoadDefinitionBase(DefinitionBase definitionBase, RegStorage storage, bool save)
        {
            // Silently skips a null definition or a null storage.
            if (definitionBase == null || storage == null)
            {
                return;
            }
            if (save)
            {
                //Realize conversion between GridLength and string
                GridLength? gridLength = null;
                // The Mc checks come before the plain Column and Row checks. So for an object
                // matching both, OriginWidth or OriginHeight is saved rather than Width or Height.
                if (definitionBase is McColumnDefinition)
                {
                    gridLength = ((McColumnDefinition)definitionBase).OriginWidth;
                }
                else if (definitionBase is ColumnDefinition)
                {
                    gridLength = ((ColumnDefinition)definitionBase).Width;
                }
                else if (definitionBase is McRowDefinition)
                {
                    gridLength = ((McRowDefinition)definitionBase).OriginHeight;
                }
                else if (definitionBase is RowDefinition)
                {
                    gridLength = ((RowDefinition)definitionBase).Height;
                }


                // A definition of any other type leaves gridLength null, so nothing is written.
                // GridLengthConverter writes strings such as "2*" for two star units, "150" for
                // 150 pixels and "Auto".
                if (gridLength.HasValue)
                {
                    GridLengthConverter gridLengthConvert = new GridLengthConverter();
                    storage[GetStoreName(definitionBase)] = gridLengthConvert.ConvertToString(gridLength);
                }
            }


            else//LOAD
            {
                // The key is non-empty because only children whose StoreName is non-empty reach
                // this method.
                string key = GetStoreName(definitionBase);
                if (storage.ContainsKey(key))
                {
                    // Entries that are not strings, or that are empty, leave the size unchanged.
                    // Malformed text makes ConvertFromString throw, and the catch in
                    // SaveOrLoadProperties handles it.
                    if (storage[key] is string gridLengthString)
                    {
                        if (!string.IsNullOrEmpty(gridLengthString))
                        {
                            GridLength gridLength = (GridLength)new GridLengthConverter().ConvertFromString(gridLengthString);
                            // On load the value goes to Width or Height, even for the Mc
                            // definitions whose OriginWidth or OriginHeight was saved.
                            if (definitionBase is ColumnDefinition)
                            {
                                ((ColumnDefinition)definitionBase).Width = gridLength;
                            }
                            else if (definitionBase is RowDefinition)
                            {
                                ((RowDefinition)definitionBase).Height = gridLength;
                            }
                        }
                    }
                }
            }
        }
    };


    /// <summary>
    /// Аргументы события RegistryStorageOperationEventHandler.
    /// </summary>
    public class RegistryStorageOperationEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// The storage opened for the current pass. Handlers use it to read or write their own
        /// entries next to the grid sizes.
        /// </summary>
        private RegStorage _storage;


        public RegistryStorageOperationEventArgs(RegStorage storage)
        {
            _storage = storage;
        }


        public RegStorage Storage
        {
            get
            {
                return _storage;
            }
        }
    }
}

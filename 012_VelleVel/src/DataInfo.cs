using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Media;
using VelleVel.Resources;

namespace VelleVel
{
    /// <summary>
    /// Динамически присоединяемые данные
    /// </summary>
    public class DataInfo
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="commandId">Идентификатор команды</param>
        /// <param name="localName">Имя элемента</param>
        /// <param name="value">Значение</param>
        /// <param name="imageSource">Иконка</param>
        public DataInfo(int commandId, string localName, object value, ImageSource imageSource = null)
        {
            CommandId = commandId;
            LocalName = localName;
            Value = value;
            ImageSource = imageSource;
        }      

        /// <summary>
        /// Иконка
        /// </summary>
        public ImageSource ImageSource { get; private set; }

        /// <summary>
        /// Идентификатор команды
        /// </summary>
        public int CommandId { get; private set; }

        /// <summary>
        /// Имя соответствующее текущему языку
        /// </summary>
        public string LocalName { get; private set; }

        /// <summary>
        /// Значение
        /// </summary>
        public object Value { get; private set; }

        /// <summary>
        /// Создать список элементов <see cref="DataInfo"/> из <see cref="Enum"/>.
        /// </summary>
        /// <typeparam name="T">Тип перечисления <see cref="Enum"/>.</typeparam>
        /// <param name="data">Элементы присоединяемые к перечислениям.</param>
        /// <param name="prefixName">Префикс имя элемента.<br/>
        /// Ключ запроса к ресурсам имеет вид: <i>префикс имени</i> + <i>имя элемента</i>.</param>
        /// <returns>Список элементов <see cref="DataInfo"/>.</returns>
        public static List<DataInfo> CreateFromEnum<T>(string prefixName = "", params T[] data)
        {
            // An empty params array lists every member of the enum.
            return CreateFromEnum(typeof(T), prefixName, data.Cast<object>());
        }

        /// <summary>
        /// Создать список элементов <see cref="DataInfo"/> из <see cref="Enum"/>.
        /// </summary>
        /// <param name="data">Элементы присоединяемые к перечислениям.</param>
        /// <param name="enumType">Тип перечисления - <see cref="Enum"/>.</param>
        /// <param name="prefixName">Префикс имя элемента.<br/>
        /// Ключ запроса к ресурсам имеет вид: <i>префикс имени</i> + <i>имя элемента</i>.</param>
        /// <returns>Список элементов <see cref="DataInfo"/>.</returns>
        public static List<DataInfo> CreateFromEnum(Type enumType, string prefixName = "", IEnumerable<object> data = null)
        {
            // The type is checked before anything is read from resources.
            if (!enumType.IsEnum)
            {
                throw new ArgumentException(string.Format("Тип '{0}' должен быть перечислением.", enumType), Pelvira.Util.GetNameOf(() => data));
            }

            // A null item in data throws NullReferenceException from GetType, not
            // ArgumentException.
            if(data != null && data.Any(x => x.GetType() != enumType))
            {
                throw new ArgumentException(string.Format("Тип данных не соответствует типу '{0}'", enumType), Pelvira.Util.GetNameOf(() => data));
            }

            // A null or empty data argument falls back to all members in Enum.GetValues order.
            // Otherwise the caller's order and any duplicates are kept.
            IEnumerable<object> values = data != null && data.Any() ? data : Enum.GetValues(enumType).Cast<object>();

            // Localized names are looked up in the Strings resources for the current UI culture.
            var resourceManager = new System.Resources.ResourceManager(typeof(Strings));
            List<DataInfo> result = new List<DataInfo>();
            foreach (object item in values)
            {
                // The same key drives both the display name and the command id, for example prefix
                // "enum_" and member Foo give the key "enum_Foo".
                string key = prefixName + item?.ToString();
                // When the key is missing from the resources, the member name itself is shown.
                string localName = resourceManager.GetString(key) ?? item.ToString();
                int iD = SmCommandId.GetIdByName(key);
                result.Add(new DataInfo(iD, localName, item));
            }

            return result;
        }
    }
}

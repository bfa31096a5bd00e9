/*
 * Holds a list of geometry pieces as a custom entity and saves or restores it through key-value
 * serialization. Construction applies the current style's scale, measure scale and an empty layer
 * unless the object is being created for restore. Serialization writes version 1.1, the count
 * under GCount, then each piece under G0, G1 and so on; deserialization reads the same keys back,
 * accepting only major version 1.
 */
using Pelvira.CustomObjectBase;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Runtime;
using Pelvira;
using System;
using System.Collections.Generic;
using Pelvira.ObjectInterfaces;

namespace McConnection
{
    [CustomEntity("AE9EF0A6-65F8-477D-8F73-A9632426E61E", "McGraphicsObj", "McGraphicsObj")]
    public class McGraphicsObj : McCustomBase
    {
        /// <summary>
        /// Stays null until Graphics is set or deserialization runs; serialization fails while it
        /// is null.
        /// </summary>
        private List<EntityGeometry> m_listGraphics=null;
        static public Guid TypeID { get { return McCustomBase.GetTypeID(typeof(McGraphicsObj)); } }

        /// <summary>
        /// Графика
        /// </summary>
        public List<EntityGeometry> Graphics
        {
            get { return m_listGraphics; }
            set { m_listGraphics = value; }
        }

        public McGraphicsObj() : base()
        {
            onCreate(CreateObjectFlags.createDefault);
        }
        /// <summary>
        /// Создание объекта с флагами
        /// </summary>
        /// <param name="flags"></param>
        public McGraphicsObj(CreateObjectFlags flags) : base()
        {
            onCreate(flags);
        }
        /// <summary>
        /// Установка дефолтных настроек по текущему стилю
        /// </summary>
        private void onCreate(CreateObjectFlags flags)
        {
            // Objects created for restore skip the style defaults.
            if ((flags & CreateObjectFlags.createForRestore) == 0)
            {
                DbEntity.Scale = McObjectManager.CurrentStyle.Scale;
                DbEntity.DScale = McObjectManager.CurrentStyle.MeasureScale;
                DbEntity.Layer = String.Empty;
            }
        }

        #region Реализация IMcSerializable. Для реализации сериализации
        /// <summary>
        /// Сохранение параметров для сериализации
        /// </summary>
        /// <param name="info">Объект для хранения параметров</param>
        /// <returns>Признак успешного завершения операции</returns>
        public override hresult OnMcSerialization(McSerializationInfo info)
        {
            if(m_listGraphics == null)
                return hresult.e_Fail;
            info.Add("Major", 1);
            info.Add("Minor", 1);
            info.Add("GCount", m_listGraphics.Count);
            for (int i = 0; i < m_listGraphics.Count; i++)
            {
                // Keys follow the index, e.g. a list of three gives G0, G1, G2, which
                // deserialization reads back in order.
                info.Add("G"+i.ToString(), m_listGraphics[i]);
            }
            return ErrorStatus.OK;
        }
        /// <summary>
        /// Получение параметров для сериализации
        /// </summary>
        /// <param name="info">Объект для хранения параметров</param>
        /// <returns>Признак успешного завершения операции</returns>
        public override hresult OnMcDeserialization(McSerializationInfo info)
        {
            int versMajor = 1;
            int versMinor = 1;

            info.GetValue("Major", out versMajor);
            info.GetValue("Minor", out versMinor);

            // Only major version 1 is read; the minor version is read but not checked, and any
            // other major fails.
            if(versMajor== 1)
            {
                // Reuses an existing list after clearing it, so a restore replaces rather than
                // appends.
                if(m_listGraphics == null)
                    m_listGraphics = new List<EntityGeometry>();
                else
                    m_listGraphics.Clear();
                int graphicsCount = 0;
                // A missing count fails after the list was already emptied.
                if (!info.GetValue("GCount", out graphicsCount))
                    return hresult.e_Fail;

                for (int i = 0; i < graphicsCount; i++)
                {
                    EntityGeometry eg=new EntityGeometry ();
                    // A missing piece aborts with failure, leaving the pieces read so far in the
                    // list.
                    if (!info.GetObject("G" + i.ToString(), eg))
                        return hresult.e_Fail;
                    else
                        m_listGraphics.Add(eg);
                }
                return ErrorStatus.OK;
            }
            return hresult.e_Fail;

        }
        #endregion
    }
}

using System;

using Pelvira;
using Pelvira.Geometry;
using PeldeNor.AnimationApp;
using McAppContext = Pelvira.AplicationServices.McContext;

namespace PeldeNor.AnimationCore
{
    /// <summary>
    /// Класс хранит исходные данные анимации для одного объекта.
    /// </summary>
    public class ProxyAnimationData : IAnimationDataWrapper
    {
        #region Конструкторы класса.

        /// <summary>
        /// Конструктор класса-заглушки.
        /// </summary>
        /// <param name="handle">Хэндл объекта в базе чертежа.</param>
        /// <param name="strName">Имя объекта.</param>
        /// <param name="stream">Данных для инициализации объекта из потока.</param>
        public ProxyAnimationData(long handle, string strName, McStream stream)
        {
            // The stream is kept by reference, not copied; whatever state it has when write runs
            // is what gets written.
            m_Handle = handle;
            m_strName = strName;
            m_Stream = stream;
        }

        #endregion

        #region Переменные класса.

        private McStream m_Stream;
        private long m_Handle = AnimationUtils.NonInitializedHandle;
        private String m_strName = String.Empty;

        #endregion

        #region Методы IAnimationDataWrapper

        /// <summary>
        /// Обертка над данными анимации.
        /// </summary>
        public long Handle
        {
            get { return m_Handle;}
        }

        /// <summary>
        /// Обертка над данными анимации.
        /// </summary>
        public String Name
        {
            get { return m_strName;}
        }

        /// <summary>
        /// Обертка над данными анимации.
        /// </summary>
        public bool IsItProxy
        {
            // Always true: this object only carries raw bytes and has no parsed animation data.
            get { return true; }
        }
        /// <summary>
        /// Обертка над данными анимации.
        /// </summary>
        public bool IsItAssemblyScheme
        {
            get { return false; }
        }
        /// <summary>
        /// Данные анимации.
        /// </summary>
        public AnimationData Data
        {
            // Always null, so callers must check IsItProxy before using Data.
            get { return null;}
        }

        /// <summary>
        /// Данных для инициализации объекта из потока.
        /// </summary>
        public McStream Stream
        {
            get { return m_Stream; }
        }
        #endregion

        #region Методы (public)

        /// <summary>
        /// Запись в поток.
        /// </summary>
        public hresult write(McStream stream)
        {
            // Either stream being null fails the write, so a proxy built without source data
            // cannot be saved.
            if (stream == null)             
                return MC.E_FAIL;

            if (m_Stream == null)
                return MC.E_FAIL;
            
            //-- записываем в поток байты, которые считал из файла         
            if (false == stream.PutStream(m_Stream))
                return MC.E_FAIL;

            return MC.S_OK;
        }
        #endregion
    }
}

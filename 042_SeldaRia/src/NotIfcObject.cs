using System;
using System.Collections.Generic;

namespace SeldaRia
{
    /// <summary>
    /// Класс-хранилище полей объекта НЕ-БИМ модели.
    /// </summary>
    public class NotIfcObject
    {
        /// <summary>
        /// A plain holder for a non-BIM object: the solid is kept as raw bytes and the curves as
        /// strings, to be turned into geometry elsewhere.
        /// </summary>
        private long m_handle;
        private string m_type;
        private byte[] m_solid;
        private List<string> m_polylines3d;
        /// <summary>Хендл объекта НЕ-БИМ модели.</summary>
        public long Handle { get => m_handle; }
        /// <summary>Тип (класс) объекта НЕ-БИМ модели.</summary>
        public string Type { get => m_type; }
        /// <summary>Объемное представление объекта НЕ-БИМ модели.</summary>
        public byte[] Solid { get => m_solid; }
        /// <summary>Кривые представление объекта НЕ-БИМ модели.</summary>
        public List<string> Polylines3d { get => m_polylines3d; }        
        /// <summary>Создать экземпляр класса-хранилища полей объекта НЕ-БИМ модели через его поля.</summary>
        /// <param name="handle">Хендл объекта.</param>
        /// <param name="type">Тип (класс) объекта.</param>
        /// <param name="solid">Объемное представление объекта.</param>
        /// <param name="polylines3d">Кривые представление объекта.</param>
        public NotIfcObject(long handle, string type, byte[] solid, List<string> polylines3d)
        {
            // Values are stored as given, with no checks; null arrays and lists are kept as null.
            m_handle = handle;
            m_type = type;
            m_solid = solid;
            m_polylines3d = polylines3d;
        }
    }  
}

/*
 * Holds the event data for an RTF element: its type, a flag telling whether the event marks the
 * element's end, and optional extra data. All fields are set once by the constructors and exposed
 * only through read-only properties, so the arguments cannot change after they are raised.
 */
using System;

namespace Pelvira.Text.Rtf
{
    /// <summary>
    /// Аргументы события RtfReader.ElementOccured
    /// </summary>
    public class RtfElementOccuredEventArgs : EventArgs
    {
        private readonly object _data;
        private readonly RtfElementType _elementType;
        private readonly bool _elementEnd;

        /// <summary>
        /// With this constructor, Data stays null.
        /// </summary>
        public RtfElementOccuredEventArgs(RtfElementType elementType, bool elementEnd)
        {
            _elementType = elementType;
            _elementEnd = elementEnd;
        }

        /// <summary>
        /// Chains to the two-argument constructor to set the type and end flag, then stores the
        /// extra data.
        /// </summary>
        public RtfElementOccuredEventArgs(RtfElementType elementType, bool elementEnd, object data)
            : this(elementType, elementEnd)
        {
            _data = data;
        }

        /// <summary>
        /// Дополнительные данные
        /// </summary>
        public object Data
        {
            get
            { 
                return _data; 
            }
        }

        /// <summary>
        /// Тип элемента документа
        /// </summary>
        public RtfElementType ElementType
        {
            get
            {
                return _elementType;
            }
        }

        /// <summary>
        /// Конец элемента (для элементов, определенных двумя разделителями) 
        /// </summary>
        public bool ElementEnd
        {
            get
            {
                return _elementEnd;
            }
        }
    }
}

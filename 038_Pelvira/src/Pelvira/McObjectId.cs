using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using static Renlelia.BTGate;
using System.Reflection;

namespace Pelvira
{
    [Serializable]
    public partial struct McObjectId : IComparable<McObjectId>
    {
        /// <summary>
        /// Bit field of TypeModifier values; bit 2 is Object, bit 3 is Guid, bit 9 is InexactFEV.
        /// HardRef (20) spans bits 2 and 4, so it overlaps Object.
        /// </summary>
        internal Int32 m_flags;
        internal Guid m_id;

        /// <summary>
        /// Конструктор конвертации из Guid
        /// </summary>
        /// <param name="guid">Пользовательский Id, по нему строим McObjectId </param>
        public McObjectId(Guid guid)
        {
            // No flags are set, so an id built from a bare Guid reports IsGuid, IsObject and
            // IsHardRef as false until a setter is used.
            m_flags = 0;
            m_id = guid;
        }

        internal unsafe McObjectId(mcsWorkID* Id)
        {
            m_flags = 0;
            m_id = Module1.gcn((_GUID*)Id);
            // The flags are filled from the native id after the Guid has been taken from it, so
            // the pointer must stay valid for both steps.
            initFlags(Id);
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal static unsafe McObjectId op_Implicit(mcsWorkID* id)
        {
            return new McObjectId(id);
        }

        [OnSerialized]
        internal void OnSerializedMethod(StreamingContext context)
        {
            Gate.McObjectIdOnSerializedMethod(ref this, context);
        }

        [OnDeserialized]
        internal void OnDeserializedMethod(StreamingContext context)
        {
            Gate.McObjectIdOnDeserializedMethod(ref this, context);
        }

        public bool IsGuid
        {
            get
            {
                // Reads bit 3, the same bit as TypeModifier.Guid (8).
                return ((UInt32)m_flags >> 3 & 1) != 0;
            }
            set
            {
                if (value)
                {
                    // Зануляем флаг DereferenceAsMcObject и ставим IsGuid
                    m_flags = m_flags & (~(int)TypeModifier.HardRef) | (int)TypeModifier.Guid;
                }
                else
                {
                    m_flags &= ~(int)TypeModifier.Guid;
                }
            }
        }
        public bool IsHardRef
        {
            get
            {
                // HardRef is true only when both of its bits, 4 and 16, are set. Setting Object
                // alone (4) does not make this true.
                return ((m_flags & (int)TypeModifier.HardRef) == (int)TypeModifier.HardRef);
            }
            set
            {
                if (value)
                {
                    // Зануляем флаг IsGuid и ставим DereferenceAsMcObject
                    m_flags = m_flags & (~(int)TypeModifier.Guid) | (int)TypeModifier.HardRef;
                }
                else
                {
                    // Removing HardRef clears bit 4 too, so IsObject also becomes false.
                    m_flags &= ~(int)TypeModifier.HardRef;
                }
            }
        }
        public bool IsObject
        {
            get
            {
                // Reads bit 2 (value 4). This bit is shared with HardRef, so it is set whenever
                // HardRef is.
                return ((UInt32)m_flags >> 2 & 1) != 0;
            }
            set
            {
                if (value)
                {
                    // Зануляем флаг IsGuid и ставим DereferenceAsMcObject
                    m_flags = m_flags & (~(int)TypeModifier.Guid) | (int)TypeModifier.Object;
                }
                else
                {
                    m_flags &= ~(int)TypeModifier.Object;
                }
            }
        }

        public bool IsInexactFEV
        {
            get
            {
                // Bit 9, value 512. Unlike the other flags, setting it leaves the rest of the bits
                // as they are.
                return ((UInt32)m_flags >> 9 & 1) != 0;
            }
            set
            {
                if (value)
                {
                    m_flags |= (int)TypeModifier.InexactFEV;
                }
                else
                {
                    m_flags &= ~(int)TypeModifier.InexactFEV;
                }
            }
        }

        public static McObjectId FromOldIdPtr(IntPtr ptr)
        {
            return Gate.FromOldIdPtr(ptr);
        }
        // Возвращает старый targChainFind;
        public IntPtr ToOldIdPtr()
        {
            return Gate.ToOldIdPtr(this);
        }

        public Guid ToGuid()
        {
            return m_id;
        }

        public static McObjectId Parse(string strId)
        {
            // The Guid constructor throws on a string that is not in a valid Guid format; use
            // TryParse to avoid that.
            Guid Id = new Guid(strId);
            return new McObjectId(Id);
        }

        public static bool TryParse(string strId, out McObjectId objectId)
        {
            Guid Id = new Guid();
            if (Guid.TryParse(strId, out Id))
            {
                objectId = new McObjectId(Id);
                return true;
            }
            else
            {
                // On failure the out value is Null, so callers always get a defined id.
                objectId = Null;
                return false;
            }
        }

        /// <summary>
        /// Получить объект, если ID принадлежит McObject
        /// </summary>
        public McObject GetObject()
        {
            return Gate.GetObject(this);
        }
        /// <summary>
        /// Получить объект, если ID принадлежит McObject подходящего типа <Тип_выходного_параметра>
        /// </summary>
        /// <typeparam name="T"></typeparam>
        public T GetObjectOfType<T>() where T : McObject
        {
            T ret = null;

            // The type test runs first so GetObject is not called for ids of another type. A
            // mismatch returns null rather than throwing.
            if (!this.IdentifiesObjectOfType<T>())
                return ret;

            McObject obj = GetObject();
            if (obj != null)
                return obj.Cast<T>();

            return ret;
        }
        /// <summary>
        /// Проверяет, является ли id объектом типа T.
        /// Для FEV обычному Id И типу вычисляет только ТИП КРАЙНЕго.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns>TRUE - если тип id == T или id является объектом порожденного класса.</returns>
        public bool IdentifiesObjectOfType<T>() where T : McObject
        {
            Type t = typeof(T);
            // TypeID is looked up by reflection on each call. Only a public static property
            // counts; an instance property falls through to the slower path below.
            PropertyInfo prop = t.GetProperty("TypeID", BindingFlags.Public | BindingFlags.Static);
            if (prop != null)
            {
                Guid guid = (Guid)prop.GetValue(null, null);
                return this.IdentifiesObjectOfTypeID(guid);
            }
            else
            {
                // Когда у T нет статического св-ва TypeID, то опять попробуем получить объект при условии,
                // что он является объектом порожденного класса.
                McObject objT = this.GetObject();
                if (objT != null)
                {
                    // IsAssignableFrom makes derived classes match, so an object of a subclass of
                    // T passes.
                    if (t.IsAssignableFrom(objT.GetType()))
                        return true;
                }

                return false;
            }
        }
        /// <summary>
        /// Испольует Gate.QuickKindOf, проверяет по типу, с поддержкой ФЭВ скрытия типа
        /// </summary>
        /// <param name="TypeID">Guid по которому проверяется тип id.</param>
        public bool IdentifiesObjectOfTypeID(Guid TypeID)
        {
            return Gate.QuickKindOf(this, TypeID);
        }

        /// <summary>
        /// 1.1. Для эквикомплектной таблицы возвращает использующую ее платформу
        /// 1.2  Для обычного объекта на платформе - платформу, которая его сгенерировала.
        /// 1.3. Для обычного объекта на текущей без плоскости возвращает Null
        /// 1.4. Для владельца этажа возвращает Null 
        /// 2. Для фиктивного объекта, сущность которого есть в ФЭВ (gluk-62995) возвращает ехидкомплектную таблицу
        /// 3. Для трубы возвращает id своего ответвления, после любого действия с ФЭВ получить корректный id базового ответвления больше нельзя.
        /// </summary>
        public McObjectId GetParentId()
        {
            return GetParentId(false);
        }

        public McObjectId GetHostFeatureOrParentId()
        {
            return GetHostFeatureOrParentId(false);
        }

        public McObjectId RootFeatureID
        {
            get
            {
                return GetRootFeatureForFEV(RootFeatureSearchMode.Normal);
            }
        }

        public McObjectId ParentId
        {
            get
            {
                return GetParentId(false);
            }
        }

        public McObjectId HostFeatureOrParentId
        {
            get
            {
                return GetHostFeatureOrParentId(false);
            }
        }

        public McObjectId[] HostFeaturesIds
        {
            get
            {
                McObjectId[] ret;
                GetHostFeaturesIds(out ret);

                return ret;
            }
        }

        /// <summary>
        /// Возвращает Guid типа. Для объекта его класса, для закрытого - не закрытый, для FEV - крайний.
        /// </summary>
        public Guid QueryObjectTypeID()
        {
            return Gate.QueryObjectTypeID(this);
        }

        /// <summary>
        /// Возвращает Тип объекта. Для объекта его класс, для закрытого - не закрытый, для FEV - крайний.
        /// </summary>
        public Type QueryObjectType()
        {
            return Gate.QueryObjectType(this);
        }

        public override int GetHashCode()
        {
            return m_id.GetHashCode();
        }

        public override string ToString()
        {
            string strId = m_id.ToString().ToUpper();
            // Gives the braced upper-case form, for example {0A1B...}. Guid's constructor and
            // Guid.TryParse accept it, so Parse and TryParse read it back.
            return String.Format("{{{0}}}", strId);
        }

        public int CompareTo(McObjectId other)
        {
            return m_id.CompareTo(other.m_id);
        }

        public static bool operator ==(McObjectId a, McObjectId b)
        {
            return a.m_id == b.m_id;
        }

        public static bool operator !=(McObjectId a, McObjectId b)
        {
            return a.m_id != b.m_id;
        }

        public static explicit operator Guid(McObjectId objid)
        {
            return objid.m_id;
        }

        public enum RootFeatureSearchMode
        {
            Normal = 0,
            SkipSmBends = 1,
            RFSM_BEFORE_FEATURE_CREATION = 9001 // names 012 uses
        }

        public enum TypeModifier
        {
            Object = 4,
            Guid = 8,
            /// <summary>
            /// 20 is 16 | 4, so it includes the Object bit.
            /// </summary>
            HardRef = 20,
            KeepRefOnCopy = 128,
            InexactFEV = 512,
            SoftPointerId = Object // the name 012 uses: an object reference without the hard bit
        }
    }
}

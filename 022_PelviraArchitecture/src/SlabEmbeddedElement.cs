/*
 * Abstract base for an element embedded in a slab. Subclasses supply the contours, the allowed
 * embedding kinds, the element type and a validity check, while this class keeps the caption,
 * comment, embedding kind and height for the element identified by an McObjectId. Every change
 * made through the setters first asks the owning slab's TryModify and is dropped if that fails. It
 * then raises PropertyChanged and, for geometry, GeometryPropertiesChanged. EmbeddingType and
 * Height share one rule: an Opening is as deep as the slab is thick, a Concave stays shallower
 * than that, and crossing the limit switches between the two. The nested SerializationInfo carries
 * the state to and from storage.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.AplicationServices;

namespace Pelvira.Architecture
{
    /// <summary>
    /// Встроенный в панель объект.
    /// </summary>
    // ReSharper disable once InconsistentNaming
    public abstract class SlabEmbeddedElement : INotifyPropertyChanged
    {
        /// <summary>
        /// _height is the stored depth or projection. For an Opening, the Height getter ignores it
        /// and returns the slab thickness instead.
        /// </summary>
        private SlabElementEmbeddingType _embeddingType;
        private double _height;

        /// <summary>
        /// Универсальное кастомное название, используемое для однозначной идентификации определенного объекта в пределах проекта.
        /// </summary>
        private string _caption;

        /// <summary>
        /// Пользовательский комментарий.
        /// </summary>
        private string _comment;

        /// <summary>
        /// Панель, в которую встроен объект.
        /// </summary>
        private readonly McSlabBase _embeddingSlab;

        /// <summary>
        /// Идентификатор встроенного объекта.
        /// </summary>
        private readonly McObjectId _elementId;

        /// <summary>
        /// Получить встраиваемые типы встроенного объекта.
        /// </summary>
        public abstract IEnumerable<SlabElementEmbeddingType> AvailableEmbeddingTypes { get; }

        /// <summary>
        /// Получить контуры встроенного объекта.
        /// </summary>
        public abstract IEnumerable<Polyline3d> Contours { get; }

        /// <summary>
        /// Тип встроенного объекта.
        /// </summary>
        public abstract SlabEmbeddedElementType ElementType { get; }

        /// <summary>
        /// Проверить, можно ли встраивать объект.
        /// </summary>
        public abstract bool IsValidForEmbedding();

        /// <summary>
        /// The slab and the id are fixed here and never reassigned. InitFromSerializationInfo
        /// restores the remaining fields but not these.
        /// </summary>
        protected SlabEmbeddedElement(McSlabBase embeddingSlab, McObjectId embeddedElementId)
        {
            _embeddingSlab = embeddingSlab;
            _elementId = embeddedElementId;
        }

        /// <summary>
        /// Событие, которое происходит при редактировании(изменении) геометрии элемента.
        /// </summary>
        public event EventHandler GeometryPropertiesChanged;

        /// <summary>
        /// Происходит при изменении свойств встроенного объекта.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Получить полную площадь одного или нескольких встроенных контуров.
        /// </summary>
        public double Area
        {
            get
            {
                // Sums the areas of all contours, counting a null contour as 0. For example,
                // contours of area 2.0 and 3.5 plus a null give 5.5, and no contours give 0.
                return System.Linq.Enumerable.Aggregate(Contours, 0d,
                    (total, contour) => total += (contour != null ? contour.GetArea() : 0d));
            }
        }

        /// <summary>
        /// Универсальное кастомное название, используемое для однозначной идентификации определенного объекта в пределах проекта.
        /// </summary>
        public string Caption
        {
            get
            {
                return _caption;
            }

            set
            {
                // Setting the same text again does nothing: there is no TryModify call and no
                // PropertyChanged, and a refusal from the slab discards the new value silently.
                if (_caption != value)
                {
                    if (!this.EmbeddingSlab.TryModify())
                    {
                        return;
                    }

                    _caption = value;
                    OnPropertyChanged("Caption");
                }
            }
        }

        /// <summary>
        /// Пользовательский комментарий.
        /// </summary>
        public string Comment
        {
            get
            {
                return _comment;
            }

            set
            {
                if (_comment != value)
                {
                    if (!this.EmbeddingSlab.TryModify())
                    {
                        return;
                    }

                    _comment = value;
                    OnPropertyChanged("Comment");
                }
            }
        }

        /// <summary>
        /// Идентификатор встроенного объекта.
        /// </summary>
        public McObjectId ElementId
        {
            get
            {
                return _elementId;
            }
        }

        /// <summary>
        /// Панель, в которую встроен объект.
        /// </summary>
        protected McSlabBase EmbeddingSlab
        {
            get
            {
                return _embeddingSlab;
            }
        }

        /// <summary>
        /// Тип встраивания элемента в объект плиты перекрытия.
        /// </summary>
        public SlabElementEmbeddingType EmbeddingType
        {
            get
            {
                return _embeddingType;
            }

            set
            {
                // A kind that the subclass does not list in AvailableEmbeddingTypes is ignored, as
                // is any change while no slab is attached.
                if (!AvailableEmbeddingTypes.Contains(value))
                {
                    return;
                }

                // Каждый встроенный объект имеет ссылку на панель, в которую он встроен.
                if (EmbeddingSlab == null)
                {
                    return;
                }

                if (_embeddingType != value)
                {
                    // The height that goes with the new kind is worked out before anything
                    // changes. Concave keeps the current height unless it reaches the slab
                    // thickness minus 0.0001, in which case it resets to 0; Opening takes the full
                    // thickness; Convex keeps the height. For example, with a slab 200 thick, a
                    // Convex element 200 high switched to Concave becomes 0 deep, because 200 ≥
                    // 199.9999.
                    double newHeight = _height;
                    switch (value)
                    {
                        case SlabElementEmbeddingType.Concave:
                            if (_height >= EmbeddingSlab.Thickness - 0.0001)
                            {
                                newHeight = 0;
                            }

                            break;
                        case SlabElementEmbeddingType.Opening:
                            newHeight = EmbeddingSlab.Thickness;
                            break;
                        case SlabElementEmbeddingType.Convex:
                            break;
                        default:
                            throw new NotImplementedException(string.Format("Support for a slab embedding type {0} is not implemented.",
                                                                            EmbeddingType.ToString()));
                    }

                    // TryModify is asked only after the new height is known, and a refusal leaves
                    // both kind and height unchanged.
                    if (!EmbeddingSlab.TryModify())
                    {
                        return;
                    }

                    _embeddingType = value;
                    OnPropertyChanged("EmbeddingType");
                    // Height is reported as changed only when Util.FEQ finds the old and new
                    // values different. GeometryPropertiesChanged is raised for every accepted
                    // change of kind.
                    if (!Util.FEQ(_height, newHeight))
                    {
                        _height = newHeight;
                        OnPropertyChanged("Height");
                    }

                    OnGeometryPropertiesChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Глубина вдавливания/высота выступа.
        /// </summary>
        public double Height
        {
            get
            {
                // The reported height of an Opening follows the current slab thickness even when
                // the stored value differs.
                if (EmbeddingType == SlabElementEmbeddingType.Opening)
                {
                    return EmbeddingSlab.Thickness;
                }

                return _height;
            }

            set
            {
                // A subclass can override IsHeightEditable to make this setter throw
                // InvalidOperationException.
                if (!IsHeightEditable)
                {
                    throw new InvalidOperationException("Height property of this Embedded Element is not editable.");
                }

                // The comparison is with the stored _height, not the Height getter. A value equal
                // to it, or any negative value, is ignored without notification.
                if (Util.FEQ(_height, value))
                {
                    return;
                }

                if (value < 0)
                {
                    return;
                }

                // Starts from the current kind and the effective height, then lets the switch
                // decide whether the new value also changes the kind.
                var newEmbeddingType = EmbeddingType;
                double newHeight = Height;

                if (value >= EmbeddingSlab.Thickness - 0.0001 && EmbeddingType == SlabElementEmbeddingType.Opening)
                {
                    newHeight = EmbeddingSlab.Thickness;
                }

                switch (EmbeddingType)
                {
                    case SlabElementEmbeddingType.Convex:
                        newHeight = value;
                        break;
                    // Crossing the 0.0001 tolerance below the slab thickness switches the kind.
                    // With a slab 200 thick, a Concave set to 250 becomes an Opening 200 deep, and
                    // an Opening set to 50 becomes a Concave 50 deep. Convex takes any
                    // non-negative value.
                    case SlabElementEmbeddingType.Concave:
                        if (value < EmbeddingSlab.Thickness - 0.0001)
                        {
                            newHeight = value;
                        }
                        else if (value >= EmbeddingSlab.Thickness - 0.0001)
                        {
                            newEmbeddingType = SlabElementEmbeddingType.Opening;
                            newHeight = EmbeddingSlab.Thickness;
                        }

                        break;
                    case SlabElementEmbeddingType.Opening:
                        if (value < EmbeddingSlab.Thickness - 0.0001)
                        {
                            newEmbeddingType = SlabElementEmbeddingType.Concave;
                            newHeight = value;
                        }

                        break;
                    default:
                        throw new NotImplementedException(string.Format("Support for a slab embedding type {0} is not implemented.",
                                                                        EmbeddingType.ToString()));
                }

                // The change is applied only if the resulting kind is allowed by
                // AvailableEmbeddingTypes. Otherwise, for example when a Concave is pushed past
                // the thickness and Opening is not allowed, nothing changes and no event is
                // raised.
                if (AvailableEmbeddingTypes.Contains(newEmbeddingType))
                {
                    if (!EmbeddingSlab.TryModify())
                    {
                        return;
                    }

                    _height = newHeight;
                    if (_embeddingType != newEmbeddingType)
                    {
                        _embeddingType = newEmbeddingType;
                        OnPropertyChanged("EmbeddingType");
                    }

                    // The Height notification and GeometryPropertiesChanged are raised on every
                    // accepted set, even when the resulting height equals the previous one.
                    OnPropertyChanged("Height");
                    OnGeometryPropertiesChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Получить признак того, что свойство Height для данного встроенного элемента может быть отредактировано.
        /// </summary>
        public virtual bool IsHeightEditable
        {
            get
            {
                return true;
            }
        }

        protected virtual void OnGeometryPropertiesChanged(EventArgs e)
        {
            // The delegate is copied to a local before the null test, so a handler removed between
            // the test and the call cannot cause a null invocation.
            EventHandler handler = GeometryPropertiesChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        internal void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #region Serialization Aid Methods

        /// <summary>
        /// Takes a snapshot of the current fields and records the runtime class name in
        /// ElementType. The stored _height is saved, not the thickness that an Opening reports.
        /// </summary>
        internal IMcSerializable GetSerializationInfo()
        {
            return new SerializationInfo {
                ElementId = _elementId,
                EmbeddingType = _embeddingType,
                Caption = _caption,
                Comment = _comment,
                Height = _height,
                ElementType = this.GetType().Name
            };
        }

        /// <summary>
        /// Получить объект DbEntity по идентификатору ElementId
        /// </summary>
        /// <returns>DbEntity или Null</returns>
        public McDbEntity GetDbEntity()
        {
            // Returns null when the id resolves to no object; otherwise casts the object to
            // McDbEntity.
            var obj = _elementId.GetObject();
            if (obj == null)
                return null;
            else
                return obj.Cast<McDbEntity>();
        }

        /// <summary>
        /// Writes kind, caption, comment and height directly into the fields, bypassing the
        /// setters, so there is no TryModify call and no event. ElementId and ElementType from the
        /// info are not applied.
        /// </summary>
        internal void InitFromSerializationInfo(SerializationInfo info)
        {
            _embeddingType = info.EmbeddingType;
            _caption = info.Caption;
            _comment = info.Comment;
            _height = info.Height;
        }
        #endregion

        internal class SerializationInfo : IMcSerializable
        {
            const int MajorVersion = 1;
            const int MinorVersion = 0;

            public double Height;
            public SlabElementEmbeddingType EmbeddingType;
            public string Caption;
            public string Comment;
            public McObjectId ElementId;
            public string ElementType;

            /// <summary>
            /// Writes the version pair first, then the fields under fixed keys that
            /// OnMcDeserialization reads back by the same names.
            /// </summary>
            public hresult OnMcSerialization(McSerializationInfo info)
            {
                info.Add("Major", MajorVersion);
                info.Add("Minor", MinorVersion);
                info.Add("Height", Height);
                info.Add("Caption", Caption);
                info.Add("Comment", Comment);
                info.Add("ElementId", ElementId);
                info.Add("ElementType", ElementType);
                info.Add("EmbeddingType", EmbeddingType);

                return hresult.S_OK;
            }

            public hresult OnMcDeserialization(McSerializationInfo info)
            {
                int majorVersion;
                // Only Major is checked; Minor is written but never read back.
                if (!info.GetValue("Major", out majorVersion)) return hresult.E_FAIL;

                // For major 1 every field is required, and the first missing one fails the load.
                // Any other major reads nothing and still returns S_OK.
                if (majorVersion == MajorVersion)
                {
                    if (!info.GetValue("Height", out Height)) return hresult.E_FAIL;
                    if (!info.GetValue("Caption", out Caption)) return hresult.E_FAIL;
                    if (!info.GetValue("Comment", out Comment)) return hresult.E_FAIL;
                    if (!info.GetValue("ElementId", ref ElementId)) return hresult.E_FAIL;
                    // The embedding kind is read as an object and unboxed to
                    // SlabElementEmbeddingType.
                    object embeddingType;
                    if (!info.GetValue("EmbeddingType", out embeddingType)) return hresult.E_FAIL;
                    EmbeddingType = (SlabElementEmbeddingType) embeddingType;
                    if (!info.GetValue("ElementType", out ElementType)) return hresult.E_FAIL;
                }

                return hresult.S_OK;
            }
        }
    }
}

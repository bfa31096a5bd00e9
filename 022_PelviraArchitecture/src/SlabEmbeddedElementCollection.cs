/*
 * Keeps the ordered list of elements embedded into one slab in step with that slab. Each change
 * follows the same order: wrap an object id in a typed element (contour geometry, parametric
 * object or stair), ask the owner slab to TryModify, change the list, subscribe or unsubscribe the
 * element, then raise GeometryPropertiesChanged followed by CollectionChanged. Subscribing
 * forwards the element's own geometry event and registers the slab's id as a reactor on the
 * element's database entity. Serialization writes a count plus one record per index, and
 * deserialization rebuilds elements from the stored type name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text.RegularExpressions;

using Pelvira.Architecture.Properties;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Objects;

namespace Pelvira.Architecture
{
    /// <summary>
    /// Add and SubstituteAt refuse an id that is already in the list, so elements created through
    /// them keep unique ids.
    /// </summary>
    public sealed class SlabEmbeddedElementCollection : IEnumerable<SlabEmbeddedElement>, INotifyCollectionChanged, IMcSerializable
    {
        /// <summary>
        /// The list order is the index used by the indexer, IndexOf, the Replace notification and
        /// the EmbeddedElement{index} keys written during serialization.
        /// </summary>
        private readonly List<SlabEmbeddedElement> _elements;

        /// <summary>
        /// Every change must first pass TryModify on this slab. Its ID is added as a reactor on
        /// each embedded entity, and every element wrapper is built with it.
        /// </summary>
        private readonly McSlabBase _ownerSlab;

        public SlabEmbeddedElementCollection(McSlabBase owner)
        {
            _elements =  new List<SlabEmbeddedElement>();
            _ownerSlab = owner;
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Raised on any add, remove, replace or clear, and also whenever a contained element
        /// reports its own geometry change.
        /// </summary>
        public event EventHandler GeometryPropertiesChanged;

        /// <summary>
        /// Keeps the slot and returns oldElement when the ids are equal, when the new id cannot be
        /// wrapped (null, already listed, unsupported or invalid), or when the slab refuses
        /// modification. Otherwise it returns the new element, which takes oldElement's position
        /// and user settings.
        /// </summary>
        public SlabEmbeddedElement SubstituteAt(SlabEmbeddedElement oldElement, McObjectId newElementId)
        {
            SlabEmbeddedElement result = oldElement;
            if (result.ElementId == newElementId)
            {
                return result;
            }
            //если удалось создать новый встроенный элемент, то "заменяем" старый новым
            if (TryCreateEmbeddedElement(newElementId, out SlabEmbeddedElement newEmbeddedElement))
            {
                if (!_ownerSlab.TryModify())
                {
                    return result;
                }
                Unsubscribe(result);
                Subscribe(newEmbeddedElement);
                // pos is used both to overwrite the slot and as the index reported in the Replace
                // event.
                int pos = _elements.IndexOf(result);
                _elements[pos] = newEmbeddedElement;
                newEmbeddedElement.Caption = result.Caption;
                newEmbeddedElement.Comment = result.Comment;
                // This overwrites the Opening default set by the object-based constructors with
                // the old element's embedding type.
                newEmbeddedElement.EmbeddingType = result.EmbeddingType;
                // Parametric objects and stairs report IsHeightEditable as false, so their height
                // is never copied from the replaced element.
                if (newEmbeddedElement.IsHeightEditable)
                {
                    newEmbeddedElement.Height = result.Height;
                }
                OnGeometryPropertiesChanged(EventArgs.Empty);
                // The Replace event carries the new item, the old item and their shared position,
                // so listeners can update a single row.
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(
                    NotifyCollectionChangedAction.Replace,
                    newEmbeddedElement, result, pos));
                result = newEmbeddedElement;
            }

            return result;
        }

        /// <summary>
        /// Returns the added element, or null when the id is null, already listed, not a supported
        /// or valid object, or when the slab refuses modification.
        /// </summary>
        public SlabEmbeddedElement Add(McObjectId embeddedElementId)
        {
            if (!TryCreateEmbeddedElement(embeddedElementId, out SlabEmbeddedElement newEmbeddedElement))
            {
                return null;
            }

            // The caption is computed from the current list before the element joins it, so its
            // number is the first one free among the existing elements.
            newEmbeddedElement.Caption = GetNewElementCaption();

            if (!_ownerSlab.TryModify())
            {
                return null;
            }

            _elements.Add(newEmbeddedElement);
            Subscribe(newEmbeddedElement);

            OnGeometryPropertiesChanged(EventArgs.Empty);
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(
                NotifyCollectionChangedAction.Add,
                newEmbeddedElement));

            return newEmbeddedElement;
        }

        /// <summary>
        /// Removes every entry with this id and returns true. It returns false when nothing matches
        /// or the slab refuses modification. Listeners get Reset rather than Remove, so they must
        /// re-read the whole list.
        /// </summary>
        public bool Remove(McObjectId embeddedElementId)
        {
            // ToList takes a snapshot of the matches, so removing from _elements inside the loop
            // does not disturb the enumeration.
            var elementsToRemove = _elements.Where(element => element.ElementId == embeddedElementId).ToList();
            if (elementsToRemove.Any())
            {
                if (!_ownerSlab.TryModify())
                {
                    return false;
                }

                foreach (var elementToRemove in elementsToRemove)
                {
                    Unsubscribe(elementToRemove);
                    _elements.Remove(elementToRemove);
                }

                OnGeometryPropertiesChanged(EventArgs.Empty);
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(
                                NotifyCollectionChangedAction.Reset));
                return true;
            }
            return false;
        }

        public void Clear()
        {
            // An empty collection returns without calling TryModify and without raising events.
            if (_elements.Any())
            {
                if (!_ownerSlab.TryModify())
                {
                    return;
                }

                // Each element drops its event handler and slab reactor before the list is
                // emptied, because Clear leaves no reference from which to undo them.
                foreach (var element in _elements)
                {
                    Unsubscribe(element);
                }

                _elements.Clear();
                OnGeometryPropertiesChanged(EventArgs.Empty);
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        public bool Contains(McObjectId mcObjectId)
        {
            return _elements.Any(element => element.ElementId == mcObjectId);
        }

        public int IndexOf(SlabEmbeddedElement item)
        {
            return _elements.IndexOf(item);
        }

        /// <summary>
        /// Returns the base caption followed by the smallest positive number not yet used by an
        /// existing caption that ends in the base caption plus digits. For example, base1, base2
        /// and base5 give base3, and a list with no such captions gives base1.
        /// </summary>
        private string GetNewElementCaption()
        {
            var baseCaption = Resources.SlabEmbeddedElementControl_DefaultEmbeddedElementName;
            // The lookbehind captures only the trailing digits that directly follow the base
            // caption text. A caption without trailing digits yields an empty match, which the
            // Where step drops.
            var regex = new Regex($@"(?<={baseCaption})\d+$");
            var captions = _elements
                .Select(element => element.Caption)
                .Select(str => regex.Match(str).Value)
                .Where(str => !string.IsNullOrEmpty(str))
                .ToList();
            int captionCounter = 1;
            if (captions.Any())
            {
                // Distinct and Sort give a strictly increasing list, so savedCaptions[i-1] equal
                // to i means all numbers 1 to i are taken.
                var savedCaptions = captions.Select(str => Convert.ToInt32(str))
                    .Distinct().ToList();
                savedCaptions.Sort();
                // A zero, as from base0 or base00, would shift every position by one, so it is
                // dropped. After Distinct there can be at most one zero.
                if (savedCaptions[0] == 0)
                {
                    savedCaptions.RemoveAt(0);
                }
                // Stops at the first gap. With 1, 2, 4 the counter stops at 3, because
                // savedCaptions[2] is 4. With 1, 2, 3 it runs past the end of the list and yields
                // 4.
                while (captionCounter <= savedCaptions.Count && savedCaptions[captionCounter - 1] == captionCounter)
                {
                    ++captionCounter;
                }
            }
            return baseCaption + captionCounter.ToString();
        }

        /// <summary>
        /// Unsubscribe reverses both steps, so the two methods must stay paired with every add,
        /// replace, remove and clear.
        /// </summary>
        private void Subscribe(SlabEmbeddedElement newEmbeddedElement)
        {
            newEmbeddedElement.GeometryPropertiesChanged += GeometryPropertiesesChangedHandler;
            var dbEntity = newEmbeddedElement.GetDbEntity();
            if (dbEntity == null)
            {
                return;
            }
            dbEntity.AddReactor(_ownerSlab.ID, true);
        }

        /// <summary>
        /// Wraps the object behind the id according to its runtime type: DbGeometry becomes a
        /// contour element, McParametricObject a parametric one, McPTStair a stair. It fails for a
        /// null id, an id already listed, an object that is not an McObject, any other type, or a
        /// wrapper whose IsValidForEmbedding is false. It never changes the list.
        /// </summary>
        private bool TryCreateEmbeddedElement(McObjectId embeddedElementId, out SlabEmbeddedElement embeddedElement)
        {
            if (embeddedElementId.IsNull)
            {
                embeddedElement = null;
                return false;
            }
            if (_elements.Any(element => element.ElementId == embeddedElementId))
            {
                embeddedElement = null;
                return false;
            }

            var obj = embeddedElementId.GetObject() as McObject;
            if (obj == null)
            {
                embeddedElement = null;
                return false;
            }
            SlabEmbeddedElement newEmbeddedElement = null;
            // The type checks run in this order, so the first matching branch decides the wrapper
            // class.
            if (obj is DbGeometry)
            {
                newEmbeddedElement = new EmbeddedGeometry(_ownerSlab, obj as DbGeometry);
            }
            else if (obj is McParametricObject)
            {
                newEmbeddedElement = new EmbeddedParametricObject(_ownerSlab, obj as McParametricObject);
            }
            else if (obj is McPTStair)
            {
                newEmbeddedElement = new EmbeddedStair(_ownerSlab, obj as McPTStair);
            }
            if (newEmbeddedElement == null || !newEmbeddedElement.IsValidForEmbedding())
            {
                embeddedElement = null;
                return false;
            }

            embeddedElement = newEmbeddedElement;
            return true;
        }

        /// <summary>
        /// A null element is ignored, and an element without a database entity only loses the event
        /// handler.
        /// </summary>
        private void Unsubscribe(SlabEmbeddedElement elementToRemove)
        {
            if (elementToRemove != null)
            {
                elementToRemove.GeometryPropertiesChanged -= GeometryPropertiesesChangedHandler;
                var dbEntity = elementToRemove.GetDbEntity();
                if (dbEntity == null)
                {
                    return;
                }
                dbEntity.RemoveReactor(_ownerSlab.ID, true);
            }
        }

        public IEnumerator<SlabEmbeddedElement> GetEnumerator()
        {
            return _elements.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Reads the count and then one record per index. A missing count or record returns e_Fail
        /// at once; records already read stay in the list. A record with a null id or an unknown
        /// type name is skipped, and loading carries on. Only the geometry event handler is
        /// attached here. There is no reactor registration, duplicate check or validity check as in
        /// the id-based path.
        /// </summary>
        public hresult OnMcDeserialization(McSerializationInfo info)
        {
            if (!info.GetValue("EmbeddedElementCount", out int count))
            {
                return hresult.e_Fail;
            }
            for (var index = 0; index < count; index++)
            {
                var serializationInfo = new SlabEmbeddedElement.SerializationInfo();
                // These keys must match the ones OnMcSerialization writes, EmbeddedElement0
                // through EmbeddedElement{count-1}.
                if (!info.GetObject($"EmbeddedElement{index}", serializationInfo))
                {
                    return hresult.e_Fail;
                }
                if (TryCreateEmbeddedElement(serializationInfo, out var embeddedElement))
                {
                    _elements.Add(embeddedElement);
                    embeddedElement.GeometryPropertiesChanged += GeometryPropertiesesChangedHandler;
                }
            }
            return hresult.s_Ok;
        }

        public hresult OnMcSerialization(McSerializationInfo info)
        {
            // The count is written first because deserialization reads it to know how many indexed
            // records to fetch.
            info.Add("EmbeddedElementCount", _elements.Count);
            for (var index = 0; index < _elements.Count(); index++)
            {
                info.Add($"EmbeddedElement{index}", _elements[index].GetSerializationInfo());
            }
            return hresult.s_Ok;
        }

        /// <summary>
        /// Maps the stored type name back to a wrapper by comparing it with the nested class names.
        /// Renaming one of those classes would therefore stop previously stored records from
        /// matching. Unlike the id-based overload, it neither loads the object nor checks
        /// IsValidForEmbedding.
        /// </summary>
        private bool TryCreateEmbeddedElement(SlabEmbeddedElement.SerializationInfo info,
            out SlabEmbeddedElement embeddedElement)
        {
            if (info.ElementId.IsNull)
            {
                embeddedElement = null;
                return false;
            }
            if (info.ElementType == typeof(EmbeddedGeometry).Name)
            {
                embeddedElement = new EmbeddedGeometry(_ownerSlab, info.ElementId);
            }
            else if (info.ElementType == typeof(EmbeddedStair).Name)
            {
                embeddedElement = new EmbeddedStair(_ownerSlab, info.ElementId);
            }
            else if (info.ElementType == typeof(EmbeddedParametricObject).Name)
            {
                embeddedElement = new EmbeddedParametricObject(_ownerSlab, info.ElementId);
            }
            else
            {
                embeddedElement = null;
                return false;
            }
            // The id-only constructors set no embedding type, so the stored state applied here is
            // the element's only source of settings.
            embeddedElement.InitFromSerializationInfo(info);
            return true;
        }

        private void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // The delegate is copied to a local before the null check, so a handler removed on
            // another thread between the check and the call cannot cause a null invocation.
            var handler = CollectionChanged;
            handler?.Invoke(this, e);
        }

        private void OnGeometryPropertiesChanged(EventArgs e)
        {
            var handler = GeometryPropertiesChanged;
            handler?.Invoke(this, e);
        }

        /// <summary>
        /// Re-raises any element's own geometry change as a change of the whole collection, with
        /// the collection as sender.
        /// </summary>
        private void GeometryPropertiesesChangedHandler(object sender, EventArgs e)
        {
            OnGeometryPropertiesChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Read-only positional access. An index outside 0 to Count-1 throws, as List does.
        /// </summary>
        public SlabEmbeddedElement this[int index]
        {
            get
            {
                return _elements[index];
            }
        }

        /// <summary>
        /// A contour element backed by a DbGeometry curve. It offers concave, convex and opening
        /// embedding, and a new one starts as an opening.
        /// </summary>
        private sealed class EmbeddedGeometry : SlabEmbeddedElement
        {
            public EmbeddedGeometry(McSlabBase embeddingSlab, McObjectId elementId) : base(embeddingSlab, elementId) { }

            public EmbeddedGeometry(McSlabBase embeddingSlab, DbGeometry geometry) : base(embeddingSlab, geometry.ID)
            {
                EmbeddingType = SlabElementEmbeddingType.Opening;
            }

            public override IEnumerable<SlabElementEmbeddingType> AvailableEmbeddingTypes
            {
                get
                {
                    return new List<SlabElementEmbeddingType>
                    {
                        SlabElementEmbeddingType.Concave,
                        SlabElementEmbeddingType.Convex,
                        SlabElementEmbeddingType.Opening
                    };
                }
            }

            public override IEnumerable<Geometry.Polyline3d> Contours
            {
                get
                {
                    // Yields zero or one polyline, depending on whether the object still resolves
                    // to a curve.
                    var contour = GetAsPolyline();
                    return contour == null ? new List<Geometry.Polyline3d>() : new List<Geometry.Polyline3d> { contour };
                }
            }

            public override SlabEmbeddedElementType ElementType => SlabEmbeddedElementType.Contour;

            public override bool IsValidForEmbedding()
            {
                var polyline = GetAsPolyline();
                if (polyline == null)
                {
                    return false;
                }
                // The contour is accepted when either flag reports closure, whether the closure is
                // logical or geometric.
                if (!polyline.ClosedLogically && !polyline.IsClosed())
                {
                    return false;
                }
                return true;
            }

            /// <summary>
            /// Reloads the object by id on each call and wraps its curve in a new polyline. It
            /// returns null when the id no longer resolves to a DbGeometry or the geometry is not a
            /// curve.
            /// </summary>
            private Geometry.Polyline3d GetAsPolyline()
            {
                var dbGeometry = ElementId.GetObjectOfType<DbGeometry>();
                if (dbGeometry == null)
                {
                    return null;
                }
                Geometry.Curve3d curve = dbGeometry.Geometry.AsCurve();
                if (curve == null)
                {
                    return null;
                }
                Geometry.Polyline3d result = new Geometry.Polyline3d();
                result.Segments.AddCurve(curve);
                return result;
            }
        }

        /// <summary>
        /// An element backed by a parametric object. It can only cut an opening, and its height is
        /// not editable.
        /// </summary>
        private sealed class EmbeddedParametricObject : SlabEmbeddedElement
        {
            public EmbeddedParametricObject(McSlabBase embeddingSlab, McObjectId elementId) : base(embeddingSlab, elementId) { }

            public EmbeddedParametricObject(McSlabBase embeddingSlab, McParametricObject obj) : base(embeddingSlab, obj.ID)
            {
                EmbeddingType = SlabElementEmbeddingType.Opening;
            }

            public override IEnumerable<SlabElementEmbeddingType> AvailableEmbeddingTypes
            {
                get
                {
                    return new List<SlabElementEmbeddingType>
                    {
                        SlabElementEmbeddingType.Opening
                    };
                }
            }

            public override IEnumerable<Geometry.Polyline3d> Contours
            {
                get
                {
                    var paramObject = GetEmbeddedParamObject();
                    if (paramObject == null)
                    {
                        return new List<Geometry.Polyline3d>();
                    }
                    var contours = paramObject.Contours;
                    if (contours == null)
                    {
                        return new List<Geometry.Polyline3d>();
                    }
                    // When GetECS succeeds, each contour is moved into the object's coordinate
                    // system; otherwise the contours are returned as stored. Select is lazy, so
                    // each enumeration transforms them again.
                    if (paramObject.GetECS(out var objectTfm))
                    {
                        return contours.Select(contour => (Geometry.Polyline3d)(object)contour.TransformBy(objectTfm));
                    }
                    return contours;
                }
            }

            public override SlabEmbeddedElementType ElementType => SlabEmbeddedElementType.Object;

            public override bool IsHeightEditable
            {
                get
                {
                    return false;
                }
            }

            public override bool IsValidForEmbedding()
            {
                var paramObject = GetEmbeddedParamObject();
                if (paramObject == null)
                {
                    return false;
                }
                // Only objects of class type Architecture are filtered: their lower-cased class
                // name must be one of the four listed. Objects of any other class type pass.
                if (paramObject.ClassType == "Architecture")
                {
                    var className = paramObject.ClassName.ToLower();
                    switch (className)
                    {
                        case "ventilation_duct":
                        case "vent_pipe":
                        case "hole":
                        case "ventilation":
                            break;
                        default:
                            return false;
                    }
                }
                return true;
            }

            private McParametricObject GetEmbeddedParamObject()
            {
                return ElementId.GetObjectOfType<McParametricObject>();
            }
        }

        /// <summary>
        /// An element backed by a stair. It only cuts an opening, takes its contours from the stair
        /// and stays valid while the id resolves to a McPTStair.
        /// </summary>
        private sealed class EmbeddedStair : SlabEmbeddedElement
        {
            public EmbeddedStair(McSlabBase embeddingSlab, McObjectId elementId) : base(embeddingSlab, elementId) {}

            public EmbeddedStair(McSlabBase embeddingSlab, McPTStair obj) : base(embeddingSlab, obj.ID)
            {
                EmbeddingType = SlabElementEmbeddingType.Opening;
            }

            public override IEnumerable<SlabElementEmbeddingType> AvailableEmbeddingTypes
            {
                get
                {
                    return new List<SlabElementEmbeddingType>
                    {
                        SlabElementEmbeddingType.Opening
                    };
                }
            }

            public override IEnumerable<Geometry.Polyline3d> Contours
            {
                get
                {
                    var stair = GetEmbeddedStair();
                    if (stair == null)
                    {
                        return new List<Geometry.Polyline3d>();
                    }
                    return stair.Contours;
                }
            }

            public override SlabEmbeddedElementType ElementType => SlabEmbeddedElementType.Object;

            public override bool IsHeightEditable
            {
                get
                {
                    return false;
                }
            }

            public override bool IsValidForEmbedding()
            {
                return GetEmbeddedStair() != null;
            }

            private McPTStair GetEmbeddedStair()
            {
                return ElementId.GetObjectOfType<McPTStair>();
            }
        }
    }
}

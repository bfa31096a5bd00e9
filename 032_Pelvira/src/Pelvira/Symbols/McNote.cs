/*
 * Holds the editable parts of a note. McNoteUnit is one text line with its own horizontal
 * alignment. McNoteUnitCollection stores those lines and raises its internal m_Changed handler
 * after every add, insert, replace, remove or clear, and each stored line reports its own text or
 * alignment edits back through its parent collection. McArrow keeps the size, width, type, base
 * point and direction of a pointer and calls Sync after every change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;

namespace Pelvira.Symbols
{
    public class McNoteUnit
    {
        //  Примечания
        protected string m_text;
        protected HorizTextAlign m_HorizontalAligment; // обязательно HorzTextAlign, потому, что оно разное для каждой записи.
        internal McNoteUnitCollection m_ParentCollection;
        /// <summary>
        /// The collection uses this to store its own copy: text and alignment are copied, and the
        /// parent link is set so that edits to the copy raise the collection's event.
        /// </summary>
        internal McNoteUnit(McNoteUnit noteUnit, McNoteUnitCollection ParentCollection)
        {
            m_text = noteUnit.m_text;
            m_HorizontalAligment = noteUnit.m_HorizontalAligment;
            m_ParentCollection = ParentCollection;
        }
        /// <summary>
        /// A line built here has no parent, so its setters raise nothing until a collection stores
        /// a copy of it.
        /// </summary>
        public McNoteUnit(string str, HorizTextAlign Aligment)
        {
            m_text = str;
            m_HorizontalAligment = Aligment;
        }

        public string Text
        {
            set
            {
                m_text = value;
                FireChages();
            }
            get
            {
                return m_text;
            }
        }

        public HorizTextAlign HorizontalAligment
        {
            set
            {
                m_HorizontalAligment = value;
                FireChages();
            }
            get
            {
                return m_HorizontalAligment;
            }
        }

        /// <summary>
        /// Both setters call this after storing the new value, so the handler already sees the new
        /// text or alignment.
        /// </summary>
        internal void FireChages()
        {
            if (m_ParentCollection != null)
                m_ParentCollection.FireEventChanged();
        }



        [System.Reflection.DefaultMember("Item")]
        public partial class McNoteUnitCollection : Collection<McNoteUnit>
        {
            public class McNoteUnitChangedEventArgs : EventArgs
            {
                public McNoteUnitCollection collection;
                public McNoteUnitChangedEventArgs(McNoteUnitCollection Units)
                {
                    collection = Units;
                }
            }

            /// <summary>
            /// Reads the entry count with Module1.adse on every pass and each entry with
            /// Module1.adsc. The handler is attached only after the loop, so filling the collection
            /// from native data raises no event.
            /// </summary>
            unsafe internal McNoteUnitCollection(McTNoteUnitArray* data, EventHandler<McNoteUnitChangedEventArgs> handler)
            {
                int i = 0;
                while (i < Module1.adse((NativeBlock65*)data))
                {
                    this.Add(new McNoteUnit(Module1.adsc((NativeBlock65*)data, i), this));
                    i++;
                }
                m_Changed += handler; // регистрируем делегат для события изменения коллекции.
            }

            public McNoteUnitCollection() : base()
            {
            }

            public void Add(string test)
            {
                this.Add(new McNoteUnit(test, HorizTextAlign.Left));
            }

            public void Add(string test, HorizTextAlign Align)
            {
                this.Add(new McNoteUnit(test, Align));
            }

            /// <summary>
            /// Detaches the handler while adding, so the whole range raises one event instead of
            /// one per item. For three strings the handler runs once, and for an empty sequence it
            /// still runs once.
            /// </summary>
            public void AddRange(IEnumerable<string> collection)
            {
                var Changed = this.m_Changed;
                this.m_Changed = null;
                var enumerator = collection.GetEnumerator();
                if (enumerator.MoveNext())
                {
                    do
                    {
                        this.Add(enumerator.Current);
                    } while (enumerator.MoveNext());
                }
                this.m_Changed = Changed;
                this.FireEventChanged();
            }


            /// <summary>
            /// Uses the same single-event batching as the string overload, and InsertItem still
            /// stores each unit as a copy.
            /// </summary>
            public void AddRange(IEnumerable<McNoteUnit> collection)
            {
                var Changed = this.m_Changed;
                this.m_Changed = null;
                var enumerator = collection.GetEnumerator();
                if (enumerator.MoveNext())
                {
                    do
                    {
                        this.Add(enumerator.Current);
                    } while (enumerator.MoveNext());
                }
                this.m_Changed = Changed;
                this.FireEventChanged();
            }

            /// <summary>
            /// Stores a new copy bound to this collection rather than newItem itself. Later edits
            /// to the caller's object therefore neither change the stored line nor raise the event,
            /// so edit the item read back through the indexer instead.
            /// </summary>
            protected override void InsertItem(int index, McNoteUnit newItem)
            {
                base.InsertItem(index, new McNoteUnit(newItem, this));
                FireEventChanged();
            }

            /// <summary>
            /// A replacement also stores a bound copy and then raises the event.
            /// </summary>
            protected override void SetItem(int index, McNoteUnit newItem)
            {
                base.SetItem(index, new McNoteUnit(newItem, this));
                FireEventChanged();
            }

            protected override void RemoveItem(int index)
            {
                base.RemoveItem(index);
                FireEventChanged();
            }

            protected override void ClearItems()
            {
                base.ClearItems();
                this.FireEventChanged();
            }

            // Делегат для события изменений коллекции
            internal EventHandler<McNoteUnitChangedEventArgs> m_Changed;

            // Tells the handler (the owning note) that the lines changed.
            internal void FireEventChanged()
            {
                // With no handler attached, as during AddRange or the native-data constructor,
                // nothing is raised.
                m_Changed?.Invoke(this, new McNoteUnitChangedEventArgs(this));
            }
        }
    }

    public partial class McArrow
    {
        public McArrow()
        {
            Purge();
        }
        public class ChangedEventArrowArgs : EventArgs
        {
            public McArrow param;
            public ChangedEventArrowArgs(McArrow pUnits)
            {
                param = pUnits;
            }
        }
        public event EventHandler<ChangedEventArrowArgs> m_Changed;

        /// <summary>
        /// Sets size and width to 0, the type to Arrows.Arrow, and the point and direction to zero,
        /// then calls Sync once for all five changes.
        /// </summary>
        public void Purge()
        {
            _Size = 0.0;
            _Width = 0.0;
            _Type = Arrows.Arrow; //Тип указателя
            basePoint = new Point3d(0.0, 0.0, 0.0);
            _dir = new Vector3d(0.0, 0.0, 0.0);
            Sync();
        }

        /// <summary>
        /// Every property setter here stores the value first and then calls Sync, so Sync always
        /// runs after the field already holds the new value.
        /// </summary>
        public double Size    
        {
            get //Размер указателя
            {
                return _Size;
            }
            set //Размер указателя
            {
                _Size = value;
                Sync();
            }
        }
        public double Width
        {
            get
            {
                return _Width; 
            }
            set
            {
                _Width = value;
                Sync();
            }
        }

        public Arrows Type
        {
            get   //Тип указателя
            {
                return _Type;
            }
            set    //Тип указателя
            {
                _Type = value;
                Sync();
            }
        }

        public Point3d BasePoint
        {
            get
            {
                return basePoint; 
            }
            set
            {
                basePoint = value;
                Sync();
            }
        }

        public Vector3d BaseVector
        {
            get   //Теущая дирекция указателя.
            {
                return _dir;
            }
            set    //Текущая дирекция указателя.
            {
                _dir = value;
                Sync();
            }
        }

        // Размер указателя
        internal double _Size;
        internal double _Width;
        //Тип указателя
        internal Arrows _Type;
        //Базовая точка
        internal Point3d basePoint;
        // Текущий дирекция указателя.
        internal Vector3d _dir;
    }
}

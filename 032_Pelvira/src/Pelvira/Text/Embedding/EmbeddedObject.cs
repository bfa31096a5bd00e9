/*
 * Defines an abstract base for objects embedded in text, holding a Node fragment, arbitrary user
 * data, exploded geometry, two bounding blocks and a key/value property map. Subclasses fill
 * ExplodedData, BoundBlock and OrthoBoundBlock through protected setters. Two events carry
 * notifications outward: StateChanged passes an EmbeddedObject, while Update wraps a string in
 * UpdateEventArgs. UpdateValue is the public entry point for Update and goes through the
 * overridable OnUpdate.
 */
using System;
using System.Collections.Generic;
using Pelvira.Text.RTF;
using Pelvira.Geometry;

namespace Pelvira.Text.Embedding
{
    /// <summary>
    /// Carries the string given to UpdateValue to Update subscribers; Value has no setter, so the
    /// string is fixed at construction.
    /// </summary>
    public class UpdateEventArgs : EventArgs
    {
        string value;

        public string Value
        {
            get
            {
                return value;
            }
        }

        public UpdateEventArgs(string value)
        {
            this.value = value;
        }
    }

    public abstract class EmbeddedObject
    {
        Node fragment;

        public Node Fragment
        {
            get
            {
                return fragment;
            }
            private set
            {
                fragment = value;
            }
        }
 
        /// <summary>
        /// Произвольные данные
        /// </summary>
        object userData;

        public object UserData
        {
            get
            {
                return userData;
            }
            set
            {
                userData = value;
            }
        }

        /// <summary>
        /// Данные для расчлененных объектов
        /// </summary>
        EntityGeometry[] explodedData;

        public virtual EntityGeometry[] ExplodedData
        {
            get
            {
                return explodedData;
            }
            protected set
            {
                explodedData = value;
            }
        }

        /// <summary>
        /// Габаритный блок объекта
        /// </summary>
        BoundBlock boundBlock;

        public virtual BoundBlock BoundBlock
        {
            get
            {
                return boundBlock;
            }
            protected set
            {
                // Null is refused, so the field is null only before the first assignment; readers
                // of the getter must still handle that initial null.
                if (value == null)
                    throw new NullReferenceException();
                boundBlock = value;
            }
        }

        BoundBlock orthoBoundBlock;

        public virtual BoundBlock OrthoBoundBlock
        {
            get
            {
                return orthoBoundBlock;
            }
            protected set
            {
                // Same rule as BoundBlock: once a value is set, it can only be replaced by another
                // non-null value.
                if (value == null)
                    throw new NullReferenceException();
                orthoBoundBlock = value;
            }
        }

        /// <summary>
        /// Свойства объекта типа ключ/значение
        /// </summary>
        Dictionary<string, object> properties;

        public Dictionary<string, object> Properties
        {
            get
            {
                return properties;
            }
        }

        public event Action<EmbeddedObject> StateChanged;

        protected void OnStateChanged(EmbeddedObject sender)
        {
            // The null check skips raising when nothing is subscribed; the sender argument need
            // not be this instance.
            if (StateChanged != null)
                StateChanged(sender);
        }

        public event EventHandler<UpdateEventArgs> Update;

        protected virtual void OnUpdate(string value)
        {
            // A new UpdateEventArgs is created on each raise, and only when at least one handler
            // is attached.
            if (Update != null)
                Update(this, new UpdateEventArgs(value));
        }

        /// <summary>
        /// Routing through the virtual OnUpdate lets a subclass change or suppress the
        /// notification.
        /// </summary>
        public void UpdateValue(string value)
        {
            OnUpdate(value);
        }

        int type;

        public int Type
        {
            get
            {
                return type;
            }
        }
    }
}

/*
 * Abstract base for an indexed, mutable collection of material layers that reports changes through
 * two events. Subclasses supply the storage and the list operations. Before a change they can call
 * TrySet, which raises MemberChanging and lets any handler veto the change. After a change they
 * call OnCollectionChanged to raise CollectionChanged. Both events keep their handlers in private
 * delegate fields, and their add and remove accessors are synchronized.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Pelvira.Architecture
{
    /// <summary>
    /// Базовый класс коллекции слоев стены
    /// </summary>
    public abstract class MaterialLayerCollectionBase : IEnumerable<MaterialLayer>, ICancelableMemberChange
    {
        /// <summary>
        /// Combined handlers of CollectionChanged; null while nobody is subscribed.
        /// </summary>
        private EventHandler<CollectionChangedEventArgs<MaterialLayer>> _collectionChanged;

        public abstract MaterialLayer this[int index] { get; set; }

        public abstract void Add(MaterialLayer materialLayer);

        public abstract void AddRange(IEnumerable<MaterialLayer> items);

        public abstract void Insert(int index, MaterialLayer materialLayer);

        public abstract void RemoveAt(int index);

        public abstract void Clear();

        public abstract int Count { get; }

        public abstract IEnumerator<MaterialLayer> GetEnumerator();

        /// <summary>
        /// Возвращает необобщенный перечислитель слоев
        /// </summary>
        /// <returns>Перечислитель</returns>
        public virtual IEnumerator GetEnumerator2()
        {
            // The generic enumerator already implements IEnumerator, so it is returned without a cast.
            return this.GetEnumerator();
        }

        /// <summary>
        /// Non-generic enumeration goes through the virtual GetEnumerator2, so a subclass that
        /// overrides it changes what foreach over the non-generic interface sees.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator2();
        }

        /// <summary>
        /// CollectionChanged
        /// </summary>
        /// <param name="e">Аргументы события</param>
        public void OnCollectionChanged(CollectionChangedEventArgs<MaterialLayer> e)
        {
            // Public, so code outside the collection can raise CollectionChanged with this
            // collection as the sender.
            raise_CollectionChanged(this, e);
        }

        /// <summary>
        /// Событие - коллекция измениласт
        /// </summary>
        public virtual event EventHandler<CollectionChangedEventArgs<MaterialLayer>> CollectionChanged
        {
            // Synchronized accessors lock on the instance, so concurrent subscriptions do not lose
            // a handler while Delegate.Combine or Delegate.Remove rebuilds the chain.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this._collectionChanged = (EventHandler<CollectionChangedEventArgs<MaterialLayer>>)Delegate.Combine(this._collectionChanged, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this._collectionChanged = (EventHandler<CollectionChangedEventArgs<MaterialLayer>>)Delegate.Remove(this._collectionChanged, value); }
        }

        [SpecialName]
        protected virtual void raise_CollectionChanged(object sender0, CollectionChangedEventArgs<MaterialLayer> e)
        {
            // The field is read once into a local, so a handler removed on another thread between
            // the null check and the call cannot cause a NullReferenceException.
            EventHandler<CollectionChangedEventArgs<MaterialLayer>> eventHandler = this._collectionChanged;
            eventHandler?.Invoke(sender0, e);
        }


        // Событие срабатывает перед изменением свойства класса
        private EventHandler<TryModifyCancelEventArgs> _memberChanging;

        /// <summary>
        /// Вызывает событие MemberChanging
        /// </summary>
        protected void OnMemberChanging(TryModifyCancelEventArgs e)
        {
            raise_MemberChanging(this, e);
        }

        /// <summary>
        /// Вызов проверки
        /// </summary>
        protected virtual bool TrySet()
        {
            // Every handler receives this same args object, which starts with Cancel false, so the
            // value left by the last handler decides the result; with no handlers, the change is
            // always allowed.
            var e = new TryModifyCancelEventArgs();
            raise_MemberChanging(this, e);
            return !e.Cancel;
        }

        /// <summary>
        /// Событие, возникающее перед изменением свойства объекта
        /// </summary>
        public virtual event EventHandler<TryModifyCancelEventArgs> MemberChanging
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _memberChanging = (EventHandler<TryModifyCancelEventArgs>)Delegate.Combine(_memberChanging, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _memberChanging = (EventHandler<TryModifyCancelEventArgs>)Delegate.Remove(_memberChanging, value); }
        }

        [SpecialName]
        protected virtual void raise_MemberChanging(object sender0, TryModifyCancelEventArgs e)
        {
            EventHandler<TryModifyCancelEventArgs> eventHandler = this._memberChanging;
            eventHandler?.Invoke(sender0, e);
        }

    }
}

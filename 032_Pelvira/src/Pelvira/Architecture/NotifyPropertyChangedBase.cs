using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Pelvira.Architecture
{
    /// <summary>
    /// Базовый класс объектов (отслеживает изменения свойств)
    /// </summary>
    public class NotifyPropertyChangedBase : INotifyPropertyChanged, ICancelableMemberChange
    {
        // Событие срабатывает перед изменением свойства класса
        private EventHandler<TryModifyCancelEventArgs> _memberChanging;

        // Событие срабатывает после изменения свойства класса
        private PropertyChangedEventHandler _propertyChanged;

        /// <summary>
        /// Вызывает событие MemberChanging
        /// </summary>
        protected void OnMemberChanging(TryModifyCancelEventArgs e)
        {
            raise_MemberChanging(this, e);
        }

        /// <summary>
        /// Проверяет изменение значения и вызывает событие MemberChanging
        /// </summary>
        /// <param name="newValue">Новое значение</param>
        /// <param name="oldValue">Старое значение</param>
        protected bool TrySet(object newValue, object oldValue)
        {
            // A null new value counts as a change whenever the old one is not null, and
            // MemberChanging is raised in that case.
            if (newValue == null)
                return (oldValue != null) && TrySet();
            // Equal values return false before the event is raised, so listeners only see real
            // changes.
            return !newValue.Equals(oldValue) && TrySet();
        }

        /// <summary>
        /// Проверяет изменение значения и вызывает событие MemberChanging
        /// </summary>
        /// <param name="newValue">Новое значение</param>
        /// <param name="oldValue">Старое значение</param>
        protected bool TrySet(double newValue, double oldValue)
        {
            // Values within Util.FEQ tolerance count as unchanged and raise no event.
            return !Util.FEQ(oldValue, newValue) && TrySet();
        }

        /// <summary>
        /// Вызов проверки
        /// </summary>
        protected virtual bool TrySet()
        {
            // A new args object starts with Cancel false; any handler may set it to true to veto
            // the change.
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
            // Copying to a local keeps the call safe if a handler unsubscribes while the event
            // runs.
            EventHandler<TryModifyCancelEventArgs> eventHandler = this._memberChanging;
            eventHandler?.Invoke(sender0, e);
        }

        /// <summary>
        /// Вызывает событие PropertyChanged
        /// </summary>
        /// <param name="propertyName">Имя свойства</param>
        protected void NotifyPropertyChanged(string propertyName)
        {
            raise_PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Событие, возникающее после изменения свойства объекта
        /// </summary>
        public virtual event PropertyChangedEventHandler PropertyChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _propertyChanged = (PropertyChangedEventHandler)Delegate.Combine(_propertyChanged, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _propertyChanged = (PropertyChangedEventHandler)Delegate.Remove(_propertyChanged, value); }
        }

        [SpecialName]
        protected virtual void raise_PropertyChanged(object sender0, PropertyChangedEventArgs e)
        {
            PropertyChangedEventHandler eventHandler = this._propertyChanged;
            eventHandler?.Invoke(sender0, e);
        }
    }
}

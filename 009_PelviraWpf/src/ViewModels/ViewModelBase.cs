/*
 * Base view model that raises property changing and changed events. Every notification ends in the
 * virtual string overloads, which derived classes override to add validation or side effects.
 */
using System;
using System.Linq.Expressions;
using System.ComponentModel;

namespace Pelvira.Wpf.ViewModels
{
    public class ViewModelBase: INotifyPropertyChanged, INotifyPropertyChanging
    {
        #region INotifyPropertyChanged

        /// <summary>
        /// NonSerialized on the event's backing field keeps subscribers out of the view model's
        /// serialization.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        [field: NonSerialized]
        public event PropertyChangingEventHandler PropertyChanging;

        #endregion
        
        #region protected methods

        /// <summary>
        /// CallerMemberName supplies the caller's name when no name is given, so a setter can call
        /// this without arguments. The handler is copied to a local first, so an unsubscribe cannot
        /// null it between the check and the call.
        /// </summary>
        protected virtual void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
		{
			PropertyChangedEventHandler changed = PropertyChanged;
			if (changed != null)
			{
				changed(this, new PropertyChangedEventArgs(propertyName));
			}
		}

        protected virtual void NotifyPropertyChanging(string propertyName)
		{
			PropertyChangingEventHandler changing = PropertyChanging;
			if (changing != null)
			{
				changing(this, new PropertyChangingEventArgs(propertyName));
			}
		}

        /// <summary>
        /// The name comes from Util.GetNameOf, and the call goes through the virtual overload so
        /// derived overrides still run.
        /// </summary>
        protected void NotifyPropertyChanged<T>(Expression<Func<T>> property)
        {
            this.NotifyPropertyChanged(Util.GetNameOf<T>(property));
        }

        protected string NameOf<T>(System.Linq.Expressions.Expression<Func<T>> member)
        {
            return Util.GetNameOf<T>(member);
        }

        #endregion

    }
}

/*
 * Start runs the controller's Run body with IsRun set to true before and false after. Any
 * exception from Run is logged rather than rethrown. Each real change of IsRun raises
 * PropertyChanged, with the property name taken from a lambda through Util.GetNameOf, so one Start
 * fires two notifications.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using Pelvira;

namespace VelleVel
{
	internal abstract class CLIControllerBase : ICLIController, INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		public bool IsRun
		{
			get => m_isRun;
			private set
			{
				if(m_isRun != value)
				{
					m_isRun = value;
					NotifyPropertyChanged(() => IsRun);
				}
			}
		}

		public void Start()
		{
			IsRun = true;

			try
			{
				Run();
			}
			catch (Exception ex)
			{
				Logger.LogError(ex);
			}

			// Placed after the catch, so IsRun falls back to false even when Run throws.
			IsRun = false;
		}

		public abstract void Terminate();

		protected virtual void NotifyPropertyChanged(string propertyName)
		{
			if(PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		protected virtual void NotifyPropertyChanged<T>(Expression<Func<T>> property)
		{
			NotifyPropertyChanged(Util.GetNameOf(property));
		}

		protected abstract void Run();

		private bool m_isRun = false;
	}
}

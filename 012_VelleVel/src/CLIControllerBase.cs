/*
 * Base for interactive controllers. Start sets IsRun, runs the subclass's Run synchronously, logs
 * any exception and clears IsRun, so listeners see IsRun true for exactly the span of the run.
 * Subclasses supply Run and Terminate.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using Pelvira;

namespace VelleVel
{
    internal abstract class CLIControllerBase : ICLIController, INotifyPropertyChanged
    {
        private bool m_isRun;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsRun
        {
            get => m_isRun;
            private set
            {
                if (m_isRun != value)
                {
                    m_isRun = value;
                    NotifyPropertyChanged(() => IsRun);
                }
            }
        }

        /// <summary>
        ///   Запуск методов контроллера.
        /// </summary>
        public void Start()
        {
            IsRun = true;
            // Exceptions are logged, not rethrown, so a failing Run still reaches the reset below
            // and never propagates out of Start.
            try
            {
                Run();
            }
            catch (Exception e)
            {
                Logger.LogError(e);
            }

            IsRun = false;
        }

        /// <summary>
        ///   Метод приостановки работы контроллера.
        /// </summary>
        public abstract void Terminate();

        /// <summary>
        ///   Метод, содержащий код контроллера.
        /// </summary>
        protected abstract void Run();

        /// <summary>
        ///   Нотификация об изменении значения какого-либо свойства.
        /// </summary>
        protected virtual void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        ///   Нотификация об изменении значения какого-либо свойства.
        /// </summary>
        protected virtual void NotifyPropertyChanged<T>(Expression<Func<T>> property)
        {
            // Util.GetNameOf converts the property lambda to its name.
            NotifyPropertyChanged(Util.GetNameOf(property));
        }
    }
}

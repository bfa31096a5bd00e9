using System.ComponentModel;

namespace Pelvira.Architecture
{
    /// <summary>
    /// Аргументы события MemberChanging
    /// </summary>
    public class TryModifyCancelEventArgs : CancelEventArgs
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        public TryModifyCancelEventArgs() : base(false)
        {
        }
    }
}

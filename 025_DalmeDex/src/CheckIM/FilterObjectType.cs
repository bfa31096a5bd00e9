/*
 * Holds one object type name for a filter, starting empty, and raises PropertyChanged through
 * Utils.PropertyChangedNotify only when the name actually changes. Unlike FilterCondition, it
 * doesn't mark the document as changed.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DalmeDex.CheckIM
{
    public class FilterObjectType : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        #region #TypeName
        private string m_typeName = string.Empty;
        public string TypeName
        {
            get => m_typeName;
            set
            {
                if (m_typeName != value)
                {
                    m_typeName = value;

                    Utils.PropertyChangedNotify(
                        this,
                        () => TypeName,
                        PropertyChanged
                        );
                }
            }
        }
        #endregion
    }
}

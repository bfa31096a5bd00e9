/*
 * Holds one type name, starting as an empty string, and raises PropertyChanged through Utils only
 * when an assignment actually changes it; unlike FilterCondition it does not mark the document
 * changed.
 */
using System.ComponentModel;
using DalmeDex;

#nullable disable
namespace McCheckIM.FilterClasses
{
    public class FilterObjectType : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private string m_typeName = string.Empty;
        public string TypeName
        {
            get => m_typeName;
            set
            {
                if (m_typeName != value)
                {
                    m_typeName = value;
                    Utils.PropertyChangedNotify(this, () => TypeName, PropertyChanged);
                }
            }
        }
    }
}

/*
 * Describes one filter condition as three strings: a property name, a comparison operator and a
 * value, each starting empty. Each setter compares the new text with the stored text. Only on a
 * real change does it store the text, raise PropertyChanged through Utils.PropertyChangedNotify
 * and then call Initializer.SetDocumentChangedByCheckIMPanel. Edits in the panel therefore reach
 * both the bindings and the document's changed state.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DalmeDex.CheckIM
{
    /// <summary>
    /// условие фильтрации
    /// </summary>
    public class FilterCondition : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// наименование свойства объекта для проверки соответствия условию
        /// например: {{<b>Property</b>}{Comparator}{Value}}
        /// например: {Name == "А 101"}
        /// </summary>
        #region #Property
        private string m_property = string.Empty;
        public string Property
        {
            get => m_property;
            set
            {
                // Ordinal string comparison. Assigning the same text again skips both the
                // notification and the document-changed call.
                if (m_property != value)
                {
                    m_property = value;

                    Utils.PropertyChangedNotify(
                        this,
                        () => Property,
                        PropertyChanged
                        );

                    // The setter can't tell a user edit from an assignment made by code, so any
                    // caller that changes the value marks the document as changed.
                    Initializer.SetDocumentChangedByCheckIMPanel();
                }
            }
        }
        #endregion
        /// <summary>
        /// наименование оператора сравнения в условии: 
        /// например: {{Property}{<b>Comparator</b>}{Value}}
        /// например: {{text}{==}{A 101}}
        /// </summary>
        #region #Comparator
        private string m_comparator = string.Empty;
        public string Comparator
        {
            get => m_comparator;
            set
            {
                if (m_comparator != value)
                {
                    m_comparator = value;

                    Utils.PropertyChangedNotify(
                        this,
                        () => Comparator,
                        PropertyChanged
                        );

                    Initializer.SetDocumentChangedByCheckIMPanel();
                }
            }
        }
        #endregion
        /// <summary>
        /// текст значения условия фильтрации
        /// например: {{Property}{Comparator}{<b>Value</b>}}
        /// например: {{text}{==}{A 101}}
        /// </summary>
        #region #Value
        private string m_value = string.Empty;
        public string Value
        {
            get => m_value;
            set
            {
                // Null differs from the empty default, so assigning null counts as a change: it is
                // stored, notified, and marks the document.
                if (m_value != value)
                {
                    m_value = value;

                    Utils.PropertyChangedNotify(
                        this,
                        () => Value,
                        PropertyChanged
                        );

                    Initializer.SetDocumentChangedByCheckIMPanel();
                }
            }
        }
        #endregion
    }
}

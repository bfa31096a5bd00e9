/*
 * Holds a named check with an enabled flag and a text value. The name is fixed by the constructor,
 * while the flag and the value can be changed freely and raise no change notifications.
 */
using System.Runtime.CompilerServices;
using System.Windows.Media.TextFormatting;

namespace DalmeDex.CheckIM
{
    public class Check
    {
        private bool m_isEnabled = false;
        private string m_name;
        private string m_value;


        public bool isEnabled {
            get => m_isEnabled;

            set {
                if (m_isEnabled != value)
                {
                    m_isEnabled = value;
                }
            }
        }
        public string Name { get => m_name; }
        public string Value
        {
            get => m_value;

            set
            {
                if (m_value == null || m_value != value)
                {
                    m_value = value;
                }
            }
        }

        /// <summary>
        /// The name has no setter, so the string passed here stays for the object's lifetime.
        /// </summary>
        public Check(string name)
        {
            m_name = name;
        }
    }

}

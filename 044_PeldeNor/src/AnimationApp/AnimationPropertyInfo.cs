/*
 * Describes one animation property for the dialog: a display name and a read-only flag, both fixed
 * at construction, plus an optional list of dialog commands.
 */
using System.Collections.Generic;
using PeldeNor.wpfUI;

namespace PeldeNor.AnimationApp
{
    public class AnimationPropertyInfo
    {
        public AnimationPropertyInfo(string strDisplayName) : this(strDisplayName, false)
        {
        }
        private string m_strDisplayName = string.Empty;
        public AnimationPropertyInfo(string strDisplayName, bool isReadOnly)
        {
            m_strDisplayName = strDisplayName;
            m_bIsReadOnly = isReadOnly;
        }

        public string DisplayName { get { return m_strDisplayName; } }

        private bool m_bIsReadOnly = false;
        public bool IsReadOnly { get { return m_bIsReadOnly; } }

        /// <summary>
        /// The list stays null until something assigns it, so callers must handle a missing command
        /// list.
        /// </summary>
        private List<AnimationDialog_Command> m_CommandsList = null;
        public List<AnimationDialog_Command> CommandsList
        {
            get { return m_CommandsList; }
            set { m_CommandsList = value; }
        }
    }
}

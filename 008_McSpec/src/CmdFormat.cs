/*
 * Parent item for the format commands. Its fixed child list holds CmdCreateFormat, CmdBindFormat,
 * CmdUnbindFormat and CmdShowFormat in that order. The item is executable when any child accepts
 * the parameter, and executing the parent itself does nothing.
 */
using System.Collections.Generic;
using Pelvira.Wpf.ViewModels.Commands;
using McSpec.Resources;
using Pelvira.Symbols.Specification;

namespace McSpec
{
    /// <summary>
    /// форматки и обозначения формата
    /// </summary>
    public class CmdFormat : CommandItem
    {
        List<ICommandItem> m_children;
        public CmdFormat() : base(Strings.Format, 102)
        {
            m_children = new List<ICommandItem>();
            if (m_children != null)
            {
                m_children.Add(new CmdCreateFormat());
                m_children.Add(new CmdBindFormat());
                m_children.Add(new CmdUnbindFormat());
                m_children.Add(new CmdShowFormat());
            }
        }

        override public IEnumerable<ICommandItem> Children
        {
            get
            {
                return m_children;
            }
        }

        /// <summary>
        /// Children that are not CommandItem instances are ignored, and the first child whose
        /// CanExecute returns true ends the scan.
        /// </summary>
        override public bool CanExecute(object parameter)
        {
            if (m_children != null)
            {
                foreach (ICommandItem item in m_children)
                {
                    CommandItem? commandItem = item as CommandItem;
                    if (commandItem != null)
                    {
                        if (commandItem.CanExecute(parameter))
                            return true;
                    }
                }
            }
            return false;
        }

        override public void Execute(object parameter)
        {
        }
    }
}

/*
 * Groups the create commands under one parent item. The constructor fills a fixed child list with
 * two commands: a CmdCreateEntry that builds per-partition subcommands for the active unit, and a
 * CmdCreateEmptyHeadAU. The parent counts as executable when any child does, and executing the
 * parent itself does nothing.
 */
using System.Collections.Generic;
using Pelvira.Wpf.ViewModels.Commands;
using McSpec.Resources;

namespace McSpec
{
    /// <summary>
    /// основное содержимое вкладки: создать
    /// </summary>
    public class CmdCreate : CommandItem
    {
        List<ICommandItem> m_children;
        public CmdCreate() : base(Strings.Create, 2)
        {
            m_children = new List<ICommandItem>();
            if (m_children != null)
            {
                m_children.Add(new CmdCreateEntry(Pelvira.McObjectId.Null, true, true));
                m_children.Add(new CmdCreateEmptyHeadAU());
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
        /// Returns true at the first child that is a CommandItem and accepts the parameter.
        /// Children of other ICommandItem types are skipped, and if no child accepts, the result is
        /// false.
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

        /// <summary>
        /// Left empty because the work is done by the child commands listed in Children.
        /// </summary>
        override public void Execute(object parameter)
        {
        }
    }
}

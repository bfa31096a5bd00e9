using Pelvira.Wpf.ViewModels;
using Pelvira.Wpf.ViewModels.Commands;
using System.Collections.Generic;
using System.Linq.Expressions;


namespace PeldeNor.wpfUI.ViewModels
{
    /// <summary>
    /// Base for tree nodes shown in two trees, objects included in the animation and objects not
    /// included. Each tree has its own hover and expansion flags, so the same node can be in a
    /// different state in each tree.
    /// </summary>
    public abstract class AnimationTreeNodeViewModel : ViewModelBase
    {
        #region Private fields ---------------------------------------------------------------

        // Мышь находится непосредственно над элементом анимации?
        // Элемент может быть: 
        // 1) элемент дерева "Данные к анимации"
        // 2) Разброс
        // 3) Элемент строки разброса
        private bool m_bIsMouseDirectlyOver_InclInAnim = false;

        // Мышь находится непосредственно над элементом анимации?
        // Элемент может быть: 
        // 1) элемент дерева "объекты, не включённые в анимацию"
        // 2) Разброс
        // 3) Элемент строки разброса
        private bool m_bIsMouseDirectlyOver_NotInclInAnim = false;

        // Elements for "InclInAnim" tree are expanded?
        // Элемент может быть:
        // 1) Элемент дерева "Данные к анимации"
        private bool m_bIsExpanded_InclInAnim = false;

        // Элемент дерева "объекты, не включённые в анимацию" развёрнут?
        // Элемент может быть:
        // 1) Элемент дерева "объекты, не включённые в анимацию"
        // 2) родительский элемент строки разброса
        private bool m_bIsExpanded_NotInclInAnim = false;

        // Элемент выделен?
        private bool m_bIsSlected = false;

        #endregion Private fields


        #region Interface properties ---------------------------------------------------------

        /// <summary>
        /// Null means the node has no context menu; subclasses override to supply commands.
        /// </summary>
        public virtual List<UICommand> ContextMenu_CommandsList
        {
            get { return null; }
        }

        /// <summary>
        /// All flags notify only on a real change, so setting the same value again raises no event.
        /// </summary>
        public virtual bool IsMouseDirectlyOver_InclInAnim
        {
            get
            {
                return m_bIsMouseDirectlyOver_InclInAnim;
            }
            set
            {
                if (value != m_bIsMouseDirectlyOver_InclInAnim)
                {
                    m_bIsMouseDirectlyOver_InclInAnim = value;
                    NotifyPropertyChanged(() => IsMouseDirectlyOver_InclInAnim);
                }
            }
        }

        public virtual bool IsMouseDirectlyOver_NotInclInAnim
        {
            get
            {
                return m_bIsMouseDirectlyOver_NotInclInAnim;
            }
            set
            {
                if (value != m_bIsMouseDirectlyOver_NotInclInAnim)
                {
                    m_bIsMouseDirectlyOver_NotInclInAnim = value;
                    NotifyPropertyChanged(() => IsMouseDirectlyOver_NotInclInAnim);
                }
            }
        }

        public virtual bool IsExpanded_InclInAnim
        {
            get
            {
                return m_bIsExpanded_InclInAnim;
            }
            set
            {
                if (value != m_bIsExpanded_InclInAnim)
                {
                    m_bIsExpanded_InclInAnim = value;
                    NotifyPropertyChanged(() => IsExpanded_InclInAnim);
                }
            }
        }

        public virtual bool IsExpanded_NotInclInAnim
        {
            get
            {
                return m_bIsExpanded_NotInclInAnim;
            }
            set
            {
                if (value != m_bIsExpanded_NotInclInAnim)
                {
                    m_bIsExpanded_NotInclInAnim = value;
                    NotifyPropertyChanged(() => IsExpanded_NotInclInAnim);
                }
            }
        }

        public virtual bool IsSelected
        {
            get
            {
                return m_bIsSlected;
            }
            set
            {
                if (value != m_bIsSlected)
                {
                    m_bIsSlected = value;
                    NotifyPropertyChanged(() => IsSelected);
                }
            }
        }

        #endregion Interface properties
    }
}

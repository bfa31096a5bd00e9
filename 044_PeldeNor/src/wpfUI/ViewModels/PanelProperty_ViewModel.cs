/*
 * Wraps one named property of an animation property source as a row of the properties panel. The
 * constructor stores the dialog, owner and system name, then calls UpdateProperty, which loads the
 * display name, read-only flag and commands and, once, picks an IValueConverter. Value reads and
 * writes go through the owner's GetPropertyValue and SetPropertyValue; the converter is applied on
 * reading and reversed on writing. Accepted edits are recorded in the dialog's undo/redo history,
 * and Value is re-announced after each write.
 */
using PeldeNor.AnimationApp;
using PeldeNor.AnimationCore;
using PeldeNor.wpfUI.Converters;
using PeldeNor.wpfUI.Interfaces;
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.Mc3D;
using Pelvira.Mc3D.Enums;
using Pelvira.Wpf.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Windows.Data;


namespace PeldeNor.wpfUI.ViewModels
{
    public class PanelProperty_ViewModel : ViewModelBase
    {
        #region Private fields ---------------------------------------------------------------

        /// <summary>
        /// Dialog holding this row; Value's setter writes only while the row is in its
        /// PanelPropertiesCollection and uses it to record undo states.
        /// </summary>
        private AnimationDialog_ViewModel m_DialogVM = null;

        private IAnimationPropertySource m_Owner = null;
        private List<AnimationDialog_Command> m_CommandsList = null;
        private bool m_bIsReadOnly = false;

        private string m_strPropSysName = string.Empty;
        private string m_strPropDisplayName = string.Empty;

        /// <summary>
        /// Makes converter selection in UpdateProperty happen once, although UpdateProperty can be
        /// called again to refresh the row.
        /// </summary>
        private bool m_bIsValueConverter_Init = false;
        /// <summary>
        /// Null means Value passes the owner's value through unchanged.
        /// </summary>
        private IValueConverter m_ValueConverter = null;

        #endregion Private fields


        #region Constructors -----------------------------------------------------------------

        // Конструктор
        public PanelProperty_ViewModel(AnimationDialog_ViewModel dialogVM, IAnimationPropertySource propOwner, string strPropSysName) : base()
        {
            this.m_DialogVM = dialogVM;

            this.m_Owner = propOwner;
            this.m_strPropSysName = strPropSysName;
            UpdateProperty();
        }

        #endregion Constructors


        #region Interface properties ---------------------------------------------------------

        public IAnimationPropertySource Owner
        {
            get { return m_Owner; }
        }

        public List<AnimationDialog_Command> CommandsList
        {
            get { return m_CommandsList; }
            // No change notification is raised for this property.
            set { m_CommandsList = value; }
        }

        public string PropSysName
        {
            get { return m_strPropSysName; }
        }

        public string DisplayName
        {
            get { return m_strPropDisplayName; }
            private set
            {
                if (value != m_strPropDisplayName)
                {
                    m_strPropDisplayName = value;
                    NotifyPropertyChanged(() => DisplayName);
                }
            }
        }

        public bool IsReadOnly
        {
            get { return m_bIsReadOnly; }
            private set
            {
                if (value != m_bIsReadOnly)
                {
                    m_bIsReadOnly = value;
                    NotifyPropertyChanged(() => IsReadOnly);
                }
            }
        }

        public Object Value
        {
            get
            {
                if (m_Owner != null)
                {
                    // When the owner returns false, the getter falls through to an empty string.
                    if (m_Owner.GetPropertyValue(PropSysName, out object value))
                    {
                        object convertedValue = value;

                        if (m_ValueConverter != null)
                        {
                            try
                            {
                                // Convert is called with null targetType and parameter and the
                                // application culture; if it throws, the unconverted value is
                                // shown.
                                convertedValue = m_ValueConverter.Convert(value, null, null, McContext.GetCulture());
                            }
                            catch { }
                        }
                        return convertedValue;
                    }
                }
                return string.Empty;
            }
            set
            {
                if (m_Owner != null)
                {
                    if (m_DialogVM != null)
                    {
                        if (m_DialogVM.PanelPropertiesCollection != null)
                        {
                            // Writes are ignored for a row that isn't in the dialog's current
                            // collection, but the notification at the end still fires.
                            if (m_DialogVM.PanelPropertiesCollection.Contains(this))
                            {
                                try
                                {
                                    bool bIsItNeedToAddTo_UndoRedoColl = true;
                                    if (m_Owner is AnimationProperty_ViewModel)
                                    {
                                        // A current-time change on an AnimationProperty_ViewModel
                                        // owner is applied but neither recorded as an undo step
                                        // nor notified here.
                                        if (AnimationUtils.PropSysName_CurrentTime == PropSysName)
                                        {
                                            bIsItNeedToAddTo_UndoRedoColl = false;
                                        }
                                    }

                                    object convertedValue = value;

                                    if (m_ValueConverter != null)
                                    {
                                        try
                                        {
                                            // Turns the edited value back into the owner's form;
                                            // if ConvertBack throws, the value is sent to the
                                            // owner as entered.
                                            convertedValue = m_ValueConverter.ConvertBack(value, null, null, McContext.GetCulture());
                                        }
                                        catch { }
                                    }

                                    // The undo state is added only after the owner accepted the
                                    // value, so rejected edits leave the history unchanged.
                                    if (m_Owner.SetPropertyValue(PropSysName, convertedValue, true) && bIsItNeedToAddTo_UndoRedoColl)
                                    {
                                        NotifyPropertyChanged(() => Value);

                                        if (m_DialogVM != null)
                                            m_DialogVM.AddStateToUndoRedoColl();

                                    }
                                }
                                catch { }
                            }
                        }
                    }
                }
                // Raised on every write, accepted or not, so the bound control re-reads Value and
                // shows the owner's actual value after a rejected or reformatted edit.
                NotifyPropertyChanged(() => Value);
            }
        }

        #endregion Interface properties


        #region Interface methods ------------------------------------------------------------

        public void UpdateProperty()
        {
            bool bIsReadOnly = false;
            string strDisplayName = string.Empty;
            List<AnimationDialog_Command> commandsList = null;

            if (m_Owner != null)
            {
                // When the owner has no info for the name, the row has no commands, is editable
                // and is labelled with the system name.
                if (m_Owner.GetPropertyInfo(m_strPropSysName, out AnimationPropertyInfo propInfo))
                {
                    if (propInfo != null)
                    {
                        strDisplayName = propInfo.DisplayName;
                        bIsReadOnly = propInfo.IsReadOnly;
                        commandsList = propInfo.CommandsList;
                    }
                }

                // Установить конвертер
                if (!m_bIsValueConverter_Init)
                {
                    // Set before choosing, so the choice is made on the first call that has an
                    // owner and never redone; a later change of the value's type keeps the first
                    // converter.
                    m_bIsValueConverter_Init = true;

                    bool bIsItNeedToWorkWithValueConverter = false;

                    if (!string.IsNullOrEmpty(m_strPropSysName))
                    {
                        // Only these value-carrying rows get a converter; all other rows show the
                        // owner's value as it is.
                        if (AnimationUtils.PropSysName_Value == m_strPropSysName ||
                           AnimationUtils.PropSysName_StartValue == m_strPropSysName ||
                           AnimationUtils.PropSysName_EndValue == m_strPropSysName ||
                           AnimationUtils.PropSysName_CurrentValue == m_strPropSysName)
                        {
                            bIsItNeedToWorkWithValueConverter = true;
                        }
                    }

                    if (bIsItNeedToWorkWithValueConverter)
                    {
                        if (m_Owner.ObjectPropertyID != null)
                        {
                            if (PropertyID.ePropertyOwnerType.Mc3dConstraint == m_Owner.ObjectPropertyID.PropertyOwnerType &&
                                AnimationUtils.PropSysName_Value == m_Owner.ObjectPropertyID.PropertySystemName)
                            {
                                if (!m_Owner.ObjectPropertyID.OwnerObjID.IsNull)
                                {
                                    Mc3dConstraint constraint = m_Owner.ObjectPropertyID.OwnerObjID.GetObjectOfType<Mc3dConstraint>();
                                    if (constraint != null)
                                    {
                                        if (Constraint3dType.cnsAngle == constraint.ConstraintType)
                                        {
                                            m_ValueConverter = new AngleRadToStringDegrees_Converter();
                                        }
                                    }
                                }
                            }

                            // Checked after the angle case, so a property that matched both would
                            // end up with VisibilityToBool_Converter.
                            if (AnimationUtils.IsVisibilityProperty(m_Owner.ObjectPropertyID))
                            {
                                m_ValueConverter = new VisibilityToBool_Converter();
                            }
                        }

                        if (m_ValueConverter == null)
                        {
                            // Value is read while m_ValueConverter is still null, so this tests
                            // the owner's raw value; doubles that got no specific converter above
                            // fall back to DoubleToString_Converter.
                            if (Value is double)
                            {
                                m_ValueConverter = new DoubleToString_Converter();
                            }
                        }
                    }
                }

            }

            // Falls back to the system name when the owner supplies no display name.
            if (string.IsNullOrEmpty(strDisplayName))
                strDisplayName = m_strPropSysName;

            this.IsReadOnly = bIsReadOnly;
            this.DisplayName = strDisplayName;
            this.CommandsList = commandsList;

            // Raised last so bindings re-read Value through a converter that may have just been
            // chosen.
            NotifyPropertyChanged(() => Value);
        }

        #endregion Interface methods
    }
}

// Types of the slab/roof edit dialogs that their files use and no file holds: the dialog manager's
// interfaces, the platform command executor's interface and the property set the dialog edits.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Pelvira.DatabaseServices;

namespace Pelvira.Architecture
{
    /// <summary>Runs actions and commands through the platform's command line.</summary>
    public interface IPlatformCommandExecutorBase
    {
        void ExecuteCommand(Action commandAction);
        void ExecuteCommand(string commandName, bool bAddPrefix);
    }
}

namespace Pelvira.Architecture.ViewModels
{
    /// <summary>
    /// Shows message boxes and passes messages to the open dialog. (ShowDialog stays with
    /// DialogManager: Mono's reflection fails hard on an interface's generic method constrained to
    /// a WPF type, which the host's loader would meet.)
    /// </summary>
    public interface IDialogManager
    {
        MessageBoxResult ShowMessageBox(string message, string caption, MessageBoxButton buttons);
        void PostMessage(DialogManagerMessage message);
    }

    /// <summary>A dialog that takes the dialog manager's messages.</summary>
    public interface IManagedDialog
    {
        void ReceiveEvent(DialogManagerMessage message);
    }
}

namespace Pelvira.Architecture.ComponentModel
{
    /// <summary>
    /// The editable properties of architecture objects for a property grid: the dynamic properties
    /// of each object added, read and written on the object itself.
    /// </summary>
    internal class ArchEditableTypeDescriptor : CustomTypeDescriptor
    {
        private readonly List<PropertyDescriptor> _properties = new List<PropertyDescriptor>();

        /// <summary>Adds the dynamic properties of the entity of the primitive (read-only when readOnly).</summary>
        public void AddPropertiesFrom(McDbEntity dbEntity, bool readOnly)
        {
            if (dbEntity?.Entity is McSlabBase slab)
                _properties.AddRange(slab.GetProperties(out _).Where(p => p.IsBrowsable).Select(p => new DynamicPropertyDescriptor(p, readOnly)));
        }

        public override PropertyDescriptorCollection GetProperties() => new PropertyDescriptorCollection(_properties.ToArray());

        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes) => GetProperties();

        public override object GetPropertyOwner(PropertyDescriptor pd) => this;

        private class DynamicPropertyDescriptor : PropertyDescriptor
        {
            private readonly McDynamicProperty _property;
            private readonly bool _readOnly;

            public DynamicPropertyDescriptor(McDynamicProperty property, bool readOnly)
                : base(property.Name, new Attribute[] { new CategoryAttribute(property.Category), new DisplayNameAttribute(string.IsNullOrEmpty(property.DisplayName) ? property.Name : property.DisplayName) })
            {
                _property = property;
                _readOnly = readOnly;
            }

            public override Type ComponentType => typeof(ArchEditableTypeDescriptor);
            public override bool IsReadOnly => _readOnly || _property.IsReadOnly;
            public override Type PropertyType => _property.PropertyType;
            public override TypeConverter Converter => _property.Converter ?? base.Converter;
            public override string Description => _property.Description;
            public override bool CanResetValue(object component) => false;
            public override void ResetValue(object component) { }
            public override bool ShouldSerializeValue(object component) => false;
            public override object GetValue(object component) => _property.GetValue();

            public override void SetValue(object component, object value)
            {
                if (_property.SetValue(value))
                    OnValueChanged(component, EventArgs.Empty);
            }
        }
    }
}

/*
 * Supplies the context that type converters and UI type editors receive, exposing the edited
 * property, the selected object or objects, and services from the given provider. Change
 * notifications do nothing.
 */
using System;
using System.ComponentModel;


namespace Renlelia.GUI.Controls.McsPropertyGrid.Secondary
{
    public class McsTypeDescriptorContext : ITypeDescriptorContext
    {
        private PropertyDescriptor _property;

        private IServiceProvider _service;

        private object _propertyOwner;
        private object[] _propertyOwners;

        public McsTypeDescriptorContext(PropertyDescriptor property, IServiceProvider service, object propertyOwner)
        {
            _property = property;
            _service = service;
            _propertyOwners = null;
            // A non-empty array is treated as a multi-selection: Instance becomes its first
            // element and Instances the whole array. Anything else, including an empty array,
            // becomes Instance with Instances left null.
            if (propertyOwner is object[])
            {
                var pr = propertyOwner as object[];
                if (pr != null && pr.Length != 0)
                {
                    _propertyOwner = pr[0];
                    _propertyOwners = pr;
                    return;
                }
            }
            _propertyOwner = propertyOwner;
        }

        public object GetService(Type serviceType)
        {
            return _service.GetService(serviceType);
        }

        public void OnComponentChanged()
        {
        }

        public bool OnComponentChanging()
        {
            return false;
        }
        
        public IContainer Container
        {
            // Each read returns a new, empty container.
            get { return new System.ComponentModel.Container(); }
        }

        public object Instance
        {
            get { return _propertyOwner; }
        }

        public object[] Instances
        {
            get { return _propertyOwners; }
        }

        public PropertyDescriptor PropertyDescriptor
        {
            get { return _property; }
        }
    }
}

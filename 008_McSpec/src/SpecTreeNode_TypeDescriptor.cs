/*
 * Custom type descriptor that gives a tree node a dynamic set of grid properties. Descriptors are
 * stored by Name. AddProperty refuses a duplicate name and returns false, and GetProperty returns
 * null for an unknown name. GetProperties ignores any attribute filter and returns every stored
 * descriptor in the dictionary's enumeration order. The Items dictionary is exposed directly, so
 * callers can change the set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using McSpec.ViewModels;
using Pelvira;
using Pelvira.Symbols.Specification;
using Pelvira.AplicationServices;
using System.Windows;

namespace McSpec
{
    public class SpecTreeNode_TypeDescriptor: CustomTypeDescriptor
    {
        private Dictionary<string, SpecTreeNode_PropertyDescriptor> m_items = new Dictionary<string, SpecTreeNode_PropertyDescriptor>();

        public Dictionary<string, SpecTreeNode_PropertyDescriptor> Items
        {
            get { return m_items; }
        }

        public SpecTreeNode_PropertyDescriptor GetProperty(string sysName)
        {
            SpecTreeNode_PropertyDescriptor property;
            if (m_items.TryGetValue(sysName, out property) == false)
                return null;
            return property;
        }

        public bool AddProperty(SpecTreeNode_PropertyDescriptor propToAdd)
        {
            if (m_items.ContainsKey(propToAdd.Name))
                return false;
            m_items.Add(propToAdd.Name, propToAdd);
            return true;
        }

        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            PropertyDescriptor[] props = m_items.Values.ToArray();
            return new PropertyDescriptorCollection(props);
        }

        public override PropertyDescriptorCollection GetProperties()
        {
            return GetProperties(null);
        }


    }
}

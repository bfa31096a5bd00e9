/*
 * Gives a property grid a fixed set of CustomPropertyDescriptor objects as the properties of the
 * object it shows. Each descriptor is stored under its list index as a string key, so two
 * properties with the same name are both kept.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace DalmeDex.IFC
{
    public class CustomTypeDescriptor : System.ComponentModel.CustomTypeDescriptor
    {
        public CustomTypeDescriptor(List<CustomPropertyDescriptor> propertyDescriptors)
        {
              for (int i = 0; i < propertyDescriptors.Count; i++)
                  m_items.Add(i.ToString(), propertyDescriptors[i]);
        }

        public override PropertyDescriptorCollection GetProperties()
        {
              return GetProperties(null);
        }

        /// <summary>
        /// The attribute filter is ignored, so the full set is returned for any filter, including
        /// null.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
              PropertyDescriptor[] proparr = m_items.Values.ToArray();
              return new PropertyDescriptorCollection(proparr);
        }

          private Dictionary<String, CustomPropertyDescriptor> m_items = new Dictionary<string, CustomPropertyDescriptor>();

    }
}

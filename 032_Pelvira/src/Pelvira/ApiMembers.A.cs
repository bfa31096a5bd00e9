// Members of 032's property sets and object manager that 032's serialization, Objects and Ifc
// files call and no file held (added beside the classes' own files, which another helper works on).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Pelvira.DatabaseServices;
using Pelvira.Objects;

namespace Pelvira
{
    public partial class McProperties
    {
        /// <summary>The property of that name, or null.</summary>
        public McProperty GetProperty(string name)
        {
            return GetProps().Find(p => p.Name == name);
        }

        public List<string> GetNames()
        {
            return GetProps().ConvertAll(p => p.Name);
        }

        /// <summary>The value of the property of that name, or defaultValue when there is none.</summary>
        public object GetValueEx(string name, object defaultValue)
        {
            McProperty prop = GetProperty(name);
            return prop == null ? defaultValue : prop.GetValue(this);
        }
    }

    public partial class McPDProperty
    {
        /// <summary>Reads and writes pd on the given extension.</summary>
        public McPDProperty(PropertyDescriptor pd, McEntityExtension context)
        {
            m_pd = pd;
            m_context = context;
        }
    }
}

namespace Pelvira.DatabaseServices
{
    public static partial class McObjectManager
    {
        /// <summary>The object with that guid in the given document, or null.</summary>
        public static McObject GetObjectByGuid(Guid id, McDocument doc)
        {
            if (doc == null)
                return null;
            doc.m_objects.TryGetValue(new McObjectId(id), out McObject obj);
            return obj;
        }
    }
}

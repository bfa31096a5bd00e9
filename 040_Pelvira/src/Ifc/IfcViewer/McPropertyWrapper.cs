/*
 * Adapts a McProperty to McDynamicProperty by forwarding the type, name, category, display name
 * and value reads and writes to the wrapped instance. The legacy GetProperties extension uses it
 * to expose an entity's properties.
 */
using System;
using Pelvira.Architecture.Extensions;
using Pelvira.AplicationServices;
using Pelvira.Geometry;

namespace Pelvira.Ifc.IfcViewer
{
    /// <summary>
    /// Wraps a <see cref="McProperty"/> as a <see cref="McDynamicProperty"/> and supports backward compatibility.
    /// </summary>
    internal class McPropertyWrapper : McDynamicProperty
    {
        private readonly McProperty _p;

        public McPropertyWrapper(McProperty p)
        {
            _p = p;
        }

        public override Type PropertyType
        {
            get { return _p.PropertyType; }
        }

        public override string Name
        {
            get { return _p.Name; }
        }

        public override string Category
        {
            get { return _p.Category; }
        }

        public override string DisplayName
        {
            get { return _p.DisplayName; }
        }

        public override object GetValue()
        {
            return _p.GetValue();
        }

        public override bool SetValue(object val)
        {
            _p.SetValue(val);
            // Always reports success; a failed write can only show up as an exception from the
            // wrapped SetValue.
            return true;
        }
    }
}

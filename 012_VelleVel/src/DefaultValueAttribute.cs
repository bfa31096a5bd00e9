/*
 * Marker attribute with no data; DefaultValueStorage saves and restores only properties that carry
 * it.
 */
using System;

namespace VelleVel
{
    [AttributeUsage(AttributeTargets.Property)]
    internal class DefaultValueAttribute : Attribute
    {
        public DefaultValueAttribute() { }
    }
}

/*
 * Wraps Newtonsoft.Json's default contract resolver so that properties whose JSON names appear in
 * a given set are never written. Every other property is resolved exactly as the default resolver
 * does it.
 */
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json;
using System;
using System.Reflection;
using System.Collections.Generic;

namespace SeldaRia
{
    public class JsonIgnorePropertiesContractResolver : DefaultContractResolver
    {
        private HashSet<string> m_ignoreProps;

        /// <summary>
        /// A null argument leaves the set null, and then nothing is ignored.
        /// </summary>
        public JsonIgnorePropertiesContractResolver(IEnumerable<string> ignoreProps)
        {
            if (ignoreProps != null)
            {
                m_ignoreProps = new HashSet<string>(ignoreProps);
            }
        }

        protected override JsonProperty CreateProperty(MemberInfo memberInfo, MemberSerialization memberSerialization)
        {
            JsonProperty property = base.CreateProperty(memberInfo, memberSerialization);

            if (property != null)
            {
                // The match uses the resolved JSON name, which reflects any rename attribute, and
                // is case-sensitive.
                if (property.PropertyName != null && m_ignoreProps != null && m_ignoreProps.Contains(property.PropertyName))
                {
                    // Only writing is suppressed: the property stays in the contract, so it can
                    // still be read during deserialization.
                    property.ShouldSerialize = new Predicate<object>((object instance) => { return false; });
                }
            }

            return property;
        }
    }
}

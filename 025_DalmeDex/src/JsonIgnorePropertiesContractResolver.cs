/*
 * Lets Json.NET leave out chosen properties. The resolver keeps a set of names, and as Json.NET
 * builds each property contract it marks any whose serialized name is in the set never to be
 * written. Reading JSON is unaffected.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace DalmeDex
{
    // Обработчик для переопределения метода создания свойства объекта.
    public class JsonIgnorePropertiesContractResolver : DefaultContractResolver
    {
        HashSet<string> m_ignoreProps;

        public JsonIgnorePropertiesContractResolver(IEnumerable<string> ignoreProps)
        {
            // A null list leaves the set null, so no property is skipped.
            if(ignoreProps != null)
                m_ignoreProps = new HashSet<string>(ignoreProps);
        }

        protected override JsonProperty CreateProperty(MemberInfo memberInfo, MemberSerialization memberSerialization)
        {
            JsonProperty property = base.CreateProperty(memberInfo, memberSerialization);

            if (property != null && property.PropertyName != null && m_ignoreProps != null &&
                m_ignoreProps.Contains(property.PropertyName))
            {
                property.ShouldSerialize = instance => false;
            }

            return property;
        }
    }
}

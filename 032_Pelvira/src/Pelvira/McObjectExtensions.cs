/*
 * Adds an IsKindOf extension to McObject that checks an object against a managed Type, first by
 * class ID, then by interface ID, then by the object's real managed type.
 */
using Pelvira.ApplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.Runtime;
using System;

namespace Pelvira
{
    /// <summary>
    /// Методы расширения для McEntity
    /// </summary>
    public static class McObjectExtensions
    {
        /// <summary>
        /// Проверяет возможность привести объект к заданному типу
        /// </summary>
        public static bool IsKindOf(this McObject @object, Type type)
        {
            if (type == null)
                return false;
            // The first McImplementationAttribute found, inherited ones included, decides the
            // answer by its class ID.
            object[] attrs = type.GetCustomAttributes(typeof(McImplementationAttribute), true);
            if (attrs != null && attrs.Length > 0)
                return @object.IsKindOf(((McImplementationAttribute)attrs[0]).ClassID);
            Guid interfaceID = McObjectManager.GetInterfaceID(type);
            if (Guid.Empty != interfaceID)
                return @object.IsKindOf(interfaceID);
            // Last step: the object is fetched again through its ID, and a null result gives
            // false.
            if ((@object = @object.ID.GetObject()) == null)
                return false;
            return type.IsAssignableFrom(@object.GetType());
        }
    }
}

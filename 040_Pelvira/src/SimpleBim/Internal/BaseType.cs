/*
 * Wraps an IFC type object of a SimpleBim model. Native gives the wrapped entity only when it
 * implements IIfcTypeObject, otherwise null. The native IFC type comes from mapping this wrapper's
 * template type to an object type via the model's Mapping, then through TypeMapping, with
 * ApplicationException when unmapped. CreateIfcEntity returns null, so this class creates no
 * entity itself.
 */
using System;
using Xbim.Ifc4.Interfaces;

namespace SimpleBim.Internal
{
    /// <summary>
    /// Базовый класс для оберток над типовыми (шаблонными) объектам IFC
    /// </summary>
    public class BaseType : BaseObjectDefinition
    {
        internal BaseType(Model model, IIfcTypeObject ifc) : base(model, ifc) { }
        internal BaseType(Model model) : base(model) { }
        /// <summary>
        /// Возвращает обертку объекта модели, как объекта, реализующего интерфейс IIfcType
        /// </summary>
        internal IIfcTypeObject Native
        {
            get
            {
                if (_NativeIfcObject is IIfcTypeObject)
                    return (_NativeIfcObject as IIfcTypeObject);

                return null;
            }
        }
        internal override Type GetNativeIfcObjectType()
        {
            Type type = TypeMapping.GetNativeType(this.Model.Mapping.GetBaseObjectTypeFromTemplateType(this.GetType()));
            if (type == null)
                throw new ApplicationException("Не удалось найти сопоставление типа шаблона типу объекта");

            return type;
        }
        protected override Xbim.Common.IPersistEntity CreateIfcEntity(Xbim.Ifc4.Interfaces.Create factory)
        {
            return null;
        }
    }
}

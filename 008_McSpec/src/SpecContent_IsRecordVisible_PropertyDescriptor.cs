/*
 * Shows record visibility as the inverse of attribute bit 512, so the grid value is true when the
 * bit is clear. Both directions negate around the bit-flag descriptor: writing true clears the
 * bit, writing false sets it, and other attribute bits are left untouched.
 */
using Pelvira;
using Pelvira.Symbols.Specification;
using Pelvira.AplicationServices;
using McSpec.ViewModels;

namespace McSpec
{
    public class SpecContent_IsRecordVisible_PropertyDescriptor : SpecContent_Attribute_PropertyDescriptor
    {
        public SpecContent_IsRecordVisible_PropertyDescriptor(SpecBaseNodeViewModel nodeVM, string displayName, McObjectId specObjectID, int recID, SpecStandartFields field)
            : base(nodeVM, displayName, specObjectID, recID, field, 512)
        {
        }

        public override object GetValue(object component)
        {
            object attr = base.GetValue(component);
            if (attr is bool)
            {
                return !(bool)(attr);
            }
            return false;
        }

        /// <summary>
        /// Запись данных в свойства записи
        /// </summary>
        /// <param name="component">Выбранный элемент в TreeView</param>
        /// <param name="value">Значение записываемое в свойства соотвествующего элемента</param>
        public override void SetValue(object component, object value)
        {
            if(base.GetValue(component) is bool)
            {
                // The incoming value is cast directly, so it must be a bool.
                base.SetValue(component, !(bool)(value));
            }
        }
    }
}

/*
 * Describes a content field whose value must be picked from a fixed list. The constructor installs
 * an exclusive standard-values converter, which the base Converter property returns instead of the
 * default, so the grid shows a drop-down limited to the given values.
 */
using McSpec.ViewModels;
using Pelvira;
using Pelvira.Symbols.Specification;
using System;
using System.Collections;
using System.Collections.Generic;
namespace McSpec
{
    public class SpecContent_Combobox_PropertyDescriptor : SpecContent_PropertyDescriptor
    {
        public SpecContent_Combobox_PropertyDescriptor(SpecBaseNodeViewModel nodeVM, 
                                                       string displayName, 
                                                       McObjectId specObjectID,
                                                       int recID, 
                                                       SpecStandartFields field, 
                                                       ICollection values, 
                                                       Type propType) : 
            base(nodeVM, displayName, specObjectID, recID, field, propType)
        {
            m_TypeConverter = new ExclusiveStandardValuesConverter(values);
        }
    }
}

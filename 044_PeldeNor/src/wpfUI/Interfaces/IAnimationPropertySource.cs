/*
 * Describes a named source of animatable properties identified by an ObjectPropertyID. Its methods
 * address properties by system name, and the get, info and set methods each return a bool.
 */
using System.Collections.Generic;
using PeldeNor.AnimationApp;
using PeldeNor.AnimationCore;

namespace PeldeNor.wpfUI.Interfaces
{
    public interface IAnimationPropertySource
    {
        string DisplayName { get; }
        ObjectPropertyID ObjectPropertyID { get; }
        List<string> GetDisplayProperties();
        bool GetPropertyInfo(string strPropertySystemName, out AnimationPropertyInfo propertyInfo);
        bool GetPropertyValue(string strPropertySystemName, out object propValue);
        bool SetPropertyValue(string strPropertySystemName, object propertyValue, bool bSetInObject);
    }
}

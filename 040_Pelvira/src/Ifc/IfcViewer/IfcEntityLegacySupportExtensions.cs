using System;
using System.Collections.Generic;
using System.Linq;
using Pelvira.Architecture.Extensions;
using Pelvira.Geometry.Extensions;
using Pelvira.Ifc.IfcViewer.Tools;
using Xbim.Common.Geometry;
using log4net;

namespace Pelvira.Ifc.IfcViewer
{
    /// <summary>
    /// Helper methods that provide backward compatibility to the old-fashioned McEntity Api, which was based on McProperty-class.
    /// After removing support of old architecture parts or after adding appropriate classes to support new style dynamic properties,
    /// this class should be obsolete.
    /// </summary>
    public static class IfcEntityLegacySupportExtensions
    {
        /// <summary>
        /// Finds an IFC property of a given <paramref name="mcIfcEntity"/> by the property's name <paramref name="propertyName"/>.
        /// </summary>
        /// <param name="mcIfcEntity">The IFC entity whose properties should be searched.</param>
        /// <param name="propertyName">The name of the property being searched.</param>
        /// <returns>A <see cref="McDynamicProperty"/> structure that describes the property being searched. <c>Null</c> value, if the property was not found.</returns>
        public static McDynamicProperty GetProperty(this McIfcEntity mcIfcEntity, string propertyName)
        {
            // A null entity yields null instead of throwing, in line with GetProperties returning
            // an empty collection.
            if (mcIfcEntity == null)
            {
                return null;
            }

            // The exclusive flag is not used here.
            bool _;
            // Matching is by exact name, so the first property whose name equals propertyName
            // wins, in the order GetProperties returns them. For example, "Width" does not match
            // "Width2".
            var property = mcIfcEntity.GetProperties(out _).FirstOrDefault(p => p.Name == propertyName);
            return property;
        }

        /// <summary>
        /// Gets collection of IFC properties, attached to a given <paramref name="mcIfcEntity"/>.
        /// </summary>
        /// <param name="mcIfcEntity">An IFC entity whose properties are being queried.</param>
        /// <param name="bExclusive">An out-parameter. The real semantics of it is not clear (not implemented anywhere); always set to <c>true</c>.</param>
        /// <returns>
        /// A <see cref="ICollection{T}"/> of <see cref="McDynamicProperty"/> structures that describes the properties of <paramref name="mcIfcEntity"/>.
        /// <b>An empty collection</b> if <paramref name="mcIfcEntity"/> is <c>null</c> or it has no properties attached.
        /// </returns>
        public static ICollection<McDynamicProperty> GetProperties(this McIfcEntity mcIfcEntity, out bool bExclusive)
        {
            // Assigned before the null check so the out parameter is set on every return path.
            bExclusive = true;

            if (mcIfcEntity == null)
            {
                // An empty array rather than null, so callers can enumerate the result without a
                // null check.
                return new McDynamicProperty[0];
            }

            // Only properties of type PT_Other are read.
            var properties = mcIfcEntity.DbEntity.GetProperties(McProperties.PropertyType.PT_Other);
            // ToArray materialises the wrappers once, so enumerating the result does not wrap the
            // properties again.
            var mcProperties = properties.GetProps()
                                         .Select(prop => new McPropertyWrapper(prop))
                                         .ToArray();
            return mcProperties;
        }

        /// <summary>
        /// Gets a string value of the "GlobalId" attribute of the <paramref name="mcIfcEntity"/> IFC entity and tries
        /// to create a <see cref="Guid"/> struct from it.
        /// </summary>
        /// <param name="mcIfcEntity">The IFC entity, whose "GlobalId" attribute is being inspected.</param>
        /// <returns>
        /// A <see cref="Guid"/> instance if "GlobalId" attribute is present and retrieved successfully;
        /// <c>Guid.Empty</c> if the "GlobalId" attribute can't be retrieved or <paramref name="mcIfcEntity"/> is <c>null</c>.
        /// </returns>
        public static Guid GetIfcGuid(this McIfcEntity mcIfcEntity)
        {
            if (mcIfcEntity != null)
            {
                // A missing or non-string attribute becomes null here.
                string guidString = mcIfcEntity.GetAttributeProperty("GlobalId") as string;
                Guid id;
                // GlobalId holds the IFC compressed base-64 form, not standard GUID text. A failed
                // conversion falls through to Guid.Empty.
                if (IfcGuidConverter.TryConvertFromBase64(guidString, out id))
                {
                    return id;
                }
            }

            return Guid.Empty;
        }

        /// <summary>
        /// Adds a given <see cref="IfcProperty"/><paramref name="property"/> to <paramref name="mcIfcEntity"/>
        /// as a dynamic property. This method uses a dynamic property
        /// implementing semantics of the classic architecture data storing method.
        /// </summary>
        /// <param name="mcIfcEntity">The IFC entity the dynamic property is being attached to.</param>
        /// <param name="property">An object that determines the property being attached.</param>
        public static void AddProperty(this IMcIfcEntity mcIfcEntity, IfcProperty property)
        {
            if (mcIfcEntity != null)
            {
                // A null entity is ignored silently. CategoryIndex is passed through unchanged, so
                // -1 still marks a uniquely named property set.
                mcIfcEntity.AddProperty(property.Name, property.Category, property.CategoryIndex, property.Value);
            }
        }
    }
}

/*
 * Builds a new SimpleBim model from a project node's entity hierarchy. It starts from an empty
 * model and walks the tree depth-first, creating each entity under its already-created parent.
 * Attribute values are copied by matching xBIM metadata property names, with enum and
 * implicit-operator conversions where the types differ. Entity types outside Project, Site,
 * Building and Storey, wrongly parented entities and values it cannot convert all throw
 * NotImplementedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xbim.Common.Metadata;
using Xbim.Ifc4.Interfaces;
using Model = SimpleBim.Model;
using BaseObject = SimpleBim.BaseObject;
using Building = SimpleBim.Building;
using Location = SimpleBim.Internal.Location;
using Project = SimpleBim.Project;
using Root = SimpleBim.Root;
using Site = SimpleBim.Site;
using Storey = SimpleBim.Storey;

namespace Pelvira.Ifc.IfcViewer.Tools
{
    class McIfcEntityHierarchyToIfcFileExporter
    {
        public Model Export(IfcProjectNode mcProject)
        {
            // A null project or a project without an IFC object returns null instead of an empty
            // model.
            if (mcProject == null) return null;

            var mcOriginalIfcEntity = mcProject.IfcObject;
            if (mcOriginalIfcEntity == null) return null;

            var model = new EmptyIfcModelProvider().GetModel();

            CreateIfcEntity(model, null, mcOriginalIfcEntity);

            return model;
        }

        /// <summary>
        /// Each parent is created and filled in before recursing, because the child constructors
        /// need the parent object.
        /// </summary>
        private void CreateIfcEntity(Model model, Root ifcParent, IMcIfcEntity mcIfcEntity)
        {
            var newIfcEntity = CreateEmptyIfcEntity(model, ifcParent, mcIfcEntity.IfcType);
            if (newIfcEntity == null) throw new NotImplementedException();

            PopulateIfcAttributes(model, newIfcEntity, mcIfcEntity);

            foreach (var mcIfcEntityChild in mcIfcEntity.GetChildren())
            {
                CreateIfcEntity(model, newIfcEntity, mcIfcEntityChild);
            }
        }

        /// <summary>
        /// Returns null for any other type, or when the parent is not the exact kind expected; for
        /// example, an IfcBuilding directly under a Project.
        /// </summary>
        private static BaseObject CreateEmptyIfcEntity(Model model, Root ifcParent, string ifcType)
        {
            BaseObject result = null;
            switch (ifcType)
            {
                case @"IfcProject":
                    // The project is created with fixed constructor arguments; the actual name
                    // comes from the attribute copy that follows, if the source supplies one.
                    result = new Project(model, "Default name", 0.0001);
                    break;
                case @"IfcSite":
                    var project = ifcParent as Project;
                    if (project == null) break;

                    result = new Site(model, project);
                    break;
                case @"IfcBuilding":
                    var ifcSite = ifcParent as Site;
                    if (ifcSite == null) break;

                    result = new Building(model, ifcSite);
                    break;
                case @"IfcBuildingStorey":
                    var ifcBuilding = ifcParent as Building;
                    if (ifcBuilding == null) break;

                    result = new Storey(model, ifcBuilding);
                    break;
            }
            return result;
        }

        private static void PopulateIfcAttributes(Model model, BaseObject ifcRoot, IMcIfcEntity mcIfcEntity)
        {
            try
            {
                // All attribute writes for one entity happen inside a single transaction; the
                // finally block ends it with true even when an exception escapes.
                model.BeginTransaction();

                var ifcEntity = ifcRoot.Native;
                var metaData = model.XBimModel.Metadata;
                ExpressType expressType;
                // The metadata is looked up by the native object's upper-cased class name; if none
                // is found, no attributes are copied and no error is raised.
                if (metaData.TryGetExpressType(ifcEntity.GetType().Name.ToUpper(), out expressType))
                {
                    foreach (KeyValuePair<int, ExpressMetaProperty> keyValuePair in expressType.Properties)
                    {
                        var expressProperty = keyValuePair.Value;
                        // Inverse and indexed properties are skipped, so only directly stored
                        // attributes are written.
                        if (expressProperty.IsInverse) continue;
                        if (expressProperty.IsIndexed) continue;

                        var value = mcIfcEntity.GetAttributeProperty(expressProperty.Name);
                        // A null source value leaves the property as the constructor set it.
                        if (value != null)
                        {
                            if (!expressProperty.PropertyInfo.PropertyType.IsInstanceOfType(value))
                            {
                                var converterType = expressProperty.PropertyInfo.PropertyType;
                                if (converterType.IsEnum)
                                {
                                    // Enum.ToObject accepts integral values; any other kind of
                                    // value makes it throw ArgumentException.
                                    value = Enum.ToObject(converterType, value);
                                }
                                else if (TryMakeImplicitConversion(value, converterType, out object convertedValue))
                                {
                                    value = convertedValue;
                                }
                                else
                                {
                                    throw new NotImplementedException();
                                }
                            }
                            expressProperty.PropertyInfo.SetValue(ifcEntity, value, null);
                        }
                    }
                }
            }
            finally
            {
                model.EndTransaction(true);
            }
        }

        /// <summary>
        /// Only a public static op_Implicit declared on the target type counts, with a return type
        /// equal to the target and one parameter of exactly the source type; base types and
        /// interfaces do not match. For a T? target the search repeats on T, and the method found
        /// returns T.
        /// </summary>
        private static MethodInfo GetImplicitConversionMethodInfo(Type sourceType, Type targetType)
        {
            foreach (var methodInfo in targetType.GetMethods(BindingFlags.Public | BindingFlags.Static))
            {
                if (String.Equals(methodInfo.Name, "op_Implicit", StringComparison.Ordinal) == false) continue;
                if (methodInfo.ReturnType != targetType) continue;
                var parameters = methodInfo.GetParameters();
                if (parameters.Length != 1) continue;
                var parameterInfo = parameters.Single();
                if (parameterInfo == null) continue;
                if (parameterInfo.ParameterType != sourceType) continue;
                return methodInfo;
            }

            if (targetType.IsGenericType && targetType.GetGenericTypeDefinition() == typeof(Nullable<>))
            {
                var elementType = targetType.GetGenericArguments().Single();
                var result = GetImplicitConversionMethodInfo(sourceType, elementType);
                return result;
            }

            return null;
        }

        private static bool TryMakeImplicitConversion(object sourceValue, Type targetType, out object convertedValue)
        {
            // Null converts to null; PopulateIfcAttributes never passes null, because it skips
            // null values.
            if (sourceValue == null)
            {
                convertedValue = null;
                return true;
            }

            var sourceType = sourceValue.GetType();

            var conversionMethodInfo = GetImplicitConversionMethodInfo(sourceType, targetType);
            if (conversionMethodInfo != null)
            {
                // An exception inside the operator reaches the caller wrapped in
                // TargetInvocationException.
                convertedValue = conversionMethodInfo.Invoke(null, new object[] { sourceValue });
                return true;
            }

            convertedValue = null;
            return false;
        }
    }
}

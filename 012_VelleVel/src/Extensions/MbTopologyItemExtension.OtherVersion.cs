/*
 * Extension methods that link BelneNor topology items (faces, edges, vertices) to the Pelvira
 * object model. The shared handle is the native pointer from SmUtils.ToNativePtr(item.MPtr), which
 * the Mc3D service uses to compare, look up geometry and color items. ConvertToC3D works the other
 * way: TryConvertToC3D first checks with IsValidType that the requested wrapper type fits the id's
 * kind. Only then does it fetch the native object and wrap it by reflection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq.Expressions;
using Pelvira;
using Pelvira.Geometry;
using static Pelvira.RefKeyFEV;
using BelneNor;

namespace VelleVel.Extensions
{
    internal static class MbTopologyItemExtension
    {
        /// <summary>
        /// Equality is by native object, so two separate wrapper instances over the same native
        /// item compare equal. A null on either side is logged and gives false, even when both are
        /// null.
        /// </summary>
        public static bool EqualsPtr(this MbTopologyItem topologyItem, MbTopologyItem other)
        {
            if (topologyItem is null || other is null)
            {
                Logger.LogError("EqualsPtr parameter null", null);
                return false;
            }
            var leftPtr = SmUtils.ToNativePtr(topologyItem.MPtr);
            var rightPtr = SmUtils.ToNativePtr(other.MPtr);
            return leftPtr == rightPtr;
        }
        public static Topology MapToRefKeyTopology(this MbTopologyItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(Pelvira.Util.GetNameOf(() => item));
            }
            // Checked in order face, edge, vertex; an item matching none gets default(Topology).
            if (item.IsAFace())
                return Topology.Face;

            if (item.IsAnEdge())
                return Topology.Edge;

            if (item.IsAVertex())
                return Topology.Vertex;

            return default;
        }
        public static EntityGeometry GetEntityGeometry(this MbTopologyItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(Pelvira.Util.GetNameOf(() => item));
            }

            // A null lookup result is turned into an exception, so callers never receive null
            // here.
            EntityGeometry geo = Pelvira.Mc3D.Service.GetGeometryForNativeFEV(SmUtils.ToNativePtr(item.MPtr));
            if (geo == null)
            {
                throw new Exception($"Не удалось получить геометрию объекта {item.IsA()}");
            }
            return geo;
        }
        public static McObjectId GetId(this MbTopologyItem item, McObjectId parentID)
        {
            if (item == null)
            {
                throw new ArgumentNullException(Pelvira.Util.GetNameOf(() => item));
            }
            // The parent id is required because the result is built from the parent id plus the
            // item's ref key.
            if (parentID.IsNull)
            {
                throw new ArgumentNullException(Pelvira.Util.GetNameOf(() => parentID));
            }

            RefKeyFEV refKeyFEV = SmUtils.GetRefKeyFEV(item);

            return McObjectId.FromRefKey(parentID, refKeyFEV);
        }
        public static void SetColorC3D(this MbTopologyItem item, Color color = default)
        {
            if (item is null) return;

            // An unspecified color (the default value) falls back to blue.
            if (color == default)
            {
                color = Color.Blue;
            }
            Pelvira.Mc3D.Service.SetNativeFEVColor(SmUtils.ToNativePtr(item.MPtr), color);
        }
        public static void SetColorC3D(this IEnumerable<MbTopologyItem> items, Color color = default)
        {
            // The blue fallback is applied once, and then each item is colored through its native
            // pointer.
            if (color == default)
            {
                color = Color.Blue;
            }
            foreach (var item in items)
                Pelvira.Mc3D.Service.SetNativeFEVColor(SmUtils.ToNativePtr(item.MPtr), color);
        }

        // Приватный метод для безопасного преобразования MbTopologyItem (Face, Edge, Vertex) в C3D-объект
        static bool TryConvertToC3D<T>(this McObjectId id, out T topologyItem) where T : MbTopologyItem
        {
            // topologyItem stays null on every false return.
            topologyItem = default;
            var type = typeof(T);

            // The kind is checked before any native lookup, so a mismatch such as an edge id with
            // T = MbFace fails without touching the service.
            if (!IsValidType(type, id))
                return false;

            var native = SmUtils.RefItemFromNativePtr(Pelvira.Mc3D.Service.GetFEVNativePtr(id));

            // Reflection needs T to have a constructor taking the native object; an unusable
            // result shows up as IsEmptyWrapper.
            topologyItem = (T)Activator.CreateInstance(type, native);

            // Если конвертация в Wrapper C3D произошла с ошибкой
            if (topologyItem.IsEmptyWrapper)
                return false;

            return true;
        }
        // Метод расширения: конвертирует id в C3D-объект
        public static T ConvertToC3D<T>(this McObjectId id) where T : MbTopologyItem
        {
            if (TryConvertToC3D(id, out T item))
                return item;

            // On failure the kind is reported in the order face, edge, vertex, else "Null"; the
            // message goes to debug output and null is returned instead of an exception.
            var detail = id.IsFace ? "Face"
                    : id.IsEdge ? "Edge"
                    : id.IsVertex ? "Vertex" : "Null";

            var mes = $"Объект с ID {id} [{detail}] невозможно преобразовать в топологический элемент {typeof(T).Name}.";

            Pelvira.AplicationServices.McContext.DebugOutputMessage(mes);
            return default;
        }
        /// <summary>
        /// Specific kinds are tested before IsFEV. A face id with T = MbFace passes, but with T =
        /// MbTopologyItem it fails, because MbFace is not assignable from its base type.
        /// </summary>
        static bool IsValidType(Type type, McObjectId id)
        {
            if (id.IsFace)
                return typeof(MbFace).IsAssignableFrom(type);
            if (id.IsEdge)
                return typeof(MbEdge).IsAssignableFrom(type);
            if (id.IsVertex)
                return typeof(MbVertex).IsAssignableFrom(type);
            if (id.IsFEV)
                return typeof(MbTopologyItem).IsAssignableFrom(type);
            return false;
        }
    }
}

/*
 * Helpers that link kernel topology items (faces, edges and vertices) to the host's ids, geometry
 * and colour services. Most methods unwrap the item's MPtr with SmUtils.ToNativePtr and pass the
 * result to Pelvira.Mc3D.Service. Converting the other way, from an McObjectId, first checks that
 * the requested wrapper type fits the id's kind. It then builds the wrapper by reflection around
 * the native pointer that the service returns.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Pelvira;
using Pelvira.Geometry;
using Pelvira.Mc3D;
using BelneNor;
using static Pelvira.Util;

namespace VelleVel.Extensions
{
    using BelneNor; // here, so the wrappers come before the native stand-ins of the same names in the global namespace
	internal static class MbTopologyItemExtension
	{
		#region Public Methods

		public static bool EqualsPtr(this MbTopologyItem topologyItem, MbTopologyItem other)
		{
			// Compares the identity of the underlying native objects, not their geometry, so two
			// wrappers around one native item are equal. A null on either side is logged and
			// counts as unequal.
			if (topologyItem == null || other == null)
			{
				Logger.LogError("EqualsPtr parameter null");
				return false;
			}
			var ptrThis = SmUtils.ToNativePtr(topologyItem.MPtr);
			var ptrOther = SmUtils.ToNativePtr(other.MPtr);
			return ptrThis == ptrOther;
		}

		/// <summary>
		/// Тип топологического элемента
		/// </summary>
		/// <returns></returns>
		public static Pelvira.RefKeyFEV.Topology MapToRefKeyTopology(this MbTopologyItem item)
		{
			if (item == null)
				throw new ArgumentNullException(GetNameOf(() => item));

			// Checked in face, edge, vertex order; an item matching none of them maps to
			// Topology.Null instead of throwing.
			if (item.IsAFace()) return Pelvira.RefKeyFEV.Topology.Face;
			if (item.IsAnEdge()) return Pelvira.RefKeyFEV.Topology.Edge;
			if (item.IsAVertex()) return Pelvira.RefKeyFEV.Topology.Vertex;
			return Pelvira.RefKeyFEV.Topology.Null;
		}

		/// <summary>
		/// Получить геометрию топологического объекта
		/// </summary>
		/// <returns></returns>
		public static EntityGeometry GetEntityGeometry(this MbTopologyItem item)
		{
			if (item == null)
				throw new ArgumentNullException(GetNameOf(() => item));

			var geom = Pelvira.Mc3D.Service.GetGeometryForNativeFEV(SmUtils.ToNativePtr(item.MPtr));
			// A null result from the service becomes an exception that names the item's kind via
			// IsA.
			if (geom == null)
				throw new Exception($"Не удалось получить геометрию объекта {item.IsA()}");

			return geom;
		}

		/// <summary>
		/// Получить McObjectId из C3D.MbItem
		/// </summary>
		/// <param name="item"></param>
		/// <param name="parentID"></param>
		/// <returns></returns>
		public static McObjectId GetId(this MbTopologyItem item, McObjectId parentID)
		{
			if (item == null)
				throw new ArgumentNullException(GetNameOf(() => item));
			// The id is built relative to its parent, so a null parent id is rejected just like a
			// null item.
			if (parentID.IsNull)
				throw new ArgumentNullException(GetNameOf(() => parentID));

			var refKey = SmUtils.GetRefKeyFEV(item);
			return McObjectId.FromRefKey(parentID, refKey);
		}

		/// <summary>
		/// Установить цвет топологическому элементу тела
		/// </summary>
		/// <param name="item"></param>
		/// <param name="color"></param>
		public static void SetColorC3D(this MbTopologyItem item, Color color = default(Color))
		{
			if (item == null) return;
			// Omitting the colour argument leaves the empty Color, so the item is painted blue.
			if (color == default(Color)) color = Color.Blue;
			Pelvira.Mc3D.Service.SetNativeFEVColor(SmUtils.ToNativePtr(item.MPtr), color);
		}

		/// <summary>
		/// Установить цвет топологическим элементам тела
		/// </summary>
		/// <param name="items"></param>
		/// <param name="color"></param>
		public static void SetColorC3D(this IEnumerable<MbTopologyItem> items, Color color = default(Color))
		{
			if (color == default(Color)) color = Color.Blue;
			foreach (var item in items)
			{
				Pelvira.Mc3D.Service.SetNativeFEVColor(SmUtils.ToNativePtr(item.MPtr), color);
			}
		}

		public static T ConvertToC3D<T>(this McObjectId id) where T : MbTopologyItem
		{
			// On failure the id's kind is worked out only for the debug message, and null is
			// returned instead of an exception, so callers must check the result.
			if (TryConvertToC3D(id, out T topologyItem)) return topologyItem;

			var type = id.IsFace ? "Face"
				: id.IsEdge ? "Edge"
				: id.IsVertex ? "Vertex"
				: "Null";

			var debufMsg = $"Объект с ID {id} [{type}] невозможно преобразовать в топологический элемент {typeof(T).Name}.";
			Pelvira.AplicationServices.McContext.DebugOutputMessage(debufMsg);

			return null;
		}

		#endregion Public Methods

		#region Private Methods

		private static bool TryConvertToC3D<T>(this McObjectId id, out T topologyItem) where T : MbTopologyItem
		{
			topologyItem = null;
			var type = typeof(T);
			// Rejects a mismatch before any native lookup, for example a face id requested as
			// MbEdge.
			if (!IsValidType(type, id)) return false;

			var ptrFace = SmUtils.RefItemFromNativePtr(Pelvira.Mc3D.Service.GetFEVNativePtr(id));
			// Requires T to have a public constructor that takes the returned native reference; it
			// is chosen at run time.
			topologyItem = (T)Activator.CreateInstance(type, ptrFace);

			// A wrapper around no native object counts as failure, although topologyItem is still
			// set.
			if (topologyItem.IsEmptyWrapper) return false;
			return true;
		}

		private static bool IsValidType(Type type, McObjectId id)
		{
			if (id.IsFace) return typeof(MbFace).IsAssignableFrom(type);
			if (id.IsEdge) return typeof(MbEdge).IsAssignableFrom(type);
			if (id.IsVertex) return typeof(MbVertex).IsAssignableFrom(type);
			// For an id of no specific kind, any topology item type is accepted as long as the id
			// is an FEV.
			return id.IsFEV && typeof(MbTopologyItem).IsAssignableFrom(type);
		}

		#endregion Private Methods
	}
}

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Teigha.DatabaseServices;
using Teigha.Geometry;
using HostMgd.Internal.API;

namespace HostMgd.EditorInput
{
	/// <summary>
	/// Object selection on the console host: an object is named by its handle (hexadecimal), and
	/// ALL names every entity of the drawing's layouts that passes the filter. Filters test the
	/// entity type (DXF code 0) and layer (8); other codes do not narrow the selection.
	/// </summary>
	public sealed partial class Editor
	{
		private ObjectId[] m_impliedSelection = new ObjectId[0];

		private Database SelectionDatabase => m_document?.Database ?? HostApplicationServices.WorkingDatabase;

		private static bool Passes(Entity entity, SelectionFilter filter)
		{
			foreach (TypedValue value in filter?.GetFilter() ?? new TypedValue[0])
			{
				// Only code 0 (the DXF class name) and code 8 (the layer) are tested; every other
				// code yields null text and is skipped. All tested entries must match, and a null
				// filter passes every entity.
				string text = value.TypeCode == (short)DxfCode.Start ? entity.GetRXClass().DxfName
					: value.TypeCode == (short)DxfCode.LayerName ? entity.Layer : null;
				if (text != null && !WildcardMatch(text, Convert.ToString(value.Value, CultureInfo.InvariantCulture)))
					return false;
			}
			return true;
		}

		/// <summary>Comma-separated patterns with * and ?, case ignored.</summary>
		private static bool WildcardMatch(string text, string patterns)
		{
			foreach (string pattern in patterns.Split(','))
				if (Regex.IsMatch(text, "^" + Regex.Escape(pattern.Trim()).Replace("\\*", ".*").Replace("\\?", ".") + "$", RegexOptions.IgnoreCase))
					return true;
			return false;
		}

		private List<ObjectId> AllEntities(SelectionFilter filter)
		{
			List<ObjectId> ids = new List<ObjectId>();
			Database db = SelectionDatabase;
			if (db == null)
				return ids;
			foreach (ObjectId blockId in (BlockTable)db.BlockTableId.GetObject(OpenMode.ForRead))
			{
				BlockTableRecord block = (BlockTableRecord)blockId.GetObject(OpenMode.ForRead);
				// Only layout records are searched, so entities inside block definitions are never
				// selected.
				if (!block.IsLayout)
					continue;
				foreach (ObjectId id in block)
					if (id.GetObject(OpenMode.ForRead) is Entity entity && Passes(entity, filter))
						ids.Add(id);
			}
			return ids;
		}

		/// <summary>The entity a handle names, or null.</summary>
		private Entity EntityByHandle(string word)
		{
			Database db = SelectionDatabase;
			// Handles are plain hex with no prefix: "1A" is handle 26. Erased objects and
			// non-entities give null.
			if (db == null || !long.TryParse(word, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out long handle)
				|| !db.TryGetObjectId(new Handle(handle), out ObjectId id) || id.IsErased)
				return null;
			return id.GetObject(OpenMode.ForRead) as Entity;
		}

		private static PromptSelectionResult Selected(List<ObjectId> ids)
		{
			// An empty selection is reported as Error, as the application does.
			return ids.Count == 0 ? new PromptSelectionResult(PromptStatus.Error, null)
				: new PromptSelectionResult(PromptStatus.OK, SelectionSet.FromObjectIds(ids.ToArray()));
		}

		public PromptSelectionResult GetSelection(SelectionFilter filter)
		{
			return GetSelection(null, filter);
		}

		public PromptSelectionResult SelectAll(SelectionFilter filter)
		{
			return Selected(AllEntities(filter));
		}

		/// <summary>Reads lines of handles (or ALL) until an empty line.</summary>
		public PromptSelectionResult GetSelection(PromptSelectionOptions options, SelectionFilter filter)
		{
			List<ObjectId> ids = new List<ObjectId>();
			for (;;)
			{
				string answer = ReadLine(options?.MessageForAdding ?? "Выберите объекты");
				if (answer == null)
					return new PromptSelectionResult(PromptStatus.Cancel, null);
				if (answer.Length == 0)
					break;
				foreach (string word in answer.Split(new[] { ' ', ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
				{
					// ALL is tried first. If it finds nothing, the word is then looked up as a
					// handle and reported as not found.
					List<ObjectId> found = string.Equals(word, "ALL", StringComparison.OrdinalIgnoreCase) || string.Equals(word, "ВСЕ", StringComparison.OrdinalIgnoreCase)
						? AllEntities(filter) : new List<ObjectId>();
					Entity entity = found.Count == 0 ? EntityByHandle(word) : null;
					if (entity != null && Passes(entity, filter))
						found.Add(entity.ObjectId);
					else if (found.Count == 0)
						WriteMessage("Объект не найден: " + word);
					// Duplicates are dropped, and the order in which entities were first found is
					// kept.
					foreach (ObjectId id in found)
						if (!ids.Contains(id))
							ids.Add(id);
				}
				// SingleOnly ends the prompt after the first line that adds anything. A cancel
				// drops everything gathered so far.
				if (options != null && options.SingleOnly && ids.Count > 0)
					break;
			}
			return Selected(ids);
		}

		/// <summary>Window, crossing and fence selection need the drawing's display: nothing is selected.</summary>
		private PromptSelectionResult SelectPoints(Point3dCollection points, SelectionFilter filter, hostVisualSelection.Mode mode)
		{
			Logger.Report(Logger.Error, mode.ToString(), Logger.MsgNotImplemented);
			return new PromptSelectionResult(PromptStatus.Error, null);
		}

		public void SetImpliedSelection(ObjectId[] selectedObjects)
		{
			// A null array becomes empty. The event fires on every call, even when the selection
			// is unchanged.
			m_impliedSelection = selectedObjects ?? new ObjectId[0];
			m_document?.FireImpliedSelectionChanged(EventArgs.Empty);
		}

		public PromptSelectionResult SelectImplied()
		{
			return Selected(new List<ObjectId>(m_impliedSelection));
		}

		/// <summary>Reads a handle (or a keyword) until it names an entity that the check accepts.</summary>
		private PromptStatus PickEntity(PromptEditorOptions options, Func<Entity, bool> accept, out string keyword, out ObjectId id)
		{
			id = ObjectId.Null;
			for (;;)
			{
				string answer = ReadAnswer(options);
				// Keywords are matched before handles, so an answer that prefixes a keyword is
				// taken as that keyword even when it is valid hex.
				PromptStatus status = Cancelled(options, answer, out keyword);
				if (status != PromptStatus.OK)
					return status;
				if (answer.Length == 0 && options.AllowNone)
					return PromptStatus.None;
				Entity entity = EntityByHandle(answer);
				// An empty line without AllowNone ends up here as "not found". A rejected entity
				// gets the check's own message.
				if (entity == null)
					WriteMessage("Объект не найден.");
				else if (accept(entity))
				{
					id = entity.ObjectId;
					return PromptStatus.OK;
				}
			}
		}

		public PromptEntityResult GetEntity(PromptEntityOptions options)
		{
			PromptStatus status = PickEntity(options, entity =>
			{
				if (options.hasType(entity.GetType()))
					return true;
				WriteMessage(options.getRejectMessage());
				return false;
			}, out string keyword, out ObjectId id);
			return new PromptEntityResult(status, keyword ?? "", id, new Point3d());
		}

		public PromptNestedEntityResult GetNestedEntity(PromptNestedEntityOptions options)
		{
			PromptStatus status = PickEntity(options, entity => true, out string keyword, out ObjectId id);
			// Any entity is accepted, with no containers and an identity transform. The picked
			// point is always the origin.
			return new PromptNestedEntityResult(status, keyword ?? "", id, new Point3d(), Matrix3d.Identity, new ObjectId[0]);
		}
	}

	public partial class PromptEntityResult
	{
		internal PromptEntityResult(PromptStatus status, string stringResult, ObjectId objectId, Point3d pickedPoint)
			: base(status, stringResult)
		{
			m_ObjectId = objectId;
			m_PickedPoint = pickedPoint;
		}
	}
}

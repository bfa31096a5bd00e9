/*
 * Wraps the host's command-line editor for managed callers, forwarding prompt, selection and
 * display requests either to option-based overloads or straight to native functions through
 * HostToolkitPINVOKE. Message-only overloads build default option objects and forward them,
 * DoPrompt routes a generic options object by its exact runtime type, and the window, fence and
 * polygon selections all end in SelectPoints with a selection mode. Display changes such as the
 * space switches and UpdateScreen run their native call between starting and ending an
 * EditorUserInteraction. Several events keep managed delegate lists and own native helpers that
 * are created on the first subscription and deleted once the lists empty, while the internal Fire
 * methods invoke those lists. Dispose frees any native handles still held, and private helpers
 * validate numeric replies and map native result codes to PromptStatus.
 */
using System;
using System.Globalization;
using Teigha.DatabaseServices;
using Teigha.Geometry;
using HostMgd.ApplicationServices;
using System.Reflection;
using HostMgd.Internal.API;

namespace HostMgd.EditorInput
{

	public sealed partial class Editor : MarshalByRefObject, IDisposable
	{

		/// <summary>
		/// Binds the editor to its document. The three native handles start at zero, and every
		/// release path tests for zero, so zero always means no native object is held.
		/// </summary>
		internal Editor(Document document)
		{
			m_document = document;
			m_contextReactor = IntPtr.Zero;
			m_pointMonitor = IntPtr.Zero;
			m_pSSGetFilter = IntPtr.Zero;
		}

		/// <summary>
		/// Leaves the document null, so Document returns null, and a later SelectionAdded or
		/// SelectionRemoved subscription passes null as the document to the native filter
		/// constructor.
		/// </summary>
		internal Editor()
		{
			m_document = null;
			m_contextReactor = IntPtr.Zero;
			m_pointMonitor = IntPtr.Zero;
			m_pSSGetFilter = IntPtr.Zero;
		}


		/// <summary>
		/// Deletes each native helper still held, in the order context reactor, point monitor,
		/// selection filter. Each handle is zeroed right after its delete, so a second call finds
		/// nothing to delete. Dispose(true) reaches this method.
		/// </summary>
		private void ReleaseNativeObjects()
		{
			if (m_contextReactor != IntPtr.Zero)
			{
				HostToolkitPINVOKE.delete_SelfTransferContextReactor(m_contextReactor);
				m_contextReactor = IntPtr.Zero;
			}
			if (m_pointMonitor != IntPtr.Zero)
			{
				HostToolkitPINVOKE.delete_SelfTransferPointMonitor(m_pointMonitor);
				m_pointMonitor = IntPtr.Zero;
			}
			if (m_pSSGetFilter != IntPtr.Zero)
			{
				HostToolkitPINVOKE.delete_SelfTransferSSGetFilter(m_pSSGetFilter);
				m_pSSGetFilter = IntPtr.Zero;
			}
			// GC.KeepAlive keeps this editor reachable until the native calls above have returned,
			// so the collector cannot treat it as dead in the middle of the method. The same call
			// ends the other methods here that cross into native code.
			System.GC.KeepAlive(this);
		}


		/// <summary>
		/// Returns a new interaction object for this editor and the given control. The methods in
		/// this class pass null and call End on it once their native work is done.
		/// </summary>
		public EditorUserInteraction StartUserInteraction(System.Windows.Forms.Control modalForm)
		{
			return new EditorUserInteraction(this, modalForm);
		}

		public void SwitchToModelSpace()
		{
			// The native mode switch runs between starting and ending an interaction that has no
			// control. SwitchToPaperSpace and UpdateScreen use the same wrapping.
			EditorUserInteraction firstEditorUserInteraction = StartUserInteraction(null);
			HostToolkitPINVOKE.hostMspace();
			firstEditorUserInteraction.End();
			System.GC.KeepAlive(this);
		}

		public void SwitchToPaperSpace()
		{
			EditorUserInteraction firstEditorUserInteraction = StartUserInteraction(null);
			HostToolkitPINVOKE.hostPspace();
			firstEditorUserInteraction.End();
			System.GC.KeepAlive(this);
		}


		/// <summary>
		/// Each branch tests exact type equality with GetType() == typeof, so the order of the
		/// tests does not change the result, and a subclass of a listed options type matches no
		/// branch. A null argument throws NullReferenceException at the first GetType call.
		/// </summary>
		public PromptResult DoPrompt(PromptOptions opt)
		{
			if (opt.GetType() == typeof(PromptAngleOptions))
			{
				PromptAngleOptions tmp = ((PromptAngleOptions) (opt));
				return GetAngle(tmp);
			}
			if (opt.GetType() == typeof(PromptPointOptions))
			{
				PromptPointOptions tmp = ((PromptPointOptions) (opt));
				return GetPoint(tmp);
			}
			if (opt.GetType() == typeof(PromptCornerOptions))
			{
				PromptCornerOptions tmp = ((PromptCornerOptions) (opt));
				return GetCorner(tmp);
			}
			if (opt.GetType() == typeof(PromptDistanceOptions))
			{
				PromptDistanceOptions tmp = ((PromptDistanceOptions) (opt));
				return GetDistance(tmp);
			}
			if (opt.GetType() == typeof(PromptDoubleOptions))
			{
				PromptDoubleOptions tmp = ((PromptDoubleOptions) (opt));
				return GetDouble(tmp);
			}
			if (opt.GetType() == typeof(PromptEntityOptions))
			{
				PromptEntityOptions tmp = ((PromptEntityOptions) (opt));
				return GetEntity(tmp);
			}
			if (opt.GetType() == typeof(PromptIntegerOptions))
			{
				PromptIntegerOptions tmp = ((PromptIntegerOptions) (opt));
				return GetInteger(tmp);
			}
			if (opt.GetType() == typeof(PromptKeywordOptions))
			{
				PromptKeywordOptions tmp = ((PromptKeywordOptions) (opt));
				return GetKeywords(tmp);
			}
			if (opt.GetType() == typeof(PromptStringOptions))
			{
				PromptStringOptions tmp = ((PromptStringOptions) (opt));
				return GetString(tmp);
			}
			if (opt.GetType() == typeof(PromptNestedEntityOptions))
			{
				PromptNestedEntityOptions tmp = ((PromptNestedEntityOptions) (opt));
				return GetNestedEntity(tmp);
			}
			if (opt.GetType() == typeof(PromptDragOptions))
			{
				PromptDragOptions tmp = ((PromptDragOptions) (opt));
				return Drag(tmp);
			}

			// Any options type not listed, including PromptOpenFileOptions or a subclass, ends
			// here: the method returns an Error result with an empty string instead of throwing.
			return new PromptResult(PromptStatus.Error, string.Empty);
		}


		/// <summary>
		/// Wraps the selection, message and callback in PromptDragOptions and goes through the
		/// options overload, so both entry points behave the same.
		/// </summary>
		public PromptPointResult Drag(SelectionSet selection, string message, DragCallback callback)
		{
			return Drag(new PromptDragOptions(selection, message, callback));
		}

		/// <summary>
		/// Opens an interaction before running the jig and ends it once the jig returns.
		/// </summary>
		public PromptResult Drag(Jig jig)
		{
			EditorUserInteraction firstEditorUserInteraction = StartUserInteraction(null);
			try
			{
				return jig.DoIt();
			}
			finally
			{
				firstEditorUserInteraction.End();
			}
		}

		/// <summary>
		/// Passes the screen point's X and Y to the native lookup and returns its number unchanged.
		/// No coordinate conversion happens on the managed side.
		/// </summary>
		public int GetViewportNumber(System.Drawing.Point point)
		{
			int ret = HostToolkitPINVOKE.hostGetWinNum(point.X, point.Y);
			System.GC.KeepAlive(this);
			return ret;
		}

		/// <summary>
		/// The message-only overloads below all follow one pattern: they build the matching options
		/// object with its default settings from the message and forward it. Changes in behavior
		/// therefore belong in the options overloads.
		/// </summary>
		public PromptDoubleResult GetAngle(string message)
		{
			PromptAngleOptions options = new PromptAngleOptions(message);
			return GetAngle(options);
		}

		/// <summary>
		/// Returns the constant 1 and does not read any state, so it is not affected by
		/// InitCommandVersion.
		/// </summary>
		public int GetCommandVersion()
		{
			return 1;
		}

		public PromptPointResult GetCorner(string message, Teigha.Geometry.Point3d basePoint)
		{
			PromptCornerOptions options = new PromptCornerOptions(message, basePoint);
			return GetCorner(options);

		}

		/// <summary>
		/// Corner and point prompts share one path. Both forward to GetPointSelf, and only the
		/// options object's runtime type tells them apart.
		/// </summary>
		public PromptPointResult GetCorner(PromptCornerOptions options)
		{
			return GetPointSelf(options);
		}

		public PromptDoubleResult GetDistance(string message)
		{
			PromptDistanceOptions options = new PromptDistanceOptions(message);
			return GetDistance(options);
		}

		public PromptDoubleResult GetDouble(string message)
		{
			PromptDoubleOptions options = new PromptDoubleOptions(message);
			return GetDouble(options);
		}

		public PromptEntityResult GetEntity(string message)
		{
			PromptEntityOptions opt = new PromptEntityOptions(message);
			return GetEntity(opt);
		}

		public PromptFileNameResult GetFileNameForOpen(string message)
		{
			PromptOpenFileOptions opt = new PromptOpenFileOptions(message);
			return GetFileNameForOpen(opt);
		}

		/// <summary>
		/// The options object runs the dialog itself and the editor adds nothing. The save overload
		/// below works the same way.
		/// </summary>
		public PromptFileNameResult GetFileNameForOpen(PromptOpenFileOptions options)
		{
			return options.DoIt();
		}


		public PromptFileNameResult GetFileNameForSave(string message)
		{
			PromptSaveFileOptions opt = new PromptSaveFileOptions(message);
			return GetFileNameForSave(opt);
		}

		public PromptFileNameResult GetFileNameForSave(PromptSaveFileOptions options)
		{
			return options.DoIt();
		}


		public PromptIntegerResult GetInteger(string message)
		{
			PromptIntegerOptions options = new PromptIntegerOptions(message);
			return GetInteger(options);
		}

		/// <summary>
		/// Each global keyword is added with the same string in the first three Add arguments and
		/// true in the last two. For example, GetKeywords("Pick", "Yes", "No") adds "Yes" and "No",
		/// each string standing in all three places. With no keywords the params array is empty and
		/// none are added. A null array throws NullReferenceException at GetLength.
		/// </summary>
		public PromptResult GetKeywords(string message, params string[] globalKeywords)
		{
			PromptKeywordOptions opt = new PromptKeywordOptions(message);
			for (int i = 0; i < globalKeywords.GetLength(0); ++i)
			{
				string keyWord = globalKeywords[i];
				opt.Keywords.Add(keyWord, keyWord, keyWord, true, true);
			}
			return GetKeywords(opt);
		}

		public PromptNestedEntityResult GetNestedEntity(string message)
		{
			PromptNestedEntityOptions opt = new PromptNestedEntityOptions(message);
			return GetNestedEntity(opt);
		}

		public PromptPointResult GetPoint(string message)
		{
			PromptPointOptions opt = new PromptPointOptions(message);
			return GetPoint(opt);
		}

		public PromptPointResult GetPoint(PromptPointOptions options)
		{
			return GetPointSelf(options);
		}

		/// <summary>
		/// The casts on null pick the SelectionFilter overloads. Both parameterless forms reach the
		/// filtered overloads with no filter.
		/// </summary>
		public PromptSelectionResult GetSelection()
		{
			return GetSelection((SelectionFilter)null);
		}
		public PromptSelectionResult GetSelection(PromptSelectionOptions options)
		{
			return GetSelection(options, (SelectionFilter)null);
		}

		public PromptResult GetString(string message)
		{
			PromptStringOptions opt = new PromptStringOptions(message);
			opt.Message = message;
			return GetString(opt);
		}

		/// <summary>
		/// Requests a native regeneration with true. UpdateScreen below passes false and wraps the
		/// call in an interaction.
		/// </summary>
		public void Regen()
		{
			HostToolkitPINVOKE.hostRegen(true);
			System.GC.KeepAlive(this);
		}

		/// <summary>
		/// Forwards with a null filter. The cast makes the overload choice explicit.
		/// </summary>
		public PromptSelectionResult SelectAll()
		{
			return SelectAll((SelectionFilter)null);
		}

		public PromptSelectionResult SelectFence(Point3dCollection fence)
		{
			return SelectFence(fence, null);
		}

		/// <summary>
		/// Fence, crossing-polygon, crossing-window, window and window-polygon selections all end
		/// in SelectPoints and differ only in the hostVisualSelection.Mode value. The overloads
		/// without a filter forward null.
		/// </summary>
		public PromptSelectionResult SelectFence(Point3dCollection fence, SelectionFilter filter)
		{
			return SelectPoints(fence, filter, hostVisualSelection.Mode.Fence);
		}

		public PromptSelectionResult SelectCrossingPolygon(Point3dCollection polygon)
		{
			return SelectCrossingPolygon(polygon, null);
		}

		public PromptSelectionResult SelectCrossingPolygon(Point3dCollection polygon, SelectionFilter filter)
		{
			return SelectPoints(polygon, filter, hostVisualSelection.Mode.CrossingPolygon);
		}

		public PromptSelectionResult SelectCrossingWindow(Point3d pt1, Point3d pt2, SelectionFilter filter, bool forceSubEntitySelection)
		{
			Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			return null;
		}

		public PromptSelectionResult SelectCrossingWindow(Point3d pt1, Point3d pt2)
		{
			return SelectCrossingWindow(pt1, pt2, null);
		}

		public PromptSelectionResult SelectCrossingWindow(Point3d pt1, Point3d pt2, SelectionFilter filter)
		{
			// The two corners become a two-point collection in the order given, pt1 then pt2,
			// before SelectPoints receives them.
			Point3d[] points = new Point3d[2];
			points[0] = pt1;
			points[1] = pt2;
			return SelectPoints(new Point3dCollection(points), filter, hostVisualSelection.Mode.CrossingWindow);
		}

		public void SetImpliedSelection(SelectionSet selectionSet)
		{
			// A null set becomes an empty ObjectId array rather than null, so the id-array
			// overload always receives an array.
			if (null == selectionSet)
			{
				SetImpliedSelection(new ObjectId[0]);
			}
			else
			{
				SetImpliedSelection(selectionSet.GetObjectIds());
			}
		}

		public PromptSelectionResult SelectWindow(Point3d pt1, Point3d pt2, SelectionFilter filter)
		{
			Point3d[] points = new Point3d[2];
			points[0] = pt1;
			points[1] = pt2;
			// Same packing of the two corners as the crossing window, with the Window mode.
			return SelectPoints(new Point3dCollection(points), filter, hostVisualSelection.Mode.Window);
		}

		public PromptSelectionResult SelectWindow(Point3d pt1, Point3d pt2)
		{
			return SelectWindow(pt1, pt2, null);
		}

		public PromptSelectionResult SelectWindowPolygon(Point3dCollection polygon, SelectionFilter filter)
		{
			return SelectPoints(polygon, filter, hostVisualSelection.Mode.WindowPolygon);
		}

		public PromptSelectionResult SelectWindowPolygon(Point3dCollection polygon)
		{
			return SelectWindowPolygon(polygon, null);
		}

		public void WriteMessage(IFormatProvider provider, string sFormat, params object[] aAgs)
		{
			// Formats with the caller's provider, then hands the finished text to the
			// single-string WriteMessage.
			WriteMessage(string.Format(provider, sFormat, aAgs));
		}

		public void WriteMessage(string sFormat, params object[] aAgs)
		{
			// Formats with InvariantCulture, so WriteMessage("{0:F2}", 1.5) gives "1.50" with a
			// dot whatever the user's locale. The text always goes through string.Format, so
			// literal braces in sFormat must be written as {{ and }}, or FormatException is
			// thrown.
			WriteMessage(string.Format(CultureInfo.InvariantCulture, sFormat, aAgs));
		}

		public Document Document
		{
			get
			{
				// Returns the document given at construction. It is null after the parameterless
				// constructor.
				return m_document;
			}
		}

		public bool MouseHasMoved
		{
			get
			{
				Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
				return false;
			}
		}

		public void UpdateScreen()
		{
			// Uses the same interaction wrapping as the space switches. The native regen is called
			// with false, unlike Regen's true.
			EditorUserInteraction firstEditorUserInteraction = StartUserInteraction(null);
			HostToolkitPINVOKE.hostRegen(false);
			firstEditorUserInteraction.End();
			System.GC.KeepAlive(this);
		}

		public void UpdateTiledViewportsInDatabase()
		{
		}

		public event DraggingEventHandler Dragging
		{
			add
			{
				Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
			remove
			{
				Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
		}

		public event DraggingEndedEventHandler DraggingEnded
		{
			add
			{
				Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
			remove
			{
				Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
		}

		public event System.EventHandler EnteringQuiescentState
		{
			add
			{
				// The first handler registers this event's flag with addInputContextEvent. Each
				// later handler is compared with the invocation list, and an exact duplicate
				// returns without being added, so each handler runs once per raise.
				if (m_pEnteringQuiescentStateEvent == null)
				{
					addInputContextEvent(0x40000000L);
				}
				else
				{
					for (int i = 0;i < m_pEnteringQuiescentStateEvent.GetInvocationList().Length;++i)
						if (value == m_pEnteringQuiescentStateEvent.GetInvocationList()[i])
							return ;
				}
				m_pEnteringQuiescentStateEvent = (System.EventHandler) System.Delegate.Combine(m_pEnteringQuiescentStateEvent, value);
			}
			remove
			{
				// Delegate.Remove returns null once the last handler is gone.
				// removeInputContextEvent then gets the same flag used on add, so the shared
				// native reactor can be released. Removing from an already empty list also returns
				// null and repeats that call.
				System.Delegate tmp = System.Delegate.Remove(m_pEnteringQuiescentStateEvent, value);
				m_pEnteringQuiescentStateEvent = (System.EventHandler) tmp;
				if (tmp == null)
				{
					removeInputContextEvent(0x40000000L);
				}
			}
		}

		public event System.EventHandler LeavingQuiescentState
		{
			// Same scheme as EnteringQuiescentState, with its own flag value. The add and remove
			// accessors must keep passing matching flags.
			add
			{
				if (m_pLeavingQuiescentStateEvent == null)
				{
					addInputContextEvent(0x80000000L);
				}
				else
				{
					for (int i = 0;i < m_pLeavingQuiescentStateEvent.GetInvocationList().Length;++i)
						if (value == m_pLeavingQuiescentStateEvent.GetInvocationList()[i])
							return ;
				}
				m_pLeavingQuiescentStateEvent = (System.EventHandler) System.Delegate.Combine(m_pLeavingQuiescentStateEvent, value);
			}
			remove
			{
				System.Delegate tmp = System.Delegate.Remove(m_pLeavingQuiescentStateEvent, value);
				m_pLeavingQuiescentStateEvent = (System.EventHandler) tmp;
				if (tmp == null)
				{
					removeInputContextEvent(0x80000000L);
				}
			}
		}

		public event PointFilterEventHandler PointFilter
		{
			add
			{
				Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
			remove
			{
				Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
		}

		public event SelectionAddedEventHandler SelectionAdded
		{
			// SelectionAdded and SelectionRemoved share one native selection filter. The first
			// handler on either event creates it with the document and this editor. There is no
			// duplicate check here, so adding the same handler twice makes it run twice.
			add
			{
				m_pSelectionAddedEvent = (SelectionAddedEventHandler) System.Delegate.Combine(m_pSelectionAddedEvent, value);
				if (m_pSSGetFilter == IntPtr.Zero)
					m_pSSGetFilter = HostToolkitPINVOKE.new_SelfTransferSSGetFilter(m_document, this);
				System.GC.KeepAlive(this);
			}
			remove
			{
				// The as cast turns the combined delegate back into the typed list, and the result
				// is null once no handler is left.
				SelectionAddedEventHandler tmp = System.Delegate.Remove(m_pSelectionAddedEvent, value) as SelectionAddedEventHandler;
				m_pSelectionAddedEvent = tmp;
				// When this list and the SelectionRemoved list are both empty, the filter pointer is
				// deleted and zeroed.
				if (tmp == null && m_pSelectionRemovedEvent == null)
				{
					if (m_pSSGetFilter != IntPtr.Zero)
					{
						HostToolkitPINVOKE.delete_SelfTransferSSGetFilter(m_pSSGetFilter);
					}
					m_pSSGetFilter = IntPtr.Zero;
				}
				System.GC.KeepAlive(this);
			}
		}

		public event SelectionRemovedEventHandler SelectionRemoved
		{
			add
			{
				m_pSelectionRemovedEvent = (SelectionRemovedEventHandler) System.Delegate.Combine(m_pSelectionRemovedEvent, value);
				if (m_pSSGetFilter == IntPtr.Zero)
					m_pSSGetFilter = HostToolkitPINVOKE.new_SelfTransferSSGetFilter(m_document, this);
				System.GC.KeepAlive(this);
			}
			remove
			{
				SelectionRemovedEventHandler tmp = System.Delegate.Remove(m_pSelectionRemovedEvent, value) as SelectionRemovedEventHandler;
				m_pSelectionRemovedEvent = tmp;
				// Mirrors the remove accessor of SelectionAdded: the shared filter survives while
				// either list still holds a handler.
				if (tmp == null && m_pSelectionAddedEvent == null)
				{
					if (m_pSSGetFilter != IntPtr.Zero)
					{
						HostToolkitPINVOKE.delete_SelfTransferSSGetFilter(m_pSSGetFilter);
					}
					m_pSSGetFilter = IntPtr.Zero;
				}
				System.GC.KeepAlive(this);
			}
		}

		public event PromptAngleOptionsEventHandler PromptingForAngle
		{
			add
			{
				Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
			remove
			{
				Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
		}

		public event PromptDoubleResultEventHandler PromptedForAngle
		{
			add
			{
				Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
			remove
			{
				Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
		}

		public event PromptPointOptionsEventHandler PromptingForCorner
		{
			add
			{
				Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
			remove
			{
				Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
		}

		public event PromptPointResultEventHandler PromptedForCorner
		{
			add
			{
				Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
			remove
			{
				Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
		}

		public event PromptDistanceOptionsEventHandler PromptingForDistance
		{
			add
			{
				Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
			remove
			{
				Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
		}

		public event PromptDoubleResultEventHandler PromptedForDistance
		{
			add
			{
				Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
			remove
			{
				Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
		}

		public event PromptDoubleOptionsEventHandler PromptingForDouble
		{
			add
			{
				Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
			remove
			{
				Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
		}

		public event PromptDoubleResultEventHandler PromptedForDouble
		{
			add
			{
				Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
			remove
			{
				Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
		}

		public event PromptEntityOptionsEventHandler PromptingForEntity
		{
			add
			{
				Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
			remove
			{
				Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
		}

		public event PromptEntityResultEventHandler PromptedForEntity
		{
			add
			{
				Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
			remove
			{
				Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
		}

		public event PromptIntegerOptionsEventHandler PromptingForInteger
		{
			add
			{
				Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
			remove
			{
				Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
		}

		public event PromptIntegerResultEventHandler PromptedForInteger
		{
			add
			{
				Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
			remove
			{
				Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
		}

		public event PromptKeywordOptionsEventHandler PromptingForKeyword
		{
			add
			{
				Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
			remove
			{
				Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
		}

		public event PromptStringResultEventHandler PromptedForKeyword
		{
			add
			{
				Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
			remove
			{
				Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
		}

		public event PromptNestedEntityOptionsEventHandler PromptingForNestedEntity
		{
			add
			{
				Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
			remove
			{
				Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
		}

		public event PromptNestedEntityResultEventHandler PromptedForNestedEntity
		{
			add
			{
				Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
			remove
			{
				Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
		}

		public event PromptPointOptionsEventHandler PromptingForPoint
		{
			// PromptingForPoint and PromptedForPoint follow the quiescent-state scheme with flag
			// values 1 and 2. The first handler registers the flag, duplicates are ignored, and
			// emptying the list calls removeInputContextEvent with the same flag.
			add
			{
				if (m_pPromptingForPointEvent == null)
				{
					addInputContextEvent(1L);
				}
				else
				{
					for (int i = 0;i < m_pPromptingForPointEvent.GetInvocationList().Length;++i)
						if (value == m_pPromptingForPointEvent.GetInvocationList()[i])
							return ;
				}
				m_pPromptingForPointEvent = (PromptPointOptionsEventHandler) System.Delegate.Combine(m_pPromptingForPointEvent, value);
			}
			remove
			{
				// Null once the last handler is removed, which triggers the flag removal below.
				PromptPointOptionsEventHandler tmp = System.Delegate.Remove(m_pPromptingForPointEvent, value) as PromptPointOptionsEventHandler;
				m_pPromptingForPointEvent = tmp;
				if (tmp == null)
				{
					removeInputContextEvent(1L);
				}
			}
		}

		public event PromptPointResultEventHandler PromptedForPoint
		{
			add
			{
				if (m_pPromptedForPointEvent == null)
				{
					addInputContextEvent(2L);
				}
				else
				{
					for (int i = 0;i < m_pPromptedForPointEvent.GetInvocationList().Length;++i)
						if (value == m_pPromptedForPointEvent.GetInvocationList()[i])
							return ;
				}
				m_pPromptedForPointEvent = (PromptPointResultEventHandler) System.Delegate.Combine(m_pPromptedForPointEvent, value);
			}
			remove
			{
				// Same emptying rule as PromptingForPoint, with flag 2.
				PromptPointResultEventHandler tmp = System.Delegate.Remove(m_pPromptedForPointEvent, value) as PromptPointResultEventHandler;
				m_pPromptedForPointEvent = tmp;
				if (tmp == null)
				{
					removeInputContextEvent(2L);
				}
			}
		}

		public event PromptSelectionOptionsEventHandler PromptingForSelection
		{
			add
			{
				Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
			remove
			{
				Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
		}

		public event PromptSelectionResultEventHandler PromptedForSelection
		{
			add
			{
				Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
			remove
			{
				Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
		}

		public event PromptStringOptionsEventHandler PromptingForString
		{
			add
			{
				Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
			remove
			{
				Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
		}

		public event PromptStringResultEventHandler PromptedForString
		{
			add
			{
				Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
			remove
			{
				Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
		}

		public event PromptForEntityEndingEventHandler PromptForEntityEnding
		{
			add
			{
				Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
			remove
			{
				Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
		}

		public event PromptForSelectionEndingEventHandler PromptForSelectionEnding
		{
			add
			{
				Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
			remove
			{
				Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
		}

		public event RolloverEventHandler Rollover
		{
			add
			{
				Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
			remove
			{
				Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
		}


		internal void FireEventDragging(DraggingEventArgs e)
		{
			if (m_pDraggingEvent != null)
			{
				m_pDraggingEvent(this, e);
			}
		}

		internal void FireEventDraggingEnded(DraggingEndedEventArgs e)
		{
			if (m_pDraggingEndedEvent != null)
			{
				m_pDraggingEndedEvent(this, e);
			}
		}

		/// <summary>
		/// Each Fire method invokes its handler list with this editor as sender and does nothing
		/// when no handler is subscribed. Handlers run synchronously in subscription order, and an
		/// exception from one handler stops the ones after it.
		/// </summary>
		internal void FireEventEnteringQuiescentState(System.EventArgs e)
		{
			if (m_pEnteringQuiescentStateEvent != null)
			{
				m_pEnteringQuiescentStateEvent(this, e);
			}
		}

		internal void FireEventLeavingQuiescentState(System.EventArgs e)
		{
			if (m_pLeavingQuiescentStateEvent != null)
			{
				m_pLeavingQuiescentStateEvent(this, e);
			}
		}

		/// <summary>
		/// Raises the list held by the SelectionAdded accessors. SelectionRemoved below is raised
		/// the same way from its own list.
		/// </summary>
		internal void FireEventSelectionAdded(SelectionAddedEventArgs e)
		{
			if (m_pSelectionAddedEvent != null)
			{
				m_pSelectionAddedEvent(this, e);
			}
		}

		internal void FireEventSelectionRemoved(SelectionRemovedEventArgs e)
		{
			if (m_pSelectionRemovedEvent != null)
			{
				m_pSelectionRemovedEvent(this, e);
			}
		}

		internal void FireEventPromptingForCorner(PromptPointOptionsEventArgs e)
		{
			if (m_pPromptingForCornerEvent != null)
			{
				m_pPromptingForCornerEvent(this, e);
			}
		}

		internal void FireEventPromptedForCorner(PromptPointResultEventArgs e)
		{
			if (m_pPromptedForCornerEvent != null)
			{
				m_pPromptedForCornerEvent(this, e);
			}
		}

		/// <summary>
		/// Raises the point-prompt lists that the accessors with flags 1 and 2 maintain.
		/// </summary>
		internal void FireEventPromptingForPoint(PromptPointOptionsEventArgs e)
		{
			if (m_pPromptingForPointEvent != null)
			{
				m_pPromptingForPointEvent(this, e);
			}
		}

		internal void FireEventPromptedForPoint(PromptPointResultEventArgs e)
		{
			if (m_pPromptedForPointEvent != null)
			{
				m_pPromptedForPointEvent(this, e);
			}
		}

		internal void FireEventPromptingForAngle(PromptAngleOptionsEventArgs e)
		{
			if (m_pPromptingForAngleEvent != null)
			{
				m_pPromptingForAngleEvent(this, e);
			}
		}

		internal void FireEventPromptedForAngle(PromptDoubleResultEventArgs e)
		{
			if (m_pPromptedForAngleEvent != null)
			{
				m_pPromptedForAngleEvent(this, e);
			}
		}

		internal void FireEventPromptingForDistance(PromptDistanceOptionsEventArgs e)
		{
			if (m_pPromptingForDistanceEvent != null)
			{
				m_pPromptingForDistanceEvent(this, e);
			}
		}

		internal void FireEventPromptedForDistance(PromptDoubleResultEventArgs e)
		{
			if (m_pPromptedForDistanceEvent != null)
			{
				m_pPromptedForDistanceEvent(this, e);
			}
		}

		internal void FireEventPromptingForString(PromptStringOptionsEventArgs e)
		{
			if (m_pPromptingForStringEvent != null)
			{
				m_pPromptingForStringEvent(this, e);
			}
		}

		internal void FireEventPromptedForString(PromptStringResultEventArgs e)
		{
			if (m_pPromptedForStringEvent != null)
			{
				m_pPromptedForStringEvent(this, e);
			}
		}

		internal void FireEventPromptingForKeyword(PromptKeywordOptionsEventArgs e)
		{
			if (m_pPromptingForKeywordEvent != null)
			{
				m_pPromptingForKeywordEvent(this, e);
			}
		}

		internal void FireEventPromptedForKeyword(PromptStringResultEventArgs e)
		{
			if (m_pPromptedForKeywordEvent != null)
			{
				m_pPromptedForKeywordEvent(this, e);
			}
		}

		internal void FireEventPromptingForInteger(PromptIntegerOptionsEventArgs e)
		{
			if (m_pPromptingForIntegerEvent != null)
			{
				m_pPromptingForIntegerEvent(this, e);
			}
		}

		internal void FireEventPromptedForInteger(PromptIntegerResultEventArgs e)
		{
			if (m_pPromptedForIntegerEvent != null)
			{
				m_pPromptedForIntegerEvent(this, e);
			}
		}

		internal void FireEventPromptingForDouble(PromptDoubleOptionsEventArgs e)
		{
			if (m_pPromptingForDoubleEvent != null)
			{
				m_pPromptingForDoubleEvent(this, e);
			}
		}

		internal void FireEventPromptedForDouble(PromptDoubleResultEventArgs e)
		{
			if (m_pPromptedForDoubleEvent != null)
			{
				m_pPromptedForDoubleEvent(this, e);
			}
		}

		internal void FireEventPromptingForEntity(PromptEntityOptionsEventArgs e)
		{
			if (m_pPromptingForEntityEvent != null)
			{
				m_pPromptingForEntityEvent(this, e);
			}
		}

		internal void FireEventPromptedForEntity(PromptEntityResultEventArgs e)
		{
			if (m_pPromptedForEntityEvent != null)
			{
				m_pPromptedForEntityEvent(this, e);
			}
		}

		internal void FireEventPromptingForSelection(PromptSelectionOptionsEventArgs e)
		{
			if (m_pPromptingForSelectionEvent != null)
			{
				m_pPromptingForSelectionEvent(this, e);
			}
		}

		internal void FireEventPromptedForSelection(PromptSelectionResultEventArgs e)
		{
			if (m_pPromptedForSelectionEvent != null)
			{
				m_pPromptedForSelectionEvent(this, e);
			}
		}

		internal void FirePromptedForNestedEntity(PromptNestedEntityResultEventArgs e)
		{
			if (m_pPromptedForNestedEntityEvent != null)
			{
				m_pPromptedForNestedEntityEvent(this, e);
			}
		}

		internal void FirePromptingForNestedEntity(PromptNestedEntityOptionsEventArgs e)
		{
			if (m_pPromptingForNestedEntityEvent != null)
			{
				m_pPromptingForNestedEntityEvent(this, e);
			}
		}


		/// <summary>
		/// Acts only while a context reactor exists. One reactor is shared by the four events that
		/// register flags. The native call receives the flag being dropped, and when it returns
		/// true the reactor is deleted and its handle zeroed, so later checks see none.
		/// </summary>
		private void removeInputContextEvent(long flag)
		{
			if (m_contextReactor != IntPtr.Zero)
			{
				if (HostToolkitPINVOKE.SelfTransferContextReactor_needed(m_contextReactor, flag))
				{
					HostToolkitPINVOKE.delete_SelfTransferContextReactor(m_contextReactor);
					m_contextReactor = IntPtr.Zero;
				}
			}
			System.GC.KeepAlive(this);
		}

		private TypePrompt typePrompt(PromptOptions prompt)
		{
			// Matches on the simple type name string, not on type identity. A
			// PromptDistanceOptions instance gives promptDistance, while any other name, including
			// PromptDoubleOptions and PromptIntegerOptions, falls through to promptDouble.
			switch (prompt.GetType().Name)
			{
			case "PromptPointOptions": 
                    return TypePrompt.promptPoint;
			case "PromptCornerOptions": 
                    return TypePrompt.promptCorner;
			case "PromptAngleOptions": 
                    return TypePrompt.promptAngle;
			case "PromptDistanceOptions":
				return TypePrompt.promptDistance;
			}
			return TypePrompt.promptDouble;
		}

		private PromptStatus ResultFromOd(int nRes)
		{
			// Decodes a native result code with the constants below: -2 gives Cancel, -1 OK, 0
			// Keyword and 1 None.
			switch (nRes)
			{
				case ResultCancel:
				return PromptStatus.Cancel;
				case ResultOK:
				return PromptStatus.OK;
				case ResultKeyword:
				return PromptStatus.Keyword;
				case ResultNone:
				return PromptStatus.None;
			}
			// Codes outside the four known ones split at 2. For example, -7 gives Error and 5
			// gives Keyword.
			if (nRes < 2)
			{
				return PromptStatus.Error;
			}
			return PromptStatus.Keyword;
		}

		/// <summary>
		/// Checks an integer reply and returns true when it is accepted. Otherwise it writes one
		/// message and returns false. Null options throw ArgumentNullException before any check.
		/// The checks run in the order zero, sign, none, range, and only the first failure is
		/// reported. For example, with AllowZero false and limits 1 to 10, a reply of 0 shows the
		/// nonzero message, not the range one.
		/// </summary>
		private bool IsIntegerInputCorrect(int nRes, PromptIntegerOptions options, int result)
		{
			if (options == null)
			{
				throw new ArgumentNullException("PromptOptions can't be NULL");
			}
			if ((long)Int32.MinValue <= (long)result && (long)result <= (long)Int32.MaxValue)
			{
				// Zero values only if AllowZero
				if (!options.AllowZero && (result == 0))
				{
					WriteMessage("Значение должно быть ненулевым.");
					return false;
				}
				// Negative replies are refused only when AllowNegative is false. Zero has already
				// been handled by the check above.
				if (!options.AllowNegative && (result < 0))
				{
					WriteMessage("Значение должно быть полжительным.");
					return false;
				}
				// A None reply code is refused when AllowNone is false, even if the value passed
				// the zero and sign checks.
				if (!options.AllowNone && (nRes == ResultNone))
				{
					WriteMessage("Требуется численное значение.");
					return false;
				}
				// The bounds are inclusive. With limits 1 and 10, both 1 and 10 pass, while 11
				// reaches the range message with both limits filled in.
				if (options.LowerLimit <= result && result <= options.UpperLimit)
				{
					if (options.LowerLimit == options.UpperLimit && options.LowerLimit != result)
					{
						WriteMessage("Требуется целое число {0}, или ключевое слово.", options.LowerLimit);
						return false;
					}
					return true;
				}
				WriteMessage("Требуется целое значение от {0} до {1}, или ключевое слово.", options.LowerLimit, options.UpperLimit);
				return false;
			}
			if (!options.AllowNegative && (result < 0))
			{
				WriteMessage("Требуется целое значение от 0 до {0}.", Int32.MaxValue);
				return false;
			}
			WriteMessage("Требуется целое значение от {0} до {1}.", Int32.MinValue, Int32.MaxValue);
			return false;
		}

		/// <summary>
		/// Checks a double reply by exact runtime type. Angle and distance options test zero and
		/// none, and only PromptDoubleOptions also rejects negatives. Any other options type,
		/// including a subclass of these, passes unchecked. The zero test is exact, so 1e-12 counts
		/// as nonzero, while -0.0 equals 0 and is refused when AllowZero is false.
		/// </summary>
		private bool IsDoubleInputCorrect(int nRes, PromptOptions options, double result)
		{
			if (options == null)
			{
				throw new ArgumentNullException("PromptOptions can't be NULL");
			}
			// Angle replies are not sign-checked, so a negative angle passes this branch.
			if (options.GetType() == typeof(PromptAngleOptions))
			{
				PromptAngleOptions tmp = ((PromptAngleOptions)options);
				if (!tmp.AllowZero && (result == 0d))
				{
					WriteMessage("Значение должно быть ненулевым.");
					return false;
				}
				if (!tmp.AllowNone && (nRes == ResultNone))
				{
					WriteMessage("Требуется численное значение.");
					return false;
				}
			}
			// Distance replies get the same two checks as angles, and no sign check.
			if (options.GetType() == typeof(PromptDistanceOptions))
			{
				PromptDistanceOptions tmp = ((PromptDistanceOptions)options);
				if (!tmp.AllowZero && (result == 0d))
				{
					WriteMessage("Значение должно быть ненулевым.");
					return false;
				}
				if (!tmp.AllowNone && (nRes == ResultNone))
				{
					WriteMessage("Требуется численное значение.");
					return false;
				}
			}
			if (options.GetType() == typeof(PromptDoubleOptions))
			{
				PromptDoubleOptions tmp = ((PromptDoubleOptions)options);
				// Zero values only if AllowZero
				if (!tmp.AllowZero && (result == 0d))
				{
					WriteMessage("Значение должно быть ненулевым.");
					return false;
				}
				// Negative values only if AllowNegative
				if (!tmp.AllowNegative && (result < 0d))
				{
					WriteMessage("Значение должно быть полжительным.");
					return false;
				}
				// This check comes after the sign check, so a None reply with a negative value
				// reports the sign message first.
				if (!tmp.AllowNone && (nRes == ResultNone))
				{
					WriteMessage("Требуется численное значение.");
					return false;
				}
			}
			return true;
		}

		public int InitCommandVersion(int nVersion)
		{
			Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			return 0;
		}

		public bool IsQuiescent
		{
			get
			{
				Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
				return false;
			}
		}

		public bool IsQuiescentForTransparentCommand
		{
			get
			{
				Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
				return false;
			}
		}

		public Point3d Snap(string snapMode, Point3d input)
		{
			Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			return new Point3d();
		}

		public int TurnForcedPickOff()
		{
			Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			return 0;
		}

		public int TurnForcedPickOn()
		{
			Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			return 0;
		}

		public bool UseCommandLineInterface
		{
			get
			{
				Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
				return false;
			}
		}

		public Teigha.DatabaseServices.ObjectId ViewportIdFromNumber(int viewportNumber)
		{
			Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			return new ObjectId();
		}

        #region Members of the standard IDispose pattern
		/// <summary>
		/// A single backslash character; the doubled one in the literal is C# escaping.
		/// </summary>
		public const System.String PauseToken = "\\";
		/// <summary>
		/// Native reply codes decoded by ResultFromOd. The validators compare nRes with ResultNone
		/// to apply the AllowNone rule.
		/// </summary>
		private const int ResultCancel = -2;
		private const int ResultOK = -1;
		private const int ResultKeyword = 0;
		private const int ResultNone = 1;
		private Document m_document = null;
		/// <summary>
		/// Native reactor shared by the events that register flags. It is deleted either by
		/// removeInputContextEvent or by ReleaseNativeObjects.
		/// </summary>
		private System.IntPtr m_contextReactor;
		private SelectionSet m_selectSet;
		private SelectionFilter m_filter;
		/// <summary>
		/// Native point monitor handle, deleted by ReleaseNativeObjects when it is nonzero.
		/// </summary>
		private System.IntPtr m_pointMonitor;
		private DraggingEventHandler m_pDraggingEvent;
		private DraggingEndedEventHandler m_pDraggingEndedEvent;
		/// <summary>
		/// Handler lists behind the custom event accessors. The internal Fire methods invoke them.
		/// </summary>
		private System.EventHandler m_pEnteringQuiescentStateEvent;
		private System.EventHandler m_pLeavingQuiescentStateEvent;
		/// <summary>
		/// Native selection filter shared by SelectionAdded and SelectionRemoved. It is nonzero
		/// only while at least one of their lists has a handler, and until it is released.
		/// </summary>
		private System.IntPtr m_pSSGetFilter;
		private SelectionAddedEventHandler m_pSelectionAddedEvent;
		private SelectionRemovedEventHandler m_pSelectionRemovedEvent;
		private PromptAngleOptionsEventHandler m_pPromptingForAngleEvent;
		private PromptDoubleResultEventHandler m_pPromptedForAngleEvent;
		private PromptPointOptionsEventHandler m_pPromptingForCornerEvent;
		private PromptPointResultEventHandler m_pPromptedForCornerEvent;
		private PromptDistanceOptionsEventHandler m_pPromptingForDistanceEvent;
		private PromptDoubleResultEventHandler m_pPromptedForDistanceEvent;
		private PromptDoubleOptionsEventHandler m_pPromptingForDoubleEvent;
		private PromptDoubleResultEventHandler m_pPromptedForDoubleEvent;
		private PromptEntityOptionsEventHandler m_pPromptingForEntityEvent;
		private PromptEntityResultEventHandler m_pPromptedForEntityEvent;
		private PromptIntegerOptionsEventHandler m_pPromptingForIntegerEvent;
		private PromptIntegerResultEventHandler m_pPromptedForIntegerEvent;
		private PromptKeywordOptionsEventHandler m_pPromptingForKeywordEvent;
		private PromptStringResultEventHandler m_pPromptedForKeywordEvent;
		private PromptNestedEntityOptionsEventHandler m_pPromptingForNestedEntityEvent;
		private PromptNestedEntityResultEventHandler m_pPromptedForNestedEntityEvent;
		private PromptPointOptionsEventHandler m_pPromptingForPointEvent;
		private PromptPointResultEventHandler m_pPromptedForPointEvent;
		private PromptSelectionOptionsEventHandler m_pPromptingForSelectionEvent;
		private PromptSelectionResultEventHandler m_pPromptedForSelectionEvent;
		private PromptStringOptionsEventHandler m_pPromptingForStringEvent;
		private PromptStringResultEventHandler m_pPromptedForStringEvent;
		private PromptForEntityEndingEventHandler m_pPromptForEntityEndingEvent;
		private PromptForSelectionEndingEventHandler m_pPromptForSelectionEndingEvent;
		private RolloverEventHandler m_pRolloverEvent;
		private PointMonitorEventHandler m_pPointMonitorEvent;

		/// <summary>
		/// Native helpers are released only when disposing is true. With false the method does
		/// nothing, and the managed handler lists are left as they are in both cases.
		/// </summary>
		protected void Dispose(bool disposing)
		{
			if (disposing)
			{
				ReleaseNativeObjects();
			}
		}

		/// <summary>
		/// Releases the native helpers, then tells the runtime not to finalize this object. A
		/// repeated call finds every handle zero and deletes nothing.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}

		#endregion the end of #region Members of the standard IDispose pattern

	}
}

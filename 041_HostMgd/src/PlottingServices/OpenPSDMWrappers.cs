/*
 * Exposes plotting and publishing types: a plot logger, publishing event-argument classes, DWF
 * property, attribute and resource holders, and a 3D navigation tree node with its collection.
 * Every method, property and indexer here, apart from the empty constructors and
 * DeleteUnmanagedObject, follows one pattern. It calls Logger.Report with Logger.Error, its own
 * name taken by reflection and Logger.MsgNotImplemented, then returns null, false, zero or a fixed
 * enum value. No type declares a field, so nothing passed to a setter, adder or constructor can be
 * read back, and no call order changes any result.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using TD_P = Teigha.PlottingServices;
using TD_RT = Teigha.Runtime;

namespace HostMgd.PlottingServices {
	#region PlotLogger
  using HostMgd.Internal.API;

	/// <summary>
	/// Holds no job or sheet state. The start and end calls and every log method only report
	/// through Logger, and the message text is dropped. The four status flags read false, so a
	/// caller that logs an error and then checks ErrorHasHappenedInJob still sees false.
	/// </summary>
	public sealed class PlotLogger: TD_RT.DisposableWrapper {
		#region Public Methods

		/// <summary>
		/// The name passed to Logger comes from reflection on the running method, here "EndJob", so
		/// each report names the member that was reached.
		/// </summary>
		public void EndJob() {
			Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
		}

		public void EndSheet() {
			Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
		}

		/// <summary>
		/// The message argument is never read, so the text a caller passes is lost and only the
		/// method name reaches the log; the same holds for each Log method below.
		/// </summary>
		public void LogAbortRetryIgnoreError(string message) {
			Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
		}

		public void LogError(string message) {
			Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
		}

		public void LogInformation(string message) {
			Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
		}

		public void LogMessage(string message) {
			Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
		}

		public void LogSevereError(string message) {
			Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
		}

		public void LogTerminalError(string message) {
			Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
		}

		public void LogWarning(string message) {
			Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
		}

		/// <summary>
		/// StartJob and StartSheet record nothing, so EndJob without a StartJob, or called twice,
		/// behaves exactly like a matched pair: one report per call.
		/// </summary>
		public void StartJob() {
			Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
		}

		public void StartSheet() {
			Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
		}

		/// <summary>
		/// MarshalAs U1 fixes a one-byte bool only when the getter is marshalled across a native
		/// boundary; managed callers see an ordinary bool. Inside an accessor, reflection reports
		/// the accessor method, so this report carries get_ErrorHasHappenedInJob.
		/// </summary>
		public bool ErrorHasHappenedInJob {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
				return false;
			}
		}

		public bool ErrorHasHappenedInSheet {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
				return false;
			}
		}

		public bool WarningHasHappenedInJob {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
				return false;
			}
		}

		public bool WarningHasHappenedInSheet {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
				return false;
			}
		}
		#endregion

		#region Protected Methods

		/// <summary>
		/// The override has no body, so any release step the base wrapper routes through it does
		/// nothing; the class keeps no native handle of its own to free.
		/// </summary>
		protected override sealed void DeleteUnmanagedObject() {
		}
		#endregion
	}
	#endregion
}

namespace HostMgd.Publishing {
  using HostMgd.Internal.API;

	#region AboutToBeginPublishingEventArgs

	/// <summary>
	/// Carries no job data: DsdData, PlotLogger and ReadPrivateSection give null, and
	/// JobWillPublishInBackground gives false. A handler must null-check before dereferencing any
	/// of them.
	/// </summary>
	public class AboutToBeginPublishingEventArgs: EventArgs {
		public AboutToBeginPublishingEventArgs() : base() {
		}

		public PlottingServices.DsdData DsdData {
			get {
				Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
				return null;
			}
		}

		public bool JobWillPublishInBackground {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
				return false;
			}
		}

		public PlottingServices.PlotLogger PlotLogger {
			get {
				Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
				return null;
			}
		}

		/// <summary>
		/// Returns null rather than an empty enumerator, so calling MoveNext on the result throws
		/// NullReferenceException; sectionName is not read.
		/// </summary>
		public System.Collections.IDictionaryEnumerator ReadPrivateSection(string sectionName) {
			Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			return null;
		}

		/// <summary>
		/// Neither the section name nor the enumerator is read, so nothing is stored and the
		/// caller's enumerator is left where it was.
		/// </summary>
		public void WritePrivateSection(string sectionName, System.Collections.IDictionaryEnumerator data) {
			Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
		}
	}

	#endregion

	#region EPlotAttribute

	/// <summary>
	/// Both constructors have empty bodies and make no report, so the four strings given to the
	/// second one are dropped. Each getter then still returns null, and each getter and setter
	/// reports through Logger.
	/// </summary>
	public sealed class EPlotAttribute {
		public EPlotAttribute() {
		}

		public EPlotAttribute(string ns, string nsUrl, string name, string value) {
		}

		/// <summary>
		/// The setter discards value, so assigning Name and reading it back yields null and logs
		/// twice, once as set_Name and once as get_Name.
		/// </summary>
		public String Name {
			get {
				Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
				return null;
			}

			set {
				Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
		}

		public String Ns {
			get {
				Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
				return null;
			}

			set {
				Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
		}

		public String NsUrl {
			get {
				Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
				return null;
			}

			set {
				Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
		}

		public String Value {
			get {
				Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
				return null;
			}

			set {
				Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
		}
	}

	#endregion

	#region EPlotAttributeCollection

	/// <summary>
	/// Satisfies System.Collections.ICollection through public members, so typed callers and
	/// interface callers reach the same code. It keeps no items: Add has no effect, Count stays 0,
	/// and the indexer returns null even for a negative index instead of throwing.
	/// </summary>
	public sealed class EPlotAttributeCollection: System.Collections.ICollection {
		#region Public Constructors

		public EPlotAttributeCollection() {
		}

		#endregion

		#region Public Methods

		public void Add(EPlotAttribute value) {
			Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
		}

		public void Clear() {
			Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
		}

		/// <summary>
		/// Writes nothing into array and checks neither array nor index, so a null array or an
		/// out-of-range index raises no exception here.
		/// </summary>
		public void CopyTo(Array array, Int32 index) {
			Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
		}

		public int Count {
			get {
				Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
				return 0;
			}
		}

		/// <summary>
		/// foreach over this collection calls this method and then MoveNext on the returned null,
		/// which throws NullReferenceException even though Count is 0. A loop bounded by Count
		/// simply runs zero times.
		/// </summary>
		public System.Collections.IEnumerator GetEnumerator() {
			Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			return null;
		}

		public bool IsSynchronized {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
				return false;
			}
		}

		/// <summary>
		/// Returns null, so a lock statement on SyncRoot throws ArgumentNullException rather than
		/// taking a lock.
		/// </summary>
		public object SyncRoot {
			get {
				Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
				return null;
			}
		}

		public EPlotAttribute this[int index] {
			get {
				Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
				return null;
			}

			set {
				Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
		}
		#endregion
	}

	#endregion

	#region EPlotProperty

	/// <summary>
	/// Unlike EPlotAttribute and EPlotResource, both constructors here report through Logger, so
	/// creating one logs an error under the name .ctor before any property is touched. The name and
	/// value passed in are dropped.
	/// </summary>
	public sealed class EPlotProperty {
		/// <summary>
		/// Differs from the next method only in the case of one letter, which C# treats as a
		/// distinct name. This overload takes a ready EPlotAttribute and drops it without reading
		/// it.
		/// </summary>
		public void AddEplotAttribute(EPlotAttribute att) {
			Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
		}

		/// <summary>
		/// None of the four strings is read and no EPlotAttribute is built, so Attributes still
		/// returns null afterwards.
		/// </summary>
		public void AddEPlotAttribute(string ns, string nsUrl, string attName, string attValue) {
			Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
		}

		/// <summary>
		/// Returns null rather than an empty EPlotAttributeCollection, so a chained call such as
		/// Attributes.Count throws NullReferenceException.
		/// </summary>
		public EPlotAttributeCollection Attributes {
			get {
				Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
				return null;
			}
		}

		public String Category {
			get {
				Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
				return null;
			}

			set {
				Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
		}

		public EPlotProperty(String name, String val) {
			Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
		}

		public EPlotProperty() {
			Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
		}

		public String Name {
			get {
				Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
				return null;
			}

			set {
				Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
		}

		public String Type {
			get {
				Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
				return null;
			}

			set {
				Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
		}

		public String Units {
			get {
				Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
				return null;
			}

			set {
				Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
		}

		public String Value {
			get {
				Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
				return null;
			}

			set {
				Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
		}
	}

	#endregion

	#region EPlotResource

	/// <summary>
	/// Has the same shape as EPlotAttribute. The empty constructors drop role, mime and path
	/// without a report, and the getters and setters report and keep nothing.
	/// </summary>
	public sealed class EPlotResource {
		public EPlotResource() {
		}

		public EPlotResource(string role, string mime, string path) {
		}

		public String Mime {
			get {
				Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
				return null;
			}

			set {
				Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
		}

		public String Path {
			get {
				Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
				return null;
			}

			set {
				Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
		}

		public String Role {
			get {
				Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
				return null;
			}

			set {
				Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			}
		}
	}

	#endregion

	#region BeginAggregationEventArgs

	/// <summary>
	/// The two range adders ignore their arrays, whether null, empty or full. The file name,
	/// password and logger getters each report and return null.
	/// </summary>
	public class BeginAggregationEventArgs: EventArgs {
		public BeginAggregationEventArgs()
			: base() {
		}

		public void AddGlobalPropertyRange(EPlotProperty[] properties) {
			Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
		}

		public void AddGlobalResourceRange(EPlotResource[] resources) {
			Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
		}

		public String DwfFileName {
			get {
				Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
				return null;
			}
		}

		public String DwfPassword {
			get {
				Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
				return null;
			}
		}

		public PlottingServices.PlotLogger PlotLogger {
			get {
				Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
				return null;
			}
		}
	}

	#endregion

	#region BeginPublishingSheetEventArgs

	/// <summary>
	/// Each of the three getters returns null after its report, so a handler that reads DsdEntry,
	/// PlotLogger and UniqueId logs three separate errors.
	/// </summary>
	public class BeginPublishingSheetEventArgs: EventArgs {
		public BeginPublishingSheetEventArgs()
			: base() {
		}

		public PlottingServices.DsdEntry DsdEntry {
			get {
				Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
				return null;
			}
		}

		public PlottingServices.PlotLogger PlotLogger {
			get {
				Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
				return null;
			}
		}

		public String UniqueId {
			get {
				Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
				return null;
			}
		}
	}

	#endregion

	#region PublishEventArgs

	/// <summary>
	/// IsMultiSheetDwf returns false and the three file-name getters return null. A handler that
	/// builds a path from DwfFileName or TemporaryDwfFileName must therefore handle null.
	/// </summary>
	public class PublishEventArgs: EventArgs {
		public PublishEventArgs()
			: base() {
		}

		public String DwfFileName {
			get {
				Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
				return null;
			}
		}

		public String DwfPassword {
			get {
				Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
				return null;
			}
		}

		public bool IsMultiSheetDwf {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
				return false;
			}
		}

    public String TemporaryDwfFileName
    {
      get
      {
        Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        return null;
      }
    }
	}
	#endregion

  #region Dwf3dNavigationTreeNodeCollection
  
  /// <summary>
  /// Keeps no nodes: Add and Remove drop their argument, Count stays 0 after any number of Add
  /// calls, and the read-only indexer yields null. It declares no GetEnumerator, so foreach over it
  /// does not compile.
  /// </summary>
  public sealed class Dwf3dNavigationTreeNodeCollection
  {
    public Dwf3dNavigationTreeNodeCollection()
    {
    }

    public void Add(Dwf3dNavigationTreeNode node)
    {
      Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
    }

    public int Count
    {
      get
      {
        Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        return 0;
      }
    }

    public void Remove(Dwf3dNavigationTreeNode node)
    {
      Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
    }

    public Dwf3dNavigationTreeNode this[int index]
    {
      get
      {
        Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        return null;
      }
    }

  }
  #endregion

  #region Dwf3dNavigationTreeNode
  
  /// <summary>
  /// Both constructors pass IntPtr.Zero and true to the RXObject base, so no native object stands
  /// behind the node. The display name and flags given to the second constructor are dropped
  /// without a report.
  /// </summary>
  public sealed class Dwf3dNavigationTreeNode : TD_RT.RXObject
  {
    public Dwf3dNavigationTreeNode() : base(System.IntPtr.Zero, true) {}

    public Dwf3dNavigationTreeNode(string displayName, [MarshalAs(UnmanagedType.U1)] bool isGroup, [MarshalAs(UnmanagedType.U1)] bool isBlock) : base(System.IntPtr.Zero, true) {}

    public Dwf3dNavigationTreeNodeCollection Children
    {
      get
      {
        Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        return null;
      }
    }

    public string DisplayName
    {
      get
      {
        Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        return null;
      }
      set
      {
        Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
      }
    }

    /// <summary>
    /// Returns null rather than an empty array, so reading Length on the result throws. SetKeys
    /// ignores its array, so keys set on a node never come back from GetKeys.
    /// </summary>
    public int[] GetKeys()
    {
      Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
      return null;
    }

    /// <summary>
    /// The getter returns false and the setter drops its value. IsBlock and IsGroup therefore read
    /// false even for a node built with true for either flag.
    /// </summary>
    public bool IsBlock
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get
      {
        Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        return false;
      }
      [param: MarshalAs(UnmanagedType.U1)]
      set
      {
        Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
      }
    }

    public bool IsGroup
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get
      {
        Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        return false;
      }
      [param: MarshalAs(UnmanagedType.U1)]
      set
      {
        Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
      }
    }

    public void SetKeys(int[] keys)
    {
      Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
    }
  }
  #endregion

  #region PublishSheetEventArgs

  /// <summary>
  /// Sheet-level publish data exposed through read-only getters, each of which reports and returns
  /// a fixed default. Strings, Database and PlotLogger give null, flags give false, coordinates,
  /// scales and device offsets give 0, and the paper unit, rotation and plot type each give one
  /// fixed enum member.
  /// </summary>
  public class PublishSheetEventArgs: EventArgs {
    public PublishSheetEventArgs()
      : base() {
    }

    /// <summary>
    /// Both page adders read nothing from the array, so null and empty arrays behave the same as
    /// full ones.
    /// </summary>
    public void AddPagePropertyRange(EPlotProperty[] properties) {
      Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
    }

    public void AddPageResourceRange(EPlotResource[] resources) {
      Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
    }

    public bool AreLinesHidden {
      [return: MarshalAs(UnmanagedType.U1)]
      get {
        Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        return false;
      }
    }

    public bool ArePlottingLineWeights {
      [return: MarshalAs(UnmanagedType.U1)]
      get {
        Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        return false;
      }
    }

    public bool AreScalingLineWeights {
      [return: MarshalAs(UnmanagedType.U1)]
      get {
        Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        return false;
      }
    }

    public String CanonicalMediaName {
      get {
        Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        return null;
      }
    }

    public String Configuration {
      get {
        Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        return null;
      }
    }

    public Teigha.DatabaseServices.Database Database {
      get {
        Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        return null;
      }
    }

    /// <summary>
    /// All four display extents return 0, so a width derived as DisplayMaxX minus DisplayMinX is 0.
    /// Dividing a length by it gives infinity in double arithmetic, and 0 divided by it gives NaN.
    /// </summary>
    public double DisplayMaxX {
      get {
        Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        return 0;
      }
    }

    public double DisplayMaxY {
      get {
        Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        return 0;
      }
    }

    public double DisplayMinX {
      get {
        Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        return 0;
      }
    }

    public double DisplayMinY {
      get {
        Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        return 0;
      }
    }

    /// <summary>
    /// Returns 0, and PaperScale also returns 0, so a ratio PaperScale / DrawingScale evaluates to
    /// 0 / 0, which is NaN.
    /// </summary>
    public double DrawingScale {
      get {
        Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        return 0;
      }
    }

    /// <summary>
    /// This is the one property of the class with a setter, but the setter drops the assigned node,
    /// so the getter still returns null afterwards.
    /// </summary>
    public Dwf3dNavigationTreeNode Dwf3dNavigationTreeNode
    {
      get
      {
        Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        return null;
      }
      set
      {
        Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
      }
    }

    public double EffectivePlotOffsetX {
      get {
        Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        return 0;
      }
    }

    /// <summary>
    /// The device offsets are ints while EffectivePlotOffsetX and EffectivePlotOffsetY are doubles;
    /// all four return 0.
    /// </summary>
    public int EffectivePlotOffsetXDevice {
      get {
        Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        return 0;
      }
    }

    public double EffectivePlotOffsetY {
      get {
        Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        return 0;
      }
    }

    public int EffectivePlotOffsetYDevice {
      get {
        Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        return 0;
      }
    }

    public bool IsModelLayout {
      [return: MarshalAs(UnmanagedType.U1)]
      get {
        Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        return false;
      }
    }

    /// <summary>
    /// Reads false on every call, so a handler that stops work on cancellation never takes that
    /// branch.
    /// </summary>
    public bool IsPlotJobCancelled {
      [return: MarshalAs(UnmanagedType.U1)]
      get {
        Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        return false;
      }
    }

    public bool IsScaleSpecified {
      [return: MarshalAs(UnmanagedType.U1)]
      get {
        Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        return false;
      }
    }

    /// <summary>
    /// The layout bounds, margins, plot bounds and plot window below all return 0, so every
    /// rectangle built from them has zero width and height.
    /// </summary>
    public double LayoutBoundsMaxX {
      get {
        Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        return 0;
      }
    }

    public double LayoutBoundsMaxY {
      get {
        Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        return 0;
      }
    }

    public double LayoutBoundsMinX {
      get {
        Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        return 0;
      }
    }

    public double LayoutBoundsMinY {
      get {
        Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        return 0;
      }
    }

    public double LayoutMarginMaxX {
      get {
        Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        return 0;
      }
    }

    public double LayoutMarginMaxY {
      get {
        Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        return 0;
      }
    }

    public double LayoutMarginMinX {
      get {
        Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        return 0;
      }
    }

    public double LayoutMarginMinY {
      get {
        Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        return 0;
      }
    }

    public double MaxBoundsX {
      get {
        Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        return 0;
      }
    }

    public double MaxBoundsY {
      get {
        Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        return 0;
      }
    }

    public double OriginX {
      get {
        Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        return 0;
      }
    }

    public double OriginY {
      get {
        Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        return 0;
      }
    }

    public double PaperScale {
      get {
        Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        return 0;
      }
    }

    public double PlotBoundsMaxX {
      get {
        Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        return 0;
      }
    }

    public double PlotBoundsMaxY {
      get {
        Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        return 0;
      }
    }

    public double PlotBoundsMinX {
      get {
        Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        return 0;
      }
    }

    public double PlotBoundsMinY {
      get {
        Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        return 0;
      }
    }

    /// <summary>
    /// Returns a default-constructed ObjectId rather than an identifier read from any layout.
    /// </summary>
    public Teigha.DatabaseServices.ObjectId PlotLayoutId {
      get {
        Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        return new Teigha.DatabaseServices.ObjectId();
      }
    }

    public PlottingServices.PlotLogger PlotLogger {
      get {
        Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        return null;
      }
    }

    /// <summary>
    /// Inches is a real PlotPaperUnit member rather than a sentinel, so a caller cannot tell this
    /// default from a sheet actually measured in inches. The same holds for PlotRotation.Degrees000
    /// and PlotType.AcDbDisplay below.
    /// </summary>
    public Teigha.DatabaseServices.PlotPaperUnit PlotPaperUnit {
      get {
        Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        return Teigha.DatabaseServices.PlotPaperUnit.Inches;
      }
    }

    public Teigha.DatabaseServices.PlotRotation PlotRotation {
      get {
        Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        return Teigha.DatabaseServices.PlotRotation.Degrees000;
      }
    }

    public String PlotToFileName {
      get {
        Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        return null;
      }
    }

    public String PlotToFilePath {
      get {
        Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        return null;
      }
    }

    public Teigha.DatabaseServices.PlotType PlotType {
      get {
        Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        return Teigha.DatabaseServices.PlotType.AcDbDisplay;
      }
    }

    public double PlotWindowMaxX {
      get {
        Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        return 0;
      }
    }

    public double PlotWindowMaxY {
      get {
        Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        return 0;
      }
    }

    public double PlotWindowMinX {
      get {
        Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        return 0;
      }
    }

    public double PlotWindowMinY {
      get {
        Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        return 0;
      }
    }

    /// <summary>
    /// Both printable-bounds getters return 0, so a printable area computed as PrintableBoundsX
    /// times PrintableBoundsY is 0.
    /// </summary>
    public double PrintableBoundsX {
      get {
        Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        return 0;
      }
    }

    public double PrintableBoundsY {
      get {
        Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        return 0;
      }
    }

    public bool PublishingTo3DDwf {
      [return: MarshalAs(UnmanagedType.U1)]
      get {
        Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        return false;
      }
    }

    /// <summary>
    /// Returns 0, so converting a length in inches to device steps by multiplication always yields
    /// 0; for example, 8.5 times 0 is 0.
    /// </summary>
    public double StepsPerInch {
      get {
        Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        return 0;
      }
    }

    public String UniqueLayoutId {
      get {
        Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        return null;
      }
    }

    /// <summary>
    /// Returns null like the other string getters here, so string.Equals(ViewPlotted, name) is
    /// false for any non-null name, while ViewPlotted.Length throws NullReferenceException.
    /// </summary>
    public String ViewPlotted {
      get {
        Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        return null;
      }
    }
  }
  #endregion
}

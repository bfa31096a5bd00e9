namespace HostMgd.EditorInput {
    public abstract partial class Jig {
        #region 类成员变量

        private unsafe HostEdJig* m_pImp;
        private JigPrompts m_prompt;

        #endregion

        #region 公共成员

        internal abstract unsafe HostMgJig* CreateImpJig();
        protected internal abstract SamplerStatus Sampler(JigPrompts prompts);

        #endregion

        #region 内部成员

        internal unsafe Jig()
        {
            this.m_pImp = null;

            this.m_prompt = null;
        }

        internal JigPrompts Prompts
        {
            get
            {
                if (null == this.m_prompt)
                {
                    this.m_prompt = new JigPrompts(this);
                }
                return this.m_prompt;
            }
        }

        internal unsafe HostEdJig* GetImpObj()
        {
            return this.m_pImp;
        }

        #endregion

        #region 虚函数

        protected internal virtual Teigha.DatabaseServices.DynamicDimensionDataCollection GetDynamicDimensionData(double dimScale)
        {
            return null;
        }

        protected internal virtual void OnDimensionValueChanged(Teigha.DatabaseServices.DynamicDimensionChangedEventArgs e)
        {
        }

        #endregion
    }

    public abstract class DrawJig : Jig {
        protected internal DrawJig() { }

        #region 公共成员

        protected internal abstract bool WorldDraw(Teigha.GraphicsInterface.WorldDraw draw);

        #endregion

        #region 保护成员

        protected internal virtual void ViewportDraw(Teigha.GraphicsInterface.ViewportDraw draw)
        {
            HostMgd.Internal.API.Logger.Report(HostMgd.Internal.API.Logger.TraceLevel.Trace, System.Reflection.MethodInfo.GetCurrentMethod().Name, HostMgd.Internal.API.Logger.MsgNotImplemented);
        }

        #endregion

        #region 内部成员

        internal override unsafe HostMgJig* CreateImpJig()
        {
            var rv = Module1.aui((ulong)216L);
            if (null != (HostMgDrawJig*)rv)
            {
                var returnValue = Module1.awf((HostMgDrawJig*)rv, this);
                System.GC.KeepAlive(this);
                return (HostMgJig*)returnValue;
            }
            else
            {
                System.GC.KeepAlive(this);
                return (HostMgJig*)0L;
            }
        }

        #endregion
    }

    public abstract class EntityJig : Jig {
        #region 类成员变量

        private Teigha.DatabaseServices.Entity m_entity;

        #endregion

        protected internal EntityJig(Teigha.DatabaseServices.Entity entity) {
            m_entity = entity;
        }

        #region 公共成员

        protected internal abstract bool Update();

        #endregion

        #region 保护成员

        protected internal Teigha.DatabaseServices.Entity Entity
        {
            get
            {
                return m_entity;
            }
        }

        #endregion

        #region 内部成员

        internal override unsafe HostMgJig* CreateImpJig()
        {
            var rv = Module1.aui((ulong)216L);
            if (null != (HostMgEntityJig*)rv)
            {
                var returnValue = Module1.awa((HostMgEntityJig*)rv, this);
                System.GC.KeepAlive(this);
                return (HostMgJig*)returnValue;
            }
            else
            {
                System.GC.KeepAlive(this);
                return (HostMgJig*)0L;
            }
        }

        #endregion
    }

    /// <summary>
    /// <para>
    /// The input point context contains all of the data that is used
    /// to compute and display an input point.  It is used as an argument to the
    /// PointFilter, PointMonitor, CoordinateDataFilter, and CoordinateDataMonitor
    /// events.
    /// </para> </summary>
    /// <remarks>
    /// <para>
    /// Probably the easiest way to think about input points is to
    /// consider the following analogy.  Each input point is a pinball.  As it 
    /// passes through the various stages in the pipeline each stage may change some 
    /// aspect of the input point, much like a bumper does to a pinball.
    /// An input point context is a snapshot of the point (pinball) and all there is to know 
    /// about it at the point of time it was captured.
    /// </para>
    /// <para>
    /// The following might help you to understand which properties of the input context 
    /// results from processing at the different stages in the input point pipeline.
    /// </para>
    /// <para>
    /// After the nextPoint function has been called, all context properties have been initialized 
    /// as follows :
    /// </para>
    /// <list type="bullet">
    /// <item>
    /// <description>RawPoint (The point in AutoCAD screen coordinates)</description>
    /// </item>
    /// <item>
    /// <description>LastPoint</description>
    /// </item>
    /// <item>
    /// <description>Document</description>
    /// </item>
    /// <item>
    /// <description>ObjectSnapMask</description>
    /// </item>
    /// <item>
    /// <description>ObjectSnapOverrides</description>
    /// </item>
    /// <item>
    /// <description>GrippedPoint</description>
    /// </item>
    /// <item>
    /// <description>PickedEntities</description>
    /// </item>
    /// <item>
    /// <description>KeyPointEntities</description>
    /// </item>
    /// <item>
    /// <description>PointComputed (false)</description>
    /// </item>
    /// <item><description>All other properties are left empty</description></item>
    /// </list>
    /// <para>
    /// Point filter processing updates :
    /// </para>
    /// <list type="bullet">
    /// <item>
    /// <description>RawPoint (The filtered point must either be a point or null)</description>
    /// </item>
    /// <item>
    /// <description>Alignment paths (The alignment path must always include the filtered point (If there is one))</description>
    /// </item>
    /// </list>
    /// <para>
    /// Coordinate data filter processing updates :
    /// </para>
    /// <list type="bullet">
    /// <item>
    /// <description>ComputedPoint (It is only at this stage that the point is marked as "PointComputed = true")</description>
    /// </item>
    /// <item>
    /// <description>CartesianSnappedPoint</description>
    /// </item>
    /// <item>
    /// <description>ToolTip</description>
    /// </item>
    /// </list>
    /// </remarks>
    public sealed class InputPointContext : System.IDisposable {
        internal InputPointContext(Teigha.Geometry.Point3d cartesianSnappedPoint, HostMgd.ApplicationServices.Document document, Teigha.Geometry.Point3d grippedPoint, PointHistoryBits history, Teigha.Geometry.Point3d lastPoint, ObjectSnapMasks objectSnapMask, ObjectSnapMasks objectSnapOverrides, Teigha.Geometry.Point3d objectSnappedPoint, Teigha.DatabaseServices.FullSubentityPath[] pickedEntities, Teigha.DatabaseServices.FullSubentityPath[] keyPointEntities, bool pointComputed, Teigha.Geometry.Point3d rawPoint, string toolTipText) {
            this.m_cartesianSnappedPoint = cartesianSnappedPoint;
            this.m_document = document;
            this.m_grippedPoint = grippedPoint;
            this.m_history = history;
            this.m_lastPoint = lastPoint;
            this.m_objectSnapMask = objectSnapMask;
            this.m_objectSnapOverrides = objectSnapOverrides;
            this.m_objectSnappedPoint = objectSnappedPoint;
            this.m_pickedEntities = pickedEntities;
            this.m_keyPointEntities = keyPointEntities;
            this.m_pointComputed = pointComputed;
            this.m_rawPoint = rawPoint;
            this.m_toolTipText = toolTipText;
        }

        #region 类成员变量

        private Teigha.Geometry.Point3d m_cartesianSnappedPoint;
        private Teigha.Geometry.Point3d m_computedPoint;
        private HostMgd.ApplicationServices.Document m_document;
        private Teigha.GraphicsInterface.ViewportDraw m_drawContext;
        private Teigha.Geometry.Point3d m_grippedPoint;
        private HostMgd.EditorInput.PointHistoryBits m_history;
        private Teigha.Geometry.Point3d m_lastPoint;
        private HostMgd.EditorInput.ObjectSnapMasks m_objectSnapMask;
        private HostMgd.EditorInput.ObjectSnapMasks m_objectSnapOverrides;
        private Teigha.Geometry.Point3d m_objectSnappedPoint;
        private Teigha.DatabaseServices.FullSubentityPath[] m_pickedEntities;
        private Teigha.DatabaseServices.FullSubentityPath[] m_keyPointEntities;
        private bool m_pointComputed;
        private Teigha.Geometry.Point3d m_rawPoint;
        private string m_toolTipText;

        #endregion

        #region 公共成员

        public Teigha.Geometry.Point3d CartesianSnappedPoint
        {
            get
            {
                return this.m_cartesianSnappedPoint;
            }
        }

        public Teigha.Geometry.Point3d ComputedPoint
        {
            get
            {
                return this.m_computedPoint;
            }
            set
            {
                this.m_computedPoint = value;
            }
        }

        /// <summary>
        /// <para>The document which received the input point request.</para>
        /// </summary>
        /// <value>HostMgd_ApplicationServices_Document</value>
        /// <remarks>
        /// <para>
        /// This property may be null.  You must test for that condition before
        /// performing database or GraphicsInterface modifications.
        /// </para>
        /// </remarks>
        public HostMgd.ApplicationServices.Document Document
        {
            get
            {
                return this.m_document;
            }
        }

        public Teigha.GraphicsInterface.ViewportDraw DrawContext
        {
            get
            {
                return this.m_drawContext;
            }
            set
            {
                this.m_drawContext = value;
            }
        }

        public Teigha.Geometry.Point3d GrippedPoint
        {
            get
            {
                return this.m_grippedPoint;
            }
        }

        public HostMgd.EditorInput.PointHistoryBits History
        {
            get
            {
                return this.m_history;
            }
        }

        public Teigha.Geometry.Point3d LastPoint
        {
            get
            {
                return this.m_lastPoint;
            }
        }

        public HostMgd.EditorInput.ObjectSnapMasks ObjectSnapMask
        {
            get
            {
                return this.m_objectSnapMask;
            }
        }

        public HostMgd.EditorInput.ObjectSnapMasks ObjectSnapOverrides
        {
            get
            {
                return this.m_objectSnapOverrides;
            }
        }

        public Teigha.Geometry.Point3d ObjectSnappedPoint
        {
            get
            {
                return this.m_objectSnappedPoint;
            }
        }

        /// <summary>
        /// <para>
        /// Identifies whether or not the input point has been computed.  The ComputedPoint
        /// property is not stable until this property is true. <br /> Read-Only <br /></para>
        /// </summary>
        /// <value>Boolean</value>
        /// <returns>Boolean</returns>
        public bool PointComputed
        {
            get
            {
                return this.m_pointComputed;
            }
        }

        public Teigha.Geometry.Point3d RawPoint
        {
            get
            {
                return this.m_rawPoint;
            }
        }

        public string ToolTipText
        {
            get
            {
                return this.m_toolTipText;
            }
        }

        public Teigha.Geometry.Curve3d[] GetAlignmentPaths()
        {
            return new Teigha.Geometry.Curve3d[] { };
        }

        public Teigha.DatabaseServices.FullSubentityPath[] GetKeyPointEntities()
        {
            return this.m_keyPointEntities;
        }

        public Teigha.DatabaseServices.FullSubentityPath[] GetPickedEntities()
        {
            return this.m_pickedEntities;
        }

        #endregion

        #region 保护成员

        protected void Dispose(bool disposing) {
        }

        public void Dispose() {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        #endregion
    }

    public class Camera : Teigha.DatabaseServices.Entity {
        internal Camera() : base(System.IntPtr.Zero, true) { }

        #region 公共成员

        /// <summary>
        /// <para>Gets the distance from the camera to the back clipping plane. Back clipping must be enabled in the camera’s preview mode] for this
        /// method to return a value. </para>
        /// </summary>
        /// <value>System_Double</value>
        /// <returns>System_Double</returns>
        public double BackClipDistance
        {
            get
            {
                HostMgd.Internal.API.Logger.Report(HostMgd.Internal.API.Logger.TraceLevel.Trace, System.Reflection.MethodInfo.GetCurrentMethod().Name, HostMgd.Internal.API.Logger.MsgNotImplemented);
                return default(double);
            }
        }

        /// <summary>
        /// <para>Gets whether back clipping is enabled for this camera.</para>
        /// </summary>
        /// <value>System_Boolean</value>
        /// <returns>System_Boolean</returns>
        public bool BackClipEnabled
        {
            get
            {
                HostMgd.Internal.API.Logger.Report(HostMgd.Internal.API.Logger.TraceLevel.Trace, System.Reflection.MethodInfo.GetCurrentMethod().Name, HostMgd.Internal.API.Logger.MsgNotImplemented);
                return default(bool);
            }
        }

        public double FieldOfView
        {
            get
            {
                HostMgd.Internal.API.Logger.Report(HostMgd.Internal.API.Logger.TraceLevel.Trace, System.Reflection.MethodInfo.GetCurrentMethod().Name, HostMgd.Internal.API.Logger.MsgNotImplemented);
                return default(double);
            }
        }

        /// <summary>
        /// <para>Gets the distance from the camera to the front clipping plane for this camera.</para>
        /// </summary>
        /// <value>System_Double</value>
        /// <returns>System_Double</returns>
        /// <remarks>
        /// <para>Front clipping must be enabled in the camera’s preview mode for this method to return a value. </para>
        /// </remarks>
        public double FrontClipDistance
        {
            get
            {
                HostMgd.Internal.API.Logger.Report(HostMgd.Internal.API.Logger.TraceLevel.Trace, System.Reflection.MethodInfo.GetCurrentMethod().Name, HostMgd.Internal.API.Logger.MsgNotImplemented);
                return default(double);
            }
        }

        /// <summary>
        /// <para>Gets whether front clipping is enabled for this camera.</para>
        /// </summary>
        /// <value>System_Boolean</value>
        /// <returns>System_Boolean</returns>
        public bool FrontClipEnabled
        {
            get
            {
                HostMgd.Internal.API.Logger.Report(HostMgd.Internal.API.Logger.TraceLevel.Trace, System.Reflection.MethodInfo.GetCurrentMethod().Name, HostMgd.Internal.API.Logger.MsgNotImplemented);
                return default(bool);
            }
        }

        /// <summary>
        /// <para>Validates whether the camera is plottable, by verifying that the entity has an associated view.</para>
        /// </summary>
        /// <value>System_Boolean</value>
        /// <returns>System_Boolean</returns>
        public bool IsCameraPlottable
        {
            get
            {
                HostMgd.Internal.API.Logger.Report(HostMgd.Internal.API.Logger.TraceLevel.Trace, System.Reflection.MethodInfo.GetCurrentMethod().Name, HostMgd.Internal.API.Logger.MsgNotImplemented);
                return default(bool);
            }
        }

        /// <summary>
        /// <para>Gets the value (in millimeters) for the length of the camera lens.</para>
        /// </summary>
        /// <value>System_Double</value>
        /// <returns>System_Double</returns>
        public double LensLength
        {
            get
            {
                HostMgd.Internal.API.Logger.Report(HostMgd.Internal.API.Logger.TraceLevel.Trace, System.Reflection.MethodInfo.GetCurrentMethod().Name, HostMgd.Internal.API.Logger.MsgNotImplemented);
                return default(double);
            }
        }

        /// <summary>
        /// <para>Gets the position of the camera, translated to eye coordinates.</para>
        /// </summary>
        /// <value>Teigha_Geometry_Point3d</value>
        /// <returns>Teigha_Geometry_Point3d</returns>
        public Teigha.Geometry.Point3d Position
        {
            get
            {
                HostMgd.Internal.API.Logger.Report(HostMgd.Internal.API.Logger.TraceLevel.Trace, System.Reflection.MethodInfo.GetCurrentMethod().Name, HostMgd.Internal.API.Logger.MsgNotImplemented);
                return default(Teigha.Geometry.Point3d);
            }
        }

        /// <summary>
        /// <para>Gets the target point of the camera.</para>
        /// </summary>
        /// <value>Teigha_Geometry_Point3d</value>
        /// <returns>Teigha_Geometry_Point3d</returns>
        public Teigha.Geometry.Point3d Target
        {
            get
            {
                HostMgd.Internal.API.Logger.Report(HostMgd.Internal.API.Logger.TraceLevel.Trace, System.Reflection.MethodInfo.GetCurrentMethod().Name, HostMgd.Internal.API.Logger.MsgNotImplemented);
                return default(Teigha.Geometry.Point3d);
            }
        }

        /// <summary>
        /// <para>Gets the ObjectId for the referenced view.</para>
        /// </summary>
        /// <value>Teigha_DatabaseServices_ObjectId</value>
        /// <returns>Teigha_DatabaseServices_ObjectId</returns>
        public Teigha.DatabaseServices.ObjectId ViewId
        {
            get
            {
                HostMgd.Internal.API.Logger.Report(HostMgd.Internal.API.Logger.TraceLevel.Trace, System.Reflection.MethodInfo.GetCurrentMethod().Name, HostMgd.Internal.API.Logger.MsgNotImplemented);
                return default(Teigha.DatabaseServices.ObjectId);
            }
        }

        /// <summary>
        /// <para>Gets the value (in degrees) for the camera's twist angle (the camera's clockwise rotation around its axis). </para>
        /// </summary>
        /// <value>System_Double</value>
        /// <returns>System_Double</returns>
        public double ViewTwist
        {
            get
            {
                HostMgd.Internal.API.Logger.Report(HostMgd.Internal.API.Logger.TraceLevel.Trace, System.Reflection.MethodInfo.GetCurrentMethod().Name, HostMgd.Internal.API.Logger.MsgNotImplemented);
                return default(double);
            }
        }

        #endregion
    }

    public class ConstraintUtilities {
        #region 公共成员

        public static bool ShowConstraintBar(System.ValueType[] subentityPaths, bool bToShow)
        {
            return false;
        }

        #endregion
    }

    public sealed class SelectionSetDelayMarshalled : HostMgd.EditorInput.SelectionSet {
        internal SelectionSetDelayMarshalled() { }

        #region 公共成员

        /// <summary>
        /// <para>
        /// Gets the number of objects in the selection set.
        /// </para>
        /// </summary>
        /// <value>int</value>
        /// <returns>int</returns>
        /// <remarks>
        /// <para>
        /// Gets the number of objects in the selection set. If not limited by the SSGET system variable, the selection set is limited by the maximum address
        /// space of a short. (By default, objects in a selection set can be locked or on locked layers. You can change this by setting SSLOCATE off.)
        ///</para>
        /// </remarks>
        public override int Count
        {
            get
            {
                HostMgd.Internal.API.Logger.Report(HostMgd.Internal.API.Logger.TraceLevel.Trace, System.Reflection.MethodInfo.GetCurrentMethod().Name, HostMgd.Internal.API.Logger.MsgNotImplemented);
                return default(int);
            }
        }

        /// <summary>
        ///<para>
        /// Returns an enumerator for the selection set.
        /// </para>
        /// </summary>
        /// <returns>System_Collections_IEnumerator</returns>
        public sealed override System.Collections.IEnumerator GetEnumerator()
        {
            HostMgd.Internal.API.Logger.Report(HostMgd.Internal.API.Logger.TraceLevel.Trace, System.Reflection.MethodInfo.GetCurrentMethod().Name, HostMgd.Internal.API.Logger.MsgNotImplemented);
            return default(System.Collections.IEnumerator);
        }

        public sealed override Teigha.DatabaseServices.ObjectId[] GetObjectIds()
        {
            HostMgd.Internal.API.Logger.Report(HostMgd.Internal.API.Logger.TraceLevel.Trace, System.Reflection.MethodInfo.GetCurrentMethod().Name, HostMgd.Internal.API.Logger.MsgNotImplemented);
            return default(Teigha.DatabaseServices.ObjectId[]);
        }

        /// <summary>
        /// <para>
        /// Returns the SelectedObject in the specified entry in the selection set.
        /// </para>
        /// </summary>
        /// <value>HostMgd_EditorInput_SelectedObject</value>
        /// <returns>HostMgd_EditorInput_SelectedObject</returns>
        public sealed override HostMgd.EditorInput.SelectedObject this[int index]
        {
            get
            {
                HostMgd.Internal.API.Logger.Report(HostMgd.Internal.API.Logger.TraceLevel.Trace, System.Reflection.MethodInfo.GetCurrentMethod().Name, HostMgd.Internal.API.Logger.MsgNotImplemented);
                return default(HostMgd.EditorInput.SelectedObject);
            }
        }

        #endregion
    }

    public sealed class DisposableSelectionSet : System.IDisposable {
        public DisposableSelectionSet(HostMgd.EditorInput.SelectionSetDelayMarshalled selectionSet) { }
        internal DisposableSelectionSet() { }

        #region 保护成员

        protected void Dispose(bool disposing) {
        }

       public void Dispose() {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        #endregion
    }

    public class Transient : Teigha.GraphicsInterface.Drawable {
        internal Transient() { }

        #region 公共成员

        /// <summary>
        /// <para>Specifies the drawable object which has been captured by the current Transient object.</para>
        /// </summary>
        /// <value>Teigha_GraphicsInterface_Drawable</value>
        /// <returns>Teigha_GraphicsInterface_Drawable</returns>
        /// <remarks>
        /// <para>If you are using a Transient object to hold a drawable object captured from the Transient Queue (TransientManager), this property allows you
        /// to access the underlying drawable object without having to call CapturedDrawable. This property is useful if you need to view or change
        /// some of the properties of the captured object. For example, you may want to change the linetype of the drawable, or use the drawable's
        /// Bounds property. You can set this property after the object has been captured, and you can access the drawable represented by this
        /// object even after you have called TransientManager.EraseTransient.</para>
        /// <para>If the Transient object no longer holds captured drawable, this property will return NULL.</para>
        /// <para>You can set this property to any Drawable object, as long as the object has not been added to the Transient queue. To set this
        /// property, the object must be exactly of the type Drawable, and cannot be an object derived from Drawable.</para>
        /// </remarks>
        public static Teigha.GraphicsInterface.Drawable CapturedDrawable
        {
            get
            {
                HostMgd.Internal.API.Logger.Report(HostMgd.Internal.API.Logger.TraceLevel.Trace, System.Reflection.MethodInfo.GetCurrentMethod().Name, HostMgd.Internal.API.Logger.MsgNotImplemented);
                return default(Teigha.GraphicsInterface.Drawable);
            }
            set
            {
                HostMgd.Internal.API.Logger.Report(HostMgd.Internal.API.Logger.TraceLevel.Trace, System.Reflection.MethodInfo.GetCurrentMethod().Name, HostMgd.Internal.API.Logger.MsgNotImplemented);
            }
        }

        /// <summary>
        /// <para>
        /// Gets the Id of the captured drawable object.
        /// </para>
        /// </summary>
        /// <value>Teigha_DatabaseServices_ObjectId</value>
        /// <returns>Teigha_DatabaseServices_ObjectId</returns>
        public sealed override Teigha.DatabaseServices.ObjectId Id
        {
            get
            {
                HostMgd.Internal.API.Logger.Report(HostMgd.Internal.API.Logger.TraceLevel.Trace, System.Reflection.MethodInfo.GetCurrentMethod().Name, HostMgd.Internal.API.Logger.MsgNotImplemented);
                return default(Teigha.DatabaseServices.ObjectId);
            }
        }

        /// <summary>
        /// <para>
        /// Returns false always to indicate that the object is not persistent.
        /// </para>
        /// </summary>
        /// <value>System_Boolean</value>
        /// <returns>System_Boolean</returns>
        public sealed override bool IsPersistent
        {
            get
            {
                HostMgd.Internal.API.Logger.Report(HostMgd.Internal.API.Logger.TraceLevel.Trace, System.Reflection.MethodInfo.GetCurrentMethod().Name, HostMgd.Internal.API.Logger.MsgNotImplemented);
                return default(bool);
            }
        }

        #endregion

        #region 保护成员

        protected override int SubSetAttributes(Teigha.GraphicsInterface.DrawableTraits traits)
        {
            HostMgd.Internal.API.Logger.Report(HostMgd.Internal.API.Logger.TraceLevel.Trace, System.Reflection.MethodInfo.GetCurrentMethod().Name, HostMgd.Internal.API.Logger.MsgNotImplemented);
            return default(int);
        }

        protected override void SubViewportDraw(Teigha.GraphicsInterface.ViewportDraw vd)
        {
            HostMgd.Internal.API.Logger.Report(HostMgd.Internal.API.Logger.TraceLevel.Trace, System.Reflection.MethodInfo.GetCurrentMethod().Name, HostMgd.Internal.API.Logger.MsgNotImplemented);
        }

        protected override int SubViewportDrawLogicalFlags(Teigha.GraphicsInterface.ViewportDraw vd)
        {
            HostMgd.Internal.API.Logger.Report(HostMgd.Internal.API.Logger.TraceLevel.Trace, System.Reflection.MethodInfo.GetCurrentMethod().Name, HostMgd.Internal.API.Logger.MsgNotImplemented);
            return default(int);
        }

        protected override bool SubWorldDraw(Teigha.GraphicsInterface.WorldDraw wd)
        {
            HostMgd.Internal.API.Logger.Report(HostMgd.Internal.API.Logger.TraceLevel.Trace, System.Reflection.MethodInfo.GetCurrentMethod().Name, HostMgd.Internal.API.Logger.MsgNotImplemented);
            return default(bool);
        }

        #endregion
    }

    /// <summary>
    /// <para>The event arguments provided to the PreTranslateMessage event.</para>
    /// </summary>
    /// <remarks>
    /// <para>
    /// The application's draggable portions of the user interface should check to see
    /// if this event's Handled property has been set to true.  If it has, this event
    /// should be ignored and the corresponding mouse event should process it.  If Handled
    /// is false, the draggable portion of the user interface should process the event converting
    /// from device coordinates to CAD coordinates as is appropriate for the corresponding mouse
    /// event.
    /// </para>
    /// <para>
    /// If a control has identified that it wants an event to processed it should
    /// set Handled to true.
    /// </para>
    /// </remarks>
    public sealed class DeviceInputEventArgs : System.EventArgs {
        internal DeviceInputEventArgs() { }

        #region 公共成员

        /// <summary>
        /// <para>The Graphics System (viewport window) that owns the event.</para>
        /// </summary>
        /// <value>System_IntPtr</value>
        /// <returns>System_IntPtr</returns>
        /// <remarks>
        /// <para>
        /// The GraphicsSystemMarker identifies the region of the viewport for which the
        /// event applies.  This property will only be valid for mouse events.  AutoCAD supports
        /// viewports indows that are organized as viewport arrays or non-contiguous regions.
        /// </para>
        /// <para>
        /// You can use this to identify the correct screen to CAD coordinate points for
        /// mouse events by calling ClientToWorld passing this property as an argument.
        /// </para>
        ///</remarks>
        public nint GraphicsSystemMarker
        {
            get
            {
                HostMgd.Internal.API.Logger.Report(HostMgd.Internal.API.Logger.TraceLevel.Trace, System.Reflection.MethodInfo.GetCurrentMethod().Name, HostMgd.Internal.API.Logger.MsgNotImplemented);
                return default(System.IntPtr);
            }
        }

        /// <summary>
        /// <para>
        /// Read/Write:  Whatever event handling will be done by AutoCAD the event should be flagged as handled.
        /// </para>
        /// </summary>
        /// <value>System_Boolean</value>
        /// <returns>System_Boolean</returns>
        public bool Handled
        {
            get
            {
                HostMgd.Internal.API.Logger.Report(HostMgd.Internal.API.Logger.TraceLevel.Trace, System.Reflection.MethodInfo.GetCurrentMethod().Name, HostMgd.Internal.API.Logger.MsgNotImplemented);
                return default(bool);
            }
            set
            {
                HostMgd.Internal.API.Logger.Report(HostMgd.Internal.API.Logger.TraceLevel.Trace, System.Reflection.MethodInfo.GetCurrentMethod().Name, HostMgd.Internal.API.Logger.MsgNotImplemented);
            }
        }

        /// <summary>
        /// <para>
        /// LParam of the message.
        /// </para>
        /// </summary>
        /// <value>nint</value>
        /// <returns>nint</returns>
        public nint LParam
        {
            get
            {
                HostMgd.Internal.API.Logger.Report(HostMgd.Internal.API.Logger.TraceLevel.Trace, System.Reflection.MethodInfo.GetCurrentMethod().Name, HostMgd.Internal.API.Logger.MsgNotImplemented);
                return default(System.IntPtr);
            }
        }

        /// <summary>
        /// <para>
        /// Windows message.
        /// </para>
        /// </summary>
        /// <value>System_Int32</value>
        /// <returns>System_Int32</returns>
        public int Message
        {
            get
            {
                HostMgd.Internal.API.Logger.Report(HostMgd.Internal.API.Logger.TraceLevel.Trace, System.Reflection.MethodInfo.GetCurrentMethod().Name, HostMgd.Internal.API.Logger.MsgNotImplemented);
                return default(int);
            }
        }

        /// <summary>
        /// <para>
        /// WParam of the message.
        /// </para>
        /// </summary>
        /// <value>nint</value>
        /// <returns>nint</returns>
        public nint WParam
        {
            get
            {
                HostMgd.Internal.API.Logger.Report(HostMgd.Internal.API.Logger.TraceLevel.Trace, System.Reflection.MethodInfo.GetCurrentMethod().Name, HostMgd.Internal.API.Logger.MsgNotImplemented);
                return default(System.IntPtr);
            }
        }

        #endregion
    }

    public sealed class DraggingEventArgs : System.EventArgs {
        #region 类成员变量

        private string m_prompt;

        #endregion

        public DraggingEventArgs(string prompt) {
            m_prompt = prompt;
        }

        #region 公共成员

        /// <summary>
        /// <para>Gets the prompt that will be displayed in the editor. </para>
        /// </summary>
        /// <value>System_String</value>
        /// <returns>System_String</returns>
        public string Prompt
        {
            get
            {
                return m_prompt;
            }
        }

        #endregion
    }

    public sealed class DraggingEndedEventArgs : System.EventArgs {
        #region 类成员变量

        private HostMgd.EditorInput.PromptStatus m_returnStatus;
        private System.ValueType m_pickPoint = default(Teigha.Geometry.Point3d);
        private System.ValueType m_vec = default(Teigha.Geometry.Vector3d);

        #endregion

        #region 公共成员

        /// <summary>
        /// <para>
        /// Gets the offset vector that the user entered to describe the translation.
        /// </para>
        /// </summary>
        /// <value>Teigha_Geometry_Vector3d</value>
        /// <returns>Teigha_Geometry_Vector3d</returns>
        public Teigha.Geometry.Vector3d Offset
        {
            get
            {
                return (Teigha.Geometry.Vector3d)m_vec;
            }
        }

        /// <summary>
        /// <para>
        /// The point that was selected to serve as the origin of the displacement.
        /// </para>
        /// </summary>
        /// <value>Teigha_Geometry_Point3d</value>
        /// <returns>Teigha_Geometry_Point3d</returns>
        public Teigha.Geometry.Point3d PickPoint
        {
            get
            {
                return (Teigha.Geometry.Point3d)m_pickPoint;
            }
        }

        /// <summary>
        /// <para>
        /// The status of the dragging operation.
        /// </para>
        /// </summary>
        /// <value>HostMgd_EditorInput_PromptStatus</value>
        /// <returns>HostMgd_EditorInput_PromptStatus</returns>
        ///	<remarks>
        /// <para>
        /// To undo the ending, you do not need to restore the selection set, 
        /// it will automatically happen to you. <br />
        /// To move/rotate/scale, get the transform matrix, transform the 
        /// entities and edit them.
        ///</para>
        /// </remarks>
        public HostMgd.EditorInput.PromptStatus Status
        {
            get
            {
                return m_returnStatus;
            }
        }

        #endregion
    }

    public sealed class PointFilterEventArgs : System.EventArgs, System.IDisposable {
        #region 公共成员

        public bool CallNext
        {
            get
            {
                return this.m_callNext;
            }
        }

        public HostMgd.EditorInput.InputPointContext Context
        {
            get
            {
                return this.m_context;
            }
        }

        public HostMgd.EditorInput.PointFilterResult Result
        {
            get
            {
                return this.m_result;
            }
        }

        #endregion

        #region 内部成员

        internal PointFilterEventArgs(bool callNext, HostMgd.EditorInput.InputPointContext context, HostMgd.EditorInput.PointFilterResult result) {
            this.m_callNext = callNext;
            this.m_context = context;
            this.m_result = result;
        }

        #endregion

        #region 类成员变量

        private bool m_callNext;
        private HostMgd.EditorInput.InputPointContext m_context;
        private HostMgd.EditorInput.PointFilterResult m_result;

        #endregion

        #region 保护成员


        protected void Dispose(bool disposing) {
        }

        public void Dispose() {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        #endregion
    }

    public sealed class PromptAngleOptionsEventArgs : System.EventArgs {
        internal PromptAngleOptionsEventArgs(HostMgd.EditorInput.PromptAngleOptionsEventArgs rhs) {
            this.m_Options = rhs.Options;
        }

        internal PromptAngleOptionsEventArgs(HostMgd.EditorInput.PromptAngleOptions options) {
            this.m_Options = options;
        }

        #region 类成员变量

        private HostMgd.EditorInput.PromptAngleOptions m_Options;

        #endregion

        #region 公共成员

        /// <summary>
        /// <para>Gets the Parameters of this request. </para>
        /// </summary>
        /// <value>HostMgd_EditorInput_PromptAngleOptions</value>
        /// <returns>HostMgd_EditorInput_PromptAngleOptions</returns>
        public HostMgd.EditorInput.PromptAngleOptions Options
        {
            get
            {
                return this.m_Options;
            }
        }

        #endregion
    }

    public class PromptDoubleResultEventArgs : System.EventArgs {
        internal PromptDoubleResultEventArgs(HostMgd.EditorInput.PromptDoubleResultEventArgs rhs) {
            this.m_Result = rhs.Result;
        }

        internal PromptDoubleResultEventArgs(HostMgd.EditorInput.PromptDoubleResult result) {
            this.m_Result = result;
        }

        #region 类成员变量

        private HostMgd.EditorInput.PromptDoubleResult m_Result;

        #endregion

        #region 公共成员

        /// <summary>
        /// <para>Gets the result of the prompt query. </para>
        /// </summary>
        /// <value>HostMgd_EditorInput_PromptDoubleResult</value>
        /// <returns>HostMgd_EditorInput_PromptDoubleResult</returns>
        public HostMgd.EditorInput.PromptDoubleResult Result
        {
            get
            {
                return this.m_Result;
            }
        }

        #endregion
    }

    public class PromptEntityResultEventArgs : System.EventArgs {
        internal PromptEntityResultEventArgs(HostMgd.EditorInput.PromptEntityResultEventArgs rhs) {
            this.m_Result = rhs.Result;
        }

        internal PromptEntityResultEventArgs(HostMgd.EditorInput.PromptEntityResult result) {
            this.m_Result = result;
        }

        #region 类成员变量

        private HostMgd.EditorInput.PromptEntityResult m_Result;

        #endregion

        #region 公共成员

        /// <summary>
        /// <para>Gets the result of the prompt query. </para>
        /// </summary>
        /// <value>HostMgd_EditorInput_PromptEntityResult</value>
        /// <returns>HostMgd_EditorInput_PromptEntityResult</returns>
        public HostMgd.EditorInput.PromptEntityResult Result
        {
            get
            {
                return this.m_Result;
            }
        }

        #endregion
    }

    public class PromptIntegerResultEventArgs : System.EventArgs {
        internal PromptIntegerResultEventArgs(HostMgd.EditorInput.PromptIntegerResultEventArgs rhs) {
            this.m_Result = rhs.Result;
        }

        internal PromptIntegerResultEventArgs(HostMgd.EditorInput.PromptIntegerResult result) {
            this.m_Result = result;
        }

        #region 类成员变量

        private HostMgd.EditorInput.PromptIntegerResult m_Result;

        #endregion

        #region 公共成员

        /// <summary>
        /// <para>Gets the result of the prompt query. </para>
        /// </summary>
        /// <value>HostMgd_EditorInput_PromptIntegerResult</value>
        /// <returns>HostMgd_EditorInput_PromptIntegerResult</returns>
        public HostMgd.EditorInput.PromptIntegerResult Result
        {
            get
            {
                return this.m_Result;
            }
        }

        #endregion
    }

    public sealed class PromptPointResultEventArgs : System.EventArgs {
        #region 类成员变量

        private HostMgd.EditorInput.PromptPointResult m_result;

        #endregion

        internal PromptPointResultEventArgs(HostMgd.EditorInput.PromptPointResult result) {
            this.m_result = result;
        }

        #region 公共成员

        /// <summary>
        /// <para>Gets the result of the prompt query. </para>
        /// </summary>
        /// <value>HostMgd_EditorInput_PromptPointResult</value>
        /// <returns>HostMgd_EditorInput_PromptPointResult</returns>
        public HostMgd.EditorInput.PromptPointResult Result
        {
            get
            {
                return this.m_result;
            }
        }

        #endregion
    }

    public class PromptStringResultEventArgs : System.EventArgs {
        internal PromptStringResultEventArgs(HostMgd.EditorInput.PromptStringResultEventArgs rhs) {
            this.m_Result = rhs.Result;
        }

        internal PromptStringResultEventArgs(HostMgd.EditorInput.PromptResult result) {
            this.m_Result = result;
        }

        #region 类成员变量

        private HostMgd.EditorInput.PromptResult m_Result;

        #endregion

        #region 公共成员

        /// <summary>
        /// <para>Gets the result of the prompt query. </para>
        /// </summary>
        /// <value>HostMgd_EditorInput_PromptResult</value>
        /// <returns>HostMgd_EditorInput_PromptResult</returns>
        public HostMgd.EditorInput.PromptResult Result
        {
            get
            {
                return this.m_Result;
            }
        }

        #endregion
    }

    public sealed class PromptSelectionResultEventArgs : System.EventArgs {
        #region 类成员变量

        private HostMgd.EditorInput.PromptSelectionResult m_result;

        #endregion

        internal PromptSelectionResultEventArgs(HostMgd.EditorInput.PromptSelectionResult result) {
            this.m_result = result;
        }

        #region 公共成员

        /// <summary>
        /// <para>Gets the result of the prompt query. </para>
        /// </summary>
        /// <value>HostMgd_EditorInput_PromptSelectionResult</value>
        /// <returns>HostMgd_EditorInput_PromptSelectionResult</returns>
        public HostMgd.EditorInput.PromptSelectionResult Result
        {
            get
            {
                return this.m_result;
            }
        }

        #endregion
    }

    public sealed class PromptPointOptionsEventArgs : System.EventArgs {
        internal PromptPointOptionsEventArgs(HostMgd.EditorInput.PromptPointOptionsEventArgs rhs) {
            this.m_Options = rhs.Options;
        }

        internal PromptPointOptionsEventArgs(HostMgd.EditorInput.PromptPointOptions options) {
            this.m_Options = options;
        }

        #region 类成员变量

        private HostMgd.EditorInput.PromptPointOptions m_Options;

        #endregion

        #region 公共成员


        /// <summary>
        /// <para>Gets the Parameters of this request. </para>
        /// </summary>
        /// <value>HostMgd_EditorInput_PromptPointOptions</value>
        /// <returns>HostMgd_EditorInput_PromptPointOptions</returns>
        public HostMgd.EditorInput.PromptPointOptions Options
        {
            get
            {
                return this.m_Options;
            }
        }

        #endregion
    }

    public sealed class PromptDistanceOptionsEventArgs : System.EventArgs {
        internal PromptDistanceOptionsEventArgs(HostMgd.EditorInput.PromptDistanceOptionsEventArgs rhs) {
            this.m_Options = rhs.Options;
        }

        internal PromptDistanceOptionsEventArgs(HostMgd.EditorInput.PromptDistanceOptions options) {
            this.m_Options = options;
        }

        #region 类成员变量

        private HostMgd.EditorInput.PromptDistanceOptions m_Options;

        #endregion

        #region 公共成员


        /// <summary>
        /// <para>Gets the Parameters of this request. </para>
        /// </summary>
        /// <value>HostMgd_EditorInput_PromptDistanceOptions</value>
        /// <returns>HostMgd_EditorInput_PromptDistanceOptions</returns>
        public HostMgd.EditorInput.PromptDistanceOptions Options
        {
            get
            {
                return this.m_Options;
            }
        }

        #endregion
    }

    public sealed class PromptDoubleOptionsEventArgs : System.EventArgs {
        internal PromptDoubleOptionsEventArgs(HostMgd.EditorInput.PromptDoubleOptionsEventArgs rhs) {
            this.m_Options = rhs.Options;
        }

        internal PromptDoubleOptionsEventArgs(HostMgd.EditorInput.PromptDoubleOptions options) {
            this.m_Options = options;
        }

        #region 类成员变量

        private HostMgd.EditorInput.PromptDoubleOptions m_Options;

        #endregion

        #region 公共成员


        /// <summary>
        /// <para>Gets the Parameters of this request. </para>
        /// </summary>
        /// <value>HostMgd_EditorInput_PromptDoubleOptions</value>
        /// <returns>HostMgd_EditorInput_PromptDoubleOptions</returns>
        public HostMgd.EditorInput.PromptDoubleOptions Options
        {
            get
            {
                return this.m_Options;
            }
        }

        #endregion
    }

    public sealed class PromptEntityOptionsEventArgs : System.EventArgs {
        internal PromptEntityOptionsEventArgs(HostMgd.EditorInput.PromptEntityOptionsEventArgs rhs) {
            this.m_Options = rhs.Options;
        }

        internal PromptEntityOptionsEventArgs(HostMgd.EditorInput.PromptEntityOptions options) {
            this.m_Options = options;
        }

        #region 类成员变量

        private HostMgd.EditorInput.PromptEntityOptions m_Options;

        #endregion

        #region 公共成员


        /// <summary>
        /// <para>Gets the Parameters of this request. </para>
        /// </summary>
        /// <value>HostMgd_EditorInput_PromptEntityOptions</value>
        /// <returns>HostMgd_EditorInput_PromptEntityOptions</returns>
        public HostMgd.EditorInput.PromptEntityOptions Options
        {
            get
            {
                return this.m_Options;
            }
        }

        #endregion
    }

    public sealed class PromptIntegerOptionsEventArgs : System.EventArgs {
        internal PromptIntegerOptionsEventArgs(HostMgd.EditorInput.PromptIntegerOptionsEventArgs rhs) {
            this.m_Options = rhs.Options;
        }

        internal PromptIntegerOptionsEventArgs(HostMgd.EditorInput.PromptIntegerOptions options) {
            this.m_Options = options;
        }

        #region 类成员变量

        private HostMgd.EditorInput.PromptIntegerOptions m_Options;

        #endregion

        #region 公共成员


        /// <summary>
        /// <para>Gets the Parameters of this request. </para>
        /// </summary>
        /// <value>HostMgd_EditorInput_PromptIntegerOptions</value>
        /// <returns>HostMgd_EditorInput_PromptIntegerOptions</returns>
        public HostMgd.EditorInput.PromptIntegerOptions Options
        {
            get
            {
                return this.m_Options;
            }
        }

        #endregion
    }

    public sealed class PromptKeywordOptionsEventArgs : System.EventArgs {
        internal PromptKeywordOptionsEventArgs(HostMgd.EditorInput.PromptKeywordOptionsEventArgs rhs) {
            this.m_Options = rhs.Options;
        }

        internal PromptKeywordOptionsEventArgs(HostMgd.EditorInput.PromptKeywordOptions options) {
            this.m_Options = options;
        }

        #region 类成员变量

        private HostMgd.EditorInput.PromptKeywordOptions m_Options;

        #endregion

        #region 公共成员


        /// <summary>
        /// <para>Gets the Parameters of this request. </para>
        /// </summary>
        /// <value>HostMgd_EditorInput_PromptKeywordOptions</value>
        /// <returns>HostMgd_EditorInput_PromptKeywordOptions</returns>
        public HostMgd.EditorInput.PromptKeywordOptions Options
        {
            get
            {
                return this.m_Options;
            }
        }

        #endregion
    }

    public sealed class PromptSelectionOptionsEventArgs : System.EventArgs {
        #region 类成员变量

        private HostMgd.EditorInput.PromptSelectionOptions m_options;

        #endregion

        #region 类成员变量

        private HostMgd.EditorInput.SelectionFilter m_filter;
        private Teigha.Geometry.Point3dCollection m_points;

        #endregion

        #region 公共成员

        public Teigha.Geometry.Point3dCollection GetPoints()
        {
            return this.m_points;
        }

        /// <summary>
        /// <para>Gets the result of the prompt query. </para>
        /// </summary>
        /// <value>HostMgd_EditorInput_SelectionFilter</value>
        /// <returns>HostMgd_EditorInput_SelectionFilter</returns>
        public HostMgd.EditorInput.SelectionFilter Filter
        {
            get
            {
                return this.m_filter;
            }
        }

        /// <summary>
        /// <para>Gets the Parameters of this request. </para>
        /// </summary>
        /// <value>HostMgd_EditorInput_PromptSelectionOptions</value>
        /// <returns>HostMgd_EditorInput_PromptSelectionOptions</returns>
        public HostMgd.EditorInput.PromptSelectionOptions Options
        {
            get
            {
                return this.m_options;
            }
        }

        #endregion
    }

    public sealed class PromptStringOptionsEventArgs : System.EventArgs {
        internal PromptStringOptionsEventArgs(HostMgd.EditorInput.PromptStringOptionsEventArgs rhs) {
            this.m_Options = rhs.Options;
        }

        internal PromptStringOptionsEventArgs(HostMgd.EditorInput.PromptStringOptions options) {
            this.m_Options = options;
        }

        #region 类成员变量

        private HostMgd.EditorInput.PromptStringOptions m_Options;

        #endregion

        #region 公共成员


        /// <summary>
        /// <para>Gets the Parameters of this request. </para>
        /// </summary>
        /// <value>HostMgd_EditorInput_PromptStringOptions</value>
        /// <returns>HostMgd_EditorInput_PromptStringOptions</returns>
        public HostMgd.EditorInput.PromptStringOptions Options
        {
            get
            {
                return this.m_Options;
            }
        }

        #endregion
    }

    public sealed class PromptForEntityEndingEventArgs : System.EventArgs, System.IDisposable {
        #region 类成员变量

        private HostMgd.EditorInput.PromptEntityResult m_result;

        #endregion

        internal PromptForEntityEndingEventArgs(HostMgd.EditorInput.PromptEntityResult result) {
            this.m_result = result;
        }

        #region 公共成员

        /// <summary>
        /// <para>Gets the result of the operation. </para>
        /// <para>兼容性说明:请使用ObjectId属性集合查询。</para>
        /// </summary>
        /// <value>HostMgd_EditorInput_PromptEntityResult</value>
        /// <returns>HostMgd_EditorInput_PromptEntityResult</returns>
        /// <remarks>
        /// <para>
        /// The object returned in this PromptEntityResult will be returned to the caller of GetEntity
        /// to determine which entity was selected. <br />This method will not abort the GetEntity operation or
        /// change the prompt status of the return value.
        /// </para>
        /// </remarks>
        public HostMgd.EditorInput.PromptEntityResult Result
        {
            get
            {
                return this.m_result;
            }
        }

        /// <summary>
        /// <para>Remvoes the selected object from the selection set.</para>
        /// </summary>
        /// <remarks>
        /// <para>
        /// Calling this method will remove the provided object from the
        /// selection set.
        /// </para>
        /// </remarks>
        public void RemoveSelectedObject()
        {
            if (m_result != null)
            {
                Teigha.DatabaseServices.ObjectId invalidObjectId = Teigha.DatabaseServices.ObjectId.Null;
                m_result.setObjectId(invalidObjectId);
            }
        }

        /// <summary>
        /// <para>Replaces the selected object with a different one.</para>
        /// </summary>
        /// <param name="newValue">New value.</param>
        /// <remarks>
        /// <para>
        /// Calling this method  will replace the selected object in
        /// the selection set with a different one.
        /// </para>
        /// </remarks>
        public void ReplaceSelectedObject(HostMgd.EditorInput.SelectedObject newValue)
        {
            if (m_result != null)
            {
                var objId = newValue.ObjectId;
                m_result.setObjectId(objId);
            }
        }

        #endregion

        #region 保护成员

        protected void Dispose(bool disposing) {
        }

        public void Dispose() {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        #endregion
    }

    public sealed class PromptForSelectionEndingEventArgs : System.EventArgs, System.IDisposable {
        #region 类成员变量

        private HostMgd.EditorInput.SelectionSet m_selection;

        #endregion

        internal PromptForSelectionEndingEventArgs(HostMgd.EditorInput.SelectionSet selection) {
            this.m_selection = selection;
        }

        #region 公共成员

        /// <summary>
        /// <para>Gets the Selection Flags that were set by the user during the PromptForSelection operation. If the user has not applied any flags, 0 is
        /// returned. </para>
        /// <para>兼容性说明:没有支持的方法访问 Flags，请使用Normal枚举替代。</para>
        /// </summary>
        /// <value>HostMgd_EditorInput_SelectionFlags</value>
        /// <returns>HostMgd_EditorInput_SelectionFlags</returns>
        public HostMgd.EditorInput.SelectionFlags Flags
        {
            get
            {
                return HostMgd.EditorInput.SelectionFlags.Normal;
            }
        }

        /// <summary>
        /// <para>Gets the updated selection set including any changes made by the user.</para>
        /// </summary>
        /// <value>HostMgd_EditorInput_SelectionSet</value>
        /// <returns>HostMgd_EditorInput_SelectionSet</returns>
        public HostMgd.EditorInput.SelectionSet Selection
        {
            get
            {
                return m_selection;
            }
        }

        /// <summary>
        /// <para>Adds to the selection set.</para>
        /// </summary>
        /// <param name="value">Value.</param>
        public void Add(HostMgd.EditorInput.SelectedObject value)
        {
            HostMgd.EditorInput.SelectionSet ss = m_selection;
            if (ss != null)
                ss.AddObject(value, true);
        }

        /// <summary>
        /// <para>Adds to the selection set.</para>
        /// <para>兼容性说明:没有支持的方法可以对选择集进行修改。</para>
        /// </summary>
        /// <param name="value">Value.</param>
        public void AddSubEntity(HostMgd.EditorInput.SelectedSubObject value)
        {
        }

        /// <summary>
        /// <para>Removes the specified entry from the selection set.</para>
        /// </summary>
        /// <param name="index">Entry to remove.</param>
        public void Remove(int index)
        {
            if (index < 0)
                return;

            HostMgd.EditorInput.SelectionSet ss = m_selection;
            if (ss != null && index < ss.Count)
            {
                HostMgd.EditorInput.SelectedObject o = m_selection[index];
                m_selection.RemoteObject(index);
            }
        }

        /// <summary>
        /// <para>Removes the specified entry from the selection set.</para>
        /// <para>兼容性说明:没有支持的方法可以对选择集进行修改。</para>
        /// </summary>
        /// <param name="entityIndex">Entry to remove.</param>
        /// <param name="subEntityIndex">Subentity to remove.</param>
        public void RemoveSubEntity(int entityIndex, int subEntityIndex)
        {
        }
        #endregion

        #region 保护成员

        protected void Dispose(bool disposing) {
        }

        public void Dispose() {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        #endregion
    }

    public sealed class RolloverEventArgs : System.EventArgs {
        #region 类成员变量

        private System.ValueType m_highlighted = default(Teigha.DatabaseServices.FullSubentityPath);
        private System.ValueType m_picked = default(Teigha.DatabaseServices.FullSubentityPath);

        #endregion

        #region 公共成员

        /// <summary>
        /// <para>
        /// The path to the entity that is being flagged as highlighed.
        /// </para>
        /// </summary>
        /// <value>Teigha_DatabaseServices_FullSubentityPath</value>
        /// <returns>Teigha_DatabaseServices_FullSubentityPath</returns>
        /// <remarks>
        /// <para>
        /// If this property is empty the application must clear all highlights for all
        /// entities associated with that pointering device.  Otherwise the entity reported
        /// via highlighted will be the only entity that is flagged as being highlighted
        /// for the specified pointering device.
        /// </para>
        /// </remarks>
        public Teigha.DatabaseServices.FullSubentityPath Highlighted
        {
            get
            {
                return (Teigha.DatabaseServices.FullSubentityPath)m_highlighted;
            }
            set
            {
                m_highlighted = value;
            }
        }

        /// <summary>
        /// <para>
        /// The path to the entity that has been selected or cleared from selection.
        /// </para>
        /// </summary>
        /// <value>Teigha_DatabaseServices_FullSubentityPath</value>
        /// <returns>Teigha_DatabaseServices_FullSubentityPath</returns>
        /// <remarks>
        /// <para>
        /// If this property is empty no change has been made to the state of the clicked
        /// entities.  Otherwise the state for the reported entity has changed.
        /// </para>
        /// </remarks>
        public Teigha.DatabaseServices.FullSubentityPath Picked
        {
            get
            {
                return (Teigha.DatabaseServices.FullSubentityPath)m_picked;
            }
            set
            {
                m_picked = value;
            }
        }

        /// <summary>
        /// <para>Creates an instance of the RolloverEventArgs class. </para>
        /// </summary>
        /// <returns>HostMgd_EditorInput_RolloverEventArgs</returns>
        public RolloverEventArgs()
        {
        }

        #endregion
    }

    public sealed class SelectionAddedEventArgs : System.EventArgs, System.IDisposable {
        #region 类成员变量

        private HostMgd.EditorInput.SelectionFlags m_flags;
        private unsafe HostMgd.EditorInput.HostEdSelectionSetService* m_pSSetService;
        private HostMgd.EditorInput.SelectionSet m_selection;
        private HostMgd.EditorInput.SelectionSet m_addedObjects;

        #endregion

        internal unsafe SelectionAddedEventArgs(HostMgd.EditorInput.SelectionFlags flags, HostMgd.EditorInput.HostEdSelectionSetService* pService, HostMgd.EditorInput.SelectionSet selection, HostMgd.EditorInput.SelectionSet addedObjects) {
            this.m_flags = flags;
            this.m_pSSetService = pService;
            this.m_selection = selection;
            this.m_addedObjects = addedObjects;
        }

        #region 公共成员

        /// <summary>
        /// <para>Adds a subentity to the selection set.</para>
        /// <para>兼容性说明:方法将暂时什么都不做。</para>
        /// </summary>
        /// <param name="value">Value.</param>
        public void AddSubEntity(HostMgd.EditorInput.SelectedSubObject value)
        {
        }

        /// <summary>
        /// <para>Highlights a subentity in the selection set.</para>
        /// <para>兼容性说明:方法将暂时什么都不做。</para>
        /// </summary>
        /// <param name="subSelectionIndex">subSelectionIndex.</param>
        /// <param name="path">Path.</param>

        public void Highlight(int subSelectionIndex, System.ValueType path) { }

        /// <summary>
        /// <para>Removes the specified entry from the selection set.</para>
        /// <para>兼容性说明:方法将暂时什么都不做。</para>
        /// </summary>
        /// <param name="entityIndex">Entry to remove.</param>
        /// <param name="subEntityIndex">Subentity to remove.</param>
        public void RemoveSubEntity(int entityIndex, int subEntityIndex) { }
        /// <summary>
        /// <para>Gets the Selection Flags that were set by the user during
        /// the PromptForSelection operation. </para>
        /// <para>If the user has not applied any flags, 0 is returned.</para>
        /// </summary>
        /// <value>HostMgd_EditorInput_SelectionFlags</value>
        /// <returns>HostMgd_EditorInput_SelectionFlags</returns>
        /// <remarks>
        /// <para>
        /// Use this method to determine the SelectionFlags that are associated
        /// with the PromptForSelection event. If you set this to something
        /// other than SelectionFlags::kNormal, you must also remove the added objects in order
        /// for the user to see the change.
        /// </para>
        /// </remarks>
        public HostMgd.EditorInput.SelectionFlags Flags
        {
            get
            {
                return m_flags;
            }
        }

        /// <summary>
        /// <para>Gets the Selection Set that was modified by the user.</para>
        /// </summary>
        /// <value>HostMgd_EditorInput_SelectionSet</value>
        /// <returns>HostMgd_EditorInput_SelectionSet</returns>
        /// <remarks>
        /// <para>
        /// Use this method to determine what objects were added to
        /// the cummulative selection set and to determine what other objects are in
        /// the current selection set. <br />To remove objects from the selection set
        /// call RemoveObject().
        /// </para>
        /// <para>
        /// Please note that there are three other sections of the
        /// selection pipeline. Those are: <br />
        /// 1) Whether or not the entity is subject to locking rules - use RemoveObject() <br />
        /// 2) Whether or not the object is filterable - use RemoveObject() <br />
        /// 3) Whether or not the entities are restricted by the LimitObject function - N/A. <br />
        /// The user can remove and add entries to this selection set. If any of the subentities
        /// do not exist this change will be ignored. If the user attempts to remove an entry
        /// which does not exist in the selection set the change will be ignored.
        /// </para>
        /// </remarks>
        public HostMgd.EditorInput.SelectionSet Selection
        {
            get
            {
                return m_selection;
            }
        }

        /// <summary>
        /// <para>Gets the objects that were added to the selection set.</para>
        /// </summary>
        /// <value>HostMgd_EditorInput_SelectionSet</value>
        /// <returns>HostMgd_EditorInput_SelectionSet</returns>
        /// <remarks>
        /// <para>
        /// Use this method to determine what objects were added to
        /// the cummulative selection set and to determine what other objects are in
        /// the current selection set. To remove objects from the selection set
        /// call RemoveObject().
        /// </para>
        /// <para>
        /// Please note that there are three other sections of the
        /// selection pipeline. Those are: <br />
        /// 1) Whether or not the entity is subject to locking rules - use RemoveObject() <br />
        /// 2) Whether or not the object is filterable - use RemoveObject() <br />
        /// 3) Whether or not the entities are restricted by the LimitObject function - N/A.
        /// </para>
        /// </remarks>
        public HostMgd.EditorInput.SelectionSet AddedObjects
        {
            get
            {
                return m_addedObjects;
            }
        }

        #endregion

        #region 保护成员

        protected void Dispose(bool disposing) {
        }

        public void Dispose() {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        #endregion
    }

    public sealed class SelectionRemovedEventArgs : System.EventArgs, System.IDisposable {
        #region 类成员变量

        private HostMgd.EditorInput.SelectionFlags m_flags;
        private unsafe HostMgd.EditorInput.HostEdSelectionSetService* m_pSSetService;
        private HostMgd.EditorInput.SelectionSet m_selection;
        private HostMgd.EditorInput.SelectionSet m_removedObjects;

        #endregion

        internal unsafe SelectionRemovedEventArgs(HostMgd.EditorInput.SelectionFlags flags, HostMgd.EditorInput.HostEdSelectionSetService* pSSetService, HostMgd.EditorInput.SelectionSet selection, HostMgd.EditorInput.SelectionSet removedObjects) {
            this.m_flags = flags;
            this.m_pSSetService = pSSetService;
            this.m_selection = selection;
            this.m_removedObjects = removedObjects;
        }

        #region 公共成员

        /// <summary>
        /// <para>Removes the specified entry from the selection set.</para>
        /// <para>兼容性说明:方法将暂时什么都不做。</para>
        /// </summary>
        /// <param name="index">Entry to remove.</param>
        /// <param name="subentityIndex">Subentity to remove.</param>
        public void RemoveSubentity(int index, int subentityIndex) { }
        /// <summary>
        /// <para>Gets the Selection Flags that were set by the user during the PromptForSelection operation. If the user has not applied any flags, 0 is
        /// returned. </para>
        /// </summary>
        /// <value>HostMgd_EditorInput_SelectionFlags</value>
        /// <returns>HostMgd_EditorInput_SelectionFlags</returns>
        public HostMgd.EditorInput.SelectionFlags Flags
        {
            get
            {
                return m_flags;
            }
        }

        /// <summary>
        /// <para>Gets the Selection Set that was modified by the caller.</para>
        /// </summary>
        /// <value>HostMgd_EditorInput_SelectionSet</value>
        /// <returns>HostMgd_EditorInput_SelectionSet</returns>
        public HostMgd.EditorInput.SelectionSet RemovedObjects
        {
            get
            {
                return m_removedObjects;
            }
        }

        /// <summary>
        /// <para>Gets the Selection Set that was modified by the user.</para>
        /// </summary>
        /// <value>HostMgd_EditorInput_SelectionSet</value>
        /// <returns>HostMgd_EditorInput_SelectionSet</returns>
        public HostMgd.EditorInput.SelectionSet Selection
        {
            get
            {
                return m_selection;
            }
        }

        #endregion

        #region 保护成员

        protected void Dispose(bool disposing) {
        }

        public void Dispose() {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        #endregion
    }

    public sealed class PromptNestedEntityOptionsEventArgs : System.EventArgs {
        #region 类成员变量

        private HostMgd.EditorInput.PromptNestedEntityOptions m_options;

        #endregion

        internal PromptNestedEntityOptionsEventArgs(HostMgd.EditorInput.PromptNestedEntityOptions options) {
            this.m_options = options;
        }

        #region 公共成员

        /// <summary>
        /// <para>Gets the Parameters of this request.</para>
        /// </summary>
        /// <value>HostMgd_EditorInput_PromptNestedEntityOptions</value>
        /// <returns>HostMgd_EditorInput_PromptNestedEntityOptions</returns>

        public HostMgd.EditorInput.PromptNestedEntityOptions Options
        {
            get
            {
                return m_options;
            }
        }

        #endregion
    }

    public sealed class PromptNestedEntityResultEventArgs : System.EventArgs {
        #region 类成员变量

        private HostMgd.EditorInput.PromptNestedEntityResult m_result;

        #endregion

        internal PromptNestedEntityResultEventArgs(HostMgd.EditorInput.PromptNestedEntityResult result) {
            this.m_result = result;
        }

        #region 公共成员

        /// <summary>
        /// <para>Gets the Result of the prompt.</para>
        /// </summary>
        /// <value>HostMgd_EditorInput_PromptNestedEntityResult</value>
        /// <returns>HostMgd_EditorInput_PromptNestedEntityResult</returns>
        public HostMgd.EditorInput.PromptNestedEntityResult Result
        {
            get
            {
                return m_result;
            }
        }

        #endregion
    }
}

/*
 * Wraps an IPeldeNorManager_NET implementation for one document and exposes its animation-data
 * operations as hresult-returning calls. Each call fails with e_fail and default out values unless
 * the manager is initialized and holds an implementation. A static dictionary keyed by document id
 * holds the managers, and static handlers on AplicationServices.GlobalEvents keep them in step
 * with the application: closing a document disposes its manager, undo and redo clear caches, a
 * finished command writes animation data, and activation shows or hides temporary graphics.
 * Init_PeldeNorManager subscribes the handlers, and Uninit_PeldeNorManager disposes every stored
 * manager, empties the dictionary and only then unsubscribes.
 */
using System.Runtime.InteropServices;

namespace Pelvira.Animation3D
{
	/// <summary>
	/// Менеджер анимационных данных PelviRa.
	/// Обеспечивает разные действия по работе анимационными данными.
	/// </summary>
	public sealed partial class PeldeNorManager : System.IDisposable
    {
	    #region Static attributes methods members

        /// <summary> Коллекция всех существующих менеджеров всех открытых схем. </summary>
        private static readonly System.Collections.Generic.Dictionary<McObjectId, PeldeNorManager> s_ManagerDict 
            = new System.Collections.Generic.Dictionary<McObjectId, PeldeNorManager>();

        #endregion

	    #region Fields members

		///<summary> Признак инициализации менеджера. </summary>
		private bool m_bIsInitialized;

		/// <summary> Указатель на реализациию интерфейса. </summary>
		private IPeldeNorManager_NET m_pImpl;

		/// <summary> Ручка, предотвращающая удаление объекта сборщиком мусора. </summary>
		private GCHandle m_gcImplHandle;

		#endregion Fields members

	    #region Public methods members

        /// <summary>
        /// Идентификатор связаанной схемы.
        /// </summary>
        public McObjectId GetDocumentID()
        {
            // Both the flag and the implementation must be present. ReleaseImpl clears both, so a
            // disposed manager reports McObjectId.Null instead of calling into a released
            // implementation.
            if(m_bIsInitialized && m_pImpl != null)
                return m_pImpl.GetDocumentID();

            return McObjectId.Null;
        }

        /// <summary>
        /// Unlike most methods here, the out list is created only on the failure path; on success,
        /// whatever the implementation returns is passed through unchanged.
        /// </summary>
        public hresult GetAnimationDataHandles(
            out System.Collections.Generic.List<long> animationDataHandlesArr)
        {
            if(m_bIsInitialized && m_pImpl is not null)
                return m_pImpl.GetAnimationDataHandles(out animationDataHandlesArr);

            // A fresh empty list, not null, lets callers iterate the result even when e_fail comes
            // back.
            animationDataHandlesArr = new System.Collections.Generic.List<long>();
            return hresult.e_fail;
        }

        public hresult Edit(long animationDataHandle)
        {
            if( m_bIsInitialized == false )
                return hresult.e_fail;

            // The m_pImpl null test covers the case where the flag is set but no implementation is
            // held. The same two-step test repeats in each delegating method below.
            return (m_pImpl is not null) ? m_pImpl.Edit(animationDataHandle) : hresult.e_fail;
        }

        /// <summary>
        /// bExplosion is marshalled as a one-byte boolean, as are the other bool inputs in this
        /// class.
        /// </summary>
        public hresult CreateAssemblyScheme(
            [MarshalAs(UnmanagedType.U1)] bool bExplosion,
            out long animationDataHandle)
        {
            // Assigned before the initialization test because an out parameter must be set on
            // every path. 0 is what callers see whenever e_fail is returned.
            animationDataHandle = 0;

            if( m_bIsInitialized == false)
                return hresult.e_fail;

            return (m_pImpl is not null) ? m_pImpl.CreateAssemblyScheme(bExplosion, out animationDataHandle) : hresult.e_fail;
        }

        public hresult Delete(long animationDataHandle)
        {
            if( m_bIsInitialized == false)
                return hresult.e_fail;

            return (m_pImpl is not null) ? m_pImpl.Delete(animationDataHandle) : hresult.e_fail;
        }

        public hresult GetActiveAssemblyScheme(
            out long activeAnimationDataHandle )
        {
            // On failure the active handle reads 0, the same value CreateAssemblyScheme leaves
            // when it fails.
            activeAnimationDataHandle = 0;

            if( m_bIsInitialized == false )
                return hresult.e_fail;

            return (m_pImpl is not null) ? m_pImpl.GetActiveAssemblyScheme(out activeAnimationDataHandle) : hresult.e_fail;
        }

        public hresult SetActiveAssemblyScheme(
            long activeAnimationDataHandle,
            [MarshalAs(UnmanagedType.U1)] bool bDrawSceneAtCurrPos )
        {
            if( m_bIsInitialized == false )
                return hresult.e_fail;

            return (m_pImpl is not null) ? m_pImpl.SetActiveAssemblyScheme(activeAnimationDataHandle, bDrawSceneAtCurrPos) : hresult.e_fail;
        }

        public hresult ClearActiveAssemblyScheme()
        {
            if( m_bIsInitialized == false )
                return hresult.e_fail;

            return (m_pImpl is not null) ? m_pImpl.ClearActiveAssemblyScheme() : hresult.e_fail;
        }

        public hresult IsProxy(
            long animationDataHandle,
            out bool isProxy )
        {
            // Defaults to false, so a failed query never reads as a proxy.
            isProxy = false;

            if( m_bIsInitialized == false )
                return hresult.e_fail;

            return (m_pImpl is not null) ? m_pImpl.IsProxy(animationDataHandle, out isProxy) : hresult.e_fail;
        }

        public hresult GetAnimationType(
            long animationDataHandle,
            out AnimationDataType animationDataType)
        {
            // eUnknown is what callers get whenever the manager cannot answer.
            animationDataType = AnimationDataType.eUnknown;

            if( m_bIsInitialized == false )
                return hresult.e_fail;

            return (m_pImpl is not null) ? m_pImpl.GetAnimationType(animationDataHandle, out animationDataType) : hresult.e_fail;
        }

        public hresult GetName(
            long animationDataHandle,
            out string strName )
        {
            // string.Empty rather than null on failure, so the name can be used without a null
            // check.
            strName = string.Empty;

            if( m_bIsInitialized == false )
                return hresult.e_fail;

            return (m_pImpl is not null) ? m_pImpl.GetName(animationDataHandle, out strName) : hresult.e_fail;
        }

        public hresult SetName(
            long animationDataHandle,
            string strNewName )
        {
            if( m_bIsInitialized == false)
                return hresult.e_fail;

            return (m_pImpl is not null) ? m_pImpl.SetName(animationDataHandle, strNewName) : hresult.e_fail;
        }

        public hresult GetTimelineInfo(
            long animationDataHandle,
            out double currPosSeconds,
            out double totalDurationSeconds )
        {
            // Both values start at 0.0 seconds, so a failed call looks like a timeline of zero
            // length positioned at its start.
            currPosSeconds = 0.0;
            totalDurationSeconds = 0.0;

            if( m_bIsInitialized == false )
                return hresult.e_fail;

            return (m_pImpl is not null) ? m_pImpl.GetTimelineInfo(animationDataHandle, out currPosSeconds, out totalDurationSeconds) : hresult.e_fail;
        }

        public hresult SetTimelinePosition(
            long animationDataHandle,
            double timelinePosSeconds )
        {
            if( m_bIsInitialized == false )
                return hresult.e_fail;

            return (m_pImpl is not null) ? m_pImpl.SetTimelinePosition(animationDataHandle, timelinePosSeconds) : hresult.e_fail;
        }

        public hresult SetDuration(
            long animationDataHandle,
            double durationSeconds )
        {
            if( m_bIsInitialized == false )
                return hresult.e_fail;

            return (m_pImpl is not null) ? m_pImpl.SetDuration(animationDataHandle, durationSeconds) : hresult.e_fail;
        }

        public hresult GetIsTrajectoryEnabled(
            long animationDataHandle,
            out bool isTrajectoryEnabled )
        {
            isTrajectoryEnabled = false;

            if( m_bIsInitialized == false )
                return hresult.e_fail;

            return (m_pImpl is not null) ? m_pImpl.GetIsTrajectoryEnabled(animationDataHandle, out isTrajectoryEnabled) : hresult.e_fail;
        }

        public hresult SetIsTrajectoryEnabled(
            long animationDataHandle,
            [MarshalAs(UnmanagedType.U1)] bool isTrajectoryEnabled,
            [MarshalAs(UnmanagedType.U1)] bool bDrawSceneAtCurrPos )
        {
            if( m_bIsInitialized == false )
                return hresult.e_fail;

            return (m_pImpl is not null) ? m_pImpl.SetIsTrajectoryEnabled(animationDataHandle, isTrajectoryEnabled, bDrawSceneAtCurrPos) : hresult.e_fail;
        }

        /// <summary>
        /// This overload takes an explicit timeline position in seconds; the one-argument DrawScene
        /// below leaves the position to the implementation.
        /// </summary>
        public hresult DrawScene(
            long animationDataHandle,
            double timelinePosSecond )
        {
            if( m_bIsInitialized == false )
                return hresult.e_fail;

            return (m_pImpl is not null) ? m_pImpl.DrawScene(animationDataHandle, timelinePosSecond) : hresult.e_fail;
        }

        public hresult DrawScene(long animationDataHandle)
        {
            if( m_bIsInitialized == false )
                return hresult.e_fail;

            return (m_pImpl is not null) ? m_pImpl.DrawScene(animationDataHandle) : hresult.e_fail;
        }

        public hresult GetIncludedObjects(
            long animationDataHandle,
            out System.Collections.Generic.HashSet<McObjectId> inclObjectsHashset )
        {
            // As with the handle list, the set is created here only when the call cannot be
            // delegated.
            if(m_bIsInitialized && m_pImpl is not null)
                return m_pImpl.GetIncludedObjects(animationDataHandle, out inclObjectsHashset);

            inclObjectsHashset = new System.Collections.Generic.HashSet<McObjectId>();
            return hresult.e_fail;
        }

        public hresult IsObjectIncluded(
            long animationDataHandle,
            McObjectId objID,
            out bool isIncluded )
        {
            isIncluded = false;

            if( m_bIsInitialized == false )
                return hresult.e_fail;

            return (m_pImpl is not null) ? m_pImpl.IsObjectIncluded(animationDataHandle, objID, out isIncluded) : hresult.e_fail;
        }

        public hresult GetObjectDisplayName(
            long animationDataHandle,
            McObjectId objID,
            out string strObjName )
        {
            strObjName = string.Empty;

            if( m_bIsInitialized == false )
                return hresult.e_fail;

            return (m_pImpl is not null) ? m_pImpl.GetObjectDisplayName(animationDataHandle, objID, out strObjName) : hresult.e_fail;
        }

        public hresult GetIsObjectIgnored(
            long animationDataHandle,
            McObjectId objID,
            out int iExecutablePropertiesCount,
            out int iIgnoredPropertiesCount)
        {
            // Both counts default to 0 on failure. The method reports two counts rather than a
            // yes/no answer.
            iExecutablePropertiesCount = 0;
            iIgnoredPropertiesCount = 0;

            if( m_bIsInitialized == false )
                return hresult.e_fail;

            return (m_pImpl is not null) ? m_pImpl.GetIsObjectIgnored(animationDataHandle, objID, out iExecutablePropertiesCount, out iIgnoredPropertiesCount) : hresult.e_fail;
        }

        public hresult IsObjectVisible(
            long animationDataHandle,
            McObjectId objID,
            double timelinePosSeconds,
            out bool isVisible )
        {
            isVisible = false;

            if( m_bIsInitialized == false )
                return hresult.e_fail;

            return (m_pImpl is not null) ? m_pImpl.IsObjectVisible(animationDataHandle, objID, timelinePosSeconds, out isVisible) : hresult.e_fail;
        }

        public hresult GetObjectTfm(
	        long animationDataHandle,
	        McObjectId objID,
	        double timelinePosSeconds,
	        out Pelvira.Geometry.Matrix3d tfm )
        {
            // Identity is the failure default for the transform.
            tfm = Pelvira.Geometry.Matrix3d.Identity;

            if( m_bIsInitialized == false )
                return hresult.e_fail;

            return (m_pImpl is not null) ? m_pImpl.GetObjectTfm(animationDataHandle, objID, timelinePosSeconds, out tfm) : hresult.e_fail;
        }

        public hresult GetObjectPath(
            long animationDataHandle,
            McObjectId objID,
            [MarshalAs(UnmanagedType.U1)] bool bForceBuild,
            double startPosSeconds,
            double endPosSeconds,
            out Pelvira.Geometry.Polyline3d pathPolyline )
        {
            // bForceBuild and the start and end seconds pass straight through. An empty Polyline3d
            // is produced only when the call cannot be delegated.
            if(m_bIsInitialized && m_pImpl is not null)
                return m_pImpl.GetObjectPath(animationDataHandle, objID, bForceBuild, startPosSeconds, endPosSeconds, out pathPolyline);

            pathPolyline = new Pelvira.Geometry.Polyline3d();
            return hresult.e_fail;
        }

        public hresult ClearCache()
        {
	        // The implementation's call returns nothing here. The wrapper therefore reports e_fail
	        // when the manager is unusable and s_ok otherwise, and s_ok means only that the call
	        // was made. The three methods below follow the same shape.
	        if( m_bIsInitialized == false || m_pImpl is null )
		        return hresult.e_fail;

	        m_pImpl.ClearCache();

	        return hresult.s_ok;
        }

        public hresult HideTemporaryGraphics()
        {
	        if( m_bIsInitialized == false || m_pImpl is null )
		        return hresult.e_fail;

	        m_pImpl.HideTemporaryGraphics();

	        return hresult.s_ok;
        }

        public hresult RedrawTemporaryGraphics()
        {
	        if( m_bIsInitialized == false || m_pImpl is null )
		        return hresult.e_fail;

	        m_pImpl.RedrawTemporaryGraphics();

	        return hresult.s_ok;
        }

        public hresult RedrawActiveAssemblySchemeScene()
        {
	        if( m_bIsInitialized == false || m_pImpl is null )
		        return hresult.e_fail;

	        m_pImpl.RedrawActiveAssemblySchemeScene();

	        return hresult.s_ok;
        }

        #endregion Public methods members

        #region Internal methods members

        /// <summary> Инициализация PeldeNorManager. </summary>
        internal static void Init_PeldeNorManager()
        {
            // Calling this again does not subscribe twice, because AttachToGlobalEvents checks
            // s_IsAttachedToEvents first.
            AttachToGlobalEvents();
        }

        internal static void Uninit_PeldeNorManager()
        {
            // Each stored manager is disposed while the keys are enumerated. The dictionary is
            // cleared only afterwards, because removing entries inside the foreach would
            // invalidate the enumerator.
            foreach(McObjectId mcAnimationDataDocId in s_ManagerDict.Keys)
            {
                PeldeNorManager animationManager = s_ManagerDict[mcAnimationDataDocId];

                // The null-conditional call tolerates a null value stored in the dictionary.
                animationManager?.Dispose();
            }
            // Clearing must come before DetachFromGlobalEvents, which unsubscribes only when the
            // dictionary is empty; with entries left, the handlers would stay attached.
            s_ManagerDict.Clear();

            DetachFromGlobalEvents();
        }

        #endregion Internal methods members

        #region Attach to global events

        /// <summary>
        /// Shared by all managers. It records whether the static handlers are currently subscribed,
        /// so each handler is added once and removed once; a second += would make every event fire
        /// the handler twice.
        /// </summary>
        private static bool s_IsAttachedToEvents = false;

        private static
        void AttachToGlobalEvents()
        {
            if( s_IsAttachedToEvents == false )
            {
                s_IsAttachedToEvents = true;

                // Seven application events are subscribed here, and DetachFromGlobalEvents removes
                // the same seven. The two lists must stay matched, or a handler would outlive
                // Uninit_PeldeNorManager.
                AplicationServices.GlobalEvents.CloseDocument += OnCloseDocument;
                AplicationServices.GlobalEvents.ActivateDocument += OnActivateDocument;
                AplicationServices.GlobalEvents.ActivateSheet += OnActivateSheet;
                AplicationServices.GlobalEvents.DeactivateDocument += OnDeactivateDocument;
                AplicationServices.GlobalEvents.Undo += OnUndo;
                AplicationServices.GlobalEvents.Redo += OnRedo;
                AplicationServices.GlobalEvents.CommandEnded += OnCommandEnded;
            }
        }

        private static
        void DetachFromGlobalEvents()
        {
            // Unsubscribes only when nothing is stored, so a call while managers still exist
            // leaves the handlers in place.
            if(s_IsAttachedToEvents == true && s_ManagerDict.Keys.Count <= 0)
            {
                s_IsAttachedToEvents = false;

                AplicationServices.GlobalEvents.CloseDocument -= OnCloseDocument;
                AplicationServices.GlobalEvents.ActivateDocument -= OnActivateDocument;
                AplicationServices.GlobalEvents.ActivateSheet -= OnActivateSheet;
                AplicationServices.GlobalEvents.DeactivateDocument -= OnDeactivateDocument;
                AplicationServices.GlobalEvents.Undo -= OnUndo;
                AplicationServices.GlobalEvents.Redo -= OnRedo;
                AplicationServices.GlobalEvents.CommandEnded -= OnCommandEnded;
            }
        }

        private static void OnCloseDocument(object sender, AplicationServices.DocumentEventArgs docEventArgs)
        {
            DatabaseServices.McDocument doc = docEventArgs.Document;

            if (doc != null)
            {
                // The closed document's manager is disposed, which releases its implementation.
                // Its entry is then removed, so Uninit_PeldeNorManager will not dispose it again.
                McObjectId animDataDocId = doc.ID;

                if (s_ManagerDict.ContainsKey(animDataDocId))
                {
                    PeldeNorManager animationManager = s_ManagerDict[animDataDocId];

                    animationManager?.Dispose();

                    if(s_ManagerDict.ContainsKey(animDataDocId))
                        s_ManagerDict.Remove(animDataDocId);
                }
            }
        }

        private static void OnUndo(object sender, System.EventArgs eventArgs)
        {
            // Undo acts on the active document, not on the sender: its manager's cache is cleared,
            // then temporary graphics are refreshed. The refresh runs even when the active
            // document has no manager, because ActiveSheet_UpdateTemporaryGraphics looks up the
            // active sheet, which can have one of its own.
            DatabaseServices.McDocument doc = DatabaseServices.McDocumentsManager.GetActiveDoc();

            if (doc != null)
            {
                PeldeNorManager animationManager = GetInstance(doc.ID);

                if(animationManager != null)
	                animationManager.ClearCache();

	            ActiveSheet_UpdateTemporaryGraphics();
            }
        }

        /// <summary>
        /// Same steps as OnUndo.
        /// </summary>
        private static void OnRedo(object sender, System.EventArgs eventArgs)
        {
            DatabaseServices.McDocument doc = DatabaseServices.McDocumentsManager.GetActiveDoc();

            if (doc != null)
            {
                PeldeNorManager animationManager = GetInstance(doc.ID);

                if(animationManager != null)
	                animationManager.ClearCache();

	            ActiveSheet_UpdateTemporaryGraphics();
            }
        }

        private static void OnCommandEnded(object sender, AplicationServices.StringEventArgs commandEndedEventArgs )
        {
	        // After each finished command, the active document's manager writes its animation
	        // data. The hresult is ignored, and the command string in the event args is not used.
	        DatabaseServices.McDocument doc = DatabaseServices.McDocumentsManager.GetActiveDoc();

	        if (doc != null)
	        {
		        PeldeNorManager mgr = GetInstance(doc.ID);

		        if(mgr != null)
			        mgr.WriteAnimationData();
            }
        }

        private static void OnActivateSheet(object sender, AplicationServices.DocumentEventArgs docEventArgs)
        {
	        // A sheet switch only refreshes temporary graphics; no cache is cleared.
	        ActiveSheet_UpdateTemporaryGraphics();
        }

        private static void OnActivateDocument(object sender, AplicationServices.DocumentEventArgs docEventArgs)
        {
	        // Uses the document carried by the event rather than the active one. Activation
	        // redraws that manager's temporary graphics, and OnDeactivateDocument below hides
	        // them.
	        DatabaseServices.McDocument doc = docEventArgs.Document;

	        if (doc != null)
	        {
		        PeldeNorManager animationManager = GetInstance(doc.ID);

		        if(animationManager != null)
			        animationManager.RedrawTemporaryGraphics();
            }
        }

        private static void OnDeactivateDocument( object sender, AplicationServices.DocumentEventArgs docEventArgs)
        {
	        DatabaseServices.McDocument doc = docEventArgs.Document;

	        if (doc != null)
	        {
		        PeldeNorManager animationManager = GetInstance(doc.ID);

		        if(animationManager != null)
			        animationManager.HideTemporaryGraphics();
            }
        }

        private static void ActiveSheet_UpdateTemporaryGraphics()
        {
	        // Works from the active sheet rather than the active document. If the sheet has its
	        // own manager, its temporary graphics are redrawn; otherwise, for a sub-document, the
	        // manager of its TopDoc hides its graphics. Example: activating a sub-sheet with no
	        // manager hides whatever the top document had drawn, while a sheet that is neither
	        // managed nor a sub-document leaves graphics untouched.
	        DatabaseServices.McDocument doc = DatabaseServices.McDocumentsManager.GetActiveSheet();

	        if (doc is not null)
	        {
		        PeldeNorManager animationManager = GetInstance( doc.ID );

		        if (animationManager is not null)
			        animationManager.RedrawTemporaryGraphics( );
		        else if(doc.IsSub)
		        {
			        DatabaseServices.McDocument topDoc = doc.TopDoc;

			        if(topDoc is not null)
			        {
				        PeldeNorManager topDocAnimationManager = GetInstance( topDoc.ID );

				        topDocAnimationManager?.HideTemporaryGraphics( );
			        }
		        }
	        }
        }

        #endregion Attach to global events

        #region Private methods members

        /// <summary>
        /// The body runs once. The flag is cleared first, so a second Dispose finds
        /// m_bIsInitialized false and does nothing, and from then on every public method returns
        /// e_fail.
        /// </summary>
        private void ReleaseImpl()
        {
	        if ( m_bIsInitialized )
	        {
		        m_bIsInitialized = false;

				// Освобождаем ручку GCHandle, чтобы сборщик мусора смог зачистить нашу ручку.
		        if ( m_gcImplHandle.IsAllocated )
			        m_gcImplHandle.Free( );

		        (m_pImpl as System.IDisposable)?.Dispose();
		        // Dropping the reference after Dispose also makes the m_pImpl null tests in the
		        // public methods fail.
		        m_pImpl = null;
	        }
        }

        /// <summary>
        /// Called from OnCommandEnded after each command; it follows the same guard pattern as the
        /// public methods.
        /// </summary>
        private hresult WriteAnimationData()
        {
            if( m_bIsInitialized == false )
                return hresult.e_fail;

            return (m_pImpl is not null) ? m_pImpl.WriteAnimationData() : hresult.e_fail;
        }

        #endregion

        #region Dispose pattern

        /// <summary>
        /// Only the disposing path releases the implementation; with disposing false, nothing is
        /// done.
        /// </summary>
        private void Dispose([MarshalAs( UnmanagedType.U1 )] bool disposing)
        {
	        if ( disposing )
		        ReleaseImpl( );
        }

        public void Dispose()
        {
	        Dispose( true );
	        System.GC.SuppressFinalize( this );
        }

        #endregion Dispose pattern
    }
}

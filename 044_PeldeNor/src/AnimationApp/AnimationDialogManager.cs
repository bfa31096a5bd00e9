/*
 * Drives an animation-editing dialog over one document sheet. It holds the sheet's animation data,
 * an object manager, transient trajectory graphics and a Player, and exposes animation selection,
 * playback, video recording, camera and key-frame operations. Each recorded edit is serialized
 * into a stream and kept in an undo/redo list with a current index; restoring an entry reverts the
 * open McUndoPoint and then reads that stream back. A player position set while playback is
 * stopped is applied only after a 3-second DispatcherTimer, and most operations that change
 * anything first pause playback and flush that timer. Interactive translation, rotation and
 * diversity-scheme commands run in two steps: an Async_* method records the pending command and
 * terminates the external jig, and the matching Run* method does the work and resets the command
 * to eNone.
 */
using PeldeNor.AnimationCore;
using PeldeNor.Resources;
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Mc3D;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Threading;

using Win = System.Windows;


namespace PeldeNor.AnimationApp
{
    /// <summary>
    /// The Player built in the constructor receives this instance both as its animation data source
    /// and as its settings source. Settings are read through PlayerSettings, which forwards to
    /// whatever IPlayerSettingsSource is currently assigned.
    /// </summary>
    public class AnimationDialogManager :
        IAnimationDataSource,
        IPlayerSettingsSource,
        IDisposable
    {
        /// <summary>
        /// The pending interactive command. It is set by Async_SelectTranslation,
        /// Async_SelectRotation and Async_CreateDiversityScheme, and reset to eNone at the start of
        /// the matching Run* method.
        /// </summary>
        public enum eInputCommand
        {
            eNone,
            eCommand_Translation,
            eCommand_Rotate,
            eCommand_CreateDiversityScheme,
        }

        /// <summary>
        /// Stays null until readFromDocument assigns it. Sheet, read() and camera restoring all
        /// depend on it, so readFromDocument must run before those members are used.
        /// </summary>
        private McObjectId m_SheetID = McObjectId.Null;
        private eInputCommand m_InputCommand;
        /// <summary>
        /// The Async_* methods return false while this is null. CreateDiversityScheme hands it to
        /// Initializator to gather user input.
        /// </summary>
        private InputJig m_ExternalInputJig;
        /// <summary>
        /// Open undo point that captures the changes previews make to the document. UndoChanges and
        /// Dispose roll it back, which returns the document to its state from before the preview.
        /// </summary>
        private McUndoPoint m_UndoPoint;

        private IPlayerSettingsSource m_PlayerSettingsSource;

        /// <summary>
        /// The field initializers have already created m_ObjectManager and the timer before this
        /// body runs, so the Player receives a non-null object manager as two of its collaborators.
        /// </summary>
        public AnimationDialogManager(IPlayerSettingsSource playerSettingsSource)
        {
            m_PlayerSettingsSource = playerSettingsSource;

            //Анимация
            m_AnimationPlayer = new Player(this, this, m_ObjectManager, m_ObjectManager);
            // These three handlers store each played frame's time and redraw, forward start/stop
            // notifications and forward completion results to the dialog's own events.
            m_AnimationPlayer.FrameExecuted += On_Player_FrameExecuted;
            m_AnimationPlayer.StartStop += On_Player_StartStop;
            m_AnimationPlayer.Complete += On_Player_Complete;

            //Задержка перед запуском процедуры
            m_DelayBeforeApplChangesTimer.Interval = TimeSpan.FromSeconds(3);
            // The interval is 3 seconds. Each Tick applies the pending player position; see
            // Set_PlayerPosition for when the timer is started.
            m_DelayBeforeApplChangesTimer.Tick += DelayBeforeApplChangesTimer_Tick;
        }

        /// <summary>
        /// Dispose(false) skips disposing the player but still rolls back any open undo point.
        /// </summary>
        ~AnimationDialogManager()
        {
            Dispose(false);
        }

        public McObjectId SheetID
        {
            get
            { return m_SheetID; }
        }

        /// <summary>
        /// Resolved from SheetID on every call; returns null while no sheet has been assigned.
        /// </summary>
        public McDocument Sheet
        {
            get
            {
                if (SheetID.IsNull)
                    return null;
                return McDocument.GetDocument(SheetID);
            }
        }


        public eInputCommand InputCommand
        {
            get { return m_InputCommand; }
        }

        public InputJig ExternalInputJig
        {
            get { return m_ExternalInputJig; }
            set { m_ExternalInputJig = value; }
        }


        /// <summary>
        /// Assigning the same reference again returns early and changes nothing.
        /// </summary>
        public IPlayerSettingsSource PlayerSettingsSource
        {
            get { return m_PlayerSettingsSource; }
            set
            {
                if (value == m_PlayerSettingsSource)
                    return;

                m_PlayerSettingsSource = value;
            }
        }

        /// <summary>
        /// Returns null when no settings source is assigned.
        /// </summary>
        public IPlayerSettings PlayerSettings
        {
            get
            {
                if (m_PlayerSettingsSource != null)
                    return m_PlayerSettingsSource.PlayerSettings;

                return null;
            }
        }


        private DispatcherTimer m_DelayBeforeApplChangesTimer = new DispatcherTimer();
        /// <summary>
        /// Raised when the delay timer is started or restarted, when it fires, and when it is
        /// cancelled, so the UI can follow DelayApplyingChanges.
        /// </summary>
        public event EventHandler On_DelayApplyingChanges_Changed;

        /// <summary>
        /// True only while the timer is running, that is, while a position change has been stored
        /// but not yet pushed to the player.
        /// </summary>
        public bool DelayApplyingChanges
        {
            get
            {
                if (m_DelayBeforeApplChangesTimer.IsEnabled)
                    return true;
                return false;
            }
        }


        /// <summary>
        /// The getter returns the position stored on the selected animation, or zero without one.
        /// The setter enables the delay, so a stopped player receives the value only 3 seconds
        /// later, while the stored position updates at once.
        /// </summary>
        public TimeSpan SelectedAnimation_PlayerPosition
        {
            get
            {
                if (SelectedAnimationData != null)
                    return SelectedAnimationData.PlayerPosition;

                return TimeSpan.Zero;
            }
            set
            {
                Set_PlayerPosition(value, true, true);
            }
        }

        public event EventHandler On_SelectedAnimation_PlayerPosition_Changed;

        /// <summary>
        /// False when the player has already been disposed and set to null.
        /// </summary>
        public bool IsAnimationPlayStarted
        {
            get
            {
                if (m_AnimationPlayer != null)
                    return m_AnimationPlayer.IsStart;

                return false;
            }
        }

        public bool IsVideoRecording
        {
            get
            {
                if (m_AnimationPlayer != null)
                    return m_AnimationPlayer.IsRecording;

                return false;
            }
        }

        public event EventHandler On_SelectedAnimation_PlayerStartStop;

        public event EventHandler<RecordVideoCompleteResult> On_SelectedAnimation_PlayingComplete;

        /// <summary>
        /// Index into m_StatesList of the state now shown; -1 while the list is empty.
        /// </summary>
        public int CurrentStateIndex
        {
            get { return m_CurrentStateIndex; }
        }

        public int TotalStatesCount
        {
            get { return m_StatesList.Count; }
        }

        /// <summary>
        /// Returns null on an empty list or an out-of-range index. writeToDocument depends on this
        /// to detect that no snapshot exists.
        /// </summary>
        private McStream CurrentState
        {
            get
            {
                if (m_StatesList == null)
                    return null;

                if (m_StatesList.Count == 0)
                    return null;

                if ((m_CurrentStateIndex < 0) || (m_CurrentStateIndex >= m_StatesList.Count))
                    return null;

                return m_StatesList[m_CurrentStateIndex];
            }
        }

        /// <summary>
        /// Index 0 holds the base state, so undo is possible only above it.
        /// </summary>
        public bool CanUndo
        {
            get
            {
                return (m_CurrentStateIndex > 0);
            }
        }

        /// <summary>
        /// With an empty list the index is -1 and the bound is -1, so this returns false; it is
        /// true only when later snapshots remain after an undo.
        /// </summary>
        public bool CanRedo
        {
            get
            {
                return (m_CurrentStateIndex < m_StatesList.Count - 1);
            }
        }

        /// <summary>
        /// A single snapshot is only the base state taken after loading, so changes exist once at
        /// least one more snapshot has been added.
        /// </summary>
        public bool HasChanges
        {
            get
            {
                return (m_StatesList.Count > 1);
            }
        }

        #region  Variables

        /// <summary>
        /// Serialized snapshots, oldest first; entries after m_CurrentStateIndex form the redo
        /// tail.
        /// </summary>
        private List<McStream> m_StatesList = new List<McStream>();
        /// <summary>
        /// Kept at -1 when the list is empty, and otherwise in the range 0 to Count - 1 by
        /// AddStateToUndoRedoColl, Undo and Redo.
        /// </summary>
        private int m_CurrentStateIndex = -1;

        #endregion


        #region Animation

        private DocumentAnimationData m_DocumentAnimationData = new DocumentAnimationData();

        /// <summary>
        /// Returns AnimationUtils.NonInitializedHandle when there is no document animation data.
        /// </summary>
        public long DrawSceneAPI_AnimationHandle
        {
            get
            {
                if (m_DocumentAnimationData != null)
                    return m_DocumentAnimationData.DrawSceneAPI_AnimationHandle;

                return AnimationUtils.NonInitializedHandle;
            }
        }

        public long DlgSelectedAnimationDataHandle
        {
            get
            {
                if (m_DocumentAnimationData != null)
                    return m_DocumentAnimationData.DlgSelectedAnimationDataHandle;

                return AnimationUtils.NonInitializedHandle;
            }
        }

        public AnimationData SelectedAnimationData
        {
            get
            {
                if (m_DocumentAnimationData != null)
                    return m_DocumentAnimationData.DlgSelectedAnimationData;

                return null;
            }
        }

        public int AnimationsDataCount
        {
            get
            {
                if (m_DocumentAnimationData != null)
                    return m_DocumentAnimationData.AnimationDataCount;

                return 0;
            }
        }

        #endregion


        #region Object manager

        /// <summary>
        /// The same instance is given to the Player and is consulted for supported properties,
        /// object wrappers and default values.
        /// </summary>
        private AnimationObjectsManager m_ObjectManager = new AnimationObjectsManager();

        public IAnimationObjectsManager IObjectManager
        {
            get { return m_ObjectManager; }
        }

        /// <summary>
        /// Returns a fresh empty list when there is no object manager, so callers can always
        /// enumerate the result.
        /// </summary>
        public List<AnimationObjectWrap> AllObjectsList
        {
            get
            {
                if (m_ObjectManager != null)
                    return m_ObjectManager.GetAllObjectsList();

                return new List<AnimationObjectWrap>();
            }
        }

        #endregion


        #region Graphics

        private TransientGraphicsManager m_GraphicsManager = new TransientGraphicsManager();

        #endregion



        private bool m_bIsAssemblySchemeSelected = false;

        /// <summary>
        /// The private setter calls AnimationUtils.ChangeAssemblySchemeMode only when the value
        /// actually changes. Update_IsAssemblySchemeSelected is the code that assigns it.
        /// </summary>
        public bool IsAssemblySchemeSelected
        {
            get { return m_bIsAssemblySchemeSelected; }
            private set
            {
                if (value == m_bIsAssemblySchemeSelected)
                    return;
                m_bIsAssemblySchemeSelected = value;
                AnimationUtils.ChangeAssemblySchemeMode(m_bIsAssemblySchemeSelected);
            }
        }




        /// <summary>
        /// Returns an empty list when there is no document animation data.
        /// </summary>
        public List<long> GetAnimationDataHandles()
        {
            if (m_DocumentAnimationData != null)
                return m_DocumentAnimationData.GetAnimationDataHandles();

            return new List<long>();
        }

        /// <summary>
        /// The out value is cleared first, so it is null whenever the method returns false for lack
        /// of data.
        /// </summary>
        public bool GetAnimationData(long animationDataHandle, out IAnimationDataWrapper animationDataWrapper)
        {
            animationDataWrapper = null;

            if (m_DocumentAnimationData == null)
                return false;

            return m_DocumentAnimationData.GetAnimationData(animationDataHandle, out animationDataWrapper);
        }





        /// <summary>
        /// Stopping first makes the timer fire only once. The stored position is then pushed into
        /// the player with the delay disabled, so this call cannot restart the timer.
        /// </summary>
        private void DelayBeforeApplChangesTimer_Tick(object sender, EventArgs e)
        {
            m_DelayBeforeApplChangesTimer.Stop();
            Set_PlayerPosition(this.SelectedAnimation_PlayerPosition, true, false);

            On_DelayApplyingChanges_Changed?.Invoke(this, null);
        }

        /// <summary>
        /// Flushes a pending change: it runs the tick handler at once, which applies the stored
        /// position. It does nothing when no change is pending.
        /// </summary>
        public void DelayBeforeApplChangesTimer_Stop()
        {
            if (!DelayApplyingChanges)
                return;

            this.DelayBeforeApplChangesTimer_Tick(this, null);
        }

        /// <summary>
        /// Cancels the timer and drops the pending player update; the stored position stays as it
        /// is. Returns whether anything was pending.
        /// </summary>
        public bool DelayBeforeApplChangesTimer_StopWithoutApplyChanges()
        {
            if (!DelayApplyingChanges)
                return false;

            m_DelayBeforeApplChangesTimer.Stop();

            On_DelayApplyingChanges_Changed?.Invoke(this, null);

            return true;
        }


        /// <summary>
        /// Returns null when there is no object manager.
        /// </summary>
        public AnimationObjectWrap GetObjectWrap(McObjectId objID)
        {
            if (m_ObjectManager != null)
                return m_ObjectManager.GetObjectWrap(objID);

            return null;
        }

        public AnimationObjectWrap GetObjectWrap(long ownerObjHandle)
        {
            if (m_ObjectManager != null)
                return m_ObjectManager.GetObjectWrap(ownerObjHandle);

            return null;
        }

        /// <summary>
        /// Returns an empty list when there is no object manager.
        /// </summary>
        public List<AnimationObjectWrap> FindObjectWrap(long handle)
        {
            if (m_ObjectManager != null)
                return m_ObjectManager.FindObjectWrap(handle);

            return new List<AnimationObjectWrap>();
        }

        /// <summary>
        /// Pauses playback and flushes any pending position first, so the snapshot holds the
        /// position the user last chose. Any exception is logged and the method returns false.
        /// </summary>
        public bool AddStateToUndoRedoColl()
        {
            try
            {
                Animation_Pause();
                DelayBeforeApplChangesTimer_Stop();


                McStream stateStream = new McStream();

                //Записываем текущее состояние в поток
                if (HResultExtensions.IsFailure(write(stateStream)))
                {
                    Logger.LogError("AnimationDialogManager write to stream error.");
                    return false;
                }

                //Удаляем состояние, записанные с текущего состояния до конца списка
                int iRemoveCount = m_StatesList.Count - 1 - m_CurrentStateIndex;
                // The redo tail is dropped before appending. For example, with 4 states and index
                // 1, 4 - 1 - 1 = 2 entries (indices 2 and 3) are removed, the new state goes to
                // index 2, and the index becomes 2. With an empty list and index -1 the count is
                // 0.
                if (iRemoveCount > 0)
                    m_StatesList.RemoveRange(m_CurrentStateIndex + 1, iRemoveCount);

                //Устанавливаем индекс на последнее состояние
                m_StatesList.Add(stateStream);
                m_CurrentStateIndex = m_StatesList.Count - 1;

                // Redraws the objects and camera and refreshes the trajectories after the state is
                // recorded.
                this.RedrawObjectsAndCamera();
                this.UpdateTrajectoryGraphics();
                return true;
            }
            catch (Exception er)
            {
                Logger.LogError(er);
            }
            return false;
        }

        /// <summary>
        /// Restores one snapshot. It stops playback, flushes the delay, then rolls back the
        /// preview's undo point and opens a new one, so the restored state starts from the
        /// unchanged document.
        /// </summary>
        private bool SetState(McStream stateStream)
        {
            //Устанавливаем состояние
            if (IsAnimationPlayStarted)
                Animation_Stop();
            // This runs before the null check, so even with a null stream the preview has already
            // been rolled back.
            DelayBeforeApplChangesTimer_Stop();
            UndoChanges(true);
            if (stateStream == null)
                return false;
            bool bRead = false;
            // Rewinds the stream, since the same stream object is read again on every Undo or Redo
            // that reaches it.
            stateStream.SeekStart();
            if (HResultExtensions.IsSuccess(read(stateStream)))
            {
                bRead = true;
            }
            // Objects, the assembly-scheme flag, the player position and the trajectories are
            // refreshed even when reading fails; only the return value reports that failure.
            this.UpdateUnsupportedObjects();
            Update_IsAssemblySchemeSelected();
            this.Set_PlayerPosition(SelectedAnimation_PlayerPosition, true, false);
            UpdateTrajectoryGraphics();
            return bRead;
        }

        /// <summary>
        /// Moves back one snapshot and restores it; for example, index 2 becomes 1. Returns false
        /// at the base state or on an empty list.
        /// </summary>
        public bool Undo()
        {
            if (m_StatesList == null)
                return false;
            if (m_CurrentStateIndex <= 0)
                return false;

            m_CurrentStateIndex--;

            int iStatesCount = m_StatesList.Count - 1;
            // Keeps the index inside the list even if it was somehow past the end.
            if (m_CurrentStateIndex > iStatesCount)
                m_CurrentStateIndex = iStatesCount;

            McStream stateStream = m_StatesList[m_CurrentStateIndex];
            if (stateStream == null)
                return false;

            return this.SetState(stateStream);
        }

        /// <summary>
        /// Moves forward one snapshot; returns false on an empty list or when the index is already
        /// at the last entry.
        /// </summary>
        public bool Redo()
        {
            if (m_StatesList == null)
                return false;
            if (m_CurrentStateIndex < 0)
                return false;
            int iStatesCount = m_StatesList.Count - 1;
            if (m_CurrentStateIndex >= iStatesCount)
                return false;

            m_CurrentStateIndex++;
            if (m_CurrentStateIndex > iStatesCount)
                m_CurrentStateIndex = iStatesCount;

            McStream stateStream = m_StatesList[m_CurrentStateIndex];
            if (stateStream == null)
                return false;

            return this.SetState(stateStream);
        }



        /// <summary>
        /// Pauses and flushes first, then asks the document data to create the animation. The
        /// handle it returns is selected only when bSelect is true; nothing happens when creation
        /// fails.
        /// </summary>
        public void CreateDefaultAnimation(bool bAssebmlyScheme, bool bSelect)
        {
            this.Animation_Pause();
            this.DelayBeforeApplChangesTimer_Stop();

            if (m_DocumentAnimationData == null)
                return;

            long iAnimationIndex;
            if (!m_DocumentAnimationData.CreateDefaultAnimation(bAssebmlyScheme, m_ObjectManager, out iAnimationIndex))
                return;

            //Выбираем созданную анимацию
            if (bSelect)
            {
                this.SelectAnimation(iAnimationIndex);
            }
        }

        /// <summary>
        /// Rolls back the preview, clears trajectories and redraws before asking for input, so the
        /// user picks objects on the unchanged document. Returns false when input gathering or
        /// creation fails.
        /// </summary>
        public bool CreateDiversityScheme(bool bSelectAfterCreate)
        {
            //Запрашиваем у пользователя параметры
            this.Animation_Pause();
            this.DelayBeforeApplChangesTimer_Stop();
            UndoChanges(true);
            this.ClearTrajectoryGraphics();
            this.RedrawObjectsAndCamera();

            if (m_DocumentAnimationData == null)
                return false;

            List<McObjectId> allObjSelected;
            Point3d centerOfDiversityScheme;
            double radius, height, speed;
            TimeSpan duration;
            // Collects the selected objects, center, radius, height, speed and duration through
            // the external jig.
            if (!Initializator.CreateDiversityScheme(
                m_ExternalInputJig,
                out allObjSelected, out centerOfDiversityScheme, out radius, out height, out speed, out duration))
                return false;


            long animationHandle;
            if (!m_DocumentAnimationData.CreateDiversityScheme(
                out animationHandle, m_ObjectManager, allObjSelected,
                centerOfDiversityScheme, radius, height, speed, duration))
                return false;

            //Выбираем созданную анимацию
            if (bSelectAfterCreate)
            {
                this.SelectAnimation(animationHandle);
            }
            return true;
        }

        /// <summary>
        /// Returns true whenever document data exists, whatever the delete call did. With
        /// bCreateDefault, deleting the last animation replaces it with a new selected non-assembly
        /// default.
        /// </summary>
        public bool DeleteAnimation(long animationHandle, bool bCreateDefault)
        {
            Animation_Pause();
            DelayBeforeApplChangesTimer_Stop();

            if (m_DocumentAnimationData == null)
                return false;

            m_DocumentAnimationData.DeleteAnimation(animationHandle);

            if (bCreateDefault && (0 == m_DocumentAnimationData.AnimationDataCount))
            {
                this.CreateDefaultAnimation(false, true);
            }
            return true;
        }

        /// <summary>
        /// Only the dialog selection is cleared; the trajectory refresh then clears the graphics,
        /// because no animation is selected.
        /// </summary>
        public void ClearAnimationSelection()
        {
            if (m_DocumentAnimationData != null)
                m_DocumentAnimationData.ClearDlgAnimationSelection();
            UpdateTrajectoryGraphics();
        }

        /// <summary>
        /// Returns true at once when the handle is already selected, without rolling back the
        /// preview. An unknown handle returns false and leaves the selection unchanged.
        /// </summary>
        public bool SelectAnimation(long animationHandle)
        {
            Animation_Pause();
            DelayBeforeApplChangesTimer_Stop();

            if (animationHandle == DlgSelectedAnimationDataHandle)
                return true;

            if (m_DocumentAnimationData == null)
                return false;

            if (!m_DocumentAnimationData.ContainsAnimation(animationHandle))
                return false;

            // Rolls back values the previous animation applied to the document before switching,
            // so they do not leak into the new animation.
            UndoChanges(true);

            m_DocumentAnimationData.SelectDlgAnimation(animationHandle);

            this.Update_IsAssemblySchemeSelected();
            // Applies the new animation's stored position to the player without delay.
            this.Set_PlayerPosition(SelectedAnimation_PlayerPosition, true, false);

            UpdateTrajectoryGraphics();
            return true;
        }






        /// <summary>
        /// Proxy animations count as non-assembly. Returns true only when the flag actually
        /// changed.
        /// </summary>
        private bool Update_IsAssemblySchemeSelected()
        {
            bool bIsItAssemblyScheme = false;
            AnimationData animData = SelectedAnimationData;
            if ((animData != null) && (!animData.IsItProxy))
            {
                bIsItAssemblyScheme = animData.IsItAssemblyScheme;
            }

            if (bIsItAssemblyScheme != this.IsAssemblySchemeSelected)
            {
                this.IsAssemblySchemeSelected = bIsItAssemblyScheme;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Rolls back and discards the open undo point, restores the default camera, raises the
        /// static redraw flags and clears the block-aware colour and visibility sets. A new undo
        /// point is opened only when requested; with false, changes made afterwards are not
        /// captured.
        /// </summary>
        public void UndoChanges(bool bStartNewUndoPoint)
        {
            const bool bRedraw = true;

            //Отменяем изменения
            if (m_UndoPoint != null)
            {
                m_UndoPoint.Undo();
                m_UndoPoint.Dispose();
                m_UndoPoint = null;

                RestoreDefaultCameraPosition();

                // The OR assignment only ever sets these shared static flags to true; this method
                // never clears them.
                AnimationObjectsManager.s_bRedrawCamera |= bRedraw;
                AnimationObjectsManager.s_bRedrawObjects |= bRedraw;

                AnimationUtils.ColorByBlockAware_ClearSet();
                AnimationUtils.VisibilityByBlockAware_ClearSet();
            }

            //Открываем новый Undo-Point
            if (bStartNewUndoPoint)
            {
                m_UndoPoint = new McUndoPoint();
                m_UndoPoint.Start();
            }
        }

        /// <summary>
        /// Uses the camera position the object manager keeps as its default. It logs and returns
        /// false when that value is missing.
        /// </summary>
        private bool RestoreDefaultCameraPosition()
        {
            object cameraDefPosProp;
            if ((null == m_ObjectManager) || (!m_ObjectManager.Get_DefPropValue(AnimationUtils.CameraPositionPropID, out cameraDefPosProp)) || (null == cameraDefPosProp))
            {
                Logger.LogError("Can't restore default camera position. Default camera position value is null.");
                return false;
            }

            return AnimationUtils.SetPropertyValue(m_SheetID, AnimationUtils.CameraPositionPropID, cameraDefPosProp, true);
        }

        public void RestoreDefaultState()
        {
            if (m_ObjectManager == null)
                return;
            m_ObjectManager.RestoreDefaultState();
        }

        private void UpdateUnsupportedObjects()
        {
            if (m_ObjectManager != null)
                m_ObjectManager.UpdateUnsupportedObjects(SelectedAnimationData);
        }

        #region File operations (Write and Read)

        /// <summary>
        /// Writes the snapshot at the current index, not the live state, so after an Undo the
        /// undone state is what gets saved. With no snapshots it fails with
        /// Error_CurrentStateIsNull.
        /// </summary>
        public hresult writeToDocument(out string strDisplayError)
        {
            strDisplayError = String.Empty;

            McDocument sheet = Sheet;
            if (null == sheet)
            {
                strDisplayError = PeldeNor.Resources.Strings.Error_SheetIsNull;
                return hresult.E_FAIL;
            }

            McDocument topDoc = sheet.TopDoc;
            if (null == topDoc)
            {
                strDisplayError = PeldeNor.Resources.Strings.Error_TopDocIsNull;
                return hresult.E_FAIL;
            }

            McStream stateStream = CurrentState;
            if (null == stateStream)
            {
                strDisplayError = PeldeNor.Resources.Strings.Error_CurrentStateIsNull;
                return hresult.E_FAIL;
            }

            //Записываем текущее состояние в основной каталог
            byte[] rawData;
            stateStream.GetRawData(out rawData);
            // The bytes are stored on the top document under
            // AnimationUtils.DocumentAnimationBinaryDataName, the same entry
            // readFromDocumentStream reads.
            if (!topDoc.WriteBynaryData(AnimationUtils.DocumentAnimationBinaryDataName, rawData))
            {
                strDisplayError = PeldeNor.Resources.Strings.Error_WriteAnimationDataToDocument;
                return hresult.E_FAIL;
            }

            return hresult.S_OK;
        }

        /// <summary>
        /// Loads the sheet's animation and resets the dialog. It clears the history, rolls back the
        /// preview, reads the stored data, then reopens an undo point, reloads objects, optionally
        /// creates a default animation and takes a base snapshot. The result of the read is
        /// returned even when later steps do something else.
        /// </summary>
        public hresult readFromDocument(McObjectId sheetID, bool bCreateDefaultAnimation, bool bAddStateToUndoRedoColl, out string strDisplayError)
        {
            bool bSheetIDchanged = false;
            if (sheetID != m_SheetID)
            {
                m_SheetID = sheetID;
                bSheetIDchanged = true;
            }


            strDisplayError = String.Empty;

            m_StatesList.Clear(); //Удаляем сохранённые состояния
            m_CurrentStateIndex = -1; //Сбрасываем указатель на текущее состояние
            // Rolls back without opening a new point, so the read itself runs with no undo point
            // open.
            UndoChanges(false); //Сбрасываем изменения в округе ассоциативного вида

            hresult hresRead = readFromDocumentStream(bAddStateToUndoRedoColl, out strDisplayError);

            //Анимация привязана к тому же DrawSceneAPI?
            if ((hresult.S_OK == hresRead) && bSheetIDchanged && 
                (null != m_DocumentAnimationData) && (AnimationUtils.NonInitializedHandle != m_DocumentAnimationData.DrawSceneAPI_AnimationHandle))
            {
                // Only when the read succeeded, the sheet changed and the data is bound to an
                // initialized draw-scene handle: the scene is restored and the object manager is
                // seeded with that scene's default matrices and property values.
                m_DocumentAnimationData.AnimationAPI_RestoreScene(false);

                Dictionary<long, Matrix3d> objectsMatrix;
                Dictionary<ObjectPropertyID, object> animPropValues;
                if (m_DocumentAnimationData.AnimationAPI_GetSceneDefPropValues(out objectsMatrix, out animPropValues))
                {
                    m_ObjectManager.InitDefaultValues(objectsMatrix, animPropValues);
                }
            }

            // The undo point is opened after loading, so only changes made from here on are rolled
            // back later.
            UndoChanges(true);
            // Objects are read again only when the manager still belongs to another sheet.
            if (m_ObjectManager.SheetID != m_SheetID)
            {
                m_ObjectManager.ReadObjectsFromDocument(Sheet, true);
            }

            this.UpdateUnsupportedObjects();

            if (bCreateDefaultAnimation && (this.AnimationsDataCount == 0))
            {
                this.CreateDefaultAnimation(false, true);
            }

            // The base snapshot is taken here when the read did not add one, for example when the
            // document had no stored data and a default animation was just created.
            if (bAddStateToUndoRedoColl && (m_StatesList.Count == 0))
                this.AddStateToUndoRedoColl();

            Update_IsAssemblySchemeSelected();
            Set_PlayerPosition(SelectedAnimation_PlayerPosition, true, false);

            UpdateTrajectoryGraphics();
            return hresRead;
        }

        /// <summary>
        /// Reads the stored animation and, when requested, keeps the stream it read as the base
        /// snapshot at index 0. It clears the history itself, so it does not depend on the caller
        /// having done so.
        /// </summary>
        private hresult readFromDocumentStream(bool bAddStateToUndoRedoColl, out string strDisplayError)
        {
            strDisplayError = String.Empty;


            m_StatesList.Clear(); //Удаляем сохранённые состояния
            m_CurrentStateIndex = -1; //Сбрасываем указатель на текущее состояние


            //Поиск анимации
            McDocument sheet = Sheet;
            if (null == sheet)
            {
                strDisplayError = PeldeNor.Resources.Strings.Error_SheetIsNull;
                return hresult.E_FAIL;
            }

            McDocument topDoc = sheet.TopDoc;
            if (null == topDoc)
            {
                strDisplayError = PeldeNor.Resources.Strings.Error_TopDocIsNull;
                return hresult.E_FAIL;
            }

            // A null stream means the document holds no animation yet. That is reported as s_False
            // with no message, so callers can tell it apart from an error.
            McStream animationData = McStream.FromRawData(topDoc.ReadBynaryData(AnimationUtils.DocumentAnimationBinaryDataName));
            if (null == animationData)
            {
                //Сообщений об ошибке нет => отработка завершена
                return hresult.s_False;
            }

            //Считываем анимацию из документа,//инициализируем значения для камеры и объектов (если не установлено) и добавляем данные в коллекцию
            hresult hresRead = this.read(animationData);
            // A failed read sets Error_AnimationDataRead and returns the read's own failure code.
            if (HResultExtensions.IsFailure(hresRead))
            {
                strDisplayError = Strings.Error_AnimationDataRead;
                return hresRead;
            }

            if (bAddStateToUndoRedoColl)
            {
                m_StatesList.Add(animationData);
                m_CurrentStateIndex = m_StatesList.Count - 1;
            }

            return hresult.S_OK;
        }

        #endregion  //File operations (Write and Read)




        /// <summary>
        /// Clamps the requested time to the range from zero to the selected animation's Duration;
        /// for example, with a duration of 10 s a request for 12 s becomes 10 s and -1 s becomes 0.
        /// Without a selection the upper bound is zero, so every request becomes zero.
        /// </summary>
        private void Set_PlayerPosition(TimeSpan playerPosition, bool bSetInPlayer, bool bEnableDelayChanges)
        {
            TimeSpan time = playerPosition;

            if (time < TimeSpan.Zero)
                time = TimeSpan.Zero;

            TimeSpan maxTime = TimeSpan.Zero;
            if (SelectedAnimationData != null)
                maxTime = SelectedAnimationData.Duration;

            if (time > maxTime)
                time = maxTime;

            bool bSetInPlayer_ = bSetInPlayer;
            // With the player stopped and the delay enabled, the player is not updated now: the
            // timer is (re)started and the code falls through to store the position only.
            if (bSetInPlayer_ && !IsAnimationPlayStarted && bEnableDelayChanges)
            {
                //Задерживаем установку с таймером в 3с.
                bSetInPlayer_ = false;

                // Stopping before starting resets the countdown, so repeated scrubbing applies
                // only once, 3 seconds after the last change.
                m_DelayBeforeApplChangesTimer.Stop();
                m_DelayBeforeApplChangesTimer.Start();

                On_DelayApplyingChanges_Changed?.Invoke(this, null);
            }

            // While playing, playback restarts from the new time in the same direction; while
            // stopped, the player jumps to the time.
            if (bSetInPlayer_ && (null != m_AnimationPlayer))
            {
                if (IsAnimationPlayStarted)
                {
                    m_AnimationPlayer.Stop();
                    m_AnimationPlayer.Start(time, m_AnimationPlayer.Reverse);
                }
                else
                {
                    m_AnimationPlayer.GoToTime(time);
                }

                // Returns without storing the position, relying on the player to report the frame
                // back through FrameExecuted, which stores it.
                return; //Поставит через Play
            }

            {
                bool bPlayerPositionChanged = false;
                if (SelectedAnimationData != null)
                {
                    if (SelectedAnimationData.PlayerPosition != time)
                    {
                        SelectedAnimationData.PlayerPosition = time;
                        bPlayerPositionChanged = true;
                    }
                }
                else
                {
                    // Without a selected animation the change event is still raised, so listeners
                    // refresh anyway.
                    bPlayerPositionChanged = true;
                }

                if (bPlayerPositionChanged && (this.On_SelectedAnimation_PlayerPosition_Changed != null))
                    this.On_SelectedAnimation_PlayerPosition_Changed(this, null);
            }
        }




        #region  Animation controller

        private Player m_AnimationPlayer;

        /// <summary>
        /// Stores the frame time with bSetInPlayer false, which avoids pushing it back into the
        /// player, then redraws.
        /// </summary>
        private void On_Player_FrameExecuted(object sender, FrameInfo e)
        {
            Set_PlayerPosition(e.FrameStartTime, false, false); //Перерисовать окно ассоциативного вида в любом случае
            this.RedrawObjectsAndCamera();
        }

        /// <summary>
        /// Pushes the stored position into the player at once, with no delay.
        /// </summary>
        public void ApplyChangesToObjects()
        {
            Set_PlayerPosition(SelectedAnimation_PlayerPosition, true, false);
        }

        public void RedrawObjectsAndCamera()
        {
            AnimationObjectsManager.RedrawObjectsAndCamera(Sheet);
        }

        /// <summary>
        /// Shows trajectories only for a non-proxy assembly scheme with DisplayObjectsTrajectory
        /// on; in every other case, including no selection, it clears them.
        /// </summary>
        public void UpdateTrajectoryGraphics()
        {
            if (m_GraphicsManager == null)
                return;

            AnimationData animationData = SelectedAnimationData;
            if (animationData != null)
            {
                if ((!animationData.IsItProxy) && animationData.IsItAssemblyScheme && animationData.DisplayObjectsTrajectory)
                {
                    var tfmTrajectoryPointsColl = animationData.GetObjectsTrajectory();
                    m_GraphicsManager.Display(tfmTrajectoryPointsColl);
                    return;
                }
            }
            m_GraphicsManager.Clear();
        }

        public void ClearTrajectoryGraphics()
        {
            if (m_GraphicsManager == null)
                return;

            m_GraphicsManager.Clear();
        }
        #endregion






        #region  PLay, Pause, Stop



        /// <summary>
        /// Wraps around at the ends: playing forward from a position at or past Duration starts at
        /// zero, and playing in reverse from zero or below starts at Duration. For example, with a
        /// 5 s duration and the position at 5 s, forward play starts at 0.
        /// </summary>
        public bool Animation_Play(bool bReverse)
        {
            DelayBeforeApplChangesTimer_Stop();

            if (SelectedAnimationData == null)
                return false;

            if (m_AnimationPlayer == null)
                return false;

            TimeSpan playerPosition = this.SelectedAnimation_PlayerPosition;
            if (bReverse)
            {
                if (this.SelectedAnimation_PlayerPosition <= TimeSpan.Zero)
                    playerPosition = SelectedAnimationData.Duration;
            }
            else
            {
                if (this.SelectedAnimation_PlayerPosition >= SelectedAnimationData.Duration)
                    playerPosition = TimeSpan.Zero;
            }

            m_AnimationPlayer.Start(playerPosition, bReverse);

            return true;
        }

        /// <summary>
        /// Keeps the current position. Returns true only when the player was actually playing and
        /// was stopped.
        /// </summary>
        public bool Animation_Pause()
        {
            DelayBeforeApplChangesTimer_Stop();

            if (SelectedAnimationData == null)
            {
                return false;
            }

            if (m_AnimationPlayer == null)
            {
                return false;
            }

            if (!m_AnimationPlayer.IsStart)
            {
                return false;
            }
            else
            {
                m_AnimationPlayer.Stop();
                return true;
            }
        }

        /// <summary>
        /// Also rewinds: the position becomes zero and is pushed into the player at once.
        /// </summary>
        public bool Animation_Stop()
        {
            DelayBeforeApplChangesTimer_Stop();

            if (SelectedAnimationData == null)
            {
                return false;
            }

            if (m_AnimationPlayer == null)
            {
                return false;
            }

            if (m_AnimationPlayer.IsStart)
            {
                m_AnimationPlayer.Stop();
            }

            this.Set_PlayerPosition(TimeSpan.Zero, true, false);
            return true;
        }



        #region  Video recording

        /// <summary>
        /// Always records the whole animation: the position is moved to zero, or to Duration for
        /// reverse recording, whatever the current position is. Errors from the player are returned
        /// through strDisplayError.
        /// </summary>
        public bool Animation_Record(bool bReverse, out string strDisplayError)
        {
            strDisplayError = String.Empty;
            DelayBeforeApplChangesTimer_Stop();

            if (SelectedAnimationData == null)
            {
                strDisplayError = Strings.Error_NoAnimationDataSelected;
                Logger.LogError("Selected animation data is null.");
                return false;
            }

            if (m_AnimationPlayer == null)
            {
                strDisplayError = Strings.VideoRecordingError;
                Logger.LogError("Animation player is null.");
                return false;
            }

            //Останавливаем текущее воспроизведение
            if (m_AnimationPlayer.IsStart)
                m_AnimationPlayer.Stop();

            //Устанавливаем позицию на старт или конец
            TimeSpan playerPosition = TimeSpan.Zero;
            if (bReverse)
            {
                playerPosition = SelectedAnimationData.Duration;
            }
            this.Set_PlayerPosition(playerPosition, true, false);

            // Positioning has already been pushed to the player with the delay disabled, so
            // recording starts from the chosen end.
            return m_AnimationPlayer.Record(playerPosition, bReverse, out strDisplayError);
        }

        #endregion


        /// <summary>
        /// Re-raises the player event with this manager as the sender.
        /// </summary>
        private void On_Player_StartStop(object sender, EventArgs e)
        {
            this.On_SelectedAnimation_PlayerStartStop?.Invoke(this, null);
        }

        /// <summary>
        /// Passes the player's completion result on unchanged.
        /// </summary>
        private void On_Player_Complete(object sender, RecordVideoCompleteResult recordVideoCompleteResult)
        {
            this.On_SelectedAnimation_PlayingComplete?.Invoke(this, recordVideoCompleteResult);
        }
        #endregion





        #region  Camera position

        /// <summary>
        /// Looks up the camera wrapper under AnimationUtils.CameraHandle and returns its
        /// camera-position property for the selected animation, or null when any step is missing.
        /// </summary>
        private AnimationObjectProperty GetCameraPositionProperty()
        {
            if (SelectedAnimationData == null)
                return null;

            AnimationObjectWrap cameraObjectData = GetObjectWrap(AnimationUtils.CameraHandle);
            if (cameraObjectData == null)
                return null;

            Dictionary<ObjectPropertyID, AnimationObjectProperty> objectsProperties = cameraObjectData.GetProperties(SelectedAnimationData);
            if (objectsProperties == null)
                return null;

            if (objectsProperties.ContainsKey(AnimationUtils.CameraPositionPropID))
                return objectsProperties[AnimationUtils.CameraPositionPropID];

            return null;
        }

        /// <summary>
        /// Returns true when nothing is selected, because there is nothing to compare. Any missing
        /// property or value counts as a mismatch. Otherwise it compares the view's camera with the
        /// animation's value using Equals.
        /// </summary>
        public bool Calc_IsCurrCameraPosMatchesAnimData()
        {
            AnimationData animationData = SelectedAnimationData;
            if (animationData == null)
            {
                return true;
            }

            AnimationObjectProperty cameraPositionProperty = GetCameraPositionProperty();
            if (cameraPositionProperty == null)
            {
                return false;
            }

            //Значение положения камеры на ассоциативном виде
            object cameraPosition = cameraPositionProperty.GetValue_FromOwnerObject();
            if (cameraPosition == null)
            {
                return false;
            }

            //Значение положения камеры в аниамции
            object cameraPositionDefault;
            if (!cameraPositionProperty.GetValue_FromAnimationData(animationData, out cameraPositionDefault))
            {
                return false;
            }
            if (cameraPositionDefault == null)
            {
                return false;
            }

            //Проверяем
            if (!cameraPosition.Equals(cameraPositionDefault))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Copies the animation's camera position onto the view. Returns whether the view's value
        /// changed; a requested redraw runs either way once the value was set.
        /// </summary>
        public bool TakeCameraPosFromAnimation(bool bCallRedraw)
        {
            //Значение положения камеры в анимации
            AnimationData animationData = SelectedAnimationData;
            if (animationData == null)
                return false;

            AnimationObjectProperty cameraPositionProperty = GetCameraPositionProperty();
            if (cameraPositionProperty == null)
                return false;

            object cameraPosition;
            if (!cameraPositionProperty.GetValue_FromAnimationData(animationData, out cameraPosition))
                return false;

            if (cameraPosition == null)
                return false;

            //Устанавливаем полученное значение
            bool bPropChanged = cameraPositionProperty.SetValue_ToOwnerObject(cameraPosition);

            if (bCallRedraw)
            {
                this.RedrawObjectsAndCamera();
            }

            return bPropChanged;
        }

        /// <summary>
        /// Writes the view's current camera position into the selected animation as a key-frame
        /// value; returns false when any value is missing or the write fails.
        /// </summary>
        public bool SetCurrentCameraPosToAnimation()
        {
            //Значение положения камеры в анимации
            AnimationData animationData = SelectedAnimationData;
            if (animationData == null)
                return false;

            AnimationObjectProperty cameraPositionProperty = GetCameraPositionProperty();
            if (cameraPositionProperty == null)
                return false;

            //Значение положения камеры на ассоциативном виде
            object cameraPosition = cameraPositionProperty.GetValue_FromOwnerObject();
            if (cameraPosition == null)
            {
                return false;
            }

            if (!cameraPositionProperty.SetKeyFrameValue(animationData, cameraPosition, true))
                return false;

            return true;
        }
        #endregion
        








        #region  Initalizing animation
        /// <summary>
        /// Only records the command and ends the jig; RunTranslationCommand performs the move
        /// afterwards. Returns false without a jig.
        /// </summary>
        public bool Async_SelectTranslation()
        {
            if (m_ExternalInputJig == null)
                return false;

            m_InputCommand = eInputCommand.eCommand_Translation;
            m_ExternalInputJig.Terminate();

            return true;
        }

        /// <summary>
        /// Requires a selected assembly-scheme animation whose selected property belongs to an
        /// object and is supported. The finally block takes a snapshot when requested even after an
        /// early return false, so failed attempts are recorded too.
        /// </summary>
        public bool RunTranslationCommand(bool bAddStateToUndoRedoColl)
        {
            try
            {
                m_InputCommand = eInputCommand.eNone;
                if (m_ObjectManager == null)
                    return false;

                AnimationData animationData = SelectedAnimationData;
                if (animationData == null)
                    return false;

                if (!animationData.IsItAssemblyScheme)
                    return false;
                ObjectPropertyID objPropID = animationData.InclInAnim_SelectedProperty;
                if (objPropID == null || objPropID.OwnerObjID.IsNull)
                    return false;

                if (!m_ObjectManager.IsPropertySupported(objPropID))
                    return false;

                DelayBeforeApplChangesTimer_Stop();

                List<McObjectId> objSelectionData = new List<McObjectId>();
                objSelectionData.Add(objPropID.OwnerObjID);

                List<McObjectId> newSelection = null;
                Vector3d moveVector = default(Vector3d);
                // Starts from the owner of the selected property and gets back the user's final
                // selection.
                if (!Service.SelectTranslationData(ref objSelectionData, ref newSelection, ref moveVector))
                    return false;



                if (newSelection == null)
                    return false;
                //Изменяем положение для элементов сборки
                foreach (McObjectId objID in newSelection)
                {
                    //Если данная конструкция входит в набор анимационных свойств
                    McEntity selectedEnt = objID.GetObjectOfType<McEntity>();
                    // Skips objects that are not entities with a DbEntity, or that have no wrapper
                    // in the object manager.
                    if (selectedEnt != null && selectedEnt.DbEntity != null)
                    {
                        AnimationObjectWrap animObjWrap = GetObjectWrap(objID);
                        if (animObjWrap != null)
                        {
                            ObjectPropertyID propID = ObjectPropertyID.CreateInstance(objID.Handle, PropertyID.ePropertyOwnerType.McEntity, AnimationUtils.PropSysName_AssemblyScheme_Translation);
                            if (propID != null)
                            {
                                AnimationObjectProperty animObjProp = animObjWrap.GetProperty(animationData, propID);
                                if (animObjProp != null)
                                {
                                    //Если свойство не является анимируемым, то предварительно задаём полное совпадение с объектом
                                    if (!animObjProp.Get_IsIncludedInAnimation(animationData))
                                    {
                                        // A property that is not animated yet is first added with
                                        // both track values equal to the object's unchanged
                                        // absolute matrix, so its track starts from the original
                                        // placement.
                                        Matrix3d old_TfmMatrix;
                                        m_ObjectManager.Get_AbsTfmMatrix_WithoutChanges(animObjWrap.ObjectHandle, out old_TfmMatrix);

                                        PropertyTrackValue_Matrix3d trackValue = new PropertyTrackValue_Matrix3d(old_TfmMatrix);
                                        animObjProp.AddPropertyToAnimation(animationData, trackValue, trackValue);
                                    }

                                    //Задаём ключевой кадр с вершины изменений
                                    Matrix3d new_TfmMatrix = AnimationUtils.GetAbsTransform(selectedEnt);
                                    // The key-frame value is the entity's absolute transform after
                                    // the user's move.
                                    animObjProp.SetKeyFrameValue(animationData, new_TfmMatrix, false);
                                }
                            }
                        }
                    }
                }
                return true;
            }
            finally
            {
                if (bAddStateToUndoRedoColl)
                    AddStateToUndoRedoColl();
            }
        }

        public bool Async_SelectRotation()
        {
            if (m_ExternalInputJig == null)
                return false;

            m_InputCommand = eInputCommand.eCommand_Rotate;
            m_ExternalInputJig.Terminate();

            return true;
        }

        /// <summary>
        /// Follows the same checks and snapshot rule as RunTranslationCommand, but records a
        /// rotation: the user picks an axis and an angle, and each entity gets a RotationValue.
        /// </summary>
        public bool RunRotationCommand(bool bAddStateToUndoRedoColl)
        {
            try
            {
                m_InputCommand = eInputCommand.eNone;
                if (m_ObjectManager == null)
                    return false;

                AnimationData animationData = SelectedAnimationData;
                if (animationData == null)
                    return false;


                if (!animationData.IsItAssemblyScheme)
                    return false;
                ObjectPropertyID objPropID = animationData.InclInAnim_SelectedProperty;
                if (objPropID == null || objPropID.OwnerObjID.IsNull)
                    return false;

                if (!m_ObjectManager.IsPropertySupported(objPropID))
                    return false;

                DelayBeforeApplChangesTimer_Stop();

                List<McObjectId> objSelectionData = new List<McObjectId>();
                objSelectionData.Add(objPropID.OwnerObjID);

                List<McObjectId> newSelection = null;
                Line3d axisOfRotation = default(Line3d);
                double angleOfRotation = 0;
                if (!Service.SelectRotationData(ref objSelectionData, ref newSelection, ref axisOfRotation, ref angleOfRotation))
                    return false;



                if (newSelection == null)
                    return false;
                //Изменяем положение для элементов сборки
                foreach (McObjectId objID in newSelection)
                {
                    //Если данная конструкция входит в набор анимационных свойств
                    McEntity selectedEnt = objID.GetObjectOfType<McEntity>();
                    if (selectedEnt != null && selectedEnt.DbEntity != null)
                    {
                        AnimationObjectWrap animObjWrap = GetObjectWrap(objID);
                        if (animObjWrap != null)
                        {
                            // Unlike translation, the property ID here is built from the wrapper's
                            // ObjectHandle.
                            ObjectPropertyID propID = ObjectPropertyID.CreateInstance(animObjWrap.ObjectHandle, PropertyID.ePropertyOwnerType.McEntity, AnimationUtils.PropSysName_AssemblyScheme_Rotation);
                            if (propID != null)
                            {
                                AnimationObjectProperty animObjProp = animObjWrap.GetProperty(animationData, propID);
                                if (animObjProp != null)
                                {
                                    //Если свойство не является анимируемым, то предварительно задаём полное совпадение с объектом
                                    Matrix3d old_TfmMatrix;
                                    // Read whether or not the property is already animated,
                                    // because the RotationValue below also needs it.
                                    m_ObjectManager.Get_AbsTfmMatrix_WithoutChanges(animObjWrap.ObjectHandle, out old_TfmMatrix);

                                    if (!animObjProp.Get_IsIncludedInAnimation(animationData))
                                    {
                                        PropertyTrackValue_Rotation trackValue = new PropertyTrackValue_Rotation(new RotationValue(old_TfmMatrix));
                                        animObjProp.AddPropertyToAnimation(animationData, trackValue, trackValue);
                                    }

                                    //Задаём ключевой кадр с вершины изменений
                                    Matrix3d new_TfmMatrix = AnimationUtils.GetAbsTransform(selectedEnt);


                                    // The inverse of the entity's new absolute transform is
                                    // applied to the picked axis to express it in that entity's
                                    // own frame.
                                    Matrix3d fromNewTfmMatrixToOldTfmMatrix = new_TfmMatrix.Inverse();
                                    Line3d axisOfRotation_local = axisOfRotation;
                                    axisOfRotation_local.TransformBy(fromNewTfmMatrixToOldTfmMatrix);

                                    // The value combines the transformed axis, the angle and the
                                    // unchanged matrix.
                                    RotationValue rotationValue = new RotationValue(axisOfRotation_local, angleOfRotation, old_TfmMatrix);
                                    animObjProp.SetKeyFrameValue(animationData, rotationValue, false);
                                }
                            }
                        }
                    }
                }
                return true;
            }
            finally
            {
                if (bAddStateToUndoRedoColl)
                    AddStateToUndoRedoColl();
            }
        }

        /// <summary>
        /// Records the diversity-scheme command and ends the jig; returns false without a jig.
        /// </summary>
        public bool Async_CreateDiversityScheme()
        {
            if (m_ExternalInputJig == null)
                return false;

            m_InputCommand = eInputCommand.eCommand_CreateDiversityScheme;
            m_ExternalInputJig.Terminate();

            return true;
        }

        /// <summary>
        /// Unlike translation and rotation, a snapshot is added only when the scheme was created.
        /// Exceptions are logged and give false.
        /// </summary>
        public bool RunCreateDiversitySchemeCommand(InputJig externalInputJig, bool bAddStateToUndoRedoColl)
        {
            try
            {
                m_InputCommand = eInputCommand.eNone;
                if (this.CreateDiversityScheme(true))
                {
                    if (bAddStateToUndoRedoColl)
                        this.AddStateToUndoRedoColl();
                    return true;
                }
            }
            catch (Exception er)
            {
                Logger.LogError(er);
            }
            return false;
        }
        #endregion



        #region  AnimationData. Фразы. Ключевые кадры и тд
        /// <summary>
        /// Adds a key frame at the current position on a supported property of the selected
        /// animation. It refuses a position of zero or below, a running player, and a position that
        /// already has a key frame.
        /// </summary>
        public bool AddKeyFrame(long ownerHandle, ObjectPropertyID objPropID, bool bSelectKeyFrame)
        {
            Animation_Pause();
            DelayBeforeApplChangesTimer_Stop();

            if (objPropID == null)
                return false;
            if (SelectedAnimationData == null)
                return false;

            if (m_ObjectManager == null)
                return false;

            if (!m_ObjectManager.IsPropertySupported(objPropID))
                return false;


            if (this.SelectedAnimation_PlayerPosition <= TimeSpan.Zero)
                return false;
            if (m_AnimationPlayer != null)
            {
                if (m_AnimationPlayer.IsStart)
                    return false;
            }

            //Если есть ключевой кадр в данной позиции, то выскакивает сообщение об ошибке
            IPropertyTrackInfo trackInfo = SelectedAnimationData.GetPropTrackInfo(objPropID);
            if (trackInfo == null)
                return false;

            PropertyTrackValue trackKeyFrameValue;
            // Any key frame found at this time, whether reported by the return value or by a
            // non-null value, rejects the request.
            if (trackInfo.GetKeyFrameValue(this.SelectedAnimation_PlayerPosition, out trackKeyFrameValue))
                return false;
            if (trackKeyFrameValue != null)
                return false;

            //Добавляем ключевой кадр и устанавливаем ключевое значение фразы
            if (!trackInfo.CalculatePropertyValue(this.SelectedAnimation_PlayerPosition, out trackKeyFrameValue))
                return false;

            // The new frame takes the value the track already interpolates at this time, so the
            // animation looks the same after adding it.
            if (!SelectedAnimationData.AddKeyFrame(trackInfo.ObjectPropertyID, this.SelectedAnimation_PlayerPosition, trackKeyFrameValue))
                return false;


            // Selection uses the index the track reports for this time; if that index cannot be
            // found, false is returned although the key frame has already been added.
            if (bSelectKeyFrame)
            {
                int keyFrameIndex;
                if (!trackInfo.GetKeyFrameIndex(this.SelectedAnimation_PlayerPosition, out keyFrameIndex))
                    return false;

                if (!SelectedAnimationData.Is_KeyFrame_Selected(ownerHandle, objPropID, keyFrameIndex))
                {
                    SelectedAnimationData.Set_Is_KeyFrame_Selected(ownerHandle, objPropID, keyFrameIndex, true);
                }
            }

            return true;
        }

        /// <summary>
        /// Returns false without a selection, a property ID, an object manager or property support;
        /// otherwise it returns the animation data's own result.
        /// </summary>
        public bool DeleteKeyFrame(ObjectPropertyID objPropID, int iKeyFrameIndex)
        {
            Animation_Pause();
            DelayBeforeApplChangesTimer_Stop();

            if (SelectedAnimationData == null)
                return false;
            if (objPropID == null)
                return false;

            if (m_ObjectManager == null)
                return false;

            if (!m_ObjectManager.IsPropertySupported(objPropID))
                return false;

            return SelectedAnimationData.DeleteKeyFrame(objPropID, iKeyFrameIndex);
        }


        #endregion






        #region Awakes manipulation

        /// <summary>
        /// Serializes all document animation data into the stream; fails when there is none.
        /// </summary>
        private hresult write(McStream stream)
        {
            if (m_DocumentAnimationData == null)
            {
                McContext.DebugOutputMessage("AnimationDialogManager.write() error! DocumentAnimationDta is null");
                return hresult.E_FAIL;
            }

            return m_DocumentAnimationData.write(stream);
        }

        /// <summary>
        /// Passes m_SheetID along, so the sheet ID must already be set.
        /// </summary>
        private hresult read(McStream stream)
        {
            if (m_DocumentAnimationData == null)
            {
                McContext.DebugOutputMessage("AnimationDialogManager.read() error! DocumentAnimationDta is null");
                return hresult.E_FAIL;
            }

            return m_DocumentAnimationData.read(m_SheetID, stream);
        }
        #endregion



        #region Dispose logic

        /// <summary>
        /// Makes repeated Dispose calls do nothing.
        /// </summary>
        private bool m_bDisposed = false;
        
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The player is disposed only on an explicit Dispose, but the open undo point is rolled
        /// back on both paths, so preview changes do not remain in the document.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!m_bDisposed)
            {
                if (disposing)
                {
                    if (m_AnimationPlayer != null)
                    {
                        m_AnimationPlayer.Dispose();
                        m_AnimationPlayer = null;
                    }
                }

                if (m_UndoPoint != null)
                {
                    m_UndoPoint.Undo();
                    m_UndoPoint.Dispose();
                    m_UndoPoint = null;
                }

                m_bDisposed = true;
            }
        }

        #endregion
    }
}

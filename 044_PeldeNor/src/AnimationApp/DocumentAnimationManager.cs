/*
 * Keeps the animations stored with one sheet and drives their playback there. Animations sit in a
 * sorted dictionary keyed by handle, alongside a selected handle, wrappers for the camera and the
 * sheet's 3D solids and block references, and a Player. Each edit is recorded by serializing the
 * whole manager into an McStream, and Undo and Redo walk that list of snapshots; readFromDocument
 * seeds it from binary data on the top document. Values applied to the model during preview sit
 * under an open McUndoPoint, which UndoChanges rolls back before a selection switch or state
 * restore. Outside position changes are debounced by a three-second timer.
 * readFromDocument(sheetID, ...) must run first, because it sets the sheet and builds the wrappers
 * and the caches that later calls read.
 */
namespace PeldeNor.AnimationApp;

using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Geometry;
using Pelvira.Mc3D;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using PeldeNor.AnimationCore;
using Strings = Resources.Strings;

/// <summary>
/// Serves as the data source, default-value source and player-settings source for the objects it
/// creates: the Player is constructed with it, and ReadObjectsFromDocument passes it twice to
/// AnimationObjectWrap.CreateInstance.
/// </summary>
public class DocumentAnimationManager : IAnimationDataSource, IDefaultPropetiesValuesSource, IPlayerSettingsSource, IDisposable
{
    #region --- NESTED TYPES

    /// <summary>
    /// Records which command Async_SelectTranslation or Async_SelectRotation asked for before it
    /// terminated the external jig; RunTranslationCommand and RunRotationCommand set it back to
    /// eNone as their first step.
    /// </summary>
    public enum eInputCommand
    {
        eNone = 0,
        eCommand_Translation,
        eCommand_Rotate
    }

    #endregion
    #region --- FIELDS
    // result of reading data with an unsupported version
    const hresult VersionNotSupportedResult = unchecked((hresult)(-2147173872));

    // input command
    eInputCommand m_InputCommand = eInputCommand.eNone;
    /// <summary>
    /// Jig that the Async_Select methods terminate; both of them return false and leave
    /// InputCommand unchanged while this is null.
    /// </summary>
    InputJig? m_ExternalInputJig = null;

    // player settings source
    IPlayerSettingsSource? m_PlayerSettingsSource = null;

    // sheet
    McObjectId m_SheetID = McObjectId.Null;

    // player
    Player? m_AnimationPlayer = null;


    #region --- UNDO\REDO

    /// <summary>
    /// Debounce timer for positions set through the SelectedAnimation_PlayerPosition setter. While
    /// it runs, DelayApplyingChanges is true and the new position is stored only in the animation
    /// data; its Tick then pushes that position to the player.
    /// </summary>
    System.Windows.Threading.DispatcherTimer m_DelayBeforeApplChangesTimer = new System.Windows.Threading.DispatcherTimer();
    /// <summary>
    /// Undo/redo snapshots, each a complete serialization produced by write(). When a new state is
    /// added, entries after m_CurrentStateIndex are dropped first, so a new edit after some undo
    /// steps discards the redo branch.
    /// </summary>
    List<McStream> m_StatesList = new List<McStream>();
    /// <summary>
    /// Index of the state the manager currently reflects, or -1 when the list is empty. Index 0 is
    /// the baseline: CanUndo requires a value above 0, so the first snapshot can never be undone.
    /// </summary>
    int m_CurrentStateIndex = -1;
    /// <summary>
    /// Open while animation values are being applied to the sheet. Rolling it back in UndoChanges
    /// or Dispose reverts those model edits, so preview changes are not left in the document.
    /// </summary>
    McUndoPoint m_UndoPoint;

    #endregion

    // animations data
    long m_AnimationDataUniqueHandle = AnimationUtils.NonInitializedHandle;
    /// <summary>
    /// Handle of the selected entry, or NonInitializedHandle. It may name a proxy entry, in which
    /// case SelectedAnimationData is still null.
    /// </summary>
    long m_SelectedAnimationDataHandle = AnimationUtils.NonInitializedHandle;
    /// <summary>
    /// Sorted by handle, so both write() and the fallback scan in CheckAnimationSelection visit the
    /// entries in ascending handle order.
    /// </summary>
    SortedDictionary<long, IDocumentAnimationData> m_AnimationsDataDict = new SortedDictionary<long, IDocumentAnimationData>();

    // objects
    Dictionary<long, AnimationObjectWrap> m_ObjectsDict = new Dictionary<long, AnimationObjectWrap>();

    // abs matrix
    Dictionary<long, Matrix3d>? m_ObjectHandleToAbsTfmMatrix_Dict = null;

    // properties default values
    Dictionary<PropertyID, object>? m_PropertiesDefaultValuesDict = null;

    // assembly scheme
    bool m_bIsAssemblySchemeSelected = false;
    
    // events
    public static bool s_bRedrawObjectsAndCamera = false;

    #endregion
    #region --- CONSTRUCTORS

    /// <summary>
    /// Wires the player events once, before any sheet is attached. The timer interval set here is
    /// the delay that the SelectedAnimation_PlayerPosition setter relies on. No document is read
    /// here; readFromDocument must follow.
    /// </summary>
    public DocumentAnimationManager(IPlayerSettingsSource playerSettingsSource)
    {
        this.m_PlayerSettingsSource = playerSettingsSource;

        this.m_AnimationPlayer = new Player(this);
        this.m_AnimationPlayer.FrameExecuted += On_Player_FrameExecuted;
        this.m_AnimationPlayer.StartStop += On_Player_StartStop;
        this.m_AnimationPlayer.Complete += On_Player_Complete;

        this.m_DelayBeforeApplChangesTimer.Interval = TimeSpan.FromSeconds(3.0);
        this.m_DelayBeforeApplChangesTimer.Tick += DelayBeforeApplChangesTimer_Tick;
    }

    /// <summary>
    /// Runs Dispose(false). That path skips disposing the player but still rolls back and disposes
    /// an open undo point.
    /// </summary>
    ~DocumentAnimationManager()
    {
        Dispose(false);
    }

    #endregion
    #region --- INTERFACE IAnimationDataRepository

    public McObjectId SheetID => this.m_SheetID;

    /// <summary>
    /// Resolves the document from the stored id on every access, and is null until readFromDocument
    /// has stored a non-null sheet id.
    /// </summary>
    public McDocument? Sheet => (SheetID.IsNull ? null : McDocument.GetDocument(SheetID));


    #region --- INPUT COMMANDS

    public eInputCommand InputCommand => this.m_InputCommand;

    public InputJig? ExternalInputJig
    {
        get
        {
            return this.m_ExternalInputJig;
        }
        set
        {
            m_ExternalInputJig = value;
        }
    }
        
    #endregion

    #region --- PLAYER

    /// <summary>
    /// Assigns only when the value actually differs, and raises no event; PlayerSettings reads
    /// through whatever source is current.
    /// </summary>
    public IPlayerSettingsSource? PlayerSettingsSource 
    { 
        get
        {
            return m_PlayerSettingsSource;
        }
        set
        {
            if (value != this.m_PlayerSettingsSource)
            {
                m_PlayerSettingsSource = value;
            }
        }
    }

    /// <summary>
    /// Returns null while no settings source is set, rather than a default settings object.
    /// </summary>
    public IPlayerSettings? PlayerSettings
    {
        get
        {
            if (null != m_PlayerSettingsSource)
            {
                return m_PlayerSettingsSource.PlayerSettings;
            }
            return null;
        }
    }

    #endregion

    #region --- DELAY APPLYING CHANGES

    /// <summary>
    /// Raised when a delayed position change starts or restarts the timer, when the timer ticks,
    /// and when a pending change is discarded, so listeners can re-read DelayApplyingChanges.
    /// </summary>
    public event EventHandler? On_DelayApplyingChanges_Changed;

    /// <summary>
    /// True exactly from a delayed position set until its tick, flush or discard.
    /// </summary>
    public bool DelayApplyingChanges
    {
        get
        {
            if (this.m_DelayBeforeApplChangesTimer.IsEnabled)
            {
                return true;
            }

            return false;
        }
    }

    #endregion

    #region --- PLAYER POSITION 

    /// <summary>
    /// Reads the position stored in the selected animation data, which is zero when nothing is
    /// selected or when the selection is a proxy.
    /// </summary>
    public System.TimeSpan SelectedAnimation_PlayerPosition
    {
        get
        {
            if (this.SelectedAnimationData != null)
            {
                return this.SelectedAnimationData.PlayerPosition;
            }
            return System.TimeSpan.Zero;
        }
        // Set_PlayerPosition clamps the value to the range from zero to the duration, so setting
        // 12 s on an 8 s animation stores 8 s; with no selection the duration counts as zero and
        // any value becomes zero.
        set
        {
            // apply changes with delay in 3 seconds
            // use "Set_PlayerPosition" function call to apply changes immediately
            Set_PlayerPosition(value, true, true);
        }
    }

    /// <summary>
    /// Raised by Set_PlayerPosition when the stored position really changed, and also every time a
    /// position is set while no animation is selected.
    /// </summary>
    public event EventHandler? On_SelectedAnimation_PlayerPosition_Changed;

    #endregion

    #region --- PLAYER START\STOP 

    public bool IsAnimationPlayStarted
    {
        get
        {
            return ((null != m_AnimationPlayer) && m_AnimationPlayer.IsStart);
        }
    }

    public bool IsVideoRecording
    {
        get
        {
            return ((null != m_AnimationPlayer) && m_AnimationPlayer.IsRecording);
        }
    }

    /// <summary>
    /// Relays the player's StartStop event with this manager as the sender and null event
    /// arguments.
    /// </summary>
    public event EventHandler? On_SelectedAnimation_PlayerStartStop;

    /// <summary>
    /// Relays the player's Complete event, passing on the player's result object unchanged.
    /// </summary>
    public event EventHandler<RecordVideoCompleteResult>? On_SelectedAnimation_PlayingComplete;

    #endregion

    #region --- UNDO\REDO

    public int CurrentStateIndex => this.m_CurrentStateIndex;

    public int TotalStatesCount => this.m_StatesList.Count;

    /// <summary>
    /// Returns null for an empty list or an index outside it, such as the -1 left after the states
    /// are cleared; writeToDocument then fails with Error_CurrentStateIsNull.
    /// </summary>
    McStream? CurrentState
    {
        get
        {
            if (null == this.m_StatesList) return null;
            if (0 == this.m_StatesList.Count) return null;
            if ((this.m_CurrentStateIndex < 0) || (this.m_CurrentStateIndex >= this.m_StatesList.Count)) return null;
            return this.m_StatesList[this.m_CurrentStateIndex];
        }
    }

    /// <summary>
    /// With states [A, B, C] and index 2, two Undo calls are allowed and a third is refused at
    /// index 0.
    /// </summary>
    public bool CanUndo
    {
        get
        {
            return (this.m_CurrentStateIndex > 0);
        }
    }

    public bool CanRedo
    {
        get
        {
            // With three states, index 1 gives true and index 2 gives false; with an empty list
            // and index -1 the comparison is -1 < -1, which is false.
            return (this.m_CurrentStateIndex < (this.m_StatesList.Count - 1));
        }
    }

    /// <summary>
    /// Compares the count only, not the index, so it stays true after undoing all the way back to
    /// the baseline.
    /// </summary>
    public bool HasChanges
    {
        get
        {
            return (this.m_StatesList.Count > 1);
        }
    }

    #endregion

    #region --- ANIMATIONS DATAS 

    public long SelectedAnimationDataHandle {get{ return this.m_SelectedAnimationDataHandle; } }

    /// <summary>
    /// Unwraps the selected entry only when it is loaded; a missing handle or a proxy both yield
    /// null.
    /// </summary>
    public AnimationData? SelectedAnimationData
    {
        get
        {
            if (m_AnimationsDataDict.ContainsKey(m_SelectedAnimationDataHandle))
            {
                IDocumentAnimationData docAnimationData = m_AnimationsDataDict[m_SelectedAnimationDataHandle];
                if ((null != docAnimationData) && (!docAnimationData.IsItProxy)) return docAnimationData.Data;
            }
            return null;
        }
    }

    /// <summary>
    /// Builds a new list on each call, so adding to or removing from it leaves the manager's
    /// dictionary unchanged; the wrappers in it are the manager's own instances.
    /// </summary>
    public List<AnimationObjectWrap> AvailableObjectsList
    {
        get
        {
            List<AnimationObjectWrap> result = new List<AnimationObjectWrap>();
            result.AddRange(m_ObjectsDict.Values);
            return result;
        }
    }

    public bool IsAssemblySchemeSelected
    {
        get
        {
            return this.m_bIsAssemblySchemeSelected;
        }
        // Notifies AnimationUtils only on an actual change, so repeated assignments of the same
        // value trigger no mode switch.
        private set
        {
            if (value != m_bIsAssemblySchemeSelected)
            {
                this.m_bIsAssemblySchemeSelected = value;
                AnimationUtils.ChangeAssemblySchemeMode(m_bIsAssemblySchemeSelected);
            }       
        }
    }

    #endregion

    #endregion
    #region --- IMPLEMENTATION

    /// <summary>
    /// Pre-increments a counter that write() persists and read() restores, so handles issued after
    /// loading continue past those already saved.
    /// </summary>
    private long GenerateUniqueAnimationHandle()
    {
        ++m_AnimationDataUniqueHandle;
        return m_AnimationDataUniqueHandle;
    }

    #region --- "INTERFACE IAnimationDataRepository" IMPLEMENTATION

    /// <summary>
    /// Returns a new list of keys in ascending order, or an empty list rather than null when there
    /// are none.
    /// </summary>
    public List<long> GetAnimationDataHandles()
    {
        if ((null == m_AnimationsDataDict) || (0 == m_AnimationsDataDict.Keys.Count)) return (new List<long>());
        return m_AnimationsDataDict.Keys.ToList();
    }

    /// <summary>
    /// Leaves the out value null and returns false for an unknown handle; proxy entries are
    /// returned as well, unlike SelectedAnimationData.
    /// </summary>
    public bool GetDocAnimationData(long animationDataHandle, out IDocumentAnimationData? docAnimationData)
    {
        docAnimationData = null;
        if (null == m_AnimationsDataDict) return false;
        if (!m_AnimationsDataDict.ContainsKey(animationDataHandle)) return false;
        IDocumentAnimationData docAnimData = m_AnimationsDataDict[animationDataHandle];
        if (null == docAnimData) return false;
        docAnimationData = docAnimData;
        return true;
    }

    #endregion

    /// <summary>
    /// Stops the timer first so it fires only once. It then pushes the stored position to the
    /// player with delay disabled, so this call cannot restart the timer, and finally tells
    /// listeners the delay has ended.
    /// </summary>
    private void DelayBeforeApplChangesTimer_Tick(object? sender, EventArgs e)
    {
        m_DelayBeforeApplChangesTimer.Stop();

        // now set "SelectedAnimationDataPlayerPosition" trough "Set_PlayerPosition" 
        // !!! but dont use delay changes and recording it needed is
        Set_PlayerPosition(this.SelectedAnimation_PlayerPosition, true, false);

        if (null != this.On_DelayApplyingChanges_Changed)
            On_DelayApplyingChanges_Changed.Invoke(this, null);

        return;
    }

    /// <summary>
    /// Flushes a pending delayed position by running the tick at once, and does nothing while the
    /// timer is idle. Most mutating operations call this first so that they work from a position
    /// the player has already applied.
    /// </summary>
    public void DelayBeforeApplChangesTimer_Stop()
    {
        if (!this.DelayApplyingChanges) return;
        DelayBeforeApplChangesTimer_Tick(this, null);
        return;
    }

    /// <summary>
    /// Cancels the pending push to the player but keeps the position already stored in the
    /// animation data. Returns true only if a delay was actually pending.
    /// </summary>
    public bool DelayBeforeApplChangesTimer_StopWithoutApplyChanges()
    {
        if (!this.DelayApplyingChanges) return false;
        this.m_DelayBeforeApplChangesTimer.Stop();
        if (null != this.On_DelayApplyingChanges_Changed)
            On_DelayApplyingChanges_Changed.Invoke(this, null);

        return true;
    }

    #region --- OBJECTS 

    /// <summary>
    /// Looks the wrapper up by the id's handle; the camera is found under
    /// AnimationUtils.CameraHandle instead.
    /// </summary>
    public AnimationObjectWrap? GetObjectWrap(McObjectId objID)
    {
        return GetObjectWrap(objID.Handle);
    }

    public AnimationObjectWrap? GetObjectWrap(long objectHandle)
    {
        if (m_ObjectsDict.ContainsKey(objectHandle))
            return m_ObjectsDict[objectHandle];

        return null;
    }

    #endregion

    #region --- UNDO\REDO 

    /// <summary>
    /// Pauses playback and flushes the delay so the snapshot holds an applied position. It then
    /// serializes the whole manager, drops the redo tail, appends the snapshot and makes it
    /// current. A failed write or any exception returns false and leaves the list unchanged.
    /// </summary>
    public bool AddStateToUndoRedoColl()
    {
        try
        {
            Animation_Pause();
            DelayBeforeApplChangesTimer_Stop();

            // save current state, set current state index
            McStream stateData = new McStream();
            if (write(stateData).IsFailure())
            {
                Logger.LogError("DocumentAnimationManager write to stream error.");
                return false;
            }

            // remove all states after index of current(in case when user did "Undo" steps)
            int iNumberOfElementsToRemove = m_StatesList.Count - 1 - m_CurrentStateIndex;
            if (iNumberOfElementsToRemove > 0)
            {
                m_StatesList.RemoveRange(m_CurrentStateIndex + 1, iNumberOfElementsToRemove);
            }

            m_StatesList.Add(stateData);
            m_CurrentStateIndex = m_StatesList.Count - 1;

            // Redraws only if the static redraw flag has been set, for example by UndoChanges.
            RedrawObjectsAndCamera();

            return true;
        }
        catch (Exception e)
        {
            Logger.LogError(e);
        }

        return false;
    }

    /// <summary>
    /// Stops playback, which also resets the position to zero, and flushes the delay. It rolls back
    /// model edits and opens a fresh undo point, then replaces all animation data from the
    /// snapshot. The assembly-scheme mode and player position are refreshed even when the read
    /// fails.
    /// </summary>
    private bool SetState(McStream? stateStream)
    {
        if (IsAnimationPlayStarted)
        {
            this.Animation_Stop();
        }
        DelayBeforeApplChangesTimer_Stop();

        // dont call "Redraw"
        UndoChanges(true);
        
        // The check comes after UndoChanges, so the sheet is rolled back even when there is
        // nothing to load.
        if (null == stateStream) return false;

        bool bSuccess = false;
        // Stored snapshots were left positioned at their end by write() or by an earlier read, so
        // each restore must rewind first.
        stateStream.SeekStart();
        if (this.read(stateStream).IsSuccess())
        {
            bSuccess = true;
        }

        // The snapshot may select a different animation, or one of another type, so the
        // assembly-scheme mode is recomputed before positions are applied.
        Update_IsAssemblySchemeSelected();

        Set_PlayerPosition(this.SelectedAnimation_PlayerPosition, true, false);

        return bSuccess;
    }

    /// <summary>
    /// Moves the index back by one and then restores that snapshot; if the restore fails, the index
    /// stays decremented.
    /// </summary>
    public bool Undo()
    {
        if (null == this.m_StatesList) return false;
        if (this.m_CurrentStateIndex <= 0) return false;

        this.m_CurrentStateIndex -= 1;

        int iLastStateIndex = this.m_StatesList.Count - 1;
        if (this.m_CurrentStateIndex > iLastStateIndex)
            this.m_CurrentStateIndex = iLastStateIndex;

        McStream? undoStateStream = this.m_StatesList[this.m_CurrentStateIndex];
        if (null == undoStateStream) return false;

        return SetState(undoStateStream);
    }

    /// <summary>
    /// Refuses when already at the last state or with no states at all; otherwise it advances by
    /// one and restores that snapshot.
    /// </summary>
    public bool Redo()
    {
        if (null == this.m_StatesList) return false;
        if (this.m_CurrentStateIndex < 0) return false;

        int iLastStateIndex = this.m_StatesList.Count - 1;
        if (this.m_CurrentStateIndex >= iLastStateIndex) return false;
        this.m_CurrentStateIndex += 1;

        if (this.m_CurrentStateIndex > iLastStateIndex)
            this.m_CurrentStateIndex = iLastStateIndex;

        McStream? redoStateStream = this.m_StatesList[this.m_CurrentStateIndex];
        if (null == redoStateStream) return false;

        return SetState(redoStateStream);
    }

    #endregion

    #region --- ANIMATION DATAS 
    
    /// <summary>
    /// Names the new entry with the localized word for its type, a space and DateTime.Now formatted
    /// by the current culture. It adds every camera property to the new animation without changing
    /// the camera's own source. No undo state is recorded, and the entry is selected only when
    /// bSelect is set.
    /// </summary>
    public void CreateDefaultAnimation(bool bAssebmlyScheme, bool bSelect)
    {
        Animation_Pause();
        DelayBeforeApplChangesTimer_Stop();

        AnimationData.eAnimationDataType animationType = AnimationData.eAnimationDataType.eAnimation;
        if (bAssebmlyScheme) animationType = (AnimationData.eAnimationDataType.eAssemblyScheme);

        StringBuilder sb = new StringBuilder();
        if (AnimationData.eAnimationDataType.eAssemblyScheme == animationType)
        {
            sb.Append(Resources.Strings.AssemblyScheme);
        }
        else
        {
            sb.Append(Resources.Strings.Animation);
        }
        sb.Append(" ");
        sb.Append(DateTime.Now);
        
        AnimationData newAnimationData = new AnimationData(
            animationType,
            GenerateUniqueAnimationHandle(),
            sb.ToString());
        // Dictionary.Add throws on an existing key; the handle here comes straight from the
        // counter, which read() keeps ahead of loaded handles only through its collision check.
        m_AnimationsDataDict.Add(newAnimationData.Handle, newAnimationData);

        // CAMERA !
        CameraObjectWrap? cameraObjWrap = null;
        if ((null != this.m_ObjectsDict) && (this.m_ObjectsDict.ContainsKey(AnimationUtils.CameraHandle)))
            cameraObjWrap = this.m_ObjectsDict[AnimationUtils.CameraHandle] as CameraObjectWrap;
        if ((null != cameraObjWrap) && (null != cameraObjWrap.Properties))
        {
            // The camera wrapper is pointed at the new data just long enough for
            // AddPropertyToAnimation to write into it, and then its previous source is restored,
            // whatever that source was.
            IAnimationDataSource? oldAnimDataSource = cameraObjWrap.AnimationDataSource;
            cameraObjWrap.AnimationDataSource = newAnimationData;
            foreach (KeyValuePair<PropertyID, AnimationObjectProperty?> pair in cameraObjWrap.Properties)
            {
                if (null != pair.Value)
                {
                    pair.Value.AddPropertyToAnimation();
                }
            }
            cameraObjWrap.AnimationDataSource = oldAnimDataSource;
        }

        if (bSelect)
        {
            SelectAnimation(newAnimationData.Handle);
        }

        return;
    }

    /// <summary>
    /// Returns only whether an entry was removed. When bCreateDefault is set and the dictionary
    /// ends up empty, a plain default animation is created and selected; CheckAnimationSelection
    /// then moves the selection if the deleted entry was the selected one.
    /// </summary>
    public bool DeleteAnimation(long animationHandle, bool bCreateDefault)
    {
        Animation_Pause();
        DelayBeforeApplChangesTimer_Stop();

        if (null == m_AnimationsDataDict) return false;
        bool bSomethingRemoved = false;

        if (m_AnimationsDataDict.ContainsKey(animationHandle))
        {
            bSomethingRemoved = m_AnimationsDataDict.Remove(animationHandle);
        }

        if (bCreateDefault && (0 == m_AnimationsDataDict.Count))
        {
            CreateDefaultAnimation(false, true);
        }

        CheckAnimationSelection();

        return bSomethingRemoved;
    }

    /// <summary>
    /// Only resets the handle: no rollback of model edits, no assembly-scheme update and no
    /// position push, unlike SelectAnimation(NonInitializedHandle).
    /// </summary>
    public void ClearAnimationSelection()
    {
        m_SelectedAnimationDataHandle = AnimationUtils.NonInitializedHandle;
    }

    /// <summary>
    /// Selecting the already selected handle returns true before any other check.
    /// NonInitializedHandle is accepted as a way to clear the selection, while any other unknown
    /// handle returns false without changing anything.
    /// </summary>
    public bool SelectAnimation(long animationHandle)
    {
        Animation_Pause();
        DelayBeforeApplChangesTimer_Stop();

        if (animationHandle == m_SelectedAnimationDataHandle) return true;
        if (null == m_AnimationsDataDict) return false;
        if ((AnimationUtils.NonInitializedHandle != animationHandle) && (!m_AnimationsDataDict.ContainsKey(animationHandle))) return false;

        // undo data trough old data source
        UndoChanges(true);

        m_SelectedAnimationDataHandle = animationHandle;

        Update_IsAssemblySchemeSelected();

        Set_PlayerPosition(this.SelectedAnimation_PlayerPosition, true, false);

        return true;
    }

    /// <summary>
    /// Keeps a selection that is still present. Otherwise it picks the first loaded entry in
    /// ascending handle order, then the first proxy, then NonInitializedHandle. For example, with 3
    /// (proxy), 5 (loaded) and 7 it selects 5, and with only proxies 3 and 7 it selects 3.
    /// </summary>
    void CheckAnimationSelection()
    {
        if (null == m_AnimationsDataDict)
        {
            SelectAnimation(AnimationUtils.NonInitializedHandle);
            return;
        }
        if (m_AnimationsDataDict.ContainsKey(m_SelectedAnimationDataHandle)) return;

        long handleOfProxyNotLoadedAnimation = AnimationUtils.NonInitializedHandle;
        long lastLoadedAnimationDataHandle = AnimationUtils.NonInitializedHandle;
        foreach (long key in m_AnimationsDataDict.Keys)
        {
            IDocumentAnimationData docAnimData = m_AnimationsDataDict[key];
            if (null != docAnimData)
            {
                if (docAnimData.IsItProxy)
                {
                    if (AnimationUtils.NonInitializedHandle == handleOfProxyNotLoadedAnimation)
                    {
                        handleOfProxyNotLoadedAnimation = docAnimData.Handle;
                    }                    
                }
                else
                {
                    lastLoadedAnimationDataHandle = docAnimData.Handle;
                    break;
                }
            }
        }

        // try to select first loaded AnimationData
        if (AnimationUtils.NonInitializedHandle == lastLoadedAnimationDataHandle) lastLoadedAnimationDataHandle = handleOfProxyNotLoadedAnimation;

        this.SelectAnimation(lastLoadedAnimationDataHandle);

        return;
    }

    #endregion
    /// <summary>
    /// Proxy or missing selections count as not being an assembly scheme. Returns true only when
    /// the mode flag was actually switched.
    /// </summary>
    private bool Update_IsAssemblySchemeSelected()
    {
        bool bIsSelectedAnimationAssemplyScheme = false;
        AnimationData? selectedData = this.SelectedAnimationData;
        if ((null != selectedData) && (!selectedData.IsItProxy))
        {
            bIsSelectedAnimationAssemplyScheme = selectedData.IsItAssemblyScheme;
        }

        if (bIsSelectedAnimationAssemplyScheme != this.IsAssemblySchemeSelected)
        {
            this.IsAssemblySchemeSelected = bIsSelectedAnimationAssemplyScheme;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Rolls back an open undo point, restores the default camera position, requests a redraw and
    /// clears the block-aware color and visibility sets. The redraw itself is left to a later
    /// RedrawObjectsAndCamera call. With bStartNewUndoPoint false no undo point is left open.
    /// </summary>
    public void UndoChanges(bool bStartNewUndoPoint)
    {
        // undo sheet (applied changes)
        bool redrawObjectsRequired = true; // for example when AssemblyScheme mode is Off
        if (null != m_UndoPoint)
        {
            m_UndoPoint.Undo();
            m_UndoPoint.Dispose();
            m_UndoPoint = null;

            // assembly scheme may changing camera position and we don't need it
            RestoreDefaultCameraPosition();

            // The |= keeps a redraw request that is already pending instead of overwriting it.
            s_bRedrawObjectsAndCamera |= redrawObjectsRequired;

            AnimationUtils.ColorByBlockAware_ClearSet();
            AnimationUtils.VisibilityByBlockAware_ClearSet();
        }

        if (bStartNewUndoPoint)
        {
            this.m_UndoPoint = new McUndoPoint();
            this.m_UndoPoint.Start();
        }

        return;
    }

    /// <summary>
    /// Reads the cached default camera value, so it logs and returns false until
    /// Init_PropsDefaultValuesDict has run. readFromDocument calls UndoChanges before it rebuilds
    /// those defaults.
    /// </summary>
    private bool RestoreDefaultCameraPosition()
    {
        object? cameraDefValue;
        if (!Get_DefPropValue(AnimationUtils.CameraPositionPropID, out cameraDefValue) || (null == cameraDefValue))
        {
            Logger.LogError("Can't restore default camera position. Default camera position value is null.");
            return false;
        }

        return AnimationUtils.SetPropertyValue(this.m_SheetID, AnimationUtils.CameraPositionPropID, cameraDefValue, true);
    }

    /// <summary>
    /// Adds the camera under CameraHandle and then every 3D solid and block reference of the sheet
    /// under its own handle. Callers clear the dictionary first, because Add throws on a handle
    /// already present.
    /// </summary>
    void ReadObjectsFromDocument()
    {
        AnimationObjectWrap? cameraObjWrap = AnimationObjectWrap.CreateInstance(this, this, this.m_SheetID, AnimationUtils.CameraID);
        if (null != cameraObjWrap)
        {
            this.m_ObjectsDict.Add(AnimationUtils.CameraHandle, cameraObjWrap);
        }

        ObjectFilter objectfilter = new ObjectFilter();
        objectfilter.AddDoc(this.Sheet);
        objectfilter.AddType(Mc3dSolid.TypeID);
        objectfilter.AddType(McBlockRef.TypeID);

        List<McObjectId>? objectList = McObjectManager.SelectObjects(objectfilter);
        // When the selection returns null, only the camera wrapper remains in the dictionary.
        if (null == objectList) return;
        foreach (McObjectId item in objectList)
        {
            if (item.IsNull) continue;
            AnimationObjectWrap? objWrap = AnimationObjectWrap.CreateInstance(this, this, this.m_SheetID, item);
            if (null != objWrap)
            {
                this.m_ObjectsDict.Add(objWrap.ObjectHandle, objWrap);
            }
        }

        return;
    }

    /// <summary>
    /// Built once: it returns at once while the dictionary exists. It records the absolute
    /// transform of each opted-in entity wrapper as the document holds it. readFromDocument builds
    /// it right after rolling back preview edits, which is the baseline
    /// Get_AbsTfmMatrix_WithoutChanges returns.
    /// </summary>
    private void Init_AbsTfmMatrixDict()
    {
        if (null != this.m_ObjectHandleToAbsTfmMatrix_Dict) return;
        this.m_ObjectHandleToAbsTfmMatrix_Dict = new Dictionary<long, Matrix3d>();
        if (null == this.m_ObjectsDict) return;

        foreach (AnimationObjectWrap animationObjectWrap in this.m_ObjectsDict.Values)
        {
            if (null == animationObjectWrap) continue;
            if (!animationObjectWrap.AddAbsTfmToDict) continue;

            McEntityWrap? entityWrap = animationObjectWrap as McEntityWrap;
            if (null == entityWrap)
            {
                Logger.LogError("Unknown object wrap at Init_AbsTfmMatrixDict: {0}", animationObjectWrap.GetType().ToString());
                continue;
            }

            // The transform is read through a property id built for each entity, the same way
            // animated properties are addressed.
            PropertyID? absTfmMatrixPropID = AnimationCore.PropertyID.CreateInstance(entityWrap.ObjectHandle, PropertyID.ePropertyOwnerType.McEntity, AnimationUtils.PropSysName_AbsTransformMatrix);
            if (null == absTfmMatrixPropID)
            {
                Logger.LogError("Can't create property for abs transform matrix.");
                continue;
            }

            object? absTfmMatrixObject;
            if (!AnimationUtils.GetPropertyValue(this.SheetID, absTfmMatrixPropID, out absTfmMatrixObject) || (null == absTfmMatrixObject))
            {
                Logger.LogError("Property value for abs transform matrix is null.");
                continue;
            }

            // Type test before unboxing, so a value of another type is logged and skipped instead
            // of throwing InvalidCastException.
            if (!(absTfmMatrixObject is Matrix3d))
            {
                Logger.LogError("Property value for abs transform matrix is not a Matrix3d: {0}", absTfmMatrixObject.GetType().ToString());
                continue;
            }

            this.m_ObjectHandleToAbsTfmMatrix_Dict[entityWrap.ObjectHandle] = (Matrix3d)absTfmMatrixObject;
        }

        return;
    }

    /// <summary>
    /// Sets the out value to Identity before any check, so a caller that ignores the false result,
    /// as RunTranslationCommand and RunRotationCommand do, works with the identity matrix.
    /// </summary>
    public bool Get_AbsTfmMatrix_WithoutChanges(long objectHandle, out Matrix3d absTfmMatrix)
    {
        absTfmMatrix = Matrix3d.Identity;
        if (null == this.m_ObjectHandleToAbsTfmMatrix_Dict)
        {
            Logger.LogError("Can't get abs transform matrix. Dictionary is not init!");
            return false;
        }

        if (!this.m_ObjectHandleToAbsTfmMatrix_Dict.ContainsKey(objectHandle))
        {
            Logger.LogError("Abs transform matrix dictionary doesn't contain object! Object handle: {0}", objectHandle.ToString());
            return false;
        }

        absTfmMatrix = this.m_ObjectHandleToAbsTfmMatrix_Dict[objectHandle];
        return true;
    }

    /// <summary>
    /// Built once from every possible property of every wrapper. The first wrapper reporting a
    /// given property id wins, and later duplicates are skipped. A value read successfully is
    /// stored even when it is null.
    /// </summary>
    private void Init_PropsDefaultValuesDict()
    {
        if (null != this.m_PropertiesDefaultValuesDict) return;
        this.m_PropertiesDefaultValuesDict = new Dictionary<PropertyID, object>();
        if (null == this.m_ObjectsDict) return;

        foreach (AnimationObjectWrap animationObjectWrap in this.m_ObjectsDict.Values)
        {
            if (null == animationObjectWrap) continue;
            Dictionary<PropertyID, AnimationObjectProperty?>? propertiesDict = animationObjectWrap.GetProperties(AnimationObjectWrap.ePropertiessFilter.eAllPossibleProperties);
            if ((null == propertiesDict) || (0 == propertiesDict.Count)) continue;
            foreach (PropertyID propID in propertiesDict.Keys)
            {
                if (null == propID) continue;
                if (this.m_PropertiesDefaultValuesDict.ContainsKey(propID)) continue;
                if (null == propertiesDict[propID]) continue;

                object? propValue;
                if (!AnimationUtils.GetPropertyValue(animationObjectWrap.DocumentID, propID, out propValue))
                {
                    Logger.LogWarning("Can't get default property value. {0}", propID.ToString());
                    continue;
                }

                // A stored null makes Get_DefPropValue return true with a null value, which
                // RestoreDefaultCameraPosition treats as a failure.
                this.m_PropertiesDefaultValuesDict[propID] = propValue;
            }
        }

        return;
    }

    public bool Get_DefPropValue(PropertyID propID, out object? defPropValue)
    {
        defPropValue = null;
        if (null == propID)
        { 
            Logger.LogError("Can't get default property value. PropertyID is null.");
            return false;
        }

        if (null == this.m_PropertiesDefaultValuesDict)
        {
            Logger.LogError("Can't get default property value. DefaultPropertyValuesDict is not initialized.");
            return false;
        }
        if (!this.m_PropertiesDefaultValuesDict.ContainsKey(propID))
        {
            Logger.LogError("Default properties values dictionary doesnt contain property. {0}", propID.ToString());
            return false;
        }

        defPropValue = this.m_PropertiesDefaultValuesDict[propID];
        return true;
    }

    #region --- READ\WRITE TO DOCUMENT

    /// <summary>
    /// Persists the snapshot at the current undo index, not a fresh serialization, so after an Undo
    /// the undone state is what gets written. The bytes go to the top document under the fixed name
    /// that readFromDocumentStream reads.
    /// </summary>
    public hresult writeToDocument(out string strDisplayError)
    {
        strDisplayError = string.Empty;
        McDocument? sheet = this.Sheet;
        if (null == sheet)
        {
            strDisplayError = Strings.Error_SheetIsNull;
            return hresult.e_fail;
        }

        McDocument? topDoc = sheet.TopDoc;
        if (null == topDoc)
        {
            strDisplayError = Strings.Error_TopDocIsNull;
            return hresult.e_fail;
        }

        McStream? curState = CurrentState;
        if (null == curState)
        {
            strDisplayError = Strings.Error_CurrentStateIsNull;
            return hresult.e_fail;
        }

        byte[] binaryData;
        curState.GetRawData(out binaryData);

        if (!topDoc.WriteBynaryData(AnimationUtils.DocumentAnimationBinaryDataName, binaryData))
        {
            strDisplayError = Strings.Error_WriteAnimationDataToDocument;
            return hresult.e_fail;
        }

        return hresult.s_ok;
    }
    
    /// <summary>
    /// Stores the sheet id before reading, since Sheet and every later document access are resolved
    /// from it.
    /// </summary>
    public hresult readFromDocument(McObjectId sheetID, out string strDisplayError)
    {
        this.m_SheetID = sheetID;
        return readFromDocument(out strDisplayError);
    }

    /// <summary>
    /// Clears the undo history, rolls back edits and opens an undo point, then loads the stored
    /// data. It rebuilds the object wrappers and both caches, ensures at least one animation and a
    /// baseline state, and applies the position. The result of the stream read is returned,
    /// although the setup after it runs whatever that result was.
    /// </summary>
    hresult readFromDocument(out string strDisplayError)
    {
        strDisplayError = string.Empty;
        
        m_StatesList.Clear();
        m_CurrentStateIndex = -1;
        
        // Edits from the previous sheet or the previous load are reverted before anything new is
        // read or cached.
        UndoChanges(true);
        
        hresult result = readFromDocumentStream(out strDisplayError);
        
        this.m_ObjectsDict.Clear();
        ReadObjectsFromDocument();
        // Both caches are reset here, so a read of another sheet rebuilds them from its objects.
        this.m_ObjectHandleToAbsTfmMatrix_Dict = null;
        this.m_PropertiesDefaultValuesDict = null;
        Init_AbsTfmMatrixDict();
        Init_PropsDefaultValuesDict();
        
        // Covers missing stored data, an empty saved list and a failed read, since read() clears
        // the dictionary before parsing.
        if (0 == this.m_AnimationsDataDict.Count)
        {
            CreateDefaultAnimation(false, true);
        }
        
        // When the stored stream did not become the baseline (absent or failed), the freshly built
        // in-memory state is serialized as state 0.
        if (0 == this.m_StatesList.Count)
        {
            AddStateToUndoRedoColl();
        }
        
        Update_IsAssemblySchemeSelected();
        
        Set_PlayerPosition(this.SelectedAnimation_PlayerPosition, true, false);

        return result;
    }

    /// <summary>
    /// On success the stream read from the document becomes state 0. Missing data returns s_false
    /// with no error text, which lets readFromDocument continue with a default animation.
    /// </summary>
    hresult readFromDocumentStream(out string strDisplayError)
    {
        strDisplayError = string.Empty;

        m_StatesList.Clear();
        m_CurrentStateIndex = -1;

        McDocument? sheet = this.Sheet;
        if (null == sheet)
        {
            strDisplayError = Strings.Error_SheetIsNull;
            return hresult.e_fail;
        }

        McDocument? topDoc = sheet.TopDoc;
        if (null == topDoc)
        {
            strDisplayError = Strings.Error_TopDocIsNull;
            return hresult.e_fail;
        }

        // The stream kept here is the same object later restored by Undo, which is why SetState
        // rewinds it before reading.
        McStream? curState = McStream.FromRawData(topDoc.ReadBynaryData(AnimationUtils.DocumentAnimationBinaryDataName));
        if (null == curState)
        {
            return hresult.s_false;
        }

        hresult readingResult = this.read(curState);
        if (readingResult.IsFailure())
        {
            strDisplayError = Strings.Error_AnimationDataRead;
            return readingResult;
        }

        m_StatesList.Add(curState);
        m_CurrentStateIndex = m_StatesList.Count - 1;

        return hresult.s_ok;
    }
    #endregion

    /// <summary>
    /// Clamps the position first: -2 s becomes 0, and with a 10 s duration 15 s becomes 10 s. A
    /// delayed set, allowed only while stopped, restarts the timer and falls through to store the
    /// value in the data. Otherwise a requested player set restarts a running player from the new
    /// time in the same direction, or seeks a stopped one, and returns without storing.
    /// </summary>
    private void Set_PlayerPosition(TimeSpan playerPosition, bool bSetInPlayer, bool bEnableDelayChanges)
    {
        TimeSpan newPosition = playerPosition;
        if (newPosition < TimeSpan.Zero) newPosition = TimeSpan.Zero;
        TimeSpan animationDuration = TimeSpan.Zero;
        if (null != this.SelectedAnimationData) animationDuration = this.SelectedAnimationData.Duration;
        if (newPosition > animationDuration) newPosition = animationDuration;

        bool bSetInPLayerFinal = bSetInPlayer;
        if (bSetInPLayerFinal && !this.IsAnimationPlayStarted && bEnableDelayChanges)
        {
            bSetInPLayerFinal = false;
            this.m_DelayBeforeApplChangesTimer.Stop();
            // Stop then Start restarts the full three-second interval, so a rapid series of sets
            // applies only the last one.
            this.m_DelayBeforeApplChangesTimer.Start();
            if (null != this.On_DelayApplyingChanges_Changed)
                On_DelayApplyingChanges_Changed.Invoke(this, null);
        }

        // if player created - set in player
        if (bSetInPLayerFinal && (null != this.m_AnimationPlayer))
        {
            if (IsAnimationPlayStarted)
            {
                m_AnimationPlayer.Stop();
                m_AnimationPlayer.Start(newPosition, m_AnimationPlayer.Reverse);
            }
            else
            {
                m_AnimationPlayer.GoToTime(newPosition);
            }
            return;
        }

        // if player not created, set manually
        bool bAnimationDataPlayerPositionHasChanged = false;
        if (null != this.SelectedAnimationData)
        {
            if (this.SelectedAnimationData.PlayerPosition != newPosition)
            {
                this.SelectedAnimationData.PlayerPosition = newPosition;
                bAnimationDataPlayerPositionHasChanged = true;
            }
        }
        else
        {
            // With nothing selected there is no stored value to compare with, so the change event
            // is always raised.
            bAnimationDataPlayerPositionHasChanged = true;
        }

        if (bAnimationDataPlayerPositionHasChanged && (null != this.On_SelectedAnimation_PlayerPosition_Changed))
            this.On_SelectedAnimation_PlayerPosition_Changed.Invoke(this, null);
        return;
    }

    /// <summary>
    /// Stores the frame time without calling back into the player, which would restart or seek it,
    /// and then redraws if a redraw was requested.
    /// </summary>
    void On_Player_FrameExecuted(object? sender, FrameInfo e)
    {
        Set_PlayerPosition(e.FrameStartTime, false, false);
        RedrawObjectsAndCamera();
    }

    /// <summary>
    /// Pushes the stored position to the player immediately, bypassing the delay, so that values
    /// are applied now.
    /// </summary>
    public void ApplyChangesToObjects()
    {
        this.Set_PlayerPosition(this.SelectedAnimation_PlayerPosition, true, false);
        return;
    }

    /// <summary>
    /// The flag is static, so it is shared by all managers. It is cleared before updating, so a
    /// request is served once even if several managers call this.
    /// </summary>
    public void RedrawObjectsAndCamera()
    {
        if (!s_bRedrawObjectsAndCamera) return;
        s_bRedrawObjectsAndCamera = false;
        McObjectManager.UpdateAll();

        McDocument? sheet = this.Sheet;
        if (null != sheet)
        {
            sheet.ActiveView.Update();
        }

        return;
    }

    /// <summary>
    /// Wraps at the ends: with a 10 s duration, forward play from 10 s starts at 0, and reverse
    /// play from 0 starts at 10 s. Any other position starts in place. No undo state is recorded.
    /// </summary>
    public bool Animation_Play(bool bReverse)
    {
        DelayBeforeApplChangesTimer_Stop();

        if (null == this.SelectedAnimationData) return false;
        if (null == this.m_AnimationPlayer) return false;

        // do not add changes no undo\redo - this is general changes between player stop and player start

        TimeSpan startPosition = SelectedAnimation_PlayerPosition;
        if (bReverse)
        {
            if (this.SelectedAnimation_PlayerPosition <= TimeSpan.Zero)
            {
                startPosition = this.SelectedAnimationData.Duration;
            }
        }
        else
        {
            if (this.SelectedAnimation_PlayerPosition >= this.SelectedAnimationData.Duration)
            {
                startPosition = TimeSpan.Zero;
            }
        }

        m_AnimationPlayer.Start(startPosition, bReverse);

        return true;
    }

    /// <summary>
    /// Returns false when no loaded animation is selected or the player is not running. Stopping
    /// keeps the current position, unlike Animation_Stop.
    /// </summary>
    public bool Animation_Pause()
    {
        DelayBeforeApplChangesTimer_Stop();

        if (null == this.SelectedAnimationData) return false;
        if (null == this.m_AnimationPlayer) return false;

        // do not add changes no undo\redo - this is general changes between player stop and player start
        if (!m_AnimationPlayer.IsStart)
            return false;
        m_AnimationPlayer.Stop();

        return true;
    }

    /// <summary>
    /// Stops the player if it is running and always moves it back to zero; returns true even when
    /// nothing was playing.
    /// </summary>
    public bool Animation_Stop()
    {
        DelayBeforeApplChangesTimer_Stop();

        if (null == this.SelectedAnimationData) return false;
        if (null == this.m_AnimationPlayer) return false;

        // do not add changes no undo\redo - this is general changes between player stop and player start
        if (m_AnimationPlayer.IsStart)
        {
            // if MOVIE recording, will be called event, but it wil not erase 
            m_AnimationPlayer.Stop();
        }
        Set_PlayerPosition(TimeSpan.Zero, true, false);

        return true;
    }

    /// <summary>
    /// Stops any playback, moves to zero or, for reverse, to the full duration, and only then
    /// starts recording from that point. The error text comes from the player when Record fails.
    /// </summary>
    public bool Animation_Record(bool bReverse, out string strDisplayError)
    {
        strDisplayError = string.Empty;
        DelayBeforeApplChangesTimer_Stop();

        if (null == this.SelectedAnimationData)
        {
            strDisplayError = Strings.Error_NoAnimationDataSelected;
            Logger.LogError("Selected animation data is null.");
            return false;
        }

        if (null == this.m_AnimationPlayer)
        {
            strDisplayError = Strings.VideoRecordingError;
            Logger.LogError("Animation player is null.");
            return false;
        }

        // do not add changes no undo\redo - this is general changes between player stop and player start
        if (m_AnimationPlayer.IsStart)
        {
            // if MOVIE recording, will be called event, but it wil not erase 
            m_AnimationPlayer.Stop();
        }

        TimeSpan startPosition = TimeSpan.Zero;
        if (bReverse) startPosition = this.SelectedAnimationData.Duration;
        Set_PlayerPosition(startPosition, true, false);

        bool bRecordingResult = m_AnimationPlayer.Record(startPosition, bReverse, out strDisplayError);

        return bRecordingResult;
    }

    void On_Player_StartStop(object? sender, EventArgs e)
    {
        if (null != this.On_SelectedAnimation_PlayerStartStop)
            this.On_SelectedAnimation_PlayerStartStop(this, null);
    }

    void On_Player_Complete(object? sender, RecordVideoCompleteResult recordVideoCompleteResult)
    {
        if (null != this.On_SelectedAnimation_PlayingComplete)
            this.On_SelectedAnimation_PlayingComplete(this, recordVideoCompleteResult);
    }

    /// <summary>
    /// Returns null whenever no loaded animation is selected, even though the camera wrapper itself
    /// may exist.
    /// </summary>
    AnimationObjectProperty? GetCameraPositionProperty()
    {
        if (null == this.SelectedAnimationData) return null;
        
        // get camera wrap object
        AnimationObjectWrap? cameraWrap = GetObjectWrap(AnimationUtils.CameraHandle);
        if (null == cameraWrap) return null;

        // get camera "CameraPosition" property
        Dictionary<PropertyID, AnimationObjectProperty?>? propertiesDict = cameraWrap.Properties;
        if (null == propertiesDict) return null;
        if (propertiesDict.ContainsKey(AnimationUtils.CameraPositionPropID)) return propertiesDict[AnimationUtils.CameraPositionPropID];
        
        return null;
    }

    /// <summary>
    /// Compares the live camera value with the value in the selected animation using object.Equals,
    /// so the result depends on the equality the boxed value type defines.
    /// </summary>
    public bool Calc_IsCurrCameraPosMatchesAnimData()
    {
        AnimationObjectProperty? animObjProp = GetCameraPositionProperty();
        if (null == animObjProp) return false;

        // get camera current position
        object? camPos1 = animObjProp.GetValue_FromOwnerObject();
        if (null == camPos1) return false;

        // get "CameraPosition" value from animation data
        object? camPos2 = null;
        if (!animObjProp.GetValue_FromAnimationData(out camPos2)) return false;
        if (null == camPos2) return false;

        // if not equal - return false
        if (!camPos1.Equals(camPos2)) return false;

        // there is no actions required - return true
        return true;
    }

    /// <summary>
    /// Copies the animation's camera value onto the live camera. The redraw is optional and still
    /// depends on the static redraw flag.
    /// </summary>
    public bool TakeCameraPosFromAnimation(bool bCallRedraw)
    {
        AnimationObjectProperty? animObjProp = GetCameraPositionProperty();
        if (null == animObjProp) return false;

        object? cameraPositionValue;
        if (!animObjProp.GetValue_FromAnimationData(out cameraPositionValue)) return false;
        if (null == cameraPositionValue) return false;

        bool bResult = animObjProp.SetValue_ToOwnerObject(cameraPositionValue);
        if (bCallRedraw)
        {
            RedrawObjectsAndCamera();
        }

        return bResult;
    }

    /// <summary>
    /// Takes the live camera value and stores it as a key frame of the selected animation's camera
    /// property.
    /// </summary>
    public bool SetCurrentCameraPosToAnimation()
    {
        AnimationObjectProperty? animObjProp = GetCameraPositionProperty();
        if (null == animObjProp) return false;

        // if not equal - set
        object? camPos = animObjProp.GetValue_FromOwnerObject();
        if (null == camPos) return false;
        if (!animObjProp.SetKeyFrameValue(camPos, true)) return false;

        return true;
    }

    /// <summary>
    /// Stores the command before terminating the jig, so InputCommand already holds it when the jig
    /// ends.
    /// </summary>
    public bool Async_SelectTranslation()
    {
        if (null == m_ExternalInputJig) return false;
        m_InputCommand = eInputCommand.eCommand_Translation;
        m_ExternalInputJig.Terminate();
        return true;
    }

    /// <summary>
    /// Works only on an assembly scheme. For each selected entity it includes the translation
    /// property, defaulting to the cached original transform, and keys the current absolute
    /// transform. The finally block records an undo state whenever requested, even after an early
    /// false return.
    /// </summary>
    public bool RunTranslationCommand(bool bAddStateToUndoRedoColl)
        {
            try
            {
                m_InputCommand = eInputCommand.eNone;

                if (null == this.SelectedAnimationData) return false;
                if (!this.SelectedAnimationData.IsItAssemblyScheme) return false;
                DelayBeforeApplChangesTimer_Stop();

                // select input data
                // select objects
                List<McObjectId>? objectsIDSList = null;
                Vector3d startSelMovingPoint = default;
                if (!Service.SelectTranslationData(ref objectsIDSList, ref startSelMovingPoint)) return false;
                if (null == objectsIDSList) return false;

                // for each object
                foreach (McObjectId objID in objectsIDSList)
                {
                    McEntity? selectedEntity = objID.GetObjectOfType<McEntity>();
                    if ((null == selectedEntity) || (null == selectedEntity.DbEntity))
                    {
                        // skip all muliparts now?
                        continue;
                    }

                    AnimationObjectWrap? objectWrap = GetObjectWrap(objID);
                    if (null == objectWrap) continue;

                    // get property of type "assembly scheme transformation"
                    PropertyID? translationPropID = AnimationCore.PropertyID.CreateInstance(objID.Handle, PropertyID.ePropertyOwnerType.McEntity, AnimationUtils.PropSysName_AssemblyScheme_Translation);
                    if (null == translationPropID) continue;
                    AnimationObjectProperty? translationAnimObjProp = objectWrap.GetProperty(translationPropID);
                    if (null == translationAnimObjProp) continue;

                    // 2. ADD DEFAULT VALUE TO ANIMATION
                    // IF PROPERTY NOT INCLUDED IN ANIMATION
                    if (!translationAnimObjProp.IsIncludedInAnimation)
                    {
                        // add property value to animation
                        // filled with default values
                        Matrix3d entityAbsMatrix;
                        Get_AbsTfmMatrix_WithoutChanges(objectWrap.ObjectHandle, out entityAbsMatrix);
                        PropertyTrackValue_Matrix3d defPropTrackValueMatrix3d = new PropertyTrackValue_Matrix3d(entityAbsMatrix);
                        translationAnimObjProp.AddPropertyToAnimation(defPropTrackValueMatrix3d, defPropTrackValueMatrix3d);
                    }

                    // add one keyframe
                    Matrix3d entityFinalTransformation = AnimationUtils.GetAbsTransform(selectedEntity);
                    translationAnimObjProp.SetKeyFrameValue(entityFinalTransformation, false);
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
    /// Same pattern as Async_SelectTranslation, but requests the rotation command.
    /// </summary>
    public bool Async_SelectRotation()
    {
        if (null == m_ExternalInputJig) return false;
        m_InputCommand = eInputCommand.eCommand_Rotate;
        m_ExternalInputJig.Terminate();
        return true;
    }

    /// <summary>
    /// Works only on an assembly scheme. It defaults each selected entity's rotation track to its
    /// cached original transform, then keys a rotation around the picked axis by the picked angle.
    /// As with translation, an undo state is recorded in finally whenever requested.
    /// </summary>
    public bool RunRotationCommand(bool bAddStateToUndoRedoColl)
    {
        try
        {
            m_InputCommand = eInputCommand.eNone;

            if (null == this.SelectedAnimationData) return false;
            if (!this.SelectedAnimationData.IsItAssemblyScheme) return false;
            DelayBeforeApplChangesTimer_Stop();

            // get objects and rotation data
            List<McObjectId>? objectsIDSList;
            Line3d rotationAxis;
            double rotationAngle;
            if (!Service.SelectRotationData(out objectsIDSList, out rotationAxis, out rotationAngle)) return false;
            if (null == objectsIDSList) return false;

            // for each object
            foreach (McObjectId objID in objectsIDSList)
            {
                McEntity? selectedEntity = objID.GetObjectOfType<McEntity>();
                if ((null == selectedEntity) || (null == selectedEntity.DbEntity))
                {
                    // skip all muliparts now?
                    continue;
                }

                AnimationObjectWrap? objectWrap = GetObjectWrap(objID);
                if (null == objectWrap) continue;
                PropertyID? rotationPropID = AnimationCore.PropertyID.CreateInstance(objectWrap.ObjectHandle, PropertyID.ePropertyOwnerType.McEntity, AnimationUtils.PropSysName_AssemblyScheme_Rotation);
                if (null == rotationPropID) continue;
                AnimationObjectProperty? rotationAnimObjProp = objectWrap.GetProperty(rotationPropID);
                if (null == rotationAnimObjProp) continue;

                // 2. ADD DEFAULT VALUE TO ANIMATION
                // IF PROPERTY NOT INCLUDED IN ANIMATION
                Matrix3d entityAbsMatrix;
                // Fetched before the inclusion check because the same original matrix feeds both
                // the default track value and the key frame built below.
                Get_AbsTfmMatrix_WithoutChanges(objectWrap.ObjectHandle, out entityAbsMatrix);
                if (!rotationAnimObjProp.IsIncludedInAnimation)
                {
                    // add property value to animation
                    // filled with default values
                    PropertyTrackValue_Rotation defPropTrackValueRotation = new PropertyTrackValue_Rotation(new RotationValue(entityAbsMatrix));
                    rotationAnimObjProp.AddPropertyToAnimation(defPropTrackValueRotation, defPropTrackValueRotation);
                }

                // 3. ENSURE THAT WHEN APPLIED
                // THIS CHANGES WIL NOT CHANGE OBJECT ABS TFM MATRIX
                Matrix3d entityLocalMatrix = AnimationUtils.GetAbsTransform(selectedEntity);
                // The inverse of the entity's current absolute transform maps world coordinates
                // into its current frame, so the picked axis is stored relative to the entity
                // rather than the world.
                Matrix3d matrixToEntityLocal = entityLocalMatrix.Inverse();
                Line3d local_rotationAxis = rotationAxis;
                local_rotationAxis.TransformBy(matrixToEntityLocal);

                RotationValue entityRotationValue = new RotationValue(local_rotationAxis, rotationAngle, entityAbsMatrix);
                rotationAnimObjProp.SetKeyFrameValue(entityRotationValue, false);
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
    /// Refuses at position zero or before, while playing, or when a key frame already exists at the
    /// position. The new key frame takes the value interpolated at that time, so adding it leaves
    /// the motion unchanged. No undo state is recorded here.
    /// </summary>
    public bool AddKeyFrame(long ownerHandle, PropertyID propID, bool bSelectKeyFrame)
    {
        Animation_Pause();
        DelayBeforeApplChangesTimer_Stop();

        if (null == propID) return false;
        if (null == this.SelectedAnimationData) return false;
        if (this.SelectedAnimation_PlayerPosition <= TimeSpan.Zero) return false;
        if ((null != this.m_AnimationPlayer) && (this.m_AnimationPlayer.IsStart)) return false;

        PropertyTrack? propertyTrack = this.SelectedAnimationData.GetPropertyTrack(propID);
        if (null == propertyTrack) return false;

        PropertyTrackValue? keyFrameValue;
        // A true result means a key frame already sits at this time, and a duplicate is refused.
        if (propertyTrack.GetKeyFrameValue(this.SelectedAnimation_PlayerPosition, out keyFrameValue)) return false;
        if (null != keyFrameValue) return false;

        PropertyTrackValue? propValue;
        if (!propertyTrack.CalculatePropertyValue(this.SelectedAnimation_PlayerPosition, out propValue)) return false;

        if (!propertyTrack.AddKeyFrame(this.SelectedAnimation_PlayerPosition, propValue))
            return false;

        // select
        if (bSelectKeyFrame)
        {
            // The index is looked up after insertion, because adding a key frame can shift the
            // indices of later ones.
            Int32 keyFrameIndex;
            if (!propertyTrack.GetKeyFrameIndex(this.SelectedAnimation_PlayerPosition, out keyFrameIndex)) return false;
            if (!this.SelectedAnimationData.Is_KeyFrame_Selected(ownerHandle, propID, keyFrameIndex))
                this.SelectedAnimationData.Set_Is_KeyFrame_Selected(ownerHandle, propID, keyFrameIndex, true);
        }

        return true;
    }

    /// <summary>
    /// Passes the index straight to the track, and records no undo state.
    /// </summary>
    public bool DeleteKeyFrame(PropertyID propID, Int32 iKeyFrameIndex)
    {
        Animation_Pause();
        DelayBeforeApplChangesTimer_Stop();

        if (null == propID) return false;
        if (null == this.SelectedAnimationData) return false;

        PropertyTrack? propertyTrack = this.SelectedAnimationData.GetPropertyTrack(propID);
        if (null == propertyTrack) return false;

        return propertyTrack.DeleteKeyFrame(iKeyFrameIndex);
    }

    #region --- WRITE\READ TO DATABASE

    /// <summary>
    /// Writes a version 1.0 block holding the handle counter, the selected handle and the entry
    /// count. Each entry follows with its handle and name and then its data. A proxy writes itself
    /// into the outer stream, while loaded data is written to its own McStream and nested with
    /// PutStream; read() expects one nested stream per entry in both cases.
    /// </summary>
    hresult write(McStream stream)
    {
        if (!stream.PutVersion(1, 0))
            return hresult.e_fail;

        if (!stream.PutI64(m_AnimationDataUniqueHandle))
            return hresult.e_fail;

        if (!stream.PutI64(m_SelectedAnimationDataHandle))
            return hresult.e_fail;

        // save animation data
        List<IDocumentAnimationData> animationsDataList = new List<IDocumentAnimationData>();
        if (null != m_AnimationsDataDict)
        {
            foreach (IDocumentAnimationData item in m_AnimationsDataDict.Values)
            {
                if (null == item) continue;
                animationsDataList.Add(item);
            }
        }
        // The count is taken after null entries are filtered out, so it matches the number of
        // entries actually written.
        int animationsDataListCount = animationsDataList.Count;
        if (!stream.PutInt(animationsDataListCount))
            return hresult.e_fail;

        // for each animationData
        foreach (IDocumentAnimationData animationData in animationsDataList)
        {
            if (!stream.PutI64(animationData.Handle))
                return hresult.e_fail;

            if (!stream.PutString(animationData.Name))
                return hresult.e_fail;

            if (animationData.IsItProxy)
            {
                hresult hr = animationData.write(stream);
                if (hr.IsFailure())
                    return hr;
            }
            else
            {
                McStream animationDataStream = new McStream();
                hresult writeResult = animationData.write(animationDataStream);
                if (writeResult.IsFailure()) return writeResult;
                if (!stream.PutStream(animationDataStream)) return hresult.e_fail;
            }
        }

        if (!stream.WriteVersionBlockEnd())
            return hresult.e_fail;

        return hresult.s_ok;
    }

    /// <summary>
    /// Resets the selection, counter and dictionary before validating anything, so a failed read
    /// leaves no animations and no selection. Entries whose data reports the unsupported-version
    /// result are kept as proxies holding their raw stream, which lets them survive the next write.
    /// A dangling selected handle is repaired at the end.
    /// </summary>
    hresult read(McStream stream)
    {
        // init first
        this.m_SelectedAnimationDataHandle = AnimationUtils.NonInitializedHandle;
        this.m_AnimationDataUniqueHandle = AnimationUtils.NonInitializedHandle;
        this.m_AnimationsDataDict.Clear();

        if (null == stream) return hresult.e_fail;

        short cVer = 0, cVerMin = 0;
        if (!stream.ReadVersionBlockStart(ref cVer, ref cVerMin))
            return hresult.e_fail;
        // Only the major version is checked; the minor version is read but not compared.
        if (cVer != 1)
            return VersionNotSupportedResult;

        if (!stream.GetI64(out m_AnimationDataUniqueHandle))
            return hresult.e_fail;

        if (!stream.GetI64(out m_SelectedAnimationDataHandle))
            return hresult.e_fail;

        int animationsDataCount;
        if (!stream.GetInt(out animationsDataCount))
            return hresult.e_fail;

        for (int index = 0; index < animationsDataCount; ++index)
        {
            long handle;
            if (!stream.GetI64(out handle))
                return hresult.e_fail;

            string? name = null;
            if (!stream.GetString(ref name))
                return hresult.e_fail;

            McStream? animationDataStream = null;
            if (!stream.GetStream(ref animationDataStream))
                return hresult.e_fail;
            if (null == animationDataStream) return hresult.e_fail;

            AnimationData? newAnimationData;
            // For loaded entries the handle comes from the nested data; the handle and name read
            // from the outer stream are used only to build proxies.
            hresult readResult = AnimationData.CreateInstance(animationDataStream, out newAnimationData);
            if (VersionNotSupportedResult == readResult)
            {
                ProxyAnimationData newProxyAnimationData = new ProxyAnimationData(handle, name, animationDataStream);
                m_AnimationsDataDict.Add(newProxyAnimationData.Handle, newProxyAnimationData);
            }
            else
            {
                if (readResult.IsFailure())
                    return readResult;

                // check for collision
                if (m_AnimationsDataDict.ContainsKey(newAnimationData.Handle))
                {
                    // newAnimationData have collected handle! replace it!
                    Logger.LogError("Collision while reading animation data from stream: animations dictionary already contains handle \"{0}\"", newAnimationData.Handle);
                    newAnimationData.SetHandle(GenerateUniqueAnimationHandle());
                }

                m_AnimationsDataDict.Add(newAnimationData.Handle, newAnimationData);
            }
        }

        if (!stream.ReadVersionBlockEnd())
            return hresult.e_fail;

        CheckAnimationSelection();

        return hresult.s_ok;
    }

    #endregion

    #endregion
    #region --- IDISPOSABLE
    /// <summary>
    /// Suppresses finalization after the managed path, so the finalizer's rollback does not run a
    /// second time.
    /// </summary>
    public void Dispose()
    {
        Dispose(true);
        System.GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Guards against repeated disposal, so the player and the undo point are released at most
    /// once.
    /// </summary>
    bool m_bDisposed = false;
    /// <summary>
    /// Disposes the player only when called through Dispose(). An open undo point is rolled back on
    /// both paths, so preview edits to the sheet are reverted when the manager goes away.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (false == m_bDisposed)
        {
            if ((null != m_AnimationPlayer) && (disposing))
            {
                m_AnimationPlayer.Dispose();
                m_AnimationPlayer = null;
            }

            if (null != m_UndoPoint)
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

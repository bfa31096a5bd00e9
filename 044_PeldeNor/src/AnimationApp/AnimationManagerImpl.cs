/*
 * Keeps the animation data of one document in memory, loads it lazily from a named binary blob on
 * the top-level document, and writes it back only after a change has been marked. Most public
 * methods start with ReadAnimationData, which loads once and then does nothing until ClearCache
 * resets the cache. Three flags hold the shared state of that cycle: read required, read failed,
 * and data changed. Handle-based calls find a record through GetAnimationData and then read or
 * edit it. Drawing runs through the private DrawScene, which prepares scene info, builds the scene
 * and then redraws objects, camera and trajectory polylines. Results are hresult values: S_OK for
 * success, s_False when there is nothing to do or no value, and E_FAIL for errors.
 */
using System;
using System.Reflection;
using System.Collections.Generic;

using Pelvira;
using Pelvira.Animation3D;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;

using PeldeNor.AnimationCore;

namespace PeldeNor.AnimationApp
{
    /// <summary>
    /// One instance serves the document whose identifier is given to the constructor. The animation
    /// records, object wrappers and transient graphics it holds all belong to that document.
    /// </summary>
    public class AnimationManagerImpl : IPeldeNorManager_NET
    {
		#region Поля и конструкторы
		/// <summary>
		/// Used to look up the document and its TopDoc on every read and write, and passed as the
		/// sheet identifier when a scene is drawn from public calls.
		/// </summary>
		private McObjectId m_DocID = McObjectId.Null;
        /// <summary>
        /// Set to true at the start of every read and reset only when the stored data parses or
        /// when there is no stored data. While it is true, queries return E_FAIL, MarkDataChanged
        /// ignores edits and WriteAnimationData refuses, so data from a failed read is never
        /// written back.
        /// </summary>
        private bool m_bReadingAnimationDataError = false;
        /// <summary>
        /// True at construction and after ClearCache. ReadAnimationData clears it before reading,
        /// so a failed read is not retried until ClearCache runs. WriteAnimationData returns
        /// s_False while it is true, because nothing has been loaded.
        /// </summary>
        private bool m_bReadAnimationDataRequired = true;
        /// <summary>
        /// Dirty flag. MarkDataChanged sets it. A successful write, the start of a read and
        /// ClearCache reset it. WriteAnimationData returns s_False while it is false.
        /// </summary>
        private bool m_bWasAnimationDataChanged = false;

        /// <summary>
        /// Holds the records, keyed by handle, together with the active assembly scheme handle and
        /// the last stored scene trajectories. It is filled by read and emptied by ClearCache.
        /// </summary>
        private DocumentAnimationData m_DocumentAnimationData = new DocumentAnimationData();
        /// <summary>
        /// Holds wrappers for the document's objects. It is also passed to the private DrawScene as
        /// both the supported-info source and the object manager.
        /// </summary>
        private AnimationObjectsManager m_ObjectManager = new AnimationObjectsManager();
        /// <summary>
        /// Shows or removes the trajectory polylines drawn on top of the scene.
        /// </summary>
        private TransientGraphicsManager m_GraphicsManager = new TransientGraphicsManager();

        /// <summary>
        /// Stores only the identifier. No data is read here, so the first method that needs data
        /// triggers the load.
        /// </summary>
        public AnimationManagerImpl(McObjectId docID)
        {
            m_DocID = docID;
        }

        /// <summary>
        /// Lazy-load guard shared by most public methods. It does nothing after the first call
        /// until ClearCache sets the required flag again.
        /// </summary>
        private void ReadAnimationData()
        {
            if (m_bReadAnimationDataRequired == false)
            {
                return;
            }
            // The flag is cleared before the read. A failed read therefore stays failed, and every
            // later call sees the error flag instead of reading again.
            m_bReadAnimationDataRequired = false;

            // The failure is only logged. Callers detect it through m_bReadingAnimationDataError,
            // not through a return value.
            hresult hr = _ReadAnimationData();
            if (hr != hresult.S_OK)
            {
                Logger.LogError($"AnimationManagerImpl.ReadAnimationData() error.");
                return;
            }

            return;
        }

        /// <summary>
        /// Loads the record data from the top document's binary blob and then reads the object
        /// wrappers. Every early return before the last steps leaves the error flag set.
        /// </summary>
        private hresult _ReadAnimationData()
        {
            // A fresh read starts clean. Earlier dirty state is dropped because the in-memory data
            // is about to be replaced.
            m_bWasAnimationDataChanged = false;
            // The flag is set pessimistically, so that any exit before the parse succeeds counts
            // as a read error.
            m_bReadingAnimationDataError = true;
            if (m_DocumentAnimationData == null)
            {
                return hresult.E_FAIL;
            }

            McDocument? doc = McDocumentsManager.GetDocument(m_DocID);
            if (doc == null)
            {
                return hresult.E_FAIL;
            }
            McDocument? topDoc = doc.TopDoc;
            if (topDoc == null)
            {
                return hresult.E_FAIL;
            }
            // The blob is read from the top-level document, not from doc itself, and under the
            // same name that WriteAnimationData uses.
            McStream? stream = McStream.FromRawData(topDoc.ReadBynaryData(AnimationUtils.DocumentAnimationBinaryDataName));
            // No stream means there is no stored animation data. That is not an error: the error
            // flag is cleared and s_False is returned. The object manager is not filled in this
            // case.
            if (stream == null)
            {
                m_bReadingAnimationDataError = false;
                return hresult.s_False;
            }
            // Parses the stream into the existing data object. A non-S_OK result is passed up
            // unchanged, and the error flag stays set.
            hresult hr = m_DocumentAnimationData.read(m_DocID, stream);
            if (hr != hresult.S_OK)
            {
                return hr;
            }
            // The error flag is cleared as soon as the records parse, before the objects are read.
            // Object reading therefore never sets it.
            m_bReadingAnimationDataError = false;

            m_ObjectManager.ReadObjectsFromDocument(topDoc, false);

            return hresult.S_OK;
        }

        /// <summary>
        /// Sets the dirty flag unless the last read failed. Setting an already set flag has no
        /// further effect.
        /// </summary>
        private void MarkDataChanged()
        {
            if (m_bReadingAnimationDataError)
            {
                return;
            }
            if (m_bWasAnimationDataChanged)
            {
                return;
            }
            m_bWasAnimationDataChanged = true;
        }

        /// <summary>
        /// Redraws the objects and camera of the document found by sheetID, then refreshes the
        /// trajectory graphics. Passing null for objPathDict is how callers remove trajectory lines
        /// after a create, delete or clear.
        /// </summary>
        private void RedrawObjectsAndCamera(McObjectId sheetID, IReadOnlyDictionary<long, Polyline3d>? objPathDict)
        {
            // The looked-up document is passed on even if it is null. No check is made here.
            McDocument? doc = McDocumentsManager.GetDocument(sheetID);
            AnimationObjectsManager.RedrawObjectsAndCamera(doc);
            if (objPathDict != null)
            {
                m_GraphicsManager.Display(objPathDict);
            }
            else
            {
                m_GraphicsManager.Clear();
            }
            return;
        }

        /// <summary>
        /// Returns E_FAIL only when there is no graphics manager. HideTemporaryGraphics discards
        /// the result.
        /// </summary>
        private hresult _ClearTrajectoryGraphics()
        {
            if (m_GraphicsManager == null)
            {
                return hresult.E_FAIL;
            }
            m_GraphicsManager.Clear();
            return hresult.S_OK;
        }
        #endregion

        /*************************************************************************** IPeldeNorManager_NET */

        public McObjectId GetDocumentID()
        {
            return m_DocID;
        }

        /// <summary>
        /// Serializes the records to the top document's blob only when data is loaded, marked
        /// changed and free of read errors. The order of the checks decides the result: nothing
        /// loaded or nothing changed gives s_False, and a read error gives E_FAIL.
        /// </summary>
        public hresult WriteAnimationData()
        {
            if (m_bReadAnimationDataRequired == true)
            {
                return hresult.s_False;
            }
            if (m_bWasAnimationDataChanged == false)
            {
                return hresult.s_False;
            }
            if (m_bReadingAnimationDataError)
            {
                return hresult.E_FAIL;
            }
            if (m_DocumentAnimationData == null)
            {
                return hresult.E_FAIL;
            }

            McDocument? doc = McDocumentsManager.GetDocument(m_DocID);
            if (doc == null)
            {
                return hresult.E_FAIL;
            }
            McDocument? topDoc = doc.TopDoc;
            if (topDoc == null)
            {
                return hresult.E_FAIL;
            }

            // A new stream receives the serialized records. Its raw bytes are then stored under
            // the blob name that _ReadAnimationData reads.
            McStream stream = new McStream();
            hresult hr = m_DocumentAnimationData.write(stream);
            if (hr != hresult.S_OK)
            {
                return hr;
            }

            stream.GetRawData(out byte[] data);
            bool bRes = topDoc.WriteBynaryData(AnimationUtils.DocumentAnimationBinaryDataName, data);
            if (bRes == false)
            {
                return hresult.E_FAIL;
            }

            // The dirty flag is cleared only after a successful store. A failed write leaves it
            // set, so a later call tries again.
            m_bWasAnimationDataChanged = false;

            return hresult.S_OK;
        }

        /// <summary>
        /// Drops all loaded data and resets the flags, so that the next data call reads the blob
        /// again. Changes that were not written are discarded, because the dirty flag is cleared
        /// without a write.
        /// </summary>
        public void ClearCache()
        {
            m_bReadAnimationDataRequired = true;
            m_bReadingAnimationDataError = false;
            m_bWasAnimationDataChanged = false;

            m_DocumentAnimationData.Clear();
            m_ObjectManager.Clear();

            return;
        }

        /// <summary>
        /// Draws the active assembly scheme at its stored player position. It returns silently when
        /// nothing is active, the lookup fails or the active record is not an assembly scheme. The
        /// draw result is ignored.
        /// </summary>
        public void RedrawActiveAssemblySchemeScene()
        {
            ReadAnimationData();
            if (m_bReadingAnimationDataError)
            {
                return;
            }
            if (m_DocumentAnimationData == null)
            {
                return;
            }

            bool bRes = m_DocumentAnimationData.GetAnimationData(
                                                               m_DocumentAnimationData.ActiveAssemblySchemeHandle,
                                                               out IAnimationDataWrapper AnimationDataWrapper
                                                                );
            if (bRes == false || AnimationDataWrapper == null || AnimationDataWrapper.Data == null ||
                AnimationCore.AnimationData.eAnimationDataType.eAssemblyScheme != AnimationDataWrapper.Data.DataType)
            {
                return;
            }

            DrawScene(
                      AnimationDataWrapper.Data,
                      AnimationDataWrapper.Data.PlayerPosition.TotalSeconds,
                      m_DocID,
                      m_ObjectManager,
                      m_ObjectManager
                      );
            return;
        }

        public void HideTemporaryGraphics()
        {
            _ClearTrajectoryGraphics();
            return;
        }

        /// <summary>
        /// Redraws objects and camera with the trajectories that the last successful DrawScene
        /// stored. A null dictionary from the data clears the trajectory lines instead.
        /// </summary>
        public void RedrawTemporaryGraphics()
        {
            ReadAnimationData();
            if (m_bReadingAnimationDataError)
            {
                return;
            }
            if (m_DocumentAnimationData == null)
            {
                return;
            }

            IReadOnlyDictionary<long, Polyline3d>? objPathDict = m_DocumentAnimationData.AnimationApi_GetSceneObjectsTrajectory();
            RedrawObjectsAndCamera(m_DocID, objPathDict);

            return;
        }

        /// <summary>
        /// The out list is always created, so callers get an empty list on any failure. The handles
        /// are copied into it, so the caller's list is separate from the list the data returned.
        /// </summary>
        public hresult GetAnimationDataHandles(out List<long> animationDataHandlesArr)
        {
            ReadAnimationData();

            animationDataHandlesArr = new List<long>();
            if (m_bReadingAnimationDataError)
            {
                return hresult.E_FAIL;
            }
            if (m_DocumentAnimationData == null)
            {
                return hresult.E_FAIL;
            }
            List<long> animationDataHandlesList = m_DocumentAnimationData.GetAnimationDataHandles();
            if (animationDataHandlesList == null)
            {
                return hresult.E_FAIL;
            }
            animationDataHandlesArr.AddRange(animationDataHandlesList);

            return hresult.S_OK;
        }

        /// <summary>
        /// Writes pending changes before passing the handle to the editor. The write result is
        /// ignored, and it is s_False when nothing changed.
        /// </summary>
        public hresult Edit(long animationDataHandle)
        {
            WriteAnimationData();
            return Initializator.Edit3dAnimation(animationDataHandle);
        }

        /// <summary>
        /// Creates a new assembly scheme record, either as an explosion scheme or as a default
        /// animation. The new handle is returned only on success and stays NonInitializedHandle
        /// otherwise.
        /// </summary>
        public hresult CreateAssemblyScheme(bool bExplosion, out long animationDataHandle)
        {
            ReadAnimationData();
            animationDataHandle = AnimationUtils.NonInitializedHandle;
            if (m_bReadingAnimationDataError)
            {
                return hresult.E_FAIL;
            }
            if (m_DocumentAnimationData == null)
            {
                return hresult.E_FAIL;
            }

            // The scene is restored and redrawn without trajectory lines before the new record is
            // built.
            bool bRes = m_DocumentAnimationData.AnimationAPI_RestoreScene(false);

            RedrawObjectsAndCamera(m_DocID, null);

            if (bExplosion)
            {
                // Initializator supplies the objects, center point, three angles and change
                // duration. A refusal ends the call with E_FAIL.
                bRes = Initializator.CreateDiversityScheme(null, out List<McObjectId> diversityObjIDs,
                    out Point3d center, out double angleX, out double angleY, out double angleZ, out TimeSpan changeDuration);
                if (bRes == false)
                {
                    return hresult.E_FAIL;
                }

                // The data is marked changed only after the record has been created, so a failed
                // creation leaves the dirty flag as it was.
                bRes = m_DocumentAnimationData.CreateDiversityScheme(out long handle, m_ObjectManager,
                    diversityObjIDs, center, angleX, angleY, angleZ, changeDuration);
                if (bRes)
                {
                    MarkDataChanged();
                    animationDataHandle = handle;
                    return hresult.S_OK;
                }
            }
            else
            {
                // Builds the default record from the objects known to m_ObjectManager.
                bRes = m_DocumentAnimationData.CreateDefaultAnimation(true, m_ObjectManager, out long handle);
                if (bRes)
                {
                    MarkDataChanged();
                    animationDataHandle = handle;
                    return hresult.S_OK;
                }
            }

            return hresult.E_FAIL;
        }

        /// <summary>
        /// Removes a record by handle. On success it redraws without trajectory lines.
        /// </summary>
        public hresult Delete(long animationDataHandle)
        {
            ReadAnimationData();
            if (m_bReadingAnimationDataError)
            {
                return hresult.E_FAIL;
            }
            if (m_DocumentAnimationData == null)
            {
                return hresult.E_FAIL;
            }

            // The mark is set before the deletion, so it stays set whether or not DeleteAnimation
            // succeeds.
            MarkDataChanged();
            bool bRes = m_DocumentAnimationData.DeleteAnimation(animationDataHandle);
            if (bRes)
            {
                RedrawObjectsAndCamera(m_DocID, null);
                return hresult.S_OK;
            }

            return hresult.E_FAIL;
        }

        /// <summary>
        /// Returns S_OK with whatever handle the data holds, including when no scheme is active.
        /// </summary>
        public hresult GetActiveAssemblyScheme(out long activeAnimationDataHandle)
        {
            ReadAnimationData();
            activeAnimationDataHandle = AnimationUtils.NonInitializedHandle;
            if (m_bReadingAnimationDataError)
            {
                return hresult.E_FAIL;
            }
            if (m_DocumentAnimationData == null)
            {
                return hresult.E_FAIL;
            }

            activeAnimationDataHandle = m_DocumentAnimationData.ActiveAssemblySchemeHandle;
            return hresult.S_OK;
        }

        /// <summary>
        /// Makes a record the active assembly scheme and can draw it at its stored player position.
        /// Only records whose data type is an assembly scheme are accepted.
        /// </summary>
        public hresult SetActiveAssemblyScheme(long activeAnimationDataHandle, bool bDrawSceneAtCurrPos)
        {
            ReadAnimationData();
            if (m_bReadingAnimationDataError)
            {
                return hresult.E_FAIL;
            }
            if (m_DocumentAnimationData == null)
            {
                return hresult.E_FAIL;
            }

            // The change is marked before the record is validated, so the mark stays even when
            // E_FAIL follows.
            MarkDataChanged();
            bool bRes = m_DocumentAnimationData.GetAnimationData(activeAnimationDataHandle, out IAnimationDataWrapper AnimationDataWrapper);
            if (bRes == false || AnimationDataWrapper == null || AnimationDataWrapper.Data == null ||
                AnimationCore.AnimationData.eAnimationDataType.eAssemblyScheme != AnimationDataWrapper.Data.DataType)
            {
                return hresult.E_FAIL;
            }

            bRes = m_DocumentAnimationData.SetActiveAssemblySchemeHandle(activeAnimationDataHandle);
            if (bRes)
            {
                // A draw happens only after a successful switch and with bDrawSceneAtCurrPos set.
                // In every other case the method falls through to S_OK.
                if (bDrawSceneAtCurrPos)
                {
                    // The record is fetched again after the switch, and its player position is
                    // used as the draw time.
                    bRes = m_DocumentAnimationData.GetAnimationData(activeAnimationDataHandle, out IAnimationDataWrapper AnimationDataWrapper2);
                    
                    if (bRes == false || AnimationDataWrapper2 == null || AnimationDataWrapper2.Data == null)
                    {
                        return hresult.E_FAIL;
                    }

                    return DrawScene(
                                    AnimationDataWrapper2.Data,
                                    AnimationDataWrapper2.Data.PlayerPosition.TotalSeconds,
                                    m_DocID,
                                    m_ObjectManager,
                                    m_ObjectManager
                                    );
                }
            }

            return hresult.S_OK;
        }

        /// <summary>
        /// Clears the active scheme handle and redraws the scene without trajectory lines.
        /// </summary>
        public hresult ClearActiveAssemblyScheme()
        {
            ReadAnimationData();
            if (m_bReadingAnimationDataError)
            {
                return hresult.E_FAIL;
            }
            if (m_DocumentAnimationData == null)
            {
                return hresult.E_FAIL;
            }

            MarkDataChanged();
            m_DocumentAnimationData.ClearActiveAssemblySchemeHandle();

            RedrawObjectsAndCamera(m_DocID, null);

            return hresult.S_OK;
        }

        /// <summary>
        /// Unlike most handle queries, this needs only the wrapper and not its Data, so it also
        /// answers for proxy records.
        /// </summary>
        public hresult IsProxy(long animationDataHandle, out bool isProxy)
        {
            ReadAnimationData();
            isProxy = false;
            if (m_bReadingAnimationDataError)
            {
                return hresult.E_FAIL;
            }
            if (m_DocumentAnimationData == null)
            {
                return hresult.E_FAIL;
            }

            bool bRes = m_DocumentAnimationData.GetAnimationData(animationDataHandle, out IAnimationDataWrapper AnimationDataWrapper);
            if (bRes == false || AnimationDataWrapper == null)
            {
                return hresult.E_FAIL;
            }
            isProxy = AnimationDataWrapper.IsItProxy;

            return hresult.S_OK;
        }

        /// <summary>
        /// Maps the core data-type enum to the interface enum. Proxy records and unmapped values
        /// give E_FAIL, and the out value then stays eUnknown.
        /// </summary>
        public hresult GetAnimationType(long animationDataHandle, out AnimationDataType animationDataType)
        {
            ReadAnimationData();
            animationDataType = AnimationDataType.eUnknown;
            if (m_bReadingAnimationDataError)
            {
                return hresult.E_FAIL;
            }
            if (m_DocumentAnimationData == null)
            {
                return hresult.E_FAIL;
            }

            bool bRes = m_DocumentAnimationData.GetAnimationData(animationDataHandle, out IAnimationDataWrapper? AnimationDataWrapper);
            if (bRes == false || AnimationDataWrapper == null || AnimationDataWrapper.Data == null)
            {
                return hresult.E_FAIL;
            }

            if (AnimationDataWrapper.IsItProxy)
            {
                return hresult.E_FAIL;
            }

            switch (AnimationDataWrapper.Data.DataType)
            {
                case AnimationCore.AnimationData.eAnimationDataType.eUnknown:
                    animationDataType = AnimationDataType.eUnknown;
                    break;
                case AnimationCore.AnimationData.eAnimationDataType.eAnimation:
                    animationDataType = AnimationDataType.eAnimation;
                    break;
                case AnimationCore.AnimationData.eAnimationDataType.eAssemblyScheme:
                    animationDataType = AnimationDataType.eAssemblyScheme;
                    break;
                default:
                    return hresult.E_FAIL;
            }

            return hresult.S_OK;
        }

        /// <summary>
        /// Reads the name from the wrapper without rejecting proxies, so proxy records can also be
        /// named in a user interface.
        /// </summary>
        public hresult GetName(long animationDataHandle, out string strName)
        {
            ReadAnimationData();
            strName = string.Empty;
            if (m_bReadingAnimationDataError)
            {
                return hresult.E_FAIL;
            }
            if (m_DocumentAnimationData == null)
            {
                return hresult.E_FAIL;
            }

            bool bRes = m_DocumentAnimationData.GetAnimationData(animationDataHandle, out IAnimationDataWrapper? AnimationDataWrapper);
            if (bRes == false || AnimationDataWrapper == null)
            {
                return hresult.E_FAIL;
            }
            strName = AnimationDataWrapper.Name;

            return hresult.S_OK;
        }

        /// <summary>
        /// Writes the new name to the record's Data. Proxy records are refused. No check is made on
        /// the string.
        /// </summary>
        public hresult SetName(long animationDataHandle, string strNewName)
        {
            ReadAnimationData();
            if (m_bReadingAnimationDataError)
            {
                return hresult.E_FAIL;
            }
            if (m_DocumentAnimationData == null)
            {
                return hresult.E_FAIL;
            }

            bool bRes = m_DocumentAnimationData.GetAnimationData(animationDataHandle, out IAnimationDataWrapper? AnimationDataWrapper);
            if (bRes == false || AnimationDataWrapper == null || AnimationDataWrapper.Data == null)
            {
                return hresult.E_FAIL;
            }
            if (AnimationDataWrapper.IsItProxy)
            {
                return hresult.E_FAIL;
            }

            MarkDataChanged();
            AnimationDataWrapper.Data.Name = strNewName;

            return hresult.S_OK;
        }

        /// <summary>
        /// Both out values stay 0.0 on any failure, so a caller must check the hresult before using
        /// them.
        /// </summary>
        public hresult GetTimelineInfo(long animationDataHandle, out double currPosSeconds, out double totalDurationSeconds)
        {
            ReadAnimationData();
            currPosSeconds = 0.0;
            totalDurationSeconds = 0.0;
            if (m_bReadingAnimationDataError)
            {
                return hresult.E_FAIL;
            }
            if (m_DocumentAnimationData == null)
            {
                return hresult.E_FAIL;
            }

            bool bRes = m_DocumentAnimationData.GetAnimationData(animationDataHandle, out IAnimationDataWrapper AnimationDataWrapper);
            if (bRes == false || AnimationDataWrapper == null || AnimationDataWrapper.Data == null)
            {
                return hresult.E_FAIL;
            }
            if (AnimationDataWrapper.IsItProxy)
            {
                return hresult.E_FAIL;
            }

            currPosSeconds = AnimationDataWrapper.Data.PlayerPosition.TotalSeconds;
            totalDurationSeconds = AnimationDataWrapper.Data.Duration.TotalSeconds;

            return hresult.S_OK;
        }

        /// <summary>
        /// Stores a new player position, accepted only within [0, Duration] using the fuzzy
        /// compares in Util. For example, with a 10 s duration, 10.0 is accepted while -1 and 10.5
        /// give E_FAIL. Nothing is redrawn; DrawScene shows the new position.
        /// </summary>
        public hresult SetTimelinePosition(long animationDataHandle, double timelinePosSeconds)
        {
            ReadAnimationData();
            if (Util.FLT(timelinePosSeconds, 0.0))
            {
                return hresult.E_FAIL;
            }
            if (m_bReadingAnimationDataError)
            {
                return hresult.E_FAIL;
            }
            if (m_DocumentAnimationData == null)
            {
                return hresult.E_FAIL;
            }

            bool bRes = m_DocumentAnimationData.GetAnimationData(animationDataHandle, out IAnimationDataWrapper AnimationDataWrapper);
            if (bRes == false || AnimationDataWrapper == null || AnimationDataWrapper.Data == null)
            {
                return hresult.E_FAIL;
            }
            if (AnimationDataWrapper.IsItProxy)
            {
                return hresult.E_FAIL;
            }
            if (Util.FGT(timelinePosSeconds, AnimationDataWrapper.Data.Duration.TotalSeconds))
            {
                return hresult.E_FAIL;
            }

            MarkDataChanged();
            AnimationDataWrapper.Data.PlayerPosition = TimeSpan.FromSeconds(timelinePosSeconds);
            return hresult.S_OK;
        }

        /// <summary>
        /// Stores a new duration, refusing negative values; zero is accepted. The player position
        /// is not clamped. With a position of 8 s and a new duration of 5 s, the position stays at
        /// 8 s.
        /// </summary>
        public hresult SetDuration(long animationDataHandle, double durationSeconds)
        {
            ReadAnimationData();
            if (Util.FLT(durationSeconds, 0.0))
            {
                return hresult.E_FAIL;
            }
            if (m_bReadingAnimationDataError)
            {
                return hresult.E_FAIL;
            }
            if (m_DocumentAnimationData == null)
            {
                return hresult.E_FAIL;
            }

            bool bRes = m_DocumentAnimationData.GetAnimationData(animationDataHandle, out IAnimationDataWrapper AnimationDataWrapper);
            if (bRes == false || AnimationDataWrapper == null || AnimationDataWrapper.Data == null)
            {
                return hresult.E_FAIL;
            }
            if (AnimationDataWrapper.IsItProxy)
            {
                return hresult.E_FAIL;
            }

            MarkDataChanged();
            AnimationDataWrapper.Data.Duration = TimeSpan.FromSeconds(durationSeconds);

            return hresult.S_OK;
        }

        /// <summary>
        /// Returns whether the record shows object trajectories. Proxy records give E_FAIL.
        /// </summary>
        public hresult GetIsTrajectoryEnabled(long animationDataHandle, out bool isTrajectoryEnabled)
        {
            ReadAnimationData();
            isTrajectoryEnabled = false;
            if (m_bReadingAnimationDataError)
            {
                return hresult.E_FAIL;
            }
            if (m_DocumentAnimationData == null)
            {
                return hresult.E_FAIL;
            }

            bool bRes = m_DocumentAnimationData.GetAnimationData(animationDataHandle, out IAnimationDataWrapper AnimationDataWrapper);
            if (bRes == false || AnimationDataWrapper == null || AnimationDataWrapper.Data == null)
            {
                return hresult.E_FAIL;
            }
            if (AnimationDataWrapper.IsItProxy)
            {
                return hresult.E_FAIL;
            }

            isTrajectoryEnabled = AnimationDataWrapper.Data.DisplayObjectsTrajectory;

            return hresult.S_OK;
        }

        /// <summary>
        /// Stores the trajectory display flag and can redraw the scene at once.
        /// </summary>
        public hresult SetIsTrajectoryEnabled(long animationDataHandle, bool isTrajectoryEnabled, bool bDrawSceneAtCurrPos)
        {
            ReadAnimationData();
            if (m_bReadingAnimationDataError)
            {
                return hresult.E_FAIL;
            }
            if (m_DocumentAnimationData == null)
            {
                return hresult.E_FAIL;
            }

            bool bRes = m_DocumentAnimationData.GetAnimationData(animationDataHandle, out IAnimationDataWrapper AnimationDataWrapper);
            if (bRes == false || AnimationDataWrapper == null || AnimationDataWrapper.Data == null)
            {
                return hresult.E_FAIL;
            }
            if (AnimationDataWrapper.IsItProxy)
            {
                return hresult.E_FAIL;
            }

            MarkDataChanged();
            AnimationDataWrapper.Data.DisplayObjectsTrajectory = isTrajectoryEnabled;
            if (bDrawSceneAtCurrPos)
            {
                // A redraw is allowed only for the active assembly scheme. In any other case
                // E_FAIL is returned, although the flag has already been stored and marked
                // changed.
                if (m_DocumentAnimationData.ActiveAssemblySchemeHandle != AnimationDataWrapper.Handle)
                {
                    return hresult.E_FAIL;
                }

                return DrawScene(
                                 AnimationDataWrapper.Data,
                                 AnimationDataWrapper.Data.PlayerPosition.TotalSeconds,
                                 m_DocID,
                                 m_ObjectManager,
                                 m_ObjectManager
                                 );
            }

            return hresult.S_OK;
        }

        // Отображает сцену в текущем положении.
        public hresult DrawScene(long animationDataHandle)
        {
            // Proxy records pass the lookup here and are refused by the private DrawScene.
            ReadAnimationData();
            if (m_bReadingAnimationDataError)
            {
                return hresult.E_FAIL;
            }
            if (m_DocumentAnimationData == null)
            {
                return hresult.E_FAIL;
            }

            bool bRes = m_DocumentAnimationData.GetAnimationData(animationDataHandle, out IAnimationDataWrapper AnimationDataWrapper);
            if (bRes == false || AnimationDataWrapper == null || AnimationDataWrapper.Data == null)
            {
                return hresult.E_FAIL;
            }

            return DrawScene(
                             AnimationDataWrapper.Data,
                             AnimationDataWrapper.Data.PlayerPosition.TotalSeconds,
                             m_DocID,
                             m_ObjectManager,
                             m_ObjectManager
                             );
        }

        // Отображает сцену в указанном положении.
        public hresult DrawScene(long animationDataHandle, double timelinePosSecond)
        {
            // The given position is used only for this draw. It is not stored as the player
            // position and is not checked against the duration here.
            ReadAnimationData();
            if (m_bReadingAnimationDataError)
            {
                return hresult.E_FAIL;
            }
            if (m_DocumentAnimationData == null)
            {
                return hresult.E_FAIL;
            }

            bool bRes = m_DocumentAnimationData.GetAnimationData(animationDataHandle, out IAnimationDataWrapper AnimationDataWrapper);
            if (bRes == false || AnimationDataWrapper == null || AnimationDataWrapper.Data == null)
            {
                return hresult.E_FAIL;
            }

            return DrawScene(
                             AnimationDataWrapper.Data,
                             timelinePosSecond,
                             m_DocID,
                             m_ObjectManager,
                             m_ObjectManager
                             );
        }

        /// <summary>
        /// Shared drawing path. It validates the inputs, prepares scene info for the record, builds
        /// the scene at the given time and then stores and shows the object trajectories. On
        /// success it returns S_OK; any refusal returns E_FAIL and nothing is redrawn.
        /// </summary>
        private hresult DrawScene(
                                  AnimationCore.AnimationData animationData,
                                  double timelinePosSecond,
                                  McObjectId sheetID,
                                  IIsSupportedInfo suppInfo,
                                  IAnimationObjectsManager objManager
                                 )
        {
            if (animationData == null)
            {
                return hresult.E_FAIL;
            }
            if (animationData.IsItProxy)
            {
                return hresult.E_FAIL;
            }

            if (sheetID.IsNull)
            {
                return hresult.E_FAIL;
            }
            if (suppInfo == null)
            {
                return hresult.E_FAIL;
            }
            if (objManager == null)
            {
                return hresult.E_FAIL;
            }

            // Seconds are turned into a TimeSpan once, and the same value is used for both the
            // scene info and the scene build.
            TimeSpan timelinePos = TimeSpan.FromSeconds(timelinePosSecond);
            bool bBuildObjectsTrajectory = false; 

            // Подготавливает опроделённые данные для отображения объектов
            bool bRes = m_DocumentAnimationData.AnimationAPI_SetSceneInfo(
                                                                          animationData.Handle,
                                                                          timelinePos,
                                                                          objManager,
                                                                          bBuildObjectsTrajectory
                                                                          );
            if (bRes == false)
            {
                // Не смогли подготовить информацию для отображения объектов
                return hresult.E_FAIL;
            }

            // A trajectory dictionary is allocated only for assembly schemes that show
            // trajectories. Otherwise it stays null, so the redraw below clears any old lines.
            bool bCalcSceneObjPaths = animationData.IsItAssemblyScheme && animationData.DisplayObjectsTrajectory;
            Dictionary<long, Polyline3d>? objPathDict = null;
            if (bCalcSceneObjPaths)
            {
                objPathDict = new Dictionary<long, Polyline3d>();
            }

            // Every draw marks the data changed, even when nothing was edited. A following
            // WriteAnimationData therefore rewrites the blob.
            MarkDataChanged();
            // BuildScene takes the dictionary by ref and fills or replaces it. If the build fails,
            // the stored trajectories and the display are left as they were.
            if (animationData.BuildScene(sheetID, suppInfo, objManager, timelinePos, bBuildObjectsTrajectory, ref objPathDict))
            {
                // Обновляем конфигурацию дополнительной графики
                m_DocumentAnimationData.AnimationAPI_SetSceneObjectsTrajectory(objPathDict);
                // The trajectories are stored first, so that RedrawTemporaryGraphics can show the
                // same lines again later.
                RedrawObjectsAndCamera(sheetID, objPathDict);
                return hresult.S_OK;
            }

            return hresult.E_FAIL;
        }

        /// <summary>
        /// Collects the identifiers of all supported objects that have at least one supported
        /// property included in the record. The camera, null wrappers and repeated identifiers are
        /// skipped. A missing object list gives an empty set with S_OK.
        /// </summary>
        public hresult GetIncludedObjects(long animationDataHandle, out HashSet<McObjectId> inclObjectsHashset)
        {
            ReadAnimationData();
            inclObjectsHashset = new HashSet<McObjectId>();
            if (m_bReadingAnimationDataError)
            {
                return hresult.E_FAIL;
            }
            if (m_DocumentAnimationData == null)
            {
                return hresult.E_FAIL;
            }
            if (m_ObjectManager == null)
            {
                return hresult.E_FAIL;
            }

            bool bRes = m_DocumentAnimationData.GetAnimationData(animationDataHandle, out IAnimationDataWrapper AnimationDataWrapper);
            if (bRes == false || AnimationDataWrapper == null || AnimationDataWrapper.Data == null)
            {
                return hresult.E_FAIL;
            }
            if (AnimationDataWrapper.IsItProxy)
            {
                return hresult.E_FAIL;
            }

            List<AnimationObjectWrap> objList = m_ObjectManager.GetAllObjectsList();
            if (objList != null)
            {
                foreach (AnimationObjectWrap objWrap in objList)
                {
                    if (objWrap == null)
                    {
                        continue;
                    }
                    McObjectId id = objWrap.ObjectID;
                    if (AnimationUtils.CameraID == id)
                    {
                        continue;
                    }
                    if (inclObjectsHashset.Contains(id))
                    {
                        continue;
                    }
                    if (objWrap.IsSupported == false)
                    {
                        continue;
                    }

                    if (_IsObjectIncluded(AnimationDataWrapper.Data, objWrap) == true)
                    {
                        inclObjectsHashset.Add(id);
                    }
                }
            }

            return hresult.S_OK;
        }

        /// <summary>
        /// An object unknown to the object manager gives E_FAIL. A known but unsupported object
        /// gives S_OK with isIncluded false.
        /// </summary>
        public hresult IsObjectIncluded(long animationDataHandle, McObjectId objID, out bool isIncluded)
        {
            ReadAnimationData();
            isIncluded = false;
            if (m_bReadingAnimationDataError)
            {
                return hresult.E_FAIL;
            }
            if (m_DocumentAnimationData == null)
            {
                return hresult.E_FAIL;
            }
            if (m_ObjectManager == null)
            {
                return hresult.E_FAIL;
            }

            bool bRes = m_DocumentAnimationData.GetAnimationData(animationDataHandle, out IAnimationDataWrapper AnimationDataWrapper);
            if (bRes == false || AnimationDataWrapper == null || AnimationDataWrapper.Data == null)
            {
                return hresult.E_FAIL;
            }
            if (AnimationDataWrapper.IsItProxy)
            {
                return hresult.E_FAIL;
            }

            AnimationObjectWrap? objWrap = m_ObjectManager.GetObjectWrap(objID);
            if (objWrap == null)
            {
                return hresult.E_FAIL;
            }
            if (objWrap.IsSupported == false)
            {
                isIncluded = false;
                return hresult.S_OK;
            }

            isIncluded = _IsObjectIncluded(AnimationDataWrapper.Data, objWrap);

            return hresult.S_OK;
        }

        /// <summary>
        /// Scans the object's supported properties and returns true at the first one included in
        /// the given record. It returns false for null input, a missing property table or no
        /// included property.
        /// </summary>
        private bool _IsObjectIncluded(AnimationCore.AnimationData animationData, AnimationObjectWrap objWrap)
        {
            if (animationData == null)
            {
                return false;
            }
            if (objWrap == null)
            {
                return false;
            }

            Dictionary<ObjectPropertyID, AnimationObjectProperty>? propDict = objWrap.GetAllSupportedProperties();
            if (propDict == null)
            {
                return false;
            }
            foreach (var propID in propDict.Keys)
            {
                if (propID == null)
                {
                    continue;
                }
                AnimationObjectProperty? objProp = propDict[propID];
                if (objProp == null || objProp.IsSupported == false)
                {
                    continue;
                }
                if (objProp.Get_IsIncludedInAnimation(animationData) == true)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Looks the name up in the record by the object's handle, not through the object manager.
        /// When no name is stored it returns s_False with an empty string.
        /// </summary>
        public hresult GetObjectDisplayName(long animationDataHandle, McObjectId objID, out string strObjName)
        {
            ReadAnimationData();
            strObjName = string.Empty;
            if (m_bReadingAnimationDataError)
            {
                return hresult.E_FAIL;
            }
            if (m_DocumentAnimationData == null)
            {
                return hresult.E_FAIL;
            }
            if (m_ObjectManager == null)
            {
                return hresult.E_FAIL;
            }

            bool bRes = m_DocumentAnimationData.GetAnimationData(animationDataHandle, out IAnimationDataWrapper AnimationDataWrapper);
            if (bRes == false || AnimationDataWrapper == null || AnimationDataWrapper.Data == null)
            {
                return hresult.E_FAIL;
            }
            if (AnimationDataWrapper.IsItProxy)
            {
                return hresult.E_FAIL;
            }

            bRes = AnimationDataWrapper.Data.GetObjectName(objID.Handle, out string strName);
            if (bRes == true)
            {
                strObjName = strName;
                return hresult.S_OK;
            }

            return hresult.s_False;
        }

        /// <summary>
        /// Sorts the object's supported properties into ignored and executable counts for the
        /// record, regardless of whether they are included. For example, three supported properties
        /// with one ignored give 2 executable and 1 ignored.
        /// </summary>
        public hresult GetIsObjectIgnored(long animationDataHandle, McObjectId objID, out int iExecutablePropertiesCount, out int iIgnoredPropertiesCount)
        {
            ReadAnimationData();
            iExecutablePropertiesCount = iIgnoredPropertiesCount = 0;
            if (m_bReadingAnimationDataError)
            {
                return hresult.E_FAIL;
            }
            if (m_DocumentAnimationData == null)
            {
                return hresult.E_FAIL;
            }

            bool bRes = m_DocumentAnimationData.GetAnimationData(animationDataHandle, out IAnimationDataWrapper AnimationDataWrapper);
            if (bRes == false || AnimationDataWrapper == null || AnimationDataWrapper.Data == null)
            {
                return hresult.E_FAIL;
            }
            if (AnimationDataWrapper.IsItProxy)
            {
                return hresult.E_FAIL;
            }

            AnimationObjectWrap? objWrap = m_ObjectManager.GetObjectWrap(objID);
            if (objWrap == null)
            {
                return hresult.E_FAIL;
            }

            Dictionary<ObjectPropertyID, AnimationObjectProperty>? propDict = objWrap.GetAllSupportedProperties();
            if (propDict == null)
            {
                return hresult.E_FAIL;
            }
            foreach (var propID in propDict.Keys)
            {
                if (propID == null)
                {
                    continue;
                }
                AnimationObjectProperty? objProp = propDict[propID];
                if (objProp == null || objProp.IsSupported == false)
                {
                    continue;
                }
                if (objProp.Get_IgnoreInAnimation(AnimationDataWrapper.Data) == true)
                {
                    iIgnoredPropertiesCount++;
                }
                else
                {
                    iExecutablePropertiesCount++;
                }
            }

            return hresult.S_OK;
        }
        
        /// <summary>
        /// Reports whether an object is visible at a time position. An unsupported or not-included
        /// object gives S_OK with isVisible false.
        /// </summary>
        public hresult IsObjectVisible(long animationDataHandle, McObjectId objID, double timelinePosSeconds, out bool isVisible)
        {
            ReadAnimationData();
            isVisible = false;
            if (m_bReadingAnimationDataError)
            {
                return hresult.E_FAIL;
            }
            if (m_DocumentAnimationData == null)
            {
                return hresult.E_FAIL;
            }
            if (m_ObjectManager == null)
            {
                return hresult.E_FAIL;
            }

            bool bRes = m_DocumentAnimationData.GetAnimationData(animationDataHandle, out IAnimationDataWrapper AnimationDataWrapper);
            if (bRes == false || AnimationDataWrapper == null || AnimationDataWrapper.Data == null)
            {
                return hresult.E_FAIL;
            }
            if (AnimationDataWrapper.IsItProxy)
            {
                return hresult.E_FAIL;
            }

            AnimationObjectWrap? objWrap = m_ObjectManager.GetObjectWrap(objID);
            if (objWrap == null)
            {
                return hresult.E_FAIL;
            }
            if (objWrap.IsSupported == false)
            {
                return hresult.S_OK;
            }
            if (_IsObjectIncluded(AnimationDataWrapper.Data, objWrap) == false)
            {
                return hresult.S_OK;
            }

            // Only entity wrappers carry a visibility property, so any other wrapper type gives
            // E_FAIL.
            McEntityWrap? entityWrap = objWrap as McEntityWrap;
            if (entityWrap == null)
            {
                return hresult.E_FAIL;
            }
            ObjectPropertyID? visibilityPropID = entityWrap.VisibilityPropID;
            if (visibilityPropID == null)
            {
                return hresult.E_FAIL;
            }
            AnimationObjectProperty? visibilityProp = entityWrap.GetProperty(AnimationDataWrapper.Data, visibilityPropID);
            if (visibilityProp == null)
            {
                return hresult.E_FAIL;
            }
            bool bOverride = false;
            // The animated value is used only when the visibility property is both included and
            // not ignored in the record. Otherwise the object's own value applies.
            if (visibilityProp.Get_IsIncludedInAnimation(AnimationDataWrapper.Data) && visibilityProp.Get_IgnoreInAnimation(AnimationDataWrapper.Data) == false)
            {
                bOverride = true; 
            }
            double fVisibility = 1.0;
            bool bVisibilityKnown = false;
            if (bOverride == true)
            {
                // Значение из анимации
                bool bValueRead = visibilityProp.GetValue_FromAnimationData(AnimationDataWrapper.Data, TimeSpan.FromSeconds(timelinePosSeconds), out object? propValue);
                if (bValueRead && propValue is double doubleValue)
                {
                    fVisibility = doubleValue;
                    bVisibilityKnown = true;
                }
            }
            else
            {
                // Значение из объекта
                object? propValue = visibilityProp.GetValue_FromOwnerObject();
                if (propValue is double doubleValue)
                {
                    fVisibility = doubleValue;
                    bVisibilityKnown = true;
                }
            }
            // A visibility of zero under the fuzzy compare means hidden, and any other value means
            // visible. For example, 0.5 gives visible. A value that is missing or not a double
            // gives E_FAIL.
            if (bVisibilityKnown == true)
            {
                if (Util.FEQ(fVisibility, 0.0))
                {
                    isVisible = false;
                }
                else
                {
                    isVisible = true;
                }
                return hresult.S_OK; 
            }
            else
            {
                return hresult.E_FAIL;
            }
        }

        /// <summary>
        /// Returns the object's absolute transform at a time position. It starts from the identity
        /// matrix, and the identity stays on every non-S_OK result; an unsupported object gives
        /// s_False.
        /// </summary>
        public hresult GetObjectTfm(long animationDataHandle, McObjectId objID, double timelinePosSeconds, out Matrix3d tfm)
        {
            ReadAnimationData();
            tfm = Matrix3d.Identity;
            if (m_bReadingAnimationDataError)
            {
                return hresult.E_FAIL;
            }
            if (m_DocumentAnimationData == null)
            {
                return hresult.E_FAIL;
            }
            if (m_ObjectManager == null)
            {
                return hresult.E_FAIL;
            }

            bool bRes = m_DocumentAnimationData.GetAnimationData(animationDataHandle, out IAnimationDataWrapper AnimationDataWrapper);
            if (bRes == false || AnimationDataWrapper == null || AnimationDataWrapper.Data == null)
            {
                return hresult.E_FAIL;
            }
            if (AnimationDataWrapper.IsItProxy)
            {
                return hresult.E_FAIL;
            }

            AnimationObjectWrap? objWrap = m_ObjectManager.GetObjectWrap(objID);
            if (objWrap == null)
            {
                return hresult.E_FAIL;
            }
            if (objWrap.IsSupported == false)
            {
                return hresult.s_False;
            }
            McEntityWrap? entityWrap = objWrap as McEntityWrap;
            if (entityWrap == null)
            {
                return hresult.E_FAIL;
            }
            if (entityWrap.BuildAbsTfmMatrix(AnimationDataWrapper.Data, TimeSpan.FromSeconds(timelinePosSeconds), out Matrix3d m3d))
            {
                tfm = m3d;
                return hresult.S_OK;
            }

            return hresult.E_FAIL;
        }

        /// <summary>
        /// Returns the object's trajectory between two times. Unless bForceBuild is set, the record
        /// must have trajectory display enabled. The times are not checked here. On failure the out
        /// polyline is an empty new one.
        /// </summary>
        public hresult GetObjectPath(long animationDataHandle, McObjectId objID, bool bForceBuild, double startPosSeconds, double endPosSeconds, out Polyline3d pathPolyline)
        {
            ReadAnimationData();
            pathPolyline = new Polyline3d();
            if (m_bReadingAnimationDataError)
            {
                return hresult.E_FAIL;
            }
            if (m_DocumentAnimationData == null)
            {
                return hresult.E_FAIL;
            }

            bool bRes = m_DocumentAnimationData.GetAnimationData(animationDataHandle, out IAnimationDataWrapper AnimationDataWrapper);
            if (bRes == false || AnimationDataWrapper == null || AnimationDataWrapper.Data == null)
            {
                return hresult.E_FAIL;
            }
            if (AnimationDataWrapper.IsItProxy)
            {
                return hresult.E_FAIL;
            }

            if (bForceBuild == false)
            {
                if (AnimationDataWrapper.Data.DisplayObjectsTrajectory == false)
                {
                    return hresult.E_FAIL;
                }
            }

            bool bPolylineBuilt = AnimationDataWrapper.Data.GetObjectTrajectory(objID.Handle, bForceBuild, TimeSpan.FromSeconds(startPosSeconds), TimeSpan.FromSeconds(endPosSeconds), out Polyline3d polyline);
            if (bPolylineBuilt)
            {
                pathPolyline = polyline;
                return hresult.S_OK;
            }

            return hresult.E_FAIL;
        }

        /// <summary>
        /// Parsing is done by AnimationUtils. On failure the result is 0.0 with E_FAIL.
        /// </summary>
        public hresult ConvertStringToSeconds(string strTime, out double rSeconds)
        {
            rSeconds = 0.0;
            bool bRes = AnimationUtils.ConvertStringToTimeSpan(strTime, out TimeSpan timeSpan);
            if (bRes)
            {
                rSeconds = timeSpan.TotalSeconds;
                return hresult.S_OK;
            }
            
            return hresult.E_FAIL;
        }

        /// <summary>
        /// Always returns S_OK. TimeSpan.FromSeconds throws for NaN or out-of-range values before
        /// any string is built.
        /// </summary>
        public hresult ConvertSecondsToString(double rSeconds, out string strTime)
        {
            TimeSpan timeSpan = TimeSpan.FromSeconds(rSeconds);
            strTime = AnimationUtils.ConvertTimeSpanToString(timeSpan);

            return hresult.S_OK;
        }
    }
}

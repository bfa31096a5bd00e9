/*
 * Plays and records the selected animation in the active document view. Start configures a
 * FrameTimer, whose TimeExecuted and Complete events call DrawFrame and OnComplete. DrawFrame
 * rebuilds the scene for the frame time inside an undo point, so each next played frame first
 * reverts the previous frame's changes. Record checks the export setup, prepares the temporary
 * image directory, sets the recording flag and then either starts playback or exports at once.
 * While the flag is set every drawn frame is saved as a screenshot, and OnComplete runs the video
 * export, clears the flag and reports the result through Complete.
 */
using PeldeNor.AnimationApp;
using PeldeNor.AnimationCore.AnimationTimer;
using PeldeNor.AnimationCore.AnimationUI;
using PeldeNor.Resources;
using Pelvira;
using Pelvira.DatabaseServices;
using System;
using System.IO;
using System.Windows;

namespace PeldeNor.AnimationCore
{
    public class Player : IPlayerSettingsSource, IDisposable
    {
		// interfaces
        private IPlayerSettingsSource m_PlayerSettingsSource;
        private IAnimationDataSource m_AnimationDataSource;
        private IIsSupportedInfo m_IIsSupportedInfo;
        private IAnimationObjectsManager m_IAnimationObjectsManager;
        private bool m_bDisposed = false;
        /// <summary>
        /// Bound to the view handle of the document that is active at construction; DrawFrame takes
        /// one screenshot per frame through it while recording.
        /// </summary>
        private ScreenArea _screenArea;
        private readonly FrameTimer m_FrameTimer;
        /// <summary>
        /// Set by Record after its checks and cleared by OnComplete; it selects the timer's pause
        /// mode in Start and makes DrawFrame save screenshots.
        /// </summary>
        private bool m_IsRecording = false;
        /// <summary>
        /// Created in the constructor; Record asks it for the export setup and OnComplete runs its
        /// Export.
        /// </summary>
        private IVideoExport m_VideoConverter = null;

        /// <summary>
        /// Undo point opened before a played frame builds its scene; the next played frame undoes
        /// it, so at most one is open at a time.
        /// </summary>
        private McUndoPoint m_FrameChanges_UndoPoint;

        /// <summary>
        /// Raised with null arguments on Start, Stop and OnComplete, so listeners re-read IsStart
        /// to learn the new state.
        /// </summary>
        public event EventHandler StartStop;

        /// <summary>
        /// Raised at the end of every OnComplete; outside recording it carries (false, empty
        /// string).
        /// </summary>
        public event EventHandler<RecordVideoCompleteResult> Complete;

        /// <summary>
        /// Raised after each DrawFrame, including the single frame drawn by GoToTime.
        /// </summary>
        public event EventHandler<FrameInfo> FrameExecuted;

        public Player(IPlayerSettingsSource playerSettingsSource, IAnimationDataSource animationDataSource, IIsSupportedInfo isSupportedInfo, IAnimationObjectsManager animationObjManager)
        {
            m_PlayerSettingsSource = playerSettingsSource;
            m_AnimationDataSource = animationDataSource;
            m_IIsSupportedInfo = isSupportedInfo;
            m_IAnimationObjectsManager = animationObjManager;
            m_VideoConverter = new ImageConverterFFMpeg(this);
            m_FrameTimer = new FrameTimer(this);
            // Timer events are routed to the player's own DrawFrame and OnComplete, so
            // timer-driven and manual calls share one path.
            m_FrameTimer.TimeExecuted += (s, frameInfo) => { this.DrawFrame(frameInfo); };
            m_FrameTimer.Complete += (s, lastFrameInfo) => { this.OnComplete(lastFrameInfo); };
            // An active document with an active view must exist when the player is built, since
            // the screen area takes that view's handle.
            _screenArea = new ScreenArea(this, Pelvira.DatabaseServices.McDocument.ActiveDocument.ActiveView.Handle);
        }
        ~Player()
        {
            // The finalizer path still closes any open undo point through Dispose(false).
            this.Dispose(false);
        }

		// IPlayerSettingsSource 
		public IPlayerSettings PlayerSettings 
		{
			get
			{
				// Returns null without a source; the string properties below then fall back to
				// empty strings.
				return (m_PlayerSettingsSource != null) ? m_PlayerSettingsSource.PlayerSettings : null;
			}
		}
		/// <summary>
		/// OnComplete deletes this directory recursively after a successful export.
		/// </summary>
		public string TemporaryImages_DirectoryPath
        {
            get
            {
                IPlayerSettings ps = this.PlayerSettings;
                return (ps != null) ? ps.TemporaryImages_DirectoryPath : String.Empty;
            }
        }
		/// <summary>
		/// Export-side image name pattern; Record cuts it at '%' to get the file name prefix of
		/// existing screenshots.
		/// </summary>
		public string TempImages_FilenamePattern_ExportArg
		{ 
			get
            {
                IPlayerSettings ps = this.PlayerSettings;
                return (ps != null) ? ps.TempImages_FilenamePattern_ExportArg : String.Empty;
            }
		}
		/// <summary>
		/// Extension without a leading dot; Record adds the dot before comparing with
		/// FileInfo.Extension.
		/// </summary>
		public string TempImages_FilenameExtension
		{ 
			get
            {
                IPlayerSettings ps = this.PlayerSettings;
                if (ps != null && ps.TemporaryImage_Extension != null)
                    return ps.TemporaryImage_Extension.FileNameExtension;
                return String.Empty;
            }
        }
        public bool IsRecording
        {
            get { return m_IsRecording; }
        }
		/// <summary>
		/// Re-read on every Start and DrawFrame, so a change of selection in the data source takes
		/// effect on the next frame.
		/// </summary>
		public AnimationData CurrentAnimation
        {
			get
            {
                return (m_AnimationDataSource != null) ? m_AnimationDataSource.SelectedAnimationData : null;
            }
        }
        public bool IsStart   { get { return (m_FrameTimer.IsStart); } }
        public bool Reverse   { get { return (m_FrameTimer.Reverse); } }
        /// <summary>
        /// Seeks without playing: moves the timer's start time and draws one frame at that time.
        /// The frame is flagged as last, so during playback the previous frame's changes are undone
        /// and no new undo point is opened, leaving this frame's scene in the document.
        /// </summary>
        public void GoToTime(TimeSpan time)
        {
            m_FrameTimer.StartTime = time;
            DrawFrame(new FrameInfo(time, TimeSpan.Zero, true));
        }
        public void Stop()
        {
            // The timer stops first, then the open undo point is closed without undoing, so the
            // frame shown at stop stays in the document.
            m_FrameTimer.Stop();
            FrameChangesUndoPoint_Delete(false);
            if (StartStop != null)
                StartStop(this, null);
        }
        public void Start(TimeSpan startTime, bool bReverse)
        {
			AnimationData animData = this.CurrentAnimation;
            // Ignored while the timer runs or when no animation is selected, and then StartStop is
            // not raised.
            if (m_FrameTimer.IsStart || animData == null)
                return;
            // The pause mode follows m_IsRecording, which Record sets before it calls Start.
            if (m_IsRecording)
                m_FrameTimer.PauseBetweenFramesAlgo = ePauseBetweenFramesAlgo.Fixed;
            else
                m_FrameTimer.PauseBetweenFramesAlgo = ePauseBetweenFramesAlgo.Unlimited;
            // Duration and start time are set before Start(bReverse) so the run uses this
            // animation's length and the requested start.
            m_FrameTimer.Duration = animData.Duration;
            m_FrameTimer.StartTime = startTime;
            m_FrameTimer.Start(bReverse);
            if (StartStop != null)
                StartStop(this, null);
        }
        /// <summary>
        /// Returns false with strDisplayError set when the converter, its export setup or the
        /// temporary image directory is unusable, or when the user cancels. Otherwise it sets the
        /// recording flag and returns true after either starting playback or exporting the images
        /// already present.
        /// </summary>
        public bool Record(TimeSpan startTime, bool bReverse, out string strDisplayError)
        {
            if (m_VideoConverter == null)
            {
                strDisplayError = Strings.VideoRecordingError;
                Logger.LogError("Export video converter is null");
                return false;
            }
            string progFullPath = String.Empty;
            string cppStdoutFileName = String.Empty;
            string strTempImagesDirPath = String.Empty;
            string prog_ExecuteFormatString = String.Empty;
            string strQuotationMark = String.Empty;
            string strArgPrefix_Input = String.Empty;
            string strArgPrefix_Output = String.Empty;
            string strSingleSpace = String.Empty;
            string strJoinString = String.Empty;
            string strExportArgument = String.Empty;
            // The converter fills all export parameters and the error text; of the parameters,
            // only the image directory path is used here.
            if (!m_VideoConverter.IsItPossibleToExport(out progFullPath, out cppStdoutFileName, out strTempImagesDirPath, out prog_ExecuteFormatString, out strQuotationMark, out strArgPrefix_Input, out strArgPrefix_Output, out strSingleSpace, out strJoinString, out strExportArgument, out strDisplayError))
                return false;
            if (String.IsNullOrEmpty(strTempImagesDirPath))
            {
                strDisplayError = Strings.Error_TempImagesDirPathIsNullOrEmpty;
                return false;
            }
            // The directory must already exist; Record does not create it.
            if (!Directory.Exists(strTempImagesDirPath))
            {
                strDisplayError = Strings.Error_TempImagesDirDoesntExist;
                return false;
            }
            // True when images from an earlier recording are found and the user chooses to export
            // them.
            bool bTmpImageDir_IsNotEmpty = false;
            try
            {
                DirectoryInfo diTmpImagesDir = new DirectoryInfo(strTempImagesDirPath);
                if (diTmpImagesDir == null)      // can't read your directory 
                {
                    strDisplayError = Strings.Error_TempImagesDirDoesntExist;
                    return false;
                }
                // Example: extension "png" becomes ".png", matching FileInfo.Extension, which
                // includes the dot.
                string strTempImgFileNameExtension = TempImages_FilenameExtension;
                if (!String.IsNullOrEmpty(strTempImgFileNameExtension))
                    strTempImgFileNameExtension = "." + strTempImgFileNameExtension;
                string strTempImg_FilenamePattern_ExportArg = this.TempImages_FilenamePattern_ExportArg;
                if (!String.IsNullOrEmpty(strTempImg_FilenamePattern_ExportArg))    // frame_%010d 
                {
                    // For "frame_%010d" the '%' is at index 6, giving the prefix "frame_". A '%'
                    // at index 0 or no '%' at all leaves no prefix.
                    int iSubstringsStartIndex = strTempImg_FilenamePattern_ExportArg.IndexOf('%');
                    if (iSubstringsStartIndex > 0)
                        strTempImg_FilenamePattern_ExportArg = strTempImg_FilenamePattern_ExportArg.Substring(0, iSubstringsStartIndex); // frame_ 
                    else
                        strTempImg_FilenamePattern_ExportArg = String.Empty;
                }
                // Without both an extension and a prefix no scan is done, so the directory counts
                // as empty and is cleared below.
                if (!String.IsNullOrEmpty(strTempImgFileNameExtension) && !String.IsNullOrEmpty(strTempImg_FilenamePattern_ExportArg))
                {
                    foreach (FileInfo fi in diTmpImagesDir.GetFiles())
                    {
                        // Extension and prefix must both match, case-sensitively; the first match
                        // ends the scan.
                        if (fi != null && fi.Extension == strTempImgFileNameExtension)
                            if (fi.Name.StartsWith(strTempImg_FilenamePattern_ExportArg))
                            {
                                bTmpImageDir_IsNotEmpty = true;
                                break;
                            }
                    }
                }
                // Yes keeps the old images and exports them without playing, No clears them and
                // records anew, and Cancel returns false with strDisplayError as the converter
                // left it.
                if (bTmpImageDir_IsNotEmpty)
                {
                    string ss1 = Strings.Animation;
                    string ss2 = Strings.DoYouWantToCompleteExport;
                    MessageBoxButton button = MessageBoxButton.YesNoCancel;
                    MessageBoxImage icon = MessageBoxImage.Question;
                    MessageBoxResult res = MessageBox.Show(ss2, ss1, button, icon, MessageBoxResult.Cancel);
                    if (MessageBoxResult.Cancel == res)
                        return false;
                    else if (MessageBoxResult.No == res)
                        bTmpImageDir_IsNotEmpty = false;
                }
                // Clears files and subdirectories, so no earlier images are left among the new
                // screenshots.
                if (!bTmpImageDir_IsNotEmpty)
                {
                    foreach (FileInfo fi in diTmpImagesDir.GetFiles())
                        fi.Delete();
                    foreach (DirectoryInfo subDi in diTmpImagesDir.GetDirectories())
                        subDi.Delete(true);
                }
            }
            catch (Exception ex)
            {
                // Any IO error in the directory handling is logged, and recording goes on with the
                // flag value reached so far.
                AnimationApp.Logger.LogError(ex);
            }
            // The flag is set only once every check has passed, so a failed check or a cancel
            // leaves the next plain Start without fixed pauses, screenshots or export.
            m_IsRecording = true;
            // With old images kept, export runs at once with no frame info, so the reported total
            // render time is zero. Otherwise playback starts, and the timer's Complete later calls
            // OnComplete.
            if (bTmpImageDir_IsNotEmpty)
                OnComplete(null);
            else
                Start(startTime, bReverse);
            return true;
        }
        /// <summary>
        /// Called by the timer's Complete and by Record. It exports only while recording, and the
        /// flag is cleared first, so a repeated call does not export twice.
        /// </summary>
        public void OnComplete(FrameInfo lastFrameInfo)
        {
            RecordVideoCompleteResult rvcr = new RecordVideoCompleteResult(false, String.Empty);
            if (m_IsRecording)
            {
                m_IsRecording = false;
                string sstrExportVideoResult = string.Empty;
                bool bExportError = true;
                if (m_VideoConverter != null)
                    bExportError = !m_VideoConverter.Export(out sstrExportVideoResult);
                else
                {
                    bExportError = true;
                    sstrExportVideoResult = Strings.VideoRecordingError;
                    Logger.LogError("VideoConverter is null. Can't create video file.");
                }
                string strTemporaryImages_DirectoryPath = TemporaryImages_DirectoryPath;
                // The temporary images are removed only after a successful export, so a failed
                // export leaves them, and the next Record offers to export them.
                if (!bExportError && !String.IsNullOrEmpty(strTemporaryImages_DirectoryPath))
                {
                    try
                    {
                        Directory.Delete(strTemporaryImages_DirectoryPath, true);
                    }
                    catch (Exception ex)
                    {
                        Logger.LogError(ex);
                    }
                }
                string strRecordVideoCompleteResult = string.Empty;
                // On failure the result text is the converter's message. On success it is the
                // success text plus the total render time of the frames before the last one, or
                // zero without frame info.
                if (bExportError)
                    strRecordVideoCompleteResult = sstrExportVideoResult;
                else
                {
                    System.Text.StringBuilder sbder = new System.Text.StringBuilder();
                    sbder.Append(Strings.SuccessfulVideoRecordting_TotalTime); sbder.Append(" ");
                    if (lastFrameInfo != null)
                        sbder.Append(AnimationUtils.ConvertTimeSpanToString(lastFrameInfo.PrevFrames_TotalRenderTime));
                    else
                        sbder.Append(AnimationUtils.ConvertTimeSpanToString(TimeSpan.Zero));
                    strRecordVideoCompleteResult = sbder.ToString();
                }
                rvcr = new RecordVideoCompleteResult(bExportError, strRecordVideoCompleteResult);
            }
            // Listeners get the stop notice before the result arrives.
            if (StartStop != null)
                StartStop(this, null);
            if (Complete != null)
                Complete(this, rvcr);
        }
        /// <summary>
        /// Runs for each timer tick and for GoToTime. While playing, it undoes the previous frame's
        /// changes and opens a new undo point unless this is the last frame. It then builds the
        /// scene at the frame's start time, saves a screenshot when recording and raises
        /// FrameExecuted.
        /// </summary>
        protected void DrawFrame(FrameInfo frameInfo)
        {
            if (frameInfo == null)
            {
                Logger.LogError("Can't draw frame! FrameInfo is NULL.");
                return ;
            }
            if (this.IsStart)
            {
                FrameChangesUndoPoint_Delete(true);
                // The last frame gets no undo point, so its scene stays after playback ends.
                if (!frameInfo.IsItLastFrame)
                    FrameChangesUndoPoint_Create();
            }
            McObjectId sheetID = McObjectId.Null;
            if (m_AnimationDataSource != null)
                sheetID = m_AnimationDataSource.SheetID;
            AnimationData animData = this.CurrentAnimation;
			// Without a sheet or an animation nothing is built, yet the screenshot and
			// FrameExecuted still happen.
			if (!sheetID.IsNull && animData != null)
			{
                animData.BuildScene(sheetID, m_IIsSupportedInfo, m_IAnimationObjectsManager, frameInfo.FrameStartTime, true);
			}
            if (m_IsRecording)
            {
                // Screenshots are keyed by the frame index that the timer supplies.
                _screenArea.SaveScreenshot(frameInfo.NumFrame);
            }
            if (FrameExecuted != null)
                FrameExecuted(this, frameInfo);
        }
        private void FrameChangesUndoPoint_Create()
        {
            // Any open point is undone before a new one starts, so the changes of successive
            // frames never stack.
            if (m_FrameChanges_UndoPoint != null)
                FrameChangesUndoPoint_Delete(true);
            m_FrameChanges_UndoPoint = new McUndoPoint();
            m_FrameChanges_UndoPoint.Start();
        }
        private void FrameChangesUndoPoint_Delete(bool bUndoChanges)
        {
            // bUndoChanges chooses between reverting the frame's scene changes and keeping them;
            // the point is disposed and cleared either way.
            if (m_FrameChanges_UndoPoint == null)
                return;
            if (bUndoChanges)
                m_FrameChanges_UndoPoint.Undo();
            m_FrameChanges_UndoPoint.Dispose(); // don't remove it
            m_FrameChanges_UndoPoint = null;
        }
		public void Dispose()
        {
			this.Dispose(true);
			GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool disposing)
        {
            // Runs only once; later calls do nothing. Both the Dispose and the finalizer paths
            // close the undo point without undoing.
            if (!m_bDisposed)
            {
                FrameChangesUndoPoint_Delete(false);
                m_bDisposed = true;
            }
        }
    }
}

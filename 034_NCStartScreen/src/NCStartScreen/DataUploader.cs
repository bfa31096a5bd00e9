/*
 * Uploads finished log files from a folder to a remote data collector service on a
 * BackgroundWorker, driven by a small state machine that is reported through StateChanged. Callers
 * set a Param through SetParam or the constructor, which moves ParamWait to DataWait. Upload then
 * uses PostMode and the confirmation fields to decide whether to upload at once, wait in
 * ConfirmWait for Confirm(true), or do nothing. The worker gathers files with getLogFiles and gets
 * a pass id. It compresses each file, sends it whole or in 5 MB parts, then moves it to an
 * Uploaded or UploadFailed subfolder. RunWorkerCompleted ends the run in Done or Failed.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.ComponentModel;
using System.Collections.Generic;
using System.ServiceModel;
using CalroTro;
using CalroTro.Model;
#pragma warning disable CA1051
#pragma warning disable CA1416

namespace NCStartScreen
{
    public class DataUploader
    {
        /// <summary>
        /// Settings and confirmation bookkeeping for one uploader; checkParamIsValid accepts it
        /// only when GUID, SN and LogsFolder are non-empty. Upload writes back to
        /// ConfirmRequestStartDate and ConfirmRequestWas, and Confirm writes ConfirmAccepted, so a
        /// caller that keeps these values must read them back from Parameters.
        /// </summary>
        public class Param
        {
            public string GUID;
            public string SN;
            public string LogsFolder;
            /// <summary>
            /// Read by Upload: 0 cancels instead of uploading, 2 asks for confirmation on every
            /// qualifying call, and any other value asks only while neither ConfirmAccepted nor
            /// ConfirmRequestWas is set.
            /// </summary>
            public int PostMode;
            public bool WaitForConfirm;
            public int ConfirmAccepted;
            /// <summary>
            /// Start of the confirmation window, stored as text and parsed with DateTime.TryParse.
            /// When Upload needs it, an empty or unparsable value is replaced by the current time.
            /// The window lasts three days.
            /// </summary>
            public string ConfirmRequestStartDate;
            public bool ConfirmRequestWas;
            public Param() { }
        }
        public class StateChangedEventArgs : EventArgs
        {
            UploadState state;
            public StateChangedEventArgs(UploadState state)
            {
                this.state = state;
            }
            public UploadState State { get { return state; } }
        }
        public delegate void StateChangedEventHandler(object sender, StateChangedEventArgs e);
        public event StateChangedEventHandler StateChanged;
        /// <summary>
        /// The normal path is ParamWait, DataWait, optionally ConfirmWait, Uploading, then Done or
        /// Failed; None holds only until the constructor calls setState.
        /// </summary>
        public enum UploadState
        {
            None,
            ParamWait,
            DataWait,
            ConfirmWait,
            Uploading,
            Failed,
            Done
        }

        private BackgroundWorker m_backgroundUploader;
        private Param m_param;
        private UploadState m_state;

        public DataUploader()
        {
            m_state = UploadState.None;
            m_backgroundUploader = new BackgroundWorker();
            m_backgroundUploader.DoWork += new DoWorkEventHandler(backgroundUploader_DoWork);
            m_backgroundUploader.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundUploader_RunWorkerCompleted);
            // SecurityProtocol is process-wide, so creating an uploader forces TLS 1.2 for every
            // ServicePointManager-based connection in the process, not only for this service.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            // No handler can be attached yet, so this first StateChanged has no listeners.
            setState(UploadState.ParamWait);
        }
        public DataUploader(Param param) : this()
        {
            SetParam(param);
        }

        /// <summary>
        /// Only returns an idle uploader that has parameters to DataWait; it does not stop a
        /// running worker or clear the parameters.
        /// </summary>
        public void Reset()
        {
            cancelUploading();
        }

        public Param Parameters { get { return m_param; } }
        /// <summary>
        /// Refused while IsBusy: it returns false and keeps the old parameters. An invalid Param is
        /// not stored; the uploader drops to an empty Param in ParamWait instead. param must not be
        /// null, because its fields are read directly.
        /// </summary>
        public bool SetParam(Param param)
        {
            bool res = false;
            if (!IsBusy)
            {
                if (checkParamIsValid(param))
                {
                    m_param = param;
                    setState(UploadState.DataWait);
                    res = true;
                }
                else
                {
                    resetParam();
                }
            }
            return res;
        }
        /// <summary>
        /// Returns true whenever the uploader was idle and the parameters were valid, even when
        /// nothing started; the outcome shows in State. A non-zero PostMode starts work only if log
        /// files exist, or if a confirmation is still pending while WaitForConfirm is false.
        /// </summary>
        public bool Upload()
        {
            bool res = false;
            if (!IsBusy)
            {
                if (!checkParamIsValid(m_param))
                {
                    resetParam();
                }
                else
                {
                    if (m_param.PostMode == 0)
                    {
                        cancelUploading();
                    }
                    else if (CheckIfNeedToUpload() || 
                        (!m_param.WaitForConfirm && (!string.IsNullOrEmpty(m_param.ConfirmRequestStartDate) && (m_param.PostMode == 2 || (m_param.ConfirmAccepted == 0 && !m_param.ConfirmRequestWas)))))
                    {
                        // The confirmation logic applies unless the user already accepted and
                        // PostMode is not 2; in that accepted case the else branch goes straight
                        // to startUploading.
                        if (m_param.ConfirmAccepted == 0 || m_param.PostMode == 2)
                        {
                            DateTime dt;
                            if (!DateTime.TryParse(m_param.ConfirmRequestStartDate, out dt))
                            {
                                dt = DateTime.Now;
                                m_param.ConfirmRequestStartDate = dt.ToString();
                            }
                            // Example: PostMode 1, nothing accepted, no earlier request, and a
                            // window that started five days ago. Five days exceed three, so the
                            // else branch clears the date, marks the request as made and uploads
                            // without asking. Had the window started one day ago, the state would
                            // become ConfirmWait.
                            if (dt + new TimeSpan(3, 0, 0, 0) >= DateTime.Now && (m_param.PostMode == 2 || !m_param.ConfirmRequestWas))
                            {
                                setState(UploadState.ConfirmWait);
                                // With WaitForConfirm false, ConfirmWait is only announced and the
                                // upload starts at once; with it true, Confirm(true) starts the
                                // upload later.
                                if (!m_param.WaitForConfirm)
                                {
                                    startUploading();
                                }
                            }
                            else
                            {
                                m_param.ConfirmRequestStartDate = "";
                                m_param.ConfirmRequestWas = true;
                                startUploading();
                            }
                        }
                        else
                        {
                            startUploading();
                        }
                    }
                    res = true;
                }
            }
            return res;
        }
        public bool Upload(Param param)
        {
            return SetParam(param) && Upload();
        }

        /// <summary>
        /// Goes through getLogFiles, so every call, including reads of IsNeedToUpload and
        /// GetLogFiles, also rewrites the files in the Plus subfolder.
        /// </summary>
        public bool CheckIfNeedToUpload()
        {
            bool res = false;
            List<System.IO.FileInfo> files = getLogFiles();
            if (files.Count > 0)
                res = true;
            return res;
        }
        public bool IsNeedToUpload { get { return CheckIfNeedToUpload(); } }
        public bool IsNeedToConfirm { get { return m_state == UploadState.ConfirmWait; } }
        public bool IsDone { get { return (m_state == UploadState.Done || m_state == UploadState.Failed); } }
        /// <summary>
        /// True from setState(Uploading) until RunWorkerCompleted moves the state on, and whenever
        /// the BackgroundWorker itself still reports busy.
        /// </summary>
        public bool IsBusy { get { return (m_state == UploadState.Uploading || m_backgroundUploader.IsBusy); } }
        public UploadState State { get { return m_state; } }

        /// <summary>
        /// Requires parameters to be set, since m_param is written directly. Acceptance is recorded
        /// in the Param even when no confirmation is pending. It starts the upload only from
        /// ConfirmWait with WaitForConfirm set, because otherwise Upload has already started it.
        /// Rejection returns an idle uploader to DataWait.
        /// </summary>
        public void Confirm(bool confirm)
        {
            if (confirm)
            {
                m_param.ConfirmAccepted = 1;
                m_param.ConfirmRequestStartDate = "";
                m_param.ConfirmRequestWas = true;
                if (m_state == UploadState.ConfirmWait && m_param.WaitForConfirm)
                {
                    startUploading();
                }
            }
            else
            {
                cancelUploading();
            }
        }
        public List<System.IO.FileInfo> GetLogFiles()
        {
            return getLogFiles();
        }

        private bool checkParamIsValid(Param param)
        {
            return (
                !string.IsNullOrEmpty(param.GUID) &&
                !string.IsNullOrEmpty(param.SN) &&
                !string.IsNullOrEmpty(param.LogsFolder));
        }

        /// <summary>
        /// Raises StateChanged synchronously on the calling thread; when backgroundUploader_DoWork
        /// calls it, the handlers run on the worker thread.
        /// </summary>
        private void setState(UploadState state)
        {
            m_state = state;
            if (StateChanged != null)
            {
                StateChanged(this, new StateChangedEventArgs(m_state));
            }
        }
        /// <summary>
        /// The empty Param fails checkParamIsValid, so Upload keeps refusing until SetParam
        /// succeeds.
        /// </summary>
        private void resetParam()
        {
            m_param = new Param();
            setState(UploadState.ParamWait);
        }
        /// <summary>
        /// RunWorkerAsync throws InvalidOperationException if the worker is still busy.
        /// </summary>
        private void startUploading()
        {
            setState(UploadState.Uploading);
            m_backgroundUploader.RunWorkerAsync(m_param);
        }
        private void cancelUploading()
        {
            // Leaves ParamWait alone so that an uploader without valid parameters cannot claim
            // DataWait, and leaves a running upload untouched.
            if (!IsBusy && m_state != UploadState.ParamWait)
            {
                setState(UploadState.DataWait);
            }
        }
        /// <summary>
        /// Needs m_param with a non-empty LogsFolder, because DirectoryInfo rejects a null or empty
        /// path. A file in LogsFolder itself qualifies only when it is named *_brief.log or
        /// *_stat.log and does not start with the current yyyy-MM prefix. Every *.log in the Plus
        /// subfolder qualifies regardless of date, and each is rewritten in place first.
        /// </summary>
        private List<System.IO.FileInfo> getLogFiles()
        {
            List<System.IO.FileInfo> res = new List<System.IO.FileInfo>();
            DirectoryInfo dir = new DirectoryInfo(m_param.LogsFolder);
            if (dir.Exists)
            {
                string yearMonth = DateTime.Now.ToString("yyyy-MM");
                foreach (System.IO.FileInfo fi in dir.GetFiles("*.log"))
                {
                    // Current log file (it may be being used now) will not be uploaded
                    if (!fi.Name.StartsWith(yearMonth))
                    {
                        // Currently, we upload brief and plus logs only
                        if (fi.Name.EndsWith("_brief.log") || fi.Name.EndsWith("_stat.log"))
                        {
                            res.Add(fi);
                        }
                    }
                }

                string plusdir = Path.Combine(dir.FullName, "Plus");
                if (Directory.Exists(plusdir))
                {
                    // task 71688, p.6
                    // Не загружать раздел [\IncCfgDirs] в логах plus. Раздел сам удалять.
                    DirectoryInfo plusdir_di = new DirectoryInfo(plusdir);
                    foreach (System.IO.FileInfo fi in plusdir_di.GetFiles("*.log"))
                    {
                        // modify log file
                        string tmpfile = Path.GetTempFileName();
                        // Set on the section header line and cleared at the next line starting
                        // with '['. The header and every line of that section are dropped, while
                        // the next section's header is kept.
                        bool skip = false;
                        using (StreamReader r = new StreamReader(fi.FullName, System.Text.Encoding.Default))
                        {
                            // Writing to a temporary file keeps the original intact until the
                            // whole filtered copy is written and both streams are closed.
                            using (StreamWriter w = new StreamWriter(tmpfile, false, r.CurrentEncoding))
                            {
                                string st;
                                while((st = r.ReadLine()) != null)
                                {
                                    if (st.StartsWith("[\\IncCfgDirs]"))
                                    {
                                        skip = true;
                                    } 
                                    else if (skip)
                                    {
                                        if (st.StartsWith("[")) 
                                        {
                                            skip = false;
                                            w.WriteLine(st);
                                        }
                                    } 
                                    else 
                                    {
                                        w.WriteLine(st);
                                    }
                                }
                            } // streamWriter
                        } // streamReader

                        // The original must be deleted first because File.Move does not overwrite
                        // an existing target. fi still points at the same path, which now holds
                        // the filtered content.
                        fi.Delete();
                        File.Move(tmpfile, fi.FullName);
                        res.Add(fi);
                    }
                }
            }
            return res;
        }
        /// <summary>
        /// Error is set only when DoWork throws. A failure that uploadLogFiles reports sets Failed
        /// inside DoWork, and the Uploading check then keeps that state instead of overwriting it
        /// with Done. A run with no files ends in Done.
        /// </summary>
        void backgroundUploader_RunWorkerCompleted(object? sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                setState(UploadState.Failed);
            }
            else if (m_state == UploadState.Uploading)
            {
                setState(UploadState.Done);
            }
        }
        void backgroundUploader_DoWork(object? sender, DoWorkEventArgs e)
        {
            // The file list is gathered again on the worker, so Plus logs are rewritten once more
            // and files added since Upload are included.
            List<System.IO.FileInfo> files = getLogFiles();
            if (files.Count == 0)
                return;
            DirectoryInfo logDir = new DirectoryInfo(m_param.LogsFolder);
            if (!uploadLogFiles(files, logDir))
            {
                setState(UploadState.Failed);
            }
        }

        /// <summary>
        /// Builds a fresh client for each call: a basic HTTP binding with HTTPS transport security
        /// and no client credential.
        /// </summary>
        WelterenDataCollectorClient createNanoDataCollectorClient()
        {
            BasicHttpBinding basicHttpBinding = new BasicHttpBinding();
            basicHttpBinding.Security.Mode = BasicHttpSecurityMode.Transport;
            basicHttpBinding.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;

            EndpointAddress endpointAddress = new EndpointAddress("https://data.example/CalroTro/NanoDataCollector.svc");
            return new WelterenDataCollectorClient(basicHttpBinding, endpointAddress);
        }
        void getMyUploads()
        {
            WelterenDataCollectorClient client = createNanoDataCollectorClient();
            try
            {
                client.Open();

                string passId = client.GetPassID(m_param.GUID, m_param.SN);
                if (string.IsNullOrEmpty(passId))
                    return;
                UploadedFilesAnswer ans = client.GetMyUploads(passId);
                if (ans.Code == ResultCodeEnum.OK)
                {
                    foreach (var item in ans.UploadedFiles)
                    {
                        // for test purposes only
                    }
                }
            }
            catch (Exception)
            {
                ;
            }
            finally
            {
                client.Close();
            }
        }
        /// <summary>
        /// Returns false when no pass id is issued for the GUID and SN, when the service refuses
        /// the upload day, or when any call throws; the exception is swallowed and the client is
        /// closed in finally. Returns true once every file has been attempted, even if some of them
        /// landed in UploadFailed.
        /// </summary>
        bool uploadLogFiles(List<System.IO.FileInfo> files, DirectoryInfo logDir)
        {
            bool res = false;
            WelterenDataCollectorClient client = createNanoDataCollectorClient();
            try
            {
                client.Open();

                string passId = client.GetPassID(m_param.GUID, m_param.SN);
                if (string.IsNullOrEmpty(passId))
                    return res;
                // The service answers with a day of the month, and the upload goes ahead only when
                // that day has already come in the current month.
                RequestUploadDayAnswer ans = client.RequestUploadDay(passId, DataTypeEnum.Logs);
                if (ans.Code != ResultCodeEnum.OK || ans.DayToUpload > DateTime.Now.Day)
                {
                    return false;
                }
                // CreateSubdirectory also succeeds when the folder already exists. Plus files end
                // up in these subfolders of LogsFolder, not of Plus.
                DirectoryInfo dirUploaded = logDir.CreateSubdirectory("Uploaded");
                DirectoryInfo dirUploadFailed = logDir.CreateSubdirectory("UploadFailed");
                foreach (System.IO.FileInfo file in files)
                {
                    UploadAnswer upAns = new UploadAnswer();
                    upAns.Code = ResultCodeEnum.Error;
                    using (FileStream fsIn = file.OpenRead())
                    {
                        using (MemoryStream msZip = new MemoryStream())
                        {
                            // leaveOpen is true so that msZip survives the disposal of the
                            // GZipStream. Disposing the GZipStream first flushes the last
                            // compressed block and the gzip trailer before Length and ToArray are
                            // read.
                            using (GZipStream zipStream = new GZipStream(msZip, CompressionMode.Compress, true))
                            {
                                fsIn.CopyTo(zipStream);
                            }
                            // Example: 12 MiB of compressed data is sent as name.gz.part1 and
                            // part2 of 5 MiB each, then part3 of 2 MiB. Data of 5 MiB or less goes
                            // as a single name.gz.
                            if (msZip.Length > 5 * 1024 * 1024) // 5 MB
                            {
                                // divide into parts if one is more that 5MB
                                msZip.Seek(0, SeekOrigin.Begin);
                                int RetRes = 0;
                                byte[] bufChunk = new byte[5 * 1024 * 1024];
                                int chunk = 1;
                                while ((RetRes = msZip.Read(bufChunk, 0, bufChunk.Length)) > 0)
                                {
                                    // A short read happens only on the last part, because
                                    // MemoryStream.Read returns the full count while enough bytes
                                    // remain.
                                    if (RetRes < 5 * 1024 * 1024)
                                    {
                                        // if number of bytes is less than 5MB, then move them to new array
                                        byte[] tmpChunk = new byte[RetRes];
                                        Array.Copy(bufChunk, tmpChunk, RetRes);
                                        upAns = client.UploadLog(passId, file.Name + ".gz.part" + (chunk++), DataTypeEnum.Logs, tmpChunk);
                                    }
                                    else
                                    {
                                        upAns = client.UploadLog(passId, file.Name + ".gz.part" + (chunk++), DataTypeEnum.Logs, bufChunk);
                                    }
                                }
                            }
                            else
                            {
                                upAns = client.UploadLog(passId, file.Name + ".gz", DataTypeEnum.Logs, msZip.ToArray());
                            }
                        }
                    }
                    // Only the answer of the last UploadLog call decides where the file goes; for
                    // a split file, that is the answer for the last part.
                    if (upAns.Code == ResultCodeEnum.OK)
                    {
                        // File.Move throws if a file of that name already exists in the target
                        // folder. The catch then stops the loop and the method returns false,
                        // leaving the remaining files in place.
                        File.Move(file.FullName, Path.Combine(dirUploaded.FullName, file.Name));
                    }
                    else
                    {
                        File.Move(file.FullName, Path.Combine(dirUploadFailed.FullName, file.Name));
                    }
                }
                res = true;
            }
            catch (Exception)
            {
                ;
            }
            finally
            {
                client.Close();
            }
            return res;
        }
    }
}

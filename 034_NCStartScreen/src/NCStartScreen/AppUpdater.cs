/*
 * Updates a folder of content files from a zip archive found in a source directory, running the
 * work on a background thread and reporting progress through StatusChangedEvent. The caller sets
 * the source directory, destination directory and previous update time, then calls StartUpdate.
 * The worker accepts the archive only if its creation time is later than the previous update time
 * and its signature check passes. It then extracts the archive to a temporary folder and copies
 * the files over only when the archive's last.version number is greater than the destination's.
 * LastUpdateDatetime afterwards holds the latest of the previous update time and the archive's
 * creation time.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.IO.Compression;
using System.Threading;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Pkcs;

namespace NCStartScreen
{
    public class AppUpdater
    {
        /// <summary>
        /// Raised in this order in a normal run: Starting, Started, then possibly SignWrong or
        /// HtmlFilesUpdated, and finally Done.
        /// </summary>
        public enum Status {Init, Starting, Started, SignWrong, HtmlFilesUpdated, Done};
        public class StatusChangedEventArgs : EventArgs
        {
            public Status Status;
            /// <summary>
            /// A copy of the updater's NCSSFilesUpdated field taken when the event is raised.
            /// HtmlFilesUpdated is raised before that field is assigned, so only the Done event
            /// reliably carries the result of the current run.
            /// </summary>
            public bool NCSSFilesUpdated;

            public StatusChangedEventArgs(Status status)
            {
                this.Status = status;
            }
        }
        public delegate void StatusChangedEventHandler(object sender, StatusChangedEventArgs e);
        /// <summary>
        /// Every status after Starting is raised on the background worker thread, so handlers run
        /// on that thread.
        /// </summary>
        public event StatusChangedEventHandler StatusChangedEvent;

        const string nameNCSSFilesArchive = "ncss_files.zip";
        const string nameLastVersionFile = "last.version";
        /// <summary>
        /// Appended to the full archive file name, so the signature for ncss_files.zip is looked
        /// for at ncss_files.zip.hash.sig.
        /// </summary>
        const string signatureFileExtention = ".hash.sig";


        public AppUpdater() {
            dtPrevUpdate = new DateTime();
            dtLastUpdate = new DateTime();

            pathSourceDir = "";
            pathNCSSFilesDestDir = "";

            NCSSFilesUpdated = false;
        }

        /// <summary>
        /// Gate for accepting an archive: its creation time, truncated to whole seconds, must be
        /// strictly later than this value.
        /// </summary>
        DateTime dtPrevUpdate;
        /// <summary>
        /// Only ever moves forward through setLastUpdateDateTime, so an earlier time never replaces
        /// a later one.
        /// </summary>
        DateTime dtLastUpdate;

        /// <summary>
        /// Read by the worker thread, so these paths must be set before StartUpdate is called.
        /// </summary>
        string pathSourceDir;
        string pathNCSSFilesDestDir;

        bool NCSSFilesUpdated;

        public string SourceDirectory
        {
            set
            {
                this.pathSourceDir = value;
            }
        }

        public string NCSSFilesDestinationDirectory
        {
            set
            {
                pathNCSSFilesDestDir = value;
            }
        }

        public DateTime PreviouseUpdateDatetime
        {
            set
            {
                dtPrevUpdate = value;
            }
        }

        public DateTime LastUpdateDatetime
        {
            get
            {
                return this.dtLastUpdate;
            }
        }

        /// <summary>
        /// Raises Starting on the caller's thread, then returns at once. The background thread does
        /// not keep the process alive, so the update can be cut off if the application exits first.
        /// </summary>
        public void StartUpdate() {
            setStatus(Status.Starting);

            Thread checkThread = new Thread(updateSelf);
            checkThread.IsBackground = true;
            checkThread.Start();
        }

        public static string VersionFileDefaultName
        {
            get
            {
                return nameLastVersionFile;
            }
        }

        /// <summary>
        /// Builds the path of the version file inside a directory; by default this is last.version.
        /// </summary>
        public static string GetVersionFilePathByDirPath(string dirPath, 
                                                        string versionFileName = nameLastVersionFile) {
            return Utilities.CombinePaths(dirPath, versionFileName);
        }

        /// <summary>
        /// Читает строковую версию из файла и пытается конвертировать её в число
        /// </summary>
        /// <param name="versionFilePath">Путь к файлу с версией</param>
        /// <returns>возвращает 0 если нет файла или ошибки чтение версии из файла</returns>
        public static int GetVersionFromVersionFile(string versionFilePath) {
            // Int32.TryParse sets res to 0 on failure and accepts surrounding whitespace, so a
            // file holding "5\r\n" gives 5 and a file holding "v5" gives 0.
            int res = 0;
            if (File.Exists(versionFilePath))
            {
                string version = File.ReadAllText(versionFilePath);
                Int32.TryParse(version, out res);
            }
            return res;
        }

        /// <summary>
        /// A source version of 0 (missing or unreadable file) never triggers an update. A missing
        /// destination file reads as 0, so any positive source version wins. For example, source 7
        /// and destination 5 gives true, while 5 and 5 gives false.
        /// </summary>
        public static bool CheckVersionFilesNeedUpdate(string srcVersionFilePath, string dstVersionFilePath) {
            int srcVersion = GetVersionFromVersionFile(srcVersionFilePath);
            if (srcVersion > 0) {
                int curVersion = GetVersionFromVersionFile(dstVersionFilePath);
                return srcVersion > curVersion;
            }

            return false;
        }

        /// <summary>
        /// Функция для распаковки архива по имени.
        /// Предполагается, что имя архива (за вычетом ".zip") это также и название папки, в которую он будет распакован
        /// </summary>
        /// <param name="archName">имя архива</param>
        /// <param name="archDirPath">путь к директории, в которой находится архив</param>
        /// <param name="dstDirPath">путь к директории, в которую помещается распакованный архив</param>
        /// <param name="deleteArchive">удалить архив после распаковки</param>
        public static void ExtractZipArchiveByName(string archName, string archDirPath, string dstDirPath,
                                                  bool deleteArchive = true)
        {
            // For archName "ncss_files" this reads ncss_files.zip from archDirPath and extracts
            // into a ncss_files subfolder of dstDirPath. The success flag returned by
            // ExtractZipArchive is discarded here.
            string archPath = Utilities.CombinePaths(archDirPath, archName + ".zip");
            string dstPath = Utilities.CombinePaths(dstDirPath, archName);

            ExtractZipArchive(archPath, dstPath, deleteArchive);
        }

        public static bool ExtractZipArchive(string archPath, string dstDirPath, 
                                            bool deleteArchive = true, bool useTempDir = true)
        {
            // Returns false immediately if the archive does not exist. Otherwise any exception
            // during opening, extracting or copying causes a 3-second sleep and a full retry. Once
            // the tally reaches 30000 ms, after ten failed attempts, the method gives up and
            // returns false.
            bool isUnzipped = false;
            const int maxTimeWaitingFileTaskMs = 30000;
            int sleepingTimeTally = 0;  /// подсчет времени, проведенного во сне (ожидании освобождения файла)
           
           ///  пока существует архив и не превышено максимальное время ожидания
            while (File.Exists(archPath) && sleepingTimeTally < maxTimeWaitingFileTaskMs)
            {
                // попытка использовать файл
                try
                {
                    bool archOpened = false;
                    using (ZipArchive archive = ZipFile.Open(archPath, ZipArchiveMode.Read))
                    {
                        if (useTempDir)
                        {
                            // The temporary folder lives inside the destination. It is deleted
                            // first because ExtractToDirectory throws if a file it would write
                            // already exists. Extracting there and then copying lets existing
                            // destination files be handled by CopyDir instead.
                            string dstTempDirPath = Utilities.CombinePaths(dstDirPath, "ExtractZipArchiveTemp");
                            if (Directory.Exists(dstTempDirPath))
                                Directory.Delete(dstTempDirPath, true);
                            archive.ExtractToDirectory(dstTempDirPath);
                            Utilities.CopyDir(dstTempDirPath, dstDirPath, true, true);
                            Directory.Delete(dstTempDirPath, true);
                        }
                        else
                        {
                            archive.ExtractToDirectory(dstDirPath);
                                   
                        }
                        archOpened = true;
                    }

                    // The archive is deleted only after the using block has closed it; a failure
                    // while deleting also sends control to the retry path.
                    if (archOpened & deleteArchive) {
                        File.Delete(archPath);
                    }
                    isUnzipped = true;
                }
                catch (Exception)
                {
                    Thread.Sleep(3000);
                    sleepingTimeTally += 3000;
                    continue;
                }
                // Reached only after a successful attempt; the catch branch skips it with
                // continue.
                break;
            }

            return isUnzipped;
        }

        void setStatus(Status status)
        {
            // Does nothing when there are no subscribers. Otherwise it builds new arguments
            // carrying the current NCSSFilesUpdated value.
            if (StatusChangedEvent != null)
            {
                StatusChangedEventArgs args = new StatusChangedEventArgs(status);
                args.NCSSFilesUpdated = NCSSFilesUpdated;
                StatusChangedEvent(this, args);
            }
        }

        void setLastUpdateDateTime(DateTime datetime)
        {
    
                ///  Если полученный DateTime позже сохранённого, 
                /// то задаем поле LastUpdateDateTime в datetime
                if (datetime > dtLastUpdate)
                {
                    dtLastUpdate = datetime;
                }
         }

        void updateSelf()
        {
            setStatus(Status.Started);

            // Seeds LastUpdateDatetime with the previous update time, so it is never earlier than
            // that even when no archive is processed.
            setLastUpdateDateTime(dtPrevUpdate);

            // The archive's creation time is applied after processing whether or not the update
            // succeeded.
            updateSelfSsFilesHtmls();

            setStatus(Status.Done);
        }

        DateTime getFileDateTime(string filePath) {
            // Rebuilds the DateTime from its date and time parts, dropping fractions of a second
            // so it compares at whole-second precision with the stored previous update time.
            DateTime srcDT = File.GetCreationTime(filePath);
            DateTime fileDT = new DateTime(
                srcDT.Year,
                srcDT.Month,
                srcDT.Day,
                srcDT.Hour,
                srcDT.Minute,
                srcDT.Second
            );
    
            return fileDT;
        }

        bool checkFileDateTimeIsValid(string path, DateTime compareDT)
        {
            bool res = false;

            // Strictly later: an archive whose creation time equals compareDT is rejected.
            if (getFileDateTime(path) > compareDT)
            {
                res = true;
            }

            return res;
        }

        string parseHashDataForSizeString(byte[] srcData) {
            string sizeStr = "";
            try
            {
                // Decodes with the system's default code page before searching the text.
                sizeStr = System.Text.Encoding.Default.GetString(srcData);
            }
            catch (Exception)
            {
                
            }

            return parseHashDataForSizeString(sizeStr);
        }

        string parseHashDataForSizeString(string srcData) {
            string res = "";
            const string nameSizeField = "Size";

            // Finds each occurrence of "Size" and then the first colon on that line, and collects
            // digits from the colon up to the line end. Any non-digit resets the collected text,
            // so the value must be the last thing on the line. For "Size: 1234" the colon and
            // space reset to empty and then "1234" is collected. For "Size: 12 bytes" the result
            // ends up empty and the search moves on.
            for (int colonNdx = 0; colonNdx < srcData.Length; colonNdx++)
            {
                colonNdx = srcData.IndexOf(nameSizeField, colonNdx);
                if (colonNdx < 0)
                    break;

                int endLLdx = getEndLineSymbolIndex(srcData, colonNdx);

                colonNdx = srcData.IndexOf(':', colonNdx, endLLdx - colonNdx);
                if (colonNdx == -1)
                {
                    // No colon on this line, so the search resumes after the line end. The loop
                    // increment then skips the line-break character.
                    colonNdx = endLLdx;
                }
                else
                {
                    for (int charNum = colonNdx; charNum < endLLdx; charNum++)
                    {
                        char c = srcData[charNum];
                        if ((c >= '0') && (c <= '9'))
                        {
                            res += c.ToString();
                        }
                        else
                        {
                            res = "";
                        }
                    }

                    if (!String.IsNullOrEmpty(res))
                    {
                        break;
                    }
                }
            }

            return res;
        }

        string parseHashDataForHashString(byte[] srcData, string hashMethod)
        {
            string hashString = "";
            try
            {
                hashString = System.Text.Encoding.Default.GetString(srcData);
            }
            catch (Exception)
            {
            }

            return parseHashDataForHashString(hashString, hashMethod);
        }

        /// <summary>
        /// Works like the size parser, but for the line holding hashMethod, and it accepts only 0-9
        /// and uppercase A-F. A lowercase hex value resets to empty and never matches the uppercase
        /// string that BitConverter produces. IndexOf also matches hashMethod inside longer text on
        /// any line.
        /// </summary>
        string parseHashDataForHashString(string srcData, string hashMethod)
        {
            string res = "";

            for (int fieldNdx = 0; fieldNdx < srcData.Length; fieldNdx++)
            {
                fieldNdx = srcData.IndexOf(hashMethod, fieldNdx);
                if (fieldNdx < 0)
                {
                    break;
                }

                int endLineNdx = getEndLineSymbolIndex(srcData, fieldNdx);

                fieldNdx = srcData.IndexOf(':', fieldNdx, endLineNdx - fieldNdx);
                if (fieldNdx == -1)
                {
                    fieldNdx = endLineNdx;
                }
                else
                {
                    for (int charNum = fieldNdx; charNum < endLineNdx; charNum++)
                    {
                        char c = srcData[charNum];
                        if ((c >= 'A' && c <= 'F') || (c >= '0' && c <= '9'))
                        {
                            res += c.ToString();
                        }
                        else
                        {
                            res = "";
                        }
                    }

                    if (!String.IsNullOrEmpty(res))
                        break;
                }
            }

            return res;
        }

        /// <summary>
        /// Returns the index of whichever line-break character, '\n' or '\r', comes first from
        /// begin. If neither appears, it returns the string length, so the last line without a
        /// break still counts as a line.
        /// </summary>
        int getEndLineSymbolIndex(string str, int begin) {
            int endLineNdx = str.IndexOf('\n', begin);
            if (endLineNdx == -1)
                endLineNdx = str.Length;

            
            int tempNdx = str.IndexOf('\r', begin);
            if (tempNdx == -1)
                tempNdx = str.Length;

            return Math.Min(endLineNdx, tempNdx);
        }

        /// <summary>
        /// Two certificates match only if neither is null and every listed property is equal. The
        /// check does not compare their raw encoded bytes.
        /// </summary>
        bool compareCertificates(X509Certificate2 cert1, X509Certificate2 cert2) {
            bool res = false;
            if ((cert1 != null) && (cert2 != null) &&
                (cert1.SerialNumber == cert2.SerialNumber) &&
                (cert1.Thumbprint == cert2.Thumbprint) &&
                (cert1.SubjectName.Name == cert2.SubjectName.Name) &&
                (cert1.Issuer == cert2.Issuer) &&
                (cert1.SignatureAlgorithm.FriendlyName == cert2.SignatureAlgorithm.FriendlyName) &&
                (cert1.NotAfter == cert2.NotAfter) &&
                (cert1.NotBefore == cert2.NotBefore)
               )
            {
                res = true;
            }

            return res;
        }

        bool checkFileSignatureIsValid(string filePath) {
            bool res = false;

            X509Certificate2 appCert = null;
            try
            {
                // Takes the signer certificate from the running executable. If the executable
                // carries no signature this throws, appCert stays null, and every file then fails
                // the check.
                appCert = new X509Certificate2(Application.ExecutablePath);
            }
            catch
            {
            }

            if (appCert == null)
            {
                res = false;
            }
            else
            {
                X509Certificate2 certFile = null;

                // With a detached .hash.sig file, the file is accepted only when all of these
                // hold: the CMS signature verifies, its first certificate matches the
                // application's, the signed text's Size equals the file length in bytes, and its
                // SHA256 value equals the file's computed hash.
                string signFilePath = filePath + signatureFileExtention;
                if (File.Exists(signFilePath))
                {
                    try
                    {
                        byte[] signData = File.ReadAllBytes(signFilePath);
                        SignedCms cms = new SignedCms();
                        cms.Decode(signData);
                        // Passing true verifies the signature value only and does not build or
                        // validate a certificate chain. An invalid signature throws
                        // CryptographicException, which leaves res false.
                        cms.CheckSignature(true);
                        if (cms.Certificates.Count != 0)
                        {
                            certFile = cms.Certificates[0];
                            res = compareCertificates(certFile, appCert);
                        }

                        if (res)
                        {
                            string hashString = "";
                            try
                            {
                                hashString = System.Text.Encoding.Default.GetString(cms.ContentInfo.Content);
                            }
                            catch (Exception)
                            {

                            }

                            // Check file size
                            string sizeStr = parseHashDataForSizeString(hashString);
                            System.IO.FileInfo fileInfo = new System.IO.FileInfo(filePath);
                            // An empty or unparsed size string never equals a file length, so a
                            // missing Size line rejects the file.
                            if (sizeStr != fileInfo.Length.ToString())
                            {
                                res = false;
                            }
                            else
                            {
                                // Calculate hash
                                string archiveHashString = parseHashDataForHashString(hashString, "SHA256");
                                SHA256 mySHA256 = SHA256.Create();
                                string fileHashString = "";

                                try
                                {
                                    FileStream fileStream = new FileStream(filePath, FileMode.Open);
                                    byte[] hashValue = mySHA256.ComputeHash(fileStream);
                                    fileStream.Close();
                                    // BitConverter yields "AB-CD-..." in uppercase; removing the
                                    // dashes gives the same form that parseHashDataForHashString
                                    // extracts.
                                    fileHashString = BitConverter.ToString(hashValue).Replace("-", "");
                                }
                                catch (Exception)
                                {
                                }

                                if (String.IsNullOrEmpty(fileHashString))
                                {
                                    res = false;
                                }
                                else
                                {
                                    res = (archiveHashString == fileHashString);
                                }
                            }
                        }
                    }
                    catch (CryptographicException)
                    {
                        
                    }
                }
                else
                {
                    try
                    {
                        // Without a .hash.sig file, the target itself must carry an embedded
                        // signature whose certificate matches the application's. A plain zip file
                        // normally throws here and is rejected.
                        certFile = new X509Certificate2(filePath);
                        res = compareCertificates(certFile, appCert);
                    }
                    catch
                    {
                    }
                }
            }

            return res;
        }

        bool extractSelfExtractingArchive(string srcFilePath, string dstDirPath, 
                                            bool deleteArchive = true) {
            bool res = false;
            try
            {
                // Passes -y and an -o switch with the quoted output directory to the archive
                // executable; a zero exit code is taken as success.
                string argExt = string.Format("-y -o\"{0}\"", dstDirPath);
                Process process = Process.Start(new ProcessStartInfo
                {
                    CreateNoWindow = true,
                    WindowStyle = ProcessWindowStyle.Hidden,
                    FileName = srcFilePath,
                    Arguments = argExt
                });

                while (!process.HasExited) ;

                // A non-zero exit code leaves res false and keeps the archive. Any exception,
                // including a failure to start the process, also gives false.
                if (process.ExitCode == 0)
                {
                    if (deleteArchive)
                        File.Delete(srcFilePath);
                    res = true;
                }
            }
            catch {}

            return res;
        }

        bool extractFilesFromArchive(string srcFilePath, string dstDirPath, 
                                        bool useTempDir = true) {
            bool res = false;

            // The extension comparison is case-sensitive, so a file ending in ".ZIP" or ".EXE" is
            // not extracted and the result is false. Both branches keep the source archive.
            string filePathExt = Path.GetExtension(srcFilePath);
            if (filePathExt == ".exe")
            {
                res = extractSelfExtractingArchive(srcFilePath, dstDirPath, false);
            }
            else if (filePathExt == ".zip")
            {
                res = ExtractZipArchive(srcFilePath, dstDirPath, false, useTempDir);
            }

            return res;
        }

        void updateSelfSsFilesHtmls() {
            string ncssFilesArchPath = Utilities.CombinePaths(pathSourceDir, nameNCSSFilesArchive);
            // Assigned only after updateNCSSFilesFromArchive returns, which is later than its
            // HtmlFilesUpdated event.
            NCSSFilesUpdated = updateNCSSFilesFromArchive(ncssFilesArchPath);

            setLastUpdateDateTime(getFileDateTime(ncssFilesArchPath));
        }

        /// <summary>
        /// The gates run in order: the file exists, it is newer than the previous update time, and,
        /// when checkSign is true, its signature is valid. Only a signature failure raises a
        /// status, SignWrong; the other gates return false silently.
        /// </summary>
        bool updateNCSSFilesFromArchive(string srcFilePath, bool checkSign = true) {
            bool res = false;

            string dstDirPath = pathNCSSFilesDestDir;

            if (!File.Exists(srcFilePath))
                return res;
            if (!checkFileDateTimeIsValid(srcFilePath, dtPrevUpdate))
                return res;
            if (checkSign && !checkFileSignatureIsValid(srcFilePath))
            {
                setStatus(Status.SignWrong);
                return res;
            }

            string srcName = Path.GetFileNameWithoutExtension(srcFilePath);
            // For ncss_files.zip this extracts into temp_ncss_files inside the destination
            // directory. Extracting without the temp-dir option fails if that folder already holds
            // files with the same names.
            string tempExtractDir = Utilities.CombinePaths(dstDirPath, "temp_" + srcName);
            if (extractFilesFromArchive(srcFilePath, tempExtractDir, false))
            {
                string srcVersionFilePath = GetVersionFilePathByDirPath(
                                        tempExtractDir, nameLastVersionFile);
                string dstVersionFilePath = GetVersionFilePathByDirPath(
                                        dstDirPath, nameLastVersionFile);
                // Compares last.version inside the extracted files against the one in the
                // destination. The copy includes the new last.version, so a later run with the
                // same archive sees equal versions and skips the copy.
                if (CheckVersionFilesNeedUpdate(srcVersionFilePath, dstVersionFilePath))
                {
                    Utilities.CopyDir(tempExtractDir, dstDirPath, true, true);

                    setStatus(Status.HtmlFilesUpdated);

                    res = true;
                }
            }

            // The temporary folder is removed whether extraction, the version check or the copy
            // succeeded or not.
            Utilities.RemoveDir(tempExtractDir, true);

            return res;
        }
    }
}

/*
 * Reads and writes start-screen settings held in three XML documents from one directory: the given
 * ini file, ssini.xml and ssvar.xml. Load fills all three and retries files that fail with
 * IOException. Getters then go through getNode or getNodes, which look in ssvar first, then ssini,
 * then the ini file, so an ssvar value overrides the other two. Setters go through getNodeToSet,
 * which writes only into ssvar; of the shown methods, only ClearMainAppCommand may change the ini
 * file, by clearing a node in place. Save writes ssvar, and writes the ini file only while
 * isIniXmlChanged is set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Xml;
using System.Drawing;
using System.Linq;

namespace NCStartScreen
{ 
    public class XmlParser
    {
        // Values of MainAppParams/Status/Value, in the order the application passes through them.
        public const int MainAppStatusValueNotLoaded = 0;
        public const int MainAppStatusValueLoadStarted = 1;
        public const int MainAppStatusValueLoaded = 2;
        public const int MainAppStatusValueLoadEnded = 3;

        /// <summary>
        /// These file names are resolved against the directory of the path given to Load; the ini
        /// file itself can have any name.
        /// </summary>
        private static string nameSsIni = "ssini.xml";
        private static string nameSsCfg = "ssvar.xml";
        private string pathSsIni = "";
        private string pathIni = "";
        private string pathSsVar = "";
        /// <summary>
        /// Read second by getNode. Save never writes it.
        /// </summary>
        private XmlDocument SsIniXmlDoc;
        /// <summary>
        /// The caller's ini file, which every lookup reaches last. Save writes it back only while
        /// isIniXmlChanged is true.
        /// </summary>
        private XmlDocument IniXmlDoc;
        /// <summary>
        /// Set only by ClearMainAppCommand and reset after a successful ini write, so ordinary
        /// setters never cause the ini file to be rewritten.
        /// </summary>
        private bool isIniXmlChanged;
        /// <summary>
        /// The top layer and the only one setters write into. Once Load gets past its file checks,
        /// this is never null.
        /// </summary>
        private XmlDocument SsVarXmlDoc;

        //  ////////////////////////////////////////////////////////////////////////////
        //  Constructors
        //  ////////////////////////////////////////////////////////////////////////////

        public XmlParser(string path)
        {
            // All files are read up front. When a file is missing, the parser is left with
            // IsLoaded false.
            Load(path);
        }

        public void Load(string path)
        {
            // ssini.xml is looked up beside the given file, so dir\app.xml gives dir\ssini.xml.
            pathSsIni = Path.Combine(Path.GetDirectoryName(path), nameSsIni);
            // Both files must exist. Otherwise all three documents are dropped and pathIni keeps
            // its previous value, so IsLoaded is false and setters find no ssvar document to write
            // into.
            if (!File.Exists(path) || !File.Exists(pathSsIni))
            {
                // File doesn't exists
                IniXmlDoc = null;
                SsIniXmlDoc = null;
                SsVarXmlDoc = null;
                return;
            }

            pathIni = path;

            // A repeated Load reuses the existing document object; it is null here only after a
            // failed earlier load.
            if (IniXmlDoc == null)
                IniXmlDoc = new XmlDocument();
            // e counts milliseconds slept. Each IOException sleeps 500 ms and retries. Once e
            // passes 30000 (after 61 failed attempts, about 30.5 s of sleeping), the document is
            // dropped.
            int e = 0;
            while (IniXmlDoc != null)
            {
                // The file's existence is re-checked on every pass, so a file deleted during the
                // retries ends the loop with no document.
                if (!File.Exists(pathIni) || e > 30000)
                {
                    IniXmlDoc = null;
                    break;
                }
                try { IniXmlDoc.Load(pathIni); }
                catch (IOException)
                {
                    Thread.Sleep(500);
                    e += 500;
                    continue;
                }
                catch (Exception)
                {
                    // Any other failure drops the document at once with no retry, for example
                    // malformed XML raising XmlException.
                    IniXmlDoc = null;
                }
                break;
            }

            // Same retry scheme for ssini.xml, with its own fresh 30000 ms budget.
            if (SsIniXmlDoc == null)
                SsIniXmlDoc = new XmlDocument();
            e = 0;
            while (SsIniXmlDoc != null)
            {
                if (!File.Exists(pathSsIni) || e > 30000)
                {
                    SsIniXmlDoc = null;
                    break;
                }
                try { SsIniXmlDoc.Load(pathSsIni); }
                catch (IOException)
                {
                    Thread.Sleep(500);
                    e += 500;
                    continue;
                }
                catch (Exception)
                {
                    SsIniXmlDoc = null;
                }
                break;
            }

            pathSsVar = Path.Combine(Path.GetDirectoryName(path), nameSsCfg);
            if (SsVarXmlDoc == null)
                SsVarXmlDoc = new XmlDocument();
            e = 0;
            // Unlike the two loops above, this one never leaves ssvar null. The filter retries an
            // IOException only while the file exists and the budget lasts. A missing file, an
            // exhausted budget or bad XML all fall to the bare catch, which loads an empty doc
            // root so later writes have somewhere to go.
            while (true)
            {
                try { SsVarXmlDoc.Load(pathSsVar); }
                catch (IOException) when (File.Exists(pathSsVar) && e <= 30000)
                {
                    Thread.Sleep(500);
                    e += 500;
                    continue;
                }
                catch { SsVarXmlDoc.LoadXml("<?xml version=\"1.0\"?> \n<doc> \n</doc>"); }
                break;
            }
        }

        /// <summary>
        /// Writes ssvar first, then the ini file if it is flagged, and never writes ssini. Any
        /// exception is retried every 500 ms. Both loops share e, so time spent retrying ssvar
        /// comes out of the ini file's 30000 ms budget. When the budget runs out, the write is
        /// abandoned without an error.
        /// </summary>
        public void Save()
        {
            int e = 0;
            while (SsVarXmlDoc != null && e <= 30000)
            {
                try { SsVarXmlDoc.Save(pathSsVar); }
                catch (Exception)
                {
                    Thread.Sleep(500);
                    e += 500;
                    continue;
                }
                break;
            }
            // The flag is cleared only after a successful write, so a failed save leaves it set
            // for the next Save call.
            while (IniXmlDoc != null && isIniXmlChanged && e <= 30000)
            {
                try
                {
                    IniXmlDoc.Save(pathIni);
                    isIniXmlChanged = false;
                }
                catch (Exception)
                {
                    Thread.Sleep(500);
                    e += 500;
                    continue;
                }
                break;
            }
        }

        //  ////////////////////////////////////////////////////////////////////////////
        //  Attributes
        //  ////////////////////////////////////////////////////////////////////////////
        public bool IsLoaded
        {
            // ssvar is not tested here because Load gives it a document whenever both files exist.
            get { return IniXmlDoc != null && SsIniXmlDoc != null; }
        }

        //  ////////////////////////////////////////////////////////////////////////////
        //  Methods
        //  ////////////////////////////////////////////////////////////////////////////

        // AppParams

        public Point GetAppLocation()
        {
            // Each coordinate falls back to 0 on its own, so a Location holding only X gives (X,
            // 0).
            int x = 0;
            int y = 0;
            XmlNode xnLocation = getNode("//doc/AppParams/Location");
            if (xnLocation != null)
            {
                x = getIntegerFromNode(xnLocation.SelectSingleNode("X"), x);
                y = getIntegerFromNode(xnLocation.SelectSingleNode("Y"), y);
            }
            return new Point(x, y);
        }
        public string GetAppLocationMode()
        {
            // Used only when no layer has a Mode node; an empty Mode element returns "".
            string mode = "Center";
            XmlNode xnLocation = getNode("//doc/AppParams/Location/Mode");
            if (xnLocation != null)
            {
                mode = xnLocation.InnerText;
            }
            return mode;
        }

        /// <summary>
        /// defW or defH is returned for any missing or non-numeric dimension, so Width "800" with
        /// no Height gives (800, defH).
        /// </summary>
        public Size GetAppSize(int defW, int defH)
        {
            int width = defW;
            int height = defH;
            XmlNode xnSize = getNode("//doc/AppParams/Size");
            if (xnSize != null)
            {
                width = getIntegerFromNode(xnSize.SelectSingleNode("Width"), width);
                height = getIntegerFromNode(xnSize.SelectSingleNode("Height"), height);
            }
            return new Size(width, height);
        }

        public string GetAppThemeName()
        {
            return getStringFromNode("//doc/MainAppParams/Theme/Name", "");
        }

        public bool GetAppFlagAutoHide()
        {
            // Reads the same AutoClose node that SetAppFlagAutoClose writes. Only true/false text
            // parses; anything else gives false.
            return getBooleanFromNode("//doc/AppParams/AutoClose", false);
        }

        public void SetAppFlagAutoClose(bool val, bool save = false)
        {
            setBooleanToNode("//doc/AppParams/AutoClose", val, save);
        }

        public int GetAppTimeXmlCheck()
        {
            return getIntegerFromNode("//doc/AppParams/TimeParams/XmlCheck",
                1000);
        }

        public int GetAppTimePagesUpdate()
        {
            return getIntegerFromNode("//doc/AppParams/TimeParams/PagesUpdate",
                1000);
        }

        public int GetAppTimeShowSplash()
        {
            return getIntegerFromNode("//doc/AppParams/TimeParams/ShowSplash",
                0);
        }

        public int GetAppTimeSplashMax()
        {
            return getIntegerFromNode("//doc/AppParams/TimeParams/SplashMaxTime",
                0);
        }

        public string GetAppTitleString(string defstr = "")
        {
            return getStringFromNode("//doc/MainAppParams/AppNames/Caption", defstr);
        }

        /// <summary>
        /// pagename is appended to the path as it is, so it must form a valid XPath step.
        /// </summary>
        public string GetAppPagePath(string pagename)
        {
            return getStringFromNode("//doc/AppParams/PagesPath/" + pagename, "");
        }

        // Messages
        public string GetMessageText(string name, string defstr = "")
        {
            return getStringFromNode("//doc/Messages/" + name, defstr);
        }

        // Localization
        public string GetLocalizationText(string name, string defstr = "")
        {
            return getStringFromNode("//doc/Localization/" + name, defstr);
        }

        // MainAppParams

        public string GetAppPagesDirPath()
        {
            return getStringFromNode("//doc/MainAppParams/PagesPath/HTMLsPath", "");
        }

        public string GetAppPagesDirPath(int pathNumber)
        {
            // pathNumber is joined to the element name, so 2 reads HTMLsPath2. The overload
            // without it reads plain HTMLsPath.
            return getStringFromNode("//doc/MainAppParams/PagesPath/HTMLsPath" + pathNumber.ToString(), "");
        }

        public string GetMainAppFullName()
        {
            return getStringFromNode("//doc/MainAppParams/Name", "");
        }

        /// <summary>
        /// Name is split on spaces with empty entries dropped, and the first token is returned. For
        /// example, "Alpha Beta 2.1" gives "Alpha".
        /// </summary>
        public string GetMainAppPlatformName()
        {
            string fullname = getStringFromNode("//doc/MainAppParams/Name", "");
            var splitted = fullname.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
            if (splitted.Length > 0) return splitted[0];
            return "";
        }

        /// <summary>
        /// The second token counts as the name only when there are at least three tokens. So "Alpha
        /// 2.1" gives "" here and "2.1" from GetMainAppVersion.
        /// </summary>
        public string GetMainAppName()
        {
            string fullname = getStringFromNode("//doc/MainAppParams/Name", "");
            var splitted = fullname.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
            if (splitted.Length >= 3) return splitted[1];
            return "";
        }

        /// <summary>
        /// Returns the last token only when there are two or three tokens. One token, or four or
        /// more, give "", so "Alpha Beta Gamma 2.1" yields no version.
        /// </summary>
        public string GetMainAppVersion()
        {
            string fullname = getStringFromNode("//doc/MainAppParams/Name", "");
            var splitted = fullname.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
            if (splitted.Length == 2) return splitted[1];
            if (splitted.Length == 3) return splitted[2];
            return "";
        }

        public string GetMainAppStatusString()
        {
            return getStringFromNode("//doc/MainAppParams/Status/String", "");
        }

        // Start screen status
        public int GetMainAppStatusValue(int prevval = 0)
        {
            return getIntegerFromNode("//doc/MainAppParams/Status/Value", prevval);
        }

        public int GetMainAppStatusProgress()
        {
            return getIntegerFromNode("//doc/MainAppParams/Status/Progress", 0);
        }

        public int GetMainAppStatusTabNum()
        {
            return getIntegerFromNode("//doc/MainAppParams/Status/PageToShow", 0);
        }

        public int GetAppTabLastNum()
        {
            return getIntegerFromNode("//doc/AppParams/TabLast", 0);
        }

        public void SetAppTabLastNum(int val, bool save = false)
        {
            setIntegerToNode("//doc/AppParams/TabLast", val, save);
        }

        public string GetMainAppDdeParam(string paramname)
        {
            return getStringFromNode("//doc/MainAppParams/DdeServer/" + paramname, "");
        }

        public string GetMainAppLicenseNameString()
        {
            return getStringFromNode("//doc/MainAppParams/AppNames/MainLicense", "");
        }

        // Main Application License Information
        public string GetMainAppLicenseStatusValue()
        {
            return getStringFromNode("//doc/MainAppParams/License/Value", "");
        }

        /// <summary>
        /// int.MinValue marks a missing or non-numeric Days value, which keeps it apart from 0 or a
        /// negative day count.
        /// </summary>
        public int GetMainAppLicenseRemainingDays()
        {
            return getIntegerFromNode("//doc/MainAppParams/License/Days", int.MinValue);
        }

        public string GetMainAppLicenseEndDate()
        {
            return getStringFromNode("//doc/MainAppParams/License/EndDate", "");
        }

        public int GetMainAppLicenseNFR()
        {
            return getIntegerFromNode("//doc/MainAppParams/License/NFR", 0);
        }

        public string GetMainAppLicenseNFRText()
        {
            return getStringFromNode("//doc/MainAppParams/License/NFRString", "");
        }

        public string GetMainAppLicenseGUID()
        {
            return getStringFromNode("//doc/MainAppParams/License/GUID", "");
        }

        public string GetMainAppLicenseSN()
        {
            return getStringFromNode("//doc/MainAppParams/License/SN", "");
        }

        public string GetMainAppUserName()
        {
            return getStringFromNode("//doc/MainAppParams/UserInfo/UserName", "");
        }

        public string GetMainAppUserCompany()
        {
            return getStringFromNode("//doc/MainAppParams/UserInfo/CompanyName", "");
        }

        public string GetMainAppDirectory(string paramname)
        {
            return getStringFromNode("//doc/MainAppParams/Dirs/" + paramname, "");
        }

        public string GetMainAppCommand(string paramname)
        {
            return getStringFromNode("//doc/MainAppParams/Commands/" + paramname, "");
        }

        public string GetMainAppCommandShowTab()
        {
            return GetMainAppCommand("ShowTab");
        }

        public string GetMainAppCommandShowHtmlElementById()
        {
            return GetMainAppCommand("ShowHtmlElementById");
        }

        public string GetMainAppCommandShowHtmlPage()
        {
            return GetMainAppCommand("ShowHtmlPage");
        }

        /// <summary>
        /// clearStringOfNode uses getNode, so the command is cleared in whichever layer holds it,
        /// and that may be the ini file. Setting the flag makes Save write the ini file back. No
        /// node is created when the command is absent.
        /// </summary>
        public void ClearMainAppCommand(string paramname, bool save = false)
        {
            isIniXmlChanged = true;
            clearStringOfNode("//doc/MainAppParams/Commands/" + paramname, save);
        }

        public void ClearMainAppCommandShowTab(bool save = false)
        {
            ClearMainAppCommand("ShowTab", save);
        }

        public void ClearMainAppCommandShowHtmlElementById(bool save = false)
        {
            ClearMainAppCommand("ShowHtmlElementById", save);
        }

        public void ClearMainAppCommandShowHtmlPage(bool save = false)
        {
            ClearMainAppCommand("ShowHtmlPage", save);
        }

        /// <summary>
        /// Package elements come from the first layer that has any; the layers are not merged.
        /// Missing children read as "". The fields a package lacks get fixed values: empty version,
        /// status -1 and all three flags false.
        /// </summary>
        public List<AppModuleInfo> GetMainAppPackagesInfos()
        {
            List<AppModuleInfo> packageslist = new List<AppModuleInfo>();
            XmlNodeList packages = getNodes("//doc/MainAppParams/Packages/Package");
            if (packages != null)
            {
                for (int i = 0; i < packages.Count; i++)
                {
                    AppModuleInfo appmodule = new AppModuleInfo(
                        AppModuleInfo.ModuleTypes.Package,
                        getStringFromNode(packages[i].SelectSingleNode("Name")),
                        getStringFromNode(packages[i].SelectSingleNode("Title")),
                        getStringFromNode(packages[i].SelectSingleNode("Path")),
                        getStringFromNode(packages[i].SelectSingleNode("UserName")),
                        getStringFromNode(packages[i].SelectSingleNode("CompanyName")),
                        "",
                        -1,
                        false,
                        false,
                        false
                    );
                    packageslist.Add(appmodule);
                }
            }
            return packageslist;
        }

        /// <summary>
        /// Static, Disabled and Permanent are true for any non-zero integer. A missing or
        /// non-numeric element reads as 0, which means false. Status defaults to -1 when it is
        /// absent or unparsable.
        /// </summary>
        public List<AppModuleInfo> GetMainAppModulesInfos()
        {
            List<AppModuleInfo> modulelist = new List<AppModuleInfo>();
            XmlNodeList modules = getNodes("//doc/MainAppParams/AppModules/AppModule");
            if (modules != null)
            {
                for (int i = 0; i < modules.Count; i++)
                {
                    AppModuleInfo appmodule = new AppModuleInfo(
                        AppModuleInfo.ModuleTypes.Module,
                        getStringFromNode(modules[i].SelectSingleNode("Name")),
                        getStringFromNode(modules[i].SelectSingleNode("Title")),
                        getStringFromNode(modules[i].SelectSingleNode("Path")),
                        getStringFromNode(modules[i].SelectSingleNode("UserName")),
                        getStringFromNode(modules[i].SelectSingleNode("CompanyName")),
                        getStringFromNode(modules[i].SelectSingleNode("Version")),
                        getIntegerFromNode(modules[i].SelectSingleNode("Status"), -1),
                        (getIntegerFromNode(modules[i].SelectSingleNode("Static")) != 0),
                        (getIntegerFromNode(modules[i].SelectSingleNode("Disabled")) != 0),
                        (getIntegerFromNode(modules[i].SelectSingleNode("Permanent")) != 0)
                    );
                    modulelist.Add(appmodule);
                }
            }
            return modulelist;
        }

        public string GetRecentFilesListViewMode()
        {
            return getStringFromNode("//doc/AppParams/FilesListView/View", "");
        }

        public void SetRecentFilesListViewMode(string val, bool save = false)
        {
            setStringToNode("//doc/AppParams/FilesListView/View", val, save);
        }

        public string GetRecentFilesListViewFileDirMode()
        {
            return getStringFromNode("//doc/AppParams/FilesListView/FileDir", "");
        }

        public void SetRecentFilesListViewFileDirMode(string val, bool save = false)
        {
            setStringToNode("//doc/AppParams/FilesListView/FileDir", val, save);
        }

        public bool GetRecentFilesListSeparatorsFlag()
        {
            return getBooleanFromNode("//doc/AppParams/FilesListView/Separators", false);
        }

        public void SetRecentFilesListSeparatorsFlag(bool val, bool save = false)
        {
            setBooleanToNode("//doc/AppParams/FilesListView/Separators", val, save);
        }

        public string GetRecentFilesListSortMode()
        {
            return getStringFromNode("//doc/AppParams/FilesListView/Sort", "");
        }

        public void SetRecentFilesListSortMode(string val, bool save = false)
        {
            setStringToNode("//doc/AppParams/FilesListView/Sort", val, save);
        }

        public string GetRecentFilesListShowPeriod()
        {
            return getStringFromNode("//doc/AppParams/FilesListView/ShowPeriod", "");
        }

        public void SetRecentFilesListShowPeriod(string val, bool save = false)
        {
            setStringToNode("//doc/AppParams/FilesListView/ShowPeriod", val, save);
        }

        public string GetLastUpdateDateTime()
        {
            return getStringFromNode("//doc/AppParams/LastUpdateDT", "");
        }

        public void SetLastUpdateDateTime(string val, bool save = false)
        {
            setStringToNode("//doc/AppParams/LastUpdateDT", val, save);
        }

        public int GetFilesLastVersion()
        {
            return getIntegerFromNode("//doc/AppParams/FilesLastVersion", 0);
        }

        public void SetFilesLastVersion(int val, bool save = false)
        {
            setIntegerToNode("//doc/AppParams/FilesLastVersion", val, save);
        }

        public void SetFilesLastVersion(string val, bool save = false)
        {
            setStringToNode("//doc/AppParams/FilesLastVersion", val, save);
        }

        /// <summary>
        /// index counts File elements in document order within the first layer that has any. An
        /// index at or past the count gives "", and so does a missing parameter element.
        /// </summary>
        public string GetRecentFileInfoParameter(int index, string paramname)
        {
            string paramval = "";
            XmlNodeList allfiles = getNodes("//doc/Files/File");
            if (allfiles != null && index < allfiles.Count)
            {
                XmlNode fNode = allfiles[index];
                paramval = getStringFromNode(fNode.SelectSingleNode(paramname));
            }
            return paramval;
        }

        /// <summary>
        /// Compares each pinned Name with filepath exactly, with case-sensitive string equality. As
        /// elsewhere, the list comes from one layer only.
        /// </summary>
        public bool getRecentFilePinnedStatus(string filepath)
        {
            XmlNodeList pinnedfiles = getNodes("//doc/PinnedFiles/File");
            if (pinnedfiles != null)
            {
                foreach (XmlNode fNode in pinnedfiles)
                {
                    string pinnedpath = getStringFromNode(fNode.SelectSingleNode("Name"));
                    if (pinnedpath == filepath) return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Pins filepath when val is true and unpins it when false. Example: the pinned list exists
        /// only in ssini with entries A and B, and B is unpinned. Both entries are imported into
        /// ssvar, the ssvar copy of B is removed, and ssvar now holds A, which hides the ssini list
        /// from getNodes. Does nothing, including no save, when getNodes returns null, which
        /// happens only when none of the three documents exists.
        /// </summary>
        public void SetRecentFilePinnedStatus(string filepath, bool val, bool save = false)
        {
            XmlNodeList pinnedfiles = getNodes("//doc/PinnedFiles/File");
            if (pinnedfiles != null)
            {
                // A list read from a lower layer is first copied into ssvar, so the change below
                // is made to, and saved with, the whole list.
                if (pinnedfiles.Count > 0 && pinnedfiles[0].OwnerDocument != SsVarXmlDoc)
                {
                    XmlNode pinnedNode = SsVarXmlDoc.SelectSingleNode("//doc/PinnedFiles") ?? addNode("//doc/PinnedFiles");
                    foreach (XmlNode fNode in pinnedfiles) pinnedNode.AppendChild(SsVarXmlDoc.ImportNode(fNode, true));
                    pinnedfiles = getNodes("//doc/PinnedFiles/File");
                }
                foreach (XmlNode fNode in pinnedfiles)
                {
                    string pinnedpath = getStringFromNode(fNode.SelectSingleNode("Name"));
                    if (pinnedpath == filepath)
                    {
                        if (!val)
                        {
                            // removal
                            removeNode(fNode);
                        }
                        // Setting val to false on a match skips the add step below. Pinning an
                        // already pinned path therefore adds no duplicate, and unpinning removes
                        // only the first match.
                        val = false;
                        break;
                    }
                }

                // The new entry always goes into ssvar, beside the entries copied there above.
                if (val)
                {
                    //add flag
                    XmlNode fNode = addNode("//doc/PinnedFiles", "File");
                    if (fNode != null)
                    {
                        fNode = addNode(fNode, "Name");
                        if (fNode != null)
                        {
                            fNode.InnerText = filepath;
                        }
                    }
                }

                if (save) Save();
            }
        }

        /// <summary>
        /// Returns null for an index at or past the File count. Size and OpenDateTime text goes
        /// through FileInfo's static converters. The pinned flag is looked up by the file's Name.
        /// </summary>
        public FileInfo GetRecentFileInfo(int index)
        {
            FileInfo fileinfo = null;

            XmlNodeList allfiles = getNodes("//doc/Files/File");
            if (allfiles != null && index < allfiles.Count)
            {
                XmlNode fNode = allfiles[index];
                string fileName = getStringFromNode(fNode.SelectSingleNode("Name"));
                fileinfo = new FileInfo(index, fileName,
                    FileInfo.GetLongIntegerSizeFromString(getStringFromNode(fNode.SelectSingleNode("Size"))),
                    FileInfo.GetDateTimeFromString(getStringFromNode(fNode.SelectSingleNode("OpenDateTime"))),
                    getRecentFilePinnedStatus(fileName),
                    getStringFromNode(fNode.SelectSingleNode("Thumbnail")),
                    getStringFromNode(fNode.SelectSingleNode("Animation")),
                    getStringFromNode(fNode.SelectSingleNode("Description")));
            }

            return fileinfo;
        }

        // Log
        public void SetLogClosedBy(int val, bool save = false)
        {
            setIntegerToNode("//doc/Log/ClosedBy", val, save);
        }

        // PostgreSQL Installation for Data Uploading
        public int GetDataUploaderPostMode()
        {
            return getIntegerFromNode("//doc/MainAppParams/DataUploader/PostMode",
                1);
        }

        public int GetDataUploaderAccepted()
        {
            // Accepted and the confirm-request values sit directly under doc/DataUploader, while
            // PostMode above is read from MainAppParams/DataUploader.
            return getIntegerFromNode("//doc/DataUploader/Accepted", 0);
        }

        public void SetDataUploaderAccepted(int val, bool save = false)
        {
            setIntegerToNode("//doc/DataUploader/Accepted", val, save);
        }

        public string GetDataUploaderConfirmRequestStartDate()
        {
            return getStringFromNode("//doc/DataUploader/ConfirmRequestStartDate", "");
        }

        public void SetDataUploaderConfirmRequestStartDate(string val, bool save = false)
        {
            setStringToNode("//doc/DataUploader/ConfirmRequestStartDate", val, save);
        }

        public bool GetDataUploaderConfirmRequestWas()
        {
            return getBooleanFromNode("//doc/DataUploader/ConfirmRequestWas", false);
        }

        public void SetDataUploaderConfirmRequestWas(bool val, bool save = false)
        {
            setBooleanToNode("//doc/DataUploader/ConfirmRequestWas", val, save);
        }

        public int GetCheckPostgreSQLConfig()
        {
            return getIntegerFromNode("//doc/AppParams/CheckPostgreSQLConfig", 0);
        }

        //  ////////////////////////////////////////////////////////////////////////////
        //  Response Helper Methods
        //  ////////////////////////////////////////////////////////////////////////////

        // ---------------------
        // XML Implementations
        // ---------------------

        private XmlNode getNode(string xpath)
        {
            // The first layer holding the path wins, in the order ssvar, ssini, ini. A node found
            // there is returned even when it is empty, so an empty ssvar value hides a filled ini
            // value.
            XmlNode xnode = null;
            if (SsVarXmlDoc != null)
            {
                xnode = SsVarXmlDoc.SelectSingleNode(xpath);
            }
            if (xnode == null && SsIniXmlDoc != null)
            {
                xnode = SsIniXmlDoc.SelectSingleNode(xpath);
            }
            if (xnode == null && IniXmlDoc != null)
            {
                xnode = IniXmlDoc.SelectSingleNode(xpath);
            }
            return xnode;
        }

        /// <summary>
        /// Returns an ssvar node, or null when there is no ssvar document. When ssvar lacks the
        /// path, the path is created and given the text a lower layer holds. For example, ssini
        /// TabLast 4 gives a new ssvar TabLast of 4, so the new node starts equal to what getNode
        /// returned before the caller overwrites it.
        /// </summary>
        private XmlNode getNodeToSet(string xpath)
        {
            XmlNode xnode = null;
            if (SsVarXmlDoc != null)
            {
                xnode = SsVarXmlDoc.SelectSingleNode(xpath);
            }
            if (xnode == null)
            {
                xnode = addNode(xpath);
                if (SsIniXmlDoc != null)
                {
                    // The seed prefers ssini over the ini file, the same order getNode uses.
                    XmlNode yn = SsIniXmlDoc.SelectSingleNode(xpath);
                    if (yn == null && IniXmlDoc != null) yn = IniXmlDoc.SelectSingleNode(xpath);
                    if (yn != null)
                    {
                        xnode.InnerText = yn.InnerText;
                    }
                }
            }
            return xnode;
        }

        /// <summary>
        /// Returns the first non-empty list in ssvar, ssini, ini order, never a union of them. The
        /// result is null only when none of the three documents exists; otherwise it may be an
        /// empty list.
        /// </summary>
        private XmlNodeList getNodes(string xpath)
        {
            XmlNodeList xnodes = null;
            if (SsVarXmlDoc != null)
            {
                xnodes = SsVarXmlDoc.SelectNodes(xpath);
            }
            if (xnodes == null || xnodes.Count == 0)
            {
                if (SsIniXmlDoc != null)
                {
                    xnodes = SsIniXmlDoc.SelectNodes(xpath);
                }
            }
            if (xnodes == null || xnodes.Count == 0)
            {
                if (IniXmlDoc != null)
                {
                    xnodes = IniXmlDoc.SelectNodes(xpath);
                }
            }
            return xnodes;
        }

        private void removeNode(XmlNode node)
        {
            // Removes the node from whatever document owns it. Does nothing unless both the ini
            // and ssini documents are loaded.
            if (IsLoaded && node != null)
            {
                node.ParentNode.RemoveChild(node);
            }
        }

        private XmlNode addNode(string xpath)
        {
            // Splits the path at the last '/'. For example, "//doc/AppParams/Size" gives parent
            // "//doc/AppParams" and name "Size". A new element is always appended, even when one
            // with that name already exists.
            int lind = Math.Max(xpath.LastIndexOf('/'), 0);
            string pn = xpath.Substring(0, lind);
            string n = xpath.Substring(lind + 1);
            return addNode(pn, n);
        }

        private XmlNode addNode(string parent, string nodename)
        {
            if (SsVarXmlDoc != null)
            {
                XmlNode newnode = SsVarXmlDoc.CreateNode(XmlNodeType.Element, nodename, "");
                XmlNode parentnode = SsVarXmlDoc.SelectSingleNode(parent);
                // Missing ancestors are built recursively through addNode(string). For example,
                // adding XmlCheck under //doc/AppParams/TimeParams when only doc exists creates
                // AppParams, then TimeParams, then XmlCheck. The loop ends as soon as the created
                // parent is returned.
                while (parentnode == null)
                {
                    if (String.IsNullOrEmpty(parent)) return null;
                    parentnode = addNode(parent);
                }
                return parentnode.AppendChild(newnode);
            }
            return null;
        }

        /// <summary>
        /// parent must belong to SsVarXmlDoc, because AppendChild rejects a node created by another
        /// document.
        /// </summary>
        private XmlNode addNode(XmlNode parent, string nodename)
        {
            if (SsVarXmlDoc != null)
            {
                XmlNode newnode = SsVarXmlDoc.CreateNode(XmlNodeType.Element, nodename, "");
                return parent.AppendChild(newnode);
            }
            return null;
        }

        private bool getBooleanFromNode(XmlNode node, bool defval = false)
        {
            bool bval = defval;
            if (node != null)
            {
                // bool.TryParse accepts only true/false text, in any letter case. Values such as
                // "1" or "yes" fall back to defval.
                if (!bool.TryParse(node.InnerText, out bval)) bval = defval;
            }
            return bval;
        }

        private bool getBooleanFromNode(string xpath, bool defval = false)
        {
            return getBooleanFromNode(getNode(xpath), defval);
        }

        private int getIntegerFromNode(XmlNode node, int defval = 0)
        {
            int ival = defval;
            if (node != null)
            {
                // A non-numeric or out-of-range value such as "12a" or "99999999999" falls back to
                // defval instead of throwing.
                if (!int.TryParse(node.InnerText, out ival)) ival = defval;
            }
            return ival;
        }

        private int getIntegerFromNode(string xpath, int defval = 0)
        {
            return getIntegerFromNode(getNode(xpath), defval);
        }

        public string getStringFromNode(XmlNode node, string defstr = "")
        {
            string str = defstr;
            if (node != null)
            {
                // defstr is used only for a missing node; a present empty element yields "".
                str = node.InnerText;
            }
            return str;
        }

        public string getStringFromNode(string xpath, string defstr = "")
        {
            return getStringFromNode(getNode(xpath), defstr);
        }

        private void setBooleanToNode(XmlNode node, bool val, bool save = false)
        {
            // A null node, for instance when no ssvar exists, skips both the write and the save.
            if (node != null)
            {
                // Writes "True" or "False", which getBooleanFromNode parses back.
                if (val) node.InnerText = "True"; else node.InnerText = "False";
                if (save) Save();
            }
        }

        private void setBooleanToNode(string xpath, bool val, bool save = false)
        {
            setBooleanToNode(getNodeToSet(xpath), val, save);
        }

        private void setIntegerToNode(XmlNode node, int val, bool save = false)
        {
            if (node != null)
            {
                node.InnerText = val.ToString();
                // A true save argument runs the full Save, which writes ssvar and also the ini
                // file if it is flagged.
                if (save) Save();
            }
        }

        private void setIntegerToNode(string xpath, int val, bool save = false)
        {
            setIntegerToNode(getNodeToSet(xpath), val, save);
        }

        public void setStringToNode(XmlNode node, string str, bool save = false)
        {
            if (node != null)
            {
                node.InnerText = str;
                if (save) Save();
            }
        }

        public void setStringToNode(string xpath, string str, bool save = false)
        {
            setStringToNode(getNodeToSet(xpath), str, save);
        }

        public void clearStringOfNode(XmlNode node, bool save = false)
        {
            if (node != null)
            {
                node.InnerText = "";
                if (save) Save();
            }
        }

        public void clearStringOfNode(string xpath, bool save = false)
        {
            // Uses getNode, so an absent path is not created and nothing is saved; a present node
            // is cleared in whichever layer holds it.
            clearStringOfNode(getNode(xpath), save);
        }
    }
}

/*
 * Renders start-screen state into HTML pages in two ways. Each public Update* method loads a
 * source file through HtmlEditor, changes element classes, attributes and text by id, and saves
 * the result to a second path. Each GetScriptTo* method instead builds a JavaScript string through
 * JSGenerator that applies the same changes to a page already on screen. Ids, class names, item
 * templates and mode strings all come from the project resources, and the two paths share the same
 * branching rules and thresholds. The Update* steps run in a fixed order and return the data
 * object; some of them write normalized values back into it, and later steps read those values.
 * The recent-files list is filtered, sorted and split into pinned, per-date and plain sections
 * before it is appended as HTML.
 */
using NCStartScreen.Properties;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Xml.Linq;
using HtmlAgilityPack;
using System.IO;
using Microsoft.Win32;
using Path = System.IO.Path;
using Process = System.Diagnostics.Process;
using System.Net.NetworkInformation;
using Label = System.Windows.Forms.Label;
using System.Resources;
using System.Linq;
using System.Collections.Generic;

namespace NCStartScreen
{
    //Updates existing HTML-file described by path strings and data structs
    public class HtmlUpdaters
    {
        // Number of tabs in forms
        private const int TabNumberSplash = 0;
        /// <summary>
        /// Tab numbers are compared against ActiveTab and turned into element ids by
        /// getTabIdString. Numbers 1 to 5 have ids; 0 and any other value map to an empty id.
        /// </summary>
        private const int TabNumberFiles = 1;
        private const int TabNumberLicense = 2;
        private const int TabNumberTraining = 3;
        private const int TabNumberWhatsnew = 4;
        /// <summary>
        /// The tab loops stop at TabNumberWhatsnew, so the browser tab is styled in a separate
        /// branch that adds its own tooltip classes.
        /// </summary>
        private const int TabNumberBrowser = 5; // browser tab is not static in HTML but in any case is has same static index to work corrently
        private const int NumberOfTabs = 6;
        //Updates HTML at path srcpath by data udata, then saves HTML to path dstpath, then returns updated data
        public static SplashHtmlUpdaterData UpdateSplashHtml(string srcpath, string dstpath, SplashHtmlUpdaterData udata)
        {
            // If the source fails to load, the caller gets null and Save is never reached.
            // Otherwise the result is saved to dstpath even when udata is null, and then it holds
            // the loaded document with no step applied.
            HtmlEditor htmledit = new HtmlEditor(srcpath);
            if (htmledit != null && htmledit.IsLoaded)
            {
                if (udata != null)
                {
                    // The steps run in this order and each returns the same object. A field that
                    // one step changes is therefore what the next step sees.
                    udata = updateSplashMainAppInfo(htmledit, udata);
                    udata = updateSplashUserInfo(htmledit, udata);
                    udata = updateSplashLicenseInfo(htmledit, udata);
                    udata = updateSplashAppModulesInfo(htmledit, udata);
                }
                htmledit.Save(dstpath);
            }
            else
            {
                udata = null;
            }
            return udata;
        }

        /// <summary>
        /// Builds one JavaScript string that applies the splash changes to a live page. Each step
        /// receives the data handed on through the previous step's out argument, and its statements
        /// are appended, so the statements run in the order of these calls. With null data the
        /// script is empty and newudata is null.
        /// </summary>
        public static string GetScriptToUpdateSplashHtml(SplashHtmlUpdaterData udata, out SplashHtmlUpdaterData newudata)
        {
            newudata = udata;
            string js = "";
            if (newudata != null)
            {
                js = js + getScriptToUpdateSplashMainAppInfo(newudata, out newudata);
                js = js + getScriptToUpdateSplashUserInfo(newudata, out newudata);
                js = js + getScriptToUpdateSplashLicenseInfo(newudata, out newudata);
                js = js + getScriptToUpdateSplashAppModulesInfo(newudata, out newudata);
            }
            else
            {
                newudata = null;
            }
            return js;
        }

        /// <summary>
        /// Loads the Files tab source, applies the view, file/dir, separator, sort and period
        /// settings, rebuilds the recent-files sections, and saves to dstpath. Returns null when
        /// loading fails.
        /// </summary>
        public static FilesHtmlUpdaterData UpdateFilesHtml(string srcpath, string dstpath, FilesHtmlUpdaterData mudata)
        {
            HtmlEditor htmledit = new HtmlEditor(srcpath);
            if (htmledit != null && htmledit.IsLoaded)
            {
                if (mudata != null)
                {
                    // UpdateViewMode, UpdateViewFileDir, UpdateSortMode and UpdateShowPeriod
                    // replace unknown mode strings in mudata with defaults. They must run before
                    // UpdateRecentFiles, which filters, sorts and lays out the files by those same
                    // fields.
                    mudata = UpdateViewMode(htmledit, mudata);
                    mudata = UpdateViewFileDir(htmledit, mudata);
                    mudata = UpdateShowSeparators(htmledit, mudata);
                    mudata = UpdateSortMode(htmledit, mudata);
                    mudata = UpdateShowPeriod(htmledit, mudata);
                    // get recent files list and replace it to HTML
                    UpdateRecentFiles(htmledit, mudata);
                }
                htmledit.Save(dstpath);
            }
            else
            {
                mudata = null;
            }
            return mudata;
        }

        //Updates HTML at path srcpath by data gudata, then saves HTML to path dstpath, then returns updated data
        public static GeneralHtmlUpdaterData UpdateGeneralHtml(string srcpath, string dstpath, GeneralHtmlUpdaterData gudata)
        {
            // Follows the same load-edit-save pattern for the general page: loading status, top
            // tabs with license icons, the auto-hide check, the sub-frame source and popup
            // visibility.
            HtmlEditor htmledit = new HtmlEditor(srcpath);
            if (htmledit != null && htmledit.IsLoaded)
            {
                if (gudata != null)
                {
                    gudata = updateMainAppLoading(htmledit, gudata);
                    gudata = updateGeneralTabs(htmledit, gudata);
                    gudata = UpdateAutoHide(htmledit, gudata);
                    gudata = updateSubFrameSource(htmledit, gudata);
                    gudata = updateShowPopupWindow(htmledit, gudata);
                }

                htmledit.Save(dstpath);
            }
            else
            {
                gudata = null;
            }
            return gudata;
        }

        /// <summary>
        /// Script counterpart of UpdateGeneralHtml. The sub-frame step adds a statement only when
        /// the address differs from SubFrameSourceAddressPrev. The popup step emits calls to page
        /// functions rather than class changes.
        /// </summary>
        public static string GetScriptToUpdateGeneralHtml(GeneralHtmlUpdaterData udata, out GeneralHtmlUpdaterData newudata)
        {
            newudata = udata;
            string js = "";
            if (newudata != null)
            {
                js = js + getScriptToUpdateMainAppLoading(newudata, out newudata);
                js = js + getScriptToUpdateGeneralTabs(newudata, out newudata);
                js = js + getScriptToUpdateAutoHide(newudata, out newudata);
                js = js + getScriptToUpdateSubFrameSource(newudata, out newudata);
                js = js + getScriptToUpdateShowPopupinWindow(newudata, out newudata);
            }
            else
            {
                newudata = null;
            }
            return js;
        }

        /// <summary>
        /// Single-step form of the load-edit-save pattern. Every license block's visibility is
        /// decided in updateLicenseData.
        /// </summary>
        public static LicenseHtmlUpdaterData UpdateLicenseHtml(string srcpath, string dstpath, LicenseHtmlUpdaterData ludata)
        {
            HtmlEditor htmledit = new HtmlEditor(srcpath);
            if (htmledit != null && htmledit.IsLoaded)
            {
                if (ludata != null)
                {
                    ludata = updateLicenseData(htmledit, ludata);
                }
                htmledit.Save(dstpath);
            }
            else
            {
                ludata = null;
            }
            return ludata;
        }

        /// <summary>
        /// Empty when udata is null; otherwise the statements built by
        /// getScriptToUpdateLicenseData.
        /// </summary>
        public static string GetScriptToUpdateLicenseHtml(LicenseHtmlUpdaterData udata, out LicenseHtmlUpdaterData newudata)
        {
            newudata = udata;
            string js = "";
            if (newudata != null)
            {
                js = js + getScriptToUpdateLicenseData(newudata, out newudata);
            }
            else
            {
                newudata = null;
            }
            return js;
        }

        /// <summary>
        /// Writes SourceAddress into the browser frame's src and saves. Unlike the script path, it
        /// always writes the address without comparing it to SourceAddressPrev.
        /// </summary>
        public static BrowserHtmlUpdaterData UpdateBrowserHtml(string srcpath, string dstpath, BrowserHtmlUpdaterData udata)
        {
            HtmlEditor htmledit = new HtmlEditor(srcpath);
            if (htmledit != null && htmledit.IsLoaded)
            {
                if (udata != null)
                {
                    udata = updateBrowserSource(htmledit, udata);
                }
                htmledit.Save(dstpath);
            }
            else
            {
                udata = null;
            }
            return udata;
        }

        /// <summary>
        /// When the address equals SourceAddressPrev, the browser step contributes no statement and
        /// the script is empty.
        /// </summary>
        public static string GetScriptToUpdateBrowserHtml(BrowserHtmlUpdaterData udata, out BrowserHtmlUpdaterData newudata)
        {
            newudata = udata;
            string js = "";
            if (newudata != null)
            {
                js = js + getScriptToUpdateBrowserSource(newudata, out newudata);
            }
            else
            {
                newudata = null;
            }
            return js;
        }

        /// <summary>
        /// Replaces the content of the element with id file-list with markup built from the log
        /// files in udata, then saves. Returns null if the source cannot be loaded.
        /// </summary>
        public static TrailerLogsHtmlUpdaterData UpdateTrailerLogs(string srcpath, string dstpath, TrailerLogsHtmlUpdaterData udata)
        {
            HtmlEditor htmledit = new HtmlEditor(srcpath);
            if (htmledit != null && htmledit.IsLoaded)
            {
                if (udata != null)
                {
                    // update Files List Code
                    udata = updateTrailerLogsFileList(htmledit, udata);
                }
                htmledit.Save(dstpath);
            }
            else
            {
                udata = null;
            }
            return udata;
        }

        /// <summary>
        /// The whole file-list markup, including the escaped text of every log file, goes into a
        /// single statement, so the script grows with the size of the files.
        /// </summary>
        public static string GetScriptToUpdateTrailerLogs(TrailerLogsHtmlUpdaterData udata, out TrailerLogsHtmlUpdaterData newudata)
        {
            newudata = udata;
            string js = "";
            if (newudata != null)
            {
                js = js + getScriptToUpdateTrailerLogsFileList(newudata, out newudata);
            }
            else
            {
                newudata = null;
            }
            return js;
        }

        /// <summary>
        /// Builds handler text as the shared begin resource, then the onclick prefix, then item,
        /// then the plain end resource. The PlusId and PlusValue variants differ only in the end
        /// resource, and the OnChange variants only in the prefix.
        /// </summary>
        private static string getEventScriptOnClickHtmlText(string item) 
        {
            return Properties.Resources.HTML_Event_Script_Begin +
                Properties.Resources.HTML_Event_OnClick_Prefix + item +
                Properties.Resources.HTML_Event_Script_End;
        }
        /// <summary>
        /// Onclick text closed with the Plus_ID end resource. Every onclick attribute written in
        /// this class uses this form.
        /// </summary>
        private static string getEventScriptOnClickPlusIdHtmlText(string item) 
        {
            return Properties.Resources.HTML_Event_Script_Begin +
                Properties.Resources.HTML_Event_OnClick_Prefix + item +
                Properties.Resources.HTML_Event_Script_End_Plus_ID;
        }
        /// <summary>
        /// Onclick text closed with the Plus_Value end resource.
        /// </summary>
        private static string getEventScriptOnClickPlusValueHtmlText(string item) 
        {
            return Properties.Resources.HTML_Event_Script_Begin +
                Properties.Resources.HTML_Event_OnClick_Prefix + item +
                Properties.Resources.HTML_Event_Script_End_Plus_Value;
        }
        /// <summary>
        /// Onchange text with the plain end resource.
        /// </summary>
        private static string getEventScriptOnChangeHtmlText(string item)
        {
            return Properties.Resources.HTML_Event_Script_Begin +
                Properties.Resources.HTML_Event_OnChange_Prefix + item +
                Properties.Resources.HTML_Event_Script_End;
        }
        private static string getEventScriptOnChangePlusIdHtmlText(string item)
        {
            return Properties.Resources.HTML_Event_Script_Begin +
                Properties.Resources.HTML_Event_OnChange_Prefix + item +
                Properties.Resources.HTML_Event_Script_End_Plus_ID;
        }
        /// <summary>
        /// Onchange text closed with the Plus_Value end resource. This form is used for the sort
        /// and show-period select elements.
        /// </summary>
        private static string getEventScriptOnChangePlusValueHtmlText(string item)
        {
            return Properties.Resources.HTML_Event_Script_Begin +
                Properties.Resources.HTML_Event_OnChange_Prefix + item +
                Properties.Resources.HTML_Event_Script_End_Plus_Value;
        }

        private static void updateMainHtmlLeftButtons(HtmlEditor htmledit)
        {
        }

        /// <summary>
        /// Returns the data unchanged and leaves the document as loaded.
        /// </summary>
        private static SplashHtmlUpdaterData updateSplashMainAppInfo(HtmlEditor htmledit, SplashHtmlUpdaterData udata) 
        {
            return udata;
        }
        /// <summary>
        /// Emits no script and passes the data on as it is.
        /// </summary>
        private static string getScriptToUpdateSplashMainAppInfo(SplashHtmlUpdaterData udata, out SplashHtmlUpdaterData newudata)
        {
            newudata = udata;
            return "";
        }

        private static SplashHtmlUpdaterData updateSplashUserInfo(HtmlEditor htmledit, SplashHtmlUpdaterData udata) 
        {
            // User name and company are written as the inner text of their elements, replacing
            // whatever text those elements held.
            htmledit.SetNodeInnerTextById(Properties.Resources.HTML_Item_ID_UserInfo_UserName_Text, udata.UserName);
            htmledit.SetNodeInnerTextById(Properties.Resources.HTML_Item_ID_UserInfo_UserCompany_Text, udata.UserCompany);
            return udata;
        }
        private static string getScriptToUpdateSplashUserInfo(SplashHtmlUpdaterData udata, out SplashHtmlUpdaterData newudata) 
        {
            newudata = udata;
            string js = "";
            // Mirrors updateSplashUserInfo with one inner-text statement per field.
            js = js + JSGenerator.SetHtmlElementInnerTextById(Properties.Resources.HTML_Item_ID_UserInfo_UserName_Text, udata.UserName);
            js = js + JSGenerator.SetHtmlElementInnerTextById(Properties.Resources.HTML_Item_ID_UserInfo_UserCompany_Text, udata.UserCompany);
            return js;
        }


        private static SplashHtmlUpdaterData updateSplashLicenseInfo(HtmlEditor htmledit, SplashHtmlUpdaterData udata) 
        {
            // While license data is still loading, the license container gets the invisible class
            // and the NFR item gets 'item hidden'. No date, link or trial text is touched in this
            // case.
            if (XmlParams.MainAppParams.License.IsLoadingData(udata.TypeString))
            {
                htmledit.AddNodeAttributeValueById(Properties.Resources.HTML_Item_ID_Splash_License_Container,
                                               "class", Properties.Resources.HTML_Item_Class_Splash_Attr_Invisible);
                htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_Splash_License_NFR, "class", "item hidden");
            }
            else
            {
                // NFR acts as a flag: any non-zero value shows the NFR item and zero hides it. The
                // NFR text is written in both cases.
                if (udata.NFR != 0)
                    htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_Splash_License_NFR, "class", "item");
                else
                    htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_Splash_License_NFR, "class", "item hidden");
                htmledit.SetNodeInnerTextById(Properties.Resources.HTML_Item_ID_Splash_License_NFR_Text, udata.NFRText);

                // The container is hidden first and only unhidden by the commercial or expiring
                // branches below, so its final visibility does not depend on the loaded document.
                // When Days is int.MinValue there is no day count, and the container stays hidden.
                htmledit.AddNodeAttributeValueById(Properties.Resources.HTML_Item_ID_Splash_License_Container,
                                                   "class", Properties.Resources.HTML_Item_Class_Splash_Attr_Invisible);
                if (udata.Days != int.MinValue)
                {
                    // Trial text, the buy link and the extend link are all hidden first. The
                    // branches below reveal at most one of the two links, because they are joined
                    // by else-if.
                    htmledit.AddNodeAttributeValueById(Properties.Resources.HTML_Item_ID_Splash_License_TrialText,
                                                       "class", Properties.Resources.HTML_Item_Class_Splash_Attr_Invisible);
                    htmledit.AddNodeAttributeValueById(Properties.Resources.HTML_Item_ID_Splash_License_LinkBuy,
                                                       "class", Properties.Resources.HTML_Item_Class_Splash_Attr_Invisible);
                    htmledit.AddNodeAttributeValueById(Properties.Resources.HTML_Item_ID_Splash_License_LinkExtend,
                                                       "class", Properties.Resources.HTML_Item_Class_Splash_Attr_Invisible);

                    // An EndDate of DateTime.MinValue is shown as a dash instead of a date.
                    htmledit.SetNodeInnerTextById(Properties.Resources.HTML_Item_ID_Splash_License_Date,
                                                  udata.EndDate != DateTime.MinValue ? udata.EndDate.ToShortDateString() : "-");

                    // A commercial license with 30 or fewer days left shows the container and the
                    // extend link. For example, serial 'AB-12' with Days 20 gives the link end
                    // '/sn-ab-12/', which is passed with the '/sn-' marker to replace the end of
                    // the href. With Days 31 nothing is revealed.
                    if (XmlParams.MainAppParams.License.IsComercial(udata.TypeString, udata.NFR != 0))
                    {
                        if (udata.Days <= 30)
                        {
                            htmledit.RemoveNodeAttributeValueById(Properties.Resources.HTML_Item_ID_Splash_License_Container,
                                                                  "class", Properties.Resources.HTML_Item_Class_Splash_Attr_Invisible);
                            string linkExtend = "/sn-" + udata.SerialNum.ToLowerInvariant() + "/";
                            htmledit.ReplaceNodeEndOfAttributeValueById(Properties.Resources.HTML_Item_ID_Splash_License_LinkExtend,
                                                                        "href", "/sn-", linkExtend);
                            htmledit.RemoveNodeAttributeValueById(Properties.Resources.HTML_Item_ID_Splash_License_LinkExtend,
                                                                  "class", Properties.Resources.HTML_Item_Class_Splash_Attr_Invisible);
                        }
                    }
                    else if (!XmlParams.MainAppParams.License.IsPermanent(udata.TypeString, udata.NFR != 0))
                    {
                        // For licenses that are neither commercial nor permanent, the buy link
                        // appears when 30 or fewer days remain or when the license is a trial, so
                        // a trial with 90 days still shows it. The trial text is revealed only for
                        // trials.
                        if (udata.Days <= 30 || XmlParams.MainAppParams.License.IsTrial(udata.TypeString, udata.NFR != 0))
                        {
                            htmledit.RemoveNodeAttributeValueById(Properties.Resources.HTML_Item_ID_Splash_License_Container,
                                                                 "class", Properties.Resources.HTML_Item_Class_Splash_Attr_Invisible);
                            string linkBuy = "/sn-" + udata.SerialNum.ToLowerInvariant() + "/";
                            htmledit.ReplaceNodeEndOfAttributeValueById(Properties.Resources.HTML_Item_ID_Splash_License_LinkBuy,
                                                                        "href", "/sn-", linkBuy);
                            htmledit.RemoveNodeAttributeValueById(Properties.Resources.HTML_Item_ID_Splash_License_LinkBuy,
                                                                  "class", Properties.Resources.HTML_Item_Class_Splash_Attr_Invisible);

                            if (XmlParams.MainAppParams.License.IsTrial(udata.TypeString, udata.NFR != 0))
                            {
                                htmledit.RemoveNodeAttributeValueById(Properties.Resources.HTML_Item_ID_Splash_License_TrialText,
                                                                  "class", Properties.Resources.HTML_Item_Class_Splash_Attr_Invisible);
                            }
                        }
                    }
                }
            }

            return udata;
        }

        /// <summary>
        /// Script form of updateSplashLicenseInfo with the same branches and day thresholds. Class
        /// changes go through JSGenerator's add, remove and set-class calls instead of editing a
        /// loaded document.
        /// </summary>
        private static string getScriptToUpdateSplashLicenseInfo(SplashHtmlUpdaterData udata, out SplashHtmlUpdaterData newudata)
        {
            newudata = udata;

            string js = "";
            if (XmlParams.MainAppParams.License.IsLoadingData(udata.TypeString))
            {
                js = js + JSGenerator.AddHtmlElementAttributeById(Properties.Resources.HTML_Item_ID_Splash_License_Container,
                                               "class", Properties.Resources.HTML_Item_Class_Splash_Attr_Invisible);
                js = js + JSGenerator.SetHtmlElementClassById(Properties.Resources.HTML_Item_ID_Splash_License_NFR, "item hidden");
            }
            else
            {
                string cl = "";
                if (udata.NFR != 0)
                    cl = "item";
                else
                    cl = "item hidden";
                js = js + JSGenerator.SetHtmlElementClassById(Properties.Resources.HTML_Item_ID_Splash_License_NFR, cl);
                js = js + JSGenerator.SetHtmlElementInnerTextById(Properties.Resources.HTML_Item_ID_Splash_License_NFR_Text, udata.NFRText);

                js = js + JSGenerator.AddHtmlElementAttributeById(Properties.Resources.HTML_Item_ID_Splash_License_Container,
                                                   "class", Properties.Resources.HTML_Item_Class_Splash_Attr_Invisible);
                if (udata.Days != int.MinValue)
                {
                    js = js + JSGenerator.AddHtmlElementAttributeById(Properties.Resources.HTML_Item_ID_Splash_License_TrialText,
                                                       "class", Properties.Resources.HTML_Item_Class_Splash_Attr_Invisible);
                    js = js + JSGenerator.AddHtmlElementAttributeById(Properties.Resources.HTML_Item_ID_Splash_License_LinkExtend,
                                                       "class", Properties.Resources.HTML_Item_Class_Splash_Attr_Invisible);
                    js = js + JSGenerator.AddHtmlElementAttributeById(Properties.Resources.HTML_Item_ID_Splash_License_LinkBuy,
                                                       "class", Properties.Resources.HTML_Item_Class_Splash_Attr_Invisible);

                    js = js + JSGenerator.SetHtmlElementInnerTextById(Properties.Resources.HTML_Item_ID_Splash_License_Date,
                                                  udata.EndDate != DateTime.MinValue ? udata.EndDate.ToShortDateString() : "-");

                    if (XmlParams.MainAppParams.License.IsComercial(udata.TypeString, udata.NFR != 0))
                    {
                        if (udata.Days <= 30)
                        {
                            js = js + JSGenerator.RemoveHtmlElementAttributeById(Properties.Resources.HTML_Item_ID_Splash_License_Container,
                                                                  "class", Properties.Resources.HTML_Item_Class_Splash_Attr_Invisible);
                            string linkExtend = "/sn-" + udata.SerialNum.ToLowerInvariant() + "/";
                            js = js + JSGenerator.ReplaceHtmlElementEndOfAttributeById(Properties.Resources.HTML_Item_ID_Splash_License_LinkExtend,
                                                                        "href", "/sn-", linkExtend);
                            js = js + JSGenerator.RemoveHtmlElementAttributeById(Properties.Resources.HTML_Item_ID_Splash_License_LinkExtend,
                                                                  "class", Properties.Resources.HTML_Item_Class_Splash_Attr_Invisible);
                        }
                    }
                    else if (!XmlParams.MainAppParams.License.IsPermanent(udata.TypeString, udata.NFR != 0))
                    {
                        if (udata.Days <= 30 || XmlParams.MainAppParams.License.IsTrial(udata.TypeString, udata.NFR != 0))
                        {
                            js = js + JSGenerator.RemoveHtmlElementAttributeById(Properties.Resources.HTML_Item_ID_Splash_License_Container,
                                                                 "class", Properties.Resources.HTML_Item_Class_Splash_Attr_Invisible);
                            string linkBuy = "/sn-" + udata.SerialNum.ToLowerInvariant() + "/";
                            js = js + JSGenerator.ReplaceHtmlElementEndOfAttributeById(Properties.Resources.HTML_Item_ID_Splash_License_LinkBuy,
                                                                        "href", "/sn-", linkBuy);
                            js = js + JSGenerator.RemoveHtmlElementAttributeById(Properties.Resources.HTML_Item_ID_Splash_License_LinkBuy,
                                                                  "class", Properties.Resources.HTML_Item_Class_Splash_Attr_Invisible);

                            if (XmlParams.MainAppParams.License.IsTrial(udata.TypeString, udata.NFR != 0))
                            {
                                js = js + JSGenerator.RemoveHtmlElementAttributeById(Properties.Resources.HTML_Item_ID_Splash_License_TrialText,
                                                                  "class", Properties.Resources.HTML_Item_Class_Splash_Attr_Invisible);
                            }
                        }
                    }
                }
            }

            return js;
        }

        private static SplashHtmlUpdaterData updateSplashAppModulesInfo(HtmlEditor htmledit, SplashHtmlUpdaterData udata) 
        {
            string bgImageFilePath = "";
            // Chooses the splash image by a case-insensitive search of the module list. A module
            // whose Name or Title contains 'reclouds', or whose Name contains 'pointclouds',
            // selects the ReClouds image; a module named 'PointClouds_Lite', for example, does.
            // FindIndex returns -1 when nothing matches, including for an empty list, and then the
            // default image is used.
            if (udata.AppModuleInfoList.FindIndex(u => u.Name.ToLowerInvariant().Contains("reclouds") || u.Title.ToLowerInvariant().Contains("reclouds") || u.Name.ToLowerInvariant().Contains("pointclouds")) != -1)
            {
                bgImageFilePath = Properties.Resources.SplashMainImageReClouds;
            }
            else
            {
                bgImageFilePath = Properties.Resources.SplashMainImageDefault;
            }
            htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_Splash_Image3D, "src", bgImageFilePath);

            return udata;
        }

        /// <summary>
        /// Makes the same image choice as updateSplashAppModulesInfo and emits it as a statement
        /// that sets the image's src.
        /// </summary>
        private static string getScriptToUpdateSplashAppModulesInfo(SplashHtmlUpdaterData udata, out SplashHtmlUpdaterData newudata)
        {
            newudata = udata;

            string js = "";

            string bgImageFilePath = "";
            if (udata.AppModuleInfoList.FindIndex(u => u.Name.ToLowerInvariant().Contains("reclouds") || u.Title.ToLowerInvariant().Contains("reclouds") || u.Name.ToLowerInvariant().Contains("pointclouds")) != -1)
            {
                bgImageFilePath = Properties.Resources.SplashMainImageReClouds;
            }
            else
            {
                bgImageFilePath = Properties.Resources.SplashMainImageDefault;
            }
            js = js + JSGenerator.SetHtmlElementAttributeById(Properties.Resources.HTML_Item_ID_Splash_Image3D, "src", bgImageFilePath);

            return js;
        }

        // Files tab Update
        private static FilesHtmlUpdaterData UpdateViewMode(HtmlEditor htmledit, FilesHtmlUpdaterData mudata)
        {
            // All three view buttons get the same onclick handler, keyed by the FileView mode
            // value, and a plain class first. The branch below then adds 'selected' to exactly one
            // of them.
            htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_Button_View_List,
                "onclick", getEventScriptOnClickPlusIdHtmlText(Properties.Resources.HTML_Item_Value_FileView_Mode));
            htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_Button_View_SmallIcons,
                "onclick", getEventScriptOnClickPlusIdHtmlText(Properties.Resources.HTML_Item_Value_FileView_Mode));
            htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_Button_View_LargeIcons,
                "onclick", getEventScriptOnClickPlusIdHtmlText(Properties.Resources.HTML_Item_Value_FileView_Mode));
            htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_Button_View_List, "class", "item tooltip tooltipbottom");
            htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_Button_View_SmallIcons, "class", "item tooltip tooltipbottom");
            htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_Button_View_LargeIcons, "class", "item tooltip tooltipbottom");

            // Mode strings are compared exactly. An unknown or null ViewMode is rewritten to
            // Large_Icons in mudata, and that value is what the section wrappers and item
            // templates later read.
            if (mudata.ViewMode == Properties.Resources.View_Mode_List)
            {
                htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_Button_View_List, "class", "item selected tooltip tooltipbottom");
            }
            else if (mudata.ViewMode == Properties.Resources.View_Mode_Small_Icons)
            {
                htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_Button_View_SmallIcons, "class", "item selected tooltip tooltipbottom");
            }
            else //Properties.Resources.View_Mode_Large_Icons by default
            {
                mudata.ViewMode = Properties.Resources.View_Mode_Large_Icons;
                htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_Button_View_LargeIcons, "class", "item selected tooltip tooltipbottom");
            }

            return mudata;
        }

        private static FilesHtmlUpdaterData UpdateViewFileDir(HtmlEditor htmledit, FilesHtmlUpdaterData mudata)
        {
            // Both buttons share one handler. Files or Dirs selects just its own button, while
            // FilesDirs, which is also written back for unknown values, marks both as selected.
            htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_Button_View_Files,
                "onclick", getEventScriptOnClickPlusIdHtmlText(Properties.Resources.HTML_Item_Value_FileView_FileDir));
            htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_Button_View_Dirs,
                "onclick", getEventScriptOnClickPlusIdHtmlText(Properties.Resources.HTML_Item_Value_FileView_FileDir));

            // The written-back value matters to FilterFileInfoListByFileDir, which keeps every
            // entry for any mode other than Files or Dirs.
            if (mudata.ViewFileDir == Properties.Resources.View_FileDir_Files)
            {
                htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_Button_View_Files, "class", "item selected");
                htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_Button_View_Dirs, "class", "item");
            }
            else if (mudata.ViewFileDir == Properties.Resources.View_FileDir_Dirs)
            {
                htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_Button_View_Files, "class", "item");
                htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_Button_View_Dirs, "class", "item selected");
            }
            else //Properties.Resources.View_FileDir_FilesDirs by default
            {
                mudata.ViewFileDir = Properties.Resources.View_FileDir_FilesDirs;
                htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_Button_View_Files, "class", "item selected");
                htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_Button_View_Dirs, "class", "item selected");
            }

            return mudata;
        }

        private static FilesHtmlUpdaterData UpdateShowSeparators(HtmlEditor htmledit, FilesHtmlUpdaterData mudata)
        {
            // The item is marked selected when ShowSeparators is true. The same flag later decides
            // whether delimiters and per-date sections are built.
            htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_Check_Show_Separators,
                "onclick", getEventScriptOnClickPlusIdHtmlText(Properties.Resources.HTML_Item_Value_FileView_ShowSeparators));

            if (mudata.ShowSeparators == true)
            {
                htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_Check_Show_Separators, "class", "item selected");
            }
            else
            {
                htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_Check_Show_Separators, "class", "item");
            }

            return mudata;
        }

        private static FilesHtmlUpdaterData UpdateSortMode(HtmlEditor htmledit, FilesHtmlUpdaterData mudata)
        {
            // The select's onchange handler passes the chosen option's value. Each option's value
            // is set from resources so the handler receives known sort keys.
            htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_Sort_Options,
                "onchange", getEventScriptOnChangePlusValueHtmlText(Properties.Resources.HTML_Item_Value_Sort_Option_FuncName));
            htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_Sort_Option_ByName,
                "value", Properties.Resources.HTML_Item_Value_Sort_ByName);
            htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_Sort_Option_ByOpenDateTime,
                "value", Properties.Resources.HTML_Item_Value_Sort_ByOpenDateTime);
            htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_Sort_Option_BySize,
                "value", Properties.Resources.HTML_Item_Value_Sort_BySize);

            // The 'selected' attribute is removed from all options first so that only the one set
            // below carries it.
            htmledit.DeleteNodeAttributeById(Properties.Resources.HTML_Item_ID_Sort_Option_ByName, "selected");
            htmledit.DeleteNodeAttributeById(Properties.Resources.HTML_Item_ID_Sort_Option_ByOpenDateTime, "selected");
            htmledit.DeleteNodeAttributeById(Properties.Resources.HTML_Item_ID_Sort_Option_BySize, "selected");

            // The Up and Down variants of a sort key select the same option; only the list header
            // shows the direction. Unknown modes become OpenDateTimeUp in mudata, and
            // SortFileInfoList and the date-section logic then use that value.
            if (mudata.SortMode == Properties.Resources.Param_Sort_Mode_NameDown || mudata.SortMode == Properties.Resources.Param_Sort_Mode_NameUp)
            {
                htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_Sort_Option_ByName, "selected", "");
            }
            else if (mudata.SortMode == Properties.Resources.Param_Sort_Mode_SizeDown || mudata.SortMode == Properties.Resources.Param_Sort_Mode_SizeUp)
            {
                htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_Sort_Option_BySize, "selected", "");
            }
            else
            {   //Properties.Resources.Param_Sort_Mode_OpenDateTimeUp, Properties.Resources.Param_Sort_Mode_OpenDateTimeDown or other
                if (mudata.SortMode != Properties.Resources.Param_Sort_Mode_OpenDateTimeUp && mudata.SortMode != Properties.Resources.Param_Sort_Mode_OpenDateTimeDown)
                { 
                    mudata.SortMode = Properties.Resources.Param_Sort_Mode_OpenDateTimeUp; //by default
                }
                htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_Sort_Option_ByOpenDateTime, "selected", "");
            }

            return mudata;
        }

        /// <summary>
        /// Used for the icon views, where no column header is shown. It does not read mudata.
        /// </summary>
        private static void hideListHeader(HtmlEditor htmledit, FilesHtmlUpdaterData mudata)
        {
            htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_List_Header, "class", "data-section-header hidden");
        }

        /// <summary>
        /// Unhides the header, gives the three column headers one shared onclick handler and resets
        /// their base classes. It then appends an up or down suffix to the class of the column that
        /// matches SortMode. For example, NameDown gives the name base class followed by the
        /// Selected_Down resource, and any mode not listed falls to the open-time column with the
        /// Up suffix.
        /// </summary>
        private static FilesHtmlUpdaterData updateSortModeOfListHeader(HtmlEditor htmledit, FilesHtmlUpdaterData mudata)
        {
            htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_List_Header, "class", "data-section-header");

            htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_List_Sort_ByName,
                "onclick", getEventScriptOnClickPlusIdHtmlText(Properties.Resources.HTML_Item_Value_Sort_Option_FuncName));
            htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_List_Sort_ByOpenDateTime,
                "onclick", getEventScriptOnClickPlusIdHtmlText(Properties.Resources.HTML_Item_Value_Sort_Option_FuncName));
            htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_List_Sort_BySize,
                "onclick", getEventScriptOnClickPlusIdHtmlText(Properties.Resources.HTML_Item_Value_Sort_Option_FuncName));

            // Resetting every column to its base class clears any suffix already present, so after
            // the branch below only one column shows a direction.
            htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_List_Sort_ByName, "class", Properties.Resources.HTML_Item_Class_List_Sort_Name);
            htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_List_Sort_ByOpenDateTime, "class", Properties.Resources.HTML_Item_Class_List_Sort_OpenDateTime);
            htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_List_Sort_BySize, "class", Properties.Resources.HTML_Item_Class_List_Sort_Size);

            if (mudata.SortMode == Properties.Resources.Param_Sort_Mode_NameDown)
            {
                htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_List_Sort_ByName, "class",
                    Properties.Resources.HTML_Item_Class_List_Sort_Name + Properties.Resources.HTML_Item_Class_List_Sort_Selected_Down);
            }
            else if (mudata.SortMode == Properties.Resources.Param_Sort_Mode_NameUp)
            {
                htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_List_Sort_ByName, "class",
                    Properties.Resources.HTML_Item_Class_List_Sort_Name + Properties.Resources.HTML_Item_Class_List_Sort_Selected_Up);
            }
            else if (mudata.SortMode == Properties.Resources.Param_Sort_Mode_SizeDown)
            {
                htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_List_Sort_BySize, "class",
                    Properties.Resources.HTML_Item_Class_List_Sort_Size + Properties.Resources.HTML_Item_Class_List_Sort_Selected_Down);
            }
            else if (mudata.SortMode == Properties.Resources.Param_Sort_Mode_SizeUp)
            {
                htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_List_Sort_BySize, "class",
                    Properties.Resources.HTML_Item_Class_List_Sort_Size + Properties.Resources.HTML_Item_Class_List_Sort_Selected_Up);
            }
            else if (mudata.SortMode == Properties.Resources.Param_Sort_Mode_OpenDateTimeDown)
            {
                htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_List_Sort_ByOpenDateTime, "class",
                    Properties.Resources.HTML_Item_Class_List_Sort_OpenDateTime + Properties.Resources.HTML_Item_Class_List_Sort_Selected_Down);
            }
            else
            {   //Properties.Resources.Param_Sort_Mode_OpenDateTimeUp or other
                htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_List_Sort_ByOpenDateTime, "class",
                    Properties.Resources.HTML_Item_Class_List_Sort_OpenDateTime + Properties.Resources.HTML_Item_Class_List_Sort_Selected_Up);
            }

            return mudata;
        }

        private static FilesHtmlUpdaterData UpdateShowPeriod(HtmlEditor htmledit, FilesHtmlUpdaterData mudata)
        {
            // The period select follows the same pattern as the sort select: one shared onchange
            // handler, option values set from resources, every 'selected' attribute cleared, then
            // one set.
            htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_ShowPeriod_Options,
                "onchange", getEventScriptOnChangePlusValueHtmlText(Properties.Resources.HTML_Item_Value_ShowPeriod_Option_FuncName));
            htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_ShowPeriod_Option_1Day,
                "value", Properties.Resources.HTML_Item_Value_ShowPeriod_1Day);
            htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_ShowPeriod_Option_2Days,
                "value", Properties.Resources.HTML_Item_Value_ShowPeriod_2Days);
            htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_ShowPeriod_Option_Week,
                "value", Properties.Resources.HTML_Item_Value_ShowPeriod_Week);
            htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_ShowPeriod_Option_Month,
                "value", Properties.Resources.HTML_Item_Value_ShowPeriod_Month);
            htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_ShowPeriod_Option_HalfYear,
                "value", Properties.Resources.HTML_Item_Value_ShowPeriod_HalfYear);
            htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_ShowPeriod_Option_Year,
                "value", Properties.Resources.HTML_Item_Value_ShowPeriod_Year);
            htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_ShowPeriod_Option_All,
                "value", Properties.Resources.HTML_Item_Value_ShowPeriod_All);
            htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_ShowPeriod_Option_Calendar,
                "value", Properties.Resources.HTML_Item_Value_ShowPeriod_Calendar);

            htmledit.DeleteNodeAttributeById(Properties.Resources.HTML_Item_ID_ShowPeriod_Option_1Day, "selected");
            htmledit.DeleteNodeAttributeById(Properties.Resources.HTML_Item_ID_ShowPeriod_Option_2Days, "selected");
            htmledit.DeleteNodeAttributeById(Properties.Resources.HTML_Item_ID_ShowPeriod_Option_Week, "selected");
            htmledit.DeleteNodeAttributeById(Properties.Resources.HTML_Item_ID_ShowPeriod_Option_Month, "selected");
            htmledit.DeleteNodeAttributeById(Properties.Resources.HTML_Item_ID_ShowPeriod_Option_HalfYear, "selected");
            htmledit.DeleteNodeAttributeById(Properties.Resources.HTML_Item_ID_ShowPeriod_Option_Year, "selected");
            htmledit.DeleteNodeAttributeById(Properties.Resources.HTML_Item_ID_ShowPeriod_Option_All, "selected");
            htmledit.DeleteNodeAttributeById(Properties.Resources.HTML_Item_ID_ShowPeriod_Option_Calendar, "selected");

            // Month is the fallback. Any unrecognized ShowPeriod is rewritten to Month, which also
            // matches the 31-day default cutoff in FilterFileInfoListByShowPeriod.
            if (mudata.ShowPeriod == Properties.Resources.ShowPeriod_1Day)
            {
                htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_ShowPeriod_Option_1Day, "selected", "");
            }
            else if (mudata.ShowPeriod == Properties.Resources.ShowPeriod_2Days)
            {
                htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_ShowPeriod_Option_2Days, "selected", "");
            }
            else if (mudata.ShowPeriod == Properties.Resources.ShowPeriod_Week)
            {
                htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_ShowPeriod_Option_Week, "selected", "");
            }
            else if (mudata.ShowPeriod == Properties.Resources.ShowPeriod_HalfYear)
            {
                htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_ShowPeriod_Option_HalfYear, "selected", "");
            }
            else if (mudata.ShowPeriod == Properties.Resources.ShowPeriod_Year)
            {
                htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_ShowPeriod_Option_Year, "selected", "");
            }
            else if (mudata.ShowPeriod == Properties.Resources.ShowPeriod_All)
            {
                htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_ShowPeriod_Option_All, "selected", "");
            }
            else if (mudata.ShowPeriod == Properties.Resources.ShowPeriod_Calendar)
            {
                htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_ShowPeriod_Option_Calendar, "selected", "");
            }
            else //Properties.Resources.ShowPeriod_Month by default
            {
                mudata.ShowPeriod = Properties.Resources.ShowPeriod_Month;
                htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_ShowPeriod_Option_Month, "selected", "");
            }

            return mudata;
        }

        private static void UpdateRecentFiles(HtmlEditor htmledit, FilesHtmlUpdaterData mudata)
        {
            // The list is copied so the filters remove items from the copy and leave
            // mudata.FileInfoList as it was passed in. Filtering runs before sorting, and
            // AddFileListToHtml depends on the sorted order for its pinned and per-date grouping.
            List<FileInfo> flist = new List<FileInfo>(mudata.FileInfoList);

            flist = FilterFileInfoListByFileDir(flist, mudata);
            flist = FilterFileInfoListByShowPeriod(flist, mudata);
            flist = SortFileInfoList(flist, mudata);

            AddFileListToHtml(htmledit, flist, mudata);
        }

        private static List<FileInfo> FilterFileInfoListByFileDir(List<FileInfo> flist, FilesHtmlUpdaterData mudata)
        {
            // Files mode drops entries whose Name is empty, Dirs mode keeps only those entries,
            // and any other mode keeps everything. The loop runs over a copy so that flist.Remove
            // can be called inside it without breaking the enumeration.
            if (mudata.ViewFileDir == Properties.Resources.View_FileDir_Files) 
            {
                foreach (FileInfo item in new List<FileInfo>(flist))
                { 
                    if (item.Name == "")
                    {
                        flist.Remove(item);
                    }
                }
            }
            else if (mudata.ViewFileDir == Properties.Resources.View_FileDir_Dirs)
            {
                foreach (FileInfo item in new List<FileInfo>(flist))
                {
                    if (item.Name != "")
                    {
                        flist.Remove(item);
                    }
                }
            }

            return flist;
        }
        private static List<FileInfo> FilterFileInfoListByShowPeriod(List<FileInfo> flist, FilesHtmlUpdaterData mudata)
        {
            // The cutoff is counted back from the current local time. Items whose OpenDateTime is
            // strictly earlier are removed, so an item exactly at the cutoff stays. For example,
            // Week evaluated at 10:00 on a Friday drops everything opened before 10:00 on the
            // previous Friday.
            DateTime dt = DateTime.Now;

            // @"1 day", "2 days", "Week", "Month", "Half-year", "Year" or "All"
            if (mudata.ShowPeriod == Properties.Resources.ShowPeriod_1Day)
            {
                dt = dt.Subtract(new TimeSpan(1, 0, 0, 0));
            }
            else if (mudata.ShowPeriod == Properties.Resources.ShowPeriod_2Days)
            {
                dt = dt.Subtract(new TimeSpan(2, 0, 0, 0));
            }
            else if (mudata.ShowPeriod == Properties.Resources.ShowPeriod_Week)
            {
                dt = dt.Subtract(new TimeSpan(7, 0, 0, 0));
            }
            else if (mudata.ShowPeriod == Properties.Resources.ShowPeriod_HalfYear)
            {
                // Half-year uses 186 days, and both Year and Calendar use 366 days, so this filter
                // keeps the same items for Calendar as for Year.
                dt = dt.Subtract(new TimeSpan(186, 0, 0, 0));
            }
            else if (mudata.ShowPeriod == Properties.Resources.ShowPeriod_Year)
            {
                dt = dt.Subtract(new TimeSpan(366, 0, 0, 0));
            }
            else if (mudata.ShowPeriod == Properties.Resources.ShowPeriod_All)
            {
                // Using MinValue as the cutoff keeps every item, because no DateTime is earlier.
                dt = DateTime.MinValue;
            }
            else if (mudata.ShowPeriod == Properties.Resources.ShowPeriod_Calendar)
            {
                dt = dt.Subtract(new TimeSpan(366, 0, 0, 0));
            }
            else //Properties.Resources.ShowPeriod_Month by default
            {
                // Unknown periods fall back to 31 days, which matches the Month value written back
                // by UpdateShowPeriod.
                dt = dt.Subtract(new TimeSpan(31, 0, 0, 0));
            }

            foreach (FileInfo item in new List<FileInfo>(flist))
            {
                if (item.OpenDateTime < dt)
                {
                    flist.Remove(item);
                }
            }

            return flist;
        }
        private static List<FileInfo> SortFileInfoList(List<FileInfo> flist, FilesHtmlUpdaterData mudata)
        {
            // The 'Down' modes sort ascending and the 'Up' modes descending, so NameDown puts
            // 'a.dwg' before 'b.dwg'. Names are compared without path or extension, so 'plan.dwg'
            // and 'plan.dxf' compare equal and, because LINQ ordering is stable, keep their
            // filtered order. Any other mode sorts the most recently opened items first.
            if (mudata.SortMode == Properties.Resources.Param_Sort_Mode_NameDown)
            {
                flist = flist.OrderBy(item => Path.GetFileNameWithoutExtension(item.Name)).ToList();
            }
            else if (mudata.SortMode == Properties.Resources.Param_Sort_Mode_NameUp)
            {
                flist = flist.OrderByDescending(item => Path.GetFileNameWithoutExtension(item.Name)).ToList();
            }
            else if (mudata.SortMode == Properties.Resources.Param_Sort_Mode_SizeDown)
            {
                flist = flist.OrderBy(item => item.Size).ToList();
            }
            else if (mudata.SortMode == Properties.Resources.Param_Sort_Mode_SizeUp)
            {
                flist = flist.OrderByDescending(item => item.Size).ToList();
            }
            else if (mudata.SortMode == Properties.Resources.Param_Sort_Mode_OpenDateTimeDown)
            {
                flist = flist.OrderBy(item => item.OpenDateTime.Ticks).ToList();
            }
            else
            {   //Properties.Resources.Param_Sort_Mode_OpenDateTimeUp by default
                flist = flist.OrderByDescending(item => item.OpenDateTime.Ticks).ToList();
            }

            return flist;
        }

        private static void AddFileListToHtml(HtmlEditor htmledit, List<FileInfo> flist, FilesHtmlUpdaterData mudata)
        {
            // Existing data sections are removed first because every section below is appended to
            // the search-result container; otherwise earlier sections would stay next to the new
            // ones.
            ClearRecentFilesInHtml(htmledit);

            //Update List Header
            if (mudata.ViewMode == Properties.Resources.View_Mode_List)
            {
                // The column header is shown only in list view. The other views hide it.
                AddFilesListHeaderSection(htmledit, mudata);
            }
            else
            {
                hideListHeader(htmledit, mudata);
            }
            // Add Sections with Pinned and Simple files
            List<FileInfo> flistPinned = flist.OrderByDescending(item => (false || item.IsPinned)).ToList();  //to have true items on top by descending
            flistPinned = flistPinned.TakeWhile(item => item.IsPinned).ToList(); // to get true items from large flist

            if (flistPinned.Count > 0)
            {
                AddFilesPinnedSection(htmledit, mudata, flistPinned);
            }

            // Except removes the pinned items from the rest of the list. It also returns only
            // distinct elements, so an object listed twice appears once.
            flist = flist.Except(flistPinned).ToList();

            // Add Sections by Dates and simple section
            if (mudata.SortMode == Properties.Resources.Param_Sort_Mode_OpenDateTimeDown
                || mudata.SortMode == Properties.Resources.Param_Sort_Mode_OpenDateTimeUp) 
            {
                // Date separators depend on date order, so they are built only for the two
                // open-time sort modes with separators turned on. Every other combination falls
                // through to a single plain section.
                if (mudata.ShowSeparators) 
                {
                    // flistPinned is reused as the buffer for the current date group. Items are
                    // grouped by the calendar day of OpenDateTime in the order they arrive, so
                    // days 5, 5, 4 give a section of two items for day 5 and one for day 4. The
                    // first item always differs from MinValue and flushes the empty buffer, which
                    // AddFilesDateSection ignores.
                    DateTime dtPrev = DateTime.MinValue;
                    flistPinned.Clear(); //Used for dates
                    foreach (FileInfo item in flist) 
                    {
                        DateTime dt = item.OpenDateTime.Date;
                        if (dtPrev != dt) 
                        {
                            // Add Files Date Section
                            AddFilesDateSection(htmledit, mudata, flistPinned, dtPrev);

                            flistPinned.Clear();
                            dtPrev = dt;
                        }
                        flistPinned.Add(item);
                    }
                    // Add Files Date Section
                    AddFilesDateSection(htmledit, mudata, flistPinned, dtPrev);
                    // Returning here skips the plain section, because every unpinned item has
                    // already been placed in a date section.
                    return;
                }
            }
            // Add Files Simple Section
            AddFilesSimpleSection(htmledit, mudata, flist);
        }

        private static void ClearRecentFilesInHtml(HtmlEditor htmledit) 
        {
            // Removes the nodes of class 'data-section' under the search-result element, so the
            // sections appended afterwards replace them instead of adding to them.
            htmledit.RemoveNodesByClass(Properties.Resources.HTML_Item_ID_Search_Result,
                "data-section");
        }

        private static void AddFilesPinnedSection(HtmlEditor htmledit, FilesHtmlUpdaterData mudata, List<FileInfo> filist)
        {
            // Wraps the pinned items in the section start and end resources plus the view's
            // sub-section wrapper. The pinned delimiter is added only when separators are on and
            // the view is not list view. With separators off, the simple delimiter goes after the
            // pinned items instead, before the section end.
            if (filist != null && filist.Count > 0)
            {
                string htext = Properties.Resources.HTML_RecentFiles_FilesSection_Start;
                if (mudata.ShowSeparators && mudata.ViewMode != Properties.Resources.View_Mode_List)
                {
                    htext = htext + Properties.Resources.HTML_RecentFiles_Delim_Pinned;
                }
                htext = htext + getFilesSubSectionStartHtmlText(mudata);
                htext = htext + GetFilesHtmlString(mudata, filist);
                htext = htext + getFilesSubSectionEndHtmlText(mudata);
                if (!mudata.ShowSeparators)
                    htext = htext + Properties.Resources.HTML_RecentFiles_Delim_Simple;
                htext = htext + Properties.Resources.HTML_RecentFiles_FilesSection_End;
                htmledit.AppendChildNodeToNodeById(Properties.Resources.HTML_Item_ID_Search_Result, htext);
            }
        }

        private static void AddFilesDateSection(HtmlEditor htmledit, FilesHtmlUpdaterData mudata, List<FileInfo> filist, DateTime dt) 
        {
            if (filist != null && filist.Count > 0)
            {
                // The date delimiter has its date marker replaced by FileInfo.GetDateString of the
                // group's day. No delimiter is added with separators off, although
                // AddFileListToHtml only calls this method with separators on.
                string htext = Properties.Resources.HTML_RecentFiles_FilesSection_Start;
                if (mudata.ShowSeparators)
                {
                    string delim = Properties.Resources.HTML_RecentFiles_Delim_Date;
                    delim = delim.Replace(Properties.Resources.HTML_RecentFiles_Delim_Date_DateOld, FileInfo.GetDateString(dt));
                    htext = htext + delim;
                }
                htext = htext + getFilesSubSectionStartHtmlText(mudata);
                htext = htext + GetFilesHtmlString(mudata, filist);
                htext = htext + getFilesSubSectionEndHtmlText(mudata);
                htext = htext + Properties.Resources.HTML_RecentFiles_FilesSection_End;
                htmledit.AppendChildNodeToNodeById(Properties.Resources.HTML_Item_ID_Search_Result, htext);
            }
        }

        private static void AddFilesSimpleSection(HtmlEditor htmledit, FilesHtmlUpdaterData mudata, List<FileInfo> filist) 
        {
            if (filist != null && filist.Count > 0)
            {
                // Holds all the unpinned items when no date grouping applies. The simple delimiter
                // heads the section only when separators are on, and an empty or null list adds
                // nothing.
                string htext = Properties.Resources.HTML_RecentFiles_FilesSection_Start;
                if (mudata.ShowSeparators)
                {
                    htext = htext + Properties.Resources.HTML_RecentFiles_Delim_Simple;
                }
                htext = htext + getFilesSubSectionStartHtmlText(mudata);
                htext = htext + GetFilesHtmlString(mudata, filist);
                htext = htext + getFilesSubSectionEndHtmlText(mudata);
                htext = htext + Properties.Resources.HTML_RecentFiles_FilesSection_End;
                htmledit.AppendChildNodeToNodeById(Properties.Resources.HTML_Item_ID_Search_Result, htext);
            }
        }
        private static string GetFilesHtmlString(FilesHtmlUpdaterData mudata, List<FileInfo> filist)
        {
            // Concatenates one rendered item per file. An item counts as last when IndexOf finds
            // it at the final index, and that flag changes the markup only in list view.
            string htext = Properties.Resources.HTML_Item_Text_Empty;
            foreach (FileInfo item in filist)
            {
                bool last = false;
                if (filist.IndexOf(item) == filist.Count - 1)
                {
                    last = true;
                }
                htext = htext + getFileHtmlText(item, mudata, last);
            }
            return htext;
        }
        private static void AddFilesListHeaderSection(HtmlEditor htmledit, FilesHtmlUpdaterData mudata) 
        {
            updateSortModeOfListHeader(htmledit, mudata);
        }

        private static string getFilesSubSectionStartHtmlText(FilesHtmlUpdaterData mudata) 
        {
            string htext = Properties.Resources.HTML_Item_Text_Empty;
            // List view uses the vertical section wrapper. Both icon views, and any other mode,
            // use the horizontal one.
            if (mudata.ViewMode == Properties.Resources.View_Mode_List)
            {
                htext = Properties.Resources.HTML_RecentFiles_VSection_Start; 
            }
            else if (mudata.ViewMode == Properties.Resources.View_Mode_Small_Icons)
            {
                htext = Properties.Resources.HTML_RecentFiles_HSection_Start;
            }
            else //Properties.Resources.View_Mode_Large_Icons by default
            {
                htext = Properties.Resources.HTML_RecentFiles_HSection_Start;
            }
            return htext;
        }
        private static string getFilesSubSectionEndHtmlText(FilesHtmlUpdaterData mudata) 
        {
            string htext = Properties.Resources.HTML_Item_Text_Empty;
            // The end wrapper is chosen by the same rule as the start wrapper, so each section
            // opens and closes with a matching pair.
            if (mudata.ViewMode == Properties.Resources.View_Mode_List)
            {
                htext = Properties.Resources.HTML_RecentFiles_VSection_End;
            }
            else if (mudata.ViewMode == Properties.Resources.View_Mode_Small_Icons)
            {
                htext = Properties.Resources.HTML_RecentFiles_HSection_End;
            }
            else //Properties.Resources.View_Mode_Large_Icons by default
            {
                htext = Properties.Resources.HTML_RecentFiles_HSection_End;
            }
            return htext;
        }

        private static string getFileHtmlText(FileInfo fi, FilesHtmlUpdaterData mudata, bool last = false)
        {
            string htext = Properties.Resources.HTML_Item_Text_Empty;

            // Picks the item template by view mode, with a separate template for the last list
            // row, then fills in the file's fields.
            if (mudata.ViewMode == Properties.Resources.View_Mode_List)
            {
                if (last == false)
                {
                    htext = Properties.Resources.HTML_RecentFiles_File_Line;
                }
                else
                {
                    htext = Properties.Resources.HTML_RecentFiles_File_Line_Last;
                }
            }
            else if (mudata.ViewMode == Properties.Resources.View_Mode_Small_Icons)
            {
                htext = Properties.Resources.HTML_RecentFiles_File_SmallIcon;
            }
            else //Properties.Resources.View_Mode_Large_Icons by default
            {
                htext = Properties.Resources.HTML_RecentFiles_File_LargeIcon;
            }

            return replaceFileInfoInHtmlText(htext, fi);
        }

        private static string replaceFileInfoInHtmlText(string html, FileInfo fi)
        {
            // Each marker resource is replaced with a field of fi. Name holds a full path, so
            // 'C:\work\plan.dwg' gives the file name 'plan.dwg' and the path 'C:\work\' with a
            // trailing backslash added. The ForScript variants turn backslashes into forward
            // slashes for use inside script text.
            html = html.Replace(Properties.Resources.HTML_RecentFiles_File_Old_FileID, fi.ID.ToString());
            html = html.Replace(Properties.Resources.HTML_RecentFiles_File_Old_FileName, Path.GetFileName(fi.Name));
            html = html.Replace(Properties.Resources.HTML_RecentFiles_File_Old_FilePath, Path.GetDirectoryName(fi.Name) + "\\");
            html = html.Replace(Properties.Resources.HTML_RecentFiles_File_Old_FileImage, fi.ThumbnailPath);
            html = html.Replace(Properties.Resources.HTML_RecentFiles_File_Old_FileAnimation, fi.AnimationPath);
            html = html.Replace(Properties.Resources.HTML_RecentFiles_File_Old_FileImageForScript, fi.ThumbnailPath.Replace("\\", "/"));
            html = html.Replace(Properties.Resources.HTML_RecentFiles_File_Old_FileAnimationForScript, fi.AnimationPath.Replace("\\", "/"));
            html = html.Replace(Properties.Resources.HTML_RecentFiles_File_Old_FileSize, FileInfo.GetSizeStringFromInteger(fi.Size));
            html = html.Replace(Properties.Resources.HTML_RecentFiles_File_Old_FileDate, FileInfo.GetDateString(fi.OpenDateTime));
            html = html.Replace(Properties.Resources.HTML_RecentFiles_File_Old_FileTime, FileInfo.GetTimeString(fi.OpenDateTime));
            html = html.Replace(Properties.Resources.HTML_RecentFiles_File_Old_FileDescription, fi.Description);
            // A pinned file gets a space followed by the selected-attribute text; an unpinned file
            // gets an empty string, so its markup carries no selection.
            html = html.Replace(Properties.Resources.HTML_RecentFiles_File_Old_FilePinSelected, fi.IsPinned ? " " + Properties.Resources.HTML_AttrSelectedText : "");
            return html;
        }

        private static GeneralHtmlUpdaterData updateMainAppLoading(HtmlEditor htmledit, GeneralHtmlUpdaterData gudata)
        {
            // The status text is always written. The progress bar's class is cleared while the
            // main application is still loading and set to 'hidden' once IsMainAppLoaded is true.
            htmledit.SetNodeInnerTextById(Properties.Resources.HTML_Item_ID_General_MainAppLoadingStatus_Text, gudata.MainAppLoadingString);
            if (gudata.IsMainAppLoaded == false)
            {
                htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_General_MainAppLoadingStatus1_ProgressBar, "class",
                    "");
            }
            else
            {
                htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_General_MainAppLoadingStatus1_ProgressBar, "class",
                    "hidden");
            }
            return gudata;
        }
        /// <summary>
        /// Script counterpart of updateMainAppLoading with the same two branches.
        /// </summary>
        private static string getScriptToUpdateMainAppLoading(GeneralHtmlUpdaterData udata, out GeneralHtmlUpdaterData newudata)
        {
            newudata = udata;
            string js = "";
            js = js + JSGenerator.SetHtmlElementInnerTextById(Properties.Resources.HTML_Item_ID_General_MainAppLoadingStatus_Text,
                                                              udata.MainAppLoadingString);
            if (udata.IsMainAppLoaded == false)
            {
                js = js + JSGenerator.SetHtmlElementClassById(Properties.Resources.HTML_Item_ID_General_MainAppLoadingStatus1_ProgressBar,
                                              "");
            }
            else
            {
                js = js + JSGenerator.SetHtmlElementClassById(Properties.Resources.HTML_Item_ID_General_MainAppLoadingStatus1_ProgressBar,
                                              "hidden");
            }
            return js;
        }

        // Update General tab things * TOP Menu *
        private static string getTabIdString(int tab)
        {
            // Maps tab numbers 1 to 5 to element ids from resources. The splash tab 0 and any
            // other number map to an empty string, which the tab loops skip.
            switch (tab)
            {
                case TabNumberFiles:
                    return Resources.HTML_Item_ID_TopMenuTab_Files;
                case TabNumberLicense:
                    return Resources.HTML_Item_ID_TopMenuTab_License;
                case TabNumberTraining:
                    return Resources.HTML_Item_ID_TopMenuTab_Training;
                case TabNumberWhatsnew:
                    return Resources.HTML_Item_ID_TopMenuTab_Whatsnew;
                case TabNumberBrowser:
                    return Resources.HTML_Item_ID_TopMenuTab_Browser;
                default:
                    return "";
            }
        }
        private static GeneralHtmlUpdaterData updateGeneralTabs(HtmlEditor htmledit, GeneralHtmlUpdaterData gudata)
        {
            // The selected, hidden and tooltip class strings are all built from one base so they
            // stay consistent. Only the browser tab gets the tooltip classes.
            string clItem = "item label";
            string clSelected = clItem + " selected";
            string clHidden = clItem + " hidden";
            string brws_et = " tooltip tooltipbottom";

            // Tabs 1 to 4 get the selected or plain class by comparison with ActiveTab, and all of
            // them share one onclick handler keyed by the tab-override value.
            for (int i = 1; i <= TabNumberWhatsnew; ++i)
            {
                string tabid = getTabIdString(i);

                if (tabid != "")
                {
                    if (i == gudata.ActiveTab)
                    { 
                        htmledit.SetNodeAttributeById(tabid, "class", clSelected);
                    }
                    else
                    {
                        htmledit.SetNodeAttributeById(tabid, "class", clItem); 
                    }
                    htmledit.SetNodeAttributeById(tabid,
                        "onclick", getEventScriptOnClickPlusIdHtmlText(Resources.HTML_Item_Value_Tab_Override));
                }
            }
            // The browser tab is hidden only when it is flagged invisible and is not the active
            // tab. An active browser tab is shown as selected even when IsBrowserTabVisible is
            // false.
            if (gudata.IsBrowserTabVisible == false && gudata.ActiveTab != TabNumberBrowser)
            {
                htmledit.SetNodeAttributeById(getTabIdString(TabNumberBrowser),
                    "class", clHidden + brws_et);
            }
            else if (gudata.ActiveTab == TabNumberBrowser)
            {
                htmledit.SetNodeAttributeById(getTabIdString(TabNumberBrowser),
                    "class", clSelected + brws_et);
            }
            else
            {
                htmledit.SetNodeAttributeById(getTabIdString(TabNumberBrowser),
                    "class", clItem + brws_et);
            }

            // The home button needs both the navigation flag and its own visibility flag. Its icon
            // is marked selected according to IsNaviButtonHome.
            if (gudata.IsNaviButtonVisible == true && gudata.IsNaviButtonHomeVisible == true) 
            {
                htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_TopMenuTab_Home, "class", "item lable");
                if (gudata.IsNaviButtonHome == true)
                {
                    htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_TopMenuTab_Home_Icon, "class", "icon selected");
                }
                else
                {
                    htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_TopMenuTab_Home_Icon, "class", "icon");
                }
            }
            else
            {
                htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_TopMenuTab_Home, "class", "item hidden lable");
            }

            // Back and forward depend on IsNaviButtonVisible alone, and each icon is selected by
            // its own flag. When the buttons are hidden, their icons' classes are left unchanged.
            if (gudata.IsNaviButtonVisible == true) 
            {
                htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_TopMenuTab_Back, "class", "item lable");
                htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_TopMenuTab_Forward, "class", "item lable");
                if (gudata.IsNaviButtonBack == true) 
                {
                    htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_TopMenuTab_Back_Icon, "class", "icon selected");
                }
                else
                {
                    htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_TopMenuTab_Back_Icon, "class", "icon");
                }
                if (gudata.IsNaviButtonForward == true)
                {
                    htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_TopMenuTab_Forward_Icon, "class", "icon selected");
                }
                else
                {
                    htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_TopMenuTab_Forward_Icon, "class", "icon");
                }
            }
            else 
            {
                htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_TopMenuTab_Back, "class", "item hidden lable");
                htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_TopMenuTab_Forward, "class", "item hidden lable");
            }


            //Img Visibility
            htmledit.AddNodeAttributeValueById(Properties.Resources.HTML_Item_ID_Main_License_WarningImg, "class",
                Properties.Resources.HTML_Item_Class_Main_Attr_Invisible);
            htmledit.AddNodeAttributeValueById(Properties.Resources.HTML_Item_ID_Main_License_NewVersionImg, "class",
                Properties.Resources.HTML_Item_Class_Main_Attr_Invisible);
            // Both license images were hidden just above, so each reappears only when its
            // condition below holds. While license data is loading, both stay hidden.
            if (!XmlParams.MainAppParams.License.IsLoadingData(gudata.TypeString))
            {
                // The warning image needs a known day count, a non-permanent license, and either
                // 30 or fewer days left or a trial. For example, a non-permanent license with 12
                // days left shows it, while one with 40 days shows it only if it is a trial.
                if (gudata.Days != int.MinValue && !XmlParams.MainAppParams.License.IsPermanent(gudata.TypeString, gudata.NFR == 1))
                {
                    if (gudata.Days <= 30 || XmlParams.MainAppParams.License.IsTrial(gudata.TypeString, gudata.NFR == 1))
                    {
                        htmledit.RemoveNodeAttributeValueById(Properties.Resources.HTML_Item_ID_Main_License_WarningImg, "class",
                            Properties.Resources.HTML_Item_Class_Main_Attr_Invisible);
                    }
                }

                // The new-version image appears for any non-trial license whose NewVersion is not
                // empty.
                if (!XmlParams.MainAppParams.License.IsTrial(gudata.TypeString, gudata.NFR == 1) && !string.IsNullOrEmpty(gudata.NewVersion))
                {
                    htmledit.RemoveNodeAttributeValueById(Properties.Resources.HTML_Item_ID_Main_License_NewVersionImg, "class",
                        Properties.Resources.HTML_Item_Class_Main_Attr_Invisible);
                }
            }

            return gudata;
        }

        /// <summary>
        /// Script counterpart of updateGeneralTabs, with the same class strings, handler, tab
        /// visibility rules and license image conditions.
        /// </summary>
        private static string getScriptToUpdateGeneralTabs(GeneralHtmlUpdaterData udata, out GeneralHtmlUpdaterData newudata)
        {
            newudata = udata;
            string js = "";
            string clItem = "item label";
            string clSelected = clItem + " selected";
            string clHidden = clItem + " hidden";
            string brws_et = " tooltip tooltipbottom";

            for (int i = 1; i <= TabNumberWhatsnew; ++i)
            {
                string tabid = getTabIdString(i);

                if (tabid != "")
                {
                    if (i == udata.ActiveTab)
                    {
                        js = js + JSGenerator.SetHtmlElementClassById(tabid, clSelected);
                    }
                    else
                    {
                        js = js + JSGenerator.SetHtmlElementClassById(tabid, clItem);
                    }
                    js = js + JSGenerator.SetHtmlElementAttributeById(tabid,
                        "onclick", getEventScriptOnClickPlusIdHtmlText(Resources.HTML_Item_Value_Tab_Override));
                }
            }
            if (udata.IsBrowserTabVisible == false && udata.ActiveTab != TabNumberBrowser)
            {
                js = js + JSGenerator.SetHtmlElementClassById(getTabIdString(TabNumberBrowser),
                    clHidden + brws_et);
            }
            else if (udata.ActiveTab == TabNumberBrowser)
            {
                js = js + JSGenerator.SetHtmlElementClassById(getTabIdString(TabNumberBrowser),
                    clSelected + brws_et);
            }
            else
            {
                js = js + JSGenerator.SetHtmlElementClassById(getTabIdString(TabNumberBrowser),
                    clItem + brws_et);
            }

            if (udata.IsNaviButtonVisible == true && udata.IsNaviButtonHomeVisible == true)
            {
                js = js + JSGenerator.SetHtmlElementClassById(Properties.Resources.HTML_Item_ID_TopMenuTab_Home, "item lable");
                if (udata.IsNaviButtonHome == true)
                {
                    js = js + JSGenerator.SetHtmlElementClassById(Properties.Resources.HTML_Item_ID_TopMenuTab_Home_Icon, "icon selected");
                }
                else
                {
                    js = js + JSGenerator.SetHtmlElementClassById(Properties.Resources.HTML_Item_ID_TopMenuTab_Home_Icon, "icon");
                }
            }
            else
            {
                js = js + JSGenerator.SetHtmlElementClassById(Properties.Resources.HTML_Item_ID_TopMenuTab_Home, "item hidden lable");
            }

            if (udata.IsNaviButtonVisible == true)
            {
                js = js + JSGenerator.SetHtmlElementClassById(Properties.Resources.HTML_Item_ID_TopMenuTab_Back, "item lable");
                js = js + JSGenerator.SetHtmlElementClassById(Properties.Resources.HTML_Item_ID_TopMenuTab_Forward, "item lable");
                if (udata.IsNaviButtonBack == true)
                {
                    js = js + JSGenerator.SetHtmlElementClassById(Properties.Resources.HTML_Item_ID_TopMenuTab_Back_Icon, "icon selected");
                }
                else
                {
                    js = js + JSGenerator.SetHtmlElementClassById(Properties.Resources.HTML_Item_ID_TopMenuTab_Back_Icon, "icon");
                }
                if (udata.IsNaviButtonForward == true)
                {
                    js = js + JSGenerator.SetHtmlElementClassById(Properties.Resources.HTML_Item_ID_TopMenuTab_Forward_Icon, "icon selected");
                }
                else
                {
                    js = js + JSGenerator.SetHtmlElementClassById(Properties.Resources.HTML_Item_ID_TopMenuTab_Forward_Icon, "icon");
                }
            }
            else
            {
                js = js + JSGenerator.SetHtmlElementClassById(Properties.Resources.HTML_Item_ID_TopMenuTab_Back, "item hidden lable");
                js = js + JSGenerator.SetHtmlElementClassById(Properties.Resources.HTML_Item_ID_TopMenuTab_Forward, "item hidden lable");
            }


            //Img Visibility
            js = js + JSGenerator.AddHtmlElementAttributeById(Properties.Resources.HTML_Item_ID_Main_License_WarningImg, "class",
                Properties.Resources.HTML_Item_Class_Main_Attr_Invisible);
            js = js + JSGenerator.AddHtmlElementAttributeById(Properties.Resources.HTML_Item_ID_Main_License_NewVersionImg, "class",
                Properties.Resources.HTML_Item_Class_Main_Attr_Invisible);
            if (!XmlParams.MainAppParams.License.IsLoadingData(udata.TypeString))
            {
                if (udata.Days != int.MinValue && !XmlParams.MainAppParams.License.IsPermanent(udata.TypeString, udata.NFR != 0))
                {
                    if (udata.Days <= 30 || XmlParams.MainAppParams.License.IsTrial(udata.TypeString, udata.NFR != 0))
                    {
                        js = js + JSGenerator.RemoveHtmlElementAttributeById(Properties.Resources.HTML_Item_ID_Main_License_WarningImg, "class",
                            Properties.Resources.HTML_Item_Class_Main_Attr_Invisible);
                    }
                }

                if (!XmlParams.MainAppParams.License.IsTrial(udata.TypeString, udata.NFR != 0) && !string.IsNullOrEmpty(udata.NewVersion))
                {
                    js = js + JSGenerator.RemoveHtmlElementAttributeById(Properties.Resources.HTML_Item_ID_Main_License_NewVersionImg, "class",
                        Properties.Resources.HTML_Item_Class_Main_Attr_Invisible);
                }
            }

            return js;
        }

        //Update Auto-Hide
        private static GeneralHtmlUpdaterData UpdateAutoHide(HtmlEditor htmledit, GeneralHtmlUpdaterData gudata)
        {
            // The unselected class is written first and then overwritten when AutoHide is true, so
            // the element ends with one of the two values.
            htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_Check_AutoHide,
                "onclick", getEventScriptOnClickPlusIdHtmlText(Properties.Resources.HTML_Item_Value_General_Override));
            htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_Check_AutoHide, "class", "item tooltip");

            if (gudata.AutoHide == true)
            {
                htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_Check_AutoHide, "class", "item tooltip selected");
            }

            return gudata;
        }
        private static string getScriptToUpdateAutoHide(GeneralHtmlUpdaterData udata, out GeneralHtmlUpdaterData newudata) 
        {
            newudata = udata;
            string js = "";
            // Unlike UpdateAutoHide, this uses an if/else, so exactly one class statement follows
            // the handler statement.
            js = js + JSGenerator.SetHtmlElementAttributeById(Properties.Resources.HTML_Item_ID_Check_AutoHide,
                "onclick", getEventScriptOnClickPlusIdHtmlText(Properties.Resources.HTML_Item_Value_General_Override));

            if (udata.AutoHide == true)
            {
                js = js + JSGenerator.SetHtmlElementClassById(Properties.Resources.HTML_Item_ID_Check_AutoHide, "item tooltip selected");
            }
            else
            {
                js = js + JSGenerator.SetHtmlElementClassById(Properties.Resources.HTML_Item_ID_Check_AutoHide, "item tooltip");
            }

            return js;
        }
        private static GeneralHtmlUpdaterData updateSubFrameSource(HtmlEditor htmledit, GeneralHtmlUpdaterData udata)
        {
            // The HTML path writes the address as given, backslashes included, and does not
            // compare it with the previous address.
            htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_Sub_Frame, "src", udata.SubFrameSourceAddress);

            return udata;
        }
        private static string getScriptToUpdateSubFrameSource(GeneralHtmlUpdaterData udata, out GeneralHtmlUpdaterData newudata)
        {
            newudata = udata;
            string js = "";
            // A src statement is emitted only when the address differs from
            // SubFrameSourceAddressPrev ignoring case, so 'C:\Docs\a.htm' against 'c:\docs\A.HTM'
            // emits nothing. Backslashes become forward slashes in the value that is emitted.
            if (udata.SubFrameSourceAddress.ToLowerInvariant() != udata.SubFrameSourceAddressPrev.ToLowerInvariant())
            {
                js = js + JSGenerator.SetHtmlElementAttributeById(Properties.Resources.HTML_Item_ID_Sub_Frame, "src", udata.SubFrameSourceAddress.Replace("\\", "/"));
            }

            return js;
        }

        //Popup source in windows
        private static GeneralHtmlUpdaterData updateShowPopupWindow(HtmlEditor htmledit, GeneralHtmlUpdaterData udata)
        {
            // Each popup element gets the class 'visible' or an empty class from its own flag. The
            // two flags are independent, so both popups can be visible at once.
            if (udata.ShowPopup == true)
            {
                htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_PopupWindow, "class", "visible");
            }
            else 
            { 
                htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_PopupWindow, "class", ""); 
            }

            if (udata.ShowPopupDetailed == true)
            {
                htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_PopupDetailedWindow, "class", "visible");
            }
            else 
            {
                htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_PopupDetailedWindow, "class", "");
            }

            return udata;
        }
        private static string getScriptToUpdateShowPopupinWindow(GeneralHtmlUpdaterData udata, out GeneralHtmlUpdaterData newudata)
        {
            newudata = udata;
            string js = "";
            // The script path calls openPopup, closePopup, openPopupDetailWindow and
            // closePopupDetailWindow, which the page must define. One call per popup is emitted
            // every time, even when its state has not changed.
            if (udata.ShowPopup == true)
            {
                js = js + "openPopup();\n";
            }
            else
            {
                js = js + "closePopup();\n";
            }

            if (udata.ShowPopupDetailed == true)
            {
                js = js + "openPopupDetailWindow();\n";
            }
            else
            {
                js = js + "closePopupDetailWindow();\n";
            }

            return js;
        }

        private static LicenseHtmlUpdaterData updateLicenseData(HtmlEditor htmledit, LicenseHtmlUpdaterData ludata)
        {
            // While loading, only the loading block is visible and none of the detail steps run.
            // Otherwise the loading block is hidden, the four detail blocks are unhidden, and the
            // app name, trial, new-version, end-date and module steps fill them in.
            if (XmlParams.MainAppParams.License.IsLoadingData(ludata.TypeString))
            {
                htmledit.AddNodeAttributeValueById(Properties.Resources.HTML_Item_ID_License_NameBlock, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
                htmledit.AddNodeAttributeValueById(Properties.Resources.HTML_Item_ID_License_DurationBlock, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
                htmledit.AddNodeAttributeValueById(Properties.Resources.HTML_Item_ID_License_ModulesIncludedBlock, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
                htmledit.AddNodeAttributeValueById(Properties.Resources.HTML_Item_ID_License_ModulesMissingBlock, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
                htmledit.RemoveNodeAttributeValueById(Properties.Resources.HTML_Item_ID_License_LoadingBlock, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
            }
            else
            {
                htmledit.AddNodeAttributeValueById(Properties.Resources.HTML_Item_ID_License_LoadingBlock, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
                htmledit.RemoveNodeAttributeValueById(Properties.Resources.HTML_Item_ID_License_NameBlock, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
                htmledit.RemoveNodeAttributeValueById(Properties.Resources.HTML_Item_ID_License_DurationBlock, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
                htmledit.RemoveNodeAttributeValueById(Properties.Resources.HTML_Item_ID_License_ModulesIncludedBlock, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
                htmledit.RemoveNodeAttributeValueById(Properties.Resources.HTML_Item_ID_License_ModulesMissingBlock, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);

                htmledit.SetNodeInnerTextById(Properties.Resources.HTML_Item_ID_License_AppName_Text, ludata.AppName);

                // The values returned by these steps are not used here; each step edits the
                // document directly.
                updateLicenseTrialStatus(htmledit, ludata);
                updateLicenseNewVirsion(htmledit, ludata);
                updateLicenseEndDate(htmledit, ludata);
                updateLicenseModules(htmledit, ludata);
            }

            return ludata;
        }

        private static LicenseHtmlUpdaterData updateLicenseTrialStatus(HtmlEditor htmledit, LicenseHtmlUpdaterData ludata)
        {
            // The trial container and the buy-license button are shown or hidden together
            // according to trial status. NFR is passed as true only when it equals 1.
            if (XmlParams.MainAppParams.License.IsTrial(ludata.TypeString, ludata.NFR == 1))
            {
                htmledit.RemoveNodeAttributeValueById(Properties.Resources.HTML_Item_ID_License_TrialContainer, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
                htmledit.RemoveNodeAttributeValueById(Properties.Resources.HTML_Item_ID_License_BuyLicenseButton, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
            }
            else
            {
                htmledit.AddNodeAttributeValueById(Properties.Resources.HTML_Item_ID_License_TrialContainer, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
                htmledit.AddNodeAttributeValueById(Properties.Resources.HTML_Item_ID_License_BuyLicenseButton, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
            }
            return ludata;
        }

        private static LicenseHtmlUpdaterData updateLicenseNewVirsion(HtmlEditor htmledit, LicenseHtmlUpdaterData ludata)
        {
            // For a non-trial license with a non-empty NewVersion, the container and download
            // button are shown, the button's href end is rebuilt from the lowercased serial ('XY7'
            // gives '/sn-xy7/'), and the version text is filled in. Otherwise both elements are
            // hidden.
            if (!XmlParams.MainAppParams.License.IsTrial(ludata.TypeString, ludata.NFR == 1) && !string.IsNullOrEmpty(ludata.NewVersion))
            {
                htmledit.RemoveNodeAttributeValueById(Properties.Resources.HTML_Item_ID_License_NewVerContainer, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
                htmledit.RemoveNodeAttributeValueById(Properties.Resources.HTML_Item_ID_License_NewVerDownloadButton, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);

                string linkDownload = "/sn-" + ludata.SerialNum.ToLowerInvariant() + "/";
                htmledit.ReplaceNodeEndOfAttributeValueById(Properties.Resources.HTML_Item_ID_License_NewVerDownloadButton, "href", "/sn-", linkDownload);
                htmledit.SetNodeInnerTextById(Properties.Resources.HTML_Item_ID_License_NewVerVersion, ludata.NewVersion);
            }
            else
            {
                htmledit.AddNodeAttributeValueById(Properties.Resources.HTML_Item_ID_License_NewVerContainer, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
                htmledit.AddNodeAttributeValueById(Properties.Resources.HTML_Item_ID_License_NewVerDownloadButton, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
            }
            return ludata;
        }
        //License_DateWarnImg DateImg EndDate_UpTo EndDate License_NewVer
        private static LicenseHtmlUpdaterData updateLicenseEndDate(HtmlEditor htmledit, LicenseHtmlUpdaterData ludata)
        {
            // Starts from a fixed state: warning image and extend container hidden, red class
            // removed from the date text, and the 'up to' label and normal date image shown. The
            // branches below change only what differs from this state.
            htmledit.AddNodeAttributeValueById(Properties.Resources.HTML_Item_ID_License_DateWarnImg, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
            htmledit.AddNodeAttributeValueById(Properties.Resources.HTML_Item_ID_License_ExtendContainer, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
            htmledit.RemoveNodeAttributeValueById(Properties.Resources.HTML_Item_ID_License_EndDate_DateText, "class", Properties.Resources.HTML_Item_Class_License_Attr_Red);
            htmledit.RemoveNodeAttributeValueById(Properties.Resources.HTML_Item_ID_License_EndDate_UpTo, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
            htmledit.RemoveNodeAttributeValueById(Properties.Resources.HTML_Item_ID_License_DateImg, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);

            // int.MinValue in Days marks a license with no end date. The date then reads as the
            // permanent text and the 'up to' label is hidden.
            if (ludata.Days == int.MinValue)
            {
                htmledit.SetNodeInnerTextById(Properties.Resources.HTML_Item_ID_License_EndDate, Properties.Resources.License_Date_Permanent); //Permanent
                htmledit.AddNodeAttributeValueById(Properties.Resources.HTML_Item_ID_License_EndDate_UpTo, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
            }
            else
            {
                htmledit.SetNodeInnerTextById(Properties.Resources.HTML_Item_ID_License_EndDate, ludata.EndDate != DateTime.MinValue ? ludata.EndDate.ToShortDateString() : "-");

                // Commercial licenses have two thresholds. At 60 days or fewer, the extend
                // button's link is set and its container is shown. At 30 or fewer, the date also
                // turns red and the warning image replaces the date image. With Days 45 only the
                // extend block appears; with Days 10 both changes apply.
                if (XmlParams.MainAppParams.License.IsComercial(ludata.TypeString, ludata.NFR == 1))
                {
                    if (ludata.Days <= 60)
                    {
                        string linkExtend = "/sn-" + ludata.SerialNum.ToLowerInvariant() + "/";
                        htmledit.ReplaceNodeEndOfAttributeValueById(Properties.Resources.HTML_Item_ID_License_ExtendButton, "href", "/sn-", linkExtend);
                        htmledit.RemoveNodeAttributeValueById(Properties.Resources.HTML_Item_ID_License_ExtendContainer, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
                        if (ludata.Days <= 30)
                        {
                            htmledit.AddNodeAttributeValueById(Properties.Resources.HTML_Item_ID_License_EndDate_DateText, "class", Properties.Resources.HTML_Item_Class_License_Attr_Red);
                            htmledit.AddNodeAttributeValueById(Properties.Resources.HTML_Item_ID_License_DateImg, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
                            htmledit.RemoveNodeAttributeValueById(Properties.Resources.HTML_Item_ID_License_DateWarnImg, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
                        }
                    }
                }
                else if (!XmlParams.MainAppParams.License.IsPermanent(ludata.TypeString, ludata.NFR == 1))
                {
                    // Other non-permanent licenses never show the extend block. They turn red with
                    // the warning image when 30 or fewer days remain, or always when they are
                    // trials.
                    if (ludata.Days <= 30 || XmlParams.MainAppParams.License.IsTrial(ludata.TypeString, ludata.NFR == 1))
                    {
                        htmledit.AddNodeAttributeValueById(Properties.Resources.HTML_Item_ID_License_EndDate_DateText, "class", Properties.Resources.HTML_Item_Class_License_Attr_Red);
                        htmledit.AddNodeAttributeValueById(Properties.Resources.HTML_Item_ID_License_DateImg, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
                        htmledit.RemoveNodeAttributeValueById(Properties.Resources.HTML_Item_ID_License_DateWarnImg, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
                    }
                }
            }
            return ludata;
        }

        /// <summary>
        /// Looks for the first module whose name contains name, ignoring case; for example,
        /// 'EarthWork' matches a module named 'earthwork_pro'. A match with Status 0 shows
        /// htmlIdIncluded, hides htmlIdMissing and reports MODULE_FLAG_MODULE. A match with any
        /// other Status does the reverse and reports MODULE_FLAG_NONE. With no match, both elements
        /// are hidden.
        /// </summary>
        private static void updateLicenseModule(HtmlEditor htmledit, LicenseHtmlUpdaterData ludata,
                                                      string name, string htmlIdIncluded, string htmlIdMissing, out uint flags)
        {
            // MODULE_FLAG_ALL is the default, and it is what an unmatched module reports.
            flags = (uint)MODULE_FLAGS.MODULE_FLAG_ALL;
            bool isExists = false;
            bool isMissing = false;
            // The loop stops at the first match, so when several modules contain the name, only
            // the first one's Status counts.
            foreach(AppModuleInfo item in ludata.Modules)
            {
                if (item.Name.ToLowerInvariant().Contains(name.ToLowerInvariant()))
                {
                    isExists = true;
                    isMissing = (item.Status == 0);
                    break;
                }
            }

            if (isExists)
            {
                if (isMissing)
                {
                    htmledit.AddNodeAttributeValueById(htmlIdMissing, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
                    htmledit.RemoveNodeAttributeValueById(htmlIdIncluded, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
                    flags = (uint)MODULE_FLAGS.MODULE_FLAG_MODULE;
                }
                else
                {
                    htmledit.AddNodeAttributeValueById(htmlIdIncluded, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
                    htmledit.RemoveNodeAttributeValueById(htmlIdMissing, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
                    flags = (uint)MODULE_FLAGS.MODULE_FLAG_NONE;
                }
            }
            else
            {
                htmledit.AddNodeAttributeValueById(htmlIdIncluded, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
                htmledit.AddNodeAttributeValueById(htmlIdMissing, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
            }
        }

        private static void updateLicenseModules(HtmlEditor htmledit, LicenseHtmlUpdaterData ludata)
        {
            // mf starts at MODULE_FLAG_ALL and is ANDed with the flag reported for each of the
            // five module names. Every call overwrites the starting value of f.
            int mf = (int)MODULE_FLAGS.MODULE_FLAG_ALL;
            uint f = (uint)MODULE_FLAGS.MODULE_FLAG_NONE;

            updateLicenseModule(htmledit, ludata, "MODELER3D", Properties.Resources.HTML_Item_ID_License_ModuleIncluded_3DSolidModeling, Properties.Resources.HTML_Item_ID_License_ModuleMissing_3DSolidModeling, out f);
            mf &= (int)f;
            updateLicenseModule(htmledit, ludata, "RasterTools", Properties.Resources.HTML_Item_ID_License_ModuleIncluded_Raster, Properties.Resources.HTML_Item_ID_License_ModuleMissing_Raster, out f);
            mf &= (int)f;
            updateLicenseModule(htmledit, ludata, "EarthWork", Properties.Resources.HTML_Item_ID_License_ModuleIncluded_Topoplan, Properties.Resources.HTML_Item_ID_License_ModuleMissing_Topoplan, out f);
            mf &= (int)f;
            updateLicenseModule(htmledit, ludata, "SPDSComp", Properties.Resources.HTML_Item_ID_License_ModuleIncluded_SPDS, Properties.Resources.HTML_Item_ID_License_ModuleMissing_SPDS, out f);
            mf &= (int)f;
            updateLicenseModule(htmledit, ludata, "MechComp", Properties.Resources.HTML_Item_ID_License_ModuleIncluded_Mechanica, Properties.Resources.HTML_Item_ID_License_ModuleMissing_Mechanica, out f);
            mf &= (int)f;

            // The buy button's link, its container and the missing-modules block are shown only
            // when the combined flags equal MODULE_FLAG_NONE. Otherwise the buy container and the
            // missing block are hidden, which overrides the unhide done earlier in
            // updateLicenseData.
            if (mf == (int)MODULE_FLAGS.MODULE_FLAG_NONE)
            {
                string linkBuy = "/sn-" + ludata.SerialNum.ToLowerInvariant() + "/";
                htmledit.ReplaceNodeEndOfAttributeValueById(Properties.Resources.HTML_Item_ID_License_ModulesBuyButton, "href", "/sn-", linkBuy);
                htmledit.RemoveNodeAttributeValueById(Properties.Resources.HTML_Item_ID_License_ModulesBuyContainer, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
                htmledit.RemoveNodeAttributeValueById(Properties.Resources.HTML_Item_ID_License_ModulesMissingBlock, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
            }
            else
            {
                htmledit.AddNodeAttributeValueById(Properties.Resources.HTML_Item_ID_License_ModulesBuyContainer, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
                htmledit.AddNodeAttributeValueById(Properties.Resources.HTML_Item_ID_License_ModulesMissingBlock, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
            }
        }

        /// <summary>
        /// Script counterpart of updateLicenseData, with the same loading switch and order of
        /// steps. The sub-steps return script text instead of data.
        /// </summary>
        private static string getScriptToUpdateLicenseData(LicenseHtmlUpdaterData udata, out LicenseHtmlUpdaterData newudata)
        {
            newudata = udata;
            string js = "";
            if (XmlParams.MainAppParams.License.IsLoadingData(udata.TypeString))
            {
                js = js + JSGenerator.AddHtmlElementAttributeById(Properties.Resources.HTML_Item_ID_License_NameBlock, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
                js = js + JSGenerator.AddHtmlElementAttributeById(Properties.Resources.HTML_Item_ID_License_DurationBlock, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
                js = js + JSGenerator.AddHtmlElementAttributeById(Properties.Resources.HTML_Item_ID_License_ModulesIncludedBlock, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
                js = js + JSGenerator.AddHtmlElementAttributeById(Properties.Resources.HTML_Item_ID_License_ModulesMissingBlock, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
                js = js + JSGenerator.RemoveHtmlElementAttributeById(Properties.Resources.HTML_Item_ID_License_LoadingBlock, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
            }
            else
            {
                js = js + JSGenerator.AddHtmlElementAttributeById(Properties.Resources.HTML_Item_ID_License_LoadingBlock, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
                js = js + JSGenerator.RemoveHtmlElementAttributeById(Properties.Resources.HTML_Item_ID_License_NameBlock, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
                js = js + JSGenerator.RemoveHtmlElementAttributeById(Properties.Resources.HTML_Item_ID_License_DurationBlock, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
                js = js + JSGenerator.RemoveHtmlElementAttributeById(Properties.Resources.HTML_Item_ID_License_ModulesIncludedBlock, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
                js = js + JSGenerator.RemoveHtmlElementAttributeById(Properties.Resources.HTML_Item_ID_License_ModulesMissingBlock, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);

                js = js + JSGenerator.SetHtmlElementInnerTextById(Properties.Resources.HTML_Item_ID_License_AppName_Text, udata.AppName);

                js = js + getScriptToUpdateLicenseTrialStatus(udata);
                js = js + getScriptToUpdateLicenseNewVirsion(udata);
                js = js + getScriptToUpdateLicenseEndDate(udata);
                js = js + getScriptToUpdateLicenseModules(udata);
            }
            return js;
        }

        /// <summary>
        /// Script version of the trial-status rule. The container and the buy button are switched
        /// together.
        /// </summary>
        private static string getScriptToUpdateLicenseTrialStatus(LicenseHtmlUpdaterData ludata)
        {
            string js = "";
            if (XmlParams.MainAppParams.License.IsTrial(ludata.TypeString, ludata.NFR == 1))
            {
                js = js + JSGenerator.RemoveHtmlElementAttributeById(Properties.Resources.HTML_Item_ID_License_TrialContainer, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
                js = js + JSGenerator.RemoveHtmlElementAttributeById(Properties.Resources.HTML_Item_ID_License_BuyLicenseButton, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
            }
            else
            {
                js = js + JSGenerator.AddHtmlElementAttributeById(Properties.Resources.HTML_Item_ID_License_TrialContainer, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
                js = js + JSGenerator.AddHtmlElementAttributeById(Properties.Resources.HTML_Item_ID_License_BuyLicenseButton, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
            }
            return js;
        }

        /// <summary>
        /// Script version of the new-version rule, including the download link built from the
        /// serial.
        /// </summary>
        private static string getScriptToUpdateLicenseNewVirsion(LicenseHtmlUpdaterData ludata)
        {
            string js = "";
            if (!XmlParams.MainAppParams.License.IsTrial(ludata.TypeString, ludata.NFR == 1) && !string.IsNullOrEmpty(ludata.NewVersion))
            {
                js = js + JSGenerator.RemoveHtmlElementAttributeById(Properties.Resources.HTML_Item_ID_License_NewVerContainer, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
                js = js + JSGenerator.RemoveHtmlElementAttributeById(Properties.Resources.HTML_Item_ID_License_NewVerDownloadButton, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);

                string linkDownload = "/sn-" + ludata.SerialNum.ToLowerInvariant() + "/";
                js = js + JSGenerator.ReplaceHtmlElementEndOfAttributeById(Properties.Resources.HTML_Item_ID_License_NewVerDownloadButton, "href", "/sn-", linkDownload);
                js = js + JSGenerator.SetHtmlElementInnerTextById(Properties.Resources.HTML_Item_ID_License_NewVerVersion, ludata.NewVersion);
            }
            else
            {
                js = js + JSGenerator.AddHtmlElementAttributeById(Properties.Resources.HTML_Item_ID_License_NewVerContainer, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
                js = js + JSGenerator.AddHtmlElementAttributeById(Properties.Resources.HTML_Item_ID_License_NewVerDownloadButton, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
            }
            return js;
        }

        /// <summary>
        /// Script version of updateLicenseEndDate. It emits the same reset statements first and
        /// then the same 60-day and 30-day branches.
        /// </summary>
        private static string getScriptToUpdateLicenseEndDate(LicenseHtmlUpdaterData ludata)
        {
            string js = "";
            js = js + JSGenerator.AddHtmlElementAttributeById(Properties.Resources.HTML_Item_ID_License_DateWarnImg, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
            js = js + JSGenerator.AddHtmlElementAttributeById(Properties.Resources.HTML_Item_ID_License_ExtendContainer, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
            js = js + JSGenerator.RemoveHtmlElementAttributeById(Properties.Resources.HTML_Item_ID_License_EndDate_DateText, "class", Properties.Resources.HTML_Item_Class_License_Attr_Red);
            js = js + JSGenerator.RemoveHtmlElementAttributeById(Properties.Resources.HTML_Item_ID_License_EndDate_UpTo, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
            js = js + JSGenerator.RemoveHtmlElementAttributeById(Properties.Resources.HTML_Item_ID_License_DateImg, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);

            if (ludata.Days == int.MinValue)
            {
                js = js + JSGenerator.SetHtmlElementInnerTextById(Properties.Resources.HTML_Item_ID_License_EndDate, Properties.Resources.License_Date_Permanent); //Permanent
                js = js + JSGenerator.AddHtmlElementAttributeById(Properties.Resources.HTML_Item_ID_License_EndDate_UpTo, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
            }
            else
            {
                js = js + JSGenerator.SetHtmlElementInnerTextById(Properties.Resources.HTML_Item_ID_License_EndDate, ludata.EndDate != DateTime.MinValue ? ludata.EndDate.ToShortDateString() : "-");

                if (XmlParams.MainAppParams.License.IsComercial(ludata.TypeString, ludata.NFR == 1))
                {
                    if (ludata.Days <= 60)
                    {
                        string linkExtend = "/sn-" + ludata.SerialNum.ToLowerInvariant() + "/";
                        js = js + JSGenerator.ReplaceHtmlElementEndOfAttributeById(Properties.Resources.HTML_Item_ID_License_ExtendButton, "href", "/sn-", linkExtend);
                        js = js + JSGenerator.RemoveHtmlElementAttributeById(Properties.Resources.HTML_Item_ID_License_ExtendContainer, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
                        if (ludata.Days <= 30)
                        {
                            js = js + JSGenerator.AddHtmlElementAttributeById(Properties.Resources.HTML_Item_ID_License_EndDate_DateText, "class", Properties.Resources.HTML_Item_Class_License_Attr_Red);
                            js = js + JSGenerator.AddHtmlElementAttributeById(Properties.Resources.HTML_Item_ID_License_DateImg, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
                            js = js + JSGenerator.RemoveHtmlElementAttributeById(Properties.Resources.HTML_Item_ID_License_DateWarnImg, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
                        }
                    }
                }
                else if (!XmlParams.MainAppParams.License.IsPermanent(ludata.TypeString, ludata.NFR == 1))
                {
                    if (ludata.Days <= 30 || XmlParams.MainAppParams.License.IsTrial(ludata.TypeString, ludata.NFR == 1))
                    {
                        js = js + JSGenerator.AddHtmlElementAttributeById(Properties.Resources.HTML_Item_ID_License_EndDate_DateText, "class", Properties.Resources.HTML_Item_Class_License_Attr_Red);
                        js = js + JSGenerator.AddHtmlElementAttributeById(Properties.Resources.HTML_Item_ID_License_DateImg, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
                        js = js + JSGenerator.RemoveHtmlElementAttributeById(Properties.Resources.HTML_Item_ID_License_DateWarnImg, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
                    }
                }
            }
            return js;
        }

        /// <summary>
        /// Script version of updateLicenseModule, with the same first-match search, the same
        /// visibility statements and the same flag results.
        /// </summary>
        private static string getScriptToUpdateLicenseModule(LicenseHtmlUpdaterData ludata,
                                                              string name, string htmlIdIncluded, string htmlIdMissing, out uint flags)
        {
            string js = "";
            bool isExists = false;
            bool isMissing = false;
            flags = (uint)MODULE_FLAGS.MODULE_FLAG_ALL;
            foreach (AppModuleInfo item in ludata.Modules)
            {
                if (item.Name.ToLowerInvariant().Contains(name.ToLowerInvariant()))
                {
                    isExists = true;
                    isMissing = (item.Status == 0);
                    break;
                }
            }

            if (isExists)
            {
                if (isMissing)
                {
                    js = js + JSGenerator.AddHtmlElementAttributeById(htmlIdMissing, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
                    js = js + JSGenerator.RemoveHtmlElementAttributeById(htmlIdIncluded, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
                    flags = (uint)MODULE_FLAGS.MODULE_FLAG_MODULE;
                }
                else
                {
                    js = js + JSGenerator.AddHtmlElementAttributeById(htmlIdIncluded, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
                    js = js + JSGenerator.RemoveHtmlElementAttributeById(htmlIdMissing, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
                    flags = (uint)MODULE_FLAGS.MODULE_FLAG_NONE;
                }
            }
            else
            {
                js = js + JSGenerator.AddHtmlElementAttributeById(htmlIdIncluded, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
                js = js + JSGenerator.AddHtmlElementAttributeById(htmlIdMissing, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
            }

            return js;
        }

        /// <summary>
        /// Combines the five module flags the same way as updateLicenseModules before deciding
        /// whether to show the buy block.
        /// </summary>
        private static string getScriptToUpdateLicenseModules(LicenseHtmlUpdaterData ludata)
        {
            string js = "";
            int mf = (int)MODULE_FLAGS.MODULE_FLAG_ALL;
            uint f = (uint)MODULE_FLAGS.MODULE_FLAG_NONE;

            js = js + getScriptToUpdateLicenseModule(ludata, "MODELER3D", Properties.Resources.HTML_Item_ID_License_ModuleIncluded_3DSolidModeling, Properties.Resources.HTML_Item_ID_License_ModuleMissing_3DSolidModeling, out f);
            mf &= (int)f;
            js = js + getScriptToUpdateLicenseModule(ludata, "RasterTools", Properties.Resources.HTML_Item_ID_License_ModuleIncluded_Raster, Properties.Resources.HTML_Item_ID_License_ModuleMissing_Raster, out f);
            mf &= (int)f;
            js = js + getScriptToUpdateLicenseModule(ludata, "EarthWork", Properties.Resources.HTML_Item_ID_License_ModuleIncluded_Topoplan, Properties.Resources.HTML_Item_ID_License_ModuleMissing_Topoplan, out f);
            mf &= (int)f;
            js = js + getScriptToUpdateLicenseModule(ludata, "SPDSComp", Properties.Resources.HTML_Item_ID_License_ModuleIncluded_SPDS, Properties.Resources.HTML_Item_ID_License_ModuleMissing_SPDS, out f);
            mf &= (int)f;
            js = js + getScriptToUpdateLicenseModule(ludata, "MechComp", Properties.Resources.HTML_Item_ID_License_ModuleIncluded_Mechanica, Properties.Resources.HTML_Item_ID_License_ModuleMissing_Mechanica, out f);
            mf &= (int)f;

            if (mf == (int)MODULE_FLAGS.MODULE_FLAG_NONE)
            {
                string linkBuy = "/sn-" + ludata.SerialNum.ToLowerInvariant() + "/";
                js = js + JSGenerator.ReplaceHtmlElementEndOfAttributeById(Properties.Resources.HTML_Item_ID_License_ModulesBuyButton, "href", "/sn-", linkBuy);
                js = js + JSGenerator.RemoveHtmlElementAttributeById(Properties.Resources.HTML_Item_ID_License_ModulesBuyContainer, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
                js = js + JSGenerator.RemoveHtmlElementAttributeById(Properties.Resources.HTML_Item_ID_License_ModulesMissingBlock, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
            }
            else
            {
                js = js + JSGenerator.AddHtmlElementAttributeById(Properties.Resources.HTML_Item_ID_License_ModulesBuyContainer, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
                js = js + JSGenerator.AddHtmlElementAttributeById(Properties.Resources.HTML_Item_ID_License_ModulesMissingBlock, "class", Properties.Resources.HTML_Item_Class_License_Attr_Invisible);
            }

            return js;
        }

        private static BrowserHtmlUpdaterData updateBrowserSource(HtmlEditor htmledit, BrowserHtmlUpdaterData udata)
        {
            // Sets the browser frame's src to SourceAddress exactly as given.
            htmledit.SetNodeAttributeById(Properties.Resources.HTML_Item_ID_Browser_Frame, "src", udata.SourceAddress);
            return udata;
        }

        private static string getScriptToUpdateBrowserSource(BrowserHtmlUpdaterData udata, out BrowserHtmlUpdaterData newudata)
        {
            newudata = udata;
            string js = "";
            // The comparison is exact and case-sensitive, and the address is emitted unchanged,
            // unlike the sub-frame script, which ignores case and converts backslashes.
            if (udata.SourceAddress != udata.SourceAddressPrev)
            {
                js = js + JSGenerator.SetHtmlElementAttributeById(Properties.Resources.HTML_Item_ID_Browser_Frame, "src", udata.SourceAddress);
            }

            return js;
        }

        // Updates Trailed Logs-Section
        private static string getTrailerLogsFileListHtmlCode(TrailerLogsHtmlUpdaterData udata)
        {
            // Builds one list entry per System.IO.FileInfo from the item template, in list order.
            // The file name is used in three ids; for example, 'app.log' gives 'file-app.log',
            // 'file-text-app.log' and 'file-details-app.log'. The tab index counts up from 0.
            string htmlText = "";
            int itemsCount = 0;
            foreach (System.IO.FileInfo fi in udata.fileInfoList)
            {
                string itemName = fi.Name;
                string itemFileId = "file-" + itemName;
                string itemTextId = "file-text-" + itemName;
                string itemDetailsId = "file-details-" + itemName;

                // Each entry starts on a new line in the generated markup.
                string currentFileHtmlText = "\n" + Resources.HTML_Tmplt_LogsFileListItem;
                currentFileHtmlText = currentFileHtmlText.Replace(Resources.HTML_ForReplace_FileName, itemName);
                currentFileHtmlText = currentFileHtmlText.Replace(Resources.HTML_ForReplace_FileLinkId, itemFileId);
                currentFileHtmlText = currentFileHtmlText.Replace(Resources.HTML_ForReplace_FileTextID, itemTextId);
                currentFileHtmlText = currentFileHtmlText.Replace(Resources.HTML_ForReplace_FileTabIndex, itemsCount.ToString());
                currentFileHtmlText = currentFileHtmlText.Replace(Resources.HTML_ForReplace_FileDetailsId, itemDetailsId.ToString());

                string itemText = "";
                // A file that no longer exists gives empty text, so its entry still appears, with
                // no content. Existing files are read with the system default encoding.
                if (File.Exists(fi.FullName))
                {
                    itemText = File.ReadAllText(fi.FullName, System.Text.Encoding.Default);

                    // The ampersand is replaced first, because doing it after the angle brackets
                    // would also rewrite the ampersands those replacements add.
                    itemText = itemText.Replace("&", "&amp");
                    itemText = itemText.Replace("<", "&lt");
                    itemText = itemText.Replace(">", "&gt");
                }
                // The file text is inserted last, after the ids and index are filled in, so
                // marker-like text inside a log is not touched by the earlier replacements.
                currentFileHtmlText = currentFileHtmlText.Replace(Resources.HTML_ForReplace_FileText, itemText);
                htmlText = htmlText + currentFileHtmlText;

                itemsCount = itemsCount + 1;
            }

            return htmlText;
        }

        private static TrailerLogsHtmlUpdaterData updateTrailerLogsFileList(HtmlEditor htmledit, TrailerLogsHtmlUpdaterData udata)
        {
            // The generated list replaces the inner text of the element with id 'file-list'. This
            // id is a literal here rather than a resource.
            htmledit.SetNodeInnerTextById("file-list", getTrailerLogsFileListHtmlCode(udata));

            return udata;
        }

        private static string getScriptToUpdateTrailerLogsFileList(TrailerLogsHtmlUpdaterData udata, out TrailerLogsHtmlUpdaterData newudata)
        {
            newudata = udata;
            string js = "";

            // The same markup builder feeds the script generator, so both paths read every log
            // file again each time they run.
            js = js + JSGenerator.SetHtmlElementInnerTextById("file-list", getTrailerLogsFileListHtmlCode(udata));

            return js;
        }
    }
}

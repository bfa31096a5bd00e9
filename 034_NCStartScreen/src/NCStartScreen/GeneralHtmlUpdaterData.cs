/*
 * A plain, mutable container of public fields grouped by navigation, popup, license, app, browser
 * and update. It has no methods, so keeping the flags consistent is up to whoever sets them.
 */
namespace NCStartScreen
{
    public class GeneralHtmlUpdaterData
    {
        //Navigation
        public int ActiveTab;
        public bool IsBrowserTabVisible;
        public bool IsNaviButtonHomeVisible;
        public bool IsNaviButtonHome;
        public bool IsNaviButtonVisible;
        public bool IsNaviButtonBack;
        public bool IsNaviButtonForward;

        //Popup
        public bool ShowPopup;
        public bool ShowPopupDetailed;

        //License Info
        public int NFR;
        public int Days;

        //App Info
        public string AppPlatform = "";
        public string AppName = "";
        public string AppVersion = "";
        /// <summary>
        /// Unlike the other flags, these two start true, so a fresh instance reads as loaded with
        /// auto-hide on.
        /// </summary>
        public bool IsMainAppLoaded = true;
        public bool AutoHide = true;
        public string MainAppLoadingString = "";

        //Browser
        public string SubFrameSourceAddress = "";
        public string SubFrameSourceAddressPrev = "";

        //Update
        public string TypeString = "9";
        public string NewVersion = "";
    }
}

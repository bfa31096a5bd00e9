/*
 * Holds the application, user, licence, serial number and module values for updating the splash
 * screen HTML.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Security.Cryptography;

namespace NCStartScreen
{
    public class SplashHtmlUpdaterData
    {
        public string AppPlatform = "";
        public string AppName = "";
        public string AppVersion = "";
        public string Copyrights = "";
        public string UserName = "";
        public string UserCompany = "";
        public string NFRText = "";
        public int NFR;
        /// <summary>
        /// DateTime.Now.Date drops the time of day, so the default is midnight of the day the
        /// object is created.
        /// </summary>
        public DateTime EndDate = DateTime.Now.Date;
        public int Days;
        public string TypeString = "9";
        public string SerialNum = "";
        public System.Collections.Generic.List<AppModuleInfo> AppModuleInfoList;
    }
}

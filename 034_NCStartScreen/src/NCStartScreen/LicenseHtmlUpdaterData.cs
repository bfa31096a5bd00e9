/*
 * Holds license details, a module list and an update version as public fields. Its strings start
 * empty, and EndDate starts at the date of construction.
 */
using CefSharp;
using System;
using System.Collections.Generic;

namespace NCStartScreen
{
    public class LicenseHtmlUpdaterData
    {        
        //License Info
        public int NFR;
        public int Days;
        public string AppName = "";
        public string NFRText = "";
        public DateTime EndDate = DateTime.Now.Date;
        public string TypeString = "9";
        public string TermString = "";
        public string EndDateString = "";
        /// <summary>
        /// Each instance gets its own list, so Modules is never null unless it is reassigned.
        /// </summary>
        public List<AppModuleInfo> Modules = new List<AppModuleInfo>();
        public string UserID = "";
        public string SerialNum = "";

        //Update
        public string NewVersion = "";
    }

    
}

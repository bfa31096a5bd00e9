/*
 * Looks up text for a named system variable in the assembly's resources. Each key is built from
 * the prefix "SysVar_", the variable name and a suffix. The description and note getters turn a
 * null or empty result into an empty string. The list getters probe numbered keys from 0 upward
 * and stop at the first null or empty result. The single-index getters return null for such a
 * result. Every lookup goes through the static resource manager made by the static constructor,
 * using the culture held in CultureInfo.
 */
using System;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Globalization;
using HostMgd.Native;
using HostMgd.ApplicationServices;
using HostMgd.EditorInput;

namespace SystemVariable {
    public class SysVarDataDescr {

        /// <summary>
        /// Upper bounds on how many numbered keys the list getters probe, so entries past index 127
        /// are never read.
        /// </summary>
        private const int MAX_DESCRIPTIONS=128;
        private const int MAX_ALT_DESCRIPTIONS=128;

        private static System.Resources.ResourceManager resourceManager;
        private static System.Globalization.CultureInfo resourceCulture;

        /// <summary>
        /// Runs once before any static member is used. The throwaway instance only supplies the
        /// type whose assembly holds the resources named "SystemVariable.SysVarDataDescr".
        /// </summary>
        static SysVarDataDescr() {
            if((resourceManager == null)) {
                SysVarDataDescr _resMgr=new SysVarDataDescr();
                resourceManager=new HostMgd.Native.WldResourceManager("SystemVariable.SysVarDataDescr", _resMgr.GetType().Assembly);
            }
        }

        public SysVarDataDescr() {
        }

        /// <summary>
        /// Culture passed to every GetString call below; it stays null until a caller assigns it.
        /// </summary>
        public static System.Globalization.CultureInfo CultureInfo {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture=value;
            }
        }

        /// <summary>
        /// For name "X" this reads key "SysVar_X_Desc", and a null or empty result becomes "", so
        /// callers never get null.
        /// </summary>
        public static string GetVariableDescription(string name) {
            string descrKey="SysVar_" + name + "_Desc"; ;
            string valueDescription=SysVarDataDescr.resourceManager.GetString(descrKey, resourceCulture);
            if(string.IsNullOrEmpty(valueDescription)) {
                valueDescription="";
            }
            return valueDescription;
        }
        public static string GetVariableDescriptionNote(string name) {
            string descrKey="SysVar_" + name + "_DescNote"; ;
            string valueDescriptionNote=SysVarDataDescr.resourceManager.GetString(descrKey, resourceCulture);
            if(string.IsNullOrEmpty(valueDescriptionNote)) {
                valueDescriptionNote="";
            }
            return valueDescriptionNote;
        }

        /// <summary>
        /// Collects "SysVar_&lt;name&gt;_Val_Alt_Desc_0", "_1" and so on. A gap ends the scan, so
        /// if index 0 is absent the result is null even when index 1 exists.
        /// </summary>
        public static string[][] GetVariableAlternativeAvailableValuesDescr(string name) {
            List<string[]> list=new List<string[]>();
            string descrKey="SysVar_" + name + "_Val_Alt_Desc_";
            string valueDescriptionAlt;
            string[] valueDescr;
            for(int i=0;i<MAX_ALT_DESCRIPTIONS;++i) {
                valueDescriptionAlt=SysVarDataDescr.resourceManager.GetString(descrKey + i.ToString(), resourceCulture);
                if(string.IsNullOrEmpty(valueDescriptionAlt)) {
                    break;
                }
                // Splits at a semicolon with or without a following space. Because "; " is listed
                // first it wins at the same position, so "0; Off" gives ["0", "Off"]. "0;;Off"
                // also gives two fields, since empty pieces are dropped.
                valueDescr=valueDescriptionAlt.Split(new string[] { "; ", ";" }, StringSplitOptions.RemoveEmptyEntries);
                list.Add(valueDescr);
            }
            string[][] arrDescrAlt=list.ToArray();
            // No entries yields null rather than an empty array, so callers must test for null.
            if(arrDescrAlt.Length==0) arrDescrAlt=null;
            return arrDescrAlt;
        }
        /// <summary>
        /// Reads one alternative entry by index and splits it like the list version; a null or
        /// empty lookup gives null.
        /// </summary>
        public static string[] GetVariableAlternativeAvailableValueDescr(string name,int index) {
            string descrKey="SysVar_"+name+"_Val_Alt_Desc_";
            string valueDescriptionAlt=SysVarDataDescr.resourceManager.GetString(descrKey+index.ToString(),resourceCulture);
            if(!string.IsNullOrEmpty(valueDescriptionAlt)) {
                return valueDescriptionAlt.Split(new string[] {"; ", ";" }, StringSplitOptions.RemoveEmptyEntries);
            }
            return null;
        }

        /// <summary>
        /// Same numbered scan under "_Val_Desc_", but each entry is kept whole rather than split.
        /// </summary>
        public static string[] GetVariableAvailableValuesDescr(string name) {
            List<string> list=new List<string>();
            string descrKey="SysVar_" + name + "_Val_Desc_";
            string valueDescription;
            for(int i=0;i<MAX_DESCRIPTIONS;++i) {
                valueDescription=SysVarDataDescr.resourceManager.GetString(descrKey + i.ToString(), resourceCulture);
                if(string.IsNullOrEmpty(valueDescription)) {
                    break;
                }
                list.Add(valueDescription);
            }
            string[] arrDescr=list.ToArray();
            if(arrDescr.Length==0) arrDescr=null;
            return arrDescr;
        }
        public static string GetVariableAvailableValueDescr(string name, int index) {
            string descrKey="SysVar_" + name + "_Val_Desc_";
            string valueDescriptionAlt=SysVarDataDescr.resourceManager.GetString(descrKey+index.ToString(), resourceCulture);
            if(!string.IsNullOrEmpty(valueDescriptionAlt)) {
                return valueDescriptionAlt;
            }
            return null;
        }

        /// <summary>
        /// Short forms under "_Val_DescShort_", scanned the same way; the index getter below
        /// returns null for a missing key.
        /// </summary>
        public static string[] GetVariableAvailableValuesDescrShort(string name) {
            List<string> list=new List<string>();
            string descrKey="SysVar_" + name + "_Val_DescShort_";
            string valueDescription;
            for(int i=0;i<MAX_DESCRIPTIONS;++i) {
                valueDescription=SysVarDataDescr.resourceManager.GetString(descrKey + i.ToString(), resourceCulture);
                if(string.IsNullOrEmpty(valueDescription)) {
                    break;
                }
                list.Add(valueDescription);
            }
            string[] arrDescr=list.ToArray();
            if(arrDescr.Length==0) arrDescr=null;
            return arrDescr;
        }
        public static string GetVariableAvailableValueDescrShort(string name, int index) {
            string descrKey="SysVar_" + name + "_Val_DescShort_";
            string valueDescriptionAlt=SysVarDataDescr.resourceManager.GetString(descrKey + index.ToString(), resourceCulture);
            if(!string.IsNullOrEmpty(valueDescriptionAlt)) {
                return valueDescriptionAlt;
            }
            return null;
        }
    }
}

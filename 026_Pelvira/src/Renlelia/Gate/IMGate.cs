/*
 * Defines the application's gateway to its host with do-nothing defaults. The static Gate instance
 * answers every call, and a host swaps in a subclass that overrides the virtual members. Until
 * then the platform id is -1, the culture is invariant, the lists are empty, dialogs and services
 * do nothing, and images and icons are null.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Brilelio.Properties;


namespace Renlelia.Gate
{
    public class IMGate
    {

        /// <summary>
        /// Options, mcserv_Option and GcContextOptions share one value, so comparisons and switch
        /// cases cannot tell them apart.
        /// </summary>
        public enum ContextServiceType
        {
            Help,
            Options,
            mcserv_Option = Options
            , GcContextOptions = Options // names 044 and 012 use for the options service
        }

        private static IMGate g_gate = new IMGate();
        public static IMGate Gate
        {
            get
            {
                return g_gate;
            }
            // Resources.Culture is taken from the newly set gate only when no culture has been
            // assigned yet, so a later gate does not change it.
            set
            {
                g_gate = value;
                if (Resources.Culture == null)
                    Resources.Culture = Gate.GetCulture();
            }
        }

        public virtual int GetPlatformId()
        {
            return -1;
        }

        public virtual bool IsFieldsEnabled()
        {
            return false;
        }

        /// <summary>
        /// All three out values are empty strings, and false means no data was taken.
        /// </summary>
        public virtual bool GetDataFromMeasureDialog(out string objID, out string propertyName, out string objValue)
        {
            objID = "";
            propertyName = "";
            objValue = "";

            return false;
        }

        public virtual CultureInfo GetCulture()
        {
            return CultureInfo.InvariantCulture;
        }

        public virtual ICollection<string> GetLayers()
        {
            return new string[] {};
        }

        public virtual ICollection<string> GetLinetypes()
        {
            return new string[] {};
        }

        public virtual Color ShowNativeColorDialog(Color currentColor, IWin32Window ParentHandle)
        {
            return Color.Empty;
        }

        public virtual System.Windows.Media.Color ShowNativeColorDialog(System.Windows.Media.Color currentColor, IntPtr hWndOwner)
        {
            // All four channels are zero, which is fully transparent black, whereas the WinForms
            // overload returns Color.Empty.
            return System.Windows.Media.Color.FromArgb(0, 0, 0, 0);
        }

        public virtual String FormatColorValue(Color color)
        {
            return String.Empty;
        }

        /// <summary>
        /// Возвращает одну из стандартных иконок IMapi (толщина линии, цвет линии, шрифт и т.п.)
        /// </summary>
        /// <param name="image">Номер иконки</param>
        public virtual System.Drawing.Image GetCommonImage(int image)
        {
            return null;
        }

        /// <summary>
        /// Возвращает одну из стандартных недоступных иконок IMapi (толщина линии, цвет линии, шрифт и т.п.)
        /// </summary>
        /// <param name="image">Номер иконки</param>
        public virtual System.Drawing.Image GetCommonDisabledImage(int image)
        {
            return null;
        }

        public virtual void CallService(ContextServiceType service, string id, IntPtr parent)
        {}

        public virtual string GetDataPath(int index)
        {
            return String.Empty;
        }

        public virtual System.Drawing.Icon GetAppIcon()
        {
            return null;
        }
    }
}

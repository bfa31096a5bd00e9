/*
 * Attribute whose constructor takes a dispatch id plus program id, icon and bitmap resources and
 * types, text colour, full view, integral height and weight for a property entry. None of the ten
 * constructor arguments is stored, and every getter logs an error entry under its get_ accessor
 * name and returns null, 0 or false. Reading the attribute back through reflection therefore
 * yields only these defaults.
 */
using System;
using System.Reflection;

namespace HostMgd.Windows.ToolPalette
{
    using API = HostMgd.Internal.API;

	public sealed class PerPropertyBrowsingEntryAttribute : Attribute 
	{
        /// <summary>
        /// The arguments are discarded, so this constructor and the parameterless one below give
        /// the same defaults.
        /// </summary>
        public PerPropertyBrowsingEntryAttribute(int dispatchId, String programId, String leftIconResource,
            int leftIconType, String ellipsisBmpResource, int ellipsisBmpType, int textColor, bool fullView, int integralHeight, int weight)
        {         
        }

		public PerPropertyBrowsingEntryAttribute()
        {            
        }

		public int DispId
		{
			get 
			{
                API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
                return 0;
			}
		}

		public String EllipsisBmpResource
		{
			get 
			{
                API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
                return null;
			}
		}

		public int EllipsisBmpType
		{
			get 
			{
                API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
                return 0;
            }
		}

		public int IntegralHeight
		{
			get 
			{
                API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
                return 0;
			}
		}

		public bool IsFullView
		{
            // U1 makes the bool marshal as one byte across an unmanaged boundary; the getter still
            // returns false.
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			get 
			{
                API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
                return false;
			}
		}

		/// <summary>
		/// LefIconResource pairs with the leftIconResource argument and yields null.
		/// </summary>
		public String LefIconResource
		{
			get 
			{
                API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
                return null;
			}
		}

		public int LeftIconType
		{
			get 
			{
                API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
                return 0;
			}
		}

		public String ProgId
		{
			get 
			{
                API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
                return null;
            }
		}

		public int TextColor
		{
			get 
			{
                API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
                return 0;
            }
		}

		public int Weight
		{
			get 
			{
                API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
                return 0;
            }
		}
	}
}

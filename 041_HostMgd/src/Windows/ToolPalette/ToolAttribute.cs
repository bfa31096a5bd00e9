/*
 * Attribute naming a tool and its image; both constructor arguments are discarded.
 */
using System;
using System.Reflection;

namespace HostMgd.Windows.ToolPalette
{
    using API = HostMgd.Internal.API;

	public sealed class ToolAttribute : Attribute
	{
        /// <summary>
        /// Tool constructor.
        /// </summary>
		public ToolAttribute(string toolName, string toolImage)
        {            
        }

		public ToolAttribute()
        { 
        }
        
		public string ToolImage
		{
			get 
			{
                // Both getters log an error under get_ToolImage or get_ToolName and return null,
                // so reflection reads no name back.
                API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
                return null;
			}
		}

		public string ToolName
		{
			get 
			{
                API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
                return null;
			}
		}
	}
}

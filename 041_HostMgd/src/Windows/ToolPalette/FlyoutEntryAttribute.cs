/*
 * Attribute for a flyout entry; the dispatch id passed to its constructor is discarded.
 */
using System;
using System.Reflection;

namespace HostMgd.Windows.ToolPalette
{
    using API = HostMgd.Internal.API;

	public sealed class FlyoutEntryAttribute : Attribute
	{
        public FlyoutEntryAttribute(int dispatchId)
        {            
        }

		public FlyoutEntryAttribute()
        {            
        }

		public int DispId
		{
			get 
			{
                // Logs an error under get_DispId and yields 0 for every instance.
                API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
                return 0;
			}
		}
	}
}

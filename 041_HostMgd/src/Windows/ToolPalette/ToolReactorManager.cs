/*
 * Entry point for tool pick, drag and context-menu notifications keyed by item Guid; each member
 * logs an error entry naming itself and keeps no state.
 */
using System;
using System.Reflection;

namespace HostMgd.Windows.ToolPalette
{
    using API = HostMgd.Internal.API;

    using Teigha.Geometry;

    public class ToolReactorManager
    {
        public static ToolReactorManager Instance()
        {
            // Returns null, so a call chained directly onto Instance() throws
            // NullReferenceException; the invoke methods run only on an instance made with the
            // implicit public constructor.
            API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
            return null;        
        }

        public void invokeToolContextMenu(Guid itemId, int nIndex)
        {
            API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
        }

        public void invokeToolDrag(Guid itemId, uint dwKeyState, Point3d point)
        {
            API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);    
        }

        public void invokeToolPick(Guid itemId, uint dwKeyState)
        {
            API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);        
        }
    }
}

using System;
using System.Collections.Generic;

// Classes and enums that the files of 032 name and that no file defines: declared in the
// namespaces the callers name, with the members they use.

namespace Pelvira
{
    /// <summary>Drawing standards; Module1.ToStandarts casts the native MCS_STANDARD to it.</summary>
    public enum Standarts
    {
        CUSTOM = 0,
    }
}

namespace Pelvira.AplicationServices
{
    /// <summary>Receiver of the notifications of a message shown by McNotificator.</summary>
    public class McNotifyReactor
    {
    }
}

namespace Pelvira.Constants.ObjectOverlays
{
    /// <summary>How an overlapping object is drawn over the objects under it.</summary>
    public enum OverlayOptionsEnum
    {
        ODT_GEOMETRY = 0,
        TracingLine = 1,
    }
}

namespace Pelvira.DatabaseServices
{
    /// <summary>Contours of one kind of an overlapping object (outer, own, own outside).</summary>
    public class OverlayContoursList : List<Pelvira.Geometry.Polyline3d>
    {
        public OverlayContoursList(IMcOverlay owner, int kind)
        {
            Owner = owner;
            Kind = kind;
        }

        public IMcOverlay Owner { get; }
        public int Kind { get; }
    }

    /// <summary>Reactions of the editor to created objects (imported with using static).</summary>
    public static class McEditorReactor
    {
    }
}

namespace Pelvira.NativeLineTypes
{
    /// <summary>A jig of a custom entity, kept by the native engine through a GC handle.</summary>
    public partial class CustomJig
    {
    }
}

namespace Pelvira.ReinforcementsObsolete
{
    /// <summary>Obsolete reinforcement objects collected for conversion to the new ones.</summary>
    public class ConvertData
    {
        public List<McOrfReinforcedArea> ReinforcedAreas { get; } = new List<McOrfReinforcedArea>();
        public List<McOrfDistributionZone> DistributionZones { get; } = new List<McOrfDistributionZone>();
        public List<McOrfSchematicView> SchematicViews { get; } = new List<McOrfSchematicView>();
        public List<McOrfZone> Zones { get; } = new List<McOrfZone>();
        public List<McOrfDistribution> Distributions { get; } = new List<McOrfDistribution>();
        public List<McOrfFrame> Frames { get; } = new List<McOrfFrame>();
        public List<McOrfClamp> Clamps { get; } = new List<McOrfClamp>();
        public List<McOrfDot> Dots { get; } = new List<McOrfDot>();
        public List<McOrfRod> Rods { get; } = new List<McOrfRod>();
    }
}

namespace Pelvira.BimControls
{
    /// <summary>A folder-structure tool of the BIM panel, written by a plug-in.</summary>
    public interface INetBimDirectoryTool
    {
    }

    /// <summary>The WPF tree view of the BIM panel, written by a plug-in.</summary>
    public interface IWpfNetBimTreeView
    {
    }
}

namespace Pelvira.GanttChart
{
    // Data of the schedule (Gantt chart) controls that a plug-in draws.
    public class McNetScheduleCalendar { }
    public class McNetScheduleJob { }
    public class McNetScheduleWeekDay { }
    public class McNetScheduleProjectData { }
    public class McNetScheduleConvertDayParameters { }
    public class McNetScrollInfo { }
    public class McNetVisualChartParameters { }
    public class McNetChartSetJobsArgs { }
    public class McNetCalendarPanelCallBack { }
    public class McNetGanttChartCallBack { }
}

namespace Pelvira.Animation3D
{
    /// <summary>Kinds of animation data.</summary>
    public enum AnimationDataType
    {
        eUnknown = 0,
        eAnimation = 1,
        eAssemblyScheme = 2,
    }

    /// <summary>The animation manager behind PeldeNorManager, written by the animation plug-in.</summary>
    public partial interface IPeldeNorManager_NET
    {
    }
}

namespace Pelvira
{
    /// <summary>An object that lists its own properties (shown by the property palette).</summary>
    public interface IMcDynamicProperties
    {
    }

    /// <summary>Editor of a dynamic property value.</summary>
    public interface IMcDynamicPropertyEditor
    {
        bool EditValue(McDynamicProperty prop, System.Collections.Generic.List<McObjectId> selection, System.Windows.Forms.IWin32Window parent);
    }
}

namespace Pelvira.ApplicationServices
{
    /// <summary>
    /// A window that controls messages of the notification area: it hears of their events,
    /// clicks, menus and creation. Every notification is ignored unless a derived window says
    /// otherwise.
    /// </summary>
    public abstract class IMcNotificatorSysLinkWindow : Pelvira.AplicationServices.McNotifyReactor, IDisposable
    {
        public virtual bool OnEvent(int Event, object param1, object param2) { return false; }
        public virtual bool OnClickSubwindow(nuint idMessage, int iCode) { return false; }
        public virtual bool OnErasing(nuint idMessage, out bool bCanDelete) { bCanDelete = true; return false; }
        public virtual bool OnActivate(nuint idMessage) { return false; }
        public virtual bool OnMenu(nuint idMessage, System.Drawing.Point ptMouse, nint hMsgWindow) { return false; }
        public virtual bool OnChildCreated(nuint idParent, nuint idChild) { return false; }
        public virtual bool OnChildErasing(nuint idParent, nuint idChild, out bool bCanDelete) { bCanDelete = true; return false; }
        public virtual bool OnCreated(nuint idMessage, nuint idCreated) { return false; }
        public virtual bool OnSelected(nuint idMessage, bool fSelection) { return false; }

        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}

namespace Pelvira.Symbols.Tables
{
    /// <summary>A cell of a table: its column and row in the table.</summary>
    public partial class Cell
    {
        public Cell(int column, int row, McTable table)
        {
            Column = column;
            Row = row;
            Table = table;
        }

        public int Column { get; }
        public int Row { get; }
        public McTable Table { get; }
    }
}

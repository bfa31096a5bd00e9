// The strings of McGanttChartResources.resx: the Gantt chart's names and messages.
namespace Pelvira.Wpf.Controls.McGanttChart
{
    public class McGanttChartResources
    {
        static global::System.Resources.ResourceManager resourceMan;
        static global::System.Globalization.CultureInfo resourceCulture;

        internal McGanttChartResources() { }

        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("Talveria.Pelvira.Wpf.Controls.McGanttChart.McGanttChartResources", typeof(McGanttChartResources).Assembly);
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string McGanttChart_Calendar { get { return ResourceManager.GetString("McGanttChart_Calendar", resourceCulture); } }
        public static string McGanttChart_Default { get { return ResourceManager.GetString("McGanttChart_Default", resourceCulture); } }
        public static string McGanttChart_ErrorCreateDependence { get { return ResourceManager.GetString("McGanttChart_ErrorCreateDependence", resourceCulture); } }
        public static string McGanttChart_ErrorCreateDependenceCyclic { get { return ResourceManager.GetString("McGanttChart_ErrorCreateDependenceCyclic", resourceCulture); } }
        public static string McGanttChart_ErrorCreateDependenceSelf { get { return ResourceManager.GetString("McGanttChart_ErrorCreateDependenceSelf", resourceCulture); } }
        public static string McGanttChart_ErrorCreateDependenceSubwork { get { return ResourceManager.GetString("McGanttChart_ErrorCreateDependenceSubwork", resourceCulture); } }
        public static string McGanttChart_NewDay { get { return ResourceManager.GetString("McGanttChart_NewDay", resourceCulture); } }
        public static string McGanttChart_NewWeek { get { return ResourceManager.GetString("McGanttChart_NewWeek", resourceCulture); } }
        public static string McGanttChart_ShortDay { get { return ResourceManager.GetString("McGanttChart_ShortDay", resourceCulture); } }
        public static string McGanttChart_ShortHour { get { return ResourceManager.GetString("McGanttChart_ShortHour", resourceCulture); } }
        public static string McGanttChart_ShortMinute { get { return ResourceManager.GetString("McGanttChart_ShortMinute", resourceCulture); } }
        public static string McGanttChart_Variant { get { return ResourceManager.GetString("McGanttChart_Variant", resourceCulture); } }
    }
}

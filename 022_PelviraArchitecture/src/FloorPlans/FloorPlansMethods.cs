using Pelvira.AplicationServices;

namespace Pelvira.Architecture.FloorPlans
{
    /// <summary> Команды планов этажей. </summary>
    public static class FloorPlansMethods
    {
        /// <summary>
        /// Command importifcplans: floor plans from an IFC model. The plans are built on the IFC model
        /// (FloorPlansNet.cs, on 040's SimpleBim model over Xbim), which is out of the build: the
        /// command says so and imports nothing.
        /// </summary>
        public static void IfcImportPlans()
        {
            McContext.ShowNotification(Properties.Resources.IfcImportCommand_DisplayName + ": the IFC model is not available.");
        }
    }
}

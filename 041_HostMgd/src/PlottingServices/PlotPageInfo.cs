/*
 * Read-only per-page counts of entities, gradients, OLE objects and rasters, plus a shaded
 * viewport type. Both constructors call SetStart first, which sets every field to 0. The internal
 * constructor then keeps each count only if it is non-negative, but copies the shaded viewport
 * type unchecked. For example, (5, -1, 0, 2, 3) gives counts 5, 0, 0, 2 and type 3.
 */
namespace HostMgd.PlottingServices
{
    [Teigha.Runtime.Wrapper("AcPlPlotPageInfo")]
    public sealed class PlotPageInfo
    {
        private void SetStart()
        {
            m_EntityCount = 0;
            m_GradientCount = 0;
            m_OleObjectCount = 0;
            m_RasterCount = 0;
            m_ShadedViewportType = 0;
        }
        public PlotPageInfo()
        {
            SetStart();
        }

        internal PlotPageInfo(int entityCount, int gradientCount, int oleObjectCount, int rasterCount, int shadedViewportType)
        {

            // Zeroing first means any rejected negative count reads 0, not the rejected value.
            SetStart();
            if (entityCount >= 0)
                m_EntityCount = entityCount;
            if (gradientCount >= 0)
                m_GradientCount = gradientCount;
            if (oleObjectCount >= 0)
                m_OleObjectCount = oleObjectCount;
            if (rasterCount >= 0)
                m_RasterCount = rasterCount;
            // This value has no range check, so a negative type such as -1 is stored as given.
            m_ShadedViewportType = shadedViewportType;
        }

        private int m_EntityCount;
        private int m_GradientCount;
        private int m_OleObjectCount;
        private int m_RasterCount;
        private int m_ShadedViewportType;

        public int EntityCount
        {
            get
            {
                return m_EntityCount;
            }
        }
        public int GradientCount
        {
            get
            {
                return m_GradientCount;
            }
        }
        public int OleObjectCount
        {
            get
            {
                return m_OleObjectCount;
            }
        }
        public int RasterCount
        {
            get
            {
                return m_RasterCount;
            }
        }
        public int ShadedViewportType
        {
            get
            {
                return m_ShadedViewportType;
            }
        }
    }
}

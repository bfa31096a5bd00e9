using System;

namespace HostMgdAvalonia.Windows
{
    /// <summary>
    /// Size data built from the native SizeChanged event. Pixel values are ints, and the
    /// device-independent height is a double.
    /// </summary>
    public sealed class PaletteSetSizeEventArgs : EventArgs
    {
        #region Constructors
        //
        // Summary:
        //     Arguments of size event for PaletteSet instances.
        public PaletteSetSizeEventArgs(int cx, int cy, double dx, double dy)
        {
            
        }

        /// <summary>
        /// Height comes before width here. Callers must pass the values in this order.
        /// </summary>
        internal PaletteSetSizeEventArgs(double deviceIndependentHeight, int height, int width)
        {
            m_DeviceIndependentHeight = deviceIndependentHeight;
            m_Height = height;
            m_Width = width;
        }
        #endregion

        #region Properties

        private double m_DeviceIndependentHeight;
        private int m_Height;
        private int m_Width;

        /// <summary>
        /// Returns 0.0 for every instance. Only the height has a device-independent value.
        /// </summary>
        public double DeviceIndependentWidth => 0.0;

        //
        // Summary:
        //     Returns the pixel width of the PaletteSet
        public int Width => m_Width;

        //
        // Summary:
        //     Returns the pixel height of the PaletteSet
        public int Height => m_Height;

        //
        // Summary:
        //     Returns the height in device-independent pixels
        public double DeviceIndependentHeight => m_DeviceIndependentHeight;
        #endregion
    }
}

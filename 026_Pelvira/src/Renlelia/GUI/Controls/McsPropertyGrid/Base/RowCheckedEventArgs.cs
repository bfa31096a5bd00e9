/*
 * Event data with one public, settable grid row field and an empty constructor.
 */
using System;

namespace Renlelia.GUI.Controls.McsPropertyGrid.Base
{
    public class RowCheckedEventArgs : EventArgs
    {
        public McsVirtualControlsGridRow _row;

        public RowCheckedEventArgs()
        {
        }


    }
}

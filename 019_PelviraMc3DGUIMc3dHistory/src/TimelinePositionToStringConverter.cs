/*
 * Binds a timeline position in seconds to its display text and back, with both directions
 * delegated to PeldeNorManager.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Pelvira.Animation3D;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    public class TimelinePositionToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is double position)
            {
                string positionText = null;
                if (PeldeNorManager.ConvertSecondsToString(position, ref positionText).IsSuccess())
                {
                    return positionText;
                }
            }

            // Binding.DoNothing leaves the target unchanged, so a non-double value or a failed
            // conversion keeps the last shown text instead of blanking it.
            return Binding.DoNothing;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string position)
            {
                double sec = 0;
                if (PeldeNorManager.ConvertStringToSeconds(position, out sec).IsSuccess())
                {
                    return sec;
                }
            }

            // Text that cannot be parsed leaves the source position unchanged instead of writing
            // 0.
            return Binding.DoNothing;
        }
    }
}

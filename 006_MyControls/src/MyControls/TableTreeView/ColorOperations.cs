/*
 * Darkens a colour by multiplying its red, green and blue channels by a coefficient in [0,1] while
 * keeping alpha; the one-argument overload uses 0.95.
 */
using System;
using System.Drawing;

namespace MyControls.TableTreeView
{
	public static class ColorOperations
	{
        public static Color DarkenColor(Color color)
        {
            return DarkenColor(color, 0.95);
        }

        public static Color DarkenColor(Color color, double brightnessCoef)
        {
			if (brightnessCoef < 0 || brightnessCoef > 1)
				throw new ArgumentOutOfRangeException("brightnessCoef", "Параметр должен принимать значения из диапазона [0,1].");
			// The cast truncates, so with 0.95 a channel of 200 becomes 190 and 255 becomes 242.
			return Color.FromArgb(color.A,(int)(color.R*brightnessCoef),(int)(color.G*brightnessCoef),(int)(color.B*brightnessCoef));
        }
        
	}
}

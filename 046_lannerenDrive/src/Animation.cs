/*
 * Maps DisplayHelper's scale factor to corner radii for three kinds of rounded elements, and holds
 * fixed numeric constants shared by UI code.
 */
namespace lanneren.Drive
{
    public static class Animation
    {
        public const double _opacityDelta = 0.08;

        public const int _interval = 5;

        public const int _locationYOffset = 28; // Высота лейбла с именем файла

        public const int _pageSwitchAnimationSpeed = 200;

        /// <summary>
        /// Open ranges pick the radius: 1.1 gives 25, 1.4 gives 30 and 1.6 gives 35. A factor of
        /// exactly 1, one below 1, or one of 1.76 and above falls through to 20. Between 1.25 and
        /// 1.26 the first test wins.
        /// </summary>
        public static int GetCornerRadius()
        {

            if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26)
                return 25;
            else
                if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
                return 30;
            else
                if (DisplayHelper.ScaleFactor > 1.5 && DisplayHelper.ScaleFactor < 1.76)
                return 35;
            else
                return 20;

        }

        /// <summary>
        /// Uses the same scale bands as GetCornerRadius, giving 10, 12 or 14, and 8 otherwise.
        /// </summary>
        public static int GetButtonCornerRadius()
        {
            if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26)
                return 10;
            else
                if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
                return 12;
            else
                if (DisplayHelper.ScaleFactor > 1.5 && DisplayHelper.ScaleFactor < 1.76)
                return 14;
            else
                return 8;
        }

        /// <summary>
        /// Uses the same scale bands again, giving 15, 18 or 21, and 12 otherwise.
        /// </summary>
        public static int GetNotificationCornerRadius()
        {
            if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26)
                return 15;
            else
                if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
                return 18;
            else
                if (DisplayHelper.ScaleFactor > 1.5 && DisplayHelper.ScaleFactor < 1.76)
                return 21;
            else
                return 12;
        }
    }
}

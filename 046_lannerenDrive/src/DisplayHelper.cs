using System.Drawing;

namespace lanneren.Drive
{
    /// <summary>
    /// Вспомогательный класс для вычисления соотношения dpi текущего отображения и стандартного 96 dpi
    /// </summary>
    internal static class DisplayHelper
    {
        #region Fields

        /// <summary>
        /// -1 marks the ratio as not computed yet. The first read stores it: 144 dpi gives 1.5 and
        /// 120 dpi gives 1.25.
        /// </summary>
        private static float _scaleFactor = -1f;
        public static float ScaleFactor
        {
            get
            {
                if(_scaleFactor < 0) // Вычисляется только первый раз, так как после вычисления он не меняется
                    _scaleFactor = GetScaleFactor();

                return _scaleFactor;
            }
        }

        #endregion Fields

        /// <summary>
        /// Вычислить соотношение dpi текущего отображения и стандартного 96 dpi
        /// </summary>
        /// <returns>Соотношение dpi</returns>
        private static float GetScaleFactor()
        {
            using(var bitmap = new Bitmap(1, 1))
            using(var g = Graphics.FromImage(bitmap))
                return 1f * g.DpiX / 96f;
        }
    }
}

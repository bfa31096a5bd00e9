using System;
using System.Drawing;
using System.IO;
using PeldeNor.AnimationApp;
using System.Runtime.InteropServices;

namespace PeldeNor.AnimationCore
{
    /// <summary>
    /// The screen rectangle of the view window that a recording captures: each frame is saved as a
    /// temporary image named by the player's pattern, which the video export then joins.
    /// </summary>
    internal class ScreenArea
    {
        private readonly Player m_Player;
        private readonly IntPtr m_hWnd;

        public ScreenArea(Player player, IntPtr hWnd)
        {
            m_Player = player;
            m_hWnd = hWnd;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct RECT { public int Left, Top, Right, Bottom; }

        [DllImport("user32.dll")]
        private static extern bool GetWindowRect(IntPtr hWnd, out RECT rect);

        public void SaveScreenshot(int numFrame)
        {
            try
            {
                IPlayerSettings settings = m_Player.PlayerSettings;
                if (!GetWindowRect(m_hWnd, out RECT rc) || rc.Right <= rc.Left || rc.Bottom <= rc.Top)
                {
                    Logger.LogError("Can't get the view window area.");
                    return;
                }
                string strFile = Path.Combine(settings.TemporaryImages_DirectoryPath,
                    string.Format(settings.TemporaryImage_FilenamePattern, numFrame) + "." + settings.TemporaryImage_Extension.FileNameExtension);
                using (Bitmap bmp = new Bitmap(rc.Right - rc.Left, rc.Bottom - rc.Top))
                {
                    using (Graphics g = Graphics.FromImage(bmp))
                        g.CopyFromScreen(rc.Left, rc.Top, 0, 0, bmp.Size);
                    bmp.Save(strFile, settings.TemporaryImage_Extension.ImgFormat);
                }
            }
            catch (Exception error)
            {
                Logger.LogError(error);
            }
        }
    }
}

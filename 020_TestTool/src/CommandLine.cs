/*
 * Finds child windows of an application window by class name and keeps them in a static list.
 * Reads or clears a window's text; the parameterless overloads act on the first cached window, so
 * getHandleConsole must run before them.
 */
using Pelvira.Editor.Tools;
using Pelvira.Geometry;
using System;
using System.Collections.Generic;

namespace TestTool
{
    public class CommandLine
    {
        /// <summary>
        /// Holds the last getHandleConsole result, which every parameterless overload shares; those
        /// overloads only ever use element 0.
        /// </summary>
        private static List<IntPtr> hWnd;

        public static List<IntPtr> getHandleConsole(IntPtr apphWnd, int typeApp)
        {
            List<IntPtr> hChildList = new List<IntPtr>();
            // Any typeApp other than 1 or 2 leaves the list empty, and that empty list still
            // replaces the cache.
            if(typeApp == 1)
                hChildList = Windows.getChildWindows(apphWnd, null, "RichEdit");// 1 - консоль мулитикада
            if (typeApp == 2)
                hChildList = Windows.getChildWindows(apphWnd, null, "HwndWrapper");// 2 - win окно

            hWnd = hChildList;
            return hChildList;
        }

        public static string getTextConsole(IntPtr hWnd)
        {
            return Windows.getTextWindow(hWnd);
        }

        public static string getTextConsole()
        {
            if (hWnd.Count > 0)
                return Windows.getTextWindow(hWnd[0]);
            return "use getHandleConsole";
        }

        public static bool clearTextConsole(IntPtr hWnd)
        {
            return Windows.clearTextWindow(hWnd);
        }

        public static bool clearTextConsole()
        {
            if(hWnd.Count > 0)
                return Windows.clearTextWindow(hWnd[0]);
            return false;
        }

        public static string readTextConsole()
        {
            string text;

            // Reading and then clearing means the next call returns only the text written after
            // this one.
            if (hWnd.Count > 0)
            {
                text = Windows.getTextWindow(hWnd[0]);
                Windows.clearTextWindow(hWnd[0]);
            }
            else
                return "use getHandleConsole";

            return text;
        }
    }
}

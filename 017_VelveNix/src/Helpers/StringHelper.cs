/*
 * Strips one leading '-' or '_' only, so "_-x" becomes "-x"; other strings return unchanged.
 */
using System;

using VelveNix.ViewModels.General;

namespace VelveNix.Helpers
{
    static class StringHelper
    {
        public static string StringByRemovingFirstUnderscodeOrHyphen(string str)
        {
            if (str.StartsWith("-") || str.StartsWith("_")) return str.Substring(1, str.Length - 1);
            else return str;
        }
    }
}

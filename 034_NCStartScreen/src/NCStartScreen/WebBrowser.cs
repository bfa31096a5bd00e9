/*
 * Routes CefSharp's before-browse callback to a BeforeBrowse event so that subscribers decide on
 * each navigation. CustomRequestHandler also keeps four string lists set from outside, each
 * lowercased on arrival, and WebBrowser is a ChromiumWebBrowser subclass that adds nothing.
 */
using System;
using System.Collections.Generic;
using CefSharp.WinForms;
using CefSharp.Handler;

namespace NCStartScreen
{
    /// <summary>
    /// Carries the OnBeforeBrowse arguments, unchanged, to BeforeBrowse subscribers.
    /// </summary>
    public class BeforeBrowseEvetArgs : EventArgs
    {
        public CefSharp.IWebBrowser chromiumWebBrowser;
        public CefSharp.IBrowser browser;
        public CefSharp.IFrame frame;
        public CefSharp.IRequest request;
        public bool userGesture;
        public bool isRedirect;
    }

    class CustomRequestHandler : RequestHandler
    {
        public void SetWhiteListOfHosts(List<string> list)
        {
            listWhiteHosts = makeListStringsToLower(list);
        }

        public void SetWhiteListOfLocalPaths(List<string> list)
        {
            listWhiteLocals = makeListStringsToLower(list);
        }

        public void SetWhiteListOfExistPaths(List<string> list)
        {
            listWhiteExist = makeListStringsToLower(list);
        }

        public void SetWhiteListToOpenInDefaultBrowser(List<string> list)
        {
            listWhitePagedOpenDefBrowser = makeListStringsToLower(list);
        }

        /// <summary>
        /// Lowercases the caller's list in place and returns that same instance, so later changes
        /// the caller makes show in the stored field; null stays null.
        /// </summary>
        List<string> makeListStringsToLower(List<string> list)
        {
            if (list != null)
            {
                for (int i = 0; i < list.Count; ++i)
                {
                    list[i] = list[i].ToLowerInvariant();
                }
            }
            return list;
        }
        /// <summary>
        /// In CefSharp returning true cancels the navigation and false lets it go on, so with no
        /// subscriber every navigation is allowed.
        /// </summary>
        protected override bool OnBeforeBrowse(CefSharp.IWebBrowser chromiumWebBrowser, CefSharp.IBrowser browser, CefSharp.IFrame frame, CefSharp.IRequest request, bool userGesture, bool isRedirect)
        {
            if( BeforeBrowse != null)
            {
                BeforeBrowseEvetArgs args = new BeforeBrowseEvetArgs();
                args.chromiumWebBrowser = chromiumWebBrowser;
                args.browser = browser;
                args.frame = frame;
                args.request = request;
                args.userGesture = userGesture;
                args.isRedirect = isRedirect;

                // With several subscribers only the last one's return value is used.
                return BeforeBrowse(chromiumWebBrowser, args);
            }
            return false;
        }

        public event BeforeBrowseEventHandler BeforeBrowse;

        private List<string> listWhiteHosts;
        private List<string> listWhiteLocals;
        private List<string> listWhiteExist;
        private List<string> listWhitePagedOpenDefBrowser;
    }


    class WebBrowser : ChromiumWebBrowser
    {

    }
}

/*
 * Declares a delegate type taking a CefSharp browser and BeforeBrowseEvetArgs, returning a bool.
 */
using CefSharp;

namespace NCStartScreen
{
    public delegate bool BeforeBrowseEventHandler(IWebBrowser chromiumWebBrowser, BeforeBrowseEvetArgs e);
}

using System;
using CefSharp;

namespace NCStartScreen
{
    /// <summary>
    /// Pop-up handling of the start screen browser; the browser's own defaults apply.
    /// </summary>
    class CustomLifeSpanHandler : ILifeSpanHandler
    {
    }

    /// <summary>
    /// Reports each download state change to the window, which opens the finished file's folder.
    /// </summary>
    class DownloadHandler : IDownloadHandler
    {
        public event EventHandler<DownloadItem> OnDownloadUpdatedFired;

        public void OnDownloadUpdated(DownloadItem item)
        {
            OnDownloadUpdatedFired?.Invoke(this, item);
        }
    }
}

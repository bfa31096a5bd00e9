/*
 * Reports percentage progress and a message through the progress object obtained from McContext,
 * which the constructor sets to a 0 to 100 range starting at 0. Each call does nothing when that
 * object is null. Dispose releases the object and marks the instance disposed, after which
 * SetProgress throws.
 */
using System;
using Pelvira.AplicationServices;

namespace Pelvira.Architecture
{
    /// <summary>
    /// This class implements <see cref="IProgressListener"/> object through PelviRa runtime API.
    /// </summary>
    internal class McContextProgressBar : IProgressListener, IDisposable
    {
        private bool _isDisposed;
        private McsProgress _progressBar;

        public McContextProgressBar()
        {
            _progressBar = McContext.GetProgress();
            if (_progressBar != null)
            {
                // With the range fixed at 0..100, SetProgress can pass a percentage straight
                // through as the position, so 45 draws the bar 45% full.
                _progressBar.SetRange(0, 100);
                _progressBar.SetPosition(0);
            }
        }

        public void SetProgress(int progressPercentage)
        {
            if (_isDisposed)
            {
                throw new ObjectDisposedException("McContextProgressBar");
            }

            if (_progressBar != null)
            {
                _progressBar.SetPosition(progressPercentage);
            }
        }

        public void SetMessage(string progressMessage)
        {
            if (_progressBar != null)
            {
                _progressBar.SetText(progressMessage);
            }
        }

        public void Dispose()
        {
            _isDisposed = true;
            if (_progressBar != null)
            {
                _progressBar.Dispose();
                // Clearing the field makes a repeated Dispose or a later SetMessage skip the
                // released object.
                _progressBar = null;
            }
        }
    }
}

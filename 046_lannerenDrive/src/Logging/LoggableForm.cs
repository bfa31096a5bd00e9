/*
 * Windows Forms base form that offers the same Trace, Debug, Info, Warn and Error methods as
 * Loggable by delegating to a contained Loggable instance.
 */
using System;

namespace lanneren.Drive.Logging
{
    public class LoggableForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Composition is used because the class already derives from Form and C# allows only one
        /// base class.
        /// </summary>
        private readonly Loggable _loggable;

        public LoggableForm(Microsoft.Extensions.Logging.ILogger logger)
        {
            // The wrapped Loggable carries out every level check, so this form behaves exactly
            // like a Loggable-derived class.
            _loggable = new Loggable(logger);
        }

        public void Trace(string msg)
        {
            _loggable.Trace(msg);
        }

        public void Trace(Exception e, string msg)
        {
            _loggable.Trace(e, msg);
        }

        public void Debug(string msg)
        {
            _loggable.Debug(msg);
        }

        public void Debug(Exception e, string msg)
        {
            _loggable.Debug(e, msg);
        }

        public void Info(string msg)
        {
            _loggable.Info(msg);
        }

        public void Info(Exception e, string msg)
        {
            _loggable.Info(e, msg);
        }

        public void Warn(string msg)
        {
            _loggable.Warn(msg);
        }

        public void Warn(Exception e, string msg)
        {
            _loggable.Warn(e, msg);
        }

        public void Error(string msg)
        {
            _loggable.Error(msg);
        }

        public void Error(Exception e, string msg)
        {
            _loggable.Error(e, msg);
        }
    }
}

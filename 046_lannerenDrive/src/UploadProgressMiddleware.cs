/*
 * Declares a class with no members of its own; its constructor only passes the logger to Loggable.
 */
using lanneren.Drive.Logging;
using Microsoft.Extensions.Logging;

namespace lanneren.Drive
{
    public class UploadProgressMiddleware : Loggable
    {
        #region [  CONSTRUCTORS  ]

        public UploadProgressMiddleware(ILogger<UploadProgressMiddleware> logger) : base(logger)
        {

        }

        #endregion [  CONSTRUCTORS  ]
    }
}

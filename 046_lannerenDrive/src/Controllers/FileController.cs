/*
 * Serves GET /api/test, which reports this program's version and, when data for the given server
 * is found, that server's extension version.
 */
using Microsoft.AspNetCore.Mvc;
using lanneren.Drive.Logging;
using Microsoft.Extensions.Logging;
using LogLevel = Microsoft.Extensions.Logging.LogLevel;
using System.Threading.Tasks;

namespace lanneren.Drive.Controllers
{
    [ApiController]
    public class FileController : ControllerBase
    {
        private readonly UserDtoManager _userDtoManager;
        private readonly Service _service;
        private readonly ILogger<FileController> _logger;

        public FileController(UserDtoManager userDtoManager,
            Service service,
            ILogger<FileController> logger)
        {
            _userDtoManager = userDtoManager;
            _service = service;
            _logger = logger;
        }

        private void Debug(string msg)
        {
            // Logs only when the Debug level is enabled for this controller's logger.
            if (_logger.IsEnabled(LogLevel.Debug)) _logger.Debug(msg);
        }

        [Route("/api/test")]
        [HttpGet]
        public async Task<TestAnswer> Test(string server)
        {
            if (string.IsNullOrEmpty(server))
            {
                // A missing or empty server parameter gets status 422 with a null body.
                Response.StatusCode = 422;
                return null;
            }
            var userDto = await _userDtoManager.GetUserDtoAsync(server, false).ConfigureAwait(false);
            // CurrentVersion falls back to an empty string when the service or its Title is null.
            var answer = new TestAnswer
            {
                CurrentVersion = _service?.Title ?? string.Empty
            };
            // When no user data is found, ServerVersion keeps its default.
            if (userDto != null) answer.ServerVersion = userDto.ExtensionVersion;
            Debug($"{nameof(Test)}: returns {answer}");
            return answer;
        }
    }
}

/*
 * Serves the agent's local HTTP endpoints under api/drive. Login checks the request, signs in with
 * a password, saves the server and login in DefaultSettings, and loads the user record and the
 * project list. It then registers one default project with a drive letter and hands authorization
 * over to Program.AuthorizeWithRefreshToken on the UI context. ShowInExplorer turns a handle
 * inside a mounted project into a path on that drive and opens it in Explorer.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using LogLevel = Microsoft.Extensions.Logging.LogLevel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using lanneren.Drive.Logging;

namespace lanneren.Drive
{
    /// <summary>
    /// Контроллер, обрабатывающий запросы агента т.е. все запросы, содержащие в пути /api/drive/
    /// </summary>

    [ApiController]
    public class DriveController : ControllerBase
    {
        #region Private properties

        private readonly DriveItemsManager _driveItemsManager;

        private readonly AuthorizationService _authorizationService;

        private readonly FileManager _fileManager;

        private readonly RefreshTokenManager _refreshTokenManager;

        private readonly MainForm _mainForm;

        private readonly DriveItemInfoService _driveItemInfoService;

        private readonly UserDtoManager _userDtoManager;

        private readonly RootManager _rootManager;

        private readonly ILogger<DriveController> _logger;

        #endregion

        #region Constructor

        /// <summary>
        /// All dependencies are supplied by the container, and the constructor only stores them.
        /// </summary>
        public DriveController(DriveItemsManager driveItemsManager,
                               AuthorizationService authorizationService,
                               FileManager fileManager,
                               RefreshTokenManager refreshTokenManager,
                               MainForm mainForm,
                               DriveItemInfoService driveItemInfoService,
                               UserDtoManager userDtoManager,
                               RootManager rootManager,
                               ILogger<DriveController> logger)
        {
            _driveItemsManager = driveItemsManager;
            _authorizationService = authorizationService;
            _fileManager = fileManager;
            _refreshTokenManager = refreshTokenManager;
            _mainForm = mainForm;
            _driveItemInfoService = driveItemInfoService;
            _userDtoManager = userDtoManager;
            _rootManager = rootManager;
            _logger = logger;
        }

        #endregion

        #region Logging 

        /// <summary>
        /// These helpers forward to the logging extensions only when the matching level is enabled
        /// on the injected ILogger.
        /// </summary>
        private void Debug(string msg)
        {
            if (_logger.IsEnabled(LogLevel.Debug))
                _logger.Debug(msg);
        }

        private void Warn(string msg)
        {
            if (_logger.IsEnabled(LogLevel.Warning))
                _logger.Warn(msg);
        }

        private void Error(Exception e, string msg)
        {
            if (_logger.IsEnabled(LogLevel.Error))
                _logger.Error(e, msg);
        }

        #endregion

        /// <summary>
        /// Тестовый метод для проверки работоспособности агента
        /// </summary>
        [Route("api/drive/test")]
        [HttpPost]
        public void Test(string command, string path)
        {
            // This only shows a message box with the received command and path, and it returns no
            // result.
            InteractionHelper.ShowInfo($"Команда: {command}\nПуть: {path}", "lanneren");
        }

        /// <summary>
        /// Выполняет вход пользователя на сервер и подключает проект по умолчанию
        /// </summary>

        [Route("api/drive/login")]
        [HttpPost]
        public async Task<IActionResult> Login([FromBody] LoginBody body,
                                                bool configureAwait = true,
                                                CancellationToken ct = default(CancellationToken))
        {
            // A missing body, an empty field or a server that is not an absolute URI (for example
            // "server.local" without a scheme) is answered with 422 before any work is done.
            if (body == null ||
                string.IsNullOrEmpty(body.Server) ||
                !Uri.IsWellFormedUriString(body.Server, UriKind.Absolute) ||
                string.IsNullOrEmpty(body.Login) ||
                string.IsNullOrEmpty(body.Password))
            {
                Warn($"{nameof(Login)}: body={body} - invalid input data");
                return new StatusCodeResult(StatusCodes.Status422UnprocessableEntity);
            }

            // While Program reports it is busy, the request is refused with 503.
            if (Program.IsBusy)
                return new StatusCodeResult(StatusCodes.Status503ServiceUnavailable);

            // If any user is already signed in, the call returns 200 without checking the supplied
            // credentials.
            if (_authorizationService.IsAnyUserAuthorized())
            {
                Debug("Login: already authorized");
                return Ok();
            }

            Debug($"Login: server={body.Server}, login={body.Login}");
            var result = await _authorizationService.AuthorizeAsync(body.Server, body.Login, body.Password, configureAwait, ct).ConfigureAwait(configureAwait);
            if (result != AuthorizationResult.Success)
                return new StatusCodeResult(StatusCodes.Status500InternalServerError);

            // The server and login are written to the registry as soon as password authorization
            // succeeds, before the user record and projects are fetched.
            DefaultSettings.ServerUrl = body.Server;
            DefaultSettings.Login = body.Login;
            DefaultSettings.Save();

            var userDto = await _userDtoManager.GetUserDtoAsync(body.Server, configureAwait, ct).ConfigureAwait(configureAwait);
            // If no user record comes back, the fresh access token is deleted so the half-finished
            // login leaves no token behind.
            if (userDto == null)
            {
                _authorizationService.DeleteAccessToken(body.Server);
                return new StatusCodeResult(StatusCodes.Status500InternalServerError);
            }
            var projects = await _rootManager.GetProjectsAsync(body.Server, configureAwait, ct).ConfigureAwait(configureAwait);
            // An empty or missing project list also undoes the login: it deletes the token and
            // removes the cached user record for this server.
            if (projects == null || !projects.Any())
            {
                _authorizationService.DeleteAccessToken(body.Server);
                _userDtoManager.Remove(body.Server);
                return new StatusCodeResult(StatusCodes.Status500InternalServerError);
            }

            // OrderBy on a bool puts false first, so active projects come before archived ones,
            // then they are sorted by organization, customer and description.
            var projectViews = projects.Select(p => new ProjectView(p))
                                       .OrderBy(p => p.IsArchived) //несданные вначале
                                       .ThenBy(p => p.Organization)
                                       .ThenBy(p => p.Customer)
                                       .ThenBy(p => p.Description);

            //в первую очередь выбираем личный проект пользователя
            ProjectView project = projectViews.FirstOrDefault(p => p.IsPrivate);

            //если личного проекта не нашли, то выбираем первый из списка всех проектов
            if (project == null)
                project = projectViews.First();

            // If the project has no letter of its own, a private project gets "P" and any other
            // project gets "N".
            string driveLetter = project.DriveLetter;
            if (string.IsNullOrEmpty(driveLetter))
                driveLetter = project.IsPrivate ? "P" : "N";


            //в первоначальном списке только проект по умолчанию
            _driveItemInfoService.Add(
                userDto.DatabaseGuid,
                userDto.UserSysName,
                body.Server,
                body.Login,
                driveLetter,
                project.Guid,
                project.Description);
            // The default project is saved as the only drive item, so after the first login
            // exactly one project is listed for mounting.
            _driveItemInfoService.Save();

            // The access token from the password login is dropped.
            // Program.AuthorizeWithRefreshToken is then run on the UI context, and the endpoint
            // returns 200 only after that call completes.
            _authorizationService.DeleteAccessToken(body.Server);
    
       
            await Program.RunTaskInUiContext(() =>
            {
                Program.AuthorizeWithRefreshToken();
            }).ConfigureAwait(configureAwait);
            return Ok();

        }

        /// <summary>
        /// Открывает проводник и подсвечивает в нем выбранный файл
        /// </summary>

        [Route("api/drive/show/{handle}")]
        [HttpPost]
        public IActionResult ShowInExplorer(string handle, string server, string projectGuid)
        {

            Debug($"ShowInExplorer: handle={handle}, server={server}, projectGuid={projectGuid}");
            // All three parameters are required. Authorization is checked for the given server,
            // and the project must currently be mounted; otherwise the call returns 401.
            if (string.IsNullOrEmpty(handle) || string.IsNullOrEmpty(server) || string.IsNullOrEmpty(projectGuid))
                return new StatusCodeResult(StatusCodes.Status422UnprocessableEntity);

            if (!_authorizationService.IsUserAuthorized(server) || !_driveItemsManager.IsMounted(projectGuid))
                return new StatusCodeResult(StatusCodes.Status401Unauthorized);



            // If no path is known for the handle in this project, the call answers 422.
            string virtualPath = _driveItemsManager.GetVirtualPathByGuid(projectGuid, handle);
            if (string.IsNullOrEmpty(virtualPath))
                return new StatusCodeResult(StatusCodes.Status422UnprocessableEntity);

            // This check runs on the path before the drive letter is added, and its result decides
            // whether Explorer opens the path or OpenAndSelect is used.
            bool isFolder = _driveItemsManager.IsObjectExistsInCurrentFolder(virtualPath);

            var driveLetter = _driveItemsManager.GetDriveLetter(projectGuid);
            // The drive letter is prefixed only when it is missing. For example, with "P" the path
            // "\Docs\a.dwg" becomes "P:\Docs\a.dwg", while "P:\Docs" stays as it is.
            if (!virtualPath.StartsWith(driveLetter + ":"))
                virtualPath = driveLetter + ":" + virtualPath;

            if (isFolder)
                _fileManager.StartProcess("explorer", virtualPath);
            else
                _fileManager.OpenAndSelect(virtualPath);
            return Ok();
        }
    }
}

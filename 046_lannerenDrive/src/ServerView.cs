using System.Drawing;

namespace lanneren.Drive
{
    /// <summary>
    /// Содержит информацию для отображения сервера и текущих полномочий для него.
    /// </summary>
    public class ServerView
    {
        /// <summary>
        /// Сервер.
        /// </summary>
        public string Server { get; set; }
        /// <summary>
        /// Логин.
        /// </summary>
        public string Login { get; set; }
        /// <summary>
        /// Аватар.
        /// </summary>
        public Image Avatar { get; set; }
        /// <summary>
        /// Флаг авторизации на сервере.
        /// </summary>
        public bool IsAuthorized { get; set; }
        /// <summary>
        /// Флаг того, что сервер не доступен.
        /// </summary>
        public bool IsOffline { get; set; }
        /// <summary>
        /// Создает экземпляр класса.
        /// </summary>
        /// <param name="server">Сервер.</param>
        public ServerView(string server, string login, Image avatar, bool isAuthorized, bool isOffline) =>
          (Server, Login, Avatar, IsAuthorized, IsOffline) = (server, login, avatar, isAuthorized, isOffline);
    }
}

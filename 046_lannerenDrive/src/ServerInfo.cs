namespace lanneren.Drive
{
    /// <summary>
    /// Содержит информацию о сервере и ее состояние.
    /// </summary>
    public class ServerInfo
    {
        /// <summary>
        /// Server is set only by the constructor; every flag starts false, since none is
        /// initialised here.
        /// </summary>
        public string Server { get; private set; }
        public bool IsAvatarLoaded { get; set; }
        public bool IsProjectSelectedOnce { get; set; }
        public bool IsOfflineMode { get; set; }
        public bool IsForcedOffline { get; set; }
        public bool IsForcedUpdate { get; set; }
        public bool IsNewAccessTokenRequired { get; set; }
        /// <summary>
        /// Создает экземпляр класса.
        /// </summary>
        /// <param name="server">Сервер.</param>
        public ServerInfo(string server) => Server = server;
    }
}

namespace lanneren.Drive
{
    /// <summary>
    /// Содержит информацию для создания HTTP-запроса на Веб-сервер для аутентификации пользователя.
    /// </summary>
    public record LoginBody
    {
        /// <summary>
        /// Being a record, two bodies with equal fields compare equal.
        /// </summary>
        public string Server { get; set; }
        public string Login { get; set; }
        public string Password { get; set; }
    }
}

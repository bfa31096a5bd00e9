using System;

namespace lanneren.Drive
{
    /// <summary>
    /// Содержит информацию об успешно выполненной предыдущей аутентификации.
    /// </summary>
    public record RecentAuthentication
    {
        /// <summary>
        /// Every field is joined with a no-break space (U+00A0), so a value containing that
        /// character shifts all later fields when read back.
        /// </summary>
        private const Char _SPLITTER = '\u00A0';

        /// <summary>
        /// Every value, including sizes and flags, is kept as text exactly as split from the stored
        /// string.
        /// </summary>
        public string DbGuid { get; set; }
        public string UserSysId { get; set; }
        public string Server { get; set; }
        public string Login { get; set; }
        public string UserDescription { get; set; }
        public string Guid { get; set; }
        public string Description { get; set; }
        public string Customer { get; set; }
        public string Organization { get; set; }
        public string IsArchived { get; set; }
        public string DriveLetter { get; set; }
        public string CachePath { get; set; }
        public string TotalSize { get; set; }
        public string UsedSize { get; set; }
        public string IsPrivate { get; set; }

        /// <summary>
        /// Создает экземпляр класса.
        /// </summary>
        /// <param name="s">Строка, содержащая информацию об успешной предыдущей аутентификации.</param>
        public RecentAuthentication(string s)
        {
            // Requires exactly 15 parts: with fewer, the indexing below throws, and with more, the
            // extras are dropped silently; check with IsValidString first. A null s throws.
            var a = s.Split(_SPLITTER);

            // Indexes must follow the field order written by ToRegistryString.
            DbGuid = a[0];
            UserSysId = a[1];
            Server = a[2];
            Login = a[3];
            UserDescription = a[4];
            Guid = a[5];
            Description = a[6];
            Customer = a[7];
            Organization = a[8];
            IsArchived = a[9];
            DriveLetter = a[10];
            CachePath = a[11];
            TotalSize = a[12];
            UsedSize = a[13];
            IsPrivate = a[14];
        }
        /// <summary>
        /// Создает экземпляр класса.
        /// </summary>
        /// <param name="dbGuid">Уникальный идентификатор базы данных, в которой существует пользователь.</param>
        /// <param name="userSysId">Системный идентификатор пользователя.</param>
        /// <param name="server">Сетевой адрес сервера.</param>
        /// <param name="login">Логин пользователя</param>
        /// <param name="userDescription">Описание пользователя.</param>
        /// <param name="guid">Уникальный идентификатор аутентификации.</param>
        /// <param name="description">Описание аутентификации.</param>
        /// <param name="customer">Заказчик.</param>
        /// <param name="organization">Организация.</param>
        /// <param name="isArchived">Признак "Архивная".</param>
        /// <param name="driveLetter">Присвоенная диску буква.</param>
        /// <param name="cachePath">Путь до папки кэша для файлов.</param>
        /// <param name="totalSize">Общий размер диска.</param>
        /// <param name="usedSize">Размер, занятый файлами и папками.</param>
        /// <param name="isPrivate">Признак "Включить пароль для архивного проекта".</param>
        public RecentAuthentication(string dbGuid, string userSysId, string server, string login, string userDescription, string guid, string description, string customer, string organization, string isArchived, string driveLetter, string cachePath, string totalSize, string usedSize, string isPrivate)
        {
            DbGuid = dbGuid;
            UserSysId = userSysId;
            Server = server;
            Login = login;
            UserDescription = userDescription;
            Guid = guid;
            Description = description;
            Customer = customer;
            Organization = organization;
            IsArchived = isArchived;
            DriveLetter = driveLetter;
            CachePath = cachePath;
            TotalSize = totalSize;
            UsedSize = usedSize;
            IsPrivate = isPrivate;

        }

        /// <summary>
        /// Выполняет проверку корректности строки.
        /// </summary>
        /// <param name="s">Строка, для проверки.</param>
        /// <returns>"истина", если строка соответствует. В противном случае - "ложь".</returns>
        public static Boolean IsValidString(String s)
        {
            // Only the part count is checked, not the content: fourteen separators give 15 parts
            // and pass even if every field is empty. An empty string gives one part.
            var a = s.Split(_SPLITTER);

            return a.Length == 15;
        }

        /// <summary>
        /// Формирует строку с информацией о прошлой аутентификации пользователя.
        /// </summary>
        /// <returns>Строка с информацией о прошлой аутентификации пользователя.</returns>
        public String ToRegistryString()
        {
            // A null property is written as an empty field, so a round trip turns null into an
            // empty string. Keep this order in step with the parsing constructor.
            return
            $"{DbGuid}{_SPLITTER}" +
            $"{UserSysId}{_SPLITTER}" +
            $"{Server}{_SPLITTER}" +
            $"{Login}{_SPLITTER}" +
            $"{UserDescription}{_SPLITTER}" +
            $"{Guid}{_SPLITTER}" +
            $"{Description}{_SPLITTER}" +
            $"{Customer}{_SPLITTER}" +
            $"{Organization}{_SPLITTER}" +
            $"{IsArchived}{_SPLITTER}" +
            $"{DriveLetter}{_SPLITTER}" +
            $"{CachePath}{_SPLITTER}" +
            $"{TotalSize}{_SPLITTER}" +
            $"{UsedSize}{_SPLITTER}" +
            $"{IsPrivate}";
        }
    }
}

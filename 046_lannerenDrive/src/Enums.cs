/*
 * Shared application enums; several attach Russian user-facing text through Description
 * attributes. In each enum the first member has value 0, which is also what default yields.
 */
using System.ComponentModel;

namespace lanneren.Drive
{
    /// <summary>
    /// Success is 0, so an unassigned AuthorizationResult reads as Success, not as a failure.
    /// </summary>
    public enum AuthorizationResult
    {
        [Description("Успех")]
        Success,

        [Description("Сервер не отвечает")]
        ServerNotAvailable,

        [Description("Отсутствует модуль расширения")]
        ModuleNotFound,

        [Description("Несовместимый модуль расширения")]
        ModuleIncompatible,

        [Description("Неверный логин или пароль")]
        WrongLoginOrPassword,

        [Description("Доступно обновление")]
        UpdateAvailable,

        [Description("Недоверенный SSL сертификат")]
        UntrustableCertificate,

        /// <summary>
        /// The description contains a CRLF, so it displays on two lines.
        /// </summary>
        [Description("Токен доступа недействителен.\r\nНеобходима повторная авторизация")]
        AccessTokenExpired,

        [Description("Сервер не является сервером lanneren")]
        InvalidServer
    }

    public enum CustomProgressBarTextAlignment
    {
        Right,
        Bottom
    }

    /// <summary>
    /// Queued is the default 0; the later members follow declaration order up to Paused = 5.
    /// </summary>
    public enum DownloadStatus
    {
        [Description("В очереди")]
        Queued,

        [Description("В процессе")]
        InProgress,

        [Description("Готово")]
        Completed,

        [Description("Ошибка")]
        Failed,

        [Description("Отменена")]
        Aborted,

        [Description("Приостановлена")]
        Paused
    }

    public enum DwgReferenceType
    {
        XRef,
        RasterImage,
        PDF
    }

    public enum NotificationLogLevel
    {
        Info,
        Warning,
        Error
    }

    public enum NotificationType
    {
        ForDebugging,
        Informational,
        RequiringAction
    }

    /// <summary>
    /// InProgress is 0, so a default-valued status reads as in progress; Synced comes last at 6.
    /// </summary>
    public enum SynchronizationStatus
    {
        [Description("В процессе")]
        InProgress,

        [Description("Заблокирован другим процессом")]
        LockedByProcess,

        [Description("Не удалось синхронизировать")]
        Failed,

        [Description("Изменен в базе")]
        Conflict,

        [Description("Объект заблокирован другим пользователем")]
        LockedByUser,

        [Description("Синхронизация отменена")]
        Canceled,

        [Description("Синхронизирован")]
        Synced
    }

    /// <summary>
    /// Left 0, Top 1, Right 2, Bottom 3.
    /// </summary>
    public enum TaskBarDock
    {
        Left,
        Top,
        Right,
        Bottom
    }
}

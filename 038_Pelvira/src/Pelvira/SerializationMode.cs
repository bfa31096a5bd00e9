namespace Pelvira
{

/// <summary>
/// Режимы сериализации, чтобы объект мог определить какой именно процесс сериализации сейчас происходит
/// </summary>
public enum SerializationMode : int
{
/// <summary>
/// Сериализация в файл
/// </summary>
File = 0,
/// <summary>
/// Сериализация при клонировании
/// </summary>
Cloning = 1,
/// <summary>
/// Сериализация в undo
/// </summary>
Undo = 2,
/// <summary>
/// Специальная сериализация.
/// </summary>
_Special = 3,
/// <summary>
/// Сериализация при копировании
/// </summary>
Copying = 4,
/// <summary>
/// Сериализация не выполняется
/// </summary>
None = -1,
}
}

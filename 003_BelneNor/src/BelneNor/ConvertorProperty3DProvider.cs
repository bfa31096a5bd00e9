using System;
using System.Collections;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
  #region Abstract Provider Class and Delegate
  public abstract partial class ConvertorProperty3DProvider : ConvertorProperty3DBase, IDisposable
  {
    #region Native Provider Declaration

    /// <summary>
    /// Native surrogate that forwards converter queries to this managed provider;
    /// ReleaseNativeProvider frees it on Dispose.
    /// </summary>
    internal unsafe IConvertorProperty3DSurrogate* m_nativeProvider;
    #endregion

    /// <summary>
    /// Имя документа.
    /// </summary>
    public abstract string GetDocumentName();

    /// <summary>
    /// Полный путь к файлу.
    /// </summary>
    public abstract string FullFilePath();

    /// <summary>
    /// Файл в текстовом виде?
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public abstract bool IsFileAscii();

    /// <summary>
    /// Версия формата.
    /// </summary>
    public abstract IntPtr GetFormatVersion();

    /// <summary>
    /// Только поверхности.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public abstract bool IsOutOnlySurfaces();

    /// <summary>
    /// Сборка?
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public abstract bool IsAssembling();

    /// <summary>
    /// Получить разрешение на ввод/вывод.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public abstract bool GetIoPermission(MbeIOPermiss nPermission);

    /// <summary>
    /// Получить разрешения на ввод/вывод.
    /// </summary>
    public abstract BitArray GetIoPermissions();

    /// <summary>
    /// Установить разрешение на ввод/вывод.
    /// </summary>
    public abstract void SetIoPermission(MbeIOPermiss nPermission, [MarshalAs(UnmanagedType.U1)] bool @set);

    /// <summary>
    /// Получить строковый параметр интерфейса с внешней программой.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public abstract bool GetPropertyString(MbeConverterStrings nString, ref String propertyString);

    /// <summary>
    /// Установить строковый параметр интерфейса с внешней программой.
    /// </summary>
    public abstract void SetPropertyString(MbeConverterStrings nString, String propertyString);

    /// <summary>
    /// Способ представления текста аннотации.
    /// </summary>
    public abstract eTextForm GetAnnotationTextRepresentation();

    /// <summary>
    /// Экспортировать ли компоненты отдельно.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public abstract bool ExportComponentsSeparately();

    /// <summary>
    /// Возвращает информацию об Origin-точке.
    /// </summary>
    public abstract MbPlacement3D GetOriginLocation();

    /// <summary>
    /// Returns whether the provider asks for locations to be replaced to right-handed ones.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public abstract bool ReplaceLocationsToRight();

    /// <summary>
    /// Включено ли автоматическое сшивание.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public abstract bool EnableAutoStitch(ref double stitchPrecision);

    /// <summary>
    /// Коэффициент перевода единицы длины.
    /// </summary>
    public abstract double LengthUnitsFactor();

    /// <summary>
    /// Коэффициент перевода единицы длины.
    /// </summary>
    public abstract double AppLengthUnitsFactor();

    /// <summary>
    /// Запись в журнал.
    /// </summary>
    public abstract void LogReport(int id, eMsgType msgType, eMsgDetail msgText);

    /// <summary>
    /// Показывать ли сообщения.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public abstract bool CanShowMessages();

    /// <summary>
    /// Параметры тесселяции.
    /// </summary>
    public abstract MbStepData TesselationParameters();

    /// <summary>
    /// Параметры тесселяции для сеток.
    /// </summary>
    public abstract MbStepData LOD0TesselationParameters();

    /// <summary>
    /// Двойные швы.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public abstract bool DualSeams();

    /// <summary>
    /// Объединять совпадающие грани.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public abstract bool JoinSimilarFaces();

    /// <summary>
    /// Выдавать удалённые грани как дополнительные оболочки.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public abstract bool AddRemovedFacesAsShells();

    /// <summary>
    /// Returns the surrogate pointer without checking it; after release it may no longer be usable.
    /// </summary>
    internal unsafe IConvertorProperty3DSurrogate* Ptr()
    {
      return m_nativeProvider;
    }

    /// <summary>
    /// Освобождает неуправляемые ресурсы.
    /// </summary>
    ~ConvertorProperty3DProvider()
    {
      // Finalizer path: only native resources are released here.
      Dispose(false);
    }

    /// <summary>
    /// Освобождает неуправляемые ресурсы.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      // Both paths release the native surrogate, so any override must still reach this call.
      ReleaseNativeProvider();
    }

    #region IDisposable Members

    /// <summary>
    /// Освобождает все ресурсы, занятые объектом.
    /// </summary>
    public void Dispose()
    {
      // Releases the surrogate first; SuppressFinalize then stops a second release from the
      // finalizer.
      Dispose(true);

      GC.SuppressFinalize(obj: this);
    }

    #endregion
  }
  #endregion
}

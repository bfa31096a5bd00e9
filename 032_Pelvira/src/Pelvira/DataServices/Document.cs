using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace Pelvira.DataServices
{
  public partial class Document : IDisposable
  {
    /// <summary>
    /// Values match the native codes; 2 is not used.
    /// </summary>
    public enum DocType
    {
       // Неопределенный тип данных
      Undefined = -1,
       // Файл с произвольным текстом 
       Text = 0,
       // Документ со строго определенной структурой, для работы с которым в базе создан
       // специализированный класс - документ контейнера
      Binary = 1,
       // Графический образ изделия (тип JPG или WMF)
      Preview = 3,
       // Системная информация о версионном элементе
      SystemInfo = 4,
       // Документ, содержащий заголовки версий документов базы, и других справочных
       // русурсов (стиль размера, подрисовки)
      Header = 5,
       // Контейнер объектов Pelvira (чертежей, спецификаций)
      ObjContainer = 6
,
dtApplicationType = 7,
Document = 8
}

      /// <summary>
      /// Id of the owning thread, passed to the core on release.
      /// </summary>
      internal uint m_dwOwnerThreadID;
      internal unsafe IDBDocument* m_pDoc;

      /// <summary>
      /// Returns the raw pointer, which is null once the document has been disposed.
      /// </summary>
      internal unsafe IDBDocument* GetImpObj()
      {
          return this.m_pDoc;
      }
  }

    unsafe public partial class Document : IDisposable
    {
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            ReleaseNative();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Hands the pointer and the owner thread to the core, then nulls it; KeepAlive holds this
        /// object for the length of the call.
        /// </summary>
        void ReleaseNative()
        {
            NativeModule.McsCoreDisposeObject(m_pDoc, m_dwOwnerThreadID);
            m_pDoc = null;
            GC.KeepAlive(this);
        }
    }
}

using System;

namespace Pelvira
{
	public partial class McStreamIdsWatcher : IDisposable
	{
		#region private fields
		unsafe MtStreamIdsWatcher*	m_pWatcher;
		bool						m_bNeedReleaseWatcher;
		#endregion

		#region constructors
		public unsafe McStreamIdsWatcher()
		{
			// The native object is allocated first and then constructed in place. If the
			// constructor throws, the raw memory is freed here and the exception is rethrown, so
			// nothing leaks.
			McStreamIdsWatcherCPP* retval = (McStreamIdsWatcherCPP*)Module1.@new((ulong)sizeof(McStreamIdsWatcherCPP));
			McStreamIdsWatcherCPP* watcher = null;
			try
			{
				if (retval != null)
					watcher = Module1.heg(retval, this);
			}
			catch
			{
				Module1.delete(retval, (ulong)sizeof(McStreamIdsWatcherCPP));
				throw;
			}
			m_pWatcher = (MtStreamIdsWatcher*)watcher;
			// Set only here: this instance created the native watcher and must release it.
			m_bNeedReleaseWatcher = true;
			GC.KeepAlive(this);
		}
		internal unsafe McStreamIdsWatcher( MtStreamIdsWatcher* pWatcher )
		{
			m_pWatcher = pWatcher;
			// A wrapper around an existing pointer does not own it, so disposing the wrapper must
			// leave the native watcher alive.
			m_bNeedReleaseWatcher = false;
		}
		#endregion
		public static unsafe McStreamIdsWatcher ActiveWatcher
		{
			// Every get builds a new non-owning wrapper around the current native pointer, so two
			// reads return objects that are not reference-equal.
			get { return new McStreamIdsWatcher(*(MtStreamIdsWatcher**)Module1.fse); }
		}
		
		/// <summary>
		/// OnReadID метод виртуальный метод который следит за идентификаторами
		/// при чтении 
		/// чтение данных из файла 
		/// мы перехватываем идентификаторы и сможем проанализировать прочитанные идентификаторы 
		/// при желании мы сможем переопределить его и анализировать прочитанные данные 
		/// Параметр 
		/// McObjectId id - идентификатор для чтения 
		/// </summary>
		public virtual void OnReadID( ref McObjectId id ) 
		{
		}
		/// <summary>
		/// OnWriteID - виртуальный метод, следит за записью идентификаторов
		/// при записи данных в файл 
		/// мы при необходимости можем переопределить его и следить за записью идентификаторов 
		/// Параметр 
		/// McObjectId id - идентификатор для записи 
		/// </summary>
		public virtual void OnWriteID( McObjectId id ) 
		{
		}
		#region implementation_IDisposable
		/// <remarks>
		/// Если освобождение памяти вызвано напрямую пользователем,
		/// то параметр bManual должен быть true.
		/// </remarks>
		protected virtual void Dispose(bool bManual)
		{
			if (bManual)
				iyb();
			else
			{
				iyc();
			}
		}
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion

	}
}

/*
 * One branch of a leader line, identified by ID inside the leader reached through m_pPtr. Childs
 * returns a new McBLSegmentList for this branch on each read. Disposing clears the held pointer,
 * then disposes the holder inside a finally, so the holder is disposed even if clearing throws.
 */
using System;
using System.Runtime.InteropServices;

namespace Pelvira.Symbols
{
	/// <summary>
	/// Отдельная ветвь ломанной на выноске.
	/// </summary>
	public class McBLSegment : MarshalByRefObject, IDisposable
	{
		#region Поля

		internal int ID;

		internal readonly BaseLeaderPointer m_pPtr;

		#endregion

		#region Свойства класса

		/// <summary>
		/// Вложенные ветки.
		/// </summary>
		public unsafe McBLSegmentList Childs
		{
			get { return new McBLSegmentList(m_pPtr.Pointer, ID); }
		}

		#endregion

		#region The IDisposable pattern

		private unsafe void ReleasePointer()
		{
			m_pPtr.op_Assign(null);
		}

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					ReleasePointer();
				}
				finally
				{
					m_pPtr.Dispose();
				}
			}
			else
				ReleasePointer();
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion
	}
}

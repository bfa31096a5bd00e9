using System;

using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
	/// <summary>
	/// Lifetime is governed by MbRefItem through MbItem.
	/// </summary>
	public class MbCollection : MbItem
	{
		public MbCollection(MbRefItemPtr ptr) : base(ptr) {}
		public unsafe MbCollection(MbRefItem_wrapper* ptr) : base(ptr)  {}

		#region IDisposable Members

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				base.Dispose(true);
			}
			else
			{
				base.Dispose(false);
			}
		}

		#endregion

		/// <summary> Типы коллекций </summary>
		public enum CollectionType
		{
			/// <summary> Облако точек </summary>
			PointCloud = 0,
			/// <summary> Тесселяционная модель </summary>
			Tessellation = 1,
			/// <summary> Массив элементарных объектов </summary>
			Elements = 2,
			/// <summary> Сегментация тесселяционной модели </summary>
			Segmentation = 3
		}
	}
}

using System;
using System.Collections.Generic;
using Pelvira.Geometry;

namespace Pelvira
{
    public partial class McStream : IDisposable
	{
		#region Nested Types

		/// <summary>
		/// Each boundary value says what a stream offset is measured from; the values are passed as
		/// plain ints, so renumbering them changes the meaning of every stored seek.
		/// </summary>
		public enum SeekMode : int
		{
			Start	= -1,	//потоковая граница сработает как смещение от начала.
			Current	= 0,	//потоковая граница сработает как смещение от текущей позиции.
			End		= 1,	//потоковая граница сработает как смещение от конца.
			Tag		= 2,	//потоковая граница сработает как смещение относительно последней обработанной тэговой границы.
		}
		/// <summary>
		/// Tag codes identify the kind of each value in the stream; the numbers are part of the
		/// stored format and must not be renumbered or reused.
		/// </summary>
		public enum TagType : int
		{
			Unknown = 0,
			Version = 1,
			Byte = 2,
			Int = 3,
			IntArr = 4,
			Int64 = 5,
			Double = 6,
			DoubleArr = 7,
			FPoint = 8,
			String = 9,
			StringArr = 10,
			Point = 11,
			Vector = 12,
			Id = 13,
			IdArr = 14,
			GeomEnt = 15,
			GeomEntArr = 16,
			Variant = 17,
			VariantArr = 18,
			Data = 19,
			PointArr = 20,
			VectorArr = 21,
			SubStream = 22,
			ExValue = 23,
			ExValueArr = 24,
			Bool = 25,
			VerBlkEnd = 26,
			Matrix = 27,
			Guid = 28,
			GuidArr = 29,
			BoundBlk = 30,
			/// <summary>
			/// This code stands apart from the others at 63, so new tags added after 30 must not
			/// take it.
			/// </summary>
			DwordPtr = 63,
		};
		/// <summary>
		/// Flags enum: zero means platform dependent, so a test for PlatformDependent with HasFlag
		/// is always true; test the PlatformIndependent bit instead.
		/// </summary>
		[Flags]
		public enum ContentType : int
		{
			PlatformDependent = 0,
			PlatformIndependent = 65536,
		};

		#endregion //Nested Types

		internal unsafe IMcsStream*	m_pS;
		internal bool				m_bDataSkipped;
		/// <summary>
		/// Reports whether any data was skipped while reading, so a caller can tell a complete read
		/// from a partial one.
		/// </summary>
		public bool SomeDataSkippedOnReading
		{
			get { return m_bDataSkipped; }
		}

		#region implementation_IMcsStreamTargetWriter

		#region implementation_IMcsStreamTagWriter

		/// <summary>
		/// Записывает в поток значение перечисленного типа.
		/// </summary>
		/// <param name="e">Значение перечисленного типа.</param>
		/// <returns>Возвращает результат своей работы.</returns>
		public bool PutEnumerable<T>( T e ) where T : System.Enum
		{
            // Convert.ToInt32 throws OverflowException for enums whose values don't fit in an int,
            // such as a large ulong or long value, so only int-sized enums round-trip.
            int ival = Convert.ToInt32(e);
			return PutInt(ival);
		}

        #endregion

        #region implementation_IMcsStreamTagReader

		/// <summary>
		/// Читает из входного потока значение перечисленного типа.
		/// </summary>
		/// <param name="e">Выходной параметр, в котором будет сохранено прочитанное значение перечисленного типа.</param>
		/// <returns> В случае ошибки - false, иначе - true.</returns>
		public bool GetEnumerable<T>( out T e ) where T : System.Enum
		{
			// Reads the value as an int and accepts it only if it names a defined member of T.
			T firstVal;
			// The out parameter is set to default(T) first, so a failed read never leaves it
			// unassigned or holding a partial value.
			e = default(T);

			int tmpVal = 0;
			if (!GetInt(out tmpVal))
				return false;

			firstVal = (T)System.Enum.ToObject(typeof(T), tmpVal);

            Type t1 = typeof(T);

            ValueType t2 = firstVal;

            // An undefined number, such as one written by a newer enum, makes the read return
            // false. For a [Flags] enum a combination like 3 with no member of its own is rejected
            // too.
            if (System.Enum.IsDefined(t1, t2))
            {
                e = firstVal;

                return true;
            }
            else
                return false;
        }
		#endregion

		#region version

		/// <summary>
		/// Помещает в поток граничную пару тэгов mcsStrTagVersionBlockStart + mcsStrTagVersionBlockEnd с заданными номерами версий.
		/// Блоки версионной записи не могут пересекаться, т.е. открыв один блок записи - перед тем, как создавать новую блок,
		/// необходимо закрыть предыдущий (после нижеследующего вызова WriteVersionBlockStart последует вызов WriteVersionBlockEnd).
		/// </summary>
		/// <param name="majorVersion">Мажорная версия пакета данных, записываемого в поток.</param>
		/// <param name="minorVersion">Минорная версия пакета данных, записываемого в поток.</param>
		/// <returns>Возвращает результат своей работы.</returns>
		public bool WriteVersionBlockStart(Int16 majorVersion, Int16 minorVersion)
		{
			return PutVersion(majorVersion, minorVersion);
		}
		/// <summary>
		/// Помещает в поток граничную пару тэгов mcsStrTagVersionBlockStart + mcsStrTagVersionBlockEnd с заданным номером мажорной версии.
		/// Блоки версионной записи не могут пересекаться, т.е. открыв один блок записи - перед тем, как создавать новую блок,
		/// необходимо закрыть предыдущий (после нижеследующего вызова WriteVersionBlockStart последует вызов WriteVersionBlockEnd).
		/// </summary>
		/// <param name="majorVersion">Мажорная версия пакета данных, записываемого в поток.</param>
		/// <returns>Возвращает результат своей работы.</returns>
		public bool WriteVersionBlockStart(Int16 majorVersion)
		{
			return PutVersion(majorVersion);
		}
		/// <summary>
		/// Читает из потока граничную пару тэгов mcsStrTagVersionBlockStart + mcsStrTagVersionBlockEnd и выдает ее номер.
		/// Блоки версионной записи не могут пересекаться, т.е. открыв один блок чтения -
		/// перед тем, как начинать новый блок, необходимо закрыть предыдущий (после нижеследующего вызова ReadVersionBlockStart последует вызов ReadVersionBlockEnd)
		/// </summary>
		/// <param name="majorVersion">Выходной параметр, в котором будет сохранена мажорная версия пакета данных прочитанного из потока.</param>
		/// <param name="minorVersion">Выходной параметр, в котором будет сохранена минорная версия пакета данных, прочитанного из потока.</param>
		/// <returns>В случае ошибки - false, иначе - true.</returns>
		public bool ReadVersionBlockStart(out Int16 majorVersion, out Int16 minorVersion)
		{
			return GetVersion(out majorVersion, out minorVersion);
		}
		/// <summary>
		/// Читает из потока граничную пару тэгов mcsStrTagVersionBlockStart + mcsStrTagVersionBlockEnd и выдает мажорную версию пакета данных, записанных в поток.
		/// Блоки версионной записи не могут пересекаться, т.е. открыв один блок чтения - перед тем,
		/// как начинать новый блок, необходимо закрыть предыдущий (после нижеследующего вызова ReadVersionBlockStart последует вызов ReadVersionBlockEnd).
		/// </summary>
		/// <param name="majorVersion">Выходной параметр, в котором будет сохранена мажорная версия пакета данных прочитанного из потока.</param>
		/// <returns>В случае ошибки - false, иначе - true.</returns>
		public bool ReadVersionBlockStart(out Int16 majorVersion)
		{
			return GetVersion(out majorVersion);
		}
		#endregion version

		#region raw_string

		/// <summary>
		/// The false passed on is the default for the second argument of the full overload; these
		/// short forms only fix it.
		/// </summary>
		public bool GetRawData(out byte[] __unnamed000)
		{
			return _GetRawData(out __unnamed000, false);
		}
		public bool GetDataAsString(out string __unnamed000)
		{
			return _GetDataAsString(out __unnamed000, false);
		}
		#endregion raw_string

		#endregion implementation_IMcsStreamTargetReader

		#region ToByteArray/FromByteArray
		/// <summary>
		/// Создает копию внутреннего буфера, в который был помещен поток, и возвращает его в виде байтового массива.
		/// </summary>
		public byte[] ToByteArray()
		{
			return ToByteArray(false);
		}
		#endregion
		#region ToFile/FromFile
		public bool ToFile(string filePath)
		{
			return ToFile(filePath, false);
		}
		#endregion ToFile/FromFile
		#region ToString/FromString
		public override string ToString()
		{
			return this.ToString(false);
		}
		#endregion ToString/FromString

		/// <summary>
		/// Fills in the default false for the last argument of the full ReplaceIDs overload.
		/// </summary>
		public void ReplaceIDs(Dictionary<McObjectId, McObjectId> replacementMap, bool autoFillReplacementMap)
		{
			ReplaceIDs(replacementMap, autoFillReplacementMap, false);
		}
		/// <summary>
		/// Вызывает метод ReplaceIDs с 2 параметром по умолчанию в виде false
		/// </summary>
		public void ReplaceIDs(Dictionary<McObjectId, McObjectId> replacementMap)
		{
			ReplaceIDs(replacementMap, false, false);
		}

		#region Conversions from/to native
		/// <summary>
		/// Maps the native filer kind to the managed serialization mode. Clone, entity replace, new
		/// object and another-context all map to Cloning; only the copy filer gives Copying.
		/// </summary>
		internal static SerializationMode modeNativeToManaged(McsStreamDwgFilerTypeEnum nativeMode)
		{
			switch (nativeMode)
			{
				case McsStreamDwgFilerTypeEnum.mcsStrDwgFileMode:
					return SerializationMode.File;
				case McsStreamDwgFilerTypeEnum.mcsStrDwgCloneMode:
				case McsStreamDwgFilerTypeEnum.mcsStrDwgEntRpl:
				case McsStreamDwgFilerTypeEnum.mcsStrDwgObjNew:
					return SerializationMode.Cloning;
				case McsStreamDwgFilerTypeEnum.mcsStrDwgAnothContext: // RC12
					return SerializationMode.Cloning;				  // RC12
				case McsStreamDwgFilerTypeEnum.mcsStrDwgCopy:
					return SerializationMode.Copying;
				// An unknown native kind is logged in debug builds only and falls back to File, so
				// new native modes read as file saves until they are added here.
				default:
					{
						System.Diagnostics.Debug.WriteLine("MapiBaseTypes::modeNativeToManaged: unknown stream filer type");
						return SerializationMode.File;
					}
			}
		}
        #endregion Conversions from/to native

        #region Disposing
        /// <summary>
        /// The finalizer passes false, so it runs only the unmanaged release and does not touch
        /// other managed objects.
        /// </summary>
        ~McStream()
        {
            // Simply call Dispose(false).
            Dispose(false);
        }

		private void ReleaseStream()
		{
			ixz();
		}

        #region implementation_IDisposable
		/// <remarks>
		/// Если освобождение памяти вызвано напрямую пользователем,
		/// то параметр bManual должен быть true.
		/// </remarks>
		protected virtual void Dispose(bool bManual)
		{
			if (bManual)
			{
				ReleaseStream();
	        }
			else
	        {
				ixz();
            }
		}
		public void Dispose()
		{
			Dispose(true);
			// After a manual dispose the native stream is already released, so the finalizer is
			// suppressed to keep it from being released a second time.
			GC.SuppressFinalize(this);
		}
		#endregion implementation_IDisposable
		#endregion Disposing
	};
}

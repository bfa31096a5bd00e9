/*
 * Reads values back from the wrapped SerializationInfo by property name, with one typed overload
 * for each supported scalar and array type. Each public GetValue forwards to the private _GetValue
 * with the same out type, so C# overload resolution picks the reader. Every reader turns the name
 * into a qualified numeric key with _MakeFullName, which depends on the nested object names pushed
 * at the time of the call. It then checks m_mapKeys, so only names registered through Add are
 * read, and fetches the stored object. Scalar readers demand an exact runtime type, while the
 * string, object and array readers also treat a stored null as success.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.InteropServices;
using System.Security;

using Pelvira.Geometry;
using McLbType = System.Int64;

namespace Pelvira
{
	/// <summary>
	/// Класс-обертка над SerializationInfo, позволяет сериализовать как простые типы,
	/// так и специальные типы, которые реализуют сериализацию в явном виде.
	/// </summary>
	public sealed partial class McSerializationInfo : IDisposable
	{
		#region Получение значения - открытые методы

		/// <summary>
		/// Получить массив Matrix3d
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool GetValue(String name, out Pelvira.Geometry.Matrix3d[] value)
		{
			// The out parameter's type alone selects which private reader runs, so changing the
			// declared type here sends the call to a different reader without any compile error.
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получить массив Vector3d
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool GetValue(String name, out Pelvira.Geometry.Vector3d[] value)
		{
			// A stored null Vector3d[] comes back as success with a null array, so callers must
			// check the array as well as the result.
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получить массив Point3d
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool GetValue(String name, out Pelvira.Geometry.Point3d[] value)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получить массив Color
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool GetValue(String name, out System.Drawing.Color[] value)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получить массив Guid
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool GetValue(String name, out Guid[] value)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получить массив McObjectId
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool GetValue(String name, out McObjectId[] value)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получить массив DateTime
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool GetValue(String name, out DateTime[] value)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получить массив строк
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool GetValue(String name, out String[] value)
		{
			// True does not promise a non-null array: null stored under the name is reported as a
			// successful read.
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получить массив decimal
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool GetValue(String name, out decimal[] value)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получить массив double
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool GetValue(String name, out double[] value)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получить массив float
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool GetValue(String name, out float[] value)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получить массив UInt64
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool GetValue(String name, out ulong[] value)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получить массив Int64
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool GetValue(String name, out long[] value)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получить массив UInt32
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool GetValue(String name, out uint[] value)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получить массив Int32
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool GetValue(String name, out int[] value)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получить массив UInt16
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool GetValue(String name, out ushort[] value)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получить массив Int16
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool GetValue(String name, out short[] value)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получить массив Byte
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool GetValue(String name, out byte[] value)
		{
			// Only an object that is exactly byte[] at run time is returned; a byte array stored
			// under another declared type still reaches the same exact-type test.
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получить массив SByte
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool GetValue(String name, out sbyte[] value)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получить массив символов
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool GetValue(String name, out char[] value)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получить массив логических значений
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool GetValue(String name, out bool[] value)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получить значение типа Matrix3d
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool GetValue(String name, out Pelvira.Geometry.Matrix3d value)
		{
			// From here on the scalar overloads begin. Unlike the array readers above, their
			// private readers return false for a stored null and leave value at its default.
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получить значение типа Vector3d
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool GetValue(String name, out Pelvira.Geometry.Vector3d value)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получить значение типа Point3d
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool GetValue(String name, out Pelvira.Geometry.Point3d value)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получить значение типа Color
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool GetValue(String name, out System.Drawing.Color value)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получить значение типа Guid
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool GetValue(String name, out Guid value)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получить значение типа McObjectId
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool GetValue(String name, out McObjectId value)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получить значение типа DateTime
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool GetValue(String name, out DateTime value)
		{
			// A false result leaves value as default(DateTime), the zero-tick value, which is
			// indistinguishable from a stored default without the return flag.
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получить строку
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool GetValue(String name, out String value)
		{
			// A string read succeeds with null when null was stored, so a true result does not
			// mean the string is non-null.
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получить значение типа decimal
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool GetValue(String name, out decimal value)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получить значение типа double
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool GetValue(String name, out double value)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получить значение типа float
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool GetValue(String name, out float value)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получить значение типа UInt64
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool GetValue(String name, out ulong value)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получить значение типа Int64
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool GetValue(String name, out long value)
		{
			// An Int32 stored under the name is not widened: the long reader requires the boxed
			// value to be exactly long, and returns false otherwise.
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получить значение типа UInt32
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool GetValue(String name, out uint value)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получить значение типа Int32
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool GetValue(String name, out int value)
		{
			// Add stores enum values as Int32, so an enum property is read back through this
			// overload and then cast by the caller.
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получить значение типа UInt16
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool GetValue(String name, out ushort value)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получить значение типа Int16
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool GetValue(String name, out short value)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получить значение типа Byte
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool GetValue(String name, out byte value)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получить значение типа SByte
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool GetValue(String name, out sbyte value)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получить символ
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool GetValue(String name, out char value)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получить логическое значение
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool GetValue(String name, out bool value)
		{
			// A stored false and a failed read both leave value false; only the returned flag
			// tells them apart.
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получить объект любого типа
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool GetValue(String name, out Object value)
		{
			// Returns whatever is stored under the name, of any type, including null, so it can
			// read values that the typed overloads reject for a type mismatch.
			return _GetValue(name, out value);
		}

		#endregion

		#region Получение значения - по имени свойства и признаку null -значения

		/// <summary>
		/// Внутренний метод: получить логическое значение
		/// </summary>
		/// <param name="name">Имя свойства</param>
		/// <param name="value">Получаемое значение</param>
		/// <returns>Признак того, что получение значение прошло успешно</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool			_GetValue
		(
			String				name,
			out bool			value
		)
		{
			// A null or empty name never resolves to a key, so it goes straight to the failure
			// path at the end of the method.
			if (!String.IsNullOrEmpty(name))
			{
				// The qualified key depends on the object names currently pushed by _Start, so a
				// value must be read inside the same nesting in which it was added. For example,
				// if "Width" got code 3, it is "3" at top level and "1.3" inside an object coded
				// 1. _MakeFullName also assigns a new code to a name it has not seen, so even a
				// failed lookup grows m_mapKey2Code.
				String qname = _MakeFullName(name);
				// Only keys recorded by Add are queried. Asking SerializationInfo for an absent
				// name would throw SerializationException, so this check turns a missing value
				// into a false result.
				if (m_mapKeys.ContainsKey(qname))
				{
					// Requesting typeof(Object) makes SerializationInfo return the stored object
					// as is, because every type is assignable to Object and the FormatterConverter
					// is not used.
					var		obj = m_info.GetValue(qname, typeof(Object));
					// The exact-type test means there is no conversion. A stored int, a stored
					// string "true", or a stored null all fail here.
					if (null != obj && obj.GetType() == typeof(bool))
					{
						value = (bool)obj;
						return true;
					}
				}
			}

			// Every failure path ends here with value false: an empty name, an unknown key, a null
			// value or a wrongly typed value. A stored false therefore looks the same unless the
			// caller checks the result.
			value = false;
			return		false;
		}


		/// <summary>
		/// Внутренний метод: получить значение типа 
		/// float
		/// </summary>
		/// <param name="name">Имя свойства</param>
		/// <param name="value">Получаемое значение</param>
		/// <returns>Признак того, что получение значение прошло успешно</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool			_GetValue
		(
			String				name,
			out float			value
		)
		{
			if (!String.IsNullOrEmpty(name))
			{
				String qname = _MakeFullName(name);
				if (m_mapKeys.ContainsKey(qname))
				{
					var		obj = m_info.GetValue(qname, typeof(Object));
					// A value stored as double, such as 1.5, does not match typeof(float), so this
					// reader returns false instead of narrowing it.
					if (null != obj && obj.GetType() == typeof(float))
					{
						value = (float)obj;
						return true;
					}
				}
			}

			// On failure value is 0f, the same as a stored zero, and only the return value
			// separates the two.
			value = 0;
			return		false;
		}


		/// <summary>
		/// Внутренний метод: получить значение типа 
		/// Int16
		/// </summary>
		/// <param name="name">Имя свойства</param>
		/// <param name="value">Получаемое значение</param>
		/// <returns>Признак того, что получение значение прошло успешно</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool			_GetValue
		(
			String				name,
			out short			value
		)
		{
			if (!String.IsNullOrEmpty(name))
			{
				String qname = _MakeFullName(name);
				if (m_mapKeys.ContainsKey(qname))
				{
					var		obj = m_info.GetValue(qname, typeof(Object));
					// A stored int 5 fails here even though it fits in Int16, because the boxed
					// type must be exactly short.
					if (null != obj && obj.GetType() == typeof(short))
					{
						value = (short)obj;
						return true;
					}
				}
			}

			value = 0;
			return		false;
		}


		/// <summary>
		/// Внутренний метод: получить значение типа 
		/// double
		/// </summary>
		/// <param name="name">Имя свойства</param>
		/// <param name="value">Получаемое значение</param>
		/// <returns>Признак того, что получение значение прошло успешно</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool			_GetValue
		(
			String				name,
			out double			value
		)
		{
			if (!String.IsNullOrEmpty(name))
			{
				String qname = _MakeFullName(name);
				if (m_mapKeys.ContainsKey(qname))
				{
					var		obj = m_info.GetValue(qname, typeof(Object));
					// A stored float 2.5f is not accepted; the double reader does not widen, so
					// the value must have been added as a double.
					if (null != obj && obj.GetType() == typeof(double))
					{
						value = (double)obj;
						return true;
					}
				}
			}

			value = 0;
			return		false;
		}


		/// <summary>
		/// Внутренний метод: получить значение типа 
		/// Int32
		/// </summary>
		/// <param name="name">Имя свойства</param>
		/// <param name="value">Получаемое значение</param>
		/// <returns>Признак того, что получение значение прошло успешно</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool			_GetValue
		(
			String				name,
			out int			value
		)
		{
			if (!String.IsNullOrEmpty(name))
			{
				String qname = _MakeFullName(name);
				if (m_mapKeys.ContainsKey(qname))
				{
					var		obj = m_info.GetValue(qname, typeof(Object));
					// Enum values that Add stored as Int32 pass this test, which is how enum
					// properties come back out.
					if (null != obj && obj.GetType() == typeof(int))
					{
						value = (int)obj;
						return true;
					}
				}
			}

			value = 0;
			return		false;
		}


		/// <summary>
		/// Внутренний метод: получить значение типа 
		/// SByte
		/// </summary>
		/// <param name="name">Имя свойства</param>
		/// <param name="value">Получаемое значение</param>
		/// <returns>Признак того, что получение значение прошло успешно</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool			_GetValue
		(
			String				name,
			out sbyte			value
		)
		{
			if (!String.IsNullOrEmpty(name))
			{
				String qname = _MakeFullName(name);
				if (m_mapKeys.ContainsKey(qname))
				{
					var		obj = m_info.GetValue(qname, typeof(Object));
					// Signed and unsigned bytes are distinct boxed types, so a stored byte 200
					// fails here even when the caller expects a small number.
					if (null != obj && obj.GetType() == typeof(sbyte))
					{
						value = (sbyte)obj;
						return true;
					}
				}
			}

			value = 0;
			return		false;
		}


		/// <summary>
		/// Внутренний метод: получить значение типа 
		/// UInt32
		/// </summary>
		/// <param name="name">Имя свойства</param>
		/// <param name="value">Получаемое значение</param>
		/// <returns>Признак того, что получение значение прошло успешно</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool			_GetValue
		(
			String				name,
			out uint			value
		)
		{
			if (!String.IsNullOrEmpty(name))
			{
				String qname = _MakeFullName(name);
				if (m_mapKeys.ContainsKey(qname))
				{
					var		obj = m_info.GetValue(qname, typeof(Object));
					// A stored int 7 fails the uint reader; sign does not matter, only the exact
					// boxed type.
					if (null != obj && obj.GetType() == typeof(uint))
					{
						value = (uint)obj;
						return true;
					}
				}
			}

			value = 0;
			return		false;
		}


		/// <summary>
		/// Внутренний метод: получить значение типа 
		/// Int64
		/// </summary>
		/// <param name="name">Имя свойства</param>
		/// <param name="value">Получаемое значение</param>
		/// <returns>Признак того, что получение значение прошло успешно</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool			_GetValue
		(
			String				name,
			out long			value
		)
		{
			if (!String.IsNullOrEmpty(name))
			{
				String qname = _MakeFullName(name);
				if (m_mapKeys.ContainsKey(qname))
				{
					var		obj = m_info.GetValue(qname, typeof(Object));
					// The value must have been added as a 64-bit integer. An Int32 counter stored
					// earlier has to be read with the int overload.
					if (null != obj && obj.GetType() == typeof(long))
					{
						value = (long)obj;
						return true;
					}
				}
			}

			value = 0;
			return		false;
		}


		/// <summary>
		/// Внутренний метод: получить значение типа 
		/// UInt64
		/// </summary>
		/// <param name="name">Имя свойства</param>
		/// <param name="value">Получаемое значение</param>
		/// <returns>Признак того, что получение значение прошло успешно</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool			_GetValue
		(
			String				name,
			out ulong			value
		)
		{
			if (!String.IsNullOrEmpty(name))
			{
				String qname = _MakeFullName(name);
				if (m_mapKeys.ContainsKey(qname))
				{
					var		obj = m_info.GetValue(qname, typeof(Object));
					// Only a boxed ulong passes; a stored long 10 is rejected even though it is
					// non-negative.
					if (null != obj && obj.GetType() == typeof(ulong))
					{
						value = (ulong)obj;
						return true;
					}
				}
			}

			value = 0;
			return		false;
		}


		/// <summary>
		/// Внутренний метод: получить значение типа 
		/// char
		/// </summary>
		/// <param name="name">Имя свойства</param>
		/// <param name="value">Получаемое значение</param>
		/// <returns>Признак того, что получение значение прошло успешно</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool			_GetValue
		(
			String				name,
			out char			value
		)
		{
			if (!String.IsNullOrEmpty(name))
			{
				String qname = _MakeFullName(name);
				if (m_mapKeys.ContainsKey(qname))
				{
					var		obj = m_info.GetValue(qname, typeof(Object));
					// The value must be a boxed char; a one-character string such as "A" is a
					// String and fails.
					if (null != obj && obj.GetType() == typeof(char))
					{
						value = (char)obj;
						return true;
					}
				}
			}

			// The failure value '\0' is also a valid stored character, so the return value is the
			// only reliable signal.
			value = '\0';
			return		false;
		}


		/// <summary>
		/// Внутренний метод: получить значение типа 
		/// Byte
		/// </summary>
		/// <param name="name">Имя свойства</param>
		/// <param name="value">Получаемое значение</param>
		/// <returns>Признак того, что получение значение прошло успешно</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool			_GetValue
		(
			String				name,
			out byte			value
		)
		{
			if (!String.IsNullOrEmpty(name))
			{
				String qname = _MakeFullName(name);
				if (m_mapKeys.ContainsKey(qname))
				{
					var		obj = m_info.GetValue(qname, typeof(Object));
					// A stored sbyte or int with a value in byte range is still rejected, because
					// the boxed type must be exactly byte.
					if (null != obj && obj.GetType() == typeof(byte))
					{
						value = (byte)obj;
						return true;
					}
				}
			}

			value = 0;
			return		false;
		}


		/// <summary>
		/// Внутренний метод: получить значение типа 
		/// UInt16
		/// </summary>
		/// <param name="name">Имя свойства</param>
		/// <param name="value">Получаемое значение</param>
		/// <returns>Признак того, что получение значение прошло успешно</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool			_GetValue
		(
			String				name,
			out ushort			value
		)
		{
			if (!String.IsNullOrEmpty(name))
			{
				String qname = _MakeFullName(name);
				if (m_mapKeys.ContainsKey(qname))
				{
					var		obj = m_info.GetValue(qname, typeof(Object));
					// Char and ushort share a 16-bit size but are different types, so a stored
					// char fails here.
					if (null != obj && obj.GetType() == typeof(ushort))
					{
						value = (ushort)obj;
						return true;
					}
				}
			}

			value = 0;
			return		false;
		}


		/// <summary>
		/// Внутренний метод: получить значение типа 
		/// decimal
		/// </summary>
		/// <param name="name">Имя свойства</param>
		/// <param name="value">Получаемое значение</param>
		/// <returns>Признак того, что получение значение прошло успешно</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool			_GetValue
		(
			String				name,
			out decimal			value
		)
		{
			if (!String.IsNullOrEmpty(name))
			{
				String qname = _MakeFullName(name);
				if (m_mapKeys.ContainsKey(qname))
				{
					var		obj = m_info.GetValue(qname, typeof(Object));
					// A stored double 1.25 is not converted to decimal; only a boxed decimal
					// passes.
					if (null != obj && obj.GetType() == typeof(decimal))
					{
						value = (decimal)obj;
						return true;
					}
				}
			}

			// The integer literal 0 converts implicitly to 0m for the failure result.
			value = 0;
			return		false;
		}


		/// <summary>
		/// Внутренний метод: получить значение типа 
		/// DateTime
		/// </summary>
		/// <param name="name">Имя свойства</param>
		/// <param name="value">Получаемое значение</param>
		/// <returns>Признак того, что получение значение прошло успешно</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool			_GetValue
		(
			String				name,
			out DateTime			value
		)
		{
			if (!String.IsNullOrEmpty(name))
			{
				String qname = _MakeFullName(name);
				if (m_mapKeys.ContainsKey(qname))
				{
					var		obj = m_info.GetValue(qname, typeof(Object));
					// The value must be a boxed DateTime; a date stored as a string or as a tick
					// count fails.
					if (null != obj && obj.GetType() == typeof(DateTime))
					{
						value = (DateTime)obj;
						return true;
					}
				}
			}

			// On failure value is default(DateTime), the zero-tick value.
			value = default;
			return		false;
		}


		/// <summary>
		/// Внутренний метод: получить значение типа 
		/// McObjectId
		/// </summary>
		/// <param name="name">Имя свойства</param>
		/// <param name="value">Получаемое значение</param>
		/// <returns>Признак того, что получение значение прошло успешно</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool			_GetValue
		(
			String				name,
			out McObjectId			value
		)
		{
			if (!String.IsNullOrEmpty(name))
			{
				String qname = _MakeFullName(name);
				if (m_mapKeys.ContainsKey(qname))
				{
					var		obj = m_info.GetValue(qname, typeof(Object));
					// The runtime type must be exactly McObjectId, matching the type under which
					// Add registered it as supported.
					if (null != obj && obj.GetType() == typeof(McObjectId))
					{
						value = (McObjectId)obj;
						return true;
					}
				}
			}

			value = default;
			return		false;
		}


		/// <summary>
		/// Внутренний метод: получить значение типа 
		/// Guid
		/// </summary>
		/// <param name="name">Имя свойства</param>
		/// <param name="value">Получаемое значение</param>
		/// <returns>Признак того, что получение значение прошло успешно</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool			_GetValue
		(
			String				name,
			out Guid			value
		)
		{
			if (!String.IsNullOrEmpty(name))
			{
				String qname = _MakeFullName(name);
				if (m_mapKeys.ContainsKey(qname))
				{
					var		obj = m_info.GetValue(qname, typeof(Object));
					// A Guid stored as its string form is a String, not a Guid, and is rejected.
					if (null != obj && obj.GetType() == typeof(Guid))
					{
						value = (Guid)obj;
						return true;
					}
				}
			}

			value = default;
			return		false;
		}


		/// <summary>
		/// Внутренний метод: получить значение типа 
		/// Color
		/// </summary>
		/// <param name="name">Имя свойства</param>
		/// <param name="value">Получаемое значение</param>
		/// <returns>Признак того, что получение значение прошло успешно</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool			_GetValue
		(
			String				name,
			out System.Drawing.Color			value
		)
		{
			if (!String.IsNullOrEmpty(name))
			{
				String qname = _MakeFullName(name);
				if (m_mapKeys.ContainsKey(qname))
				{
					var		obj = m_info.GetValue(qname, typeof(Object));
					// Add accepts System.Drawing.Color as a supported type and stores it with that
					// type, so it comes back boxed as Color and passes this test.
					if (null != obj && obj.GetType() == typeof(System.Drawing.Color))
					{
						value = (System.Drawing.Color)obj;
						return true;
					}
				}
			}

			value = default;
			return		false;
		}


		/// <summary>
		/// Внутренний метод: получить значение типа 
		/// Point3d
		/// </summary>
		/// <param name="name">Имя свойства</param>
		/// <param name="value">Получаемое значение</param>
		/// <returns>Признак того, что получение значение прошло успешно</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool			_GetValue
		(
			String				name,
			out Pelvira.Geometry.Point3d		value
		)
		{
			if (!String.IsNullOrEmpty(name))
			{
				String qname = _MakeFullName(name);
				if (m_mapKeys.ContainsKey(qname))
				{
					var		obj = m_info.GetValue(qname, typeof(Object));
					// The runtime type must be exactly Point3d, so a Vector3d with the same
					// coordinates is rejected.
					if (null != obj && obj.GetType() == typeof(Pelvira.Geometry.Point3d))
					{
						value = (Pelvira.Geometry.Point3d)obj;
						return true;
					}
				}
			}

			value = default;
			return		false;
		}


		/// <summary>
		/// Внутренний метод: получить значение типа 
		/// Vector3d
		/// </summary>
		/// <param name="name">Имя свойства</param>
		/// <param name="value">Получаемое значение</param>
		/// <returns>Признак того, что получение значение прошло успешно</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool			_GetValue
		(
			String				name,
			out Pelvira.Geometry.Vector3d		value
		)
		{
			if (!String.IsNullOrEmpty(name))
			{
				String qname = _MakeFullName(name);
				if (m_mapKeys.ContainsKey(qname))
				{
					var		obj = m_info.GetValue(qname, typeof(Object));
					// Vector3d and Point3d are separate types here, so the exact-type test keeps a
					// stored point from being read as a vector.
					if (null != obj && obj.GetType() == typeof(Pelvira.Geometry.Vector3d))
					{
						value = (Pelvira.Geometry.Vector3d)obj;
						return true;
					}
				}
			}

			value = default;
			return		false;
		}


		/// <summary>
		/// Внутренний метод: получить значение типа 
		/// Matrix3d
		/// </summary>
		/// <param name="name">Имя свойства</param>
		/// <param name="value">Получаемое значение</param>
		/// <returns>Признак того, что получение значение прошло успешно</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool			_GetValue
		(
			String				name,
			out Pelvira.Geometry.Matrix3d		value
		)
		{
			if (!String.IsNullOrEmpty(name))
			{
				String qname = _MakeFullName(name);
				if (m_mapKeys.ContainsKey(qname))
				{
					var		obj = m_info.GetValue(qname, typeof(Object));
					// The Matrix3d must have been stored as a Matrix3d value; no other
					// representation of a matrix is accepted.
					if (null != obj && obj.GetType() == typeof(Pelvira.Geometry.Matrix3d))
					{
						value = (Pelvira.Geometry.Matrix3d)obj;
						return true;
					}
				}
			}

			value = default;
			return		false;
		}

		/// <summary>
		/// Внутренний метод: методы действуют точно также, т.е. получают объект, причем этот объект должен быть
		/// правильного типа. Типы object и string считаются тождественными 
		/// </summary>
		/// <param name="name">Имя свойства</param>
		/// <param name="value">Получаемое значение</param>
		/// <returns>Признак того, что получение значение прошло успешно</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool			_GetValue
		(
			String				name,
			out Object			value
		)
		{
			if (!String.IsNullOrEmpty(name))
			{
				String qname = _MakeFullName(name);
				if (m_mapKeys.ContainsKey(qname))
				{
					var		obj = m_info.GetValue(qname, typeof(Object));
					// A stored null counts as success here, unlike in the scalar readers. A
					// missing key also leaves value null but returns false.
					if (null == obj)
					{
						value = obj;
						return true;
					}

					// With objType fixed to typeof(Object), the next test holds for any non-null
					// stored value, so this reader returns the value whatever its runtime type.
					var		objType = typeof(Object);
					if (objType == typeof(Object))
					{
						value = (Object)obj;
						return true;
					}
					if (obj.GetType() == typeof(Object))
					{
						value = (Object)obj;
						return true;
					}
				}
			}

			value = default;
			return		false;
		}

		/// <summary>
		/// Внутренний метод: методы действуют точно также, т.е. получают объект, причем этот объект должен быть
		/// правильного типа. Типы object и string считаются тождественными 
		/// </summary>
		/// <param name="name">Имя свойства</param>
		/// <param name="value">Получаемое значение</param>
		/// <returns>Признак того, что получение значение прошло успешно(значение может быть null)</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool			_GetValue
		(
			String				name,
			out String			value
		)
		{
			if (!String.IsNullOrEmpty(name))
			{
				String qname = _MakeFullName(name);
				if (m_mapKeys.ContainsKey(qname))
				{
					var		obj = m_info.GetValue(qname, typeof(Object));
					// Null stored under the name is a successful read with a null string. That is
					// the only case where true comes with a null value.
					if (null == obj)
					{
						value = obj as String;
						return true;
					}

					var		objType = typeof(Object);
					if (objType == typeof(String))
					{
						value = obj as String;
						return true;
					}
					// The stored object must be exactly String at run time. Anything else, such as
					// a char[] or a boxed number, gives false with a null value.
					if (obj.GetType() == typeof(String))
					{
						value = obj as String;
						return true;
					}
				}
			}

			value = default;
			return		false;
		}

		/// <summary>
		/// Reads a bool[] stored under the name. A stored null is a success with a null array, and
		/// any non-null object must be exactly bool[] at run time. U1 marshals the result as a
		/// single byte wherever the method is reached through interop.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool			_GetValue
		(
			String				name,
			out Boolean[]			value
		)
		{
			if (!String.IsNullOrEmpty(name))
			{
				String qname = _MakeFullName(name);
				if (m_mapKeys.ContainsKey(qname))
				{
					var		obj = m_info.GetValue(qname, typeof(Object));
					if (null == obj)
					{
						value = obj as bool[];
						return true;
					}

					var		objType = typeof(Object);
					if (objType == typeof(bool[]))
					{
						value = obj as bool[];
						return true;
					}
					// The exact match rejects an object[] whose elements happen to be bools; only
					// a genuine bool[] passes.
					if (obj.GetType() == typeof(bool[]))
					{
						value = obj as bool[];
						return true;
					}
				}
			}

			// On failure the array is null, exactly as for a stored null, so only the return value
			// tells a missing key from a stored null.
			value = null;
			return		false;
		}

		/// <summary>
		/// Reads a char[] by name; a stored String is not split into characters, and only an actual
		/// char[] is returned.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool			_GetValue
		(
			String				name,
			out Char[]			value
		)
		{
			if (!String.IsNullOrEmpty(name))
			{
				String qname = _MakeFullName(name);
				if (m_mapKeys.ContainsKey(qname))
				{
					var		obj = m_info.GetValue(qname, typeof(Object));
					if (null == obj)
					{
						value = obj as char[];
						return true;
					}

					var		objType = typeof(Object);
					if (objType == typeof(char[]))
					{
						value = obj as char[];
						return true;
					}
					if (obj.GetType() == typeof(char[]))
					{
						value = obj as char[];
						return true;
					}
				}
			}

			value = null;
			return		false;
		}

		/// <summary>
		/// Reads an sbyte[] by name. The CLR lets a byte[] pass an 'as sbyte[]' cast, but the exact
		/// GetType test below rejects it first.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool			_GetValue
		(
			String				name,
			out SByte[]			value
		)
		{
			if (!String.IsNullOrEmpty(name))
			{
				String qname = _MakeFullName(name);
				if (m_mapKeys.ContainsKey(qname))
				{
					var		obj = m_info.GetValue(qname, typeof(Object));
					if (null == obj)
					{
						value = obj as sbyte[];
						return true;
					}

					var		objType = typeof(Object);
					if (objType == typeof(sbyte[]))
					{
						value = obj as sbyte[];
						return true;
					}
					if (obj.GetType() == typeof(sbyte[]))
					{
						value = obj as sbyte[];
						return true;
					}
				}
			}

			value = null;
			return		false;
		}

		/// <summary>
		/// Reads a byte[] by name; as with the other array readers, a stored null returns true with
		/// a null array.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool			_GetValue
		(
			String				name,
			out Byte[]			value
		)
		{
			if (!String.IsNullOrEmpty(name))
			{
				String qname = _MakeFullName(name);
				if (m_mapKeys.ContainsKey(qname))
				{
					var		obj = m_info.GetValue(qname, typeof(Object));
					if (null == obj)
					{
						value = obj as byte[];
						return true;
					}

					var		objType = typeof(Object);
					if (objType == typeof(byte[]))
					{
						value = obj as byte[];
						return true;
					}
					if (obj.GetType() == typeof(byte[]))
					{
						value = obj as byte[];
						return true;
					}
				}
			}

			value = null;
			return		false;
		}

		/// <summary>
		/// Reads a short[] by name. An int[] holding small numbers fails, because element types are
		/// never converted.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool			_GetValue
		(
			String				name,
			out Int16[]			value
		)
		{
			if (!String.IsNullOrEmpty(name))
			{
				String qname = _MakeFullName(name);
				if (m_mapKeys.ContainsKey(qname))
				{
					var		obj = m_info.GetValue(qname, typeof(Object));
					if (null == obj)
					{
						value = obj as short[];
						return true;
					}

					var		objType = typeof(Object);
					if (objType == typeof(short[]))
					{
						value = obj as short[];
						return true;
					}
					if (obj.GetType() == typeof(short[]))
					{
						value = obj as short[];
						return true;
					}
				}
			}

			value = null;
			return		false;
		}

		/// <summary>
		/// Reads a ushort[] by name; a stored short[] or char[] of the same element size is
		/// rejected by the exact type check.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool			_GetValue
		(
			String				name,
			out UInt16[]			value
		)
		{
			if (!String.IsNullOrEmpty(name))
			{
				String qname = _MakeFullName(name);
				if (m_mapKeys.ContainsKey(qname))
				{
					var		obj = m_info.GetValue(qname, typeof(Object));
					if (null == obj)
					{
						value = obj as ushort[];
						return true;
					}

					var		objType = typeof(Object);
					if (objType == typeof(ushort[]))
					{
						value = obj as ushort[];
						return true;
					}
					if (obj.GetType() == typeof(ushort[]))
					{
						value = obj as ushort[];
						return true;
					}
				}
			}

			value = null;
			return		false;
		}

		/// <summary>
		/// Reads an int[] by name; the array must have been added as int[], since Add stores only
		/// the single-value enum case as Int32.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool			_GetValue
		(
			String				name,
			out Int32[]			value
		)
		{
			if (!String.IsNullOrEmpty(name))
			{
				String qname = _MakeFullName(name);
				if (m_mapKeys.ContainsKey(qname))
				{
					var		obj = m_info.GetValue(qname, typeof(Object));
					if (null == obj)
					{
						value = obj as int[];
						return true;
					}

					var		objType = typeof(Object);
					if (objType == typeof(int[]))
					{
						value = obj as int[];
						return true;
					}
					if (obj.GetType() == typeof(int[]))
					{
						value = obj as int[];
						return true;
					}
				}
			}

			value = null;
			return		false;
		}

		/// <summary>
		/// Reads a uint[] by name. An int[] would succeed with 'as uint[]' under CLR array rules,
		/// but the exact GetType comparison keeps it out.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool			_GetValue
		(
			String				name,
			out UInt32[]			value
		)
		{
			if (!String.IsNullOrEmpty(name))
			{
				String qname = _MakeFullName(name);
				if (m_mapKeys.ContainsKey(qname))
				{
					var		obj = m_info.GetValue(qname, typeof(Object));
					if (null == obj)
					{
						value = obj as uint[];
						return true;
					}

					var		objType = typeof(Object);
					if (objType == typeof(uint[]))
					{
						value = obj as uint[];
						return true;
					}
					if (obj.GetType() == typeof(uint[]))
					{
						value = obj as uint[];
						return true;
					}
				}
			}

			value = null;
			return		false;
		}

		/// <summary>
		/// Reads a long[] by name; a stored ulong[] is rejected even though the CLR would allow the
		/// reference cast.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool			_GetValue
		(
			String				name,
			out Int64[]			value
		)
		{
			if (!String.IsNullOrEmpty(name))
			{
				String qname = _MakeFullName(name);
				if (m_mapKeys.ContainsKey(qname))
				{
					var		obj = m_info.GetValue(qname, typeof(Object));
					if (null == obj)
					{
						value = obj as long[];
						return true;
					}

					var		objType = typeof(Object);
					if (objType == typeof(long[]))
					{
						value = obj as long[];
						return true;
					}
					if (obj.GetType() == typeof(long[]))
					{
						value = obj as long[];
						return true;
					}
				}
			}

			value = null;
			return		false;
		}

		/// <summary>
		/// Reads a ulong[] by name; only an array whose runtime type is exactly ulong[] is
		/// returned.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool			_GetValue
		(
			String				name,
			out UInt64[]			value
		)
		{
			if (!String.IsNullOrEmpty(name))
			{
				String qname = _MakeFullName(name);
				if (m_mapKeys.ContainsKey(qname))
				{
					var		obj = m_info.GetValue(qname, typeof(Object));
					if (null == obj)
					{
						value = obj as ulong[];
						return true;
					}

					var		objType = typeof(Object);
					if (objType == typeof(ulong[]))
					{
						value = obj as ulong[];
						return true;
					}
					if (obj.GetType() == typeof(ulong[]))
					{
						value = obj as ulong[];
						return true;
					}
				}
			}

			value = null;
			return		false;
		}

		/// <summary>
		/// Reads a float[] by name; a stored double[] is not narrowed and makes the read fail.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool			_GetValue
		(
			String				name,
			out Single[]			value
		)
		{
			if (!String.IsNullOrEmpty(name))
			{
				String qname = _MakeFullName(name);
				if (m_mapKeys.ContainsKey(qname))
				{
					var		obj = m_info.GetValue(qname, typeof(Object));
					if (null == obj)
					{
						value = obj as float[];
						return true;
					}

					var		objType = typeof(Object);
					if (objType == typeof(float[]))
					{
						value = obj as float[];
						return true;
					}
					if (obj.GetType() == typeof(float[]))
					{
						value = obj as float[];
						return true;
					}
				}
			}

			value = null;
			return		false;
		}

		/// <summary>
		/// Reads a double[] by name; a stored float[] is not widened, so the caller gets false and
		/// a null array.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool			_GetValue
		(
			String				name,
			out Double[]			value
		)
		{
			if (!String.IsNullOrEmpty(name))
			{
				String qname = _MakeFullName(name);
				if (m_mapKeys.ContainsKey(qname))
				{
					var		obj = m_info.GetValue(qname, typeof(Object));
					if (null == obj)
					{
						value = obj as double[];
						return true;
					}

					var		objType = typeof(Object);
					if (objType == typeof(double[]))
					{
						value = obj as double[];
						return true;
					}
					if (obj.GetType() == typeof(double[]))
					{
						value = obj as double[];
						return true;
					}
				}
			}

			value = null;
			return		false;
		}

		/// <summary>
		/// Reads a decimal[] by name; only a genuine decimal[] passes, and numeric arrays of other
		/// element types fail.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool			_GetValue
		(
			String				name,
			out Decimal[]			value
		)
		{
			if (!String.IsNullOrEmpty(name))
			{
				String qname = _MakeFullName(name);
				if (m_mapKeys.ContainsKey(qname))
				{
					var		obj = m_info.GetValue(qname, typeof(Object));
					if (null == obj)
					{
						value = obj as decimal[];
						return true;
					}

					var		objType = typeof(Object);
					if (objType == typeof(decimal[]))
					{
						value = obj as decimal[];
						return true;
					}
					if (obj.GetType() == typeof(decimal[]))
					{
						value = obj as decimal[];
						return true;
					}
				}
			}

			value = null;
			return		false;
		}

		/// <summary>
		/// Reads a string[] by name. An object[] whose elements are all strings fails; only an
		/// actual string[] is accepted.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool			_GetValue
		(
			String				name,
			out String[]			value
		)
		{
			if (!String.IsNullOrEmpty(name))
			{
				String qname = _MakeFullName(name);
				if (m_mapKeys.ContainsKey(qname))
				{
					var		obj = m_info.GetValue(qname, typeof(Object));
					if (null == obj)
					{
						value = obj as string[];
						return true;
					}

					var		objType = typeof(Object);
					if (objType == typeof(string[]))
					{
						value = obj as string[];
						return true;
					}
					if (obj.GetType() == typeof(string[]))
					{
						value = obj as string[];
						return true;
					}
				}
			}

			value = null;
			return		false;
		}

		/// <summary>
		/// Reads a DateTime[] by name; a stored null succeeds, and any other array type fails with
		/// a null result.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool			_GetValue
		(
			String				name,
			out DateTime[]			value
		)
		{
			if (!String.IsNullOrEmpty(name))
			{
				String qname = _MakeFullName(name);
				if (m_mapKeys.ContainsKey(qname))
				{
					var		obj = m_info.GetValue(qname, typeof(Object));
					if (null == obj)
					{
						value = obj as System.DateTime[];
						return true;
					}

					var		objType = typeof(Object);
					if (objType == typeof(System.DateTime[]))
					{
						value = obj as System.DateTime[];
						return true;
					}
					if (obj.GetType() == typeof(System.DateTime[]))
					{
						value = obj as System.DateTime[];
						return true;
					}
				}
			}

			value = null;
			return		false;
		}

		/// <summary>
		/// Reads a McObjectId[] by name. The array's runtime type must be exactly McObjectId[],
		/// which is the array type registered as supported.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool			_GetValue
		(
			String				name,
			out McObjectId[]			value
		)
		{
			if (!String.IsNullOrEmpty(name))
			{
				String qname = _MakeFullName(name);
				if (m_mapKeys.ContainsKey(qname))
				{
					var		obj = m_info.GetValue(qname, typeof(Object));
					if (null == obj)
					{
						value = obj as McObjectId[];
						return true;
					}

					var		objType = typeof(Object);
					if (objType == typeof(McObjectId[]))
					{
						value = obj as McObjectId[];
						return true;
					}
					if (obj.GetType() == typeof(McObjectId[]))
					{
						value = obj as McObjectId[];
						return true;
					}
				}
			}

			value = null;
			return		false;
		}

		/// <summary>
		/// Reads a Guid[] by name; an array of Guid strings is a string[] and is rejected.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool			_GetValue
		(
			String				name,
			out Guid[]			value
		)
		{
			if (!String.IsNullOrEmpty(name))
			{
				String qname = _MakeFullName(name);
				if (m_mapKeys.ContainsKey(qname))
				{
					var		obj = m_info.GetValue(qname, typeof(Object));
					if (null == obj)
					{
						value = obj as System.Guid[];
						return true;
					}

					var		objType = typeof(Object);
					if (objType == typeof(System.Guid[]))
					{
						value = obj as System.Guid[];
						return true;
					}
					if (obj.GetType() == typeof(System.Guid[]))
					{
						value = obj as System.Guid[];
						return true;
					}
				}
			}

			value = null;
			return		false;
		}

		/// <summary>
		/// Reads a Color[] by name; the stored array must be exactly System.Drawing.Color[].
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool			_GetValue
		(
			String				name,
			out System.Drawing.Color[]			value
		)
		{
			if (!String.IsNullOrEmpty(name))
			{
				String qname = _MakeFullName(name);
				if (m_mapKeys.ContainsKey(qname))
				{
					var		obj = m_info.GetValue(qname, typeof(Object));
					if (null == obj)
					{
						value = obj as System.Drawing.Color[];
						return true;
					}

					var		objType = typeof(Object);
					if (objType == typeof(System.Drawing.Color[]))
					{
						value = obj as System.Drawing.Color[];
						return true;
					}
					if (obj.GetType() == typeof(System.Drawing.Color[]))
					{
						value = obj as System.Drawing.Color[];
						return true;
					}
				}
			}

			value = null;
			return		false;
		}

		/// <summary>
		/// Reads a Point3d[] by name; a Vector3d[] is a different array type and fails the exact
		/// check.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool			_GetValue
		(
			String				name,
			out Pelvira.Geometry.Point3d[]			value
		)
		{
			if (!String.IsNullOrEmpty(name))
			{
				String qname = _MakeFullName(name);
				if (m_mapKeys.ContainsKey(qname))
				{
					var		obj = m_info.GetValue(qname, typeof(Object));
					if (null == obj)
					{
						value = obj as Pelvira.Geometry.Point3d[];
						return true;
					}

					var		objType = typeof(Object);
					if (objType == typeof(Pelvira.Geometry.Point3d[]))
					{
						value = obj as Pelvira.Geometry.Point3d[];
						return true;
					}
					if (obj.GetType() == typeof(Pelvira.Geometry.Point3d[]))
					{
						value = obj as Pelvira.Geometry.Point3d[];
						return true;
					}
				}
			}

			value = null;
			return		false;
		}

		/// <summary>
		/// Reads a Vector3d[] by name; as elsewhere, true with a null array means null was stored
		/// under the name.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool			_GetValue
		(
			String				name,
			out Pelvira.Geometry.Vector3d[]			value
		)
		{
			if (!String.IsNullOrEmpty(name))
			{
				String qname = _MakeFullName(name);
				if (m_mapKeys.ContainsKey(qname))
				{
					var		obj = m_info.GetValue(qname, typeof(Object));
					if (null == obj)
					{
						value = obj as Pelvira.Geometry.Vector3d[];
						return true;
					}

					var		objType = typeof(Object);
					if (objType == typeof(Pelvira.Geometry.Vector3d[]))
					{
						value = obj as Pelvira.Geometry.Vector3d[];
						return true;
					}
					if (obj.GetType() == typeof(Pelvira.Geometry.Vector3d[]))
					{
						value = obj as Pelvira.Geometry.Vector3d[];
						return true;
					}
				}
			}

			value = null;
			return		false;
		}

		/// <summary>
		/// Reads a Matrix3d[] by name; any runtime type other than Matrix3d[] gives false and a
		/// null array.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool			_GetValue
		(
			String				name,
			out Pelvira.Geometry.Matrix3d[]			value
		)
		{
			if (!String.IsNullOrEmpty(name))
			{
				String qname = _MakeFullName(name);
				if (m_mapKeys.ContainsKey(qname))
				{
					var		obj = m_info.GetValue(qname, typeof(Object));
					if (null == obj)
					{
						value = obj as Pelvira.Geometry.Matrix3d[];
						return true;
					}

					var		objType = typeof(Object);
					if (objType == typeof(Pelvira.Geometry.Matrix3d[]))
					{
						value = obj as Pelvira.Geometry.Matrix3d[];
						return true;
					}
					if (obj.GetType() == typeof(Pelvira.Geometry.Matrix3d[]))
					{
						value = obj as Pelvira.Geometry.Matrix3d[];
						return true;
					}
				}
			}

			value = null;
			return		false;
		}

		#endregion
	}
}

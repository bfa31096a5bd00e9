using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using Pelvira.Geometry;
using System.Reflection;
using System.Reflection.Emit;
using System.Drawing;
using System.ComponentModel;

namespace Pelvira
{
	/// <summary>
	/// Хранилище данных для сериализации/десериализации внутреннего состояния объектов.
	/// </summary>
	public sealed partial class McSerializationInfo : IDisposable
	{
		/// <summary>
		/// Nothing is held that needs releasing, so disposing has no effect beyond suppressing
		/// finalization.
		/// </summary>
		protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		private static Dictionary<string, MethodInfo> m_mapTypeName2SerMI = null;
		private static Dictionary<string, MethodInfo> m_mapTypeName2DeserMI = null;
		private static Dictionary<string, DynamicMethod> m_mapTypeName2DynMI = null;

		private FormatterConverter m_converter;
		private object m_context;
		private SerializationInfo m_info;
		private Dictionary<string, bool> m_mapKeys;
		private Dictionary<string, uint> m_mapKey2Code;
		private List<string> m_listObjNames;
		private uint m_codeKey;
		private Dictionary<string, hresult> m_mapObjResults;

		private static Dictionary<Type, bool> m_mapSupportedTypes = null;

		/// <summary>
		/// Добавляет в хранилище внутреннее состояние объекта для сериализации.
		/// </summary>
		/// <param name="name">Имя внутреннего состояния.</param>
		/// <param name="value">Внутреннее состояние.</param>
		/// <return>Признак успешного завершения операции сериализации.</return>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool
		Add(
			string name,
			object value
		)
		{
			// A null or empty name is rejected before any code is assigned.
			if(string.IsNullOrEmpty(name))
			{
				return false;
			}
			string strName = _MakeFullName(name);
			// Each full key can be written only once. A second Add under the same name at the same
			// nesting level returns false and leaves the first value in place.
			if(m_mapKeys.ContainsKey(strName))
			{
				return false;
			}
			if(null == value)
			{
				// Null is stored as a real entry, so object, string and array reads of this key
				// succeed and return null.
				m_info.AddValue(strName, value);
			}
			else
			{
				IMcSerializable objS = value as IMcSerializable;
				if(null != objS)
				{
					// Serializable objects are passed to the typed overload with their runtime
					// type. That overload decides for itself whether to record the key.
					return Add(name, objS, objS.GetType());
				}
				Type type0 = value.GetType();
				// The match is on the exact runtime type. A type not listed in the constructor,
				// for example List<int>, is rejected, unless it is an enum.
				if(m_mapSupportedTypes.ContainsKey(type0))
				{
					m_info.AddValue(strName, value, type0);
				}
				else
				{
					if(type0.IsEnum)
					{
						// Enums are stored as int, so they must be read back with the int overload
						// of GetValue and cast to the enum type. Reading them with the enum type
						// is not supported.
						m_info.AddValue(strName, (int)value, typeof(int));
					}
					else
					{
						return false;
					}
				}
			}
			// A key is recorded only after a value was actually stored. GetValue relies on this
			// map to tell written names from unknown ones.
			m_mapKeys[strName] = true;
			return true;
		}

		/// <summary>
		/// Получает из хранилища внутреннее состояние объекта для десериализации.
		/// </summary>
		/// <param name="name">Имя внутреннего состояния.</param>
		/// <param name="obj">Объект, поддерживающий десериализацию своего состояния.</param>
		/// <return>Признак успешного завершения операции десериализации.</return>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool
		GetObject(
			string name,
			IMcSerializable obj
		)
		{
			// The object's runtime type, not the declared parameter type, chooses which
			// deserialization method is used.
			if(!string.IsNullOrEmpty(name)&&
				null != obj
			)
			{
				return GetObject(name, obj, obj.GetType());
			}
			return false;
		}


		/// <summary>
		/// Получает из хранилища внутреннее состояние объекта для десериализации.
		/// </summary>
		/// <param name="name">Имя внутреннего состояния.</param>
		/// <param name="value">Внутреннее состояние.</param>
		/// <return>Признак успешного завершения операции десериализации.</return>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool
		GetValue(
			string name,					// in
			out Matrix3d[] value			// out
		)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получает из хранилища внутреннее состояние объекта для десериализации.
		/// </summary>
		/// <param name="name">Имя внутреннего состояния.</param>
		/// <param name="value">Внутреннее состояние.</param>
		/// <return>Признак успешного завершения операции десериализации.</return>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool
		GetValue(
			string name,					// in
			out Vector3d[] value			// out
		)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получает из хранилища внутреннее состояние объекта для десериализации.
		/// </summary>
		/// <param name="name">Имя внутреннего состояния.</param>
		/// <param name="value">Внутреннее состояние.</param>
		/// <return>Признак успешного завершения операции десериализации.</return>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool
		GetValue(
			string name,					// in
			out Point3d[] value				// out
		)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получает из хранилища внутреннее состояние объекта для десериализации.
		/// </summary>
		/// <param name="name">Имя внутреннего состояния.</param>
		/// <param name="value">Внутреннее состояние.</param>
		/// <return>Признак успешного завершения операции десериализации.</return>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool
		GetValue(
			string name,					// in
			out Color[] value				// out
		)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получает из хранилища внутреннее состояние объекта для десериализации.
		/// </summary>
		/// <param name="name">Имя внутреннего состояния.</param>
		/// <param name="value">Внутреннее состояние.</param>
		/// <return>Признак успешного завершения операции десериализации.</return>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool
		GetValue(
			string name,					// in
			out Guid[] value				// out
		)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получает из хранилища внутреннее состояние объекта для десериализации.
		/// </summary>
		/// <param name="name">Имя внутреннего состояния.</param>
		/// <param name="value">Внутреннее состояние.</param>
		/// <return>Признак успешного завершения операции десериализации.</return>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool
		GetValue(
			string name,					// in
			out McObjectId[] value			// out
		)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получает из хранилища внутреннее состояние объекта для десериализации.
		/// </summary>
		/// <param name="name">Имя внутреннего состояния.</param>
		/// <param name="value">Внутреннее состояние.</param>
		/// <return>Признак успешного завершения операции десериализации.</return>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool
		GetValue(
			string name,					// in
			out DateTime[] value			// out
		)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получает из хранилища внутреннее состояние объекта для десериализации.
		/// </summary>
		/// <param name="name">Имя внутреннего состояния.</param>
		/// <param name="value">Внутреннее состояние.</param>
		/// <return>Признак успешного завершения операции десериализации.</return>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool
		GetValue(
			string name,					// in
			out string[] value				// out
		)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получает из хранилища внутреннее состояние объекта для десериализации.
		/// </summary>
		/// <param name="name">Имя внутреннего состояния.</param>
		/// <param name="value">Внутреннее состояние.</param>
		/// <return>Признак успешного завершения операции десериализации.</return>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool
		GetValue(
			string name,					// in
			out decimal[] value				// out
		)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получает из хранилища внутреннее состояние объекта для десериализации.
		/// </summary>
		/// <param name="name">Имя внутреннего состояния.</param>
		/// <param name="value">Внутреннее состояние.</param>
		/// <return>Признак успешного завершения операции десериализации.</return>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool
		GetValue(
			string name,					// in
			out double[] value				// out
		)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получает из хранилища внутреннее состояние объекта для десериализации.
		/// </summary>
		/// <param name="name">Имя внутреннего состояния.</param>
		/// <param name="value">Внутреннее состояние.</param>
		/// <return>Признак успешного завершения операции десериализации.</return>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool
		GetValue(
			string name,					// in
			out float[] value				// out
		)
		{
			return _GetValue(name, out value);
		}
		/// <summary>
		/// Получает из хранилища внутреннее состояние объекта для десериализации.
		/// </summary>
		/// <param name="name">Имя внутреннего состояния.</param>
		/// <param name="value">Внутреннее состояние.</param>
		/// <return>Признак успешного завершения операции десериализации.</return>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool
		GetValue(
			string name,					// in
			out ulong[] value				// out
		)
		{
			return _GetValue(name, out value);
		}
		/// <summary>
		/// Получает из хранилища внутреннее состояние объекта для десериализации.
		/// </summary>
		/// <param name="name">Имя внутреннего состояния.</param>
		/// <param name="value">Внутреннее состояние.</param>
		/// <return>Признак успешного завершения операции десериализации.</return>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool
		GetValue(
			string name,					// in
			out long[] value				// out
		)
		{
			return _GetValue(name, out value);
		}
		/// <summary>
		/// Получает из хранилища внутреннее состояние объекта для десериализации.
		/// </summary>
		/// <param name="name">Имя внутреннего состояния.</param>
		/// <param name="value">Внутреннее состояние.</param>
		/// <return>Признак успешного завершения операции десериализации.</return>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool
		GetValue(
			string name,					// in
			out uint[] value				// out
		)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получает из хранилища внутреннее состояние объекта для десериализации.
		/// </summary>
		/// <param name="name">Имя внутреннего состояния.</param>
		/// <param name="value">Внутреннее состояние.</param>
		/// <return>Признак успешного завершения операции десериализации.</return>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool
		GetValue(
			string name,					// in
			out int[] value					// out
		)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получает из хранилища внутреннее состояние объекта для десериализации.
		/// </summary>
		/// <param name="name">Имя внутреннего состояния.</param>
		/// <param name="value">Внутреннее состояние.</param>
		/// <return>Признак успешного завершения операции десериализации.</return>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool
		GetValue(
			string name,					// in
			out ushort[] value				// out
		)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получает из хранилища внутреннее состояние объекта для десериализации.
		/// </summary>
		/// <param name="name">Имя внутреннего состояния.</param>
		/// <param name="value">Внутреннее состояние.</param>
		/// <return>Признак успешного завершения операции десериализации.</return>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool
		GetValue(
			string name,					// in
			out short[] value				// out
		)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получает из хранилища внутреннее состояние объекта для десериализации.
		/// </summary>
		/// <param name="name">Имя внутреннего состояния.</param>
		/// <param name="value">Внутреннее состояние.</param>
		/// <return>Признак успешного завершения операции десериализации.</return>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool
		GetValue(
			string name,					// in
			out byte[] value				// out
		)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получает из хранилища внутреннее состояние объекта для десериализации.
		/// </summary>
		/// <param name="name">Имя внутреннего состояния.</param>
		/// <param name="value">Внутреннее состояние.</param>
		/// <return>Признак успешного завершения операции десериализации.</return>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool
		GetValue(
			string name,					// in
			out sbyte[] value				// out
		)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получает из хранилища внутреннее состояние объекта для десериализации.
		/// </summary>
		/// <param name="name">Имя внутреннего состояния.</param>
		/// <param name="value">Внутреннее состояние.</param>
		/// <return>Признак успешного завершения операции десериализации.</return>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool
		GetValue(
			string name,					// in
			out char[] value				// out
		)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получает из хранилища внутреннее состояние объекта для десериализации.
		/// </summary>
		/// <param name="name">Имя внутреннего состояния.</param>
		/// <param name="value">Внутреннее состояние.</param>
		/// <return>Признак успешного завершения операции десериализации.</return>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool
		GetValue(
			string name,					// in
			out bool[] value				// out
		)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получает из хранилища внутреннее состояние объекта для десериализации.
		/// </summary>
		/// <param name="name">Имя внутреннего состояния.</param>
		/// <param name="value">Внутреннее состояние.</param>
		/// <return>Признак успешного завершения операции десериализации.</return>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool
		GetValue(
			string name,					// in
			out Matrix3d value				// out
		)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получает из хранилища внутреннее состояние объекта для десериализации.
		/// </summary>
		/// <param name="name">Имя внутреннего состояния.</param>
		/// <param name="value">Внутреннее состояние.</param>
		/// <return>Признак успешного завершения операции десериализации.</return>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool
		GetValue(
			string name,					// in
			out Vector3d value				// out
		)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получает из хранилища внутреннее состояние объекта для десериализации.
		/// </summary>
		/// <param name="name">Имя внутреннего состояния.</param>
		/// <param name="value">Внутреннее состояние.</param>
		/// <return>Признак успешного завершения операции десериализации.</return>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool
		GetValue(
			string name,					// in
			out Point3d value				// out
		)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получает из хранилища внутреннее состояние объекта для десериализации.
		/// </summary>
		/// <param name="name">Имя внутреннего состояния.</param>
		/// <param name="value">Внутреннее состояние.</param>
		/// <return>Признак успешного завершения операции десериализации.</return>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool
		GetValue(
			string name,					// in
			out Color value				// out
		)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получает из хранилища внутреннее состояние объекта для десериализации.
		/// </summary>
		/// <param name="name">Имя внутреннего состояния.</param>
		/// <param name="value">Внутреннее состояние.</param>
		/// <return>Признак успешного завершения операции десериализации.</return>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool
		GetValue(
			string name,					// in
			out Guid value				// out
		)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получает из хранилища внутреннее состояние объекта для десериализации.
		/// </summary>
		/// <param name="name">Имя внутреннего состояния.</param>
		/// <param name="value">Внутреннее состояние.</param>
		/// <return>Признак успешного завершения операции десериализации.</return>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool
		GetValue(
			string name,					// in
			out McObjectId value			// out
		)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получает из хранилища внутреннее состояние объекта для десериализации.
		/// </summary>
		/// <param name="name">Имя внутреннего состояния.</param>
		/// <param name="value">Внутреннее состояние.</param>
		/// <return>Признак успешного завершения операции десериализации.</return>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool
		GetValue(
			string name,					// in
			out DateTime value				// out
		)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получает из хранилища внутреннее состояние объекта для десериализации.
		/// </summary>
		/// <param name="name">Имя внутреннего состояния.</param>
		/// <param name="value">Внутреннее состояние.</param>
		/// <return>Признак успешного завершения операции десериализации.</return>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool
		GetValue(
			string name,					// in
			out string value				// out
		)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получает из хранилища внутреннее состояние объекта для десериализации.
		/// </summary>
		/// <param name="name">Имя внутреннего состояния.</param>
		/// <param name="value">Внутреннее состояние.</param>
		/// <return>Признак успешного завершения операции десериализации.</return>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool
		GetValue(
			string name,					// in
			out decimal value				// out
		)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получает из хранилища внутреннее состояние объекта для десериализации.
		/// </summary>
		/// <param name="name">Имя внутреннего состояния.</param>
		/// <param name="value">Внутреннее состояние.</param>
		/// <return>Признак успешного завершения операции десериализации.</return>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool
		GetValue(
			string name,					// in
			out double value				// out
		)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получает из хранилища внутреннее состояние объекта для десериализации.
		/// </summary>
		/// <param name="name">Имя внутреннего состояния.</param>
		/// <param name="value">Внутреннее состояние.</param>
		/// <return>Признак успешного завершения операции десериализации.</return>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool
		GetValue(
			string name,					// in
			out float value					// out
		)
		{
			return _GetValue(name, out value);
		}
		/// <summary>
		/// Получает из хранилища внутреннее состояние объекта для десериализации.
		/// </summary>
		/// <param name="name">Имя внутреннего состояния.</param>
		/// <param name="value">Внутреннее состояние.</param>
		/// <return>Признак успешного завершения операции десериализации.</return>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool
		GetValue(
			string name,					// in
			out ulong value					// out
		)
		{
			return _GetValue(name, out value);
		}
		/// <summary>
		/// Получает из хранилища внутреннее состояние объекта для десериализации.
		/// </summary>
		/// <param name="name">Имя внутреннего состояния.</param>
		/// <param name="value">Внутреннее состояние.</param>
		/// <return>Признак успешного завершения операции десериализации.</return>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool
		GetValue(
			string name,					// in
			out long value					// out
		)
		{
			return _GetValue(name, out value);
		}
		/// <summary>
		/// Получает из хранилища внутреннее состояние объекта для десериализации.
		/// </summary>
		/// <param name="name">Имя внутреннего состояния.</param>
		/// <param name="value">Внутреннее состояние.</param>
		/// <return>Признак успешного завершения операции десериализации.</return>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool
		GetValue(
			string name,					// in
			out uint value					// out
		)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получает из хранилища внутреннее состояние объекта для десериализации.
		/// </summary>
		/// <param name="name">Имя внутреннего состояния.</param>
		/// <param name="value">Внутреннее состояние.</param>
		/// <return>Признак успешного завершения операции десериализации.</return>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool
		GetValue(
			string name,					// in
			out int value					// out
		)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получает из хранилища внутреннее состояние объекта для десериализации.
		/// </summary>
		/// <param name="name">Имя внутреннего состояния.</param>
		/// <param name="value">Внутреннее состояние.</param>
		/// <return>Признак успешного завершения операции десериализации.</return>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool
		GetValue(
			string name,					// in
			out ushort value				// out
		)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получает из хранилища внутреннее состояние объекта для десериализации.
		/// </summary>
		/// <param name="name">Имя внутреннего состояния.</param>
		/// <param name="value">Внутреннее состояние.</param>
		/// <return>Признак успешного завершения операции десериализации.</return>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool
		GetValue(
			string name,					// in
			out short value					// out
		)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получает из хранилища внутреннее состояние объекта для десериализации.
		/// </summary>
		/// <param name="name">Имя внутреннего состояния.</param>
		/// <param name="value">Внутреннее состояние.</param>
		/// <return>Признак успешного завершения операции десериализации.</return>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool
		GetValue(
			string name,					// in
			out byte value					// out
		)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получает из хранилища внутреннее состояние объекта для десериализации.
		/// </summary>
		/// <param name="name">Имя внутреннего состояния.</param>
		/// <param name="value">Внутреннее состояние.</param>
		/// <return>Признак успешного завершения операции десериализации.</return>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool
		GetValue(
			string name,					// in
			out sbyte value					// out
		)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получает из хранилища внутреннее состояние объекта для десериализации.
		/// </summary>
		/// <param name="name">Имя внутреннего состояния.</param>
		/// <param name="value">Внутреннее состояние.</param>
		/// <return>Признак успешного завершения операции десериализации.</return>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool
		GetValue(
			string name,					// in
			out char value					// out
		)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получает из хранилища внутреннее состояние объекта для десериализации.
		/// </summary>
		/// <param name="name">Имя внутреннего состояния.</param>
		/// <param name="value">Внутреннее состояние.</param>
		/// <return>Признак успешного завершения операции десериализации.</return>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool
		GetValue(
			string name,					// in
			out bool value					// out
		)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// Получает из хранилища внутреннее состояние объекта для десериализации.
		/// </summary>
		/// <param name="name">Имя внутреннего состояния.</param>
		/// <param name="value">Внутреннее состояние.</param>
		/// <return>Признак успешного завершения операции десериализации.</return>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool
		GetValue(
			string name,					// in
			out object value				// out
		)
		{
			return _GetValue(name, out value);
		}

		/// <summary>
		/// The caller's context object, passed to the constructor and returned unchanged.
		/// </summary>
		[Browsable(false)]
		public object Context
		{
			get
			{
				return m_context;
			}
		}

		/// <summary>
		/// Конструктор хранилища
		/// </summary>
		/// <param name="typeObject">Тип сериализуемого объекта.</param>
		/// <param name="context">Внешний контекст данных.</param>
		public
		McSerializationInfo(
			Type typeObject,
			object context
		)
		{
			// SerializationInfo needs a converter. FormatterConverter is the standard one.
			m_converter = new FormatterConverter();
			m_info = new SerializationInfo(typeObject, m_converter);
			m_mapKeys = new Dictionary<string, bool>();
			m_mapKey2Code = new Dictionary<string, uint>();
			m_listObjNames = new List<string>();
			m_mapObjResults = new Dictionary<string, hresult>();
			m_context = context;
			m_codeKey = 0;
			// The table of supported types and the three method caches are static. They are
			// created by the first instance and shared by every later one.
			if(null == m_mapSupportedTypes)
			{
				m_mapSupportedTypes = new Dictionary<Type, bool>();
				// Every type added here must have a matching GetValue overload. Otherwise a value
				// can be written but never read back through a typed call.
				m_mapSupportedTypes.Add(typeof(bool), true);
				m_mapSupportedTypes.Add(typeof(char), true);
				m_mapSupportedTypes.Add(typeof(sbyte), true);
				m_mapSupportedTypes.Add(typeof(byte), true);
				m_mapSupportedTypes.Add(typeof(short), true);
				m_mapSupportedTypes.Add(typeof(ushort), true);
				m_mapSupportedTypes.Add(typeof(int), true);
				m_mapSupportedTypes.Add(typeof(uint), true);
				m_mapSupportedTypes.Add(typeof(long), true);
				m_mapSupportedTypes.Add(typeof(ulong), true);
				m_mapSupportedTypes.Add(typeof(float), true);
				m_mapSupportedTypes.Add(typeof(double), true);
				m_mapSupportedTypes.Add(typeof(decimal), true);
				m_mapSupportedTypes.Add(typeof(DateTime), true);
				m_mapSupportedTypes.Add(typeof(string), true);
				m_mapSupportedTypes.Add(typeof(McObjectId), true);
				m_mapSupportedTypes.Add(typeof(Guid), true);
				m_mapSupportedTypes.Add(typeof(Color), true);
				m_mapSupportedTypes.Add(typeof(Point3d), true);
				m_mapSupportedTypes.Add(typeof(Vector3d), true);
				m_mapSupportedTypes.Add(typeof(Matrix3d), true);
				m_mapSupportedTypes.Add(typeof(bool[]), true);
				m_mapSupportedTypes.Add(typeof(char[]), true);
				m_mapSupportedTypes.Add(typeof(sbyte[]), true);
				m_mapSupportedTypes.Add(typeof(byte[]), true);
				m_mapSupportedTypes.Add(typeof(short[]), true);
				m_mapSupportedTypes.Add(typeof(ushort[]), true);
				m_mapSupportedTypes.Add(typeof(int[]), true);
				m_mapSupportedTypes.Add(typeof(uint[]), true);
				m_mapSupportedTypes.Add(typeof(long[]), true);
				m_mapSupportedTypes.Add(typeof(ulong[]), true);
				m_mapSupportedTypes.Add(typeof(float[]), true);
				m_mapSupportedTypes.Add(typeof(double[]), true);
				m_mapSupportedTypes.Add(typeof(decimal[]), true);
				m_mapSupportedTypes.Add(typeof(DateTime[]), true);
				m_mapSupportedTypes.Add(typeof(string[]), true);
				m_mapSupportedTypes.Add(typeof(McObjectId[]), true);
				m_mapSupportedTypes.Add(typeof(Guid[]), true);
				m_mapSupportedTypes.Add(typeof(Color[]), true);
				m_mapSupportedTypes.Add(typeof(Point3d[]), true);
				m_mapSupportedTypes.Add(typeof(Vector3d[]), true);
				m_mapSupportedTypes.Add(typeof(Matrix3d[]), true);
			}
			if(null == m_mapTypeName2SerMI)
			{
				m_mapTypeName2SerMI = new Dictionary<string, MethodInfo>();
			}
			if(null == m_mapTypeName2DeserMI)
			{
				m_mapTypeName2DeserMI = new Dictionary<string, MethodInfo>();
			}
			if(null == m_mapTypeName2DynMI)
			{
				m_mapTypeName2DynMI = new Dictionary<string, DynamicMethod>();
			}
		}

		/// <summary>
		/// The underlying store, exposed for code in this assembly that writes or reads it
		/// directly. Entries added that way bypass m_mapKeys, so GetValue does not see them.
		/// </summary>
		[Browsable(false)]
		internal SerializationInfo Info
		{
			get
			{
				return m_info;
			}
		}

		[Browsable(false)]
		internal Dictionary<string, bool> Keys
		{
			get
			{
				return m_mapKeys;
			}
		}

		/// <summary>
		/// The name-to-code table. Code in this assembly that builds keys must use the same codes
		/// to find the same entries.
		/// </summary>
		[Browsable(false)]
		internal Dictionary<string, uint> KeyCodes
		{
			get
			{
				return m_mapKey2Code;
			}
		}

		[Browsable(false)]
		internal Dictionary<string, hresult> ObjResults
		{
			get
			{
				return m_mapObjResults;
			}
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool _Start(
			string nameObject
		)
		{
			// Opens a nesting level. Every key built after this call gets the object's code as a
			// prefix until the matching _Stop.
			m_listObjNames.Add(nameObject);
			return true;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool _Stop()
		{
			// Closes the level opened by the most recent _Start. Calls must be paired: with no
			// level open, RemoveAt(-1) throws ArgumentOutOfRangeException.
			int count = m_listObjNames.Count;
			m_listObjNames.RemoveAt(count - 1);
			return true;
		}

		/// <summary>
		/// Builds the stored key from numeric name codes joined by dots: one code for each object
		/// currently opened with _Start, then one for the name. Example: if "Shape" and then
		/// "Style" are open and codes are assigned in the order Shape=1, Style=2, width=3, then
		/// "width" becomes "1.2.3".
		/// </summary>
		private string _MakeFullName(string name)
		{
			int cObj = m_listObjNames.Count;
			if(0 == cObj)
			{
				// With no object open, the key is just the name's code, for example "3".
				uint code = _GetNameCode(name);
				return "" + code;
			}
			else
			{
				StringBuilder sb = new StringBuilder();
				for(int icObj = 0; icObj < cObj; icObj = icObj + 1)
				{
					string strObj = m_listObjNames[icObj];
					uint codeObj = _GetNameCode(strObj);
					sb.Append("" + codeObj);
					sb.Append(".");
				}
				// Codes are shared across all levels. The same name gets the same code whether it
				// is an object name or a value name, and wherever it appears in the path.
				uint code = _GetNameCode(name);
				sb.Append("" + code);
				return sb.ToString();
			}
		}

		/// <summary>
		/// Maps a name to a number that is unique within this instance. New names get the next
		/// number, starting at 1. Even a read of a name that was never written assigns it a code,
		/// so codes depend on the order of all lookups, reads included.
		/// </summary>
		private uint _GetNameCode(string name)
		{
			uint code = 0;
			if(!m_mapKey2Code.TryGetValue(name, out code))
			{
				// m_codeKey starts at 0, so 0 is never handed out as a code.
				code = ++m_codeKey;
				m_mapKey2Code[name] = code;
			}
			return code;
		}

		/// <summary>
		/// Возвращает MethodInfo, представляющий метод сериализации объекта
		/// или Null, если метод сериализации не определен.
		/// </summary>
		private MethodInfo
		_GetMethod(
			IMcSerializable objS,
			string nameMethod,
			Type typeS
		)
		{
			MethodInfo miS = null;
			if(null != objS &&
				!string.IsNullOrEmpty(nameMethod) &&
				null != typeS
			)
			{
				miS = null;
				// Cache entries are keyed by the type's full name plus the method name, for
				// example "Ns.Line.Serialize". A cached null means the type was already found to
				// have no usable method.
				string strKey = typeS.FullName + "." + nameMethod;
				if(m_mapTypeName2SerMI.TryGetValue(strKey, out miS))
				{
					return miS;
				}
				// GetMethod by name alone finds public methods only, and it throws
				// AmbiguousMatchException if the type has more than one overload with this name.
				miS = typeS.GetMethod(nameMethod);
				if(null == miS)
				{
					// When the type itself does not expose the method, its base types are
					// searched. At each level the cache is checked under that base type's own key.
					Type typeSParent = typeS;
					do
					{
						typeSParent = typeSParent.BaseType;
						string strKeyParent = typeSParent.FullName + "." + nameMethod;
						if(m_mapTypeName2SerMI.TryGetValue(strKeyParent, out miS))
						{
							break;
						}
						miS = typeSParent.GetMethod(nameMethod);
					}while(null != miS);
				}
				// Only a method that was found is cached. The cached entry goes under the key of
				// the type that was asked about, not the type that declares the method.
				if(null != miS)
				{
					// A method declared on McObject itself counts as "not defined", so callers
					// fall back and never call the base implementation. This null is also cached,
					// so later lookups skip the reflection walk.
					if(miS.DeclaringType == typeof(McObject))
					{
						miS = null;
					}
					m_mapTypeName2SerMI[strKey] = miS;
				}
				return miS;
			}
			return null;
		}

		/// <summary>
		/// Выполняет метод, переопределяющий BaseClass метод, не вызывая при этом
		/// метод, переопределяющий класса ExtensionClass.
		/// </summary>
		private object
		_InvokeNotOverride(
			MethodInfo mi,		// вызываемый метод
			object objTarget,	// целевой объект
			object[] args		// аргументы метода
		)
		{
			if(null != mi &&
				null != objTarget &&
				null != args
			)
			{
				// The cache key combines the target's short type name, the declaring type and the
				// method name, for example "Line.Ns.McObject.Serialize". The same method called on
				// two target types gets two dynamic methods.
				StringBuilder sb = new StringBuilder();
				sb.Append(objTarget.GetType().Name);
				sb.Append(".");
				sb.Append(mi.DeclaringType.FullName);
				sb.Append(".");
				sb.Append(mi.Name);
				string strKeyMethod = sb.ToString();
				DynamicMethod dmi = null;
				if(m_mapTypeName2DynMI.TryGetValue(strKeyMethod, out dmi))
				{
					// A dynamic method always takes two arguments, the target and the object[] of
					// call arguments. Invoke is given them as a two-element array.
					object[] args1 = new object[2] { objTarget, args };
					return dmi.Invoke(null, args1);
				}
				ParameterInfo[] parms =  mi.GetParameters();
				if(null != parms)
				{
					int argc = parms.Length;
					// Methods with no parameters, or a call whose argument count does not match,
					// are never invoked. For these the result is null, the same as a void method.
					if(0 < argc && argc == args.Length)
					{
						Type typeReturn = null;
						if(mi.ReturnType != typeof(void))
						{
							typeReturn = mi.ReturnType;
						}
						Type typeTarget = objTarget.GetType();
						Type[] argtypes = new Type[] { typeTarget, typeof(object) };

						// The dynamic method is owned by the target type. This lets its body reach
						// members of that type that are not public.
						DynamicMethod dynmi =
							new DynamicMethod("", typeReturn, argtypes, typeTarget);

						ILGenerator gen = dynmi.GetILGenerator();
						// Argument 0 is the target, and it becomes "this" for the emitted call.
						gen.Emit(OpCodes.Ldarg_0);
						for(int iarg = 0; iarg < parms.Length; iarg ++)
						{
							ParameterInfo parm = parms[iarg];
							// Each parameter is loaded from the object[] passed as argument 1, at
							// index iarg.
							gen.Emit(OpCodes.Ldarg_1);
							gen.Emit(OpCodes.Ldc_I4, iarg);
							gen.Emit(OpCodes.Ldelem_Ref);
							Type typeP = parm.ParameterType;
							// Primitive parameters arrive boxed, so they are unboxed to the exact
							// parameter type. A boxed int passed for a long parameter fails at run
							// time with InvalidCastException.
							if(typeP.IsPrimitive)
							{
								gen.Emit(OpCodes.Unbox_Any, typeP);
							}
							else if(typeP != typeof(object))
							{
								gen.Emit(OpCodes.Castclass, typeP);
							}
						}
						// OpCodes.Call, not Callvirt, binds to exactly this MethodInfo. An
						// override in the target's class is therefore skipped, and the method
						// declared by mi.DeclaringType runs.
						gen.Emit(OpCodes.Call, mi);
						gen.Emit(OpCodes.Ret);
						// The method is cached only after its IL is complete. A later call with
						// the same key reuses it without checking the arguments again.
						m_mapTypeName2DynMI[strKeyMethod] = dynmi;
						object[] args1 = new object[2] { objTarget, args };
						// DynamicMethod.Invoke returns the boxed result, or null when the method
						// returns void.
						return dynmi.Invoke(null, args1);
					}
				}
				return null;
			}
			return null;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool
		_GetValue(
			string name,					// in
			out bool value				// out
		)
		{
			// Every typed read follows the same rule. It succeeds only if the name was written by
			// Add at the current nesting level and the stored value has exactly the requested
			// type. On any failure it returns false and sets the default value.
			if(!string.IsNullOrEmpty(name))
			{
				string strKey = _MakeFullName(name);
				// Checking m_mapKeys first avoids SerializationInfo.GetValue, which throws
				// SerializationException for a name it does not hold.
				if(m_mapKeys.ContainsKey(strKey))
				{
					object stored = m_info.GetValue(strKey, typeof(object));
					// An exact type test: a stored int is not returned as a long or a double, and
					// no conversion is done.
					if(null != stored && stored.GetType() == typeof(bool))
					{
						value = (bool)stored;
						return true;
					}
				}
			}
			value = false;
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool
		_GetValue(
			string name,					// in
			out char value				// out
		)
		{
			if(!string.IsNullOrEmpty(name))
			{
				string strKey = _MakeFullName(name);
				if(m_mapKeys.ContainsKey(strKey))
				{
					object stored = m_info.GetValue(strKey, typeof(object));
					if(null != stored && stored.GetType() == typeof(char))
					{
						value = (char)stored;
						return true;
					}
				}
			}
			value = '\0';
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool
		_GetValue(
			string name,					// in
			out sbyte value				// out
		)
		{
			if(!string.IsNullOrEmpty(name))
			{
				string strKey = _MakeFullName(name);
				if(m_mapKeys.ContainsKey(strKey))
				{
					object stored = m_info.GetValue(strKey, typeof(object));
					if(null != stored && stored.GetType() == typeof(sbyte))
					{
						value = (sbyte)stored;
						return true;
					}
				}
			}
			value = 0;
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool
		_GetValue(
			string name,					// in
			out byte value				// out
		)
		{
			if(!string.IsNullOrEmpty(name))
			{
				string strKey = _MakeFullName(name);
				if(m_mapKeys.ContainsKey(strKey))
				{
					object stored = m_info.GetValue(strKey, typeof(object));
					if(null != stored && stored.GetType() == typeof(byte))
					{
						value = (byte)stored;
						return true;
					}
				}
			}
			value = 0;
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool
		_GetValue(
			string name,					// in
			out short value				// out
		)
		{
			if(!string.IsNullOrEmpty(name))
			{
				string strKey = _MakeFullName(name);
				if(m_mapKeys.ContainsKey(strKey))
				{
					object stored = m_info.GetValue(strKey, typeof(object));
					if(null != stored && stored.GetType() == typeof(short))
					{
						value = (short)stored;
						return true;
					}
				}
			}
			value = 0;
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool
		_GetValue(
			string name,					// in
			out ushort value				// out
		)
		{
			if(!string.IsNullOrEmpty(name))
			{
				string strKey = _MakeFullName(name);
				if(m_mapKeys.ContainsKey(strKey))
				{
					object stored = m_info.GetValue(strKey, typeof(object));
					if(null != stored && stored.GetType() == typeof(ushort))
					{
						value = (ushort)stored;
						return true;
					}
				}
			}
			value = 0;
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool
		_GetValue(
			string name,					// in
			out int value					// out
		)
		{
			if(!string.IsNullOrEmpty(name))
			{
				string strKey = _MakeFullName(name);
				if(m_mapKeys.ContainsKey(strKey))
				{
					object stored = m_info.GetValue(strKey, typeof(object));
					if(null != stored && stored.GetType() == typeof(int))
					{
						value = (int)stored;
						return true;
					}
				}
			}
			value = 0;
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool
		_GetValue(
			string name,					// in
			out uint value				// out
		)
		{
			if(!string.IsNullOrEmpty(name))
			{
				string strKey = _MakeFullName(name);
				if(m_mapKeys.ContainsKey(strKey))
				{
					object stored = m_info.GetValue(strKey, typeof(object));
					if(null != stored && stored.GetType() == typeof(uint))
					{
						value = (uint)stored;
						return true;
					}
				}
			}
			value = 0;
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool
		_GetValue(
			string name,					// in
			out long value				// out
		)
		{
			if(!string.IsNullOrEmpty(name))
			{
				string strKey = _MakeFullName(name);
				if(m_mapKeys.ContainsKey(strKey))
				{
					object stored = m_info.GetValue(strKey, typeof(object));
					if(null != stored && stored.GetType() == typeof(long))
					{
						value = (long)stored;
						return true;
					}
				}
			}
			value = 0;
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool
		_GetValue(
			string name,					// in
			out ulong value				// out
		)
		{
			if(!string.IsNullOrEmpty(name))
			{
				string strKey = _MakeFullName(name);
				if(m_mapKeys.ContainsKey(strKey))
				{
					object stored = m_info.GetValue(strKey, typeof(object));
					if(null != stored && stored.GetType() == typeof(ulong))
					{
						value = (ulong)stored;
						return true;
					}
				}
			}
			value = 0;
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool
		_GetValue(
			string name,					// in
			out float value					// out
		)
		{
			if(!string.IsNullOrEmpty(name))
			{
				string strKey = _MakeFullName(name);
				if(m_mapKeys.ContainsKey(strKey))
				{
					object stored = m_info.GetValue(strKey, typeof(object));
					if(null != stored && stored.GetType() == typeof(float))
					{
						value = (float)stored;
						return true;
					}
				}
			}
			value = 0;
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool
		_GetValue(
			string name,					// in
			out double value				// out
		)
		{
			if(!string.IsNullOrEmpty(name))
			{
				string strKey = _MakeFullName(name);
				if(m_mapKeys.ContainsKey(strKey))
				{
					object stored = m_info.GetValue(strKey, typeof(object));
					if(null != stored && stored.GetType() == typeof(double))
					{
						value = (double)stored;
						return true;
					}
				}
			}
			value = 0;
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool
		_GetValue(
			string name,					// in
			out decimal value				// out
		)
		{
			object stored;
			string strKey;

			if(!string.IsNullOrEmpty(name))
			{
				strKey = _MakeFullName(name);
				if(m_mapKeys.ContainsKey(strKey))
				{
					stored = m_info.GetValue(strKey, typeof(object));
					if(null != stored && stored.GetType() == typeof(decimal))
					{
						value = (decimal)stored;
						return true;
					}
				}
			}
			// On failure the out value is default(decimal), which is 0.
			decimal def = default(decimal);
			value = def;
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool
		_GetValue(
			string name,					// in
			out DateTime value				// out
		)
		{
			object stored;
			string strKey;

			if(!string.IsNullOrEmpty(name))
			{
				strKey = _MakeFullName(name);
				if(m_mapKeys.ContainsKey(strKey))
				{
					stored = m_info.GetValue(strKey, typeof(object));
					if(null != stored && stored.GetType() == typeof(DateTime))
					{
						value = (DateTime)stored;
						return true;
					}
				}
			}
			DateTime def = default(DateTime);
			value = def;
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool
		_GetValue(
			string name,					// in
			out McObjectId value			// out
		)
		{
			object stored;
			string strKey;

			if(!string.IsNullOrEmpty(name))
			{
				strKey = _MakeFullName(name);
				if(m_mapKeys.ContainsKey(strKey))
				{
					stored = m_info.GetValue(strKey, typeof(object));
					if(null != stored && stored.GetType() == typeof(McObjectId))
					{
						value = (McObjectId)stored;
						return true;
					}
				}
			}
			McObjectId def = default(McObjectId);
			value = def;
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool
		_GetValue(
			string name,					// in
			out Guid value					// out
		)
		{
			object stored;
			string strKey;

			if(!string.IsNullOrEmpty(name))
			{
				strKey = _MakeFullName(name);
				if(m_mapKeys.ContainsKey(strKey))
				{
					stored = m_info.GetValue(strKey, typeof(object));
					if(null != stored && stored.GetType() == typeof(Guid))
					{
						value = (Guid)stored;
						return true;
					}
				}
			}
			Guid def = default(Guid);
			value = def;
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool
		_GetValue(
			string name,					// in
			out Color value					// out
		)
		{
			object stored;
			string strKey;

			if(!string.IsNullOrEmpty(name))
			{
				strKey = _MakeFullName(name);
				if(m_mapKeys.ContainsKey(strKey))
				{
					stored = m_info.GetValue(strKey, typeof(object));
					if(null != stored && stored.GetType() == typeof(Color))
					{
						value = (Color)stored;
						return true;
					}
				}
			}
			Color def = default(Color);
			value = def;
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool
		_GetValue(
			string name,					// in
			out Point3d value				// out
		)
		{
			object stored;
			string strKey;

			if(!string.IsNullOrEmpty(name))
			{
				strKey = _MakeFullName(name);
				if(m_mapKeys.ContainsKey(strKey))
				{
					stored = m_info.GetValue(strKey, typeof(object));
					if(null != stored && stored.GetType() == typeof(Point3d))
					{
						value = (Point3d)stored;
						return true;
					}
				}
			}
			Point3d def = default(Point3d);
			value = def;
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool
		_GetValue(
			string name,					// in
			out Vector3d value				// out
		)
		{
			object stored;
			string strKey;

			if(!string.IsNullOrEmpty(name))
			{
				strKey = _MakeFullName(name);
				if(m_mapKeys.ContainsKey(strKey))
				{
					stored = m_info.GetValue(strKey, typeof(object));
					if(null != stored && stored.GetType() == typeof(Vector3d))
					{
						value = (Vector3d)stored;
						return true;
					}
				}
			}
			Vector3d def = default(Vector3d);
			value = def;
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool
		_GetValue(
			string name,					// in
			out Matrix3d value				// out
		)
		{
			object stored;
			string strKey;

			if(!string.IsNullOrEmpty(name))
			{
				strKey = _MakeFullName(name);
				if(m_mapKeys.ContainsKey(strKey))
				{
					stored = m_info.GetValue(strKey, typeof(object));
					if(null != stored && stored.GetType() == typeof(Matrix3d))
					{
						value = (Matrix3d)stored;
						return true;
					}
				}
			}
			Matrix3d def = default(Matrix3d);
			value = def;
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool
		_GetValue(
			string name,		// in
			out object value		// out
		)
		{
			if(!string.IsNullOrEmpty(name))
			{
				string strKey = _MakeFullName(name);
				if(m_mapKeys.ContainsKey(strKey))
				{
					object stored = m_info.GetValue(strKey, typeof(object));
					// A stored null is a successful read.
					if(null == stored)
					{
						value = stored;
						return true;
					}
					Type type1 = typeof(object);
					// This test is always true in the object overload, so any stored value of any
					// type is returned.
					if(typeof(object) == type1)
					{
						value = stored;
						return true;
					}

					Type type = typeof(object);
					if(stored.GetType() == type)
					{
						value = stored;
						return true;
					}
				}
			}
			value = null;
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool
		_GetValue(
			string name,		// in
			out string value		// out
		)
		{
			if(!string.IsNullOrEmpty(name))
			{
				string strKey = _MakeFullName(name);
				if(m_mapKeys.ContainsKey(strKey))
				{
					object stored = m_info.GetValue(strKey, typeof(object));
					// For string and array reads, a stored null counts as success and yields null.
					if(null == stored)
					{
						value = stored as string;
						return true;
					}
					// In this overload the requested type is never object, so this branch never
					// runs and the exact type test below decides.
					Type type1 = typeof(string);
					if(typeof(object) == type1)
					{
						value = stored as string;
						return true;
					}

					Type type = typeof(string);
					// Only an exact string is accepted. A stored char[] or a number is rejected.
					if(stored.GetType() == type)
					{
						value = stored as string;
						return true;
					}
				}
			}
			value = null;
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool
		_GetValue(
			string name,					// in
			out bool[] value				// out
		)
		{
			if(!string.IsNullOrEmpty(name))
			{
				string strKey = _MakeFullName(name);
				if(m_mapKeys.ContainsKey(strKey))
				{
					object stored = m_info.GetValue(strKey, typeof(object));
					if(null == stored)
					{
						value = stored as bool[];
						return true;
					}
					Type type1 = typeof(bool[]);
					if(typeof(object) == type1)
					{
						value = stored as bool[];
						return true;
					}

					Type type = typeof(bool[]);
					// The array type must match exactly. For example, a stored int[] is not
					// returned as a uint[].
					if(stored.GetType() == type)
					{
						value = stored as bool[];
						return true;
					}
				}
			}
			value = null;
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool
		_GetValue(
			string name,					// in
			out char[] value				// out
		)
		{
			if(!string.IsNullOrEmpty(name))
			{
				string strKey = _MakeFullName(name);
				if(m_mapKeys.ContainsKey(strKey))
				{
					object stored = m_info.GetValue(strKey, typeof(object));
					if(null == stored)
					{
						value = stored as char[];
						return true;
					}
					Type type1 = typeof(char[]);
					if(typeof(object) == type1)
					{
						value = stored as char[];
						return true;
					}

					Type type = typeof(char[]);
					if(stored.GetType() == type)
					{
						value = stored as char[];
						return true;
					}
				}
			}
			value = null;
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool
		_GetValue(
			string name,					// in
			out sbyte[] value				// out
		)
		{
			if(!string.IsNullOrEmpty(name))
			{
				string strKey = _MakeFullName(name);
				if(m_mapKeys.ContainsKey(strKey))
				{
					object stored = m_info.GetValue(strKey, typeof(object));
					if(null == stored)
					{
						value = stored as sbyte[];
						return true;
					}
					Type type1 = typeof(sbyte[]);
					if(typeof(object) == type1)
					{
						value = stored as sbyte[];
						return true;
					}

					Type type = typeof(sbyte[]);
					if(stored.GetType() == type)
					{
						value = stored as sbyte[];
						return true;
					}
				}
			}
			value = null;
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool
		_GetValue(
			string name,					// in
			out byte[] value				// out
		)
		{
			if(!string.IsNullOrEmpty(name))
			{
				string strKey = _MakeFullName(name);
				if(m_mapKeys.ContainsKey(strKey))
				{
					object stored = m_info.GetValue(strKey, typeof(object));
					if(null == stored)
					{
						value = stored as byte[];
						return true;
					}
					Type type1 = typeof(byte[]);
					if(typeof(object) == type1)
					{
						value = stored as byte[];
						return true;
					}

					Type type = typeof(byte[]);
					if(stored.GetType() == type)
					{
						value = stored as byte[];
						return true;
					}
				}
			}
			value = null;
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool
		_GetValue(
			string name,					// in
			out short[] value				// out
		)
		{
			if(!string.IsNullOrEmpty(name))
			{
				string strKey = _MakeFullName(name);
				if(m_mapKeys.ContainsKey(strKey))
				{
					object stored = m_info.GetValue(strKey, typeof(object));
					if(null == stored)
					{
						value = stored as short[];
						return true;
					}
					Type type1 = typeof(short[]);
					if(typeof(object) == type1)
					{
						value = stored as short[];
						return true;
					}

					Type type = typeof(short[]);
					if(stored.GetType() == type)
					{
						value = stored as short[];
						return true;
					}
				}
			}
			value = null;
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool
		_GetValue(
			string name,					// in
			out ushort[] value			// out
		)
		{
			if(!string.IsNullOrEmpty(name))
			{
				string strKey = _MakeFullName(name);
				if(m_mapKeys.ContainsKey(strKey))
				{
					object stored = m_info.GetValue(strKey, typeof(object));
					if(null == stored)
					{
						value = stored as ushort[];
						return true;
					}
					Type type1 = typeof(ushort[]);
					if(typeof(object) == type1)
					{
						value = stored as ushort[];
						return true;
					}

					Type type = typeof(ushort[]);
					if(stored.GetType() == type)
					{
						value = stored as ushort[];
						return true;
					}
				}
			}
			value = null;
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool
		_GetValue(
			string name,					// in
			out int[] value				// out
		)
		{
			if(!string.IsNullOrEmpty(name))
			{
				string strKey = _MakeFullName(name);
				if(m_mapKeys.ContainsKey(strKey))
				{
					object stored = m_info.GetValue(strKey, typeof(object));
					if(null == stored)
					{
						value = stored as int[];
						return true;
					}
					Type type1 = typeof(int[]);
					if(typeof(object) == type1)
					{
						value = stored as int[];
						return true;
					}

					Type type = typeof(int[]);
					if(stored.GetType() == type)
					{
						value = stored as int[];
						return true;
					}
				}
			}
			value = null;
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool
		_GetValue(
			string name,					// in
			out uint[] value				// out
		)
		{
			if(!string.IsNullOrEmpty(name))
			{
				string strKey = _MakeFullName(name);
				if(m_mapKeys.ContainsKey(strKey))
				{
					object stored = m_info.GetValue(strKey, typeof(object));
					if(null == stored)
					{
						value = stored as uint[];
						return true;
					}
					Type type1 = typeof(uint[]);
					if(typeof(object) == type1)
					{
						value = stored as uint[];
						return true;
					}

					Type type = typeof(uint[]);
					if(stored.GetType() == type)
					{
						value = stored as uint[];
						return true;
					}
				}
			}
			value = null;
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool
		_GetValue(
			string name,					// in
			out long[] value				// out
		)
		{
			if(!string.IsNullOrEmpty(name))
			{
				string strKey = _MakeFullName(name);
				if(m_mapKeys.ContainsKey(strKey))
				{
					object stored = m_info.GetValue(strKey, typeof(object));
					if(null == stored)
					{
						value = stored as long[];
						return true;
					}
					Type type1 = typeof(long[]);
					if(typeof(object) == type1)
					{
						value = stored as long[];
						return true;
					}

					Type type = typeof(long[]);
					if(stored.GetType() == type)
					{
						value = stored as long[];
						return true;
					}
				}
			}
			value = null;
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool
		_GetValue(
			string name,					// in
			out ulong[] value				// out
		)
		{
			if(!string.IsNullOrEmpty(name))
			{
				string strKey = _MakeFullName(name);
				if(m_mapKeys.ContainsKey(strKey))
				{
					object stored = m_info.GetValue(strKey, typeof(object));
					if(null == stored)
					{
						value = stored as ulong[];
						return true;
					}
					Type type1 = typeof(ulong[]);
					if(typeof(object) == type1)
					{
						value = stored as ulong[];
						return true;
					}

					Type type = typeof(ulong[]);
					if(stored.GetType() == type)
					{
						value = stored as ulong[];
						return true;
					}
				}
			}
			value = null;
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool
		_GetValue(
			string name,					// in
			out float[] value				// out
		)
		{
			if(!string.IsNullOrEmpty(name))
			{
				string strKey = _MakeFullName(name);
				if(m_mapKeys.ContainsKey(strKey))
				{
					object stored = m_info.GetValue(strKey, typeof(object));
					if(null == stored)
					{
						value = stored as float[];
						return true;
					}
					Type type1 = typeof(float[]);
					if(typeof(object) == type1)
					{
						value = stored as float[];
						return true;
					}

					Type type = typeof(float[]);
					if(stored.GetType() == type)
					{
						value = stored as float[];
						return true;
					}
				}
			}
			value = null;
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool
		_GetValue(
			string name,					// in
			out double[] value				// out
		)
		{
			if(!string.IsNullOrEmpty(name))
			{
				string strKey = _MakeFullName(name);
				if(m_mapKeys.ContainsKey(strKey))
				{
					object stored = m_info.GetValue(strKey, typeof(object));
					if(null == stored)
					{
						value = stored as double[];
						return true;
					}
					Type type1 = typeof(double[]);
					if(typeof(object) == type1)
					{
						value = stored as double[];
						return true;
					}

					Type type = typeof(double[]);
					if(stored.GetType() == type)
					{
						value = stored as double[];
						return true;
					}
				}
			}
			value = null;
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool
		_GetValue(
			string name,					// in
			out decimal[] value				// out
		)
		{
			if(!string.IsNullOrEmpty(name))
			{
				string strKey = _MakeFullName(name);
				if(m_mapKeys.ContainsKey(strKey))
				{
					object stored = m_info.GetValue(strKey, typeof(object));
					if(null == stored)
					{
						value = stored as decimal[];
						return true;
					}
					Type type1 = typeof(decimal[]);
					if(typeof(object) == type1)
					{
						value = stored as decimal[];
						return true;
					}

					Type type = typeof(decimal[]);
					if(stored.GetType() == type)
					{
						value = stored as decimal[];
						return true;
					}
				}
			}
			value = null;
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool
		_GetValue(
			string name,					// in
			out string[] value				// out
		)
		{
			if(!string.IsNullOrEmpty(name))
			{
				string strKey = _MakeFullName(name);
				if(m_mapKeys.ContainsKey(strKey))
				{
					object stored = m_info.GetValue(strKey, typeof(object));
					if(null == stored)
					{
						value = stored as string[];
						return true;
					}
					Type type1 = typeof(string[]);
					if(typeof(object) == type1)
					{
						value = stored as string[];
						return true;
					}

					Type type = typeof(string[]);
					if(stored.GetType() == type)
					{
						value = stored as string[];
						return true;
					}
				}
			}
			value = null;
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool
		_GetValue(
			string name,					// in
			out DateTime[] value			// out
		)
		{
			if(!string.IsNullOrEmpty(name))
			{
				string strKey = _MakeFullName(name);
				if(m_mapKeys.ContainsKey(strKey))
				{
					object stored = m_info.GetValue(strKey, typeof(object));
					if(null == stored)
					{
						value = stored as DateTime[];
						return true;
					}
					Type type1 = typeof(DateTime[]);
					if(typeof(object) == type1)
					{
						value = stored as DateTime[];
						return true;
					}

					Type type = typeof(DateTime[]);
					if(stored.GetType() == type)
					{
						value = stored as DateTime[];
						return true;
					}
				}
			}
			value = null;
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool
		_GetValue(
			string name,					// in
			out McObjectId[] value			// out
		)
		{
			if(!string.IsNullOrEmpty(name))
			{
				string strKey = _MakeFullName(name);
				if(m_mapKeys.ContainsKey(strKey))
				{
					object stored = m_info.GetValue(strKey, typeof(object));
					if(null == stored)
					{
						value = stored as McObjectId[];
						return true;
					}
					Type type1 = typeof(McObjectId[]);
					if(typeof(object) == type1)
					{
						value = stored as McObjectId[];
						return true;
					}

					Type type = typeof(McObjectId[]);
					if(stored.GetType() == type)
					{
						value = stored as McObjectId[];
						return true;
					}
				}
			}
			value = null;
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool
		_GetValue(
			string name,					// in
			out Guid[] value				// out
		)
		{
			if(!string.IsNullOrEmpty(name))
			{
				string strKey = _MakeFullName(name);
				if(m_mapKeys.ContainsKey(strKey))
				{
					object stored = m_info.GetValue(strKey, typeof(object));
					if(null == stored)
					{
						value = stored as Guid[];
						return true;
					}
					Type type1 = typeof(Guid[]);
					if(typeof(object) == type1)
					{
						value = stored as Guid[];
						return true;
					}

					Type type = typeof(Guid[]);
					if(stored.GetType() == type)
					{
						value = stored as Guid[];
						return true;
					}
				}
			}
			value = null;
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool
		_GetValue(
			string name,					// in
			out Color[] value				// out
		)
		{
			if(!string.IsNullOrEmpty(name))
			{
				string strKey = _MakeFullName(name);
				if(m_mapKeys.ContainsKey(strKey))
				{
					object stored = m_info.GetValue(strKey, typeof(object));
					if(null == stored)
					{
						value = stored as Color[];
						return true;
					}
					Type type1 = typeof(Color[]);
					if(typeof(object) == type1)
					{
						value = stored as Color[];
						return true;
					}

					Type type = typeof(Color[]);
					if(stored.GetType() == type)
					{
						value = stored as Color[];
						return true;
					}
				}
			}
			value = null;
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool
		_GetValue(
			string name,					// in
			out Point3d[] value			// out
		)
		{
			if(!string.IsNullOrEmpty(name))
			{
				string strKey = _MakeFullName(name);
				if(m_mapKeys.ContainsKey(strKey))
				{
					object stored = m_info.GetValue(strKey, typeof(object));
					if(null == stored)
					{
						value = stored as Point3d[];
						return true;
					}
					Type type1 = typeof(Point3d[]);
					if(typeof(object) == type1)
					{
						value = stored as Point3d[];
						return true;
					}

					Type type = typeof(Point3d[]);
					if(stored.GetType() == type)
					{
						value = stored as Point3d[];
						return true;
					}
				}
			}
			value = null;
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool
		_GetValue(
			string name,					// in
			out Vector3d[] value			// out
		)
		{
			if(!string.IsNullOrEmpty(name))
			{
				string strKey = _MakeFullName(name);
				if(m_mapKeys.ContainsKey(strKey))
				{
					object stored = m_info.GetValue(strKey, typeof(object));
					if(null == stored)
					{
						value = stored as Vector3d[];
						return true;
					}
					Type type1 = typeof(Vector3d[]);
					if(typeof(object) == type1)
					{
						value = stored as Vector3d[];
						return true;
					}

					Type type = typeof(Vector3d[]);
					if(stored.GetType() == type)
					{
						value = stored as Vector3d[];
						return true;
					}
				}
			}
			value = null;
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool
		_GetValue(
			string name,					// in
			out Matrix3d[] value			// out
		)
		{
			if(!string.IsNullOrEmpty(name))
			{
				string strKey = _MakeFullName(name);
				if(m_mapKeys.ContainsKey(strKey))
				{
					object stored = m_info.GetValue(strKey, typeof(object));
					if(null == stored)
					{
						value = stored as Matrix3d[];
						return true;
					}
					Type type1 = typeof(Matrix3d[]);
					if(typeof(object) == type1)
					{
						value = stored as Matrix3d[];
						return true;
					}

					Type type = typeof(Matrix3d[]);
					if(stored.GetType() == type)
					{
						value = stored as Matrix3d[];
						return true;
					}
				}
			}
			value = null;
			return false;
		}
	}
}

using System;
using System.Runtime.InteropServices;

using Renlelia;
using System.CodeDom.Compiler;

namespace Pelvira
{
	/// <summary>
	/// Исключение: тип не поддерживается.
	/// </summary>
	public class NotSupportedClassException : System.Exception
	{
		public NotSupportedClassException(System.String message, System.Exception inner) : base(message, inner)
		{ }
		public NotSupportedClassException(System.String message) : base(message)
		{ }
		public NotSupportedClassException() : base("Class is not supported in this platform configuration")
		{
		}
	}

	/// <summary>
	/// Объект платформы, .NET интерфейс к объекту M4D, объекту платформы программы платформы.
	/// </summary>
	[Guid("00000001-0001-AAAA-AAAA-050B00000000")]
	[Serializable]
	public partial class McObject : System.MarshalByRefObject, System.IDisposable, IMcSerializable, IMcStreamSerializable
	{
		/// <summary>
		/// The parameter signature, a single nint, used to find a static CastFrom method by
		/// reflection. It is set once in the static constructor.
		/// </summary>
		internal static System.Type[] castTypes;
		[NonSerialized] internal unsafe IMcObject* m_pPtr;
		internal enum RefCountMode
		{
			NoAddref_NoRelease = 0,
			AddRef_n_Release = 1,
			DontSetObj_Addref_n_Release = 2,
			Build = 3
		}
		[NonSerialized] internal RefCountMode m_eAddRefMode;
		/// <summary>
		/// The id of the thread that created the wrapper, recorded at construction.
		/// </summary>
		[NonSerialized] internal uint m_dwOwnerThreadId;

		static McObject()
		{
			castTypes = new System.Type[] { typeof(nint) };
		}

		/// <summary>
		/// Универсальная функция преобразования к объекту конкретного типа.
		/// </summary>
		/// <typeparam name="T">Тип объекта.</typeparam>
		/// <param name="_throw">Выбрасывать исключительную ситуацию при невозможности преобразования.</param>
		/// <returns>Объект конкретного типа или null.</returns>
		public virtual unsafe T Cast<T>([MarshalAs(UnmanagedType.U1)] bool _throw) where T : McObject
		{
			// was already of type T
			var t1 = typeof(T);
			// If this already is a T or a subclass of T, it is returned as is, with no native
			// lookup.
			if (t1.IsAssignableFrom(this.GetType()))
			{
				return (T)(object)this;
			}

			// Otherwise the native pointer goes to T's CastFrom. A failed conversion throws
			// InvalidCastException only when _throw is true; otherwise it returns null.
			var nativeObjPtr = (nint)(m_pPtr);
			McObject obj = Cast(typeof(T), nativeObjPtr);
			if (obj == null && _throw)
			{
				throw new System.InvalidCastException("Can not convert " + this.GetType() + " to " + typeof(T));
			}
			return (T)(object)obj;
		}

		/// <summary>
		/// Never throws on a failed conversion; it returns null instead.
		/// </summary>
		public virtual T Cast<T>() where T : McObject
		{
			return Cast<T>(false);
		}

		/// <summary>
		/// Функция приведения к заданному типу.
		/// </summary>
		/// <param name="t">Приводимый тип.</param>
		/// <param name="nativeObjPtr">Указатель на объект.</param>
		/// <returns>Объект типа t.</returns>
		internal static unsafe McObject Cast(System.Type t, nint nativeObjPtr)
		{
			// Looks up a static CastFrom(nint) on t, public or not. Returns null when there is no
			// such method, when it yields null or an object with a null m_pPtr, or when anything
			// throws. That includes a CastFrom result that is not an McObject.
			McObject obj;
			System.Reflection.MethodInfo method;
			method = null;
			obj = null;
			object[] parameters = new object[] { nativeObjPtr };
			try
			{
				method = t.GetMethod("CastFrom", System.Reflection.BindingFlags.Static |
					System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic,
					null, castTypes, null);
				if (method == null)
					return null;
				else
				{
					obj = (Pelvira.McObject)method.Invoke(null, parameters);
					if (obj != null && obj.m_pPtr != null)
					{
						return obj;
					}
					else
					{
						return null;
					}
				}
			}
			catch (Exception)
			{
				return null;
			}
		}


		internal virtual unsafe IMcObject* GetIntPtr() { return m_pPtr; }

		// something that should be done before certaintly releasing the object instance - (immediate release | rollback maybe accomplished later)
		public virtual void mcs_reset([MarshalAs(UnmanagedType.U1)] bool bFromDispose)
		{
		}


		/// <summary>
		/// mcReleaseGCVictims runs first. The creating thread is then recorded, and the object
		/// starts with no native pointer in AddRef_n_Release mode.
		/// </summary>
		internal unsafe McObject(double r)
		{ 
			NativeMethods.mcReleaseGCVictims();
			m_dwOwnerThreadId = NativeMethods.GetCurrentThreadId();
			m_pPtr = null;
			m_eAddRefMode = McObject.RefCountMode.AddRef_n_Release;
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Функция создания объекта заданного типа.
		/// </summary>
		/// <param name="implId">Guid создаваемого типа.</param>
		/// <returns>Созданный объект.</returns>
		public static McObject Create(System.Guid implId)
		{
			// Delegates to whatever BTGate.Gate currently holds. The default gate returns null for
			// every Guid.
			return BTGate.Gate.Create(implId);
		}

		private void Destroy()
		{
			ReleaseNative();
		}

		/// <summary>
		/// Проверка равенства объектов.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public static new bool Equals(System.Object obj1, System.Object obj2)
		{
			// Hides object.Equals(object, object). Same reference or both null gives true, exactly
			// one null gives false, and otherwise obj1's Equals decides.
			if (obj1 == obj2)
				return true;
			if (obj1 != null && obj2 != null)
				return obj1.Equals(obj2);
			return false;
		}

		/// <summary>
		/// Проверка равенства объектов.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public override unsafe bool Equals(System.Object obj)
		{
			// Two McObject wrappers are equal when they hold the same native pointer, even if they
			// are distinct instances or of different managed types.
			if (obj == null)
				return false;
			Type expectedType = typeof(McObject);
			Type objType = obj.GetType();
			if (expectedType.IsAssignableFrom(objType))
				return m_pPtr == ((McObject)obj).m_pPtr;
			return false;
		}

		public override unsafe int GetHashCode()
		{
			// The pointer is truncated to 32 bits. Equal pointers therefore hash equally, but on
			// 64-bit 0x100000010 and 0x10 also collide.
			return (int)(nint)m_pPtr;
		}

		#region IMcSerializable

		/// <summary>
		/// Функция поддержки сериализации объекта Платформы при сохранении.
		/// </summary>
		/// <param name="info">Информация, используемая при сериализации.</param>
		/// <returns>Результат выполнения функции.</returns>
		public virtual hresult OnMcSerialization(McSerializationInfo info)
		{
			// Base serialization hooks all return e_NotImplemented; a derived class overrides
			// them.
			return hresult.e_NotImplemented;
		}

		/// <summary>
		/// Функция поддержки сериализации объекта Платформы при загрузке.
		/// </summary>
		/// <param name="info">Информация, используемая при сериализации.</param>
		/// <returns>Результат выполнения функции.</returns>
		public virtual hresult OnMcDeserialization(McSerializationInfo info)
		{
			return hresult.e_NotImplemented;
		}

		/// <summary>
		/// Запись объекта в поток.
		/// </summary>
		/// <param name="stream">Поток вывода.</param>
		/// <returns>Результат выполнения функции.</returns>
		public virtual hresult write(McStream stream)
		{
			return hresult.e_NotImplemented;
		}

		/// <summary>
		/// Чтение объекта из потока.
		/// </summary>
		/// <param name="stream">Поток ввода.</param>
		/// <returns>Результат выполнения функции.</returns>
		public virtual hresult read(McStream stream)
		{
			return hresult.e_NotImplemented;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool SupportMcStreamSerialization()
		{
			// The base reports no stream support, which matches its unimplemented read and write.
			return false;
		}
		#endregion

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// Destroy only calls ReleaseNative, so both branches end in the same release.
			if (disposing)
				Destroy();
			else
				ReleaseNative();
		}

		~McObject()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}

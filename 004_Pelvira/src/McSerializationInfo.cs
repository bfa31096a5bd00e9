using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.InteropServices;
using System.Security;
using System.Drawing;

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
        #region Для работы со статическими данными

        /// <summary>
        /// Словарь для всех поддерживаемых типов
        /// </summary>
		static Dictionary<System.Type, bool>	m_mapSupportedTypes = null;

        #endregion

        #region Конструктор

        /// <summary>
        /// Конструктор. Обертка над SerializationInfo
        /// </summary>
        /// <param name="typeObject">Тип объекта</param>
        /// <param name="context">Контекст сериализации, например, один из объектов Outpu, Input, Undo, Redo</param>
        public McSerializationInfo	(System.Type typeObject, Object context)
        {
            // Each instance owns its SerializationInfo, key maps and name stack. Only the lookup
            // tables below are static and shared.
            m_converter = new FormatterConverter();
            m_info = new SerializationInfo(typeObject, m_converter);
            m_mapKeys = new Dictionary<string, bool>();
            m_mapKey2Code = new Dictionary<string, uint>();
            m_listObjNames = new List<string>();
            m_mapObjResults = new Dictionary<string, hresult>();
            m_context = context;
            m_codeKey = 0;


			// The supported-type table is static, so only the first instance fills it and later
			// instances reuse it. Add accepts a value only when its exact runtime type is listed
			// here, so subclasses and unlisted structs are refused.
			if (null == m_mapSupportedTypes)
			{
				m_mapSupportedTypes = new Dictionary<System.Type, bool>();

				m_mapSupportedTypes[typeof(System.Boolean)] = true;
				m_mapSupportedTypes[typeof(System.Char)] = true;
				m_mapSupportedTypes[typeof(System.SByte)] = true;
				m_mapSupportedTypes[typeof(System.Byte)] = true;
				m_mapSupportedTypes[typeof(System.Int16)] = true;
				m_mapSupportedTypes[typeof(System.UInt16)] = true;
				m_mapSupportedTypes[typeof(System.Int32)] = true;
				m_mapSupportedTypes[typeof(System.UInt32)] = true;
				m_mapSupportedTypes[typeof(System.Int64)] = true;
				m_mapSupportedTypes[typeof(System.UInt64)] = true;
				m_mapSupportedTypes[typeof(System.Single)] = true;
				m_mapSupportedTypes[typeof(System.Double)] = true;
				m_mapSupportedTypes[typeof(System.Decimal)] = true;
				m_mapSupportedTypes[typeof(System.DateTime)] = true;
				m_mapSupportedTypes[typeof(System.String)] = true;
				m_mapSupportedTypes[typeof(System.Guid)] = true;
				m_mapSupportedTypes[typeof(System.Drawing.Color)] = true;
                m_mapSupportedTypes[typeof(McObjectId)] = true;

                m_mapSupportedTypes[typeof(Pelvira.Geometry.Point3d)] = true;
				m_mapSupportedTypes[typeof(Pelvira.Geometry.Vector3d)] = true;
				m_mapSupportedTypes[typeof(Pelvira.Geometry.Matrix3d)] = true;

				m_mapSupportedTypes[typeof(System.Boolean[])] = true;
				m_mapSupportedTypes[typeof(System.Char[])] = true;
				m_mapSupportedTypes[typeof(System.SByte[])] = true;
				m_mapSupportedTypes[typeof(System.Byte[])] = true;
				m_mapSupportedTypes[typeof(System.Int16[])] = true;
				m_mapSupportedTypes[typeof(System.UInt16[])] = true;
				m_mapSupportedTypes[typeof(System.Int32[])] = true;
				m_mapSupportedTypes[typeof(System.UInt32[])] = true;
				m_mapSupportedTypes[typeof(System.Int64[])] = true;
				m_mapSupportedTypes[typeof(System.UInt64[])] = true;
				m_mapSupportedTypes[typeof(System.Single[])] = true;
				m_mapSupportedTypes[typeof(System.Double[])] = true;
				m_mapSupportedTypes[typeof(System.Decimal[])] = true;
				m_mapSupportedTypes[typeof(System.DateTime[])] = true;
				m_mapSupportedTypes[typeof(System.String[])] = true;
				m_mapSupportedTypes[typeof(System.Guid[])] = true;
				m_mapSupportedTypes[typeof(System.Drawing.Color[])] = true;
                m_mapSupportedTypes[typeof(McObjectId[])] = true;

                m_mapSupportedTypes[typeof(Pelvira.Geometry.Point3d[])] = true;
				m_mapSupportedTypes[typeof(Pelvira.Geometry.Vector3d[])] = true;
				m_mapSupportedTypes[typeof(Pelvira.Geometry.Matrix3d[])] = true;
			}

			// The reflection caches are static too, so a method found or emitted for one instance
			// is reused by every later one.
			if (null == m_mapTypeName2SerMI)
				m_mapTypeName2SerMI = new Dictionary<string, System.Reflection.MethodInfo>();

			if (null == m_mapTypeName2DeserMI)
				m_mapTypeName2DeserMI = new Dictionary<string, System.Reflection.MethodInfo>();

			if (null == m_mapTypeName2DynMI)
				m_mapTypeName2DynMI = new Dictionary<string, System.Reflection.Emit.DynamicMethod>();
        }

        #endregion

        #region Свойства

        /// <summary>
        /// Свойство: контекст
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public Object Context
        {
            get
            {
                return m_context;
            }
        }

        #endregion

        #region Добавление и получение объектов

        /// <summary>
        /// Добавить значение по имени свойства. Поддерживаются простые типы, массивы,
        /// перечисления (сохраняются как Int32) и объекты, реализующие IMcSerializable.
        /// </summary>
        /// <param name="name">Имя свойства</param>
        /// <param name="value">Добавляемое значение</param>
        /// <returns>Признак того, что значение добавлено</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Add(String name, Object value)
        {
            // A null or empty name is refused before any code is assigned, so it never takes a
            // number from the key counter.
            if (String.IsNullOrEmpty(name))
                return false;

            // The stored key is the numeric path for the current nesting, not the name itself. The
            // same name inside a different nested object gives a different key.
            String qname = _MakeFullName(name);
            // Adding the same full name twice is refused, and the first value is kept.
            if (m_mapKeys.ContainsKey(qname))
                return false;

            // A null value is stored without a type. The Object, String and array getters return
            // it as null with success.
            if (null == value)
            {
                m_info.AddValue(qname, value);
            }
            else
            {
                // Serializable objects are checked first, so an IMcSerializable that also has a
                // listed type still goes through the nested-object path.
                var objS = value as IMcSerializable;
                if (null != objS)
                    return Add(name, (Object)objS, objS.GetType());

                System.Type typeV = value.GetType();
                if (m_mapSupportedTypes.ContainsKey(typeV))
                {
                    m_info.AddValue(qname, value, typeV);
                }
                else
                {
                    // Any other unlisted type that is not an enum is refused and nothing is
                    // recorded for the key.
                    if (!typeV.IsEnum)
                        return false;

                    // The enum is unboxed straight to int, so this only works for enums whose
                    // underlying type is Int32. Other enums throw InvalidCastException. It is read
                    // back only through the Int32 getter, never as the enum type.
                    m_info.AddValue(qname, (Object)(int)value, typeof(int));
                }
            }

            // The key is recorded only after a value has been stored. The getters look here first,
            // so a failed Add leaves the name unreadable.
            m_mapKeys[qname] = true;
            return true;
        }

        /// <summary>
        /// Получить вложенный объект по имени свойства
        /// </summary>
        /// <param name="name">Имя свойства</param>
        /// <param name="obj">Объект, который заполняется</param>
        /// <returns>Признак того, что получение прошло успешно</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool GetObject(String name, IMcSerializable obj)
        {
            // The runtime type of obj is passed on, not the static type, so the lookup starts at
            // the most derived class.
            if (!String.IsNullOrEmpty(name) && (null != obj))
                return GetObject(name, obj, obj.GetType());

            return false;
        }

        #endregion

        #region реализация IDisposable

        /// <summary>
        /// Nothing is held that needs releasing. Both dispose paths end here.
        /// </summary>
        void Dispose_()
		{
		}

        void DisposeManaged_()
        {
            Dispose_();
        }

        /// <summary>
        /// Реализация интерфейса IDisposable.
        /// </summary>
        protected void Dispose
        (
            [MarshalAs(UnmanagedType.U1)]
            bool        disposing 
        )
        {
            if (disposing)
            {
                DisposeManaged_();
            }
            else
            {
                Dispose_();
            }
        }

        /// <summary>
        /// Очищает объект.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            // This keeps the instance reachable until Dispose returns.
            GC.KeepAlive(this);
        }

        #endregion

        #region Внутренние методы

        /// <summary>
        /// Внутреннее свойство - позволяет получить обертываемый SerializationInfo
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        internal SerializationInfo Info
        {
            get
            {
                return m_info;
            }
        }

        /// <summary>
        /// Внутреннее свойство - позволяет получить полные имена всех добавленных свойств
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        internal Dictionary<string, bool> Keys
        {
            // These are the full numeric keys of everything added, which are also the only names
            // the getters will read.
            get
            {
                return m_mapKeys;
            }
        }

        /// <summary>
        /// Внутреннее свойство - позволяет получить коды всех имен свойств
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        internal Dictionary<string, uint> KeyCodes
        {
            // This maps each plain name to its code. Keys are built from these codes, so reading
            // them back needs the same name-to-code assignment.
            get
            {
                return m_mapKey2Code;
            }
        }

        /// <summary>
        /// Внутреннее свойство - позволяет получить результаты всех вложенных сериализаций/десериализаций
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        internal Dictionary<string, hresult> ObjResults
        {
            get
            {
                return m_mapObjResults;
            }
        }

        /// <summary>
        /// Внутренний метод: объявить, что началась очередная сериализация вложенного объекта
        /// </summary>
        /// <param name="nameObject">Имя вложенного объекта</param>
        /// <returns>Успешное выполнение операции</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        private bool _Start(string nameObject)
        {
            // This pushes a nesting level. Every key built until the matching _Stop gets this
            // object's code as a prefix.
            m_listObjNames.Add(nameObject);
            return true;
        }

        /// <summary>
        /// Внутренний метод: объявить, что сериализация вложенного объекта закончена
        /// </summary>
        /// <returns>Успешное выполнение операции</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        private bool _Stop()
        {
            // This pops the innermost level. It must be paired with a prior _Start, because an
            // empty list throws here.
            m_listObjNames.RemoveAt(m_listObjNames.Count - 1);
            return true;
        }

        /// <summary>
        /// Внутренний метод: получить полное имя, т.е. объединение всех имен, если мы находимся во вложенном объекте,
        /// и берем только номера элементов.
        /// </summary>
        /// <param name="name">Имя свойства/объекта</param>
        /// <returns>Полное имя</returns>
        private String _MakeFullName(String name)
        {
            // Outside any nested object the key is just the name's code. For example, the first
            // name seen becomes "1".
            int n = m_listObjNames.Count;
			if (0 == n)
			{
				return _GetNameCode(name).ToString();
            }

            var sb = new System.Text.StringBuilder();

            // Each enclosing object name adds its code and a dot, outermost first. For example,
            // objects "A" then "B" with property "x", seen first in that order, give codes 1, 2
            // and 3 and the key "1.2.3".
            int i = 0;
            if (i < n)
            {
                do
                {
                    uint un = _GetNameCode(m_listObjNames[i]);
                    sb.Append(un.ToString());
                    sb.Append(".");
                    i++;
                }
                while (i < n);
            }

            uint un2 = _GetNameCode(name);
            sb.Append(un2.ToString());
            return sb.ToString();
        }

        /// <summary>
        /// Внутренний метод: получить код имени.
        /// </summary>
        /// <param name="name">Имя свойства/объекта</param>
        /// <returns>Код</returns>
        private uint _GetNameCode(String name)
        {
			// Codes are assigned per instance, starting at 1 and increasing in the order names are
			// first seen. Object names and property names share one counter.
			uint	id = 0;
			if (!m_mapKey2Code.TryGetValue(name, out id))
			{
				uint idn = m_codeKey + 1; m_codeKey = idn; id = idn;
				m_mapKey2Code[name] = id;
			}
			return id;
		}

        /// <summary>
        /// Внутренний метод: получить открытый метод по имени типа и имени метода
        /// </summary>
        /// <param name="objS">Сериализуемый объект</param>
        /// <param name="nameMethod">Имя метода</param>
        /// <param name="typeS">Тип, у которого ищется метод</param>
        /// <returns>Метод или значение null, если он не найден или не подходит</returns>
        private System.Reflection.MethodInfo				_GetMethod
		(
			IMcSerializable		objS,
			String				nameMethod, 
			System.Type			typeS
		)
        {
			// Any missing argument gives null, and nothing is cached for that call.
			if ((null == objS) || String.IsNullOrEmpty(nameMethod) || ((System.Type)null == typeS))
				return null;

			var mi = (System.Reflection.MethodInfo)null;

			{
				// This is a cache hit on the requested type. A cached null also returns here, so a
				// failed or rejected lookup is never retried.
				String qnm = typeS.FullName + "." + nameMethod;
				if (m_mapTypeName2SerMI.TryGetValue(qnm, out mi))
					return mi;
			}

			// берем метод по имени

			mi = typeS.GetMethod(nameMethod);
			if ((System.Reflection.MethodInfo)null == mi)
			{
				// поднимаемся вверх по базовым типам

				System.Type typeR = typeS;
				// This walks up the base types while each lookup keeps finding nothing. A cache
				// entry for a base type ends the walk.
				do
				{
					typeR = typeR.BaseType;

					String qnm = typeR.FullName + "." + nameMethod;
					if (m_mapTypeName2SerMI.TryGetValue(qnm, out mi))
						break;

					mi = typeR.GetMethod(nameMethod);
				}
				while ((System.Reflection.MethodInfo)null != mi);
			}

			if ((System.Reflection.MethodInfo)null != mi)
			{
				// A method declared on McObject itself is treated as not found, so only
				// implementations on derived types are used.
				if (mi.DeclaringType == typeof(McObject))
					mi = null;

				// The result is cached under the requested type's name, not the base type where it
				// was found, so the next call for this type hits the first lookup.
				m_mapTypeName2SerMI[typeS.FullName + "." + nameMethod] = mi;
			}

			return mi;
		}

		/// <summary>
		/// Вызов метода с не виртуальным вызовом. Вызывает метод type.DeclaringType.mi.Name(args).
		/// Чтобы вызвать не виртуальную функцию базового класса и избежать виртуального вызова в .Net,
		/// создаём динамическую функцию с опкодом call базового класса.
		/// </summary>
		/// <param name="mi">Открытый метод</param>
		/// <param name="objTarget">Объект, над которым вызывается метод</param>
		/// <param name="args">Список параметров</param>
		/// <returns>Результат вызова метода</returns>
		private Object														_InvokeNotOverride
		(
			System.Reflection.MethodInfo	mi,
			Object							objTarget,
			Object[]						args
		)
		{
			System.Reflection.Emit.DynamicMethod dm = null;

			if
			(
				((System.Reflection.MethodInfo)null == mi)
			||	(null == objTarget)
			||	(null == args)
			)
				return null;

			// The cache key is the target's short runtime type name plus the method's declaring
			// type and name. For example, "Door.Pelvira.McObject.Save".
			var sb = new System.Text.StringBuilder();
			sb.Append(objTarget.GetType().Name);
			sb.Append(".");
			sb.Append(mi.DeclaringType.FullName);
			sb.Append(".");
			sb.Append(mi.Name);
			var qnm = sb.ToString();

			dm = null;
			// A cached DynamicMethod always takes (target, object[] args), so a new args array of
			// the same length can be passed in.
			if (m_mapTypeName2DynMI.TryGetValue(qnm, out dm))
				return dm.Invoke(null, new Object[] { objTarget, args });


			var prms = mi.GetParameters();
			// Methods with no parameters, or with an argument count that does not match, return
			// null and are not compiled.
			if ((null == prms) || (0 == prms.Length) || (prms.Length != args.Length))
				return null;

			System.Type typeCR = null;
			if (mi.ReturnType != typeof(void))
				typeCR = mi.ReturnType;


			var typeC = objTarget.GetType();
			var types = new System.Type[] { typeC, typeof(Object) };

			// The method is owned by the target's type, so the emitted code gets that type's
			// access to its members. A null return type means the method returns void.
			dm = new System.Reflection.Emit.DynamicMethod("", typeCR, types, typeC);
			var il = dm.GetILGenerator();
			// Argument 0 is the target and becomes the 'this' of the call.
			il.Emit(System.Reflection.Emit.OpCodes.Ldarg_0);

			int i = 0;
			if (0 < prms.Length)
			{
				do
				{
					var prm = prms[i];
					// Each element of the args array is loaded by index, then converted to the
					// parameter type.
					il.Emit(System.Reflection.Emit.OpCodes.Ldarg_1);
					il.Emit(System.Reflection.Emit.OpCodes.Ldc_I4, i);
					il.Emit(System.Reflection.Emit.OpCodes.Ldelem_Ref);

					var prmt = prm.ParameterType;

					// Primitive parameters are unboxed. Other parameters are cast, unless they are
					// already Object. Non-primitive structs go through castclass and are not
					// unboxed.
					if (prmt.IsPrimitive)
						il.Emit(System.Reflection.Emit.OpCodes.Unbox_Any, prmt);
					else
					if (prmt != typeof(Object))
						il.Emit(System.Reflection.Emit.OpCodes.Castclass, prmt);

					i++;
				}
				while (i < prms.Length);
			}

			// OpCodes.Call binds to exactly this MethodInfo with no virtual dispatch, so a base
			// implementation runs even when the target's class overrides it.
			il.Emit(System.Reflection.Emit.OpCodes.Call, mi);
			il.Emit(System.Reflection.Emit.OpCodes.Ret);

			// The emitted method is cached before the first call, so it is built only once per
			// key.
			m_mapTypeName2DynMI[qnm] = dm;
			return dm.Invoke(null, new Object[] { objTarget, args });
		}

        #endregion

        #region Поля

        private FormatterConverter	m_converter = null;
        private Object		m_context = null;

        private SerializationInfo m_info = null;

        private Dictionary<String, Boolean> m_mapKeys = null;
        private Dictionary<String, uint> m_mapKey2Code = null;
        private List<String> m_listObjNames = null;
        private uint m_codeKey = 0;

        private Dictionary<String, hresult> m_mapObjResults = null;

        #endregion

		#region Для работы со статическими данными

		/// <summary>
		/// Словарь для хранения методов сериализации по имени типа реализации
		/// </summary>
		static Dictionary<String, System.Reflection.MethodInfo>		m_mapTypeName2SerMI = null;

		/// <summary>
		/// Словарь для хранения методов десериализации по имени типа реализации
		/// </summary>
		static Dictionary<String, System.Reflection.MethodInfo>		m_mapTypeName2DeserMI = null;

		/// <summary>
		/// Словарь для хранения методов вызова c DynamicMethod
		/// </summary>
		static Dictionary<String, System.Reflection.Emit.DynamicMethod>		m_mapTypeName2DynMI = null;

		#endregion
	}
}

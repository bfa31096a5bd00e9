using System;

namespace Pelvira
{
	// The typed overloads that Add(string, object) and GetObject(string, IMcSerializable) hand on to,
	// which the first commit lacks: a serializable object is written and read as a nested level.
	public sealed partial class McSerializationInfo
	{
		/// <summary>
		/// Writes the object under name: the OnMcSerialization of type (not an override of a derived
		/// class, so an object writes its base type's part from inside its own) adds its values one
		/// level below the name, and its result is kept in ObjResults. False for an empty name, a
		/// repeated name or a failed serialization.
		/// </summary>
		public bool Add(string name, IMcSerializable obj, Type type)
		{
			if (string.IsNullOrEmpty(name) || null == obj)
				return false;
			string strName = _MakeFullName(name);
			if (m_mapKeys.ContainsKey(strName))
				return false;
			m_mapKeys[strName] = true;
			hresult res;
			_Start(name);
			try { res = _Invoke(obj, nameof(IMcSerializable.OnMcSerialization), type); }
			finally { _Stop(); }
			m_mapObjResults[strName] = res;
			return res == hresult.s_Ok;
		}

		/// <summary>Reads an object written by Add(name, obj, type) back into obj.</summary>
		public bool GetObject(string name, IMcSerializable obj, Type type)
		{
			if (!m_mapKeys.ContainsKey(_MakeFullName(name)))
				return false;
			_Start(name);
			try { return _Invoke(obj, nameof(IMcSerializable.OnMcDeserialization), type) == hresult.s_Ok; }
			finally { _Stop(); }
		}

		// The method of type itself when type is a base of the object's class; one McObject declares
		// does nothing here.
		private hresult _Invoke(IMcSerializable obj, string nameMethod, Type type)
		{
			if (type == null || type == obj.GetType())
				return nameMethod == nameof(IMcSerializable.OnMcSerialization) ? obj.OnMcSerialization(this) : obj.OnMcDeserialization(this);
			System.Reflection.MethodInfo mi = _GetMethod(obj, nameMethod, type);
			return mi == null ? hresult.s_Ok : (hresult)_InvokeNotOverride(mi, obj, new object[] { this });
		}
	}
}

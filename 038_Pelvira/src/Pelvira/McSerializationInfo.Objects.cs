using System;

namespace Pelvira
{
	// The typed overloads that Add(string, object) and GetObject(string, IMcSerializable) hand on to,
	// which the first commit lacks: a serializable object is written and read as a nested level.
	public sealed partial class McSerializationInfo
	{
		/// <summary>
		/// Writes the object under name: its OnMcSerialization adds its values one level below the
		/// name, and its result is kept in ObjResults. False for an empty name, a repeated name or a
		/// failed serialization.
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
			try { res = obj.OnMcSerialization(this); }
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
			try { return obj.OnMcDeserialization(this) == hresult.s_Ok; }
			finally { _Stop(); }
		}
	}
}

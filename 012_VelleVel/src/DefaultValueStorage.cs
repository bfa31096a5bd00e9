/*
 * Keeps the values of attribute-marked properties for each pair of active document and runtime
 * type, so settings saved from one object can be put onto a later object of the same type in the
 * same document. Save flattens the marked properties into a map of names to values, walking into
 * class-typed values with dotted names. Load follows each dotted name back down the object graph
 * and sets the last property in the path. A second Save for the same key replaces the earlier map.
 */
using Pelvira;
using Pelvira.DatabaseServices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace VelleVel
{
	internal class DefaultValueStorage
	{
		/// <summary>
		/// As a struct with default equality, the key matches on both the document ID and the Type.
		/// </summary>
		private struct Key
		{
			public readonly McObjectId DocumentId;
			public readonly Type ObjectType;

			public Key(McObjectId documentId, Type objectType)
			{
				DocumentId = documentId;
				ObjectType = objectType;
			}
		}

		private Dictionary<Key, Dictionary<string, object>> m_values = new Dictionary<Key, Dictionary<string, object>>();
		
		public void Save(object obj)
		{
			if (obj == null)
			{
				throw new ArgumentNullException(Util.GetNameOf(() => obj));
			}
			
			var key = new Key(McDocument.ActiveDocument.ID, obj.GetType());
			m_values[key] = GetPropertiesWithAttribute(obj);
		}

		public void Load(object obj)
		{
			if (obj == null)
			{
				throw new ArgumentNullException(Util.GetNameOf(() => obj));
			}

			var key = new Key(McDocument.ActiveDocument.ID, obj.GetType());
			var type = obj.GetType();

			// If nothing was saved for this document and type, Load leaves the object unchanged.
			if (m_values.ContainsKey(key))
			{
				foreach (var pair in m_values[key])
				{
					SetValue(obj, pair.Key, pair.Value);
				}
			}
		}

		private Dictionary<string, object> GetPropertiesWithAttribute(object obj, string mainName = "")
		{
			Dictionary<string, object> properties = new Dictionary<string, object>();
			var propertiesInfo = obj.GetType().GetProperties()
				.Where(x => x.GetCustomAttribute<DefaultValueAttribute>() != null);

			foreach (var info in propertiesInfo)
			{
				var name = mainName + info.Name;
				var value = info.GetValue(obj);

				// Class-typed properties are walked recursively with dotted names, for example
				// "Bend.Radius"; strings and null values are stored as they are.
				if (info.PropertyType.IsClass && info.PropertyType != typeof(string) && value != null)
				{
					// Inside the nested value only properties that also carry the attribute are
					// collected, so a marked class property whose type marks nothing adds no
					// entries.
					foreach (var pair in GetPropertiesWithAttribute(value, name + "."))
					{
						properties[pair.Key] = pair.Value;
					}
				}
				else
				{
					properties.Add(name, value);
				}
			}

			return properties;
		}

		private void SetValue(object owner, string namePath, object value)
		{
			var splitName = namePath.Split('.');

			var currentClass = owner;

			// Walks every segment but the last. For "Bend.Radius" it reads Bend from the owner and
			// then sets Radius on that object. A property that cannot be found logs a warning and
			// stops, and a null link stops silently.
			for (int i = 0; i < splitName.Length - 1; i++)
			{
				if (TryGetPropertyInfo(currentClass.GetType(), splitName[i], out PropertyInfo property) == false)
				{
					return;
				}

				currentClass = property.GetValue(currentClass);
				if(currentClass == null)
				{
					return;
				}
			}

			if(TryGetPropertyInfo(currentClass.GetType(), splitName.Last(), out PropertyInfo propertyEnd))
			{
				propertyEnd.SetValue(currentClass, value);
			}
		}

		private bool TryGetPropertyInfo(Type type, string propertyName, out PropertyInfo propertyInfo)
		{
			propertyInfo = type.GetProperty(propertyName);
			if (propertyInfo == null)
			{
				Logger.LogWarning("Не удалось получить свойство с именем {0}", propertyName);
				return false;
			}

			return true;
		}
	}
}

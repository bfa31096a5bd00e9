using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace IfcObjectsMatcher
{
	/// <summary>
	/// Node of the matching: a named entry carrying its adapter and the entries matched to it.
	/// </summary>
	internal class MatchObject<T>
	{
		private readonly List<MatchObject<T>> matchedObjects = new List<MatchObject<T>>();

		internal event EventHandler MatchAdded;
		internal event EventHandler MatchRemoved;

		internal string Name { get; private set; }
		internal T AssociatedObject { get; private set; }

		internal MatchObject(string name, T associatedObject)
		{
			Name = name;
			AssociatedObject = associatedObject;
		}

		/// <summary>A copy: it stays as it was when the matches change afterwards.</summary>
		internal ReadOnlyCollection<MatchObject<T>> MatchedObjects
		{
			get { return new List<MatchObject<T>>(matchedObjects).AsReadOnly(); }
		}

		internal void AddMatchedObject(MatchObject<T> matchedObject)
		{
			if (matchedObjects.Contains(matchedObject)) return;
			matchedObjects.Add(matchedObject);
			MatchAdded?.Invoke(this, EventArgs.Empty);
		}

		internal void ClearMatchedObjects()
		{
			if (matchedObjects.Count == 0) return;
			matchedObjects.Clear();
			MatchRemoved?.Invoke(this, EventArgs.Empty);
		}

		public override string ToString()
		{
			return Name;
		}
	}
}

/*
 * Records undoable changes as closure pairs that move between two stacks: running an undo pushes
 * its redo partner onto the forward stack, and running a redo pushes the undo back. ChangeValue
 * builds such pairs for a field or property through reflection. Undo, UndoAll and Redo pop an
 * entry and raise the Calling event before it runs and the Called event after.
 */
using System;
using System.Reflection;
using System.Collections.Generic;

namespace Renlelia
{
	public class History
	{
		Stack<Action> undoList = new Stack<Action>();
		Stack<Action> forwardList = new Stack<Action>();
		public int UndoCount { get { return undoList.Count; } }
		public int RedoCount { get { return forwardList.Count; } }
		public event EventHandler UndoCalling = delegate { };
		public event EventHandler RedoCalling = delegate { };
		public event EventHandler UndoCalled = delegate { };
		public event EventHandler RedoCalled = delegate { };

		public History()
		{
		}
		public void Add(Action back, Action forward, bool doForward)
		{
			// A new change makes earlier redo entries unreachable, so they are dropped.
			forwardList.Clear(); //clear forward list
			// The two closures refer to each other, so both variables must exist before either
			// lambda is assigned.
			Action undo = null;
			Action redo = null;
			undo = () => { back(); forwardList.Push(redo); };
			redo = () => { forward(); undoList.Push(undo); };
			// With doForward, the change runs at once through Redo, which also puts the undo on
			// the undo stack and fires the redo events.
			if (doForward)
			{
				forwardList.Push(redo);
				Redo();
			}
			else
				undoList.Push(undo);
		}

		/// <summary> フィールドの値を変更し、変更を記録する </summary>
		public void ChangeValue(object obj, string fieldName, object newValue)
		{
			//フィールドの場合
			var fi = obj.GetType().GetField(fieldName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance | BindingFlags.GetField | BindingFlags.SetField);
			if (fi != null)
			{
				// The old value is taken once, at record time: a field changed from 3 to 5 undoes
				// back to 3.
				object oldValue = fi.GetValue(obj);
				Action back = () => { fi.SetValue(obj, oldValue); };
				Action forward = () => { fi.SetValue(obj, newValue); };
				this.Add(back, forward, true);
				return;
			}

			//プロパティの場合
			var pi = obj.GetType().GetProperty(fieldName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance | BindingFlags.GetProperty | BindingFlags.SetProperty);
			if (pi != null)
			{
				object oldValue = pi.GetGetMethod(true).Invoke(obj, null);
				Action back = () => { pi.GetSetMethod(true).Invoke(obj, new object[] { oldValue }); };
				Action forward = () => { pi.GetSetMethod(true).Invoke(obj, new object[] { newValue }); };
				this.Add(back, forward, true);
				return;
			}
			// Thrown when the name matches neither a field nor a property.
			if (fi == null && pi == null)
				throw new ArgumentException("invalid fieldName");
		}
		public bool Undo()
		{
			if (undoList.Count > 0)
			{
				var act = undoList.Pop();
				UndoCalling(this, EventArgs.Empty);
				act();
				UndoCalled(this, EventArgs.Empty);
				return true;
			}
			return false;
		}
		public bool UndoAll()
		{
			if (undoList.Count > 0)
			{
				// Each undo pushes its redo, so afterwards every entry can be redone in the
				// original order.
				while (undoList.Count > 0)
				{
					var act = undoList.Pop();
					UndoCalling(this, EventArgs.Empty);
					act();
					UndoCalled(this, EventArgs.Empty);
				}
				return true;
			}
			return false;
		}
		public bool Redo()
		{
			if (forwardList.Count > 0)
			{
				var act = forwardList.Pop();
				RedoCalling(this, EventArgs.Empty);
				act();
				RedoCalled(this, EventArgs.Empty);
				return true;
			}
			return false;
		}
	}
}

using System;
using System.Collections.Generic;

namespace Renlelia
{
   //! Объект, обеспечивающий возможность undo, redo для любых определенных действий
   /*! Определите действия с помощью делегатов Action - Do и Undo. Воспользуйтесь методом ExecuteAndStore - Ваши действия будут сохранены
     *  в очередь, доступную для undo или redo.
    Если объект имеет свойство:
    <code>
    SomeObjectKind SomeProperty {get; set;}
    </code>
    то воспользуйтесь методом ChangeValue
    <code>
    operationHistory.ChangeValue(marker, "SomeProperty", newObjectKind);
    </code>
 !*/
   public class OperationHistory
   {
      public OperationHistory()
      {         
         _stackUndo = new Stack<Action>();
         _stackRedo = new Stack<Action>();
      }

      //! выполняет действия Do и сохраняет действие (или серию действий) в очереди undo
      /*! если в очереди после этого были действия redo, то очередь redo очищается*/
      public void ExecuteAndStore(Action Undo, Action Do)
      {
         // Any new action makes the pending redo entries unreachable, so they are dropped before
         // the new pair is built.
         _stackRedo.Clear();
         // actUndo and actRedo capture each other, so both are declared first; each closure reads
         // the variable when it runs, not when it is created.
         Action actUndo = null, actRedo = null;
         // Undoing pushes the paired redo action, so one entry moves between the stacks instead of
         // being rebuilt each time.
         actUndo = new Action(() =>
         {
            Undo();
            _stackRedo.Push(actRedo);
         });
         // Redoing pushes the same undo action back, so undo, redo, undo replays one pair of
         // closures.
         actRedo = new Action(() =>
         {
            Do();
            _stackUndo.Push(actUndo);
         });
         // The undo entry is pushed before Do runs, so if Do throws, the stack still holds an undo
         // for an action that did not finish.
         _stackUndo.Push(actUndo);
         Do();
      }

      //! выполняет замену значения свойства объекта с сохранением возможности undo
      public void ChangeValue(object obj, string sFieldName, object objNewValue)
      {
         // Fields are looked up before properties, so a field and a property with the same name
         // resolve to the field.
         var fi = obj.GetType().GetField(sFieldName,
                                         System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static |
                                         System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public |
                                         System.Reflection.BindingFlags.GetField | System.Reflection.BindingFlags.SetField);
         if (fi != null)
         {
            // The old value is read once, here, and the undo closure restores exactly that value,
            // whatever changes happen later.
            object objOldValue = fi.GetValue(obj);
            ExecuteAndStore(() => fi.SetValue(obj, objOldValue),
                            () => fi.SetValue(obj, objNewValue));
            return;
         }
         var pi = obj.GetType().GetProperty(sFieldName,
                                            System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static |
                                            System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public |
                                            System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.SetProperty);
         if (pi != null)
         {
            // Non-public accessors are requested too; a property with no getter or setter gives
            // null here and fails on Invoke.
            object oldValue = pi.GetGetMethod(true).Invoke(obj, null);
            ExecuteAndStore(() => pi.GetSetMethod(true).Invoke(obj, new[] {oldValue}),
                            () => pi.GetSetMethod(true).Invoke(obj, new[] {objNewValue}));
            return;
         }
         // Reached only when the name matches neither a field nor a property of the object's
         // runtime type.
         throw new ArgumentException("invalid fieldName");
      }
      
      //! Выполняет undo
      /*! После выполнения undo действие помещается в очередь redo*/
      public bool Undo()
      {
         // An empty undo stack returns false and raises no events.
         if (_stackUndo.Count > 0)
         {
            Action action = _stackUndo.Pop();
            if (UndoCalling != null)
            {
               UndoCalling(this, EventArgs.Empty);
            }
            // The action itself pushes its redo pair, so the redo stack grows by one on each undo.
            action();
            if (UndoCalled != null)
            {
               UndoCalled(this, EventArgs.Empty);
            }
            return true;
         }
         return false;
      }

      //! Выполняет все завершенные undo - очередь undo становится пустой, но redo наполняется
      public bool UndoAll()
      {
         if (_stackUndo.Count > 0)
         {
            // UndoCalling and UndoCalled fire once per popped action, not once for the whole
            // batch.
            while (_stackUndo.Count > 0)
            {
               Action action = _stackUndo.Pop();
               if (UndoCalling != null)
               {
                  UndoCalling(this, EventArgs.Empty);
               }
               action();
               if (UndoCalled != null)
               {
                  UndoCalled(this, EventArgs.Empty);
               }
            }
            return true;
         }
         return false;
      }

      //! Выполняет отмену последних завершенных undo
      /*! После выполнения redo действия помещается в очередь undo*/
      public bool Redo()
      {
         if (_stackRedo.Count > 0)
         {
            Action action = _stackRedo.Pop();
            if (RedoCalling != null)
            {
               RedoCalling(this, EventArgs.Empty);
            }
            // Running the redo action pushes its undo pair back onto the undo stack.
            action();
            if (RedoCalled != null)
            {
               RedoCalled(this, EventArgs.Empty);
            }
            return true;
         }
         return false;
      }

      public int UndoCount { get { return _stackUndo.Count; } }

      public int RedoCount { get { return _stackRedo.Count; } }

      public event EventHandler UndoCalling;
      public event EventHandler RedoCalling;
      public event EventHandler UndoCalled;
      public event EventHandler RedoCalled;

      private Stack<Action> _stackUndo;
      private Stack<Action> _stackRedo;
   }
}

/*
 * Declares application-services types for HostMgd: a tabbed-dialog extension, several EventArgs
 * classes, and partial parts of a document iterator, a document window iterator and a document
 * window collection. Most members call Logger.Report at error level with the
 * Logger.MsgNotImplemented message and the calling member's name, which
 * MethodBase.GetCurrentMethod finds through reflection. They then return a default such as null,
 * false or an empty MSG. UnknownCommandEventArgs keeps the command name it is built with.
 * DocumentWindowCollection.GetEnumerator hands out a fresh DocumentWindowIterator on each call,
 * and that iterator's constructor places it before the first element.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Collections.Generic;

using Teigha.Runtime;
using Teigha.DatabaseServices;
using Teigha.Windows;
using Teigha.Geometry;
using Teigha.Colors;
using Teigha.GraphicsInterface;
using Teigha.GraphicsSystem;

using HostMgd.EditorInput;
using HostMgd.Internal.API;

namespace HostMgd
{
  namespace ApplicationServices
  {
    /// <summary>
    /// Constructors come in two sets, taking the control either as object or as
    /// System.Windows.Forms.Control. No overload stores its arguments, so the getters below return
    /// null whichever overload built the instance.
    /// </summary>
    public sealed class TabbedDialogExtension
    {
      public TabbedDialogExtension(object control, TabbedDialogAction onOK)
      {
        Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
      }
      public TabbedDialogExtension(object control, TabbedDialogAction onOK, TabbedDialogAction onCancel, TabbedDialogAction onHelp, TabbedDialogAction onApply)
      {
        Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
      }
      public TabbedDialogExtension(object control, TabbedDialogAction onOK, TabbedDialogAction onCancel, TabbedDialogAction onHelp)
      {
        Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
      }
      public TabbedDialogExtension(object control, TabbedDialogAction onOK, TabbedDialogAction onCancel)
      {
        Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
      }

      /// <summary>
      /// When the argument's static type is Control, C# overload resolution picks this more
      /// specific set over the object set, so such calls reach these bodies rather than the Logger
      /// calls above.
      /// </summary>
      public TabbedDialogExtension(System.Windows.Forms.Control control, TabbedDialogAction onOK, TabbedDialogAction onCancel, TabbedDialogAction onHelp, TabbedDialogAction onApply)
      {
      }
      public TabbedDialogExtension(System.Windows.Forms.Control control, TabbedDialogAction onOK, TabbedDialogAction onCancel, TabbedDialogAction onHelp)
      {
      }
      public TabbedDialogExtension(System.Windows.Forms.Control control, TabbedDialogAction onOK, TabbedDialogAction onCancel)
      {
      }
      public TabbedDialogExtension(System.Windows.Forms.Control control, TabbedDialogAction onOK)
      {
      }

      /// <summary>
      /// A Control argument binds to the Control overload below at compile time. Only an argument
      /// typed as object, or as some other non-Control type, lands here.
      /// </summary>
      public static void SetDirty(object control, [MarshalAs(UnmanagedType.U1)] bool dirty)
      {
        Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
      }
      public static void SetDirty(System.Windows.Forms.Control control, [MarshalAs(UnmanagedType.U1)] bool dirty)
      {
        Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
      }


      /// <summary>
      /// Each getter in this class reports through Logger and returns null, since no field holds
      /// the control or the callbacks.
      /// </summary>
      public object Control
      { 
        get
        {
          Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
          return null;
        }
      }
      public TabbedDialogAction OnApply
      {
        get
        {
          Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
          return null;
        }
      }
      public TabbedDialogAction OnCancel
      {
        get
        {
          Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
          return null;
        }
      }
      public TabbedDialogAction OnHelp
      {
        get
        {
          Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
          return null;
        }
      }
      public TabbedDialogAction OnOk
      {
        get
        {
          Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
          return null;
        }
      }
    }

    public sealed class TabbedDialogEventArgs : EventArgs
    {
      /// <summary>
      /// Neither the name nor the extension is kept. The call only reports through Logger.
      /// </summary>
      public void AddTab(string name, TabbedDialogExtension extension)
      {
        Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
      }
    }

    public sealed class UnknownCommandEventArgs : EventArgs
    {
      /// <summary>
      /// Set only by the constructor and exposed without a setter, so the name stays exactly as
      /// passed, null included.
      /// </summary>
      String m_GlobalCommandName;
      internal UnknownCommandEventArgs(string globalCommandName)
      {
        m_GlobalCommandName = globalCommandName;
      }
      public string GlobalCommandName
      {
        get { return m_GlobalCommandName; }
      }
    }

    public sealed class CheckingOutEventArgs : EventArgs
    {
      internal CheckingOutEventArgs()
      {
      }

      /// <summary>
      /// Returns null after reporting, so callers that enumerate the result directly get a
      /// NullReferenceException.
      /// </summary>
      public ObjectIdCollection CheckOutSet
      {
        get
        {
          Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
          return null;
        }
      }

      public void Veto()
      {
        Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
      }
    }

    public sealed class DrawingOpenEventArgs : EventArgs
    {
      internal DrawingOpenEventArgs()
      {
      }

      public Database Database
      {
        get
        {
          Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
          return null;
        }
      }

      public String FileName
      {
        get
        {
          Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
          return null;
        }
      }
    }

    public sealed class LongTransactionEventArgs : EventArgs
    {
      internal LongTransactionEventArgs()
      {
      }
    }

    public sealed class PreTranslateMessageEventArgs : EventArgs
    {
      internal PreTranslateMessageEventArgs()
      {
      }

      public bool Handled
      {
        // UnmanagedType.U1 marshals the bool as a single byte where it crosses to native code.
        [return: MarshalAs(UnmanagedType.U1)]
        get
        {
          Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
          return false;
        }
        [param: MarshalAs(UnmanagedType.U1)]
        set
        {
          Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        }
      }

      public System.Windows.Interop.MSG Message
      { 
        get
        {
          Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
          // MSG is a struct and cannot be null, so the getter returns a default value with every
          // field zero.
          return new System.Windows.Interop.MSG();
        }
        set
        {
          Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        }
      }
    }

    public sealed class ProfileEventArgs : EventArgs
    {
      internal ProfileEventArgs()
      {
      }
      public String ProfileName
      {
        get
        {
          Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
          return null;
        }
      }
    }

    internal partial class DocumentIterator : DisposableWrapper, System.Collections.IEnumerator
    {
      private bool m_start = true;

      /// <summary>
      /// Reinterprets the unmanaged pointer held by DisposableWrapper as a HostApDocumentIterator.
      /// The cast is unchecked, so the wrapped object must really be of that native type.
      /// </summary>
      internal unsafe HostApDocumentIterator* GetImpObj()
      {
        unsafe { return (HostApDocumentIterator*)UnmanagedObject.ToPointer(); }
      }

      /// <summary>
      /// foreach never calls Reset, so ordinary enumeration works. Code that rewinds explicitly
      /// gets a NotSupportedException.
      /// </summary>
      public virtual void Reset()
      {
        throw new NotSupportedException();
      }
    }

    /// <summary>
    /// Implements an IEnumerator to enumerate the Document Windows in a 
    /// DocumentWindowCollection.
    /// </summary>

    public sealed partial class DocumentWindowIterator : System.Collections.IEnumerator
    {
      /// <summary>
      /// Holds the current position. The value -1 means before the first element, following the
      /// IEnumerator rule that MoveNext must run before Current is read.
      /// </summary>
      private int m_Npp;

      internal DocumentWindowIterator()
      {
        // Delegates to Reset so that a new iterator and a reset one start from the same -1
        // position.
        Reset();
      }

      public void Reset()
      {
        m_Npp = -1;
      }
    }

    public partial class DocumentWindowCollection: System.Collections.ICollection
    {
      public void ArrangeIcons()
      {
        Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
      }
    
      public void Cascade()
      {
        Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
      }
      
      public void TileHorizontally()
      {
        Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
      }
      
      public void TileVertically()
      {
        Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
      }

      public virtual System.Collections.IEnumerator GetEnumerator()
      {
        // Each call creates a new iterator, so two enumerations in progress keep separate
        // positions. The iterator is built without any reference to this collection.
        return new HostMgd.ApplicationServices.DocumentWindowIterator();
      }

      public void CopyTo(Array a, int index)
      {
      }

      public bool IsSynchronized
      {
        // The collection reports itself as not synchronized, and the value is marshaled as one
        // byte.
        [return: MarshalAs(UnmanagedType.U1)]
        get { return false; }
      }

      public object SyncRoot
      {
        get { return null; }
      }
    }
  }
}

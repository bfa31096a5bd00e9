/*
 * Wraps a database connection. The constructor records the native ID of the creating thread, then
 * calls the native module's mcReleaseGCVictims. Dispose runs ReleaseNative, which has an empty
 * body. The public methods shown are convenience overloads: each fills the arguments it omits with
 * null, false or an empty string and forwards to the fuller overload of the same name.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Pelvira.DataServices
{
  public partial class Connection : IDisposable
  {
    /// <summary>
    /// Several names share a value. Administrator is SysAdmin (0), urManager is DbAdmin (1) and
    /// UnknownType is OFF (-1). UnregisteredType (-2) is the only value besides the five base
    /// members.
    /// </summary>
    public enum UserRoleType
    {
      /// <summary>
      /// Доступ и права определяется сервером, ничего указывать не нужно
      /// </summary>
      OFF = -1,
      SysAdmin = 0,
      DbAdmin = 1,
      User = 2,
      Guest = 3
,
Administrator = SysAdmin,
urManager = DbAdmin,
UnknownType = OFF,
UnregisteredType = -2
}

    /// <summary>
    /// Set once, in the constructor, from the thread that creates the connection.
    /// </summary>
    internal uint m_dwOwnerThreadID;

    public Connection()
    {
      m_dwOwnerThreadID = NativeModule.GetCurrentThreadId();
      // This runs on every construction, after the owner thread ID has been stored.
      NativeModule.mcReleaseGCVictims();
    }
  }

    unsafe public partial class Connection
    {
        void ReleaseNative()
        {
        }

    }
    public partial class Connection
    {
        public Folder GetRoot(string path)
        {
          // The one-argument form always passes false as the second argument. The parameterless
          // form below also passes a null path.
          return GetRoot(path, false);
        }

        public Folder GetRoot()
        {
          return GetRoot(null, false);
        }

        public Element ShowCreateElementDialog(System.IntPtr parentWindowHandle)
        {
            return this.ShowCreateElementDialog(parentWindowHandle, null, null);
        }

        public Element ShowCreateElementDialog(IWin32Window sender)
        {
            return ShowCreateElementDialog(sender, null, null);
        }

        public Element ShowCreateElementDialog()
        {
            return ShowCreateElementDialog(null, null, null);
        }

        public ICollection<Element> ShowElementBrowseDialog(ElementFilter filter)
        {
            return ShowElementBrowseDialog(filter, null);
        }

        public Folder ShowFolderBrowseDialog(string pathRoot, IWin32Window sender)
        {
            return ShowFolderBrowseDialog(pathRoot, string.Empty, sender);
        }

        public Folder ShowFolderBrowseDialog(string pathRoot)
        {
            return ShowFolderBrowseDialog(pathRoot, string.Empty, null);
        }

        /// <summary>
        /// The disposing flag is ignored, so finalizer and explicit disposal take the same path.
        /// MarshalAs U1 marshals the bool as a single byte.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            ReleaseNative();
        }

        public void Dispose()
        {
            Dispose(true);
            // Disposal is already done at this point, so a finalizer run is not needed.
            GC.SuppressFinalize(this);
        }
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Teigha.DatabaseServices;
using Teigha.Runtime;

namespace HostMgd.ApplicationServices
{
	/// <summary>
	/// The application's open documents and the active one. Each document is known by its native
	/// pointer (the key Document.Create looks up).
	/// </summary>
	public sealed class DocumentCollection : IEnumerable
	{
		private readonly Dictionary<IntPtr, Document> m_documents = new Dictionary<IntPtr, Document>();
		private Document m_active;

		internal DocumentCollection()
		{
		}

		internal unsafe Document LookupDocument(HostApDocument* pDoc)
		{
			m_documents.TryGetValue((IntPtr)pDoc, out Document doc);
			return doc;
		}

		internal unsafe void AddDocument(HostApDocument* pDoc, Document doc)
		{
			m_documents[(IntPtr)pDoc] = doc;
		}

		/// <summary>
		/// Opens a new drawing (the template name is not read: the drawing starts from the default
		/// contents) and makes it the active document.
		/// </summary>
		public unsafe Document Add(string templateFileName)
		{
			IntPtr native = Marshal.AllocHGlobal(IntPtr.Size);
			Document doc = Document.Create(native);
			doc.m_database = new Database(true, false);
			MdiActiveDocument = doc;
			return doc;
		}

		public int Count => m_documents.Count;

		public IEnumerator GetEnumerator() => m_documents.Values.GetEnumerator();

		/// <summary>The active document; setting it makes its database the working one and raises DocumentBecameCurrent.</summary>
		public Document MdiActiveDocument
		{
			get { return m_active; }
			set
			{
				if (m_active == value)
					return;
				m_active = value;
				if (value != null)
					HostApplicationServices.WorkingDatabase = value.Database;
				DocumentBecameCurrent?.Invoke(this, new DocumentCollectionEventArgs(value));
			}
		}

		public event DocumentCollectionEventHandler DocumentBecameCurrent;
	}

	public sealed partial class Document
	{
		internal Database m_database;

		internal unsafe Document(HostApDocument* pDoc) : base((IntPtr)pDoc, false)
		{
		}

		/// <summary>The drawing database of this document.</summary>
		public Database Database => m_database;

		/// <summary>The document's COM object: the console host has none.</summary>
		private object HostDocument => null;

		private readonly System.Collections.Generic.Stack<DocumentLockMode> m_locks = new System.Collections.Generic.Stack<DocumentLockMode>();

		/// <summary>
		/// Locks the document for the caller; locks nest, and each DocumentLock's Dispose releases
		/// the latest one. The command names and the prompt flag are not used by the console host.
		/// </summary>
		public DocumentLock LockDocument(DocumentLockMode lockMode, string globalCommandName, string localCommandName, bool promptIfFails)
		{
			m_locks.Push(lockMode);
			return new DocumentLock(this);
		}

		/// <summary>The mode of the latest lock, NotLocked when there is none.</summary>
		public DocumentLockMode LockMode(bool includeMyLocks)
		{
			return m_locks.Count == 0 ? DocumentLockMode.NotLocked : m_locks.Peek();
		}

		internal void QUnlock()
		{
			if (m_locks.Count > 0)
				m_locks.Pop();
		}
	}

	public sealed class DocumentLockModeChangedEventArgs : EventArgs
	{
	}

	public sealed class DocumentLockModeWillChangeEventArgs : EventArgs
	{
	}

	internal partial class DocumentIterator
	{
		public object Current => null;

		public bool MoveNext() => false;

		protected override void DeleteUnmanagedObject()
		{
		}
	}
}

namespace HostMgd.ApplicationServices
{
	/// <summary>The console host shows no document windows: the collection is empty.</summary>
	public sealed partial class DocumentWindowIterator
	{
		public object Current => null;

		public bool MoveNext() => false;
	}

	public partial class DocumentWindowCollection
	{
		public int Count => 0;
	}
}

namespace HostMgd.ApplicationServices
{
	public sealed partial class Application
	{
		/// <summary>Hooks and unhooks the native application reactor for one event bit: nothing to hook in the console host.</summary>
		private static void reactorAddRef(int eventBit)
		{
		}

		private static void reactorRelease(int eventBit)
		{
		}
	}

	public sealed partial class Document
	{
		/// <summary>Hooks and unhooks the native document reactor for one event bit: nothing to hook in the console host.</summary>
		private void reactorAddRef(int eventBit)
		{
		}

		private void reactorRelease(int eventBit)
		{
		}
	}
}

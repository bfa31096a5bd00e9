/*
 * Wraps a native exValue that the managed object either owns or only borrows. Each constructor
 * that owns its value allocates 88 bytes of native memory, constructs an exValue there and assigns
 * any source value into it, and Dispose deletes owned values while borrowed ones are only
 * forgotten. Plane setting, transforms, equality and the undefined check hand the native pointer
 * to Module1 helpers, with GC.KeepAlive keeping the wrapper reachable until each native call
 * returns.
 */
namespace Pelvira
{
   using System;
   using System.Runtime.InteropServices;

   using Pelvira.Geometry;

   public unsafe partial class ExValue : IDisposable
   {
      /// <summary>
      /// True when this wrapper built pExValue and must delete it in ReleaseNative; false means the
      /// pointer belongs to someone else.
      /// </summary>
      internal bool autoDel;
      internal exValue* pExValue;

      public ExValue(ExValue val)
      {
         var memory = (exValue*)Module1.AllocateNative(88ul);
         exValue* created = null;
         // If construction throws, the raw block is freed and the exception rethrown so it does
         // not leak; if allocation returns null, created and pExValue stay null.
         try
         {
            if (memory != null)
            {
               created = Module1.ConstructExValue(memory);
            }
         }
         catch
         {
            Module1.FreeExValueMemory(memory);
            throw;
         }

         // autoDel is set in this constructor, so ReleaseNative deletes this value.
         this.autoDel = true;
         this.pExValue = created;
         // Assigns only when the source has a native value; a source with a null pointer leaves
         // the newly constructed default in place.
         if (val.GetImpl() != null)
         {
            Module1.AssignExValue(this.pExValue, val.GetImpl());
         }

         GC.KeepAlive(this);
      }

      public ExValue()
      {
         var memory = (exValue*)Module1.AllocateNative(88ul);
         exValue* created = null;
         try
         {
            if (memory != null)
            {
               created = Module1.ConstructExValue(memory);
            }
         }
         catch
         {
            Module1.FreeExValueMemory(memory);
            throw;
         }

         this.autoDel = true;
         this.pExValue = created;
         GC.KeepAlive(this);
      }

      internal ExValue(exValue* pObject, [MarshalAs(UnmanagedType.U1)] bool atDel)
      {
         // With atDel false the wrapper borrows pObject as is and never deletes it, so that native
         // value has to outlive every use of this wrapper.
         this.autoDel = atDel;
         if (atDel)
         {
            var memory = (exValue*)Module1.AllocateNative(88ul);
            exValue* created = null;
            try
            {
               if (memory != null)
               {
                  created = Module1.ConstructExValue(memory);
               }
            }
            catch
            {
               Module1.FreeExValueMemory(memory);
               throw;
            }

            this.pExValue = created;
            // A null pObject with atDel true still yields an owned, freshly constructed value.
            if (pObject != null)
            {
               Module1.AssignExValue(created, pObject);
            }
         }
         else
         {
            this.pExValue = pObject;
         }

         GC.KeepAlive(this);
      }

      internal ExValue(exValue* inObject)
      {
         var memory = (exValue*)Module1.AllocateNative(88ul);
         exValue* created = null;
         try
         {
            if (memory != null)
            {
               created = Module1.ConstructExValue(memory);
            }
         }
         catch
         {
            Module1.FreeExValueMemory(memory);
            throw;
         }

         this.autoDel = true;
         this.pExValue = created;
         // inObject is assigned without a null check, so callers pass a non-null pointer.
         Module1.AssignExValue(created, inObject);
         GC.KeepAlive(this);
      }

      internal virtual exValue* GetImpl()
      {
         return this.pExValue;
      }

      private void ReleaseNative()
      {
         var native = this.pExValue;
         // Deletion happens only for owned values; the pointer is cleared either way, so a second
         // Dispose finds null and does nothing.
         if (native != null && this.autoDel)
         {
            Module1.DeleteExValue(native, 1u);
         }

         this.pExValue = null;
         GC.KeepAlive(this);
      }

      public void SetPlane(Point3d pnt, Vector3d vct)
      {
         var impl = this.GetImpl();
         var point = pnt.op_Implicit();
         var vector = vct.op_Implicit();
         Module1.SetExValuePlane(impl, point, vector);
         GC.KeepAlive(this);
      }

      public void TransformBy(Matrix3d tfm)
      {
         var impl = this.GetImpl();
         var matrix = tfm.op_Implicit();
         Module1.TransformExValue(impl, matrix);
         GC.KeepAlive(this);
      }

      [return: MarshalAs(UnmanagedType.U1)]
      public static bool operator ==(ExValue left, ExValue right)
      {
         // Reference equality covers both-null and the same instance; otherwise both must be
         // non-null for the native comparison, so null against a value is false.
         if (ReferenceEquals(left, right))
         {
            return true;
         }

         if ((object)left != null && (object)right != null)
         {
            return Module1.ExValuesEqual(left.GetImpl(), right.GetImpl());
         }

         return false;
      }

      [return: MarshalAs(UnmanagedType.U1)]
      public static bool operator !=(ExValue left, ExValue right)
      {
         return !(left == right);
      }

      [return: MarshalAs(UnmanagedType.U1)]
      public sealed override bool Equals(object obj)
      {
         var other = obj as ExValue;
         if ((object)other == null)
         {
            return false;
         }

         // Unlike ==, no identity shortcut is taken; the native comparison always decides once obj
         // is an ExValue.
         var result = Module1.ExValuesEqual(this.GetImpl(), other.GetImpl());
         GC.KeepAlive(this);
         return result;
      }

      public bool IsUndefined
      {
         [return: MarshalAs(UnmanagedType.U1)]
         get
         {
            // The native value is reinterpreted as a ParserVal pointer for the undefined check.
            var result = Module1.IsParserValUndefined((ParserVal*)this.GetImpl());
            GC.KeepAlive(this);
            return result;
         }
      }

      public ExValue Clone()
      {
         // The copy constructor gives the clone its own owned native value, so it is disposed
         // separately from this one.
         return new ExValue(this);
      }

      protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
      {
         this.ReleaseNative();
      }

      public void Dispose()
      {
         this.Dispose(true);
         GC.SuppressFinalize(this);
      }
   }
}

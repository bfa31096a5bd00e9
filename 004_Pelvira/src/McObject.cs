/*
 * Provides the base managed wrapper around a native IMcObject pointer. Equality and hashing go by
 * that pointer, so two wrappers of the same native object are equal. Cast<T> returns this when the
 * runtime type already fits. Otherwise it asks T's static CastFrom(IntPtr) to wrap the same
 * pointer and returns null on any failure. The serialization hooks report e_NotImplemented unless
 * overridden, and Dispose leads to Native_Delete.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;

using Pelvira.Runtime;



namespace Pelvira
{
   /// <summary>
   /// This exception is thrown when passed implementation-id or interface-id is not supported by this assembly, i.e. by this platform configuration.
   /// </summary>
   public class NotSupportedClassException : System.Exception
   {
      public NotSupportedClassException(string message, System.Exception inner) : base(message, inner) { }
      public NotSupportedClassException(string message) : base(message) { }
      public NotSupportedClassException() : base("Class is not supported in this platform configuration") { }
   }


   /// <summary>
   /// Базовый класс для всех объектов
   /// </summary>
   [System.Serializable]
   [System.Runtime.InteropServices.Guid("00000001-0001-AAAA-AAAA-050B00000000")]
    public partial class McObject: MarshalByRefObject, IDisposable, IMcSerializable, IMcStreamSerializable
   {
      /// <summary>
      /// This is the parameter signature Cast(Type, IntPtr) uses to find a CastFrom method taking
      /// exactly one IntPtr. The static constructor fills it once.
      /// </summary>
      internal static System.Type[] castTypes;

      [System.NonSerialized]
      internal unsafe IMcObject* m_pPtr;

      [System.NonSerialized]
      internal RefCountMode m_eAddRefMode;

      internal enum RefCountMode
      {
         NoAddref_NoRelease = 0,
         AddRef_n_Release = 1,
         DontSetObj_Addref_n_Release = 2
      };

      [System.NonSerialized]
      internal uint m_dwOwnerThreadId;

      static McObject()
      {
         castTypes = new System.Type[1];
         castTypes[0] = typeof(IntPtr);
      }

      // Общая функция приведения типа
      public virtual unsafe T Cast<T>(bool _throw) where T : McObject
      {
            // проверка на тот случай если Вы пытаетесь кастовать к тому из чего уже приводили
            if (typeof(T).IsAssignableFrom(this.GetType()))
            {
                GC.KeepAlive(this);
                return this as T;
            }

            McObject pObj;
            // The native pointer is converted to IntPtr so it can pass through reflection as the
            // single argument.
            var pV = (IntPtr)m_pPtr;

            pObj = McObject.Cast(typeof(T), pV);

            // With _throw false, as when called from Cast<T>(), a failed conversion returns null
            // instead of throwing.
            if (pObj == null && _throw)
                throw new InvalidCastException("Can not convert " + this.GetType() + " to " + typeof(T));

            GC.KeepAlive(this);
            return pObj as T;
      }
      public virtual T Cast<T>() where T : McObject
      {
            return this.Cast<T>(false);
      }
      internal static unsafe McObject Cast(System.Type t, IntPtr nativeObjPtr)
      {
            object[] objArray = new object[1];
            objArray[0] = (IntPtr)nativeObjPtr;

            try
            {
                // Looks up a public or non-public static CastFrom on the target type. A type
                // without one yields null rather than an exception.
                var castFrom = t.GetMethod("CastFrom", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, castTypes, null);
                if (castFrom == null)
                    return null;

                McObject pObj = castFrom.Invoke(null, objArray) as McObject;

                // A wrapper with a null native pointer counts as a failed cast. Exceptions from
                // Invoke are swallowed, so every failure ends in the final null.
                if (pObj != null && pObj.m_pPtr!=null)
                    return pObj;
            }
            catch (System.Exception)
            {
            }

        return null;
        }

        internal virtual unsafe IMcObject* GetIntPtr()
        {
            return m_pPtr;
        }

      internal virtual void mcs_reset(bool bFromDispose)
      {
      }

      /// <summary>
      /// Calls Module1.mcReleaseGCVictims first, records the creating thread in m_dwOwnerThreadId,
      /// and starts with no native pointer in AddRef_n_Release mode.
      /// </summary>
      internal unsafe McObject(double r)
      {
         Module1.mcReleaseGCVictims();

         m_dwOwnerThreadId = Module1.GetCurrentThreadId();

         m_pPtr = null;
         m_eAddRefMode = RefCountMode.AddRef_n_Release;
         return;
      }


      public static McObject Create(Guid implId)
      {
         return null;
      }

      private void Native_DeleteThis()
      {
            Native_Delete();
      }

        /// <summary>
        /// Returns true for the same reference or for two nulls, and false when only one is null.
        /// Otherwise the instance Equals decides.
        /// </summary>
        public static bool Equals(object obj1, object obj2)
        {
            if (obj1 == obj2) return true;
            if (obj1 != null && obj2 != null)
                return obj1.Equals(obj2);

            return false;
        }

      public override unsafe bool Equals(object obj)
      {
         // Any argument that is not an McObject is unequal. McObject wrappers of different managed
         // types are equal when they hold the same native pointer.
         if (obj == null || !typeof(McObject).IsAssignableFrom(obj.GetType()))
            return false;

         GC.KeepAlive(this);
         return this.m_pPtr == ((McObject)obj).m_pPtr;
      }

      public override unsafe int GetHashCode()
      {
         return (int)this.m_pPtr; // Для x64 есть вероятность переполнения
      }
        /// <summary>
        /// Each default returns e_NotImplemented, and SupportMcStreamSerialization returns false,
        /// so a subclass must override these to serialize.
        /// </summary>
        public virtual hresult OnMcSerialization(McSerializationInfo info)
      {
         return hresult.e_NotImplemented;
      }
      public virtual hresult OnMcDeserialization(McSerializationInfo info)
      {
         return hresult.e_NotImplemented;
      }
      public virtual hresult write(McStream stream)
      {
         return hresult.e_NotImplemented;
      }
      public virtual hresult read(McStream stream)
      {
         return hresult.e_NotImplemented;
      }
      public virtual bool SupportMcStreamSerialization()
      {
         return false;
      }

      protected virtual void Dispose(bool disposing)
      {
         if (disposing) { Native_DeleteThis(); return; }
         Native_Delete();
      }
      /// <summary>
      /// GC.KeepAlive keeps this wrapper, and so m_pPtr, reachable until Dispose has finished.
      /// </summary>
      public void Dispose()
      {
         Dispose(true);
         GC.SuppressFinalize(this);
         GC.KeepAlive(this);
      }
   }
}

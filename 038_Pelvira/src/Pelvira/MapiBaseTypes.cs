/*
 * Wraps natively allocated identifier blocks (subentity data, subentity ids and complex object
 * ids) behind disposable classes that each hold one raw pointer. SubentId and McObjectComplexId
 * allocate a fixed-size block through Module1.@new and initialise it with a Module1 routine, while
 * SubentData is filled through InitWithRefKey. Properties and comparisons forward the pointer to
 * Module1 routines and then call GC.KeepAlive, so the wrapper stays reachable until the native
 * call returns. HResultExtensions classifies hresult values by their sign.
 */
using System;

namespace Pelvira
{
    /// <summary>
    /// Identifier of McSubent
    /// </summary>
    public unsafe partial class SubentData : IDisposable {
      /// <summary>
      /// Owned native block; ReleaseNativeData sets it to null, so code running after Dispose sees
      /// a null pointer.
      /// </summary>
      McSubentIdData* m_pSeIdData;
      /// <summary>
      /// Hands the raw pointer to internal callers; the SubentityData setter of McObjectComplexId
      /// passes it to Module1.iss.
      /// </summary>
      [System.Runtime.CompilerServices.SpecialName]
      internal McSubentIdData* op_Implicit()
      {
        return m_pSeIdData;
      }
      public SubentData(RefKeyFEV refKey) {
        InitWithRefKey(refKey);
      }
      void ReleaseNativeData() {
        // The pointer is copied to a local so SetNull can still run on the block before
        // Module1.hcp receives it. The field is then cleared, so a second Dispose finds null and
        // skips the release.
        McSubentIdData* data = m_pSeIdData;
        if(data!=null) { SetNull(); Module1.hcp(data,1); }
        m_pSeIdData = null;
          System.GC.KeepAlive(this);
      }
      public bool IsNull {
        get {
          bool result;
          result = Module1.isi(m_pSeIdData);
          System.GC.KeepAlive(this);
          return result;
        }
      }
      /// <summary>
      /// Actual type of subentity
      /// </summary>
      public SubentType SeType {
        // The subentity type is read and written as the first int of the native block, so SeType
        // depends on it sitting at offset 0 of McSubentIdData.
        set {
          *(int*)m_pSeIdData = (int)(value);
        }
        get {
          return (SubentType)(*(int*)m_pSeIdData);
        }
      }
      public RefKeyFEV RefKey {
        set {
          InitWithRefKey(value);
        }
      }
      /// <summary>
      /// Sets subentity as null
      /// </summary>
      public void SetNull() {
        Module1.isx(m_pSeIdData);
          System.GC.KeepAlive(this);
      }
      /// <summary>
      /// Checks whether two subentity ids identifying the same subentity
      /// </summary>
      public static bool operator ==(SubentData a, SubentData b) {
        // The casts to object keep these null checks from calling this operator again. The cases
        // are: both null gives true, one null gives false, and the same instance gives true
        // without a native call. Only two distinct instances reach Module1.isg.
        if((object)a!=null) {
          if((object)b!=null) {
            if(ReferenceEquals(a,b)) return(true);
            return(Module1.isg(a.m_pSeIdData,b.m_pSeIdData));
          }
        } else {
          if((object)b==null) return(true);
        }
        return(false);
      }
      /// <summary>
      /// Checks whether two subentity ids not identifying the same subentity
      /// </summary>
      public static bool operator !=(SubentData a, SubentData b) {
        // Defined as the negation of == so the two operators cannot disagree.
        return(!(a==b));
      }
      protected virtual void Dispose(bool disposing) {
        ReleaseNativeData();
      }
      public void Dispose() {Dispose(true); System.GC.SuppressFinalize(this);}
    }
    /// <summary>
    /// Subentity identifier
    /// </summary>
    public unsafe partial class SubentId : IDisposable {
      McSubentId* m_pSeId;
      [System.Runtime.CompilerServices.SpecialName]
      internal McSubentId* op_Implicit()
      {
        return m_pSeId;
      }
      public SubentId(SubentId subentId) {
        if(subentId!=null) {
          // The 48-byte block is initialised from the source id. If Module1.isd throws, the block
          // is freed and the exception rethrown. A null allocation leaves m_pSeId null. A null
          // argument falls through to the default initialisation below.
          McSubentId* memory = (McSubentId*)Module1.@new(48);
          try {
            if(memory!=null) m_pSeId = Module1.isd(memory,subentId.m_pSeId);
            else m_pSeId = null;
          } catch {
            Module1.delete(memory,48);
            throw;
          }
        } else {
          McSubentId* memory = (McSubentId*)Module1.@new(48);
          try {
            if(memory!=null) m_pSeId = Module1.isd(memory);
            else m_pSeId = null;
          } catch {
            Module1.delete(memory,48);
            throw;
          }
        }
        System.GC.KeepAlive(this);
      }
      public SubentId() {
        McSubentId* memory = (McSubentId*)Module1.@new(48);
        try {
          if(memory!=null) m_pSeId = Module1.isd(memory);
          else m_pSeId = null;
        } catch {
          Module1.delete(memory,48);
          throw;
        }
        System.GC.KeepAlive(this);
      }
      /// <summary>
      /// Methods with 'mcs' prefix return pointers to objects get from MC native structures
      /// </summary>
      internal SubentId(McSubentId* mcSeId) {
        // A fresh 48-byte block is initialised from mcSeId instead of storing mcSeId itself, so
        // this wrapper only ever releases a block it allocated.
        McSubentId* memory = (McSubentId*)Module1.@new(48);
        try {
          if(memory!=null) m_pSeId = Module1.isd(memory,mcSeId);
          else m_pSeId = null;
        } catch {
          Module1.delete(memory,48);
          throw;
        }
        System.GC.KeepAlive(this);
      }
      /// <summary>
      /// Checks whether two subentity ids identifying the same subentity
      /// </summary>
      public static bool operator ==(SubentId a, SubentId b) {
        if((object)a!=null) {
          if((object)b!=null) {
            if(ReferenceEquals(a,b)) return(true);
            return(Module1.isc(a.m_pSeId,b.m_pSeId));
          }
        } else {
          if((object)b==null) return(true);
        }
        return(false);
      }
      /// <summary>
      /// Checks whether two subentity ids not identifying the same subentity
      /// </summary>
      public static bool operator !=(SubentId a, SubentId b) {
        return(!(a==b));
      }
      /// <summary>
      /// Gets Id of host database object
      /// </summary>
      public McObjectId IdParent {
        get {
          // The subentity id pointer is reinterpreted as mcsWorkID*, and the McObjectId
          // constructor reads its GUID with Module1.gcn. The host object id must therefore sit at
          // the start of the McSubentId layout.
          return(McObjectId.op_Implicit((mcsWorkID*)m_pSeId));
        }
      }
      public bool IsNull {
        get {
          bool result;
          result = Module1.isa(m_pSeId);
          System.GC.KeepAlive(this);
          return result;
        }
      }
      protected virtual void Dispose(bool disposing) {
        iwc();
      }
      public void Dispose() {Dispose(true); System.GC.SuppressFinalize(this);}
    }
    public unsafe partial class McObjectComplexId : IDisposable {
      mcsComplexWorkID* m_pComplexId;
      public McObjectComplexId(McObjectComplexId complexId) {
        if(complexId!=null) {
          // Same allocate, initialise and free-on-throw pattern as SubentId, here with 136-byte
          // blocks.
          mcsComplexWorkID* memory = (mcsComplexWorkID*)Module1.@new(136);
          try {
            if(memory!=null) m_pComplexId = Module1.ilb(memory,complexId.m_pComplexId);
            else m_pComplexId = null;
          } catch {
            Module1.delete(memory,136);
            throw;
          }
        } else {
          mcsComplexWorkID* memory = (mcsComplexWorkID*)Module1.@new(136);
          try {
            if(memory!=null) m_pComplexId = Module1.ilb(memory);
            else m_pComplexId = null;
          } catch {
            Module1.delete(memory,136);
            throw;
          }
        }
        System.GC.KeepAlive(this);
      }
      public McObjectComplexId() {
        mcsComplexWorkID* memory = (mcsComplexWorkID*)Module1.@new(136);
        try {
          if(memory!=null) m_pComplexId = Module1.ilb(memory);
          else m_pComplexId = null;
        } catch {
          Module1.delete(memory,136);
          throw;
        }
        System.GC.KeepAlive(this);
      }
      public McObjectComplexId(mcsComplexWorkID* Id) {
        mcsComplexWorkID* memory = (mcsComplexWorkID*)Module1.@new(136);
        try {
          if(memory!=null) m_pComplexId = Module1.ilb(memory,Id);
          else m_pComplexId = null;
        } catch {
          Module1.delete(memory,136);
          throw;
        }
        System.GC.KeepAlive(this);
      }
      void ReleaseNativeId() {
        // Module1.fsk runs on the block before it is deleted with size 136, the same size used for
        // allocation. Nulling the field makes repeated Dispose calls do nothing.
        mcsComplexWorkID* id1 = m_pComplexId;
        if(id1!=null) {
          Module1.fsk(id1);
          Module1.delete(id1,136);
        }
        m_pComplexId = null;
        System.GC.KeepAlive(this);
      }
      public bool IsNull {
        get {
          bool result;
          result = Module1.ium(m_pComplexId);
          System.GC.KeepAlive(this);
          return result;
        }
      }
      public bool IsSubent {
        get {
          bool result;
          result = Module1.itd(m_pComplexId);
          System.GC.KeepAlive(this);
          return result;
        }
      }
      public bool IsSimple {
        get {
          bool result;
          result = Module1.imu(m_pComplexId);
          System.GC.KeepAlive(this);
          return result;
        }
      }
      public bool IsXref {
        get {
          bool result;
          result = Module1.itc(m_pComplexId);
          System.GC.KeepAlive(this);
          return result;
        }
      }
      public SubentType SubentityType {
        get {
          McSubentTypeEnum result;
          result = Module1.isz(m_pComplexId);
          System.GC.KeepAlive(this);
          return (SubentType)(result);
        }
      }
      public SubentData SubentityData {
        set {
          // A non-null value hands its native block to Module1.iss. Null instead passes the
          // pointer returned by Module1.isw(m_pComplexId, true) to Module1.isx, the same routine
          // SubentData.SetNull calls.
          if(value!=null) Module1.iss(m_pComplexId,value.op_Implicit());
          else Module1.isx(Module1.isw(m_pComplexId,true));
          System.GC.KeepAlive(this);
        }
        get {
          // Each read builds a new SubentData around Module1.isy's result, so every returned
          // object is a separate disposable wrapper.
          SubentData result = new SubentData(Module1.isy(m_pComplexId));
          System.GC.KeepAlive(this);
          return result;
        }
      }
      public void SetNull() {
        Module1.ist(m_pComplexId);
        System.GC.KeepAlive(this);
      }
      public bool DoesOneInvolveSomeOfOther(McObjectComplexId idFullOther) {
        // A null argument returns false without any native call, and KeepAlive still runs on that
        // path.
        if(idFullOther==null) {System.GC.KeepAlive(this); return(false);}
        bool result;
        result = Module1.isr(m_pComplexId,idFullOther.m_pComplexId);
        System.GC.KeepAlive(this);
        return result;
      }
      public bool DoesReferToTheSameBlock(McObjectComplexId idFullOther) {
        // Same null handling as DoesOneInvolveSomeOfOther, with Module1.isq doing the comparison.
        if(idFullOther==null) {System.GC.KeepAlive(this); return(false);}
        bool result;
        result = Module1.isq(m_pComplexId,idFullOther.m_pComplexId);
        System.GC.KeepAlive(this);
        return result;
      }
      public override int GetHashCode() {
          uint hash;
          // The unsigned native hash is cast to int, so values above int.MaxValue wrap, for
          // example 0x80000000 becomes -2147483648.
          hash = Module1.ikz(m_pComplexId);
          System.GC.KeepAlive(this);
          return (int)(hash);
      }
      public static bool operator ==(McObjectComplexId a, McObjectComplexId b) {
        if((object)a!=null) {
          if((object)b!=null) {
            if(ReferenceEquals(a,b)) return(true);
            // Same null and identity ordering as SubentData's operator, with Module1.iul comparing
            // distinct instances.
            return(Module1.iul(a.m_pComplexId,b.m_pComplexId));
          }
        } else {
          if((object)b==null) return(true);
        }
        return(false);
      }
      public static bool operator !=(McObjectComplexId a, McObjectComplexId b) {
        return(!(a==b));
      }
      protected virtual void Dispose(bool disposing) {
        ReleaseNativeId();
      }
      public void Dispose() {Dispose(true); System.GC.SuppressFinalize(this);}
    }
    public static partial class HResultExtensions {
        public static bool IsSuccess(this hresult hr) {
          bool success;
          // Only the sign bit decides the result: 0 and 1 count as success, and any value with the
          // top bit set is negative as int and fails. IsFailure is the exact complement.
          if((int)hr<0) success = false;
          else success = true;
          return(success);
        }
        public static bool IsFailure(this hresult hr) {
          return((int)hr<0);
        }
    }
}

/*
 * Converts between managed wrapper objects and the native objects they point to, and manages the
 * native memory and GCHandles that link the two sides. Unwrap helpers check a wrapper and return
 * its native pointer, and Wrap helpers turn a native pointer into a wrapper, giving null for null.
 * Copy helpers append one managed object per element of a native array to a managed collection.
 * Dispose helpers run a cleanup call and then, depending on flag bits, release the memory. Handle
 * helpers keep a GCHandle in the first 8 bytes of a native block: Set or Assign must run before
 * Get, and Free clears the slot. The wide-char helpers size, allocate, expose and release a
 * buffer, in that order.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Native;
using Native3D;
using msclr.interop;
using System.Runtime.InteropServices;
using System.Collections;
using System.Security;
internal partial class Module1
{
  /// <summary>
  /// Returns the native ExtrusionValues pointer held by a wrapper, but only after rejecting input
  /// with nothing behind it. The Unwrap helpers in this class all run these same two checks in this
  /// same order.
  /// </summary>
  internal static unsafe @ExtrusionValues * UnwrapExtrusionValues ( BelneNor.ExtrusionValues wrappedObj )
  {
    // Object.ReferenceEquals tests for null without going through any == overload the wrapper type
    // might declare, so a null argument reliably reaches ArgumentNullException.
    if ( Object.ReferenceEquals ( wrappedObj, null ) )
      throw new ArgumentNullException ( );
    // This test has to follow the null test, because reading IsEmptyWrapper on a null reference
    // would raise NullReferenceException instead of an argument exception. A wrapper that exists
    // but holds no native object gets ArgumentException, so a null native pointer is never handed
    // back.
    if ( wrappedObj . @IsEmptyWrapper )
      throw new ArgumentException ( "Argument contains null pointer to native object."  ) ;
    return wrappedObj . @NPtr;
  }
  /// <summary>
  /// A null native pointer maps straight to a null wrapper without calling the factory. Any other
  /// pointer goes to ActualTypeObjFactory.wjk, and the result is cast to MbFaceShell, so the
  /// factory, not this method, decides which wrapper object is built.
  /// </summary>
  internal static unsafe BelneNor.MbFaceShell WrapFaceShell ( MbFaceShell  * nativeObj )
  {
    return ( nativeObj != null ) ? ((BelneNor.MbFaceShell) BelneNor.ActualTypeObjFactory . wjk (nativeObj)) : (BelneNor.MbFaceShell) null;
  }
  internal static unsafe @RevolutionValues * UnwrapRevolutionValues ( BelneNor.RevolutionValues wrappedObj )
  {
    if ( Object.ReferenceEquals ( wrappedObj, null ) )
      throw new ArgumentNullException ( );
    if ( wrappedObj . @IsEmptyWrapper )
      throw new ArgumentException ( "Argument contains null pointer to native object."  ) ;
    return wrappedObj . @NPtr;
  }
  internal static unsafe @MbCube * UnwrapCube ( BelneNor.MbCube wrappedObj )
  {
    if ( Object.ReferenceEquals ( wrappedObj, null ) )
      throw new ArgumentNullException ( );
    if ( wrappedObj . @IsEmptyWrapper )
      throw new ArgumentException ( "Argument contains null pointer to native object."  ) ;
    return wrappedObj . @NPtr;
  }
  internal static unsafe @SweptValuesAndSides * UnwrapSweptValuesAndSides ( BelneNor.SweptValuesAndSides wrappedObj )
  {
    if ( Object.ReferenceEquals ( wrappedObj, null ) )
      throw new ArgumentNullException ( );
    if ( wrappedObj . @IsEmptyWrapper )
      throw new ArgumentException ( "Argument contains null pointer to native object."  ) ;
    return wrappedObj . @NPtr;
  }
  internal static unsafe @NurbsSurfaceValues * UnwrapNurbsSurfaceValues ( BelneNor.NurbsSurfaceValues wrappedObj )
  {
    if ( Object.ReferenceEquals ( wrappedObj, null ) )
      throw new ArgumentNullException ( );
    if ( wrappedObj . @IsEmptyWrapper )
      throw new ArgumentException ( "Argument contains null pointer to native object."  ) ;
    return wrappedObj . @NPtr;
  }
  /// <summary>
  /// Appends one managed curve per native array element to dest_items and leaves items already in
  /// the collection in place. For a source whose count is 3, the loop runs with i = 0, 1, 2 and
  /// adds three objects in index order.
  /// </summary>
  internal static unsafe void CopyCurves ( Block40Record14  * src_items_n, ICollection < BelneNor.MbCurve > dest_items )
  {
    UInt64 i = 0;
    // The guard makes the do-while behave like a pre-tested loop: when mgw reports 0 elements the
    // body never runs, so an empty source adds nothing.
    if ( i < mgw ( src_items_n ) )
    {
      do
      {
        // nin yields the address of slot i, not the element itself; the next line dereferences it
        // to get the native curve pointer that the factory receives.
        @MbCurve* * slot = nin ( src_items_n, i ); 
        dest_items . Add ( (BelneNor.MbCurve) BelneNor.ActualTypeObjFactory . wjo ( (IntPtr) (*slot) ) ) ;
        // The count is read again through mgw before each further pass instead of being cached, so
        // the bound is whatever the source reports at each test.
        i = i + 1 ;
      } while ( i < mgw ( src_items_n ) );
    }
  }
  /// <summary>
  /// Follows the same copy pattern as CopyCurves for space items: mye bounds the loop, ncn yields
  /// slot i, and wkc builds each managed object.
  /// </summary>
  internal static unsafe void CopySpaceItems ( Block40Record56  * src_items_n, ICollection < BelneNor.MbSpaceItem > dest_items )
  {
    UInt64 i = 0;
    if ( i < mye ( src_items_n ) )
    {
      do
      {
        @MbSpaceItem* * slot = ncn ( src_items_n, i ); 
        dest_items . Add ( (BelneNor.MbSpaceItem) BelneNor.ActualTypeObjFactory . wkc ( (IntPtr) (*slot) ) ) ;
        i = i + 1 ;
      } while ( i < mye ( src_items_n ) );
    }
  }
  internal static unsafe @SweptValues * UnwrapSweptValues ( BelneNor.SweptValues wrappedObj )
  {
    if ( Object.ReferenceEquals ( wrappedObj, null ) )
      throw new ArgumentNullException ( );
    if ( wrappedObj . @IsEmptyWrapper )
      throw new ArgumentException ( "Argument contains null pointer to native object."  ) ;
    return wrappedObj . @NPtr;
  }
  internal static unsafe @MbPlanarGrid * UnwrapPlanarGrid ( BelneNor.MbPlanarGrid wrappedObj )
  {
    if ( Object.ReferenceEquals ( wrappedObj, null ) )
      throw new ArgumentNullException ( );
    if ( wrappedObj . @IsEmptyWrapper )
      throw new ArgumentException ( "Argument contains null pointer to native object."  ) ;
    return wrappedObj . @NPtr;
  }
  /// <summary>
  /// Follows the same null-to-null rule as the other factory-based Wrap helpers, with the factory's
  /// result cast to MbGrid.
  /// </summary>
  internal static unsafe BelneNor.MbGrid WrapGrid ( MbGrid * nativeObj )
  {
    return ( nativeObj != null ) ? ((BelneNor.MbGrid) BelneNor.ActualTypeObjFactory . wko (nativeObj)) : (BelneNor.MbGrid) null;
  }
  internal static unsafe @MbSweptData * UnwrapSweptData ( BelneNor.MbSweptData wrappedObj )
  {
    if ( Object.ReferenceEquals ( wrappedObj, null ) )
      throw new ArgumentNullException ( );
    if ( wrappedObj . @IsEmptyWrapper )
      throw new ArgumentException ( "Argument contains null pointer to native object."  ) ;
    return wrappedObj . @NPtr;
  }
  /// <summary>
  /// Recovers the managed curve-3D array stored in a native block by SetCurve3DArrayHandle: the
  /// first 8 bytes are read as a GCHandle value and its Target is cast back.
  /// </summary>
  [ SecuritySafeCritical ]
  internal static unsafe BelneNor.MbCurve3D_RPArray GetCurve3DArray ( HandleBlockD * handle )
  {
    // If the slot is 0, because it was never set or was already freed, converting IntPtr.Zero to a
    // GCHandle throws InvalidOperationException.
    GCHandle h = (GCHandle) ( new IntPtr ( *((Int64*)handle) ) ) ;
    return (BelneNor.MbCurve3D_RPArray) h . @Target;
  }
  /// <summary>
  /// Releases the handle stored by SetCurve3DArrayHandle so the array no longer stays reachable
  /// through the native block.
  /// </summary>
  [ SecurityCritical ]
  [ System . Diagnostics . DebuggerStepThrough ]
  internal static unsafe void FreeCurve3DArrayHandle ( HandleBlockD * handle )
  {
    // The slot is zeroed only after Free, so a second Free or a later Get on the same block finds
    // 0 and throws instead of using a released handle.
    GCHandle h = (GCHandle) ( new IntPtr ( *((Int64*)handle) ) ) ;
    h . @Free ( ) ;
    *((Int64*)handle) = 0 ;
  }
  /// <summary>
  /// Pins nothing; GCHandle.Alloc with its default Normal type only keeps t from being collected
  /// while the native block refers to it. The block pointer is returned unchanged so the call can
  /// be used in an expression.
  /// </summary>
  internal static unsafe HandleBlockD * SetCurve3DArrayHandle ( HandleBlockD * handle, BelneNor.MbCurve3D_RPArray t )
  {
    // The handle's IntPtr value is written into the block's first 8 bytes, the same place that
    // GetCurve3DArray and FreeCurve3DArrayHandle read.
    IntPtr h = (IntPtr) ( GCHandle . @Alloc ( t ) ) ;
    *((Int64*)handle) = (Int64) h . @ToPointer ( ) ;
    return handle ;
  }
  internal static unsafe @MbName * UnwrapName ( BelneNor.MbName wrappedObj )
  {
    if ( Object.ReferenceEquals ( wrappedObj, null ) )
      throw new ArgumentNullException ( );
    if ( wrappedObj . @IsEmptyWrapper )
      throw new ArgumentException ( "Argument contains null pointer to native object."  ) ;
    return wrappedObj . @NPtr;
  }
  internal static unsafe BelneNor.MbWireFrame WrapWireFrame ( MbWireFrame * nativeObj )
  {
    return ( nativeObj != null ) ? ((BelneNor.MbWireFrame) BelneNor.ActualTypeObjFactory . wjp (nativeObj)) : (BelneNor.MbWireFrame) null;
  }
  internal static unsafe @EvolutionValues * UnwrapEvolutionValues ( BelneNor.EvolutionValues wrappedObj )
  {
    if ( Object.ReferenceEquals ( wrappedObj, null ) )
      throw new ArgumentNullException ( );
    if ( wrappedObj . @IsEmptyWrapper )
      throw new ArgumentException ( "Argument contains null pointer to native object."  ) ;
    return wrappedObj . @NPtr;
  }
  /// <summary>
  /// Runs nyz on the object first, then calls delete with obj and 80 only when bit 0 of flags is
  /// set. For example, flags = 0 runs the cleanup alone and keeps the memory, while flags = 1 does
  /// both. The original pointer is returned either way.
  /// </summary>
  internal static unsafe void * DisposeModifyValues ( ModifyValues  * obj, UInt32 flags )
  {
     nyz ( obj ) ;
    if ( (flags & 1 ) != 0 ) 
      Module1 . @delete ( obj, (UInt64) 80 ) ; 
    return obj ;
  }
  /// <summary>
  /// Same shape as DisposeModifyValues, with nyy as the cleanup and 192 passed to delete.
  /// </summary>
  internal static unsafe void * DisposeNurbsValues ( NurbsValues  * obj, UInt32 flags )
  {
     nyy ( obj ) ;
    if ( (flags & 1 ) != 0 ) 
      Module1 . @delete ( obj, (UInt64) 192 ) ; 
    return obj ;
  }
  internal static unsafe void * DisposeTransformValues ( TransformValues  * obj, UInt32 flags )
  {
     nyx ( obj ) ;
    if ( (flags & 1 ) != 0 ) 
      Module1 . @delete ( obj, (UInt64) 168 ) ; 
    return obj ;
  }
  internal static unsafe @TransformValues * UnwrapTransformValues ( BelneNor.TransformValues wrappedObj )
  {
    if ( Object.ReferenceEquals ( wrappedObj, null ) )
      throw new ArgumentNullException ( );
    if ( wrappedObj . @IsEmptyWrapper )
      throw new ArgumentException ( "Argument contains null pointer to native object."  ) ;
    return wrappedObj . @NPtr;
  }
  internal static unsafe @ModifyValues * UnwrapModifyValues ( BelneNor.ModifyValues wrappedObj )
  {
    if ( Object.ReferenceEquals ( wrappedObj, null ) )
      throw new ArgumentNullException ( );
    if ( wrappedObj . @IsEmptyWrapper )
      throw new ArgumentException ( "Argument contains null pointer to native object."  ) ;
    return wrappedObj . @NPtr;
  }
  internal static unsafe @NurbsValues * UnwrapNurbsValues ( BelneNor.NurbsValues wrappedObj )
  {
    if ( Object.ReferenceEquals ( wrappedObj, null ) )
      throw new ArgumentNullException ( );
    if ( wrappedObj . @IsEmptyWrapper )
      throw new ArgumentException ( "Argument contains null pointer to native object."  ) ;
    return wrappedObj . @NPtr;
  }
  internal static unsafe @NurbsBlockValues * UnwrapNurbsBlockValues ( BelneNor.NurbsBlockValues wrappedObj )
  {
    if ( Object.ReferenceEquals ( wrappedObj, null ) )
      throw new ArgumentNullException ( );
    if ( wrappedObj . @IsEmptyWrapper )
      throw new ArgumentException ( "Argument contains null pointer to native object."  ) ;
    return wrappedObj . @NPtr;
  }
  internal static unsafe BelneNor.MbSplineSurface WrapSplineSurface ( MbSplineSurface * nativeObj )
  {
    return ( nativeObj != null ) ? ((BelneNor.MbSplineSurface) BelneNor.ActualTypeObjFactory . wkp (nativeObj)) : (BelneNor.MbSplineSurface) null;
  }
  /// <summary>
  /// Uses two flag bits: bit 0 decides whether anything beyond nzd happens, and bit 2 (value 4)
  /// picks how the memory goes. Traced: flags 0 or 4 run only nzd; flags 1 runs nzd then nzc; flags
  /// 5 runs nzd then delete with 152.
  /// </summary>
  internal static unsafe void * DisposePositionData ( MbPositionData  * obj, UInt32 flags )
  {
     nzd ( obj ) ;
    if ( (flags & 1 ) != 0 ) 
    {
      // Bit 2 is consulted only inside the bit-0 branch, so setting it without bit 0 has no
      // effect.
      if ( (flags & 4 ) == 0 ) 
        nzc ( obj ) ; 
      else 
        Module1 . @delete ( obj, (UInt64) 152 ) ; 
    }
    return obj ;
  }
  internal static unsafe @MbLocalCubePhantomParams * UnwrapLocalCubePhantomParams ( BelneNor.MbLocalCubePhantomParams wrappedObj )
  {
    if ( Object.ReferenceEquals ( wrappedObj, null ) )
      throw new ArgumentNullException ( );
    if ( wrappedObj . @IsEmptyWrapper )
      throw new ArgumentException ( "Argument contains null pointer to native object."  ) ;
    return wrappedObj . @NPtr;
  }
  /// <summary>
  /// Same two-bit scheme as DisposePositionData: cleanup by nze, then nzf for flags 1 or delete
  /// with 88 for flags 5.
  /// </summary>
  internal static unsafe void * DisposeEdgeSequence ( MbEdgeSequence  * obj, UInt32 flags )
  {
     nze ( obj ) ;
    if ( (flags & 1 ) != 0 ) 
    {
      if ( (flags & 4 ) == 0 ) 
        nzf ( obj ) ; 
      else 
        Module1 . @delete ( obj, (UInt64) 88 ) ; 
    }
    return obj ;
  }
  internal static unsafe @MbCrossPoint * UnwrapCrossPoint ( BelneNor.MbCrossPoint wrappedObj )
  {
    if ( Object.ReferenceEquals ( wrappedObj, null ) )
      throw new ArgumentNullException ( );
    if ( wrappedObj . @IsEmptyWrapper )
      throw new ArgumentException ( "Argument contains null pointer to native object."  ) ;
    return wrappedObj . @NPtr;
  }
  /// <summary>
  /// Single-bit variant: nzm always runs, and delete with 48 follows only when bit 0 is set.
  /// </summary>
  internal static unsafe void * DisposeMedianShellFaces ( MedianShellFaces  * obj, UInt32 flags )
  {
     nzm ( obj ) ;
    if ( (flags & 1 ) != 0 ) 
      Module1 . @delete ( obj, (UInt64) 48 ) ; 
    return obj ;
  }
  internal static unsafe void * DisposePatchValues ( PatchValues  * obj, UInt32 flags )
  {
     nzl ( obj ) ;
    if ( (flags & 1 ) != 0 ) 
      Module1 . @delete ( obj, (UInt64) 12 ) ; 
    return obj ;
  }
  internal static unsafe void * DisposeRuledSurfaceValues ( RuledSurfaceValues  * obj, UInt32 flags )
  {
     nzk ( obj ) ;
    if ( (flags & 1 ) != 0 ) 
      Module1 . @delete ( obj, (UInt64) 120 ) ; 
    return obj ;
  }
  /// <summary>
  /// Same handle scheme as the curve-3D array, keyed on a HandleBlockF block that holds a curve
  /// array.
  /// </summary>
  [ SecuritySafeCritical ]
  internal static unsafe BelneNor.MbCurve_RPArray GetCurveArray ( HandleBlockF * handle )
  {
    // An empty slot makes this conversion throw InvalidOperationException, so SetCurveArrayHandle
    // must have run on this block first.
    GCHandle h = (GCHandle) ( new IntPtr ( *((Int64*)handle) ) ) ;
    return (BelneNor.MbCurve_RPArray) h . @Target;
  }
  [ System . Diagnostics . DebuggerStepThrough ]
  [ SecurityCritical ]
  internal static unsafe void FreeCurveArrayHandle ( HandleBlockF * handle )
  {
    GCHandle h = (GCHandle) ( new IntPtr ( *((Int64*)handle) ) ) ;
    h . @Free ( ) ;
    *((Int64*)handle) = 0 ;
  }
  /// <summary>
  /// Stores a new Normal GCHandle to t in the block's first 8 bytes and returns the block, pairing
  /// with GetCurveArray and FreeCurveArrayHandle.
  /// </summary>
  internal static unsafe HandleBlockF * SetCurveArrayHandle ( HandleBlockF * handle, BelneNor.MbCurve_RPArray t )
  {
    IntPtr h = (IntPtr) ( GCHandle . @Alloc ( t ) ) ;
    *((Int64*)handle) = (Int64) h . @ToPointer ( ) ;
    return handle ;
  }
  /// <summary>
  /// Returns the space-item array held by the block's GCHandle. The cast on the following line
  /// throws InvalidCastException if the handle's target is some other type, for instance when the
  /// block was filled by a different Set helper.
  /// </summary>
  [ SecuritySafeCritical ]
  internal static unsafe BelneNor.MbSpaceItem_RPArray GetSpaceItemArray ( HandleBlockP * handle )
  {
    GCHandle h = (GCHandle) ( new IntPtr ( *((Int64*)handle) ) ) ;
    return (BelneNor.MbSpaceItem_RPArray) h . @Target;
  }
  /// <summary>
  /// Frees the space-item handle and then zeroes the slot, so each SetSpaceItemArrayHandle call
  /// must be matched by exactly one call here.
  /// </summary>
  [ SecurityCritical ]
  [ System . Diagnostics . DebuggerStepThrough ]
  internal static unsafe void FreeSpaceItemArrayHandle ( HandleBlockP * handle )
  {
    GCHandle h = (GCHandle) ( new IntPtr ( *((Int64*)handle) ) ) ;
    h . @Free ( ) ;
    *((Int64*)handle) = 0 ;
  }
  /// <summary>
  /// Allocates the GCHandle that GetSpaceItemArray later reads from this same block.
  /// </summary>
  internal static unsafe HandleBlockP * SetSpaceItemArrayHandle ( HandleBlockP * handle, BelneNor.MbSpaceItem_RPArray t )
  {
    IntPtr h = (IntPtr) ( GCHandle . @Alloc ( t ) ) ;
    *((Int64*)handle) = (Int64) h . @ToPointer ( ) ;
    return handle ;
  }
  /// <summary>
  /// Releases nothing: the storage at place stays with whoever supplied it, matching PlacementNew,
  /// which allocates nothing.
  /// </summary>
  internal static unsafe void delete ( void * pointer, void * place, sw.__clr_placement_new_t tag )
  {
  }
  /// <summary>
  /// Ignores size and tag and returns _Where unchanged, so the object is built in memory the caller
  /// already holds.
  /// </summary>
  internal static unsafe void * PlacementNew ( UInt64 size, void * _Where, sw.__clr_placement_new_t tag )
  {
    return _Where ;
  }
  /// <summary>
  /// nzn always runs; only with bit 0 set does delete follow, receiving obj and 1.
  /// </summary>
  internal static unsafe void * DisposeFullFilletValues ( FullFilletValues  * obj, UInt32 flags )
  {
     nzn ( obj ) ;
    if ( (flags & 1 ) != 0 ) 
      Module1 . @delete ( obj, (UInt64) 1 ) ; 
    return obj ;
  }
  internal static unsafe @MbElementarySolidResults * UnwrapElementarySolidResults ( BelneNor.MbElementarySolidResults wrappedObj )
  {
    if ( Object.ReferenceEquals ( wrappedObj, null ) )
      throw new ArgumentNullException ( );
    if ( wrappedObj . @IsEmptyWrapper )
      throw new ArgumentException ( "Argument contains null pointer to native object."  ) ;
    return wrappedObj . @NPtr;
  }
  internal static unsafe @MbGridShellParams * UnwrapGridShellParams ( BelneNor.MbGridShellParams wrappedObj )
  {
    if ( Object.ReferenceEquals ( wrappedObj, null ) )
      throw new ArgumentNullException ( );
    if ( wrappedObj . @IsEmptyWrapper )
      throw new ArgumentException ( "Argument contains null pointer to native object."  ) ;
    return wrappedObj . @NPtr;
  }
  internal static unsafe @MbRect * UnwrapRect ( BelneNor.MbRect wrappedObj )
  {
    if ( Object.ReferenceEquals ( wrappedObj, null ) )
      throw new ArgumentNullException ( );
    if ( wrappedObj . @IsEmptyWrapper )
      throw new ArgumentException ( "Argument contains null pointer to native object."  ) ;
    return wrappedObj . @NPtr;
  }
  internal static unsafe @MbEvolutionShellParams * UnwrapEvolutionShellParams ( BelneNor.MbEvolutionShellParams wrappedObj )
  {
    if ( Object.ReferenceEquals ( wrappedObj, null ) )
      throw new ArgumentNullException ( );
    if ( wrappedObj . @IsEmptyWrapper )
      throw new ArgumentException ( "Argument contains null pointer to native object."  ) ;
    return wrappedObj . @NPtr;
  }
  internal static unsafe @MbLoftedSolidParams * UnwrapLoftedSolidParams ( BelneNor.MbLoftedSolidParams wrappedObj )
  {
    if ( Object.ReferenceEquals ( wrappedObj, null ) )
      throw new ArgumentNullException ( );
    if ( wrappedObj . @IsEmptyWrapper )
      throw new ArgumentException ( "Argument contains null pointer to native object."  ) ;
    return wrappedObj . @NPtr;
  }
  internal static unsafe @MbBooleanOperationParams * UnwrapBooleanOperationParams ( BelneNor.MbBooleanOperationParams wrappedObj )
  {
    if ( Object.ReferenceEquals ( wrappedObj, null ) )
      throw new ArgumentNullException ( );
    if ( wrappedObj . @IsEmptyWrapper )
      throw new ArgumentException ( "Argument contains null pointer to native object."  ) ;
    return wrappedObj . @NPtr;
  }
  internal static unsafe @MbRibSolidParameters * UnwrapRibSolidParameters ( BelneNor.MbRibSolidParameters wrappedObj )
  {
    if ( Object.ReferenceEquals ( wrappedObj, null ) )
      throw new ArgumentNullException ( );
    if ( wrappedObj . @IsEmptyWrapper )
      throw new ArgumentException ( "Argument contains null pointer to native object."  ) ;
    return wrappedObj . @NPtr;
  }
  internal static unsafe @MbShellFilletValues * UnwrapShellFilletValues ( BelneNor.MbShellFilletValues wrappedObj )
  {
    if ( Object.ReferenceEquals ( wrappedObj, null ) )
      throw new ArgumentNullException ( );
    if ( wrappedObj . @IsEmptyWrapper )
      throw new ArgumentException ( "Argument contains null pointer to native object."  ) ;
    return wrappedObj . @NPtr;
  }
  internal static unsafe @MbShellFullFilletParams * UnwrapShellFullFilletParams ( BelneNor.MbShellFullFilletParams wrappedObj )
  {
    if ( Object.ReferenceEquals ( wrappedObj, null ) )
      throw new ArgumentNullException ( );
    if ( wrappedObj . @IsEmptyWrapper )
      throw new ArgumentException ( "Argument contains null pointer to native object."  ) ;
    return wrappedObj . @NPtr;
  }
  internal static unsafe @MbShellChamferParams * UnwrapShellChamferParams ( BelneNor.MbShellChamferParams wrappedObj )
  {
    if ( Object.ReferenceEquals ( wrappedObj, null ) )
      throw new ArgumentNullException ( );
    if ( wrappedObj . @IsEmptyWrapper )
      throw new ArgumentException ( "Argument contains null pointer to native object."  ) ;
    return wrappedObj . @NPtr;
  }
  internal static unsafe @MbDraftSolidParams * UnwrapDraftSolidParams ( BelneNor.MbDraftSolidParams wrappedObj )
  {
    if ( Object.ReferenceEquals ( wrappedObj, null ) )
      throw new ArgumentNullException ( );
    if ( wrappedObj . @IsEmptyWrapper )
      throw new ArgumentException ( "Argument contains null pointer to native object."  ) ;
    return wrappedObj . @NPtr;
  }
  internal static unsafe @MbDraftSolidResults * UnwrapDraftSolidResults ( BelneNor.MbDraftSolidResults wrappedObj )
  {
    if ( Object.ReferenceEquals ( wrappedObj, null ) )
      throw new ArgumentNullException ( );
    if ( wrappedObj . @IsEmptyWrapper )
      throw new ArgumentException ( "Argument contains null pointer to native object."  ) ;
    return wrappedObj . @NPtr;
  }
  internal static unsafe @MbHoleSolidParams * UnwrapHoleSolidParams ( BelneNor.MbHoleSolidParams wrappedObj )
  {
    if ( Object.ReferenceEquals ( wrappedObj, null ) )
      throw new ArgumentNullException ( );
    if ( wrappedObj . @IsEmptyWrapper )
      throw new ArgumentException ( "Argument contains null pointer to native object."  ) ;
    return wrappedObj . @NPtr;
  }
  internal static unsafe @FastenersValues * UnwrapFastenersValues ( BelneNor.FastenersValues wrappedObj )
  {
    if ( Object.ReferenceEquals ( wrappedObj, null ) )
      throw new ArgumentNullException ( );
    if ( wrappedObj . @IsEmptyWrapper )
      throw new ArgumentException ( "Argument contains null pointer to native object."  ) ;
    return wrappedObj . @NPtr;
  }
  /// <summary>
  /// nzq always runs; only with bit 0 set does delete follow, receiving obj and 7.
  /// </summary>
  internal static unsafe void * DisposeFormNote ( MbFormNote  * obj, UInt32 flags )
  {
     nzq ( obj ) ;
    if ( (flags & 1 ) != 0 ) 
      Module1 . @delete ( obj, (UInt64) 7 ) ; 
    return obj ;
  }
  internal static unsafe BelneNor.MbSurface WrapSurface2 ( MbSurface * nativeObj )
  {
    return ( nativeObj != null ) ? ((BelneNor.MbSurface) BelneNor.ActualTypeObjFactory . wjl (nativeObj)) : (BelneNor.MbSurface) null;
  }
  /// <summary>
  /// Copies native 3D curves with the same loop as CopyCurves: nid gives the count, nii yields slot
  /// i, and wjv builds each managed curve.
  /// </summary>
  internal static unsafe void CopyCurves3D ( Block40Record13  * src_items_n, ICollection < BelneNor.MbCurve3D > dest_items )
  {
    UInt64 i = 0;
    if ( i < nid ( src_items_n ) )
    {
      do
      {
        @MbCurve3D* * slot = nii ( src_items_n, i ); 
        dest_items . Add ( (BelneNor.MbCurve3D) BelneNor.ActualTypeObjFactory . wjv ( (IntPtr) (*slot) ) ) ;
        i = i + 1 ;
      } while ( i < nid ( src_items_n ) );
    }
  }
  /// <summary>
  /// Uses the same factory entry, wjo, as CopyCurves, so a single wrapped curve and the curves
  /// copied from an array are built the same way.
  /// </summary>
  internal static unsafe BelneNor.MbCurve WrapCurve ( MbCurve * nativeObj )
  {
    return ( nativeObj != null ) ? ((BelneNor.MbCurve) BelneNor.ActualTypeObjFactory . wjo (nativeObj)) : (BelneNor.MbCurve) null;
  }
  internal static unsafe @MbIntCurveResults * UnwrapIntCurveResults ( BelneNor.MbIntCurveResults wrappedObj )
  {
    if ( Object.ReferenceEquals ( wrappedObj, null ) )
      throw new ArgumentNullException ( );
    if ( wrappedObj . @IsEmptyWrapper )
      throw new ArgumentException ( "Argument contains null pointer to native object."  ) ;
    return wrappedObj . @NPtr;
  }
  internal static unsafe BelneNor.MbElementarySurface WrapElementarySurface ( MbElementarySurface * nativeObj )
  {
    return ( nativeObj != null ) ? ((BelneNor.MbElementarySurface) BelneNor.ActualTypeObjFactory . wkq (nativeObj)) : (BelneNor.MbElementarySurface) null;
  }
  /// <summary>
  /// Runs oas on the object first, then calls delete with obj and 232 only when bit 0 of flags is
  /// set.
  /// </summary>
  internal static unsafe void * DisposeAssemblyMIAttire ( AssemblyMIAttire  * obj, UInt32 flags )
  {
     oas ( obj ) ;
    if ( (flags & 1 ) != 0 ) 
      Module1 . @delete ( obj, (UInt64) 232 ) ; 
    return obj ;
  }
  internal static unsafe void * DisposeInertiaProperties ( InertiaProperties  * obj, UInt32 flags )
  {
     oar ( obj ) ;
    if ( (flags & 1 ) != 0 ) 
      Module1 . @delete ( obj, (UInt64) 312 ) ; 
    return obj ;
  }
  internal static unsafe void * DisposeSolidMIAttire ( SolidMIAttire  * obj, UInt32 flags )
  {
     oaq ( obj ) ;
    if ( (flags & 1 ) != 0 ) 
      Module1 . @delete ( obj, (UInt64) 168 ) ; 
    return obj ;
  }
  internal static unsafe @InertiaProperties * UnwrapInertiaProperties ( BelneNor.InertiaProperties wrappedObj )
  {
    if ( Object.ReferenceEquals ( wrappedObj, null ) )
      throw new ArgumentNullException ( );
    if ( wrappedObj . @IsEmptyWrapper )
      throw new ArgumentException ( "Argument contains null pointer to native object."  ) ;
    return wrappedObj . @NPtr;
  }
  /// <summary>
  /// Unlike the factory-based Wrap helpers, this one calls the wrapper's constructor directly and
  /// passes autorelease through. The bool is marshalled as a single byte (U1), and a null pointer
  /// still gives null.
  /// </summary>
  internal static unsafe BelneNor.InertiaProperties WrapInertiaProperties ( InertiaProperties * nativeObj, [ MarshalAs ( UnmanagedType . @U1 ) ] bool autorelease )
  {
    return ( nativeObj != null ) ? ( new BelneNor.InertiaProperties ( (IntPtr) nativeObj , autorelease)) : (BelneNor.InertiaProperties) null;
  }
  internal static unsafe void * DisposeExchangeBuffer ( C3DExchangeBuffer  * obj, UInt32 flags )
  {
     obg ( obj ) ;
    if ( (flags & 1 ) != 0 ) 
      Module1 . @delete ( obj, (UInt64) 16 ) ; 
    return obj ;
  }
  /// <summary>
  /// Returns the converter provider whose GCHandle value sits in the block's first 8 bytes; the
  /// block must have been filled by AssignConvertorProviderHandle or an equivalent store.
  /// </summary>
  [ SecuritySafeCritical ]
  internal static unsafe BelneNor.ConvertorProperty3DProvider GetConvertorProvider ( NativeCppBlock * handle )
  {
    GCHandle h = (GCHandle) ( new IntPtr ( *((Int64*)handle) ) ) ;
    return (BelneNor.ConvertorProperty3DProvider) h . @Target;
  }
  /// <summary>
  /// Frees the provider handle and zeroes the slot, so a later Get or Free on the same block throws
  /// instead of reusing a released handle.
  /// </summary>
  [ SecurityCritical ]
  [ System . Diagnostics . DebuggerStepThrough ]
  internal static unsafe void FreeConvertorProviderHandle ( NativeCppBlock * handle )
  {
    GCHandle h = (GCHandle) ( new IntPtr ( *((Int64*)handle) ) ) ;
    h . @Free ( ) ;
    *((Int64*)handle) = 0 ;
  }
  /// <summary>
  /// Copies the handle held in r into handle without sharing it: r's GCHandle is read and a second,
  /// independent Normal handle to the same target is allocated. After the copy, each block owns its
  /// own handle and each needs its own FreeConvertorProviderHandle call; freeing one leaves the
  /// other usable.
  /// </summary>
  [ System . Runtime . CompilerServices . SpecialName ]
  internal static unsafe NativeCppBlock * AssignConvertorProviderHandle ( NativeCppBlock * handle, NativeCppBlock * r )
  {
    // Only r is read; a zero slot in r makes the GCHandle conversion on the next lines throw
    // before handle is touched.
    IntPtr h0 = new IntPtr ( *((Int64*)r) ) ;
    IntPtr h1 ;
    GCHandle h2 = (GCHandle) h0 ;
    // Allocating a fresh handle instead of copying r's raw value means freeing r later cannot
    // leave handle pointing at a released handle.
    h1 = (IntPtr) ( GCHandle . @Alloc ( h2 . @Target ) ) ;
    *((Int64*)handle) = (Int64) h1 . @ToPointer ( ) ;
    return handle ;
  }
  internal static unsafe @MbStepData * UnwrapStepData ( BelneNor.MbStepData wrappedObj )
  {
    if ( Object.ReferenceEquals ( wrappedObj, null ) )
      throw new ArgumentNullException ( );
    if ( wrappedObj . @IsEmptyWrapper )
      throw new ArgumentException ( "Argument contains null pointer to native object."  ) ;
    return wrappedObj . @NPtr;
  }
  internal static unsafe BelneNor.MbItem WrapItem ( MbItem * nativeObj )
  {
    return ( nativeObj != null ) ? ((BelneNor.MbItem) BelneNor.ActualTypeObjFactory . wke (nativeObj)) : (BelneNor.MbItem) null;
  }
  internal static unsafe Native3D.C3DExchangeBuffer * UnwrapExchangeBuffer ( BelneNor.C3DExchangeBuffer wrappedObj )
  {
    if ( Object.ReferenceEquals ( wrappedObj, null ) )
      throw new ArgumentNullException ( );
    if ( wrappedObj . @IsEmptyWrapper )
      throw new ArgumentException ( "Argument contains null pointer to native object."  ) ;
    return wrappedObj . @NPtr;
  }
  /// <summary>
  /// Runs the measuring half of a conversion: MultiByteToWideChar, given a null output buffer and
  /// size 0, returns the number of wide characters needed. One is added for a terminating
  /// character, so 5 input bytes that convert to 5 characters give 6.
  /// </summary>
  internal static unsafe UInt64 GetWideCharCount ( SByte * _str, UInt64 _count )
  {
    // _count is cast to Int32 for the call, so anything above Int32.MaxValue is rejected here
    // instead of wrapping to a negative length.
    if ( _count > 0x7FFFFFFF ) 
      throw new ArgumentOutOfRangeException ( "Size of string exceeds INT_MAX." ) ; 
    UInt64 charCount = (UInt64) MultiByteToWideChar ( 3, 0, _str, (Int32) _count, null, 0 ) ;
    // A zero result for non-empty input means the conversion failed. Empty input with a zero
    // result is accepted and yields 1, enough room for the terminator alone.
    if ( charCount == 0 && _count != 0 ) 
      throw new ArgumentException ( "Conversion from MultiByte to WideChar failed.  Please check the content of the string and/or locale settings." ) ; 
    return charCount + 1 ;
  }
  /// <summary>
  /// Turns a character count from GetWideCharCount into bytes at 2 per Char, obtains memory through
  /// obi and stores the returned address in the buffer's first 8 bytes; for a count of 6, that is
  /// 12 bytes. The buffer pointer is returned unchanged.
  /// </summary>
  internal static unsafe msclr.interop.details.WideCharBuffer * AllocateWideBuffer ( msclr.interop.details.WideCharBuffer  * buffer, UInt64 _size )
  {
    UInt64 byteCount;
    // Any size up to Int64.MaxValue doubles to at most 2^64 − 2 and so fits in UInt64. Larger
    // sizes would wrap around, so they are clamped to UInt64.MaxValue instead.
    if ( _size <= 9223372036854775807 ) 
      byteCount = _size * 2 ; 
    else 
      byteCount = 0xFFFFFFFFFFFFFFFF ; 
    *((Int64*)buffer) = (Int64) obi ( byteCount ) ;
    return buffer ;
  }
  /// <summary>
  /// Passes the stored address to lly without clearing the slot, so the buffer must be freed once
  /// and not read through GetWideBufferPointer afterwards.
  /// </summary>
  internal static unsafe void FreeWideBuffer ( msclr.interop.details.WideCharBuffer  * buffer )
  {
    lly ( *((Int64*)buffer) ) ;
  }
  /// <summary>
  /// Reinterprets the stored 8-byte value as a Char pointer; it is meaningful only between
  /// AllocateWideBuffer and FreeWideBuffer.
  /// </summary>
  internal static unsafe Char * GetWideBufferPointer ( msclr.interop.details.WideCharBuffer  * buffer )
  {
    return (Char*) *((Int64*)buffer) ;
  }
  /// <summary>
  /// Builds the managed string through klv from two values read off the same native block. C#
  /// evaluates obl before obk because arguments are evaluated left to right.
  /// </summary>
  internal static unsafe String ReadStdString ( NativeValueBlock  * _from_obj )
  {
    return klv ( obl ( _from_obj ), obk ( _from_obj ) ) ;
  }
  /// <summary>
  /// Reinterprets the container as Block16_98 for obn, forwards value and containerBase unchanged,
  /// and returns the original pointer so the call can be chained.
  /// </summary>
  internal static unsafe Block16_100 * InitStdContainer ( Block16_100  * container, UInt32 *value, _Container_base0 *containerBase )
  {
    obn ( (Block16_98*) container, value, containerBase ) ;
    return container ;
  }
  /// <summary>
  /// Copies oriented edges with the shared loop: obx gives the count, obw yields slot i, and wkr
  /// builds each managed edge; an empty source adds nothing.
  /// </summary>
  internal static unsafe void CopyOrientedEdges ( LayoutRecord59  * src_items_n, ICollection < BelneNor.MbOrientedEdge > dest_items )
  {
    UInt64 i = 0;
    if ( i < obx ( src_items_n ) )
    {
      do
      {
        @MbOrientedEdge* * slot = obw ( src_items_n, i ); 
        dest_items . Add ( (BelneNor.MbOrientedEdge) BelneNor.ActualTypeObjFactory . wkr ( (IntPtr) (*slot) ) ) ;
        i = i + 1 ;
      } while ( i < obx ( src_items_n ) );
    }
  }
  /// <summary>
  /// Copies curve edges the same way: obz bounds the loop, oby yields slot i, and wks builds each
  /// managed edge.
  /// </summary>
  internal static unsafe void CopyCurveEdges ( LayoutRecord38  * src_items_n, ICollection < BelneNor.MbCurveEdge > dest_items )
  {
    UInt64 i = 0;
    if ( i < obz ( src_items_n ) )
    {
      do
      {
        @MbCurveEdge* * slot = oby ( src_items_n, i ); 
        dest_items . Add ( (BelneNor.MbCurveEdge) BelneNor.ActualTypeObjFactory . wks ( (IntPtr) (*slot) ) ) ;
        i = i + 1 ;
      } while ( i < obz ( src_items_n ) );
    }
  }
  internal static unsafe @CornerValues * UnwrapCornerValues ( BelneNor.CornerValues wrappedObj )
  {
    if ( Object.ReferenceEquals ( wrappedObj, null ) )
      throw new ArgumentNullException ( );
    if ( wrappedObj . @IsEmptyWrapper )
      throw new ArgumentException ( "Argument contains null pointer to native object."  ) ;
    return wrappedObj . @NPtr;
  }
  internal static unsafe @CosinusoidPar * UnwrapCosinusoidPar ( BelneNor.CosinusoidPar wrappedObj )
  {
    if ( Object.ReferenceEquals ( wrappedObj, null ) )
      throw new ArgumentNullException ( );
    if ( wrappedObj . @IsEmptyWrapper )
      throw new ArgumentException ( "Argument contains null pointer to native object."  ) ;
    return wrappedObj . @NPtr;
  }
  /// <summary>
  /// Builds the wrapper directly through its constructor with the caller's autorelease choice,
  /// returning null for a null pointer instead of calling a factory.
  /// </summary>
  internal static unsafe BelneNor.CurveWType WrapCurveWType ( CurveWType * nativeObj, [ MarshalAs ( UnmanagedType . @U1 ) ] bool autorelease )
  {
    return ( nativeObj != null ) ? ( new BelneNor.CurveWType ( (IntPtr) nativeObj , autorelease)) : (BelneNor.CurveWType) null;
  }
  internal static unsafe @FormDefinition * UnwrapFormDefinition ( BelneNor.FormDefinition wrappedObj )
  {
    if ( Object.ReferenceEquals ( wrappedObj, null ) )
      throw new ArgumentNullException ( );
    if ( wrappedObj . @IsEmptyWrapper )
      throw new ArgumentException ( "Argument contains null pointer to native object."  ) ;
    return wrappedObj . @NPtr;
  }
  internal static unsafe @FullFilletValues * UnwrapFullFilletValues ( BelneNor.FullFilletValues wrappedObj )
  {
    if ( Object.ReferenceEquals ( wrappedObj, null ) )
      throw new ArgumentNullException ( );
    if ( wrappedObj . @IsEmptyWrapper )
      throw new ArgumentException ( "Argument contains null pointer to native object."  ) ;
    return wrappedObj . @NPtr;
  }
  /// <summary>
  /// odp always runs; only with bit 0 set does delete follow, receiving obj and 144.
  /// </summary>
  internal static unsafe void * DisposeGceSpline ( GCE_spline  * obj, UInt32 flags )
  {
     odp ( obj ) ;
    if ( (flags & 1 ) != 0 ) 
      Module1 . @delete ( obj, (UInt64) 144 ) ; 
    return obj ;
  }
  internal static unsafe @GridsToShellValues * UnwrapGridsToShellValues ( BelneNor.GridsToShellValues wrappedObj )
  {
    if ( Object.ReferenceEquals ( wrappedObj, null ) )
      throw new ArgumentNullException ( );
    if ( wrappedObj . @IsEmptyWrapper )
      throw new ArgumentException ( "Argument contains null pointer to native object."  ) ;
    return wrappedObj . @NPtr;
  }
  /// <summary>
  /// Direct-constructor counterpart of UnwrapHoleValues: a non-null pointer becomes a new
  /// HoleValues wrapper carrying the given autorelease flag.
  /// </summary>
  internal static unsafe BelneNor.HoleValues WrapHoleValues ( HoleValues * nativeObj, [ MarshalAs ( UnmanagedType . @U1 ) ] bool autorelease )
  {
    return ( nativeObj != null ) ? ( new BelneNor.HoleValues ( (IntPtr) nativeObj , autorelease)) : (BelneNor.HoleValues) null;
  }
  /// <summary>
  /// Accepts wrappers made by WrapHoleValues; one whose native object is gone fails the
  /// IsEmptyWrapper check below.
  /// </summary>
  internal static unsafe @HoleValues * UnwrapHoleValues ( BelneNor.HoleValues wrappedObj )
  {
    if ( Object.ReferenceEquals ( wrappedObj, null ) )
      throw new ArgumentNullException ( );
    if ( wrappedObj . @IsEmptyWrapper )
      throw new ArgumentException ( "Argument contains null pointer to native object."  ) ;
    return wrappedObj . @NPtr;
  }
  internal static unsafe @JoinSurfaceValues * UnwrapJoinSurfaceValues ( BelneNor.JoinSurfaceValues wrappedObj )
  {
    // ArgumentNullException is raised without a parameter name or message here, as in the other
    // Unwrap helpers, so the exception alone does not identify which argument was null.
    if ( Object.ReferenceEquals ( wrappedObj, null ) )
      throw new ArgumentNullException ( );
    if ( wrappedObj . @IsEmptyWrapper )
      throw new ArgumentException ( "Argument contains null pointer to native object."  ) ;
    return wrappedObj . @NPtr;
  }
}

/*
 * Managed mirror of a native drawable descriptor: the parent, persistent id and transient drawable
 * pointers, plus two flag words. Neither flag word can be changed through its public property.
 * Each Marked* property reads or flips one bit of nDrawableDescFlags and leaves the other bits
 * untouched.
 */
using System;
using System.Runtime.InteropServices;

using Teigha.Core;
using Teigha.Runtime;

namespace Teigha.GraphicsSystem
{
  public struct DrawableDesc
  {
    /// <summary>
    /// Raw native pointers; only persistId has a public accessor.
    /// </summary>
    internal IntPtr pParent ;
    internal IntPtr persistId;
    internal IntPtr pTransientDrawable ;
    internal uint nDrawableFlags;
    internal uint nDrawableDescFlags;
    public IntPtr PersistId { get { return persistId; } }
    /// <summary>
    /// The setter accepts only the current value and throws Teigha.Runtime.Exception for any other,
    /// so the flags cannot be changed through it.
    /// </summary>
    public uint DrawableFlags { get { return nDrawableFlags; } set { if (value != this.nDrawableFlags) throw new Teigha.Runtime.Exception(); } }
    public uint DrawableDescFlags { get { return nDrawableDescFlags; } set { if (value != this.nDrawableDescFlags) throw new Teigha.Runtime.Exception(); } }
    public bool MarkedToSkip
    {
      [return: System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)]
      get
      {
         // Bit 1 of nDrawableDescFlags; the other Marked* properties use 2, 4, 8, 16 and 32. With
         // flags 5, MarkedToSkip and MarkedBySubSelection read true and the rest read false.
         return (this.nDrawableDescFlags & 1u) != 0;
      }
      [param: System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)]
      set
      {
        	// Setting false clears only this bit: flags 5 become 5 & ~1 = 4. Because this is a
        	// struct, setting the property on a copy, such as one returned by another property,
        	// leaves the original unchanged.
        	if (value)
         		this.nDrawableDescFlags |= 1u;
        	else
         		this.nDrawableDescFlags &= ~1u;
      }
    }
    public bool MarkedBySelection
    {
      [return: System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)]
      get
      {
         return (this.nDrawableDescFlags & 2u) != 0;
      }
      [param: System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)]
      set
      {
        	 if (value)
         		this.nDrawableDescFlags |= 2u;
        	 else
         		this.nDrawableDescFlags &= ~2u;
      }
    }
    public bool MarkedBySubSelection
    {
      [return: System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)]
      get
      {
         return (this.nDrawableDescFlags & 4u) != 0;
      }
      [param: System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)]
      set
      {
        	 if (value)
         		this.nDrawableDescFlags |= 4u;
        	 else
         		this.nDrawableDescFlags &= ~4u;
      }
    }
    public bool MarkedByGeometry
    {
      [return: System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)]
      get
      {
         return (this.nDrawableDescFlags & 8u) != 0;
      }
      [param: System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)]
      set
      {
        	 if (value)
         	  this.nDrawableDescFlags |= 8u;
        	 else
         	  this.nDrawableDescFlags &= ~8u;
      }
    }
    public bool MarkedBySubGeometry
    {
      [return: System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)]
      get
      {
         return (this.nDrawableDescFlags & 16u) != 0;
      }
      [param: System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)]
      set
      {
        	 if (value)
         		this.nDrawableDescFlags |= 16u;
        	 else
         		this.nDrawableDescFlags &= ~16u;
      }
    }
    public bool MarkedToBreak
    {
      [return: System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)]
      get
      {
         return (this.nDrawableDescFlags & 32u) != 0;
      }
      [param: System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)]
      set
      {
        	if (value)
         		this.nDrawableDescFlags |= 32u;
        	else
         		this.nDrawableDescFlags &= ~32u;
      }
    }  
  }
}

/*
 * Declares opaque value types in the TelvoVel and Native3D namespaces, each holding one private
 * long and getting its full byte size from StructLayout(Size), with NativeCppClass marking each as
 * a native C++ class. Size sets the total number of bytes the runtime reserves, so a 16-byte
 * struct holds its 8-byte long plus 8 more bytes with no field. Changing a Size changes how many
 * bytes are copied or reserved wherever the type is embedded or allocated.
 */
namespace TelvoVel
{
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;

	using BelneNor; 



	#region MELROZOToolkit

	
	/// <summary>
	/// The layout is sequential and 16 bytes long: the long fills offsets 0 to 7, and the remaining
	/// eight bytes are reserved but unnamed, so no field gives access to them.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size=16)]	[NativeCppClass] internal struct NativeRecord01 
	{
		long data;
	};


	/// <summary>
	/// This struct has the same layout as NativeRecord01, and nothing in these declarations reads
	/// the long.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size=16)]	[NativeCppClass] internal struct NativeRecord02 
	{
		long data;
	};


	[StructLayout(LayoutKind.Sequential, Size=16)]	[NativeCppClass] internal struct NativeRecord03 
	{
		long data;
	};


	[StructLayout(LayoutKind.Sequential, Size=16)]	[NativeCppClass] internal struct NativeRecord04 
	{
		long data;
	};


	[StructLayout(LayoutKind.Sequential, Size=16)]	[NativeCppClass] internal struct NativeRecord05 
	{
		long data;
	};


	[StructLayout(LayoutKind.Sequential, Size=16)]	[NativeCppClass] internal struct NativeRecord06 
	{
		long data;
	};


	[StructLayout(LayoutKind.Sequential, Size=16)]	[NativeCppClass] internal struct NativeRecord07 
	{
		long data;
	};


	[StructLayout(LayoutKind.Sequential, Size=16)]	[NativeCppClass] internal struct NativeRecord08 
	{
		long data;
	};


	[StructLayout(LayoutKind.Sequential, Size=16)]	[NativeCppClass] internal struct NativeRecord09 
	{
		long data;
	};


	[StructLayout(LayoutKind.Sequential, Size=16)]	[NativeCppClass] internal struct NativeRecord10 
	{
		long data;
	};


	[StructLayout(LayoutKind.Sequential, Size=16)]	[NativeCppClass] internal struct NativeRecord11 
	{
		long data;
	};


	[StructLayout(LayoutKind.Sequential, Size=16)]	[NativeCppClass] internal struct NativeRecord12 
	{
		long data;
	};


	[StructLayout(LayoutKind.Sequential, Size=16)]	[NativeCppClass] internal struct NativeRecord13 
	{
		long data;
	};


	[StructLayout(LayoutKind.Sequential, Size=16)]	[NativeCppClass] internal struct NativeRecord14 
	{
		long data;
	};


	[StructLayout(LayoutKind.Sequential, Size=16)]	[NativeCppClass] internal struct NativeRecord15 
	{
		long data;
	};


	[StructLayout(LayoutKind.Sequential, Size=16)]	[NativeCppClass] internal struct NativeRecord16 
	{
		/// <summary>
		/// All sixteen NativeRecord structs share one shape and differ only by name, which keeps
		/// them distinct types for fields and overloads.
		/// </summary>
		long data;
	};


	#endregion // ptk
}


namespace Native3D
{
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;



	#region MELROZO internal exchange 

	#region ptk64_TExchangeBuffer - about unifies internal data exchange 

	/// <summary>
	/// This struct has the same 16-byte opaque shape, declared in Native3D rather than TelvoVel.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size=16)]	[NativeCppClass] internal struct MELROZOExchangeBuffer 
	{
		long data;
	} ;
	#endregion  // MELROZOExchangeBuffer - about unifies internal data exchange



	#region IModelTree 
	
	/// <summary>
	/// At 56 bytes this is the largest Size here, and the long covers only the first 8.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size=56)]	[NativeCppClass] internal struct IModelTree 
	{
		long data;
	}


	/// <summary>
	/// Each node takes 40 bytes, against 56 for the tree itself.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size=40)]	[NativeCppClass] internal struct IModelTreeNode 
	{
		long data;
	} 

	#endregion // IModelTree/INodeIModelTree



	#region IEmbodimentTree

	/// <summary>
	/// The tree takes 32 bytes and each node below it 24, again with one long at the front.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size=32)]	[NativeCppClass] internal struct IEmbodimentTree 
	{
		long data;
	}

	
	[StructLayout(LayoutKind.Sequential, Size=24)]	[NativeCppClass] internal struct IEmbodimentNode 
	{
		long data;
	}

	#endregion // IEmbodimentTree/INodeIEmbodimentTree


	#region  ItemAttr* 

	/// <summary>
	/// The ItemAttr* structs take 16, 24, 32 or 48 bytes, and each Size is set on its own rather
	/// than derived from the field.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size=24)]	[NativeCppClass] internal struct ItemAttrAnchor 
	{
		long data;
	};


	[StructLayout(LayoutKind.Sequential, Size=16)]	[NativeCppClass] internal struct ItemAttrBinary 
	{
		long data;
	};


	[StructLayout(LayoutKind.Sequential, Size=24)]	[NativeCppClass] internal struct ItemAttrBool 
	{
		long data;
	};


	[StructLayout(LayoutKind.Sequential, Size=24)]	[NativeCppClass] internal struct ItemAttrChanged 
	{
		long data;
	};


	[StructLayout(LayoutKind.Sequential, Size=24)]	[NativeCppClass] internal struct ItemAttrColor 
	{
		long data;
	};


	[StructLayout(LayoutKind.Sequential, Size=24)]	[NativeCppClass] internal struct ItemAttrDencity 
	{
		long data;
	};


	[StructLayout(LayoutKind.Sequential, Size=24)]	[NativeCppClass] internal struct ItemAttrDouble 
	{
		long data;
	};


	[StructLayout(LayoutKind.Sequential, Size=16)]	[NativeCppClass] internal struct ItemAttrDoubleVector 
	{
		long data;
	};


	[StructLayout(LayoutKind.Sequential, Size=16)]	[NativeCppClass] internal struct ItemAttrElasticity 
	{
		long data;
	};


	/// <summary>
	/// At 32 bytes, this is the only ItemAttr struct of that size.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size=32)]	[NativeCppClass] internal struct ItemAttrEmbodiment 
	{
		long data;
	};


	[StructLayout(LayoutKind.Sequential, Size=16)]	[NativeCppClass] internal struct ItemAttrGeom 
	{
		long data;
	};


	[StructLayout(LayoutKind.Sequential, Size=24)]	[NativeCppClass] internal struct ItemAttrIdentifier 
	{
		long data;
	};


	[StructLayout(LayoutKind.Sequential, Size=16)]	[NativeCppClass] internal struct ItemAttrInt32Vector 
	{
		long data;
	};


	[StructLayout(LayoutKind.Sequential, Size=24)]	[NativeCppClass] internal struct ItemAttrInt64 
	{
		long data;
	};


	[StructLayout(LayoutKind.Sequential, Size=16)]	[NativeCppClass] internal struct ItemAttrInt64Vector 
	{
		long data;
	};


	[StructLayout(LayoutKind.Sequential, Size=24)]	[NativeCppClass] internal struct ItemAttrInteger 
	{
		long data;
	};


	[StructLayout(LayoutKind.Sequential, Size=16)]	[NativeCppClass] internal struct ItemAttrModelInfo 
	{
		long data;
	};


	[StructLayout(LayoutKind.Sequential, Size=16)]	[NativeCppClass] internal struct ItemAttrName 
	{
		long data;
	};


	[StructLayout(LayoutKind.Sequential, Size=16)]	[NativeCppClass] internal struct ItemAttrPersonOrganizationInfo 
	{
		long data;
	};


	/// <summary>
	/// UnsafeValueType flags the struct as containing an unmanaged array that might overflow, in
	/// addition to its 48-byte size.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size=48)][UnsafeValueType][NativeCppClass] internal struct ItemAttrProductInfo 
	{
		long data;
	};


	[StructLayout(LayoutKind.Sequential, Size=16)]	[NativeCppClass] internal struct ItemAttrSTEPReferenceHolder 
	{
		long data;
	};


	[StructLayout(LayoutKind.Sequential, Size=16)]	[NativeCppClass] internal struct ItemAttrSTEPTextDescription 
	{
		long data;
	};


	[StructLayout(LayoutKind.Sequential, Size=24)]	[NativeCppClass] internal struct ItemAttrSelected 
	{
		long data;
	};


	[StructLayout(LayoutKind.Sequential, Size=16)]	[NativeCppClass] internal struct ItemAttrSheetFlanging 
	{
		long data;
	};


	[StructLayout(LayoutKind.Sequential, Size=16)]	[NativeCppClass] internal struct ItemAttrStampRib 
	{
		long data;
	};


	[StructLayout(LayoutKind.Sequential, Size=16)]	[NativeCppClass] internal struct ItemAttrStrains 
	{
		long data;
	};


	/// <summary>
	/// This struct is also 48 bytes and also marked UnsafeValueType; it and ItemAttrProductInfo are
	/// the only structs here with that attribute.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size=48)][UnsafeValueType][NativeCppClass] internal struct ItemAttrString 
	{
		long data;
	};


	[StructLayout(LayoutKind.Sequential, Size=24)]	[NativeCppClass] internal struct ItemAttrStyle 
	{
		long data;
	};


	[StructLayout(LayoutKind.Sequential, Size=24)]	[NativeCppClass] internal struct ItemAttrThickness 
	{
		long data;
	};


	/// <summary>
	/// This is the last of the ItemAttr* group, at 24 bytes like ItemAttrChanged and
	/// ItemAttrSelected.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size=24)]	[NativeCppClass] internal struct ItemAttrUpdateStamp 
	{
		long data;
	};
	#endregion  // ItemAttr*
	

	#endregion MELROZO internal exchange 
}

// Stand-ins for the opaque native AEC structs that 035_HostMgdAecDatabaseServices wraps.
// They hold nothing: the managed side only passes their pointers on.
public struct AECImpObj { }
public struct AECOverride { }
public struct AECGeProfile { }
public struct AECGeSegment2d { }
public struct AECClassificationArray { }
public struct AECDbEntity { }

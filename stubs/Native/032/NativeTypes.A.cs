// Stand-in for opaque native structs that 032 points at (A-part files): empty, only their pointers are passed.
#pragma warning disable
public struct IMcCdEntity { }

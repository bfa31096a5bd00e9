using System;

namespace Pelvira;

/// <summary>
///   Represents a method that is called when resource is needed. 
/// </summary>
public delegate object GetResourceDelegate(String resource);

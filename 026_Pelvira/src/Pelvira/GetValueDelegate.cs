using System;

namespace Pelvira;

/// <summary>
///   Represents a method that is called when value is required
/// </summary>
public delegate object GetValueDelegate(String src, String @default);

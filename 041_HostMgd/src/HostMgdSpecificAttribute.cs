/*
 * Data-free marker attribute, allowed once on any element and not inherited.
 */
using System;

namespace HostMgd;

[AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = false)]
internal sealed class HostMgdSpecificAttribute : Attribute
{
	public HostMgdSpecificAttribute()
	{
	}
}

/*
 * Assembly attribute that accepts a name, keeps nothing and may appear several times.
 */
namespace vc.cppcli.attributes.au
{
	using System;

	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple=true)]
	internal class CppInlineNamespaceAttribute : Attribute
	{
		public CppInlineNamespaceAttribute(String name)
		{
		}
	}
}

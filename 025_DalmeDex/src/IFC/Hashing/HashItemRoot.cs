/*
 * Container for HashItem records; the list is null until assigned.
 */
using System.Collections.Generic;

namespace DalmeDex.IFC.Hashing
{
	public class HashItemRoot
	{
		public List<HashItem> HashItems { get; set; }
	}
}

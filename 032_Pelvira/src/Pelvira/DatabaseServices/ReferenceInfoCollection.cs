/*
 * Dictionary of ReferenceInfo entries keyed by uint. The public constructors forward unchanged to
 * the matching Dictionary constructors. The internal constructor fills the collection from a
 * native McRefEntryMap.
 */
using System.Collections.Generic;

namespace Pelvira.DatabaseServices
{
	[System.Reflection.DefaultMember("Item")]
	public partial class ReferenceInfoCollection : Dictionary<uint, ReferenceInfo>
	{
		/// <summary>
		/// Формат для передачи данных по ссылкам с помощью буфера обмена PelviRa
		/// </summary>
		public const string ClipboardFormat = "McEditReferencesData";
				
		public ReferenceInfoCollection(IDictionary<uint, ReferenceInfo> dictionary, IEqualityComparer<uint> comparer) : base(dictionary, comparer)
		{
		}

		public ReferenceInfoCollection(int capacity, IEqualityComparer<uint> comparer) : base(capacity, comparer)
		{
		}

		public ReferenceInfoCollection(IDictionary<uint, ReferenceInfo> dictionary) : base(dictionary)
		{
		}

		public ReferenceInfoCollection(IEqualityComparer<uint> comparer) : base(comparer)
		{
		}

		public ReferenceInfoCollection(int capacity) : base(capacity)
		{
		}

		/// <summary>
		/// Starts empty and uses the default uint comparer.
		/// </summary>
		public ReferenceInfoCollection()
		{
		}
				
		internal unsafe ReferenceInfoCollection(McRefEntryMap* refs) : base(Module1.adow((md*)refs))
		{
			// Runs after the base dictionary has been built from adow's result for the same refs
			// map, so Init sees already populated entries.
			this.Init(refs);
		}
		
		
	}
}

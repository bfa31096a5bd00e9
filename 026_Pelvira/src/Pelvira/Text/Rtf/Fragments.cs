using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics.CodeAnalysis;

namespace Pelvira.Text.RTF
{
	/// <summary>
	/// Base class for tags in an RtfDocument. Contains properties common to all tags.
	/// </summary>
	public abstract class Fragment : ICloneable
	{
		/// <summary>
		/// Gets the fragment's parent.
		/// </summary>
		public Node  Parent
		{
			get { return parent; }
			set { parent = value; }
		}


		/// <summary>
		/// Returns a deep copy of this object.
		/// </summary>
		public abstract object Clone();

		/// <summary>
		/// Matches the encoding used by this object's parent, or inherits the type of its parent, if it has a
		/// parent.
		/// </summary>
		protected virtual System.Text.Encoding Encoding
		{
			get
			{
				if (parent == null) {
					// A fragment without a parent uses the platform default encoding.
					return System.Text.Encoding.Default;
				}

				return parent.Encoding;
			}
		}

		/// <summary>
		/// Obtient le tag portant le nom spécifié appliqué à ce fragment.
		/// </summary>
		public Tag GetActualTag(string tagName)
		{
			if (Parent != null) {
				var list = Parent.Fragments;
				if (list != null) {
					// Walks backwards from this fragment so that the closest preceding tag with
					// that name is found first.
					int i = list.Count - 1;

					// When this fragment is not in its parent's list, i ends at -1 and only the
					// ancestors are searched.
					while (i >= 0 && !ReferenceEquals(list[i], this))
						--i;

					while (i >= 0) {
						if (list[i] as Tag != null && (list[i] as Tag).Name == tagName) {
							return list[i] as Tag;
						}
						--i;
					}
				}
				// Also reached when no sibling matches; the parent's tags apply to this fragment
				// as well.
				return Parent.GetActualTag(tagName);
			} else {
				return null;
			}
		}

		/// <summary>
		/// Obtient la liste des tags appliqués à ce fragment.
		/// </summary>
		public virtual Tag[] GetActualTags()
		{
			if (Parent != null) {
				var fragms = Parent.Fragments;
				// Starts from the tags inherited from the parent; a null result at the root counts
				// as none.
				var result = new System.Collections.Generic.List<Tag>(Parent.GetActualTags() ?? new Tag[] { });
				if (fragms != null) {
					for (int i = 0; i < fragms.Count; ++i) {
						if (ReferenceEquals(fragms[i], this))
							break;

						if (fragms[i] as Tag != null) {
							// A later sibling tag with the same name replaces the inherited one,
							// so each name appears at most once.
							result.RemoveAll(x => x.Name == (fragms[i] as Tag).Name);
							result.Add(fragms[i] as Tag);
						}
					}
				}
				// Only tags placed before this fragment count; when it is not in the list, every
				// tag in the list is included.
				return result.ToArray();
			} else {
				// Null, not an empty array, for a fragment without a parent.
				return null;
			}
		}


		public override string ToString()
		{
			return base.ToString();
		}

		private Node parent;
	}

	/// <summary>
	/// Ensemble d'informations paramétriques.
	/// </summary>
	/// <remarks>
	/// Ce conteneur contient :
	/// - Le type de l'enregistrement, c'est-à-dire la nature du contenu de l'enregistrement.
	///   Par exemple, "formule" ou "liste".
	/// - Des champs contenant des information de nature variable. Les champs sont composés d'une
	///   clef et d'une valeur nommée.
	/// </remarks>
	[Serializable]
	public class McEmbed
	{
		private Dictionary<string, string> fields;
		private string type;
		private string value;

		/// <summary>
		/// Informations spécifiques au type de l'enregistrement.
		/// </summary>
		public Dictionary <string, string> Fields { get { return this.fields; } }

		/// <summary>
		/// Type de l'enregistrement.
		/// </summary>
		/// <remarks>
		/// Par exemple: "FORMULA", "TABLE"...
		/// </remarks>
		public string Type { get { return this.type; } set { type = value; } }

		/// <summary>
		/// Value (from {\mcval...} content).
		/// </summary>
		public string Value { get { return this.value; } set { this.value = value; } }

		/// <summary>
		/// Initialise un nouvel enregistrement vide.
		/// </summary>
		public McEmbed()
		{
			this.fields = new Dictionary<string, string>();
			this.type = null;
		}

		/// <summary>
		/// Retourne le code RTF représentant le contenu de l'enregistrement.
		/// </summary>
		public override string ToString()
		{
			// Output form: {\mcembed\mcTYPE{\*\mcKEY VALUE}...{\mcval VALUE}}. Keys and values are
			// appended as they are, and field order follows the dictionary's enumeration.
			var strb = new System.Text.StringBuilder("{\\mcembed");
			if (!String.IsNullOrEmpty(type)) {
				strb.Append("\\mc");
				strb.Append(type);
			}
			foreach (var i in fields) {

				strb.Append("{\\*\\mc");
				strb.Append(i.Key);
				strb.Append(' ');
				strb.Append(i.Value);
				strb.Append("}");
			}
			// The \mcval group is left out when the value is null or empty.
			if (!String.IsNullOrEmpty(value)) {

				strb.Append("{\\mcval ");
				strb.Append(value);
				strb.Append("}");
			}
			strb.Append("}");

			return strb.ToString();
		}
	}

}

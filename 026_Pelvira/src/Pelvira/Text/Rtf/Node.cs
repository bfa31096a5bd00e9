using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Collections;
using System.Globalization;

namespace Pelvira.Text.RTF
{
	/// <summary>
	/// Представляет узел документа RTF.
	/// Находится вне объекта <c>Document</c> при создании.
	/// </summary>
	public sealed class Node : Fragment
	{
		
		#region Private members

		/// <summary>
		/// Kind of token pending in the parse buffer; None means nothing is pending, so no flush is
		/// needed.
		/// </summary>
		enum FragType
		{
			None,
			Plain,
			Space,
			Tag
		}

		/// <summary>
		/// Set to the index of the opening brace when the group opens, then at the closing brace to
		/// the distance between the two braces, e.g. "{ab}" at 0 gives 3.
		/// </summary>
		private int sourceLength;
		private List<Fragment> fragments;
		/// <summary>
		/// Read-only wrapper over fragments, reset by mutators; Append replaces the list itself, so
		/// a stale wrapper would keep showing the old list.
		/// </summary>
		private ReadOnlyCollection<Fragment> cachedFragments;

		#endregion

		#region Additional members

		/// <summary>
		/// Counts as valid only while cachedFragments is also set; see the check at the top of
		/// PlainTextFragments.
		/// </summary>
		private Plain[] cachedPlainFragments;

		#endregion

		#region Protected members

		protected override System.Text.Encoding Encoding
		{
			get 
			{
				// GetActualTag scans the siblings before this node in its parent, so the code page
				// comes from the nearest earlier \ansicpg at that level, else from the parent; an
				// unknown code page yields null.
				Tag enc = GetActualTag("ansicpg");
				if (enc == null)
				{
					if (Parent != null) return Parent.Encoding;
					return null;
				}
				try
				{
					return System.Text.Encoding.GetEncoding(enc.Parameter);
				}
				catch { return null; }
			}
		}
		#endregion

		#region Properties

		/// <summary>
		/// Возвращает коллекцию фрагментов
		/// </summary>
		public IList<Fragment> Fragments 
		{
			get 
			{
				if (cachedFragments != null) return cachedFragments;
				return (cachedFragments = (fragments ?? (fragments = new List<Fragment>())).AsReadOnly());
			}
		}
		
		/// <summary>
		/// Возвращает отдельные текстовые фрагменты
		/// </summary>
		public Plain[] PlainTextFragments
		{
			get
			{
				// A group starting with \* is an ignorable destination, so it contributes no text.
				if (cachedFragments != null && cachedPlainFragments != null) return cachedPlainFragments;
				if (fragments.Count == 0) return (cachedPlainFragments = new Plain[0]);

				if (fragments[0] is Tag && (fragments[0] as Tag).Name == "*") return (cachedPlainFragments = new Plain[0]);

				List<Plain> plain = new List<Plain>();
				Dictionary<string, Tag> readed = new Dictionary<string, Tag>();
				Dictionary<string, Tag> unclosed = new Dictionary<string, Tag>();
				bool spaceFlag = false;
				int fragCount = fragments.Count;

				// A single space after a final tag is only that tag's delimiter, and a trailing
				// \par is dropped so the text does not end in a newline.
				if (fragments.Count > 1 && fragments[fragCount - 1] is Plain && fragments[fragCount - 2] is Tag && (fragments[fragCount - 1] as Plain).Text == " ")
					fragCount--;

				if (fragments[fragCount - 1] is Tag && (fragments[fragCount - 1] as Tag).Name == "par")
					fragCount--;

				// spaceFlag is raised after each tag so the one-space delimiter fragment that
				// follows it is skipped; any entry in unclosed suppresses text until the group
				// ends, since both dictionaries are local to this node.
				for (int i = 0; i < fragCount; i++)
				{
					if (fragments[i] is Plain)
					{
						if (!spaceFlag || (fragments[i] as Plain).Text != " ")
							if (unclosed.Count == 0) plain.Add(fragments[i] as Plain);
						spaceFlag = false;
						continue;
					}

					if (fragments[i] is Node)
					{
						if (unclosed.Count == 0) plain.AddRange((fragments[i] as Node).PlainTextFragments);
						spaceFlag = false;
						continue;
					}

					if (fragments[i] is Tag)
					{
						spaceFlag = true;
						Tag tag = fragments[i] as Tag;
						switch (tag.Name)
						{
							case "par":
								{
									Plain enter = new MaskedPlain(Environment.NewLine, tag);
									enter.Parent = tag.Parent;
									plain.Add(enter);
									break;
								}
							case "tab":
								{
									Plain tab = new MaskedPlain("\t", tag);
									tab.Parent = tag.Parent;
									plain.Add(tab);
									break;
								}
							case "~":
								{
									Plain nb = new MaskedPlain("\u00A0", tag);
									nb.Parent = tag.Parent;
									plain.Add(nb);
									break;
								}
							case "u":
								{
									if (unclosed.Count == 0) plain.Add(new MaskedPlain(((char)tag.Parameter).ToString(), tag));
									Tag uc;
									if (readed.TryGetValue("uc", out uc)) i += uc.Parameter; else i += 1;
									break;
								}
							// Добавил обработку тегов "info", "pict", "fonttbl" так как они если есть могут иметь текст, который не нужно показывать.
							case "colortbl":
							case "stylesheet":
							case "pict":
							case "info":
							case "fonttbl":
								{
									// Destinations such as \fonttbl or \info hide the rest of this
									// group's text; a repeat of the same name changes nothing.
									if (readed.ContainsKey(tag.Name)) break;
									unclosed.Add(tag.Name, tag);
									readed.Add(tag.Name, tag);
									break;
								}
							// Plain \v starts hidden text; \v0, or any \v with a parameter, only
							// clears the earlier state, so text shows again.
							case "v":
								{
									if (readed.ContainsKey(tag.Name))
									{
										unclosed.Remove(tag.Name);
										readed.Remove(tag.Name);
									}
									if (tag.StringParameter != "") break;
									unclosed.Add(tag.Name, tag);
									readed.Add(tag.Name, tag);
									break;
								}
							default:
								{
									if (readed.ContainsKey(tag.Name)) readed.Remove(tag.Name);
									readed.Add(tag.Name, tag);
									break;
								}
						}
					}
				}
				return (cachedPlainFragments = plain.ToArray());
			}
		}

		/// <summary>
		/// Возвращает текст, который содержится в данном документе не содержащий форматирования. 
		/// Содержит переносы строк которые задаются тегом \par в RTF.
		/// Если в документе фрагментов нет возвращает <c>String.Empty</c>.
		/// Не кэшируется.
		/// </summary>
		public string PlainText
		{
			get
			{
				// Built afresh on each call from the cached fragment array, so newline, tab and
				// non-breaking space come from the masked fragments.
				StringBuilder plainText = new StringBuilder();
				Plain[] pl = this.PlainTextFragments;
				for (int i = 0; i < pl.Length; i++ )
				{
					plainText.Append(pl[i].Text);
				}
				return plainText.ToString();
			}
		}

		#endregion

		#region .ctor

		/// <summary>
		/// Создает экземпляр класса <c>Node</c>
		/// </summary>
		public Node()
			: base()
		{
			fragments = new List<Fragment>();
		}

		#endregion

		#region Public
		
		public static Node ForceParse(string text)
		{
			// Tries a strict RTF parse without exceptions; if it fails the text is treated as
			// literal content.
			Node val = Parse(text, true);
			
			if(val != null)
			{
				return val;
			}

			return ParsePlain(text);
		}

		public static Node ParsePlain(string text)
		{
			return Parse(@"{\rtf1\ansi\ansicpg" + System.Globalization.CultureInfo.CurrentCulture.TextInfo.ANSICodePage + @"\deff0\deflang" + System.Globalization.CultureInfo.CurrentCulture.KeyboardLayoutId + @"\viewkind4\uc1\pard " + new Plain(text).ToString(true) + @"\par}");
		}
		
		#region Methods

		/// <summary>
		/// The overloads default to start index 0, throwing on errors, and requiring \rtf as the
		/// first root tag.
		/// </summary>
		public static Node Parse(string rtfText)
		{
			return parse(rtfText, 0, false, true);
		}
		public static Node Parse(string s, int index)
		{
			return parse(s, index, false, true);
		}
		public static Node Parse(string rtfText, bool exceptSafe)
		{
			return parse(rtfText, 0, exceptSafe, true);
		}
		public static Node Parse(string rtfText, int index, bool exceptSafe)
		{
			return parse(rtfText, index, exceptSafe, true);
		}
		public static Node Parse(string rtfText, int index, bool exceptSafe, bool validate)
		{
			return parse(rtfText, index, exceptSafe, validate);
		}
		
		
		static Node parse(string s, int index, bool exceptSafe, bool validate)
		{
			if (exceptSafe)
			{
				// In exception-safe mode bad input yields null; otherwise the checks below throw.
				if (s == null || s.Length <= index) return null;
			}
			
			if (s == null) 
			{
				if (exceptSafe) return null;
				else throw new ArgumentNullException("s");
			}
			if (s[index] != '{')
			{
				if (exceptSafe) return null;
				else throw new FormatException("Invalid character");
			}
			// Holds the enclosing groups while res is the group being filled; popping on '}'
			// restores the parent.
			Stack<Node> stack = new Stack<Node>();
			
			Node res = null;
			StringBuilder sb = new StringBuilder();

			FragType ftype = FragType.None;
			// Encoding applied to \'hh escapes, set by \ansicpg or by selecting a font whose
			// charset was recorded.
			Encoding enc = null;


			Func<bool> newTagOrPlain = null;
			int ucount = 1;
			List<Encoding> fonts = new List<Encoding>();
			// Font-table depth: 0 outside it, 1 once \fonttbl is flushed as a group's first
			// fragment, then +1 per '{' and -1 per '}'. For "{\fonttbl{\f0\fcharset204 X;}}" it
			// goes 1, 2 at the inner brace, 1 at its close (where font 0 is recorded) and 0 at the
			// outer close.
			int fontTbl = 0;

			// Flushes the buffer into a fragment of res. While validation is on, a non-tag flush
			// fails, and the caller then returns null.
			newTagOrPlain = () =>
								{
									if (validate && ftype != FragType.Tag)
									{
										return false;
									}

									if (sb.Length != 0)
									{
										switch (ftype)
										{
											case FragType.Plain:
											case FragType.Space:
												{
													Plain p = new Plain(sb.ToString());
													p.Parent = res;
													res.fragments.Add(p);
													break;
												}
											case FragType.Tag:
												{
													Tag t = Tag.Parse(sb.ToString());
													res.fragments.Add(t);
													t.Parent = res;
													switch (t.Name)
													{
														case "uc": { ucount = t.Parameter; break; }
														case "ansicpg":
														{
															try { enc = System.Text.Encoding.GetEncoding(t.Parameter); } catch (Exception) { enc = null; }
															break;
														}
														case "fonttbl":
														{
															// Only a \fonttbl that is the first fragment of its
															// group starts font-table tracking.
															if (res.fragments.Count == 1)//Если фонттбл то только в первом узле первого узла
															{
																if (fontTbl == 0) fontTbl = 1;
															}
															break;
														}
														case "f":
														{
															// A font selected outside the table switches the
															// decoding encoding: the system default if the font
															// has no usable charset, no change if the font
															// number was never recorded.
															if (fontTbl == 0 && t.Parameter < fonts.Count)
															{
                                                                Encoding encT = fonts[t.Parameter];
                                                                enc = (encT == null) ? System.Text.Encoding.Default : encT;
															}
															break;
														}
														case "rtf":
														{
															if (validate)
															{
																// \rtf as the first fragment of the group ends
																// validation; anywhere else it fails the parse.
																if (res.fragments.Count == 1) validate = false;
																else if (exceptSafe) return false;
																else throw new FormatException("Invalid first root tag");
															}
															break;
														}
													}
													break;
												}
										}
										sb.Length = 0;
									}
									ftype = FragType.None;
									return true;
								};
			
			// The loop leaves only through its returns: the root's closing brace returns the tree,
			// and running off the string throws or returns null.
			bool doContinue = true;
			int go = 0;
			
			for (; doContinue; index++)
			{
				if (s.Length <= index || index < 0)
				{
					if (exceptSafe) return null;
					else throw new ArgumentException("Неожиданный конец строки");
				}
				
                Char c = s[index];
				// Line breaks are dropped; inside a tag they act as one space that ends it, and
				// index steps back so the next real character is read again on the following pass.
				if (c == '\n' || c == '\r')
				{
					while (c == '\n' || c == '\r' )
					{
						if (s.Length <= index + 1)
						{
							if (exceptSafe) return null;
							else throw new ArgumentException("Неожиданный конец строки");
						}
						c = s[++index];
					}
					if (ftype == FragType.Tag) { c = ' '; index--; }
				}

				switch (c)
				{
					case '\\':
						{
							if (s.Length <= index + 1)
							{
								if (exceptSafe) return null;
								else throw new ArgumentException("Неожиданный конец строки");
							}
							char a = s[index + 1];
							// \'hh: the two hex digits give one byte, decoded through enc into c;
							// with no encoding the escape is skipped entirely.
							if (a == '\'')
							{
								if (sb.Length != 0 && ftype == FragType.Tag && !newTagOrPlain()) return null;
								if (s.Length <= index + 3)
								{
									if (exceptSafe) return null;
									else throw new ArgumentException("Неожиданный конец строки");
								}
                                unsafe
                                {
                                    byte chars = new byte();
                                    if (!byte.TryParse(s[index + 2] + "" + s[index + 3],
                                          System.Globalization.NumberStyles.HexNumber | System.Globalization.NumberStyles.AllowHexSpecifier,
                                          System.Globalization.CultureInfo.InvariantCulture, out chars))
                                    {
                                        if (exceptSafe) return null;
                                        else throw new FormatException("Invalid character");
                                    }
                                    if (enc != null)
                                        enc.GetChars(&chars, 1, &c, 1);
                                }
								               
                                index += 3;
                                if (enc == null)
                                    continue;
							}
							else if (a == 'u' && s.Length > index + 2 && s[index + 2] >= '0' && s[index + 2] <= '9')
							{
								int start = index + 2;
								int end = 0;
								while (start < s.Length && s[start] >= '0' && s[start] <= '9')
								{ end = end * 10 + s[start++] - '0'; }
								c = (char)end;
								if (start < s.Length && s[start] == ' ') start++;
								index = start - 1 + ucount;
								
								if (sb.Length > 0 && ftype == FragType.Tag)
								{
									if (!newTagOrPlain()) return null;
									ftype = FragType.None;
								}
							}
							else if (a == '}' || a == '{' || a == '\\')
							{
								c = a;
								index++;
								break;
							}
							else
							{
								// Any other backslash starts a new tag word after flushing what
								// was pending.
								if (ftype != FragType.None && !newTagOrPlain()) return null;
								ftype = FragType.Tag;
								sb.Append('\\');
								continue;
							}
							break;
						}
					case '{':
						{
							if (ftype != FragType.None && !newTagOrPlain()) return null;
							
							// The new group is linked to the current one and becomes current; the
							// root has no parent and is never pushed.
							Node hbuf = new Node(); 

							hbuf.Parent = res;
							if (res != null)
							{
								res.fragments.Add(hbuf); stack.Push(res); 
							}
							
							res = hbuf;
							res.sourceLength = index;
							
							if (fontTbl != 0) fontTbl++;
							continue;
						}
					case '}':
						{
							if (fontTbl != 0)
							{
								fontTbl--;
								// On closing a font entry whose first fragment is \fN, its
								// \fcharset is mapped to a code page; the first definition of a
								// number wins and gaps stay null.
								if (fontTbl == 1 && res.fragments.Count > 0 && res.fragments[0] is Tag && (res.fragments[0] as Tag).Name == "f")
								{
									Tag ftag = res.fragments[0] as Tag;
									while (fonts.Count <= ftag.Parameter) fonts.Add(null);
									try 
									{   
										if (fonts[ftag.Parameter] == null)
									{
										Tag ftg = (res.fragments.Find(x => x is Tag && (x as Tag).Name == "fcharset")) as Tag;
										if (ftg != null)
										{
												try 
												{
													fonts[ftag.Parameter] = System.Text.Encoding.GetEncoding(CharsetCodepageConverter.CharsetToCodepage(ftg.Parameter));
												} catch(Exception)
												{
													fonts[ftag.Parameter] = null;
												}
										}
											else fonts[ftag.Parameter] = null;
									}
								}
									catch (Exception) { }

								}
							}

							// The pending token belongs to the group being closed, so it is
							// flushed before sourceLength is closed and the parent is restored.
							if (ftype != FragType.None && !newTagOrPlain()) return null;
							res.sourceLength = index - res.sourceLength;

							// Closing the root ends parsing, and any text after it is ignored.
							if (stack.Count == 0) return res;

							res = stack.Pop();

							continue;
						}
				}

				if (ftype == FragType.Tag && sb.Length > 0)
				{
					// A tag word ends at a non-digit after digits, e.g. "\b0x" ends at 'x', or at
					// any character that is not a letter, digit or one of * - _ : ~, or that is
					// above ASCII.
					if (char.IsDigit(sb[sb.Length - 1]) && !char.IsDigit(c) ||
						!char.IsLetterOrDigit(c) && c != '*' && c != '-' && c != '_' && c != ':' && c != '~' || c > 127)
					{
						if (!newTagOrPlain()) return null;
						ftype = FragType.None;
					}
					
					// The whitespace that ended a tag is kept as its own one-space fragment, which
					// PlainTextFragments later skips.
					if (char.IsWhiteSpace(s[index]))
					{
						ftype = FragType.None;
						Plain p = new Plain(" ");
						p.Parent = res;
						res.fragments.Add(p);
						continue;
					}
				}

				if (ftype == FragType.None)
					ftype = FragType.Plain;


				// Runs of spaces and other text become separate fragments, so "a b" yields "a", "
				// ", "b".
				if (ftype == FragType.Plain && c == ' ')
				{
					if (sb.Length != 0 && !newTagOrPlain()) return null;
					ftype = FragType.Space;
				}
				else if (ftype == FragType.Space && c != ' ')
				{
					if (sb.Length != 0 && !newTagOrPlain()) return null;
					ftype = FragType.Plain;
				}

				// A '*' right after a letter or digit of a tag word is not appended: index steps
				// back, the tag is flushed below, and the '*' is read again as new content. A '*'
				// right after the backslash stays, giving the \* tag.
				if (c == '*' && sb.Length > 1)
				{
					go = Convert.ToInt32(char.IsLetterOrDigit(sb[sb.Length - 1]) && ftype == FragType.Tag);
					if(go > 0)
					{
						index--;
					}
					}

				if(go != 1)
				{
					sb.Append(c);
				}
				go = go > 0 ? go - 1 : 0;
				
				// Symbol tags such as \~ or \* end right after their symbol.
				if (ftype == FragType.Tag)
				{
					switch (c)
					{
						case '*':
						case '~':
						case '_':
						case ':':
						{
							if (!newTagOrPlain()) return null;
							ftype = FragType.None;
							break;
						}
					}
				}
			}

			if (ftype != FragType.None)
			{
				if (!newTagOrPlain()) return null;
			}
			return res;
		}

		private void clearParentCaches()
		{
			// Only plain-text caches are cleared up the chain; the ancestors' fragment lists
			// themselves do not change.
			for (Node n = Parent; n != null; n = n.Parent) n.cachedPlainFragments = null;
		}

		/// <summary>
		/// Вставляет данный фрагмент перед указанной позиции
		/// </summary>
		/// <param name="index">Позиция указанного фрагмента</param>
		/// <param name="frag">Фрагмент, который нужно вставить</param>
		public void InsertFragment(int index, Fragment frag)
		{
			// Negative indexes and null fragments are ignored, and an index past the end appends.
			if (index < 0) return;

			if (index > fragments.Count) index = fragments.Count;

			if (frag != null)
			{
				fragments.Insert(index, frag);
				frag.Parent = this;
				cachedFragments = null;
				cachedPlainFragments = null;
				clearParentCaches();
			}
		}

		/// <summary>
		/// Удалет указанный фрагмент
		/// </summary>
		/// <param name="index">Позиция указанного фрагмента</param>
		public void RemoveFragment(int index)
		{
			if (index < 0 || index >= fragments.Count) return;
			fragments[index].Parent = null;
			fragments.RemoveAt(index);
			cachedFragments = null;
			cachedPlainFragments = null;
			clearParentCaches();
		}

		/// <summary>
		/// Удаляет указанный фрагмент.
		/// </summary>
		/// <param name="frag"></param>
		public void RemoveFragment(Fragment frag)
		{
			if (frag == null) throw new ArgumentNullException("frag");
			// The caches are cleared even when the fragment was not a child.
			if (fragments.Remove(frag))
			{
				frag.Parent = null;
			}
			cachedFragments = null;
			cachedPlainFragments = null;
			clearParentCaches();
		}

		/// <summary>
		/// Удаляет все узлы с указанным именем из фрагментов и их дочерних фрагментов.
		/// </summary>
		/// <param name="name">Имя узла.</param>
		public void RemoveAllTags(string name)
		{
			// Also removes the delimiter space after each removed tag and recurses into child
			// groups. For "par" the loop stops when one fragment remains, so a final \par is not
			// examined.
			bool isPar = name == "par";
			for (int i = 0; i < fragments.Count; )
			{
				if (fragments[i] is Tag && (fragments[i] as Tag).Name == name)
				{
					fragments.RemoveAt(i);
					if (i < fragments.Count && fragments[i] is Plain && (fragments[i] as Plain).Text == " ")
					{
						fragments.RemoveAt(i);
					}
					cachedPlainFragments = null;
					cachedFragments = null;
					clearParentCaches();
				}
				else
				{
					if (fragments[i] is Node)
						(fragments[i] as Node).RemoveAllTags(name);
					i++;
				}
				if (isPar && i + 1 == fragments.Count) break;
			}
		}
		/// <summary>
		/// Проверяет наличие узла с указанным именем.
		/// </summary>
		/// <param name="tagName">Имя проверяемого узла.</param>
		/// <returns>True, если узел существует, и false, если нет.</returns>
		public bool ContainsTag(string tagName)
		{
			// Looks only at direct children, not nested groups.
			foreach (Fragment f in fragments)
				if (f is Tag && (f as Tag).Name == tagName)
					return true;
			return false;
		}

		#endregion

		#region Overriden

		/// <summary>
		/// Возвращает строку RTF
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			StringBuilder res = new StringBuilder();
			// Each fragment serializes itself, so a parsed tree can be written back as RTF text.
			for (int i = 0; i < fragments.Count; i++) res.Append(fragments[i]);
			return "{" + res + "}";
		}

		public override object Clone()
		{
			// Children are deep copies re-parented to the copy; the copy has no parent and no
			// sourceLength.
			Node res = new Node();
			res.fragments = new List<Fragment>(fragments.Count);
			for (int i = 0; i < fragments.Count; i++)
			{
				res.fragments.Add( fragments[i].Clone() as Fragment);
				res.fragments[i].Parent = res;
			}
			return res;
		}

		/// <summary>
		/// Inserts the RTF group sRtf at a character offset in the plain text, with \par newlines
		/// not counted. Apart from the empty case, sRtf must itself start with '{', and a failed
		/// parse inserts nothing.
		/// </summary>
		public void InsertAtTextPosition(int iCurrentPos, string sRtf)
		{
			if (String.IsNullOrEmpty(sRtf))
				return;

			

			int p = 0;
			
			if (PlainTextFragments.Length == 0)
			{
				this.Append(Node.Parse("{" + sRtf + "}", 0, true, false));
				return;
			}
						
			List<Plain> fgm = new List<Plain>();
			for (int i = 0; i < PlainTextFragments.Length; i++)
			{
				Plain t = PlainTextFragments[i];
				if (t is MaskedPlain && (t as MaskedPlain).Original is Tag && String.Equals(((t as MaskedPlain).Original as Tag).Name, "par"))
					continue;
				fgm.Add(PlainTextFragments[i]);
			}

			for (int k = 0; k < fgm.Count; k++)
			{
				// A shared boundary matches the earlier fragment first: with "ab","cd", position 2
				// lands at the end of "ab".
				if (iCurrentPos >= p && iCurrentPos <= p + fgm[k].Text.Length)
				{
					int fragmentIndex = -1;
					Node cur;
					Fragment fr;

					if (fgm[k] is MaskedPlain)
					{
						cur = fgm[k].Parent;
						if (cur == null)
							return;
						fr = ((fgm[k] as MaskedPlain).Original);
						while (cur.Parent != null)
						{							
							fr = cur;
							cur = cur.Parent;
						}
						fragmentIndex = cur.Fragments.IndexOf(fr);
						cur.InsertFragment(fragmentIndex + 1, Node.Parse(sRtf, 0, true, false));
						return;
					}

					// The climb leaves app as the root and fragmentIndex as the position of the
					// top-level fragment containing this text.
					fragmentIndex = fgm[k].Parent.Fragments.IndexOf(fgm[k]);
					Node last = fgm[k].Parent.Parent;
					Node app = fgm[k].Parent;
					while (last != null)
					{
						fragmentIndex = last.Fragments.IndexOf(app);
						last = last.Parent;
						app = app.Parent;
					}

					// Because of the boundary rule, the start-of-fragment branch is reached only
					// at position 0. There the group goes one fragment earlier, or two past a
					// sub/super tag, and nothing is inserted if that index falls below zero.
					if (iCurrentPos == p || iCurrentPos == p + fgm[k].Text.Length)
					{
						if (iCurrentPos > p)
						{
							int q = fragmentIndex + 1;
							// After the last fragment there is nothing to step past: the append below
							// takes the new group.
							Tag t = q < app.Fragments.Count ? app.Fragments[q] as Tag : null;
							if (t != null)
							{
								if (t.Name == @"nosupersub" || t.Name == @"sub" || t.Name == @"super")
								{
									q++;
									if (fragmentIndex + 2 < app.Fragments.Count && app.Fragments[fragmentIndex + 2] is Plain && (app.Fragments[fragmentIndex + 2] as Plain).Text == " ")
										q++;
								}
							}
							if (q >= app.Fragments.Count)
							{
								app.Append(Node.Parse(sRtf, 0, true, false));
								return;
							}
							app.InsertFragment(q, Node.Parse(sRtf, 0, true, false));
						}
						else
						{
							int q = fragmentIndex - 1;
							if (fragmentIndex - 2 >= 0)
							{
								Tag t = app.Fragments[fragmentIndex - 2] as Tag;
								if (t != null)
								{
									if (t.Name == @"nosupersub" || t.Name == @"sub" || t.Name == @"super")
									{
										q--;
										if (q < 0)
											break;
									}
								}
							}
							app.InsertFragment(q, Node.Parse(sRtf, 0, true, false));
						}
						return;
					}

					// Splits the text fragment within its own parent, e.g. "hello" at p=0,
					// position 2 gives rest=3, "he", the new group, then "llo".
					int rest = p + fgm[k].Text.Length - iCurrentPos;
					string first = fgm[k].Text;
					string second = fgm[k].Text;
					first = first.Remove(first.Length - rest, rest);
					second = second.Remove(0, fgm[k].Text.Length - rest);

					Plain fS = new Plain();
					Plain sS = new Plain();

					sS = (Plain)fgm[k].Clone();
					fS = (Plain)fgm[k].Clone();
															
					fS.Text = first;
					sS.Text = second;
					
					// Recomputed because the climb above replaced it with a root index.
					fragmentIndex = fgm[k].Parent.Fragments.IndexOf(fgm[k]);
					fgm[k].Parent.InsertFragment(fragmentIndex, fS);
					fgm[k].Parent.InsertFragment(fragmentIndex + 1, Node.Parse(sRtf, 0, true, false));
					fgm[k].Parent.InsertFragment(fragmentIndex + 2, sS);
					// The original fragment, shifted by the inserts, is then removed.
					fgm[k].Parent.RemoveFragment(fgm[k]);


					return;
				}
				p += fgm[k].Text.Length;
			}
		}				

		/// <summary>
		///  Присоединяет узел к данному
		/// </summary>
		/// <param name="node">Добавляемый узел</param>
		public void Append(Node node)
		{
			try
			{
				// Holds the last parameter string per tag name (except \par), so appended tags
				// that repeat the state already in effect can be skipped.
				Dictionary<string, string> tagsData = new Dictionary<string, string>();

				List<Fragment> clonedFragmentsFromOwn = new List<Fragment>();


				for (int i = 0; i < fragments.Count; i++)
				{
					clonedFragmentsFromOwn.Add(fragments[i].Clone() as Fragment);
					clonedFragmentsFromOwn[clonedFragmentsFromOwn.Count - 1].Parent = this;
					if (fragments[i] is Tag && (fragments[i] as Tag).Name != "par")
					{
						Tag t = fragments[i] as Tag;
						tagsData[t.Name] = t.StringParameter;
					}
				}

				// The counts are checked first, so an empty node or one of a single space takes the
				// appended fragments as they are; a null node (a failed parse) appends nothing.
				if (clonedFragmentsFromOwn.Count > 1 && clonedFragmentsFromOwn[clonedFragmentsFromOwn.Count - 1] is Plain &&
					(clonedFragmentsFromOwn[clonedFragmentsFromOwn.Count - 1] as Plain).Text == " " &&
					clonedFragmentsFromOwn[clonedFragmentsFromOwn.Count - 2] is Tag)
					clonedFragmentsFromOwn.RemoveAt(clonedFragmentsFromOwn.Count - 1);

				if (clonedFragmentsFromOwn.Count > 0 && clonedFragmentsFromOwn[clonedFragmentsFromOwn.Count - 1] is Tag &&
					(clonedFragmentsFromOwn[clonedFragmentsFromOwn.Count - 1] as Tag).Name == "par")
					clonedFragmentsFromOwn.RemoveAt(clonedFragmentsFromOwn.Count - 1);


				bool isFirst = true;

				for (int i = 0; i < node.fragments.Count; i++)
				{
					Fragment tmp = node.fragments[i];
					if (tmp is Tag && (tmp as Tag).Name != "par")
					{
						// A repeated tag and its delimiter space are dropped: own "{\b}" plus "{\b
						// hello}" gives \b, " ", "hello".
						if (tagsData.ContainsKey((tmp as Tag).Name) && tagsData[(tmp as Tag).Name] == (tmp as Tag).StringParameter)
						{
							if (node.fragments.Count > i + 1 && node.fragments[i + 1] is Plain && (node.fragments[i + 1] as Plain).Text == " ")
							{
								i++;
								continue;
							}
							continue;
						}
						else
						{
						    switch ((tmp as Tag).Name)
						    {
						        case "viewkind":
						            continue;
                                case "up":
                                    tagsData.Remove("dn");
                                    break;
                                case "dn":
                                    tagsData.Remove("up");
                                    break;
						    }
							tagsData[(tmp as Tag).Name] = (tmp as Tag).StringParameter;
						}
					}
					if (isFirst)
					{
						isFirst = false;
						// Keeps a text run from fusing into a preceding tag word by adding the
						// delimiter space.
						if (tmp is Plain && clonedFragmentsFromOwn.Count > 0 && clonedFragmentsFromOwn[clonedFragmentsFromOwn.Count - 1] is Tag)
							clonedFragmentsFromOwn.Add(new Plain(" "));
					}

					clonedFragmentsFromOwn.Add(tmp.Clone() as Fragment);
					clonedFragmentsFromOwn[clonedFragmentsFromOwn.Count - 1].Parent = this;
				}


				// The list is replaced only at the end, so an exception caught below leaves the
				// node as it was.
				fragments = clonedFragmentsFromOwn; //кэш вычистит
				cachedFragments = null;
				cachedPlainFragments = null;
				clearParentCaches();
			}
            catch { }
		}
		#endregion

		#endregion
	}
}

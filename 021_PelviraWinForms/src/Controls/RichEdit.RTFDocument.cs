/*! \file  RichEdit.RTFDocument.cs
    \brief Реализация модели документа компонента расширенного текстового поля ввода.
*/

#region Includes
using System;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

using Pelvira;
using Pelvira.Text;
using Renlelia.GUI;
using Pelvira.Text.RTF;
#endregion

namespace Pelvira.WinForms.Controls {
	public partial class RichEdit : UserControl, IDisposable {

		/// <summary>Представление RTF-документа в компоненте отображения расширенного текста.</summary>
		public sealed partial class RTFDocument {
			/// <summary>
			/// Fills the static processors dictionary, which maps an RTF control word name to a
			/// handler. Each handler takes the enclosing group node, the tag, the shared
			/// RtfDocumentState and the document. Inline words change the state's font descriptor,
			/// effects, brush, offset or visibility, or append text, tab, space, delimiter or
			/// embedded-block elements to state.Elements. Paragraph words write onto
			/// state.LastParagraphDelemitter, the delimiter most recently created by "par". Table
			/// words (colortbl, fonttbl, listtable, listoverride) read their whole group into the
			/// color table, the font table or the document's numeration descriptors and return
			/// false, while inline words return true. Numbering depends on order: listtable
			/// registers descriptors before listoverride remaps them, and "ls" sets the static
			/// current id before a later "par" picks it up.
			/// </summary>
			static RTFDocument() {
				processors = new Dictionary<string, tagProcessor>();
				// _currentNumDescrID is static, so the list id it holds is shared by every
				// RTFDocument. "ls" writes it and "par" reads it.
				_currentNumDescrID = 0;
				// Character-set and header words carry nothing the model uses, so they return true
				// without touching state.
				processors.Add("rtf", delegate (Node e, Tag i, RtfDocumentState j, RTFDocument m) {
					return true;
				});
				processors.Add("ansicpg", delegate (Node e, Tag i, RtfDocumentState j, RTFDocument m) {
					return true;
				});
				processors.Add("ansi", delegate (Node e, Tag i, RtfDocumentState j, RTFDocument m) {
					return true;
				});
				processors.Add("mac", delegate (Node e, Tag i, RtfDocumentState j, RTFDocument m) {
					return true;
				});
				processors.Add("pc", delegate (Node e, Tag i, RtfDocumentState j, RTFDocument m) {
					return true;
				});
				processors.Add("pca", delegate (Node e, Tag i, RtfDocumentState j, RTFDocument m) {
					return true;
				});
				// Stylesheet, info and picture groups are not read: the handler does no work and
				// returns false.
				processors.Add("stylesheet", delegate (Node e, Tag i, RtfDocumentState j, RTFDocument m) {
					return false;
				});
				processors.Add("info", delegate (Node e, Tag i, RtfDocumentState j, RTFDocument m) {
					return false;
				});
				processors.Add("pict", delegate (Node e, Tag i, RtfDocumentState j, RTFDocument m) {
					return false;
				});
				processors.Add("listtext", delegate (Node node, Tag tag, RtfDocumentState state, RTFDocument p) {

					// A bare mcol or ul tag inside the listtext group adds strikeout or underline
					// to the text properties of the last paragraph delimiter. This lets a list
					// marker carry those effects; the handler then returns false.
					var mCol = node.Fragments.OfType<Tag>().Where(x => x.Name == "mcol").FirstOrDefault();
					if (mCol != null) {
						if (mCol.StringParameter == string.Empty) {
							state.LastParagraphDelemitter.TextProperties.FontEffects |= Effects.Strikeout;
						} else if (tag.Parameter == 0) {
							state.LastParagraphDelemitter.TextProperties.FontEffects &= ~Effects.Strikeout;
						}
					}
					var undl = node.Fragments.OfType<Tag>().Where(x => x.Name == "ul").FirstOrDefault();
					if (undl != null) {
						if (undl.StringParameter == string.Empty) {
							state.LastParagraphDelemitter.TextProperties.FontEffects |= Effects.Underline;
						} else if (tag.Parameter == 0) {
							state.LastParagraphDelemitter.TextProperties.FontEffects &= ~Effects.Underline;
						}
					}
					return false;
				});
				// Символ непрерывного пробела
				processors.Add("~", delegate (Node node, Tag t, RtfDocumentState state, RTFDocument p) {
					// The non-breaking space takes the current font, visibility, offset, brush and
					// effects, the same set the "u" handler copies onto its text.
					var e = new NonBreakingSpaceElement(p);
					state.Elements.Add(e);
					e.TextProperties.Font = state.CurrentFont;
					e.TextProperties.IsVisible = state.Visible;
					e.TextProperties.Offset = state.Offset;
					e.TextProperties.Brush = state.Brush;
					e.TextProperties.FontEffects = state.Effects;
					return true;
				});
				// Видимый текст.
				processors.Add("v", delegate (Node node, Tag tag, RtfDocumentState state, RTFDocument p) {
					// A bare v hides the following text and any parameter (v0) shows it again.
					state.Visible = !string.IsNullOrEmpty(tag.StringParameter);
					return true;
				});
				// Конец абзаца.
				processors.Add("par", delegate (Node node, Tag tag, RtfDocumentState state, RTFDocument p) {
					// Position of this par among its group's fragments. It is -1 if the tag is not
					// a direct fragment, and then no numeration id is set below.
					var paragraphIndex = node.Fragments.IndexOf(tag);
					// Each new delimiter is built with the previous one and becomes the target
					// that later paragraph words such as li, sl, qc and ls write into.
					state.LastParagraphDelemitter = new ParagraphDelimiter(p, state.LastParagraphDelemitter);
					state.LastParagraphDelemitter.TextProperties.Brush = state.Brush;
					state.LastParagraphDelemitter.TextProperties.FontEffects = state.Effects;
					// Вот с этим не все очевидно
					if (node.Fragments.Count > paragraphIndex && paragraphIndex > -1) {
						// One non-group fragment between par and the next group is stepped over.
						// In "\par text {\listtext ...}" the check below moves on to the group
						// after the text.
						if (node.Fragments.Count > paragraphIndex + 2 &&
							!(node.Fragments[paragraphIndex + 1] is Node) && (node.Fragments[paragraphIndex + 2] is Node)) {
							paragraphIndex++;
						}
						// The paragraph counts as a list item only when the following group holds
						// a listtext tag. It then takes the id last set by "ls"; otherwise id 0
						// marks it unnumbered.
						if (node.Fragments.Count > paragraphIndex + 1 && node.Fragments[paragraphIndex + 1] is Node) {
							var tempNode = node.Fragments[paragraphIndex + 1] as Node;
							if (tempNode.Fragments.Count > 0) {
								var aboutList = tempNode.Fragments.OfType<Tag>().Where(x => x.Name == "listtext");
								if (aboutList == null || aboutList.Count() == 0) {
									state.LastParagraphDelemitter.Properties.NumerationDescriptorID = 0;
								} else {
									state.LastParagraphDelemitter.Properties.NumerationDescriptorID = _currentNumDescrID;
								}
							} else {
								state.LastParagraphDelemitter.Properties.NumerationDescriptorID = 0;
							}
						} else {
							state.LastParagraphDelemitter.Properties.NumerationDescriptorID = 0;
						}
					}
					state.Elements.Add(state.LastParagraphDelemitter);
					// An empty PrintText follows every delimiter, carrying the current visibility,
					// offset, brush and effects. The mcembed handler keeps this empty text when it
					// directly follows a delimiter.
					var t = new PrintText(p);
					t.TextProperties.IsVisible = state.Visible;
					t.TextProperties.Offset = state.Offset;
					t.TextProperties.Brush = state.Brush;
					t.TextProperties.FontEffects = state.Effects;
					state.Elements.Add(t);
					return true;
				});
				// Сброс параметров paragraph.
				processors.Add("pard", delegate (Node node, Tag tag, RtfDocumentState state, RTFDocument p) {
					// pard clears the indents both on the state and on the current delimiter and
					// resets effects to None. Font, brush and alignment keep their values.
					state.FirstLineIndent = 0;
					state.LineIndent = 0;
					state.TabIndent = (float?)null;
					state.LastParagraphDelemitter.Properties.FirstLineIndent = 0;
					state.LastParagraphDelemitter.Properties.LineIndent = 0;
					state.LastParagraphDelemitter.Properties.TabIndent = (float?)null;
					state.Effects = Effects.None;
					return true;
				});
				// Жирный шрифт.
				processors.Add("b", delegate (Node node, Tag tag, RtfDocumentState state, RTFDocument p) {
					// The descriptor is cloned before it is changed because state.FontDescriptor
					// may be the very object stored in the font table ("f" assigns it directly),
					// and changing it in place would alter that entry. A bare b sets bold; any
					// non-empty parameter clears it.
					state.FontDescriptor = state.FontDescriptor.Clone() as FontDescriptor;
					if (string.IsNullOrEmpty(tag.StringParameter)) {
						state.FontDescriptor.Style |= FontStyle.Bold;
					} else {
						state.FontDescriptor.Style &= ~FontStyle.Bold;
					}
					return true;
				});
				// Курсив
				processors.Add("i", delegate (Node node, Tag tag, RtfDocumentState state, RTFDocument p) {
					// Same clone-then-change pattern as "b", here for italic.
					state.FontDescriptor = state.FontDescriptor.Clone() as FontDescriptor;
					if (string.IsNullOrEmpty(tag.StringParameter)) {
						state.FontDescriptor.Style |= FontStyle.Italic;
					} else {
						state.FontDescriptor.Style &= ~FontStyle.Italic;
					}
					return true;
				});
				// Выключить подчеркивания.
				processors.Add("ulnone", delegate (Node node, Tag tag, RtfDocumentState state, RTFDocument p) {
					state.FontDescriptor = state.FontDescriptor.Clone() as FontDescriptor;
					state.FontDescriptor.Style &= ~FontStyle.Underline;
					// Underline is cleared both in the font style and in the separate effects
					// flags.
					state.Effects &= ~Effects.Underline;
					return true;
				});
				// Подчеркивания
				processors.Add("ul", delegate (Node node, Tag tag, RtfDocumentState state, RTFDocument p) {
					state.FontDescriptor = state.FontDescriptor.Clone() as FontDescriptor;
					// Any non-empty parameter, such as ul0, is passed on to the ulnone handler.
					if (tag.StringParameter != "") {
						processors["ulnone"](node, tag, state, p);
					} else {
						state.FontDescriptor.Style |= FontStyle.Underline;
						state.Effects |= Effects.Underline;
					}
					return true;
				});
				// Размер шрифта
				processors.Add("fs", delegate (Node node, Tag tag, RtfDocumentState state, RTFDocument p) {
					state.FontDescriptor = state.FontDescriptor.Clone() as FontDescriptor;
					// fs is in half-points: fs24 gives a size of 12.
					state.FontDescriptor.Size = tag.Parameter * 0.5f;
					return true;
				});
				// Форегроунд цвет
				processors.Add("cf", delegate (Node node, Tag tag, RtfDocumentState state, RTFDocument p) {
					SolidBrush brush = null;
					// An index missing from the color table leaves brush null, and that null
					// becomes the current brush.
					state.ColorTable.TryGetValue(tag.Parameter, out brush);
					state.Brush = brush;
					return true;
				});
				// Идентификатор шрифта.
				processors.Add("f", delegate (Node node, Tag tag, RtfDocumentState state, RTFDocument p) {
					FontDescriptor fd = null;
					// An unknown font id leaves the current font descriptor unchanged.
					if (state.FontTable.TryGetValue(tag.Parameter, out fd)) {
						state.FontDescriptor = fd;
					}
					return true;
				});
				// Количество символов, замещающих один unicode символ
				processors.Add("uc", delegate (Node node, Tag tag, RtfDocumentState state, RTFDocument p) {
					state.UnicodeAlternateLength = tag.Parameter;
					return true;
				});
				// Unicode символ.
				processors.Add("u", delegate (Node node, Tag tag, RtfDocumentState state, RTFDocument p) {
					// The cast to ushort maps negative parameters into 0..65535, so u-3913 becomes
					// 61623. The low byte is written first to match the little-endian UTF-16 of
					// Encoding.Unicode: u1040 gives bytes 0x10, 0x04.
					ushort us = (ushort)(tag.Parameter);
					byte[] B = { (byte)(us & 0xff), (byte)(us >> 8) };
					var s = Encoding.Unicode.GetString(B);
					var e = new PrintText(p);
					e.Text = s;
					e.TextProperties.Font = state.CurrentFont;
					e.TextProperties.IsVisible = state.Visible;
					e.TextProperties.Offset = state.Offset;
					e.TextProperties.Brush = state.Brush;
					e.TextProperties.FontEffects = state.Effects;
					state.Elements.Add(e);
					state.AfterU = true;
					return true;
				});
				// Сбросить все форматирование
				processors.Add("plain", delegate (Node node, Tag tag, RtfDocumentState state, RTFDocument p) {
					// plain replaces only the font descriptor; effects, brush and offset keep
					// their values.
					state.FontDescriptor = new FontDescriptor();
					return true;
				});
				// Отступ всех строк кроме первой
				processors.Add("li", delegate (Node node, Tag tag, RtfDocumentState state, RTFDocument p) {
					// Twips are divided by 20 to get points, so li720 gives 36. The value is also
					// copied to the current delimiter when one exists; fi and tx below work the
					// same way.
					state.LineIndent = tag.Parameter / 20.0f;
					if (state.LastParagraphDelemitter != null) {
						state.LastParagraphDelemitter.Properties.LineIndent = state.LineIndent;
					}
					return true;
				});
				// Отступ первой строки
				processors.Add("fi", delegate (Node node, Tag tag, RtfDocumentState state, RTFDocument p) {
					state.FirstLineIndent = tag.Parameter / 20.0f;
					if (state.LastParagraphDelemitter != null) {
						state.LastParagraphDelemitter.Properties.FirstLineIndent = state.FirstLineIndent;
					}
					return true;
				});
				// Позиция знака табуляции
				processors.Add("tx", delegate (Node node, Tag tag, RtfDocumentState state, RTFDocument p) {
					state.TabIndent = tag.Parameter / 20.0f;
					if (state.LastParagraphDelemitter != null) {
						state.LastParagraphDelemitter.Properties.TabIndent = state.TabIndent;
					}
					return true;
				});
				// Знак тэбизации
				processors.Add("tab", delegate (Node node, Tag tag, RtfDocumentState state, RTFDocument p) {
					var tab = new TabElement(p);
					// The tab element takes no text properties from the state.
					state.Elements.Add(tab);
					return true;
				});
				// Таблица цветоы
				processors.Add("colortbl", delegate (Node node, Tag tag, RtfDocumentState state, RTFDocument p) {

					// Color entries are numbered from 0, in the order of their closing semicolons.
					var idx = 0;
					var red = 0;
					var green = 0;
					var blue = 0;

					// start with 1 because it's the /colortbl
					for (var i = 1; i < node.Fragments.Count; i++) {

						// Тэг
						if (node.Fragments[i] is Tag) {

							tag = node.Fragments[i] as Tag;
							switch (tag.Name) {
							case "red": red = tag.Parameter; break;
							case "green": green = tag.Parameter; break;
							case "blue": blue = tag.Parameter; break;
							default: break; // можно пренебречь, другие свойства нам не важны
							}
							continue;
						}

						// Each ";" closes one entry and resets the components, so an entry with no
						// color words is black. For example, ";\red255\green0\blue0;" gives index
						// 0 black and index 1 red.
						if (node.Fragments[i] is Plain && (node.Fragments[i] as Plain).Text == ";") {
							state.ColorTable[idx] = new SolidBrush(Color.FromArgb(red, green, blue));
							red = 0;
							green = 0;
							blue = 0;
							idx++;
						}
					}

					return false;
				});
				// Таблица шрифтов.
				processors.Add("fonttbl", delegate (Node node, Tag tag, RtfDocumentState state, RTFDocument p) {

					// start with 1 because it's the /fonttbl
					for (var i = 1; i < node.Fragments.Count; i++) {
						if (node.Fragments[i] is Node) {

							// A font entry without an f tag is stored under key -1.
							var charSet = -1;
							var fileCharset = 0;
							string fonttypename = null;
							var n = node.Fragments[i] as Node;

							for (var j = 0; j < n.Fragments.Count; j++) {

								if (n.Fragments[j] is Tag) {

									var tg = n.Fragments[j] as Tag;
									switch (tg.Name) {
									case "f": charSet = tg.Parameter; break;
									case "fcharset": fileCharset = tg.Parameter; break;
									}
									continue;
								}

								if (n.Fragments[j] is Plain) {
									// Plain pieces are joined. Below, the last character (the ";"
									// closing the entry) is cut off and the rest trimmed, so
									// "Arial;" gives "Arial".
									fonttypename += (n.Fragments[j] as Plain).Text;
								}
							}

							// fcharset is narrowed to a byte, keeping its low 8 bits (300 becomes
							// 44). The current font is set to each entry in turn, so after the
							// table the state points to the last declared font.
							state.FontTable[charSet] = new FontDescriptor {
								CharSet = (int)(byte)fileCharset,
								FamilyName = (fonttypename ?? "").Substring(0, Math.Max(0, (fonttypename ?? "").Length - 1)).Trim()
							};
							state.FontDescriptor = state.FontTable[charSet];
						}
					}
					return false;
				});
				// Таблица нумерований.
				processors.Add("listtable", delegate (Node node, Tag tag, RtfDocumentState state, RTFDocument p) {

					// handleLevelNode fills one NumerationLevel from a listlevel group. Numeric
					// words set mode, start, separator and indents, and the leveltext and
					// levelnumbers subgroups build the format string.
					Action<NumerationLevel, Node> handleLevelNode = (level, levelnode) => {

						for (var j = 0; j < levelnode.Fragments.Count; j++) {
							var levelTag = levelnode.Fragments[j] as Tag;
							var levelPlain = levelnode.Fragments[j] as Plain;
							var levelNode = levelnode.Fragments[j] as Node;

							if (levelTag != null) {
								switch (levelTag.Name) {
								case "levelnfc": level.Mode = (NumberType)levelTag.Parameter; continue;
								case "levelstartat": level.StartIndex = levelTag.Parameter; continue;
								case "levelfollow": level.LevelTextSeparator = (LevelTextNextSymbol)levelTag.Parameter; continue;
								// This is integer division: fi-360 gives -18, and li370 is
								// truncated to 18.
								case "fi": level.FirstLineIndent = levelTag.Parameter / 20; continue;
								case "li": level.LineIndent = levelTag.Parameter / 20; continue;
								}
							}
							if (levelPlain == null && levelNode != null && levelNode.Fragments.Count > 0) {
								var levelText = levelNode.Fragments[0] as Tag;
								if (levelText != null) {

									switch (levelText.Name) {
									case "leveltext": // текст строки (содержит их скорее всего два - первая строка и вторая)
										// The first character of the leveltext plain text is the
										// length of the text that follows it. Substring takes that
										// many characters after it, so chars 0x02, 0x00, '.' give
										// a two-character LevelText of 0x00 and '.'.
										var strLevelChars = levelNode.PlainText;
										if (strLevelChars.Length > 1) {
											strLevelChars = strLevelChars.Substring(1, strLevelChars[0]);
											level.LevelText = strLevelChars;
											continue;
										}
										break;
									case "levelnumbers": // содержит номера элементов строк
										var strOrderNumsChars = levelNode.PlainText;
										// The trailing ";" is dropped. Each remaining character is
										// a 1-based position in LevelText where a level number
										// placeholder sits.
										strOrderNumsChars = strOrderNumsChars.Substring(0, strOrderNumsChars.Length - 1);
										if (strOrderNumsChars.Length > 0) {
											var builder = new StringBuilder();
											builder.Length += level.LevelText.Length;
											for (var l = 0; l < level.LevelText.Length; l++) {
												builder[l] = level.LevelText[l];
											}
											var i = strOrderNumsChars.Length;
											// Positions are handled from last to first, so
											// widening one placeholder into "{n}" does not shift
											// positions still to be handled. The character code
											// found there becomes n: with LevelText 0x00 '.' and
											// position 1, the result is "{0}.".
											while (i-- > 0) {
												var ist = strOrderNumsChars[i] - 1;
												int numOz = builder[ist];
												builder.Remove(ist, 1);
												builder.Insert(ist, "{" + numOz.ToString() + "}");
											}
											level.LevelText = builder.ToString().Trim();
											if (string.IsNullOrEmpty(level.LevelText)) {
												level.Postfix = "";
											} else {
												// Postfix is the last character unless it closes a
												// placeholder: "{0}." gives ".", and "{0}" gives "".
												var postfix = level.LevelText[level.LevelText.Length - 1].ToString();
												if (postfix != "}") {
													level.Postfix = postfix;
												} else {
													level.Postfix = "";
												}
											}
										}
										break;
									}
								}
							}
						}
					};

					var ownerNodes = node.Fragments;
					// The scan starts after the listtable tag and takes every sibling group whose
					// first tag is "list". The parameter variable node is reused for each such
					// group.
					for (var i = ownerNodes.IndexOf(tag) + 1; i < ownerNodes.Count; i++) {
						node = ownerNodes[i] as Node;
						if (node != null && node.Fragments.Count > 0 &&
							node.Fragments[0] is Tag && (node.Fragments[0] as Tag).Name == "list") {

							NumerationDescriptor nd = null;
							int levelNum = 0;

							// обработка общего тэга
							for (var j = 0; j < node.Fragments.Count; j++) {
								var t = node.Fragments[j] as Tag;
								var p1 = node.Fragments[j] as Plain;
								var binaryLev = node.Fragments[j] as Node;
								if (t != null) {
									switch (t.Name) {
									// A new descriptor is made at each list tag, and the listid
									// that follows maps that id to it in the document's
									// dictionary.
									case "list": nd = new NumerationDescriptor(); break;
									case "listid":
										// When a list id is already mapped to a different
										// descriptor, the handler returns at once and later lists
										// are not read.
										if (p.dictNumerationDescriptors.ContainsKey(t.Parameter) &&
											p.dictNumerationDescriptors[t.Parameter] != nd) {
											return false;
										}
										p.dictNumerationDescriptors[t.Parameter] = nd;
										break;
									}
								} else if (p1 == null && binaryLev != null &&
									binaryLev.Fragments.Count > 0 && (binaryLev.Fragments[0] as Tag).Name == "listlevel") {

									// listlevel groups fill the descriptor's levels in the order
									// they appear, the first one going to level 0.
									handleLevelNode(nd.Levels[levelNum++], binaryLev);
								}
							}
						}
					}
					return false;
				});
				// уровень нумерации параграфа
				processors.Add("ilvl", delegate (Node node, Tag tag, RtfDocumentState state, RTFDocument p) {
					// ilvl writes the level number onto the current delimiter only.
					state.LastParagraphDelemitter.Properties.NumerationLevel = tag.Parameter;
					return true;
				});
				// номер таблицы нумерации
				processors.Add("ls", delegate (Node node, Tag tag, RtfDocumentState state, RTFDocument p) {
					// The id is also kept in the static field, so a later "par" whose next group
					// holds listtext reuses it.
					state.LastParagraphDelemitter.Properties.NumerationDescriptorID = tag.Parameter;
					_currentNumDescrID = tag.Parameter;
					return true;
				});
				// массив нумераций
				processors.Add("listoverridetable", delegate (Node node, Tag tag, RtfDocumentState state, RTFDocument p) {
					// listoverridetable itself does no work and returns true.
					return true;
				});
				// инфа по generic-ному нумерационному дескриптору
				processors.Add("listoverride", delegate (Node node, Tag tag, RtfDocumentState state, RTFDocument p) {
					// listoverride moves the descriptor stored under listid to the key ls, so the
					// ids used by "ls" in paragraphs find it. Nothing changes when the two ids are
					// equal.
					var listid = 0;
					var ls = 0;
					for (var i = 0; i < node.Fragments.Count; i++) {
						var t = node.Fragments[i] as Tag;
						if (t != null) {
							if (t.Name == "listid") {
								listid = t.Parameter;
							}
							if (t.Name == "ls") {
								ls = t.Parameter;
							}
						}
					}
					if (ls != listid) {
						if (p.dictNumerationDescriptors.ContainsKey(listid)) {
							NumerationDescriptor nd = null;
							if (p.dictNumerationDescriptors.ContainsKey(ls)) {
								nd = p.dictNumerationDescriptors[ls];
							}
							p.dictNumerationDescriptors[ls] = p.dictNumerationDescriptors[listid];
							p.dictNumerationDescriptors.Remove(listid);
							if (nd != null) {
								// A descriptor that was already under ls is kept under a random
								// unused key from 1 to 0xffffff, since Next(0xffffff) yields 0 to
								// 0xfffffe.
								var random = new System.Random();
								var future = 1 + random.Next(0xffffff);
								while (p.dictNumerationDescriptors.ContainsKey(future)) {
									future = 1 + random.Next(0xffffff);
								}
								p.dictNumerationDescriptors.Add(future, nd);
							}
						} else if (p.dictNumerationDescriptors.Count > 0) { // добавляем функциональность нумерации
							// When listid has no descriptor, the descriptor under the dictionary's
							// first enumerated key is moved to ls instead.
							var first = p.dictNumerationDescriptors.Keys.First();
							p.dictNumerationDescriptors[ls] = p.dictNumerationDescriptors[first];
							p.dictNumerationDescriptors.Remove(first);
						}
					}
					return false;
				});
				// Pelvira-овский вложенный блок
				processors.Add("mcembed", delegate (Node node, Tag tag, RtfDocumentState state, RTFDocument p) {
					var mce = new McEmbededBlock(p, node);
					int ind = state.Elements.Count;
					if (state.Elements != null) {
						// A trailing empty PrintText is dropped before the block unless it
						// directly follows a ParagraphDelimiter, so the empty text that "par" adds
						// after each delimiter stays.
						if (ind > 0) { // удаляем пустые печатающие последовательности перед em-строками
							if (state.Elements[ind - 1] is PrintText && (state.Elements[ind - 1] as PrintText).Text == "") {
								if (ind > 1 && !(state.Elements[ind - 2] is ParagraphDelimiter)) {
									state.Elements.RemoveAt(ind - 1);
								}
							}
						}
					}
					mce.TextProperties.FontEffects = state.Effects;
					state.Elements.Add(mce);
					// From here on, new elements go into the block's own list rather than the
					// outer one; this handler does not switch back.
					state.Elements = mce.Elements;
					return true;
				});
				// текст нумерованного элемента
				processors.Add("pntext", delegate (Node node, Tag tag, RtfDocumentState state, RTFDocument p) {
					// pntext, pntxta and pntxtb produce nothing and return false.
					return false;
				});
				// заменяемый текст нумерованного элемента
				processors.Add("pntxta", delegate (Node node, Tag tag, RtfDocumentState state, RTFDocument p) {
					return false;
				});
				// промежуточный текст нумерованного элемента
				processors.Add("pntxtb", delegate (Node node, Tag tag, RtfDocumentState state, RTFDocument p) {
					return false;
				});
				processors.Add("up", delegate (Node node, Tag tag, RtfDocumentState state, RTFDocument p) {
					// Offset is signed: up6 gives 6 with superscript, while dn6 gives -6 with
					// subscript. A zero parameter clears both effects, and a negative one changes
					// only the offset.
					state.Offset = tag.Parameter;
					if (tag.Parameter > 0) {
						state.Effects &= ~Effects.Subscript;
						state.Effects |= Effects.Superscript;
					}
					if (tag.Parameter == 0) {
						state.Effects &= ~(Effects.Subscript | Effects.Superscript);
					}
					return true;
				});
				processors.Add("dn", delegate (Node node, Tag tag, RtfDocumentState state, RTFDocument p) {
					state.Offset = -tag.Parameter;
					if (tag.Parameter > 0) {
						state.Effects &= ~Effects.Superscript;
						state.Effects |= Effects.Subscript;
					}
					if (tag.Parameter == 0) {
						state.Effects &= ~(Effects.Subscript | Effects.Superscript);
					}
					return true;
				});
				// опциональный символ
				processors.Add("*", delegate (Node node, Tag tag, RtfDocumentState state, RTFDocument p) {
					// In "{\*\name ...}" the tag after the star decides the result. The handler
					// returns true only if that name has a registered processor, so unknown
					// optional groups return false.
					return processors.ContainsKey((node.Fragments[1] as Tag).Name);
				});
				// пустой тэг
				processors.Add("", delegate (Node node, Tag tag, RtfDocumentState state, RTFDocument p) {
					// An empty tag name is accepted and does nothing.
					return true;
				});
				// перечеркивание
				processors.Add("mcol", delegate (Node node, Tag tag, RtfDocumentState state, RTFDocument p) {
					// A bare mcol turns strikeout on in both the effects and the font style, and
					// mcol0 turns it off. Any other parameter leaves it as it is.
					if (tag.StringParameter == string.Empty) {
						state.Effects |= Effects.Strikeout;
						state.FontDescriptor = state.FontDescriptor.Clone() as FontDescriptor;
						state.FontDescriptor.Style |= FontStyle.Strikeout;
					} else if (tag.Parameter == 0) {
						state.Effects &= ~Effects.Strikeout;
						state.FontDescriptor = state.FontDescriptor.Clone() as FontDescriptor;
						state.FontDescriptor.Style &= ~FontStyle.Strikeout;
					}
					return true;
				});
				// надстрочные символы
				processors.Add("super", delegate (Node node, Tag tag, RtfDocumentState state, RTFDocument p) {
					// super and sub each set one flag and clear the other, so both are never set
					// together by these words.
					state.Effects &= ~Effects.Subscript;
					state.Effects |= Effects.Superscript;
					return true;
				});
				// подстрочные символы
				processors.Add("sub", delegate (Node node, Tag tag, RtfDocumentState state, RTFDocument p) {
					state.Effects &= ~Effects.Superscript;
					state.Effects |= Effects.Subscript;
					return true;
				});
				// отключить надстрочные/подстрочные символы
				processors.Add("nosupersub", delegate (Node node, Tag tag, RtfDocumentState state, RTFDocument p) {
					state.Effects &= ~(Effects.Subscript | Effects.Superscript);
					return true;
				});
				// межстрочковый отступ
				processors.Add("sl", delegate (Node node, Tag tag, RtfDocumentState state, RTFDocument p) {
					// A negative value selects the non-multiplied mode and is made positive in
					// place on the tag. LineSpacing uses the mult flag as the delimiter holds it
					// at this point, so a later slmult changes the flag but not LineSpacing. For
					// example, sl240 with mult gives 1.0, and sl-360 gives 360/50.8 ≈ 7.09.
					if (tag.Parameter < 0) {
						state.LastParagraphDelemitter.Properties.LineSpacingMult = false;
						tag.Parameter = -tag.Parameter;
					}
					state.LastParagraphDelemitter.Properties.LineSpacing = state.LastParagraphDelemitter.Properties.LineSpacingMult ?
						(tag.Parameter / 240.0f) : (tag.Parameter / 50.8f);
					return true;
				});
				// умножать ли межстрочковый отступ на коэффициент шрифта
				processors.Add("slmult", delegate (Node node, Tag tag, RtfDocumentState state, RTFDocument p) {
					// Only slmult1 turns multiplication on; any other value turns it off.
					state.LastParagraphDelemitter.Properties.LineSpacingMult = (tag.Parameter == 1);
					return true;
				});
				// межабзацный отступ после
				processors.Add("sa", delegate (Node node, Tag tag, RtfDocumentState state, RTFDocument p) {
					// sa120 gives 0.5; sb below uses the same divisor.
					state.LastParagraphDelemitter.Properties.SpacingAfter = tag.Parameter / 240.0f;
					return true;
				});
				// межстрочковый отступ до
				processors.Add("sb", delegate (Node node, Tag tag, RtfDocumentState state, RTFDocument p) {
					state.LastParagraphDelemitter.Properties.SpacingBefore = tag.Parameter / 240.0f;
					return true;
				});
				// ширина 
				processors.Add("paperw", delegate (Node node, Tag tag, RtfDocumentState state, RTFDocument document) {
					// paperw is in twips, so paperw12240 gives 612.
					state.PaperWidth = tag.Parameter / 20.0f;
					return true;
				});
				// вид документа
				processors.Add("viewkind", delegate (Node node, Tag tag, RtfDocumentState state, RTFDocument document) {
					// Only viewkind5 selects wrapping by window; any other value wraps by
					// document.
					if (tag.StringParameter == "5") { // enhanced text
						state.WordWrapMode = WordWrapMode.ByWindow;
					} else {
						state.WordWrapMode = WordWrapMode.ByDocument;
					}
					return true;
				});
				// горизонтальное приравнивание текста - вправо
				processors.Add("qr", delegate (Node node, Tag tag, RtfDocumentState state, RTFDocument document) {
					// Alignment goes both to the current delimiter and to the state; ql, qc and qj
					// do the same.
					state.LastParagraphDelemitter.Properties.HorizontalAlignment = Pelvira.Text.HorizontalAlignment.Right;
					state.HorizontalAlignment = Pelvira.Text.HorizontalAlignment.Right;
					return true;
				});
				// горизонтальное приравнивание текста - влево
				processors.Add("ql", delegate (Node node, Tag tag, RtfDocumentState state, RTFDocument document) {
					state.LastParagraphDelemitter.Properties.HorizontalAlignment = Pelvira.Text.HorizontalAlignment.Left;
					state.HorizontalAlignment = Pelvira.Text.HorizontalAlignment.Left;
					return true;
				});
				// горизонтальное приравнивание текста - по центру
				processors.Add("qc", delegate (Node node, Tag tag, RtfDocumentState state, RTFDocument document) {
					state.LastParagraphDelemitter.Properties.HorizontalAlignment = Pelvira.Text.HorizontalAlignment.Center;
					state.HorizontalAlignment = Pelvira.Text.HorizontalAlignment.Center;
					return true;
				});
				// горизонтальное приравнивание текста - по ширине
				processors.Add("qj", delegate (Node node, Tag tag, RtfDocumentState state, RTFDocument document) {
					state.LastParagraphDelemitter.Properties.HorizontalAlignment = Pelvira.Text.HorizontalAlignment.Justify;
					state.HorizontalAlignment = Pelvira.Text.HorizontalAlignment.Justify;
					return true;
				});
				// тип параграф MText - numeration
				processors.Add("pnlvl", delegate (Node node, Tag tag, RtfDocumentState state, RTFDocument document) {
					return true;
				});
				// PelviraFontType
				processors.Add("mcttf", delegate (Node node, Tag tag, RtfDocumentState state, RTFDocument document) {
					// mcttf copies state.FontType onto the current delimiter, and the tag's
					// parameter is not read.
					state.LastParagraphDelemitter.Properties.FontType = state.FontType;
					return true;
				});
				// Тип дроби
				processors.Add("mcfts", delegate (Node node, Tag tag, RtfDocumentState state, RTFDocument document) {
					// mcfts1 gives Basic, mcfts2 gives OneStepLess, and any other value gives
					// Default.
					switch (tag.Parameter) {
					case 1: // basic сброс
						state.FractionSize = FractionTextSize.Basic;
						break;
					case 2: // на шаг меньше
						state.FractionSize = FractionTextSize.OneStepLess;
						break;
					default: // для всех
						state.FractionSize = FractionTextSize.Default;
						break;
					}
					return true;
				});
				// Pelvira заголовки
				processors.Add("mcheader", delegate (Node node, Tag tag, RtfDocumentState state, RTFDocument document) {
					// Values other than 0, 1 and 2 leave both the state's and the delimiter's
					// paragraph type unchanged.
					switch (tag.Parameter) {
						case 0: // Regular
							state.ParType = ParagraphType.Regular;
							state.LastParagraphDelemitter.Properties.Type = ParagraphType.Regular;
							break;
						case 1: // Header
							state.ParType = ParagraphType.Header;
							state.LastParagraphDelemitter.Properties.Type = ParagraphType.Header;
							break;
						case 2: // Footer
							state.ParType = ParagraphType.Footer;
							state.LastParagraphDelemitter.Properties.Type = ParagraphType.Footer;
							break;
					}
					return true;
				});
			}
		}
	}
}

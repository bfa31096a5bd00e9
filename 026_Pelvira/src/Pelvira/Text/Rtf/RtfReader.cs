/*
 * Converts the RtfParser base's character, control-word and group callbacks into text-fragment and
 * element events, buffering characters and flushing them as one fragment whenever the format is
 * about to change, a paragraph ends or input stops. A reader state is pushed on each group entry
 * and popped on exit, and control words reach their handlers through a table rebuilt from
 * Features. Embeddings arrive either as an XML tag in a hidden-text run, whose events are queued
 * until the run ends and then replayed as markup or as hidden text, or as an \mcembed group whose
 * property sub-groups fill in fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Pelvira.Text.Rtf
{
	public class RtfReader : RtfParser
	{
		#region Private Enums

		/// <summary>
		/// Tracks a hidden-run embedding: Head while the first hidden run is judged as an opening
		/// tag, Body while visible text after an unclosed tag is read, and Tail while a later
		/// hidden run is judged as the closing tag.
		/// </summary>
		private enum CxEditEmbeddingPart
		{
			Unknown,
			Head,
			Body,
			Tail
		}

		/// <summary>
		/// Names the property destination inside an \mcembed group whose text is being captured;
		/// Unknown means no property is open, and ProcessTTEmbeddingPropertyValue and
		/// OnEmbeddingEnd reset it to that.
		/// </summary>
		private enum TTEmbeddingPart
		{
			Unknown, Address, RefId, ObjectClass, ObjectId, Position, RecordId, SpecId,
			Stream, Value, VerticalAlignment, Style, Zone, Zoom
		}

		#endregion

		#region Private fields

		/// <summary>
		/// One entry is pushed per group entry and popped per group exit; in EmbeddingAsIs mode
		/// FixState and UnfixState also push and pop around an embedding.
		/// </summary>
		private readonly Stack<RtfReaderState> _previousStates;
		private RtfReaderState _state = RtfReaderState.Default;
		/// <summary>
		/// Snapshot of the state in force when an embedding started; while _stateFixed is set, the
		/// colour, baseline, decoration and \plain handlers keep any non-default attribute from it.
		/// </summary>
		private RtfReaderState _fixedState;
		private bool _stateFixed;
		/// <summary>
		/// Colour being assembled from \red, \green and \blue, added to _colors at each ';' inside
		/// the colour table and then reset.
		/// </summary>
		private RtfColor _currentColor = RtfColor.Default;

		/// <summary>
		/// Non-null only in EmbeddingAsIs mode between FixState and UnfixState; paragraph and text
		/// events inside the embedding are written to it instead of being raised.
		/// </summary>
		private RtfWriter _embeddingWriter;

		private readonly McStringBuilder _fragmentBuffer;
		/// <summary>
		/// Indexed by the \cf and \cb parameters. Example: {\colortbl;\red255\green0\blue0;} adds
		/// Default at index 0 for the leading ';' and (255,0,0) at index 1, so \cf1 then selects
		/// red.
		/// </summary>
		private readonly List<RtfColor> _colors;
		private readonly RtfColorTable _colorTable;
		private bool _readingColorTable;

		private TTEmbeddingPart _ttEmbeddingPart = RtfReader.TTEmbeddingPart.Unknown;
		/// <summary>
		/// Group level recorded at \mcembed; -1 means no such group is open, which is also the
		/// condition for \v to start a hidden run.
		/// </summary>
		private int _ttEmbeddingGroupLevel = -1;
		/// <summary>
		/// Set when an embedding ends so that the next flush drops one leading space from the text
		/// that follows it.
		/// </summary>
		private bool _needRemoveFollowingSpace;
		private CxEditEmbeddingPart _cxEditEmbeddingPart = RtfReader.CxEditEmbeddingPart.Unknown;

		private RtfEmbedding _embedding;
		private readonly McStringBuilder _embeddingValueBuffer;
		private readonly McStringBuilder _hiddenTextBuffer;

		/// <summary>
		/// The default flags swap overline and strikethrough, so with no other flag \mcol yields
		/// Strikethrough and \strike yields Overline.
		/// </summary>
		private RtfReaderFlags _flags = RtfReaderFlags.SwapOverlineAndStrikethrough;

		/// <summary>
		/// While _fillingCustomsQueue is set, incoming events go into _customsQueue instead of
		/// being processed; _processingCustomsQueue marks the replay so property and group-exit
		/// handlers take their replay paths.
		/// </summary>
		private bool _fillingCustomsQueue;
		private bool _processingCustomsQueue;
		/// <summary>
		/// Holds cloned character and control-word args plus ints, 1 for a group entry and -1 for a
		/// group exit, replayed in arrival order by ProcessCustomsQueue.
		/// </summary>
		private readonly Queue<object> _customsQueue;

		/// <summary>
		/// Index of the last character seen; reused for the space that is moved into the queue when
		/// a hidden run starts.
		/// </summary>
		private int _lastOccuredCharacterIndex;

		/// <summary>
		/// Null until the first accepted \mcfts; FractionTextSize reports Default while it is
		/// unset.
		/// </summary>
		private RtfFractionTextSize? _fractionTextSize = null;

		/// <summary>
		/// True after a paragraph end was raised; the next character or control word raises the
		/// following paragraph's begin. It starts false, so no begin event precedes the first
		/// paragraph.
		/// </summary>
		private bool _paragraphClosed;

		private RtfFeatures _features;

		#endregion

		#region Creation

		public RtfReader(TextReader source) : base(source)
		{
			_previousStates = new Stack<RtfReaderState>();
			_fragmentBuffer = new McStringBuilder();
			_colors = new List<RtfColor>();
			_colorTable = new RtfColorTable(_colors);
			_embeddingValueBuffer = new McStringBuilder();
			_hiddenTextBuffer = new McStringBuilder();
			_customsQueue = new Queue<object>();
			// Built while _features still has its default zero value, so only \par, \plain and
			// \mcfts are registered until Features is assigned.
			this.ControlWordsTable = this.CreateControlWordsTable();
		}

		#endregion

		#region Public properties

		public RtfColorTable ColorTable
		{
			get { return _colorTable; }
		}

		public RtfReaderState State
		{
			get { return _state; }
		}

		public RtfFeatures Features
		{
			get
			{
				return _features;
			}
			set
			{
				// Registered words depend on the feature bits, so any change rebuilds the table;
				// assigning the current value keeps the existing table.
				if (_features != value)
				{
					_features = value;
					this.ControlWordsTable = this.CreateControlWordsTable();
				}
			}
		}

		public RtfReaderFlags Flags
		{
			get { return _flags; }
			set { _flags = value; }
		}

		public RtfFractionTextSize FractionTextSize
		{
			get { return _fractionTextSize.GetValueOrDefault(RtfFractionTextSize.Default); }
		}

		private bool ReadingEmbedding
		{
			get
			{
				// True only with the Embeddings feature and a hidden-run part or an \mcembed
				// property in progress; Process_Embedding uses it to ignore an \mcembed met
				// meanwhile.
				return
					((_features & RtfFeatures.Embeddings) != 0) &&
					((_cxEditEmbeddingPart != RtfReader.CxEditEmbeddingPart.Unknown) ||
					 (_ttEmbeddingPart != RtfReader.TTEmbeddingPart.Unknown));
			}
		}

		#endregion

		#region Events

		public event EventHandler<RtfElementOccuredEventArgs> ElementOccurred;

		/// <summary>
		/// Hook run before the ElementOccurred event, with the same args.
		/// </summary>
		protected virtual void OnElementOccured(RtfElementOccuredEventArgs e)
		{ }

		private void OnElementBeginOccured(RtfElementType elementType, object data)
		{
			// In EmbeddingAsIs mode with an open embedding, a paragraph boundary is written into
			// the embedding's writer, or dropped when there is none, and no event is raised; every
			// other element goes to the hook and then the event.
			if ((elementType == RtfElementType.Paragraph) &&
				((_flags & RtfReaderFlags.EmbeddingAsIs) != 0) && (_embedding != null))
			{
				if (_embeddingWriter != null)
					_embeddingWriter.BeginNewParagraph();
			}
			else
			{
				RtfElementOccuredEventArgs e = new RtfElementOccuredEventArgs(elementType, false, data);
				this.OnElementOccured(e);
				if (ElementOccurred != null)
					ElementOccurred(this, e);
			}
		}

		private void OnElementEndOccured(RtfElementType elementType, object data)
		{
			// Mirror of the begin case: inside an EmbeddingAsIs embedding a paragraph end closes
			// the writer's current paragraph instead of raising an event.
			if ((elementType == RtfElementType.Paragraph) &&
				((_flags & RtfReaderFlags.EmbeddingAsIs) != 0) && (_embedding != null))
			{
				if (_embeddingWriter != null)
					_embeddingWriter.CloseCurrentParagraph();
			}
			else
			{
				RtfElementOccuredEventArgs e = new RtfElementOccuredEventArgs(elementType, true, data);
				this.OnElementOccured(e);
				if (ElementOccurred != null)
					ElementOccurred(this, e);
			}
		}

		public event EventHandler<RtfTextFragmentOccurredEventArgs> TextFragmentOccurred;

		protected virtual void OnTextFragmentOccurred(RtfTextFragmentOccurredEventArgs e)
		{ }

		private void OnTextFragmentOccurred(string textFragment)
		{
			// Inside an EmbeddingAsIs embedding the writer's state is first set from the reader's
			// state and features, so the fragment is written with its formatting; otherwise the
			// hook and the event receive it.
			if (((_flags & RtfReaderFlags.EmbeddingAsIs) != 0) && (_embedding != null))
			{
				if (_embeddingWriter != null)
				{
					_embeddingWriter.State.Set(_state, _features);
					_embeddingWriter.Write(textFragment);
				}
			}
			else
			{
				RtfTextFragmentOccurredEventArgs e = new RtfTextFragmentOccurredEventArgs(textFragment);
				this.OnTextFragmentOccurred(e);
				if (TextFragmentOccurred != null)
					TextFragmentOccurred(this, e);
			}
		}

		#endregion

		#region Static members

		public static RtfReader ForString(string text)
		{
			// A null string is read as empty input.
			return new RtfReader(new StringReader(text != null ? text : String.Empty));
		}

		public static RtfReader ForFile(string path)
		{
			// Any exception while opening the file, such as a missing path, yields null instead of
			// propagating.
			try
			{
				return new RtfReader(new StreamReader(path));
			}
			catch (Exception) { }
			return null;
		}

		private static RtfCharacterOccuredEventArgs CloneCharacterOccuredEventArgs(
			RtfCharacterOccuredEventArgs e)
		{
			// Builds fresh args with the same character and index, so the queued entry is not the
			// instance the parser raised.
			return new RtfCharacterOccuredEventArgs(e.Character, e.Index);
		}

		private static RtfControlWordOccurredEventArgs CloneControlWordOccuredEventArgs(
			RtfControlWordOccurredEventArgs e)
		{
			// The parameter is carried over only when the original had one, so a replayed word
			// reports HasParameter the same way.
			if (e.HasParameter)
				return new RtfControlWordOccurredEventArgs(e.ControlWord, e.Parameter, e.ControlWordMetadata);
			else
				return new RtfControlWordOccurredEventArgs(e.ControlWord, e.ControlWordMetadata);
		}

		#endregion

		#region Control words table parsing

		private RtfControlWordsTable CreateControlWordsTable()
		{
			// Three words are always registered and the rest depend on feature bits;
			// ProcessControlWord ignores any word whose metadata is not of the reader's type or
			// has no processor.
			RtfControlWordsTable controlWords = new RtfControlWordsTable()
			{
				{"par", new RtfReaderControlWordMetadata(RtfControlWordType.Symbol, Process_SpecialCharacter)},
				{"plain", new RtfReaderControlWordMetadata(RtfControlWordType.Flag, Process_ResetTextFormat)},
				{"mcfts", new RtfReaderControlWordMetadata(RtfControlWordType.Value, Process_FractionTextSize)}
			};

			RtfFeatures features = this.Features;
			if ((features & RtfFeatures.BaselineAlignment) != 0)
			{
				controlWords.Add("sub", new RtfReaderControlWordMetadata(RtfControlWordType.Flag, Process_BaselineAlignment));
				controlWords.Add("super", new RtfReaderControlWordMetadata(RtfControlWordType.Flag, Process_BaselineAlignment));
				controlWords.Add("nosupersub", new RtfReaderControlWordMetadata(RtfControlWordType.Flag, Process_BaselineAlignment));
				controlWords.Add("dn", new RtfReaderControlWordMetadata(RtfControlWordType.Value, Process_BaselineAlignment));
				controlWords.Add("up", new RtfReaderControlWordMetadata(RtfControlWordType.Value, Process_BaselineAlignment));
			}

			if ((features & RtfFeatures.Embeddings) != 0)
			{
				// Besides toggling hidden text, \v is what OnControlWordOccurred uses to start and
				// end the hidden runs that may carry embedding tags.
				controlWords.Add("v", new RtfReaderControlWordMetadata(RtfControlWordType.Toggle, Process_HiddenText));
				controlWords.Add("mcembed", new RtfReaderControlWordMetadata(RtfControlWordType.Destination, Process_Embedding));

				// These create the embedding object at the \mcembed group's own level; \mcobj one
				// level deeper is handled as the ObjectId property instead.
				controlWords.Add("mchref", new RtfReaderControlWordMetadata(RtfControlWordType.Flag, Process_TTCreateEmbedding));
				controlWords.Add("mcobj", new RtfReaderControlWordMetadata(RtfControlWordType.Flag, Process_TTCreateEmbedding));
				controlWords.Add("mcref", new RtfReaderControlWordMetadata(RtfControlWordType.Flag, Process_TTCreateEmbedding));
				controlWords.Add("mcspcref", new RtfReaderControlWordMetadata(RtfControlWordType.Flag, Process_TTCreateEmbedding));

				// Property destinations, honoured one level below the \mcembed group; the text
				// read inside becomes the matching embedding field when the group exits.
				controlWords.Add("mcaddress", new RtfReaderControlWordMetadata(RtfControlWordType.Destination, Process_TTEmbeddingProperty));
				controlWords.Add("mcclass", new RtfReaderControlWordMetadata(RtfControlWordType.Destination, Process_TTEmbeddingProperty));
				controlWords.Add("mcid", new RtfReaderControlWordMetadata(RtfControlWordType.Destination, Process_TTEmbeddingProperty));
				controlWords.Add("mcstream", new RtfReaderControlWordMetadata(RtfControlWordType.Destination, Process_TTEmbeddingProperty));
				controlWords.Add("mcval", new RtfReaderControlWordMetadata(RtfControlWordType.Destination, Process_TTEmbeddingProperty));
				controlWords.Add("mcstyle", new RtfReaderControlWordMetadata(RtfControlWordType.Destination, Process_TTEmbeddingProperty));
				controlWords.Add("mcvert", new RtfReaderControlWordMetadata(RtfControlWordType.Destination, Process_TTEmbeddingProperty));
				controlWords.Add("mczoom", new RtfReaderControlWordMetadata(RtfControlWordType.Destination, Process_TTEmbeddingProperty));

				controlWords.Add("mcpos", new RtfReaderControlWordMetadata(RtfControlWordType.Destination, Process_TTEmbeddingProperty));
				controlWords.Add("mcrecord", new RtfReaderControlWordMetadata(RtfControlWordType.Destination, Process_TTEmbeddingProperty));
				controlWords.Add("mcspec", new RtfReaderControlWordMetadata(RtfControlWordType.Destination, Process_TTEmbeddingProperty));
				controlWords.Add("mczone", new RtfReaderControlWordMetadata(RtfControlWordType.Destination, Process_TTEmbeddingProperty));
			}

			if ((features & RtfFeatures.TextDecorations) != 0)
			{
				controlWords.Add("mcol", new RtfReaderControlWordMetadata(RtfControlWordType.Toggle, Process_TextDecoration));
				controlWords.Add("strike", new RtfReaderControlWordMetadata(RtfControlWordType.Toggle, Process_TextDecoration));
				controlWords.Add("shad", new RtfReaderControlWordMetadata(RtfControlWordType.Toggle, Process_TextDecoration));
				controlWords.Add("ul", new RtfReaderControlWordMetadata(RtfControlWordType.Toggle, Process_TextDecoration));
				controlWords.Add("ulnone", new RtfReaderControlWordMetadata(RtfControlWordType.Flag, Process_TextDecoration));
			}

			if ((features & RtfFeatures.Colors) != 0)
			{
				// \colortbl starts table reading, which the next group exit ends; \red, \green and
				// \blue fill the colour being built, while \cb and \cf pick table entries by
				// index.
				controlWords.Add("colortbl", new RtfReaderControlWordMetadata(RtfControlWordType.Destination, Process_Colors));
				controlWords.Add("red", new RtfReaderControlWordMetadata(RtfControlWordType.Value, Process_Colors));
				controlWords.Add("green", new RtfReaderControlWordMetadata(RtfControlWordType.Value, Process_Colors));
				controlWords.Add("blue", new RtfReaderControlWordMetadata(RtfControlWordType.Value, Process_Colors));
				controlWords.Add("cb", new RtfReaderControlWordMetadata(RtfControlWordType.Value, Process_Colors));
				controlWords.Add("cf", new RtfReaderControlWordMetadata(RtfControlWordType.Value, Process_Colors));
			}

			controlWords.Seal();
			return controlWords;
		}

		#endregion

		#region State operations

		private void FixState()
		{
			// In EmbeddingAsIs mode the current state is pushed, formatting restarts from default
			// and a new CxEdit writer opens to record the embedding's content. Otherwise the state
			// is snapshotted once; a repeated call while already fixed keeps the first snapshot.
			if ((_flags & RtfReaderFlags.EmbeddingAsIs) != 0)
			{
				this.SaveCurrentState();
				_state = RtfReaderState.Default;
				_embeddingWriter = new RtfWriter(RtfFormat.CxEdit);
				_embeddingWriter.OpenDocument();
			}
			else if (!_stateFixed)
			{
				_fixedState = _state;
				_stateFixed = true;
			}
		}

		private void UnfixState()
		{
			// Reverses FixState: drops the writer and pops the saved state, or restores the
			// snapshot so formatting changed inside the embedding does not carry past it.
			if ((_flags & RtfReaderFlags.EmbeddingAsIs) != 0)
			{
				_embeddingWriter = null;
				this.RestorePreviousState();
			}
			else
				if (_stateFixed)
				{
					_state = _fixedState;
					_stateFixed = false;
				}
		}

		private void SaveCurrentState()
		{
			_previousStates.Push(_state);
		}

		private void RestorePreviousState()
		{
			// An empty stack leaves the current state unchanged instead of throwing.
			if (_previousStates.Count > 0)
			{
				_state = _previousStates.Pop();
			}
		}

		#endregion

		#region Event processing

		protected override void OnCharacterOccured(RtfCharacterOccuredEventArgs e)
		{
			_lastOccuredCharacterIndex = e.Index;
			// Every character first reopens a closed paragraph. While a hidden run is queued, its
			// characters also collect in _hiddenTextBuffer, which ProcessCxEditEmbedding later
			// parses as an XML tag.
			if (_paragraphClosed)
				this.OpenNewParagraph();
			if (_fillingCustomsQueue)
			{
				_hiddenTextBuffer.Append(e.Character);
				_customsQueue.Enqueue(RtfReader.CloneCharacterOccuredEventArgs(e));
			}
			else
				this.ProcessCharacter(e);
		}

		private void ProcessCharacter(RtfCharacterOccuredEventArgs e)
		{
			char c = e.Character;
			// Line breaks end the paragraph. A ';' while reading the colour table completes one
			// entry and is not text; elsewhere it is ordinary text.
			switch (c)
			{
				case '\n':
				case '\r':
					this.CloseCurrentParagraph();
					break;

				case ';':
					if (_readingColorTable)
					{
						_colors.Add(_currentColor);
						_currentColor = RtfColor.Default;
						return;
					}
					_fragmentBuffer.Append(c);
					break;

				default:
					_fragmentBuffer.Append(c);
					break;
			}
		}

		protected override void OnControlWordOccurred(RtfControlWordOccurredEventArgs e)
		{
			if (_paragraphClosed)
				this.OpenNewParagraph();
			if ((_features & RtfFeatures.Embeddings) != 0)
			{
				// Inside an \mcembed property other than the value, control words are dropped so
				// only the property's text is kept.
				if ((_ttEmbeddingPart != RtfReader.TTEmbeddingPart.Unknown) &&
					(_ttEmbeddingPart != RtfReader.TTEmbeddingPart.Value))
					return;

				// While a hidden run is queued, \v0 ends it and triggers the replay; \plain also
				// clears hidden text, so it ends the run the same way, with a synthetic \v0 queued
				// after it.
				if (_fillingCustomsQueue)
				{
					_customsQueue.Enqueue(RtfReader.CloneControlWordOccuredEventArgs(e));
					if (e.ControlWord == "v")
					{
						if (e.Parameter == 0)
							this.ProcessCustomsQueue();
					}
					else
						if (e.ControlWord == "plain")
						{
							RtfControlWordMetadata metadata = null;
							if (this.ControlWordsTable.TryGetMetadata("v", out metadata))
							{
								_customsQueue.Enqueue(new RtfControlWordOccurredEventArgs("v", 0, metadata));
								this.ProcessCustomsQueue();
							}
						}
				}
				else
				{
					// \v outside an \mcembed group starts a hidden run. A buffered trailing space
					// is moved into the queue, so it replays in place if the run is ordinary
					// hidden text and is dropped with the run's characters if the run is an
					// embedding tag.
					if ((e.ControlWord == "v") && (_ttEmbeddingGroupLevel == -1))
					{
						if (e.Parameter != 0)
						{
							int ix = _fragmentBuffer.Length - 1;
							if ((ix >= 0) && (_fragmentBuffer[ix] == ' '))
							{
								_fragmentBuffer.Remove(ix, 1);
								_customsQueue.Enqueue(new RtfCharacterOccuredEventArgs(' ',
									_lastOccuredCharacterIndex));
							}
							// The first hidden run flushes pending text, fixes the state and is
							// judged as an opening tag; a hidden run met while an embedding body
							// is open is judged as its closing tag.
							if (_cxEditEmbeddingPart == RtfReader.CxEditEmbeddingPart.Unknown)
							{
								this.ProcessFragment(null);
								this.FixState();
								_cxEditEmbeddingPart = RtfReader.CxEditEmbeddingPart.Head;
							}
							else
								if (_cxEditEmbeddingPart == RtfReader.CxEditEmbeddingPart.Body)
									_cxEditEmbeddingPart = RtfReader.CxEditEmbeddingPart.Tail;
							_fillingCustomsQueue = true;
							_customsQueue.Enqueue(RtfReader.CloneControlWordOccuredEventArgs(e));
						}
						// Every \v outside an \mcembed group stops here: the one that turns hidden
						// text on is replayed later from the queue, and a \v0 with no run queued
						// is dropped.
						return;
					}
					else
						if ((e.ControlWord == "mcval") && (this.GroupLevel == _ttEmbeddingGroupLevel + 1))
						{
							this.MustIgnoreText = false;
							_ttEmbeddingPart = RtfReader.TTEmbeddingPart.Value;
							_fillingCustomsQueue = true;
							_customsQueue.Enqueue(1);
							_customsQueue.Enqueue(RtfReader.CloneControlWordOccuredEventArgs(e));
							return;
						}
				}
			}

			this.ProcessControlWord(e);
		}

		private void ProcessControlWord(RtfControlWordOccurredEventArgs e)
		{
			// Dispatches to the processor registered in the control-words table; the word is
			// ignored when its metadata is not an RtfReaderControlWordMetadata or has no
			// processor.
			RtfReaderControlWordMetadata m = e.ControlWordMetadata as RtfReaderControlWordMetadata;
			if (m != null)
			{
				Action<RtfControlWordOccurredEventArgs> p = m.ControlWordProcessor;
				if (p != null)
					p(e);
			}
		}

		protected override void OnEnterGroup()
		{
			// While queuing, a group entry is recorded as 1 so replay pushes the state at the same
			// point.
			if (_fillingCustomsQueue)
				_customsQueue.Enqueue(1);
			else
				this.ProcessEnterGroup();
		}

		private void ProcessEnterGroup()
		{
			this.SaveCurrentState();
		}

		protected override void OnExitGroup()
		{
			if (_fillingCustomsQueue)
			{
				_customsQueue.Enqueue(-1);
				// Leaving the \mcval group stops queuing without replaying; replay waits for the
				// \mcembed group's exit, and text is ignored again meanwhile.
				if ((this.GroupLevel == _ttEmbeddingGroupLevel + 1) && (_ttEmbeddingPart == RtfReader.TTEmbeddingPart.Value))
				{
					_ttEmbeddingPart = RtfReader.TTEmbeddingPart.Unknown;
					_fillingCustomsQueue = false;
					this.MustIgnoreText = true;
				}
			}
			else
				this.ProcessExitGroup();
		}

		private void ProcessExitGroup()
		{
			// Any group exit ends colour-table reading, since the table sits in its own
			// destination group.
			if (_readingColorTable)
				_readingColorTable = false;

			if ((_features & RtfFeatures.Embeddings) != 0)
			{
				// Closing the \mcembed group raises the embedding's begin event (unless
				// EmbeddingAsIs), replays the queued value and ends the embedding; this is skipped
				// during replay so queued exits cannot end it early.
				if (!_processingCustomsQueue && (this.GroupLevel == _ttEmbeddingGroupLevel))
				{
					if ((_embedding != null) && ((_flags & RtfReaderFlags.EmbeddingAsIs) == 0))
						OnElementBeginOccured(RtfElementType.Embedding, _embedding);
					this.ProcessCustomsQueue();
					this.OnEmbeddingEnd();
					this.MustIgnoreText = false;
				}
				else
					if (_ttEmbeddingPart != RtfReader.TTEmbeddingPart.Unknown)
					{
						// Closing a property group stores the captured text into the embedding,
						// and text is ignored again until the next property opens.
						this.ProcessTTEmbeddingPropertyValue();
						this.MustIgnoreText = true;
					}
			}

			// Every group exit pops the state pushed on entry, so formatting changed inside a
			// group reverts when the group ends; text read in the group is flushed first, in the
			// group's format.
			if ((_previousStates.Count > 0) && !_previousStates.Peek().TextFormat.Equals(_state.TextFormat))
				this.ProcessFragment(null);
			this.RestorePreviousState();
		}

		protected override void OnStop()
		{
			// A hidden run still open at the end of input is replayed; otherwise the remaining
			// buffered text is flushed.
			if (_fillingCustomsQueue)
				this.ProcessCustomsQueue();
			else
				this.ProcessFragment(null);
		}

		private void ProcessFragment(string fragment)
		{
			// A null argument flushes _fragmentBuffer, dropping one leading space right after an
			// embedding; an empty buffer produces nothing. Any flush clears the space flag, so it
			// only affects the text immediately after the embedding. A non-null argument is
			// emitted as given and leaves the buffer alone.
			if (fragment == null)
			{
				if (_needRemoveFollowingSpace)
				{
					if ((_fragmentBuffer.Length > 0) && (_fragmentBuffer[0] == ' '))
						_fragmentBuffer.Remove(0, 1);
					_needRemoveFollowingSpace = false;
				}
				fragment = _fragmentBuffer.Text;
				if (String.IsNullOrEmpty(fragment))
					return;
				_fragmentBuffer.Clear();
			}

			// Hidden text is discarded unless HiddenTextAllowed; in the flush case the buffer is
			// already cleared, so that text is lost rather than held back.
			if (_state.TextFormat.TextHidden && ((_flags & RtfReaderFlags.HiddenTextAllowed) == 0))
				return;
			// Text inside an open embedding also accumulates into its Value: fragments "ab" then
			// "cd" leave Value "abcd".
			if (_embedding != null)
			{
				_embeddingValueBuffer.Append(fragment);
				_embedding.Value = _embeddingValueBuffer.Text;
			}
			this.OnTextFragmentOccurred(fragment);
		}

		private void ProcessCustomsQueue()
		{
			_processingCustomsQueue = true;
			// When the run was embedding markup, its characters are discarded and only control
			// words and group markers replay, skipping \v so hidden mode is not turned on.
			// Otherwise every queued event replays as if it had just arrived, \v included, so the
			// run becomes plain hidden text. Queuing stops either way.
			if (this.ProcessCxEditEmbedding())
			{
				while (_customsQueue.Count > 0)
				{
					object o = _customsQueue.Dequeue();
					if (o is RtfControlWordOccurredEventArgs)
					{
						RtfControlWordOccurredEventArgs e = (RtfControlWordOccurredEventArgs)o;
						if (e.ControlWord != "v")
							this.ProcessControlWord(e);
					}
					else
						if (o is int)
						{
							if ((int)o == 1)
								this.ProcessEnterGroup();
							else
								this.ProcessExitGroup();
						}
				}
			}
			else
				while (_customsQueue.Count > 0)
				{
					object o = _customsQueue.Dequeue();
					if (o is RtfCharacterOccuredEventArgs)
						this.ProcessCharacter((RtfCharacterOccuredEventArgs)o);
					else
						if (o is RtfControlWordOccurredEventArgs)
							this.ProcessControlWord((RtfControlWordOccurredEventArgs)o);
						else
							if (o is int)
							{
								if ((int)o == 1)
									this.ProcessEnterGroup();
								else
									this.ProcessExitGroup();
							}
				}
			_fillingCustomsQueue = false;
			_processingCustomsQueue = false;
		}

		#endregion

		#region Control word processors

		private void Process_FractionTextSize(RtfControlWordOccurredEventArgs e)
		{
			// Only the first \mcfts with parameter 0, 1 or 2 takes effect; other values leave it
			// unset, so a later word can still set it.
			if (!this._fractionTextSize.HasValue && e.HasParameter)
			{
				switch (e.Parameter)
				{
					case 0:
						this._fractionTextSize = RtfFractionTextSize.Default;
						break;

					case 1:
						this._fractionTextSize = RtfFractionTextSize.Basic;
						break;

					case 2:
						this._fractionTextSize = RtfFractionTextSize.OneStepLess;
						break;
				}
			}
		}

		private void Process_ResetTextFormat(RtfControlWordOccurredEventArgs e)
		{
			// \plain resets to the default format, but while an embedding's state is fixed it
			// keeps the outer colours, baseline and decorations; text is flushed first only when
			// the format really changes.
			RtfTextFormat defaultTextFormat = RtfTextFormat.Default;
			if (_stateFixed)
			{
				defaultTextFormat.BackgroundColor = _fixedState.TextFormat.BackgroundColor;
				defaultTextFormat.ForegroundColor = _fixedState.TextFormat.ForegroundColor;
				defaultTextFormat.BaselineAlignment = _fixedState.TextFormat.BaselineAlignment;
				defaultTextFormat.TextDecorations = _fixedState.TextFormat.TextDecorations;
			}
			if (!_state.TextFormat.Equals(defaultTextFormat))
				this.ProcessFragment(null);
			_state.TextFormat = defaultTextFormat;
		}

		private void Process_SpecialCharacter(RtfControlWordOccurredEventArgs e)
		{
			if (e.ControlWord == "par")
				this.CloseCurrentParagraph();
		}

		private void Process_BaselineAlignment(RtfControlWordOccurredEventArgs e)
		{
			switch (e.ControlWord)
			{
				case "sub":
					SetBaselineAlignment(RtfBaselineAlignment.Subscript);
					break;

				case "super":
					SetBaselineAlignment(RtfBaselineAlignment.Superscript);
					break;

				case "nosupersub":
					SetBaselineAlignment(RtfBaselineAlignment.Baseline);
					break;

				case "dn":
					if (e.Parameter > 0)
						SetBaselineAlignment(RtfBaselineAlignment.Subscript);
					else
						SetBaselineAlignment(RtfBaselineAlignment.Baseline);
					break;

				case "up":
					if (e.Parameter > 0)
						SetBaselineAlignment(RtfBaselineAlignment.Superscript);
					else
						SetBaselineAlignment(RtfBaselineAlignment.Baseline);
					break;
			}
		}

		private void SetBaselineAlignment(RtfBaselineAlignment alignment)
		{
			// Ignored while an embedding's fixed state has a non-default baseline, so the outer
			// alignment wins; otherwise text is flushed before an actual change.
			if ((!_stateFixed) ||
				(_fixedState.TextFormat.BaselineAlignment ==
				RtfTextFormat.Default.BaselineAlignment))
			{
				if (_state.TextFormat.BaselineAlignment != alignment)
				{
					this.ProcessFragment(null);
					_state.TextFormat.BaselineAlignment = alignment;
				}
			}
		}

		private void Process_Colors(RtfControlWordOccurredEventArgs e)
		{
			switch (e.ControlWord)
			{
				case "colortbl":
					_readingColorTable = true;
					break;
				case "red":
					// In the default unchecked context the cast keeps only the low eight bits, so
					// a parameter of 256 becomes 0.
					SetColorComponent((byte)e.Parameter, 0);
					break;
				case "green":
					SetColorComponent((byte)e.Parameter, 1);
					break;
				case "blue":
					SetColorComponent((byte)e.Parameter, 2);
					break;
				case "cb":
					SetTextBackgroundColor(e.Parameter);
					break;
				case "cf":
					SetTextForegroundColor(e.Parameter);
					break;
			}
		}

		private void SetColorComponent(byte componentValue, int componentType)
		{
			switch (componentType)
			{
				case 0:
					_currentColor.R = componentValue;
					break;
				case 1:
					_currentColor.G = componentValue;
					break;
				case 2:
					_currentColor.B = componentValue;
					break;
			}
		}

		private void SetTextBackgroundColor(int colorIndex)
		{
			// Ignored while the fixed state has a non-default background. Otherwise text is
			// flushed before every accepted change, and an out-of-range or negative index, such as
			// \cb before any table entry exists, falls back to RtfColor.Default.
			if ((!_stateFixed) ||
				(_fixedState.TextFormat.BackgroundColor ==
				RtfTextFormat.Default.BackgroundColor))
			{
				this.ProcessFragment(null);
				if ((colorIndex >= 0) && (colorIndex < _colors.Count))
					_state.TextFormat.BackgroundColor = _colors[colorIndex];
				else
					_state.TextFormat.BackgroundColor = RtfColor.Default;
			}
		}

		private void SetTextForegroundColor(int colorIndex)
		{
			// Same rules as SetTextBackgroundColor, applied to the foreground colour and the fixed
			// state's foreground.
			if ((!_stateFixed) ||
				(_fixedState.TextFormat.ForegroundColor ==
				RtfTextFormat.Default.ForegroundColor))
			{
				this.ProcessFragment(null);
				if ((colorIndex >= 0) && (colorIndex < _colors.Count))
					_state.TextFormat.ForegroundColor = _colors[colorIndex];
				else
					_state.TextFormat.ForegroundColor = RtfColor.Default;
			}
		}

		private static RtfEmbedding CreateEmbeddingFromXml(string xml, out bool isEmpty, out bool closed)
		{
			// Reads only the first element of a hidden run: <a> gives a hyperlink from href, <obj>
			// an object that needs a stream attribute, <ref> a reference by id or else a reference
			// template. Empty input, any other first node, or a parse failure before the embedding
			// is built yields null.
			isEmpty = false;
			closed = false;
			if (String.IsNullOrEmpty(xml))
				return null;
			RtfEmbedding embedding = null;
			try
			{
				using (XmlReader reader = XmlReader.Create(new StringReader(xml)))
				{
					if (!reader.Read())
						return null;
					if (reader.NodeType != XmlNodeType.Element)
						return null;
					string nodeName = reader.Name;
					switch (nodeName)
					{
						case "a":
							embedding = new RtfEmbeddedHyperlink() { Address = reader.GetAttribute("href") };
							break;
						case "obj":
							{
								string classIdString = reader.GetAttribute("class");
								string streamString = reader.GetAttribute("stream");
								if (streamString == null)
									return null;
								string styleString = reader.GetAttribute("style");
								// vert defaults to Bottom and only top or center change it; zoom
								// and style count as set only for the exact string -1.
								VerticalAlignment vertAlignment = VerticalAlignment.Bottom;
								string vertString = reader.GetAttribute("vert");
								switch (vertString)
								{
									case "top":
										vertAlignment = VerticalAlignment.Top;
										break;
									case "center":
										vertAlignment = VerticalAlignment.Center;
										break;
								}
								string zoomString = reader.GetAttribute("zoom");
								embedding = new RtfEmbeddedObject()
								{
									ClassId = classIdString != null ? new Guid(classIdString) : Guid.Empty,
									EncodedStream = streamString,
									Inscribed = (zoomString == "-1"),
									StyleOverridden = (styleString == "-1"),
									VerticalAlignment = vertAlignment
								};
							}
							break;
						case "ref":
							string refIdString = reader.GetAttribute("id");
							if (refIdString != null)
							{
								embedding = new RtfEmbeddedReference()
								{
									Id = UInt32.Parse(refIdString)
								};
							}
							else
							{
								// A missing type attribute or a malformed Guid throws before the
								// assignment, so the catch returns null for this template.
								string classIdString = reader.GetAttribute("class");
								string nodeIdString = reader.GetAttribute("node");
								string typeString = reader.GetAttribute("type");
								string nameString = reader.GetAttribute("name");
								string formulaString = reader.GetAttribute("formula");
								embedding = new RtfEmbeddedReferenceTemplate()
								{
									ClassId = classIdString != null ? new Guid(classIdString) : Guid.Empty,
									NodeId = nodeIdString != null ? new Guid(nodeIdString) : Guid.Empty,
									Formula = formulaString,
									PropertyName = nameString,
									PropertyType = Int32.Parse(typeString)
								};
							}
							break;
						default:
							return null;
					}

					isEmpty = reader.IsEmptyElement;
					// For a non-empty element, the text and end tag are read when they came in
					// the same hidden run, and closed is set.
					if (!isEmpty)
					{
						// An open tag without its end, such as <a href='x'>, makes this Read throw
						// at the end of input; the catch then returns the embedding with closed
						// still false, so the caller expects a body and a closing run.
						if (!reader.Read())
							return embedding;
						if (reader.NodeType == XmlNodeType.Text)
						{
							embedding.Value = reader.HasValue ? reader.Value : String.Empty;
							if (!reader.Read())
								return embedding;
						}
						if (reader.NodeType == XmlNodeType.EndElement)
							closed = true;
					}
				}
			}
			catch { }
			return embedding;
		}

		private void Process_Embedding(RtfControlWordOccurredEventArgs e)
		{
			// Starts an \mcembed group unless an embedding is already being read: pending text is
			// flushed, the group's own text is ignored, its level is recorded for the property and
			// exit checks, and the state is fixed.
			if (!this.ReadingEmbedding)
			{
				this.ProcessFragment(null);
				this.MustIgnoreText = true;
				_ttEmbeddingGroupLevel = this.GroupLevel;
				this.FixState();
			}
		}

		private void Process_TTCreateEmbedding(RtfControlWordOccurredEventArgs e)
		{
			int level = this.GroupLevel;
			// \mcobj one level inside the group is the ObjectId property rather than a new object.
			// Otherwise only the first create word at the group's own level builds the embedding;
			// later ones are ignored.
			if ((level == (_ttEmbeddingGroupLevel + 1)) && (e.ControlWord == "mcobj"))
			{
				this.Process_TTEmbeddingProperty(e);
				return;
			}
			if (_embedding != null)
				return;
			if (level != _ttEmbeddingGroupLevel)
				return;
			switch (e.ControlWord)
			{
				case "mchref":
					_embedding = new RtfEmbeddedHyperlink();
					break;

				case "mcobj":
					_embedding = new RtfEmbeddedObject();
					break;

				case "mcref":
					_embedding = new RtfEmbeddedReference();
					break;

				case "mcspcref":
					_embedding = new RtfEmbeddedSpecPositionReference();
					break;
			}
		}

		private void Process_TTEmbeddingProperty(RtfControlWordOccurredEventArgs e)
		{
			// Outside replay a property is accepted only once an embedding exists and only one
			// level below the \mcembed group; during replay the checks are skipped, which lets the
			// queued \mcval set the Value part again. Text capture is then switched on.
			if (((_embedding == null) || (this.GroupLevel != _ttEmbeddingGroupLevel + 1)) &&
				!_processingCustomsQueue)
				return;

			switch (e.ControlWord)
			{
				case "mcaddress":
					_ttEmbeddingPart = RtfReader.TTEmbeddingPart.Address;
					break;
				case "mcclass":
					_ttEmbeddingPart = RtfReader.TTEmbeddingPart.ObjectClass;
					break;
				case "mcstream":
					_ttEmbeddingPart = RtfReader.TTEmbeddingPart.Stream;
					break;
				case "mcstyle":
					_ttEmbeddingPart = RtfReader.TTEmbeddingPart.Style;
					break;
				case "mcvert":
					_ttEmbeddingPart = RtfReader.TTEmbeddingPart.VerticalAlignment;
					break;
				case "mczoom":
					_ttEmbeddingPart = RtfReader.TTEmbeddingPart.Zoom;
					break;
				case "mcid":
					_ttEmbeddingPart = RtfReader.TTEmbeddingPart.RefId;
					break;
				case "mcobj":
					_ttEmbeddingPart = RtfReader.TTEmbeddingPart.ObjectId;
					break;
				case "mcpos":
					_ttEmbeddingPart = RtfReader.TTEmbeddingPart.Position;
					break;
				case "mcrecord":
					_ttEmbeddingPart = RtfReader.TTEmbeddingPart.RecordId;
					break;
				case "mcspec":
					_ttEmbeddingPart = RtfReader.TTEmbeddingPart.SpecId;
					break;
				case "mczone":
					_ttEmbeddingPart = RtfReader.TTEmbeddingPart.Zone;
					break;
				case "mcval":
					_ttEmbeddingPart = RtfReader.TTEmbeddingPart.Value;
					break;
			}
			this.MustIgnoreText = false;
		}

		private void ProcessTTEmbeddingPropertyValue()
		{
			if (_embedding == null)
				return;
			// The buffer text is stored unaltered into the field named by the current part, only
			// when the embedding type matches; a value that fails Guid or integer parsing leaves
			// the field unchanged. The Value part is emitted as a fragment instead. Buffer and
			// part are reset either way.
			string fragmentTrimmed = _fragmentBuffer.Text;
			switch (_ttEmbeddingPart)
			{
				case RtfReader.TTEmbeddingPart.Address:
					if (_embedding.Type == RtfEmbeddingType.Hyperlink)
						((RtfEmbeddedHyperlink)_embedding).Address = fragmentTrimmed;
					break;
				case RtfReader.TTEmbeddingPart.ObjectClass:
					if (_embedding.Type == RtfEmbeddingType.Object)
					{
						try
						{
							((RtfEmbeddedObject)_embedding).ClassId = new Guid(fragmentTrimmed);
						}
						catch { }
					}
					break;
				case RtfReader.TTEmbeddingPart.Stream:
					if (_embedding.Type == RtfEmbeddingType.Object)
						((RtfEmbeddedObject)_embedding).EncodedStream = fragmentTrimmed;
					break;
				case RtfReader.TTEmbeddingPart.Style:
					if (_embedding.Type == RtfEmbeddingType.Object)
						((RtfEmbeddedObject)_embedding).StyleOverridden = (fragmentTrimmed == "-1");
					break;
				case RtfReader.TTEmbeddingPart.VerticalAlignment:
					if (_embedding.Type == RtfEmbeddingType.Object)
					{
						switch (fragmentTrimmed)
						{
							case "top":
								((RtfEmbeddedObject)_embedding).VerticalAlignment = VerticalAlignment.Top;
								break;
							case "center":
								((RtfEmbeddedObject)_embedding).VerticalAlignment = VerticalAlignment.Center;
								break;
							default:
								((RtfEmbeddedObject)_embedding).VerticalAlignment = VerticalAlignment.Bottom;
								break;
						}
					}
					break;
				case RtfReader.TTEmbeddingPart.Zoom:
					if (_embedding.Type == RtfEmbeddingType.Object)
						((RtfEmbeddedObject)_embedding).Inscribed = (fragmentTrimmed == "-1");
					break;

				case RtfReader.TTEmbeddingPart.RefId:
					if (_embedding.Type == RtfEmbeddingType.Reference)
					{
						try
						{
							((RtfEmbeddedReference)_embedding).Id = UInt32.Parse(fragmentTrimmed);
						}
						catch { }
					}
					break;

				case RtfReader.TTEmbeddingPart.ObjectId:
					if (_embedding.Type == RtfEmbeddingType.SpecPositionReference)
					{
						try
						{
							((RtfEmbeddedSpecPositionReference)_embedding).SpecLeaderId = new Guid(fragmentTrimmed);
						}
						catch { }
					}
					break;

				case RtfReader.TTEmbeddingPart.Position:
					if (_embedding.Type == RtfEmbeddingType.SpecPositionReference)
						((RtfEmbeddedSpecPositionReference)_embedding).Position = fragmentTrimmed;
					break;

				case RtfReader.TTEmbeddingPart.RecordId:
					if (_embedding.Type == RtfEmbeddingType.SpecPositionReference)
					{
						try
						{
							((RtfEmbeddedSpecPositionReference)_embedding).RecordId = Int32.Parse(fragmentTrimmed);
						}
						catch { }
					}
					break;

				case RtfReader.TTEmbeddingPart.SpecId:
					if (_embedding.Type == RtfEmbeddingType.SpecPositionReference)
					{
						try
						{
							((RtfEmbeddedSpecPositionReference)_embedding).SpecObjectId = new Guid(fragmentTrimmed);
						}
						catch { }
					}
					break;

				case RtfReader.TTEmbeddingPart.Zone:
					if (_embedding.Type == RtfEmbeddingType.SpecPositionReference)
						((RtfEmbeddedSpecPositionReference)_embedding).Zone = fragmentTrimmed;
					break;

				case RtfReader.TTEmbeddingPart.Value:
					this.ProcessFragment(fragmentTrimmed);
					break;
			}
			_fragmentBuffer.Clear();
			_ttEmbeddingPart = RtfReader.TTEmbeddingPart.Unknown;
		}

		private void SetTextHidden(bool textHidden)
		{
			// Flushes first so text read before the switch keeps its old hidden flag.
			if (_state.TextFormat.TextHidden == textHidden)
				return;
			this.ProcessFragment(null);
			_state.TextFormat.TextHidden = textHidden;
		}

		private bool ProcessCxEditEmbedding()
		{
			// Judges the hidden run that just ended, consuming _hiddenTextBuffer, and returns true
			// only when the run was embedding markup whose characters must not be replayed.
			string s = _hiddenTextBuffer.Text;
			_hiddenTextBuffer.Clear();
			if (_cxEditEmbeddingPart == RtfReader.CxEditEmbeddingPart.Head)
			{
				bool isEmpty = false;
				bool closed = false;
				RtfEmbedding embedding = CreateEmbeddingFromXml(s, out isEmpty, out closed);
				// A recognised opening tag opens the embedding. A self-closing tag, or one whose
				// text and end tag came in the same run, ends it at once; otherwise visible text
				// up to the closing run forms the body.
				if (embedding != null)
				{
					this.ProcessFragment(null);
					_embedding = embedding;
					if ((_flags & RtfReaderFlags.EmbeddingAsIs) == 0)
						OnElementBeginOccured(RtfElementType.Embedding, _embedding);
					if (closed && !String.IsNullOrEmpty(_embedding.Value))
						this.ProcessFragment(_embedding.Value);
					if (isEmpty | closed)
					{
						_cxEditEmbeddingPart = RtfReader.CxEditEmbeddingPart.Unknown;
						_needRemoveFollowingSpace = true;
						this.OnEmbeddingEnd();
					}
					else
						_cxEditEmbeddingPart = RtfReader.CxEditEmbeddingPart.Body;
					return true;
				}
				else
				{
					// Not an embedding tag: the fixed state is released and the run replays as
					// hidden text.
					_cxEditEmbeddingPart = CxEditEmbeddingPart.Unknown;
					this.UnfixState();
					return false;
				}
			}
			else
			{
				// In Tail the run must equal the closing tag for the embedding's type exactly: a
				// hyperlink needs "</a>", so "</a> " with a trailing space does not match, reading
				// stays in the body and the run replays as hidden text.
				if (_cxEditEmbeddingPart == RtfReader.CxEditEmbeddingPart.Tail)
				{
					string tailText = String.Empty;
					switch (_embedding.Type)
					{
						case RtfEmbeddingType.Hyperlink:
							tailText = "</a>";
							break;
						case RtfEmbeddingType.Object:
							tailText = "</obj>";
							break;
						case RtfEmbeddingType.Reference:
						case RtfEmbeddingType.ReferenceTemplate:
							tailText = "</ref>";
							break;
						// Other embedding types have no closing tag here, so reading stays in the
						// body.
						default:
							_cxEditEmbeddingPart = RtfReader.CxEditEmbeddingPart.Body;
							return false;
					}
					if (s == tailText)
					{
						this.ProcessFragment(null);
						_cxEditEmbeddingPart = RtfReader.CxEditEmbeddingPart.Unknown;
						_needRemoveFollowingSpace = true;
						this.OnEmbeddingEnd();
						return true;
					}
					else
					{
						_cxEditEmbeddingPart = RtfReader.CxEditEmbeddingPart.Body;
						return false;
					}
				}
				else
					return false;
			}
		}

		private void OnEmbeddingEnd()
		{
			// Clears both embedding trackers. For an open embedding, an EmbeddingAsIs writer is
			// closed and its output becomes the Value, RTF when it holds control text and plain
			// Unicode otherwise; the state is then unfixed and the end event raised. The last
			// check unfixes a state fixed with no embedding created, such as an \mcembed group
			// without a create word.
			_cxEditEmbeddingPart = RtfReader.CxEditEmbeddingPart.Unknown;
			_ttEmbeddingGroupLevel = -1;
			_ttEmbeddingPart = RtfReader.TTEmbeddingPart.Unknown;
			if (_embedding != null)
			{
				if (_embeddingWriter != null)
				{
					_embeddingWriter.CloseCurrentParagraph();
					_embeddingWriter.CloseDocument();
					if (_embeddingWriter.ContainsControlText)
						_embedding.Value = _embeddingWriter.RtfText;
					else
						_embedding.Value = _embeddingWriter.UnicodeText;
				}
				this.UnfixState();
				OnElementEndOccured(RtfElementType.Embedding, _embedding);
				_embedding = null;
			}
			_embeddingValueBuffer.Clear();
			if (_stateFixed || (_embeddingWriter != null))
				this.UnfixState();
		}

		private void Process_HiddenText(RtfControlWordOccurredEventArgs e)
		{
			this.SetTextHidden(e.Parameter != 0);
		}

		private void CloseCurrentParagraph()
		{
			// SingleLineOutput suppresses paragraph events entirely. A second close without a
			// reopen does nothing, and pending text is flushed before the end event.
			if (((_flags & RtfReaderFlags.SingleLineOutput) == 0) && !_paragraphClosed)
			{
				this.ProcessFragment(null);
				OnElementEndOccured(RtfElementType.Paragraph, null);
				_paragraphClosed = true;
			}
		}

		private void OpenNewParagraph()
		{
			// Called lazily from the next character or control word, so \par\par raises an end,
			// then a begin and an end for an empty paragraph.
			if (((_flags & RtfReaderFlags.SingleLineOutput) == 0) && _paragraphClosed)
			{
				OnElementBeginOccured(RtfElementType.Paragraph, null);
				_paragraphClosed = false;
			}
		}

		private void Process_TextDecoration(RtfControlWordOccurredEventArgs e)
		{
			switch (e.ControlWord)
			{
				// The mapping depends on flags: with CxFtEditInput and no swap \mcol gives Shadow,
				// with CxFtEditInput and swap \strike gives Shadow, and with CxFtEditOutput \shad
				// gives Strikethrough or Overline depending on the swap flag.
				case "mcol":
					if ((_flags & RtfReaderFlags.SwapOverlineAndStrikethrough) != 0)
						this.TurnTextDecorations(RtfTextDecorations.Strikethrough, e.Parameter != 0);
					else
						if ((_flags & RtfReaderFlags.CxFtEditInput) != 0)
							this.TurnTextDecorations(RtfTextDecorations.Shadow, e.Parameter != 0);
						else
							this.TurnTextDecorations(RtfTextDecorations.Overline, e.Parameter != 0);
					break;

				case "strike":
					if ((_flags & RtfReaderFlags.CxFtEditInput) != 0)
					{
						if ((_flags & RtfReaderFlags.SwapOverlineAndStrikethrough) != 0)
							this.TurnTextDecorations(RtfTextDecorations.Shadow, e.Parameter != 0);
						else
							this.TurnTextDecorations(RtfTextDecorations.Strikethrough, e.Parameter != 0);
					}
					else
						if ((_flags & RtfReaderFlags.SwapOverlineAndStrikethrough) != 0)
							this.TurnTextDecorations(RtfTextDecorations.Overline, e.Parameter != 0);
						else
							this.TurnTextDecorations(RtfTextDecorations.Strikethrough, e.Parameter != 0);
					break;

				case "shad":
					if ((_flags & RtfReaderFlags.CxFtEditOutput) != 0)
					{
						if ((_flags & RtfReaderFlags.SwapOverlineAndStrikethrough) != 0)
							this.TurnTextDecorations(RtfTextDecorations.Strikethrough, e.Parameter != 0);
						else
							this.TurnTextDecorations(RtfTextDecorations.Overline, e.Parameter != 0);
					}
					else
						this.TurnTextDecorations(RtfTextDecorations.Shadow, e.Parameter != 0);
					break;

				case "ul":
					this.TurnTextDecorations(RtfTextDecorations.Underline, e.Parameter != 0);
					break;

				case "ulnone":
					this.TurnTextDecorations(RtfTextDecorations.Underline, false);
					break;
			}
		}

		private void TurnTextDecorations(RtfTextDecorations textDecorations, bool on)
		{
			// Turning a decoration off while fixed drops any bits the fixed state holds, so outer
			// decorations survive. Example: fixed Underline, current Underline|Strikethrough,
			// turning Underline off leaves nothing to clear and returns early. Requests that are
			// already satisfied also return before flushing.
			if (!on && _stateFixed &&
				((_state.TextFormat.TextDecorations & ~textDecorations) !=
				_fixedState.TextFormat.TextDecorations))
				textDecorations = textDecorations & ~_fixedState.TextFormat.TextDecorations;
			if (on && ((_state.TextFormat.TextDecorations & textDecorations) == textDecorations))
				return;
			if (!on && ((~_state.TextFormat.TextDecorations & textDecorations) == textDecorations))
				return;
			ProcessFragment(null);
			if (on)
				_state.TextFormat.TextDecorations |= textDecorations;
			else
				_state.TextFormat.TextDecorations &= ~textDecorations;
		}
		#endregion
	}
}

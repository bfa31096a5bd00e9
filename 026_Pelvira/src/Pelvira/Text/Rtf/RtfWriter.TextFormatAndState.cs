using System;
using System.Drawing;

using Pelvira.Text.Rtf;

namespace Pelvira.Text.Rtf
{
	/// <summary>
	/// Provides a state text format and operations to modify it.
	/// </summary>
	public class RtfWriterTextFormat
	{
		/// <summary>
		/// Defaults applied whenever the document is closed; property setters write here instead of
		/// the current state while Closed.
		/// </summary>
		internal RtfTextFormat _defaults;
		/// <summary>
		/// Value-type snapshot copied whole by RtfWriterState.SaveCurrent and RestorePrevious, so
		/// everything in it must stay copyable by assignment.
		/// </summary>
		internal Data _data;

		internal struct Data
		{
			/// <summary>
			/// Properties requested by callers but not yet written; Fix compares them with
			/// FixedProperties to decide which control words to emit.
			/// </summary>
			public RtfTextFormat CurrentProperties;
			/// <summary>
			/// Properties already written to the output as of the last Fix.
			/// </summary>
			public RtfTextFormat FixedProperties;
			/// <summary>
			/// Font size to restore when text returns to the baseline after a subscript or
			/// superscript shrank it.
			/// </summary>
			public int RegularFontSize;
			/// <summary>
			/// Set by Reset so the next Fix emits \plain before any other control word.
			/// </summary>
			public bool Reset;
		}
		private const int _IndexBaselineOffset = 4;
		private readonly RtfWriter _rtfWriter;
		private RtfWriterDocumentState _documentState;
		/// <summary>
		/// Forces \fs on the first Fix even when the size equals the default, so the output never
		/// depends on the reader's default size.
		/// </summary>
		private bool _bFontSizeHasBeenWrittenAtLeastOnce;
		internal RtfWriterTextFormat(RtfWriter rtfWriter)
		{
			_rtfWriter = rtfWriter;
			_defaults = RtfTextFormat.Default;
			_data = new Data {
				CurrentProperties = _defaults,
				FixedProperties = _defaults,
				RegularFontSize = _defaults.FontSize
			};
		}
		/// <summary>
		/// Baseline alignment
		/// </summary>
		public RtfBaselineAlignment BaselineAlignment
		{
			get
			{
				// Closed means formatting changes apply to the defaults used when the next
				// document opens.
				if (_documentState == RtfWriterDocumentState.Closed)
					return _defaults.BaselineAlignment;
				return _data.CurrentProperties.BaselineAlignment;
			}
			set
			{
				if (_documentState == RtfWriterDocumentState.Closed) {
					_defaults.BaselineAlignment = value;
				} else {
					_data.CurrentProperties.BaselineAlignment = value;
				}
			}
		}
		/// <summary>
		/// Size of the font, in points
		/// </summary>
		public int FontSize
		{
			get
			{
				if (_documentState == RtfWriterDocumentState.Closed)
					return _defaults.FontSize;
				return _data.CurrentProperties.FontSize;
			}
			set
			{
				if (_documentState == RtfWriterDocumentState.Closed)
				{
					_defaults.FontSize = value;
				}
				else
				{
					_data.CurrentProperties.FontSize = value;
				}
			}
		}
		/// <summary>
		/// Text decorations
		/// </summary>
		public RtfTextDecorations TextDecorations
		{
			get
			{
				if (_documentState == RtfWriterDocumentState.Closed)
					return _defaults.TextDecorations;
				return _data.CurrentProperties.TextDecorations;
			}
			set
			{
				if (_documentState == RtfWriterDocumentState.Closed)
				{
					_defaults.TextDecorations = value;
				}
				else
				{
					_data.CurrentProperties.TextDecorations = value;
				}
			}
		}
		/// <summary>
		/// Text hidden flag
		/// </summary>
		public bool TextHidden
		{
			get
			{
				if (_documentState == RtfWriterDocumentState.Closed)
					return _defaults.TextHidden;
				return _data.CurrentProperties.TextHidden;
			}
			set
			{
				if (_documentState == RtfWriterDocumentState.Closed)
				{
					_defaults.TextHidden = value;
				}
				else
				{
					_data.CurrentProperties.TextHidden = value;
				}
			}
		}
		/// <summary>
		/// Text background color
		/// </summary>
		public RtfColor BackgroundColor
		{
			get
			{
				if (_documentState == RtfWriterDocumentState.Closed)
					return _defaults.BackgroundColor;
				return _data.CurrentProperties.BackgroundColor;
			}
			set
			{
				if (_documentState == RtfWriterDocumentState.Closed)
				{
					_defaults.BackgroundColor = value;
				}
				else
				{
					_data.CurrentProperties.BackgroundColor = value;
				}
			}
		}
		/// <summary>
		/// Text foreground color
		/// </summary>
		public RtfColor ForegroundColor
		{
			get
			{
				if (_documentState == RtfWriterDocumentState.Closed)
					return _defaults.ForegroundColor;
				return _data.CurrentProperties.ForegroundColor;
			}
			set
			{
				if (_documentState == RtfWriterDocumentState.Closed)
				{
					_defaults.ForegroundColor = value;
				}
				else
				{
					_data.CurrentProperties.ForegroundColor = value;
				}
			}
		}
		/// <summary>
		/// Serializes properties values modifications to text format.
		/// </summary>
		public void Fix()
		{
			// Only an opened document accepts control words; in any other state pending changes
			// stay in CurrentProperties.
			if (_documentState != RtfWriterDocumentState.Opened)
				return;
			// \plain must precede the differences below, since it clears every character property
			// and the following words rebuild from there.
			if (_data.Reset) {
				_rtfWriter.WriteControlWord("plain");
				_data.Reset = false;
				_data.FixedProperties = RtfTextFormat.Default;
				_bFontSizeHasBeenWrittenAtLeastOnce = false;
			}

			// Modifications of _data.CurrentProperties n'ont pour l'instant jamais pour but de réinitialiser un
			// paramètre, mais d'activer une mise en forme : on ne s'inquiète donc pas de casser le format.
			// En revanche, lors de la fermeture d'un groupe, une nouvelle mise en forme peut être imposée
			// et il est alors nécessaire de repasser au format par défaut.

			// BaselineAlignment
			if (_data.CurrentProperties.BaselineAlignment != _data.FixedProperties.BaselineAlignment)
			{
				bool bIndexChanged = false;
				switch (_rtfWriter.Format)
				{
					// SubSetting is defined as a negative value, SuperSetting as a positive value
					case RtfFormat.Winword:
						switch (_data.CurrentProperties.BaselineAlignment)
						{
							case RtfBaselineAlignment.Baseline:
								if (_data.FixedProperties.BaselineAlignment == RtfBaselineAlignment.Subscript) {
									//baseline settings are always multiples of 2 points only :(
									_rtfWriter.WriteControlWord("dn",0);
								} else {
									_rtfWriter.WriteControlWord("up",0);   
								}
								break;
							case RtfBaselineAlignment.Subscript:
								_rtfWriter.WriteControlWord("dn",_IndexBaselineOffset);
								bIndexChanged = true;
								break;
							case RtfBaselineAlignment.Superscript:
								_rtfWriter.WriteControlWord("up",_IndexBaselineOffset);
								bIndexChanged = true;
								break;
						}

						// If a baseline setting was fixed at the same time as a baseline alignment, 
						// the font size setting follows the baseline alignment specification.
						if (bIndexChanged) {
							// Only a move from the baseline records the regular size; switching
							// directly between subscript and superscript keeps the size already
							// recorded.
							if (_data.FixedProperties.BaselineAlignment==RtfBaselineAlignment.Baseline) {
								_data.RegularFontSize = _data.FixedProperties.FontSize;
								// If the font size wasn't explicitely fixed before we change the baseline 
								// alignment, we set the font size at 3/4 its previous size.
								if (_data.CurrentProperties.FontSize==_data.FixedProperties.FontSize)
									FontSize = (int)Math.Round(_data.RegularFontSize * 0.75);
							}
						} else {
							// Back on the baseline, the regular size comes back unless the caller
							// set another size in the meantime.
							if (_data.CurrentProperties.FontSize==_data.FixedProperties.FontSize)
								FontSize = _data.RegularFontSize;
						}
						break;
					// This format uses the dedicated \sub, \super and \nosupersub words and does
					// not change the font size.
					case RtfFormat.TT:
						switch (_data.CurrentProperties.BaselineAlignment)
						{
							case RtfBaselineAlignment.Baseline:
								_rtfWriter.WriteControlWord("nosupersub");
								break;
							case RtfBaselineAlignment.Subscript:
								_rtfWriter.WriteControlWord("sub");
								bIndexChanged = true;
								break;
							case RtfBaselineAlignment.Superscript:
								_rtfWriter.WriteControlWord("super");
								bIndexChanged = true;
								break;
						}
						break;
				}
				if (bIndexChanged) {
					// Records that the output contains indices once a subscript or superscript has
					// been written.
					_rtfWriter.AddContent(RtfWriterContent.Indices);
				}
			}
			// FontSize
			if (!_bFontSizeHasBeenWrittenAtLeastOnce || (_data.CurrentProperties.FontSize != _data.FixedProperties.FontSize))
			{
				_rtfWriter.WriteControlWord("fs",_data.CurrentProperties.FontSize);
				_bFontSizeHasBeenWrittenAtLeastOnce = true;
			}
			// TextDecorations
			if (_data.CurrentProperties.TextDecorations != _data.FixedProperties.TextDecorations)
			{
				RtfTextDecorations oldValue = _data.FixedProperties.TextDecorations;
				RtfTextDecorations newValue = _data.CurrentProperties.TextDecorations;

				bool bOldOverline = ((oldValue & RtfTextDecorations.Overline) == RtfTextDecorations.Overline);
				bool bNewOverline = ((newValue & RtfTextDecorations.Overline) == RtfTextDecorations.Overline);
				if (bOldOverline != bNewOverline)
				{
					if (bNewOverline)
						_rtfWriter.WriteControlWord("mcol");
					else
						_rtfWriter.WriteControlWord("mcol",0);
				}

				bool bOldStrikethrough = ((oldValue & RtfTextDecorations.Strikethrough) == RtfTextDecorations.Strikethrough);
				bool bNewStrikethrough = ((newValue & RtfTextDecorations.Strikethrough) == RtfTextDecorations.Strikethrough);
				if (bOldStrikethrough != bNewStrikethrough)
				{
					if (bNewStrikethrough)
						_rtfWriter.WriteControlWord("strike");
					else
						_rtfWriter.WriteControlWord("strike",0);
				}
				bool bOldUnderline = ((oldValue & RtfTextDecorations.Underline) == RtfTextDecorations.Underline);
				bool bNewUnderline = ((newValue & RtfTextDecorations.Underline) == RtfTextDecorations.Underline);
				if (bOldUnderline != bNewUnderline)
				{
					if (bNewUnderline)
						_rtfWriter.WriteControlWord("ul");
					else
						_rtfWriter.WriteControlWord("ul",0);
				}
				bool bOldShadow = ((oldValue & RtfTextDecorations.Shadow) == RtfTextDecorations.Shadow);
				bool bNewShadow = ((newValue & RtfTextDecorations.Shadow) == RtfTextDecorations.Shadow);
				if (bOldShadow != bNewShadow)
				{
					if (bNewShadow)
						_rtfWriter.WriteControlWord("shad");
					else
						_rtfWriter.WriteControlWord("shad",0);
				}
			}
			// TextForeground
			if (_data.CurrentProperties.ForegroundColor != _data.FixedProperties.ForegroundColor)
			{
				// Colours are written as indexes obtained from the writer's colour table.
				int color = _rtfWriter.GetColorIndex(_data.CurrentProperties.ForegroundColor);
				_rtfWriter.WriteControlWord("cf",color);
			}
			// TextBackground
			if (_data.CurrentProperties.BackgroundColor != _data.FixedProperties.BackgroundColor)
			{
				int color = _rtfWriter.GetColorIndex(_data.CurrentProperties.BackgroundColor);
				_rtfWriter.WriteControlWord("cb",color);
			}
			// TextHidden
			if (_data.CurrentProperties.TextHidden != _data.FixedProperties.TextHidden)
			{
				if (_data.CurrentProperties.TextHidden)
					_rtfWriter.WriteControlWord("v");
				else
					_rtfWriter.WriteControlWord("v",0);
				
			}
			// Marks everything as written; the next Fix emits only what changes after this point.
			_data.FixedProperties = _data.CurrentProperties;
		}
		/// <summary>
		/// Imports the properties values of an existing text format by overwriting the properties of this instance. 
		/// </summary>
		/// <param name="textFormat">
		/// RtfTextFormat object from which properties values are imported.
		/// </param>
		/// <param name="features">
		/// RtfFeatures used to define the scope of import.
		/// </param>
		public void Set(RtfTextFormat textFormat, RtfFeatures features)
		{
			// Font size and hidden text are never imported, whatever the features flags say.
			if ((features & RtfFeatures.BaselineAlignment) != 0) {
				this.BaselineAlignment = textFormat.BaselineAlignment;
			}
			if ((features & RtfFeatures.TextDecorations) != 0) {
				this.TextDecorations = textFormat.TextDecorations;
			}
			if ((features & RtfFeatures.Colors) != 0) {
				this.BackgroundColor = textFormat.BackgroundColor;
				this.ForegroundColor = textFormat.ForegroundColor;
			}
		}
		/// <summary>
		/// Restores default properties values.
		/// </summary>
		public void Reset()
		{
			// If document is open, sets the flag _data.Reset to true, that is later used by the Fix() 
			// operation to send '\plain' rtf control word.
			// CurrentProperties are actually set to default values, so that rtf control words can be managed 
			// afterwards for tags opening/closing.
			if (_documentState == RtfWriterDocumentState.Opened)
				if (!_data.CurrentProperties.Equals(_defaults)) {
					_data.CurrentProperties = _defaults;
					// Also drops any font size saved from before a subscript or superscript,
					// because \plain resets the size as well.
					_data.RegularFontSize = _defaults.FontSize;
					_data.Reset = true;
				}
		}
		// Restores all collections to their default values
		internal void Purge()
		{
			_data.CurrentProperties = _defaults;
			_data.FixedProperties = _defaults;
			_data.RegularFontSize = _defaults.FontSize;
			_data.Reset = false;
		}
		internal void SetDocumentState(RtfWriterDocumentState newDocumentState)
		{
			if (_documentState != newDocumentState) {
				// Opening starts from the defaults, which may have been changed while the document
				// was closed.
				if (_documentState == RtfWriterDocumentState.Closed
					&& newDocumentState == RtfWriterDocumentState.Opened) {
					_data.CurrentProperties = _defaults;
					_data.FixedProperties = _defaults;
					_data.RegularFontSize = _defaults.FontSize;
					_bFontSizeHasBeenWrittenAtLeastOnce = false;
				}
				_documentState = newDocumentState;
			}
		}
	}

	/// <summary>
	/// Enables to keep the text format and paragraph format unchanged during 
	/// an exploration by dedicated methods, on the model of the Push() and Pop()
	/// operations.
	/// </summary>
	public class RtfWriterState
	{
		struct Data
		{
			public RtfWriterTextFormat.Data TextFormatData;
		}

		private readonly RtfWriter _rtfWriter;
		private RtfWriterTextFormat _textFormat;
		/// <summary>
		/// Restoring a snapshot replaces both current and fixed properties, so the next Fix
		/// compares against what was written when the snapshot was taken.
		/// </summary>
		private readonly System.Collections.Generic.Stack <Data> _previousData;
		RtfWriterDocumentState _documentState;

		internal RtfWriterState(RtfWriter rtfWriter)
		{
			_rtfWriter = rtfWriter;
			_textFormat = new RtfWriterTextFormat(rtfWriter);
			_previousData = new System.Collections.Generic.Stack <Data>();
		}

		/// <summary>
		/// Return the default state
		/// </summary>
		internal RtfReaderState Defaults
		{
			get
			{
				RtfReaderState defaults = new RtfReaderState();
				defaults.TextFormat = this.TextFormat._defaults;
				return defaults;
			}
		}

		/// <summary>
		/// Text format of the actual state
		/// </summary>
		public RtfWriterTextFormat TextFormat
		{
			get
			{
				return _textFormat;
			}
		}
		/// <summary>
		/// Fixes the modifications performed on the properties of the actual state.
		/// </summary>
		public void Fix()
		{
			TextFormat.Fix();
		}
		/// <summary>
		/// Imports the properties values of an existing state by overwriting the properties of this state. 
		/// </summary>
		/// <param name="readerState">
		/// RtfReaderState object from which properties values are imported.
		/// </param>
		/// <param name="features">
		/// RtfFeatures used to define the scope of import.
		/// </param>
		public void Set(RtfReaderState readerState, RtfFeatures features)
		{
			TextFormat.Set(readerState.TextFormat, features);
		}
		// Reinitializes all collections to their default values
		internal void Purge()
		{
			_textFormat.Purge();
		}
		/// <summary>
		/// Restores the state saved by the most recent SaveCurrent() operation.
		/// </summary>
		/// <returns>
		/// Number of available previous states, or -1 if the operation failed.
		/// </returns>
		internal int RestorePrevious()
		{
			if (_previousData.Count > 0) {
				Data data = _previousData.Pop();

				TextFormat._data = data.TextFormatData;

				// Returns the stack depth left after the pop, and -1 when there was nothing to
				// restore; the state is then unchanged.
				return _previousData.Count;
			} else {
				return -1;
			}
		}
		/// <summary>
		/// Save the current state into a stack. The variables kept unchanged until the next call
		/// to RestorePrevious are properties of the text format and the paragraph format.
		/// </summary>
		/// <returns>
		/// Number of available previous states.
		/// </returns>
		internal int SaveCurrent()
		{
			Data data = new Data();
			// Data is a struct holding a struct, so this copies the text format values and later
			// property changes do not affect the snapshot.
			data.TextFormatData = TextFormat._data;

			_previousData.Push(data);

			return _previousData.Count;
		}
		internal void SetDocumentState(RtfWriterDocumentState newDocumentState)
		{
			if (_documentState != newDocumentState) {
				_documentState = newDocumentState;
				TextFormat.SetDocumentState(newDocumentState);
			}
		}
	}
}

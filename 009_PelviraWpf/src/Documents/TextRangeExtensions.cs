/*
 * Extension methods on WPF TextRange turn a FlowDocument selection into RTF and plain Unicode
 * text, put that text on the clipboard, widen a selection so it covers whole embeddings, and query
 * or toggle decorations and baseline alignment. GetText walks the selection one context position
 * at a time and acts on each position's parent element: Paragraph, McEmbeddingRun or Run. A
 * private WriterData carries the RtfWriter, the document's default colors, the selection bounds
 * and an open-embedding flag through the SetRunFormatToWriter and WriteRun helpers for the length
 * of one call. CopyToClipboard is built on GetText, and ToggleTextDecorations uses
 * IsTextDecorationsSet to choose between adding and removing.
 */
namespace Pelvira.Wpf.Documents
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Documents;
    using System.Windows.Media;
    using Pelvira.DatabaseServices;
    using Pelvira.Text.Rtf;
    using RECT = System.Drawing.Rectangle;

    public static class TextRangeExtensions
    {
        /// <summary>
        /// Produces both renderings in one pass; a null or empty range returns empty strings and
        /// false.
        /// </summary>
        public static void GetText(this TextRange textRange, WriterArgs args, out string rtfText, out string unicodeText, out bool containsControlText)
        {
            // The outputs are assigned before the early return so callers always receive defined
            // values.
            rtfText = string.Empty;
            unicodeText = string.Empty;
            containsControlText = false;

            if (textRange == null || textRange.IsEmpty)
                return;

            TextPointer start = textRange.Start;
            TextPointer end = textRange.End;

            // White and black are the fallback defaults, replaced below by the document's own
            // brushes; run colors equal to these defaults are later written as RtfColor.Default.
            WriterData writerData = new WriterData()
            {
                DefaultBackgroundColor = Colors.White,
                DefaultForegroundColor = Colors.Black,
                RtfWriter = new RtfWriter(args.OutputFormat)
                {
                    FractionTextSize = args.FractionTextSize
                },
                SelectionStart = start,
                SelectionEnd = end,
                SwapOverlineAndStrikethrough = args.SwapOverlineAndStrikethrough
            };

            FlowDocument document = start.GetDocument();
            if (document != null)
            {
                // Only solid brushes count, so a gradient or image background keeps the
                // white/black fallback.
                SolidColorBrush brush = document.Background as SolidColorBrush;
                if (brush != null)
                    writerData.DefaultBackgroundColor = brush.Color;

                brush = document.Foreground as SolidColorBrush;
                if (brush != null)
                    writerData.DefaultForegroundColor = brush.Color;
            }

            // OpenDocument must come before any write, and CloseDocument must run before RtfText
            // and UnicodeText are read below.
            writerData.RtfWriter.OpenDocument();

            TextPointer p = start;
            // Each step moves to the next element edge or text boundary; the position equal to end
            // is not processed.
            while (p != null && p.CompareTo(end) < 0)
            {
                // A Backward ElementStart context means p sits just inside an opening tag, and a
                // Forward ElementEnd context means p sits just before a closing tag, so paragraph
                // begin and close calls are emitted only at edges reached inside the walked span.
                TextPointerContext startPointerContext = p.GetPointerContext(LogicalDirection.Backward);
                TextPointerContext endPointerContext = p.GetPointerContext(LogicalDirection.Forward);
                DependencyObject parent = p.Parent;
                if (parent is Paragraph)
                {
                    if (startPointerContext == TextPointerContext.ElementStart)
                    {
                        writerData.RtfWriter.BeginNewParagraph();
                    }
                    if (endPointerContext == TextPointerContext.ElementEnd)
                    {
                        writerData.RtfWriter.CloseCurrentParagraph();
                    }
                }
                else if (parent is McEmbeddingRun)
                {
                    McEmbeddingRun mcEmbeddingRun = (McEmbeddingRun)parent;
                    if (!string.IsNullOrEmpty(mcEmbeddingRun.Text))
                    {
                        bool emdeddingReference = false;
                        // An embedding is written as a unit only when p is at the start of its
                        // first run and its last run ends at or before the selection end; an
                        // embedding cut by either selection edge falls through and its text is
                        // written like ordinary run text.
                        if (startPointerContext == TextPointerContext.ElementStart &&
                            mcEmbeddingRun.PreviousRun == null &&
                            mcEmbeddingRun.GetLastRun().ContentEnd.CompareTo(end) <= 0)
                        {
                            RtfEmbedding rtfEmbedding = mcEmbeddingRun.Embedding;
                            if (rtfEmbedding is RtfEmbeddedReference)
                            {
                                RtfEmbeddedReference rtfEmbeddedReference = (RtfEmbeddedReference)rtfEmbedding;
                                ReferenceInfo info;
                                string value = string.Empty;
                                // The reference is resolved for args.TargetObjectId and its value
                                // is stored on the embedding before writing; if lookup fails,
                                // emdeddingReference stays false and the run's text is written
                                // instead.
                                if (rtfEmbeddedReference.GetReferenceInfo(args.TargetObjectId, out info) &&
                                    info.GetValue(args.TargetObjectId, out value))
                                {
                                    rtfEmbeddedReference.Value = value;

                                    SetRunFormatToWriter(writerData, mcEmbeddingRun);
                                    emdeddingReference = writerData.RtfWriter.WriteEmbedding(rtfEmbeddedReference);
                                }
                            }
                            else
                            {
                                // The flag stays set until the last run of this embedding is
                                // reached, so every run in between is written inside the open
                                // embedding.
                                writerData.WritingEmbedding = true;

                                if (mcEmbeddingRun.BaselineAlignment != mcEmbeddingRun.OriginalBaselineAlignment)
                                {
                                    writerData.RtfWriter.State.TextFormat.BaselineAlignment =
                                        ConvertBaselineAlignment(mcEmbeddingRun.BaselineAlignment);
                                }

                                SetRunFormatToWriter(writerData, mcEmbeddingRun);
                                writerData.RtfWriter.BeginEmbedding(rtfEmbedding);
                            }
                        }
                        if (emdeddingReference)
                        {
                            // The position jumps past the whole embedding so its display text is
                            // not also written, and continue skips the normal advance at the
                            // bottom of the loop.
                            p = mcEmbeddingRun.GetLastRunEndPosition();
                            continue;
                        }
                        else
                        {
                            // Decorative runs are kept out of the output; Forward Text means p is
                            // at the start of the run's text, so each run is written once.
                            if (endPointerContext == TextPointerContext.Text && !mcEmbeddingRun.IsDecorative)
                            {
                                WriteRun(writerData, mcEmbeddingRun);
                            }
                            // NextRun being null identifies the embedding's final run, so
                            // CloseEmbedding pairs with the single BeginEmbedding above.
                            if (writerData.WritingEmbedding && endPointerContext == TextPointerContext.ElementEnd && mcEmbeddingRun.NextRun == null)
                            {
                                writerData.WritingEmbedding = false;
                                writerData.RtfWriter.CloseEmbedding();
                            }
                        }
                    }
                }
                else if (parent is Run)
                {
                    Run run = (Run)parent;
                    // A Run is visited at both its content start and its content end, but only the
                    // start position faces Text, so its text is written once.
                    if (endPointerContext == TextPointerContext.Text && !string.IsNullOrEmpty(run.Text))
                    {
                        WriteRun(writerData, run);
                    }
                }

                p = p.GetNextContextPosition(LogicalDirection.Forward);
            }

            writerData.RtfWriter.CloseDocument();

            containsControlText = writerData.RtfWriter.ContainsControlText;
            rtfText = writerData.RtfWriter.RtfText;
            unicodeText = writerData.RtfWriter.UnicodeText;
        }

        /// <summary>
        /// Copies nothing for a null or empty range. Unicode and ANSI text are always placed on the
        /// clipboard, but RTF is added only when the writer reported control text.
        /// </summary>
        public static void CopyToClipboard(this TextRange textRange, WriterArgs args)
        {
            if (textRange == null || textRange.IsEmpty)
                return;

            string rtfText = string.Empty;
            string unicodeText = string.Empty;
            bool containsControlText = false;
            textRange.GetText(args, out rtfText, out unicodeText, out containsControlText);

            DataObject dataObject = new DataObject();
            if (containsControlText)
            {
                dataObject.SetText(rtfText, TextDataFormat.Rtf);
            }
            dataObject.SetText(unicodeText, TextDataFormat.UnicodeText);
            dataObject.SetText(unicodeText, TextDataFormat.Text);

            // Passing true keeps the data on the clipboard after the application exits; any
            // exception from the clipboard call is discarded, so a failed copy is silent.
            try
            {
                Clipboard.SetDataObject(dataObject, true);
            }
            catch
            { }
        }

        /// <summary>
        /// Moves each selection endpoint that WithinEmbedding reports as lying in embedding text
        /// out to the embedding's outer edge, the start of its first run or the end of its last
        /// run, and returns whether either end moved. Select is called once, with both final
        /// endpoints.
        /// </summary>
        public static bool EmbraceEmbeddings(this TextRange textRange)
        {
            if (textRange == null)
                return false;

            TextPointer start = textRange.Start;
            TextPointer end = textRange.End;
            bool changed = false;

            TextPointerContext context = TextPointerContext.None;
            McEmbeddingRun run = textRange.Start.WithinEmbedding(out context);
            if (run != null && context == TextPointerContext.Text)
            {
                start = run.GetFirstRun().ElementStart;
                changed = true;
            }

            context = TextPointerContext.None;
            run = textRange.End.WithinEmbedding(out context);
            if (run != null && context == TextPointerContext.Text)
            {
                end = run.GetLastRun().ElementEnd;
                changed = true;
            }

            if (changed)
                textRange.Select(start, end);

            return changed;
        }

        /// <summary>
        /// GetPropertyValue returns UnsetValue when the range mixes alignments, which counts as
        /// containing indices; a uniform value counts only when it is not Baseline, so any
        /// alignment other than Baseline (Top as well as Subscript or Superscript) returns true.
        /// </summary>
        public static bool ContainsIndices(this TextRange textRange)
        {
            if (textRange == null)
                return false;

            object baselineAlignment = textRange.GetPropertyValue(Inline.BaselineAlignmentProperty);
            if (baselineAlignment == DependencyProperty.UnsetValue ||
                baselineAlignment is BaselineAlignment && (BaselineAlignment)baselineAlignment != BaselineAlignment.Baseline)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True only if every Run in the range carries every requested decoration; the first miss
        /// returns false. A range with no Run positions returns false because result is never set.
        /// The loop uses &lt;= so a run beginning exactly at end is checked too.
        /// </summary>
        public static bool IsTextDecorationsSet(this TextRange textRange, TextDecorationCollection textDecorations)
        {
            if (textRange == null || textDecorations == null || textDecorations.Count == 0)
                return false;

            bool result = false;
            TextPointer end = textRange.End;
            for (TextPointer p = textRange.Start;
                 p != null && p.CompareTo(end) <= 0;
                 p = p.GetNextContextPosition(LogicalDirection.Forward))
            {
                TextPointerContext startPointerContext = p.GetPointerContext(LogicalDirection.Backward);
                TextPointerContext endPointerContext = p.GetPointerContext(LogicalDirection.Forward);
                DependencyObject parent = p.Parent;
                if (parent is Run)
                {
                    TextDecorationCollection runTextDecorations = ((Run)parent).TextDecorations;
                    foreach (TextDecoration textDecoration in textDecorations)
                    {
                        // For embedding runs, underline is judged by the IsUnderlined flag, not by
                        // their TextDecorations collection.
                        if (parent is McEmbeddingRun && TextDecorations.Underline.Contains(textDecoration))
                        {
                            if (((McEmbeddingRun)parent).IsUnderlined)
                                continue;
                            return false;
                        }
                        if (!runTextDecorations.Contains(textDecoration))
                            return false;
                    }
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Applies one direction to the whole range: if any run lacks a requested decoration, every
        /// decoration is added everywhere; otherwise every decoration is removed. Example: one
        /// underlined run and one plain run give IsTextDecorationsSet false, so underline is added
        /// to the plain run and the other run is left unchanged.
        /// </summary>
        public static void ToggleTextDecorations(this TextRange textRange, TextDecorationCollection textDecorations)
        {
            if (textRange == null || textDecorations == null || textDecorations.Count == 0)
                return;

            bool value = !textRange.IsTextDecorationsSet(textDecorations);

            TextPointer end = textRange.End;
            for (TextPointer p = textRange.Start; p != null && p.CompareTo(end) < 0; p = p.GetNextContextPosition(LogicalDirection.Forward))
            {
                TextPointerContext startPointerContext = p.GetPointerContext(LogicalDirection.Backward);
                TextPointerContext endPointerContext = p.GetPointerContext(LogicalDirection.Forward);
                DependencyObject parent = p.Parent;
                if (parent is Run)
                {
                    Run run = (Run)parent;
                    bool haveChanges = false;
                    // A new collection is built and applied through ApplyPropertyValue rather than
                    // editing the run's current collection in place.
                    TextDecorationCollection runTextDecorations = new TextDecorationCollection(run.TextDecorations);
                    foreach (TextDecoration textDecoration in textDecorations)
                    {
                        if (value)
                        {
                            if (!runTextDecorations.Contains(textDecoration))
                            {
                                runTextDecorations.Add(textDecoration);
                                haveChanges = true;
                            }
                        }
                        else
                        {
                            if (runTextDecorations.Contains(textDecoration))
                            {
                                runTextDecorations.Remove(textDecoration);
                                haveChanges = true;
                            }
                        }
                    }

                    if (haveChanges)
                    {
                        // The sub-range starts at p unless p is just inside the run's opening tag,
                        // and ends at whichever comes first, the selection end or the run end.
                        // Applying to this sub-range lets WPF split the run, so text outside the
                        // selection keeps its old decorations.
                        TextPointer startPosition = (startPointerContext != TextPointerContext.ElementStart) ? p : run.ContentStart;
                        TextPointer endPosition = (end.CompareTo(run.ContentEnd) < 0) ? end : run.ContentEnd;
                        TextRange newTextRange = new TextRange(startPosition, endPosition);
                        newTextRange.ApplyPropertyValue(Inline.TextDecorationsProperty, runTextDecorations);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when the position is null or its text does not live in a FlowDocument.
        /// </summary>
        private static FlowDocument GetDocument(this TextPointer position)
        {
            if (position == null)
                return null;

            TextPointer documentStart = position.DocumentStart;
            if (documentStart == null)
                return null;

            return documentStart.Parent as FlowDocument;
        }

        /// <summary>
        /// Overwrites baseline, colors and decorations on the writer's shared State.TextFormat, so
        /// each call fully replaces the previous run's format. Colors equal to the document
        /// defaults become RtfColor.Default; for example, with a black default, a red brush yields
        /// RtfColor(255,0,0) while a black brush yields Default.
        /// </summary>
        private static void SetRunFormatToWriter(WriterData writerData, Run run)
        {
            if (writerData == null || run == null)
                return;
            
            RtfWriterTextFormat writerFormat = writerData.RtfWriter.State.TextFormat;
            
            writerFormat.BaselineAlignment = ConvertBaselineAlignment(run.BaselineAlignment);

            SolidColorBrush runBrush = run.Background as SolidColorBrush;
            if (runBrush != null && runBrush.Color != writerData.DefaultBackgroundColor)
            {
                Color runColor = runBrush.Color;
                writerFormat.BackgroundColor = new RtfColor(runColor.R, runColor.G, runColor.B);
            }
            else
            {
                writerFormat.BackgroundColor = RtfColor.Default;
            }

            if (run is McEmbeddingRun)
            {
                // Embedding runs take their foreground from their own RtfColor; Color.FromRgb sets
                // alpha to 255, so only the RGB values are compared with the default.
                RtfColor runRtfColor = ((McEmbeddingRun)run).ForegroundColor;
                if (Color.FromRgb(runRtfColor.R, runRtfColor.G, runRtfColor.B) != writerData.DefaultForegroundColor)
                {
                    writerFormat.ForegroundColor = runRtfColor;
                }
                else
                {
                    writerFormat.ForegroundColor = RtfColor.Default;
                }
            }
            else
            {
                runBrush = run.Foreground as SolidColorBrush;
                if (runBrush != null && runBrush.Color != writerData.DefaultForegroundColor)
                {
                    Color runColor = runBrush.Color;
                    writerFormat.ForegroundColor = new RtfColor(runColor.R, runColor.G, runColor.B);
                }
                else
                {
                    writerFormat.ForegroundColor = RtfColor.Default;
                }
            }
            
            // With SwapOverlineAndStrikethrough set, a strikethrough is written as OverLine and an
            // overline as StrikeThrough. An underline in an embedding run's collection is ignored,
            // and its IsUnderlined flag decides instead.
            RtfTextDecorations textDecorations = RtfTextDecorations.None;
            TextDecorationCollection runDecorationCollection = run.TextDecorations;
            if (runDecorationCollection != null)
            {
                foreach (TextDecoration textDecoration in runDecorationCollection)
                {
                    switch (textDecoration.Location)
                    {
                        case TextDecorationLocation.OverLine:
                            textDecorations |= writerData.SwapOverlineAndStrikethrough ? RtfTextDecorations.StrikeThrough : RtfTextDecorations.OverLine;
                            break;
                        case TextDecorationLocation.Strikethrough:
                            textDecorations |= writerData.SwapOverlineAndStrikethrough ? RtfTextDecorations.OverLine : RtfTextDecorations.StrikeThrough;
                            break;
                        case TextDecorationLocation.Underline:
                            if (!(run is McEmbeddingRun))
                                textDecorations |= RtfTextDecorations.UnderLine;
                            break;
                    }
                }
            }
            if (run is McEmbeddingRun && ((McEmbeddingRun)run).IsUnderlined)
                textDecorations |= RtfTextDecorations.UnderLine;
            writerFormat.TextDecorations = textDecorations;
        }

        /// <summary>
        /// Trims the text to the selection when a selection edge lies inside this run. Example: run
        /// "Hello" with the selection starting after "H" writes "ello"; with both edges inside,
        /// only the text between them is written.
        /// </summary>
        private static void WriteRun(WriterData writerData, Run run)
        {
            SetRunFormatToWriter(writerData, run);
            TextPointer start = null;
            TextPointer end = null;
            if (writerData.SelectionStart.Parent == run)
            {
                start = writerData.SelectionStart;
                end = run.ContentEnd;
            }
            if (writerData.SelectionEnd.Parent == run)
            {
                if (start == null)
                    start = run.ContentStart;
                end = writerData.SelectionEnd;
            }
            string text = null;
            if (start != null)
                text = new TextRange(start, end).Text;
            else
                text = run.Text;
            writerData.RtfWriter.Write(text);
        }

        /// <summary>
        /// Every alignment other than Subscript or Superscript, including Top and Center, maps to
        /// Baseline.
        /// </summary>
        private static RtfBaselineAlignment ConvertBaselineAlignment(BaselineAlignment bla)
        {
            switch (bla)
            {
                case BaselineAlignment.Subscript:
                    return RtfBaselineAlignment.Subscript;
                case BaselineAlignment.Superscript:
                    return RtfBaselineAlignment.Superscript;
            }

            return RtfBaselineAlignment.Baseline;
        }

        /// <summary>
        /// Per-call state shared between GetText and its helpers; a new instance is created for
        /// each GetText call.
        /// </summary>
        private class WriterData
        {
            public Color DefaultBackgroundColor;
            public Color DefaultForegroundColor;
            public RtfWriter RtfWriter;
            /// <summary>
            /// True between BeginEmbedding and CloseEmbedding for a non-reference embedding.
            /// </summary>
            public bool WritingEmbedding;
            public TextPointer SelectionStart;
            public TextPointer SelectionEnd;
            public bool SwapOverlineAndStrikethrough;
        }

        /// <summary>
        /// Caller options: OutputFormat and FractionTextSize configure the RtfWriter,
        /// TargetObjectId resolves reference embeddings, and the swap flag exchanges overline and
        /// strikethrough on output.
        /// </summary>
        public struct WriterArgs
        {
            public RtfFormat OutputFormat;
            public McObjectId TargetObjectId;
            public bool SwapOverlineAndStrikethrough;
            public RtfFractionTextSize FractionTextSize;
        }
    }
}

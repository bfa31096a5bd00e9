/*
 * A tree item for one occurrence of an array feature, addressed by a two-part ElementIndex. The
 * occurrence at (0, 0) is handled through the source items: highlighting it highlights each item
 * in the parent's source items folder, and it shows as suppressed only when the whole feature is.
 * Other occurrences highlight through the ArrayFeature and take their suppressed flag from it.
 */
using Pelvira;
using System.Collections.Generic;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    /// <summary>
    /// View model for a occurrence element of an array feature.
    /// </summary>
    public class OccurrenceTreeItemViewModel : VirtualObjectTreeItemViewModel
    {
        /// <summary>
        /// Private, so every instance is built through the public constructor and carries an index.
        /// </summary>
        private OccurrenceTreeItemViewModel()
        {
            CanHaveItems = false;
            ImageIndex = ImageIndex.TI_Occurrence;
            Name = Resources.OccurrenceTreeItemName;
        }

        public OccurrenceTreeItemViewModel(ArrayFeature.ElementIndex index) : this()
        {
            Index = index;
        }

        public ArrayFeature.ElementIndex Index { get; private set; }

        /// <summary>
        /// Only (0, 0) counts as first; (0, 1) and (1, 0) are ordinary occurrences.
        /// </summary>
        public bool IsFirst { get { return Index.Index1 == 0 && Index.Index2 == 0; } }

        public ArrayFeature GetArrayFeature()
        {
            ArrayFeatureTreeItemViewModel arrFeatureItem = Parent as ArrayFeatureTreeItemViewModel;
            if (arrFeatureItem == null)
                return null;

            return arrFeatureItem.GetObjectOfType<ArrayFeature>();
        }

        public override void HighlightObject()
        {
            if (IsFirst)
            {
                HighlightFirst(true);
                return;
            }

            ArrayFeature feature = GetArrayFeature();
            if (feature != null)
                feature.HighlightElement(Index);
        }

        public override void UnhighlightObject()
        {
            if (IsFirst)
            {
                HighlightFirst(false);
                return;
            }

            ArrayFeature feature = GetArrayFeature();
            if (feature == null)
                return;

            // re-highlight everything else
            // array feature doesn't support clearing highlighting for one element
            var indices = feature.GetHighlightedElementsIndices();
            // Example: with elements (0, 1), (1, 1) and (2, 1) highlighted, unhighlighting (1, 1)
            // clears all of them and highlights (0, 1) and (2, 1) again.
            indices.Remove(Index);

            feature.UnhighlightAllElements();

            foreach (var i in indices)
                feature.HighlightElement(i);
        }

        /// <summary>
        /// When no ArrayFeature resolves, the suppression flags keep their previous values.
        /// </summary>
        protected override void UpdateStateOverride()
        {
            base.UpdateStateOverride();

            ArrayFeature feature = GetArrayFeature();
            if (feature == null)
                return;

            // While the whole feature is suppressed, unsuppressing a single occurrence is flagged
            // as not safe.
            ObjectCanBeSafelyUnsuppressed = !feature.IsSuppressed;

            if (feature.IsSuppressed)
                ObjectIsSuppressed = true;
            else if (IsFirst)
                ObjectIsSuppressed = false;
            else
                ObjectIsSuppressed = feature.IsElementSuppressed(Index);
        }

        /// <summary>
        /// Casting Parent requires it to be an ArrayFeatureTreeItemViewModel. On unhighlight,
        /// source items that are themselves selected keep their highlight.
        /// </summary>
        private void HighlightFirst(bool highlight)
        {
            // have to highlight each item individually
            if (IsFirst && Parent != null)
            {
                foreach (var i in ((ArrayFeatureTreeItemViewModel)Parent).SourceItemsFolder.Items)
                {
                    if (i is VirtualObjectTreeItemViewModel)
                    {
                        VirtualObjectTreeItemViewModel virtObjItem = (VirtualObjectTreeItemViewModel)i;

                        if (highlight)
                            virtObjItem.HighlightObject();
                        else if (!virtObjItem.IsSelected)
                            virtObjItem.UnhighlightObject();
                    }
                }
            }
        }
    }
}

/*
 * Orders tree items by how well their uppercased ItemName fits a filter, lower score first, with
 * ties broken by the items' own CompareTo. SetFilter must run first; it stores the filter
 * uppercased without '*'. Scoring runs a forward and a backward pass over the name. A contiguous
 * run of the whole filter pushes a score toward int.MinValue, so such items sort ahead of
 * scattered matches.
 */
using System;
using System.Collections;

using VelveNix.ViewModels.General;

namespace VelveNix.Helpers
{
    class TreeItemViewModelComparer : IComparer
    {
        private string filterString;

        public void SetFilter(string _filterString)
        {
            // A null filter would throw in the foreach. An empty or all-'*' filter makes every
            // score 0, so ordering falls to CompareTo.
            filterString = "";
            foreach (char ch in _filterString)
                if (ch != '*')
                    filterString += char.ToUpper(ch);
        }

        private int ScoreStringByFilter(string value)
        {
            if (string.IsNullOrEmpty(filterString))
            {
                return 0;
            }

            // Forward pass: matchedCharStart walks the filter as a subsequence, score counts each
            // run of gap characters before the next filter char, and i tracks a contiguous run.
            // Spaces and hyphens are skipped and don't break that run.
            int matchedCharStart = 0;
            int matchedCharEnd = filterString.Length - 1;

            bool intervalStart = false;

            int score = 0;
            int scoreReversed = 0;

            int i = 0;

            foreach (char ch in value)
            {
                if (ch == ' ')
                {
                    continue;
                }
                if (ch == '-')
                {
                    // A hyphen before any filter char has matched resets the gap count and the
                    // interval state.
                    if (matchedCharStart == 0)
                    {
                        intervalStart = false;
                        score = 0;
                    }
                    continue;
                }

                if (ch == filterString[i])
                {
                    i++;
                    if (i == filterString.Length)
                    {
                        // On a full contiguous match, the gap count plus int.MinValue becomes a
                        // large negative value and the pass stops.
                        score += int.MinValue;
                        break;
                    }
                }
                else
                {
                    i = 0;
                }

                if (matchedCharStart < filterString.Length)
                {
                    if (ch == filterString[matchedCharStart])
                    {
                        matchedCharStart++;
                        intervalStart = false;
                    }
                    else if (!intervalStart)
                    {
                        intervalStart = true;
                        score++;
                    }
                }
            }

            // The backward pass mirrors the forward one from the last character, using
            // matchedCharEnd and scoreReversed; intervalStart carries over from the forward pass.
            i = filterString.Length - 1;
            int j;
            for (j = value.Length - 1; j >= 0; j--)
            {
                char ch = value[j];

                if (ch == ' ')
                {
                    continue;
                }
                if (ch == '-')
                {
                    if (matchedCharEnd == filterString.Length - 1)
                    {
                        intervalStart = false;
                        scoreReversed = 0;
                    }
                    continue;
                }

                if (ch == filterString[i])
                {
                    i--;
                    if (i == -1)
                    {
                        scoreReversed += int.MinValue;
                        break;
                    }
                }
                else
                {
                    i = filterString.Length - 1;
                }

                if (matchedCharEnd >= 0)
                {
                    if (ch == filterString[matchedCharEnd])
                    {
                        matchedCharEnd--;
                        intervalStart = false;
                    }
                    else if (!intervalStart)
                    {
                        intervalStart = true;
                        scoreReversed++;
                    }
                }
            }

            // Example with filter "AB": "AB" makes both passes int.MinValue and returns
            // int.MinValue; "XAB" returns int.MinValue + 1; "AXB" has one gap each way and returns
            // 2.
            if (score == int.MinValue && scoreReversed == int.MinValue)
            {
                return int.MinValue;
            }

            return (score > scoreReversed ? scoreReversed : score) + 1;
        }

        public int Compare(object x, object y)
        {
            try
            {
                TreeItemViewModel t_x = (TreeItemViewModel)x;
                TreeItemViewModel t_y = (TreeItemViewModel)y;

                int scoreX = ScoreStringByFilter(t_x.ItemName.ToUpper());
                int scoreY = ScoreStringByFilter(t_y.ItemName.ToUpper());

                if (scoreX != scoreY)
                {
                    return scoreX > scoreY ? 1 : -1;
                }

                return t_x.CompareTo(t_y);
            }
            catch (Exception ex)
            {
                // Any exception, such as an item that isn't a TreeItemViewModel, is logged and the
                // pair is treated as equal.
                VelveNixMain.PrintException(ex);
                return 0;
            }
        }
    }
}

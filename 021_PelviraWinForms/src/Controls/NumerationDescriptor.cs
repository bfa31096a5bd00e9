/*
 * Describes a list's numbering as exactly nine levels. Each level holds a format pattern with the
 * postfix appended, the postfix, a number type, indents, a start index and a separator. The
 * constructors fill the levels by type. Clone rebuilds each level through the private Levels
 * setter, which strips the postfix off LevelText and lets the NumerationLevel constructor append
 * it again.
 */
using System.Collections.Generic;
using System.Linq;

namespace Pelvira.WinForms.Controls
{
    public partial class RichEdit
    {
        public sealed class NumerationDescriptor
        {
            /// <summary>
            /// Created with nine entries by every constructor; the Levels setter writes into this
            /// existing array rather than replacing it.
            /// </summary>
            private NumerationLevel[] m_levels;
            public NumerationLevel[] Levels
            {
                get => m_levels;

                private set
                {
                    // Any input that is not exactly nine levels is silently ignored.
                    if (value == null || value.Length != 9)
                        return;
                    
                    for (int i = 0; i < value.Length; i++)
                    {
                        NumerationLevel inLevel = value[i]; // передаваемый в задание
                        int iPostfixLength = inLevel.Postfix == null ? 0 : inLevel.Postfix.Length; // длинна постфикса
                        // LevelText ends with the postfix, so its length is subtracted. For
                        // example, "{0}.{1}." with postfix "." gives "{0}.{1}", and the new level
                        // rebuilds "{0}.{1}.". A null postfix counts as length 0.
                        int iTextLength = inLevel.LevelText.Length - iPostfixLength; // длинна текста    
                        NumerationLevel outLevel = new NumerationLevel(inLevel.LevelText.Substring(0, iTextLength), inLevel.Postfix, inLevel.Mode); // уровень
                        outLevel.SetIndents(inLevel.FirstLineIndent, inLevel.LineIndent);
                        outLevel.StartIndex = inLevel.StartIndex;
                        outLevel.LevelTextSeparator = inLevel.LevelTextSeparator;
                        // Each slot gets a new NumerationLevel, so the receiving descriptor never
                        // shares level objects with the source.
                        m_levels[i] = outLevel;
                    }
                }
            }
            /// <summary>
            /// Level i's pattern has i+1 placeholders, {0} to {i}, joined by dots, giving composite
            /// numbers such as "{0}.{1}.{2}" at level 2. Numbered levels are always built from
            /// these patterns.
            /// </summary>
            private string[] m_arrNumeratedListTexts =
                new string[] {                      "{0}",
                                                  "{0}.{1}",
                                                "{0}.{1}.{2}",
                                              "{0}.{1}.{2}.{3}",
                                            "{0}.{1}.{2}.{3}.{4}",
                                          "{0}.{1}.{2}.{3}.{4}.{5}",
                                        "{0}.{1}.{2}.{3}.{4}.{5}.{6}",
                                      "{0}.{1}.{2}.{3}.{4}.{5}.{6}.{7}",
                                    "{0}.{1}.{2}.{3}.{4}.{5}.{6}.{7}.{8}"  };
            /// <summary>
            /// Defaults to arabic numbering with a "." postfix on each level, so level 1's
            /// LevelText is "{0}.{1}.".
            /// </summary>
            public NumerationDescriptor()
            {
                string strDefaultPostfix = ".";
                m_levels = new NumerationLevel[9];
                for (int i = 0; i < m_levels.Length; i++)
                {
                    NumerationLevel nlevel = new NumerationLevel(m_arrNumeratedListTexts[i], strDefaultPostfix, NumberType.Arabic);
                    nlevel.SetDefaultIndents(i);
                    m_levels[i] = nlevel;
                }
            }
            public NumerationDescriptor(NumberType type, string postfix)
            {
                m_levels = new NumerationLevel[9];
                switch (type)
                {
                    // Unnumbered levels have empty text and an empty postfix.
                    case NumberType.None:
                        for (int i = 0; i < 9; i++)
                        {
                            NumerationLevel level = new NumerationLevel("", type);
                            level.SetDefaultIndents(i);
                            m_levels[i] = level;
                        }
                        break;
                    // Bullet types use "{0}" with no postfix; the postfix argument is ignored for
                    // them.
                    case NumberType.Bullet:
                    case NumberType.HyphenBullet: // Если это какойнибудь мусор не Нумерованный список, то
                        {
                            for (int iLevelIndex = 0; iLevelIndex < 9; iLevelIndex++)
                            {
                                NumerationLevel level = new NumerationLevel("{0}", type);
                                level.SetDefaultIndents(iLevelIndex);
                                m_levels[iLevelIndex] = level;
                            }
                        }break;
                    default:
                        {
                            for (int iLevelIndex = 0; iLevelIndex < m_levels.Length; iLevelIndex++)
                            {
                                // Every other type uses the dotted patterns. A null postfix leaves
                                // LevelText equal to the bare pattern and Postfix null.
                                NumerationLevel nlevel = new NumerationLevel(m_arrNumeratedListTexts[iLevelIndex], postfix, type);
                                nlevel.SetDefaultIndents(iLevelIndex);
                                m_levels[iLevelIndex] = nlevel;
                            }
                        }
                        break;
                }
            }
            public NumerationDescriptor(NumberType type, List<string> postfixList)
            {
                List<string> arrCopyPostfixes = new List<string>();
                // A missing list, or one with fewer than nine entries, makes every postfix empty.
                // Otherwise the first nine are used and any extras are ignored.
                if (postfixList == null || postfixList.Count < 9)
                {
                    for (int i = 0; i < 9; i++)
                    {
                        arrCopyPostfixes.Add("");
                    }
                }
                else
                {
                    for (int i = 0; i < 9; i++)
                    {
                        arrCopyPostfixes.Add(postfixList[i]);
                    }
                }


                m_levels = new NumerationLevel[9];
                switch (type)
                {
                    case NumberType.None:
                        for (int i = 0; i < 9; i++)
                        {
                            NumerationLevel level = new NumerationLevel("", type);
                            level.SetDefaultIndents(i);
                            m_levels[i] = level;
                        }
                        break;
                    case NumberType.Bullet:
                    case NumberType.HyphenBullet: // Если это какойнибудь мусор не Нумерованный список, то
                        {
                            for (int iLevelIndex = 0; iLevelIndex < 9; iLevelIndex++)
                            {
                                NumerationLevel level = new NumerationLevel("{0}", type);
                                level.SetDefaultIndents(iLevelIndex);
                                m_levels[iLevelIndex] = level;
                            }
                        }
                        break;
                    default:
                        {
                            for (int iLevelIndex = 0; iLevelIndex < m_levels.Length; iLevelIndex++)
                            {
                                // Only numbered types consume the per-level postfixes; None and
                                // bullet levels ignore them, as in the single-postfix constructor.
                                NumerationLevel nlevel = new NumerationLevel(m_arrNumeratedListTexts[iLevelIndex], arrCopyPostfixes[iLevelIndex], type);
                                nlevel.SetDefaultIndents(iLevelIndex);
                                m_levels[iLevelIndex] = nlevel;
                            }
                        }
                        break;
                }
            }
            public NumerationDescriptor Clone()
            {
                // The clone starts from default arabic levels, which the Levels setter then
                // overwrites with rebuilt copies of this descriptor's levels.
                NumerationDescriptor cClone = new NumerationDescriptor();
                cClone.Levels = this.m_levels;
                return cClone;
            }
            public string GetLevelPostfix(int levelNumber)
            {
                // Indexes outside 0..8 return null instead of throwing.
                if (levelNumber > 8 || levelNumber < 0)
                    return null;
                return this.Levels[levelNumber].Postfix;
            }
            public void SetLevelIndents(int lineIndent, int firstLineIndent)
            {
                for (int levelIndex = 0; levelIndex < m_levels.Length; levelIndex++)
                {
                    // Every level gets the same first-line value, and its line indent grows by
                    // firstLineIndent per level. For example, lineIndent 36 and firstLineIndent 18
                    // give 36, 54, 72 and so on. Note that the parameter order is the reverse of
                    // SetIndents.
                    m_levels[levelIndex].SetIndents(firstLineIndent, lineIndent + (firstLineIndent * levelIndex));
                }
            }
            public void ChangeLevelDescription(int iLevel, NumberType type, string sPostfix)
            {
                // Out-of-range levels are ignored.
                if (iLevel < 0 || iLevel >= 9)
                    return;
                string sLevText = string.Empty;
                switch (type)
                {
                    case NumberType.None:
                        sLevText = "";
                        break;
                    case NumberType.Bullet:
                    case NumberType.HyphenBullet:
                        sLevText = "{0}";
                        break;
                    default:
                        // нумерованные
                        sLevText = m_arrNumeratedListTexts[iLevel];
                        break;
                }

                // The replacement level has StartIndex 1 and zero indents, because no indents are
                // set here. Unlike the constructors, bullet and None levels also get sPostfix
                // appended to their text.
                m_levels[iLevel] = new NumerationLevel(sLevText, sPostfix, type);
            }

            /// <summary>
            /// The base step for SetDefaultIndents. Changing this static value affects only levels
            /// whose default indents are set afterwards.
            /// </summary>
            public static int iDefaultIndent = 18; // 18 пунктов это 0.25см, типа начальный отступ для списка
            /// <summary>
            /// True when any of levels 1..8 differs from level 0 in number type or postfix. Strings
            /// are compared by value.
            /// </summary>
            public bool IsCustom()
            {
                bool bResult = false;
                NumberType Type = this.m_levels[0].Mode;
                string Postfix = this.GetLevelPostfix(0);
                for (int i = 1; i < this.m_levels.Length; i++)
                {
                    if (this.m_levels[i].Mode != Type || this.GetLevelPostfix(i) != Postfix)
                    {
                        bResult = true;
                        break;
                    }
                }
                return bResult;
            }
        }
        /// <summary>
        /// Holds one level's settings. Through the three-argument constructor, LevelText always
        /// includes Postfix at its end.
        /// </summary>
        public class NumerationLevel
        {
            /// <summary>
            /// Base written text for numeration for this level
            /// </summary>
            public string LevelText { get; set; }

            /// <summary>
            /// Start position in this level
            /// </summary>
            public int StartIndex { get; set; }

            public LevelTextNextSymbol LevelTextSeparator { get; set; }

            public NumberType Mode { get; set; }

            /// <summary>
            /// Hanging indent
            /// </summary>
            public int LineIndent { get; set; }

            public int FirstLineIndent { get; set; }
            
            public string Postfix { get; set; }
            
            public NumerationLevel(string levelText, NumberType type)
            {
                this.StartIndex = 1;
                // A null text becomes "", and this constructor always sets an empty postfix.
                this.LevelText = levelText ?? "";
                this.Postfix = "";
                this.Mode = type;
            }
            public NumerationLevel(string levelText, string levelPostfix, NumberType type)
            {
                this.StartIndex = 1;
                // The postfix is appended to the text and also kept separately, which lets the
                // Levels setter split them apart again.
                this.LevelText = levelText + levelPostfix;
                this.Postfix = levelPostfix;
                this.Mode = type;
            }
            public void SetDefaultIndents(int iLevelIndex)
            {
                int iFirstLineIndent = -1 * RichEdit.NumerationDescriptor.iDefaultIndent; // будем двигать текст listStepL единиц в лево
                int iLineIndent = RichEdit.NumerationDescriptor.iDefaultIndent * (iLevelIndex + 2); // каждый следующий уровень отступает 1 единицу
                this.SetIndents(iFirstLineIndent, iLineIndent);
            }
            public void SetIndents(int iFirstLineIndent, int iLineIndent)
            {
                this.FirstLineIndent = iFirstLineIndent;
                this.LineIndent = iLineIndent;
            }
        }
    }
}

/*
 * Represents one result row of a check: the checker's raw output and formula text, the object ids
 * it refers to on a left and a right side, user resolution data, and geometry lists for
 * visualization. At construction it resolves the ids into display names from the active document.
 * OutputProcessed and FormulaResultProcessed turn the raw text into display strings on first read
 * and cache them, using the private number helpers at the end. The resolution fields raise
 * PropertyChanged so bound UI updates; the raw output fields do not.
 */
using DalmeDex.IFC;
using Pelvira;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace DalmeDex.CheckIM.ReportClasses
{
    using Math = System.Math;
    using Utils = DalmeDex.Utils;

    public class JsReportCheckEntry : INotifyPropertyChanged
    {
        #region member variables

        private string m_output;

        private string m_formulaResult;

        private List<string> m_objectIdsLeft;

        private List<string> m_objectIdsRight;

        private bool m_isResoved;

        private string m_resolveAuthor;

        private DateTime? m_resolveDate;

        private string m_note;

        /// <summary>
        /// Display caches: null means not computed yet, and each is filled on the first read of its
        /// matching property.
        /// </summary>
        private string m_outputProcessed;

        private string m_formulaResultProcessed;

        /// <summary>
        /// Null means no positive or negative verdict, and ShouldSerializeIsOutputPositive then
        /// keeps it out of the JSON.
        /// </summary>
        private bool? m_isOutputPositive;

        /// <summary>
        /// Map each full object id to a display name; the constructor fills them.
        /// </summary>
        private Dictionary<string, string> m_namedObjectsLeft = new Dictionary<string, string>();

        private Dictionary<string, string> m_namedObjectsRight = new Dictionary<string, string>();

        private List<double> m_faceIntersectionLines;

        private List<List<List<double>>> m_surfaceTouchVertices;

        private List<List<double>> m_placementVisualization;

        #endregion member variables

        public event PropertyChangedEventHandler PropertyChanged;

        public string Output
        {
            get
            {
                return m_output;
            }
            set
            {
                m_output = value;
            }
        }

        public string FormulaResult
        {
            get
            {
                return m_formulaResult;
            }
            set
            {
                m_formulaResult = value;
            }
        }

        public List<string> ObjectIdsLeft
        {
            get
            {
                return m_objectIdsLeft;
            }
            set
            {
                m_objectIdsLeft = value;
            }
        }

        public List<string> ObjectIdsRight
        {
            get
            {
                return m_objectIdsRight;
            }
            set
            {
                m_objectIdsRight = value;
            }
        }

        public bool IsResolved
        {
            get
            {
                return m_isResoved;
            }
            set
            {
                // Any change, whether to resolved or back to unresolved, stamps ResolveAuthor with
                // the current OS user name and ResolveDate with UTC now, each raising its own
                // notification after the one for IsResolved. Setting the same value leaves author
                // and date untouched.
                if (m_isResoved != value)
                {
                    m_isResoved = value;

                    Utils.PropertyChangedNotify(this, () => IsResolved, PropertyChanged);

                    ResolveAuthor = Environment.UserName;

                    ResolveDate = DateTime.UtcNow;
                }
            }
        }

        public string ResolveAuthor
        {
            get
            {
                return m_resolveAuthor;
            }
            set
            {
                if (m_resolveAuthor != value)
                {
                    m_resolveAuthor = value;

                    Utils.PropertyChangedNotify(this, () => ResolveAuthor, PropertyChanged);
                }
            }
        }

        public DateTime? ResolveDate
        {
            get
            {
                return m_resolveDate;
            }
            set
            {
                if (m_resolveDate != value)
                {
                    m_resolveDate = value;

                    Utils.PropertyChangedNotify(this, () => ResolveDate, PropertyChanged);
                }
            }
        }

        public string Note
        {
            get
            {
                return m_note;
            }
            set
            {
                if (m_note != value)
                {
                    m_note = value;

                    Utils.PropertyChangedNotify(this, () => Note, PropertyChanged);
                }
            }
        }

        [JsonIgnore]
        public string OutputProcessed
        {
            get
            {
                // The result is computed once and kept; the next read recomputes it only when
                // m_outputProcessed is null again.
                if (m_outputProcessed == null)
                { 
                    if (!string.IsNullOrWhiteSpace(Output))
                    {
                        if (Output.Length > 0)
                        {
                            // Numeric text (see IsDigit) is reformatted only when it contains the
                            // resource culture's decimal separator; an integer such as 42 falls
                            // through to the raw-output fallback below unchanged.
                            if (IsDigit(Output))
                            {
                                if (IsStringContainsDecimalSeparator(Output))
                                {
                                    m_outputProcessed = FormatDigitString(Output);
                                }
                            }
                            else if (Output == "Numbering is correct")
                            {
                                // Exact English checker messages are replaced by localized
                                // resource strings; the comparison is case-sensitive.
                                m_outputProcessed = Properties.Resources.IDS_NUMBERING_IS_CORRECT;
                            }
                            else if (Output == "Error - numbering is empty")
                            {
                                m_outputProcessed = Properties.Resources.IDS_ERROR_NUMBERING_IS_EMPTY;
                            }
                            else if (Output.StartsWith("Error - last correct number is"))
                            {
                                // The number after the last space is appended to the localized
                                // prefix, e.g. 'Error - last correct number is 17' becomes the
                                // resource text followed by ' 17'. If the text ends in a space,
                                // nothing is set here and the raw output is shown.
                                int separatorIndex = Output.LastIndexOf(" ");

                                if (separatorIndex < Output.Length - 1)
                                {
                                    m_outputProcessed = $"{Properties.Resources.IDS_ERROR_LAST_CORRECT_NUMBER_IS} {Output.Substring(separatorIndex + 1)}";
                                }
                            }
                            else if (Output.StartsWith("Error - first number is"))
                            {
                                int separatorIndex = Output.LastIndexOf(" ");

                                if (separatorIndex < Output.Length - 1)
                                {
                                    m_outputProcessed = $"{Properties.Resources.IDS_ERROR_FIRST_NUMBER_IS} {Output.Substring(separatorIndex + 1)}";
                                }
                            }
                            else
                            {
                                bool isBool;

                                // bool.TryParse accepts true or false in any letter case, so
                                // 'True' and 'FALSE' both map to the localized words; any other
                                // text keeps the raw output.
                                if (bool.TryParse(Output, out isBool))
                                {
                                    m_outputProcessed = isBool ? Properties.Resources.IDS_TRUE : Properties.Resources.IDS_FALSE;
                                }

                                Output.ToLower();
                            }
                        }

                        // Fallback for every branch that produced nothing: the raw output is shown
                        // as it is.
                        if(m_outputProcessed == null)
                        {
                            m_outputProcessed = Output;
                        }
                    }
                    else
                    {
                        // Null, empty or whitespace-only output displays as an empty string.
                        m_outputProcessed = string.Empty;
                    }

                }

                return m_outputProcessed;
            }
        }

        [JsonIgnore]
        public string FormulaResultProcessed
        {
            get
            {
                if (m_formulaResultProcessed == null)
                {
                    // Null and blank formula results are told apart: null shows nothing, while
                    // empty or whitespace-only text shows the localized error string.
                    if (FormulaResult == null)
                    {
                        m_formulaResultProcessed = string.Empty;
                    }
                    else if (string.IsNullOrWhiteSpace(FormulaResult))
                    {
                        m_formulaResultProcessed = Properties.Resources.IDS_ERROR;
                    }
                    else
                    {
                        // Only decimal numbers are reformatted; e.g. with '.' as the separator,
                        // '3.14159' becomes '3.1416' and '2.00000' becomes '2'.
                        if (IsDigit(FormulaResult) && IsStringContainsDecimalSeparator(FormulaResult))
                        {
                            m_formulaResultProcessed = FormatDigitString(FormulaResult);
                        }

                        if (m_formulaResultProcessed == null)
                        {
                            m_formulaResultProcessed = FormulaResult;
                        }
                    }
                }

                return m_formulaResultProcessed;
            }
        }

        public bool? IsOutputPositive
        {
            get
            {
                return m_isOutputPositive; 
            }
            set 
            { 
                m_isOutputPositive = value; 
            }
        }

        /// <summary>
        /// Json.NET naming convention: the property is written only when it holds true or false.
        /// </summary>
        public bool ShouldSerializeIsOutputPositive()
        {
            return IsOutputPositive.HasValue;
        }

        public Dictionary<string, string> NamedObjectsLeft
        {
            get { return m_namedObjectsLeft; }
        }

        public Dictionary<string, string> NamedObjectsRight
        {
            get { return m_namedObjectsRight; }
        }

        public List<double> FaceIntersectionLines
        {
            get { return m_faceIntersectionLines; }
            set { m_faceIntersectionLines = value; }
        }

        public List<List<List<double>>> SurfaceTouchVertices
        {
            get { return m_surfaceTouchVertices; }
            set { m_surfaceTouchVertices = value; }
        }

        public List<List<double>> PlacementVisualization
        {
            get { return m_placementVisualization; }
            set { m_placementVisualization = value; }
        }

        /// <summary>
        /// The three arguments are stored as given. The name lookup below runs only when a panel
        /// instance and an active document with a global-id map are available; otherwise both name
        /// dictionaries stay empty.
        /// </summary>
        public JsReportCheckEntry(string output, List<string> objectIdsLeft, List<string> objectIdsRight)
        {
            m_output = output;

            m_objectIdsLeft = objectIdsLeft;

            m_objectIdsRight = objectIdsRight;

            if (Initializer.IfcPanelInstance != null)
            {
                DocRep currentDocRep = Initializer.IfcPanelInstance.GetActiveDocRep();

                if (currentDocRep != null && currentDocRep.GlobalIdsWithIfcNodeReps != null)
                {
                    // Pass 0 handles the left ids and pass 1 the right ids, each writing into its
                    // matching dictionary.
                    for (int i = 0; i < 2; i++)
                    {
                        List<string> objectIds = (i == 0) ? ObjectIdsLeft : ObjectIdsRight;

                        if (objectIds != null && objectIds.Any())
                        {
                            Dictionary<string, string> namedObjectsDict = (i == 0) ? NamedObjectsLeft : NamedObjectsRight;

                            // Names are added only into a dictionary that is still empty.
                            if (namedObjectsDict != null && !namedObjectsDict.Any())
                            {
                                foreach (string objectId in objectIds)
                                {
                                    // Each id is a one-letter kind prefix followed by a key. Ids
                                    // of one character or less, and prefixes other than G and H,
                                    // are skipped.
                                    if (!string.IsNullOrWhiteSpace(objectId) && objectId.Length > 1)
                                    {
                                        string objectIdFirst = objectId.Substring(0, 1);

                                        string objectIdWithoutFirstLetter = objectId.Substring(1);

                                        // For G ids, the key after the prefix is looked up in the
                                        // document's GlobalIdsWithIfcNodeReps, and the node's Name
                                        // is stored under the full id; e.g. 'Gabc' looks up 'abc'
                                        // but is stored as 'Gabc'. A repeated id is added once.
                                        if (objectIdFirst == "G")
                                        {
                                            if (currentDocRep.GlobalIdsWithIfcNodeReps.ContainsKey(objectIdWithoutFirstLetter))
                                            {
                                                if (!namedObjectsDict.ContainsKey(objectId))
                                                {
                                                    namedObjectsDict.Add(objectId, currentDocRep.GlobalIdsWithIfcNodeReps[objectIdWithoutFirstLetter].Name);
                                                }
                                            }
                                        }
                                        else if (objectIdFirst == "H")
                                        {
                                            long l;

                                            // A non-numeric key leaves l at 0 and is skipped by
                                            // the check below, as are zero and negative values.
                                            long.TryParse(objectIdWithoutFirstLetter, out l);

                                            if (l > 0)
                                            {
                                                McObjectId handle = McObjectId.FromHandle(l);

                                                // The class name is stored only for a non-null
                                                // handle that resolves to an object and has a class
                                                // name; a repeated id keeps its first entry.
                                                if (!handle.IsNull && handle.GetObject() != null && !namedObjectsDict.ContainsKey(objectId) && handle.ClassName != null)
                                                {
                                                    namedObjectsDict.Add(objectId, handle.ClassName);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Looks only at the first character, or at the second after a leading minus, so '-3.5' and
        /// '12abc' both count as numeric while '-', '.5' and '+1' do not.
        /// </summary>
        private bool IsDigit(string str)
        {
            bool isDigit = false;

            if (!string.IsNullOrWhiteSpace(str))
            {
                if (str[0] == '-')
                {
                    if (str.Length > 1)
                    {
                        isDigit = Char.IsDigit(str[1]);
                    }
                }
                else
                {
                    isDigit = Char.IsDigit(str[0]);
                }
            }

            return isDigit;
        }

        private bool IsStringContainsDecimalSeparator(string str)
        {
            bool contains = false;

            if (!string.IsNullOrWhiteSpace(str))
            {
                // The separator comes from Properties.Resources.Culture, not the thread culture,
                // so whether the same text counts as decimal depends on that culture.
                contains = str.IndexOf(Properties.Resources.Culture.NumberFormat.NumberDecimalSeparator) > -1;
            }

            return contains;
        }

        private string FormatDigitString(string str)
        {
            string result = string.Empty;

            if (str == "-0")
            {
                result = "0";
            }
            else
            {
                double d;

                // If Utils.DoubleTryParse fails, result stays empty, and OutputProcessed then
                // shows an empty string instead of the raw text.
                if (Utils.DoubleTryParse(str, out d))
                {
                    // The value is rounded to four places and printed with exactly four decimals
                    // in the resource culture; e.g. 1.23456 gives '1.2346' with '.' as the
                    // separator.
                    result = string.Format(Properties.Resources.Culture, "{0:F4}", Math.Round(d, 4));
                }

                string decSeparator = Properties.Resources.Culture.NumberFormat.NumberDecimalSeparator;

                // All-zero decimals are cut off at the separator: '5.0000' becomes '5', while
                // '5.1000' is kept as it is.
                if (result.EndsWith($"{decSeparator}0000"))
                {
                    result = result.Substring(0, result.IndexOf(decSeparator));
                }

                // A small negative value that rounds to zero, such as -0.00001, can reach this
                // point as '-0' after the cut, and it is shown as '0'.
                if (result == "-0")
                {
                    result = "0";
                }
            }

            return result;
        }
    }
}

/*
 * Holds a check report that is read from and written to JSON with Newtonsoft.Json, along with
 * view-only state that [JsonIgnore] keeps out of the JSON. A JsReport owns a list of JsReportCheck
 * items, and each check owns an observable collection of JsReportCheckEntry rows. Each entry
 * stores raw Output and FormulaResult strings. It exposes display versions of them, built on first
 * read, localized through resource strings and number-formatted in the resource culture. When a
 * host panel instance is present, the entry constructor turns the left and right object ids into
 * display names, and the resolution fields raise PropertyChanged so bound views refresh.
 */
using McCheckIM.Helpers;
using Pelvira;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Shapes;

namespace McCheckIM.ReportClasses
{
    /// <summary>
    /// Root of one report: the report id, its checks and an optional error text, plus view state
    /// (sort directions, shape paths) that is never serialized.
    /// </summary>
    public class JsReport
    {
        private string m_guid;
        private List<JsReportCheck> m_checks = new List<JsReportCheck>();
        private Dictionary<string, bool> m_sortDirections = new Dictionary<string, bool>();
        private string m_checkError;

        /// <summary>
        /// The list instance is fixed and has no setter, so callers fill or clear it in place.
        /// </summary>
        private List<Path> m_lastChangeStatePaths  = new List<Path>();

        public string Guid 
        { 
            get { return m_guid; }
            set
            {
                if (m_guid != value)
                    m_guid = value;
            }
        }

        public List<JsReportCheck> Checks { get { return m_checks; } }

        /// <summary>
        /// Returns the first check, or null when the list is empty; it only mirrors Checks, so it
        /// is excluded from JSON.
        /// </summary>
        [JsonIgnore]
        public JsReportCheck Check
        {
            get
            {
                JsReportCheck currCheck = null;
                if (m_checks.Any())
                    currCheck = m_checks.First();
                return currCheck;
            }
        }

        [JsonIgnore]
        public Dictionary<string, bool> SortDirections
        {
            get { return m_sortDirections; }
            set
            {
                if (m_sortDirections != value)
                {
                    m_sortDirections = value;
                }
            }
        }

        [JsonIgnore]
        public List<Path> LastChangeStatePaths { get { return m_lastChangeStatePaths; } }

        public string CheckError
        {
            get { return m_checkError; }
            set
            {
                if (m_checkError != value)
                    m_checkError = value;
            }
        }
        /// <summary>
        /// Newtonsoft.Json finds this method by naming convention; the CheckError key is written
        /// only when an error text is set, so a null error leaves no key at all.
        /// </summary>
        public bool ShouldSerializeCheckError() => m_checkError != null;
    }

    /// <summary>
    /// One check of a report with its identifying strings and result rows; EntriesLCV is a view
    /// over the rows that is assigned from outside and never serialized.
    /// </summary>
    public class JsReportCheck
    {
        private string m_sysName;
        private string m_name;
        private string m_type;
        private string m_parameters;
        /// <summary>
        /// Created once with no setter, so Newtonsoft.Json fills the existing instance and callers
        /// add to it rather than replace it.
        /// </summary>
        private ObservableCollection<JsReportCheckEntry> m_entries = new ObservableCollection<JsReportCheckEntry>();
        private ListCollectionView m_entriesLCV;

        public string SysName { get { return m_sysName; } set { m_sysName = value; } }
        public string Name { get { return m_name; } set { m_name = value; } }
        public string Type { get { return m_type; } set { m_type = value; } }
        public string Parameters { get { return m_parameters; } set { m_parameters = value; } }
        public ObservableCollection<JsReportCheckEntry> Entries { get { return m_entries; } }

        [JsonIgnore]
        public ListCollectionView EntriesLCV { get { return m_entriesLCV; } set { m_entriesLCV = value; } }
    }

    /// <summary>
    /// One result row of a check: raw results, the object ids on each side with their resolved
    /// names, resolution state with author and time, and geometry lists passed through as they are.
    /// </summary>
    public class JsReportCheckEntry : INotifyPropertyChanged
    {
        private string m_output;
        private string m_formulaResult;
        private List<string> m_objectIdsLeft;
        private List<string> m_objectIdsRight;
        private bool m_isResoved;
        string m_resolveAuthor;
        DateTime? m_resolveDate;
        private string m_note;
        /// <summary>
        /// Caches for OutputProcessed and FormulaResultProcessed; null means not built yet, and
        /// nothing in this class resets them, so later changes to Output or FormulaResult are not
        /// reflected once a display value was read.
        /// </summary>
        private string m_outputProcessed;
        private string m_formulaResultProcessed;
        private bool? m_isOutputPositive;

        private Dictionary<string, string> m_namedObjectsLeft = new Dictionary<string, string>();
        private Dictionary<string, string> m_namedObjectsRight = new Dictionary<string, string>();
        private List<double> m_faceIntersectionLines;

        private List<List<List<double>>> m_surfaceTouchVertices;
        
        private List<List<double>> m_placementVisualization;

        public event PropertyChangedEventHandler PropertyChanged;
        public string Output 
        { 
            get { return m_output; }
            set
            {
                m_output = value;
            }
        }
        public string FormulaResult
        {
            get { return m_formulaResult; }
            set
            {
                m_formulaResult = value;
            }
        }
        public List<string> ObjectIdsLeft
        {
            get { return m_objectIdsLeft; }
            set
            {
                m_objectIdsLeft = value;
            }
        }
        public List<string> ObjectIdsRight
        {
            get { return m_objectIdsRight; }
            set
            {
                m_objectIdsRight = value;
            }
        }
        /// <summary>
        /// Changing the flag in either direction stamps the current user name and the UTC time;
        /// assigning the same value changes nothing, so the earlier stamp is kept.
        /// </summary>
        public bool IsResolved
        {
            get { return m_isResoved; }
            set
            {
                if (m_isResoved != value)
                {
                    m_isResoved = value;
                    DalmeDex.Utils.PropertyChangedNotify(this, () => IsResolved, PropertyChanged);
                    // Set after the IsResolved notification, so these two raise their own
                    // PropertyChanged events afterwards through their setters.
                    ResolveAuthor = System.Environment.UserName;
                    ResolveDate = System.DateTime.UtcNow;
                }
            }
        }
        public string ResolveAuthor
        {
            get { return m_resolveAuthor; }
            set
            {
                if (m_resolveAuthor != value)
                {
                    m_resolveAuthor = value;
                    DalmeDex.Utils.PropertyChangedNotify(this, () => ResolveAuthor, PropertyChanged);
                }
            }
        }
        public DateTime? ResolveDate
        {
            get { return m_resolveDate; }
            set
            {
                if (m_resolveDate != value)
                {
                    m_resolveDate = value;
                    DalmeDex.Utils.PropertyChangedNotify(this, () => ResolveDate, PropertyChanged);
                }
            }
        }
        public string Note
        {
            get { return m_note; }
            set
            {
                if (m_note != value)
                {
                    m_note = value;
                    DalmeDex.Utils.PropertyChangedNotify(this, () => Note, PropertyChanged);
                }
            }
        }

        /// <summary>
        /// Display text for Output. Tests run in order: numbers first, then the fixed numbering
        /// messages, then boolean text. Any case that produces nothing falls back to the raw
        /// Output, and null or whitespace output becomes an empty string.
        /// </summary>
        [JsonIgnore]
        public string OutputProcessed
        {
            get
            {
                if (m_outputProcessed == null)
                {
                    if (!string.IsNullOrWhiteSpace(Output))
                    {
                        if (Output.Length > 0)
                        {
                            // A number without the culture's decimal separator, such as "42", is
                            // not formatted here and ends up as the raw text.
                            if (IsDigit(Output))
                            {
                                if (IsStringContainsDecimalSeparator(Output))
                                    m_outputProcessed = FormatDigitString(Output);
                            }
                            //проверка на автонумерацию
                            else if (Output == "Numbering is correct")
                                m_outputProcessed = Properties.Resources.IDS_NUMBERING_IS_CORRECT;
                            else if (Output == "Error - numbering is empty")
                                m_outputProcessed = Properties.Resources.IDS_ERROR_NUMBERING_IS_EMPTY;
                            else if (Output.StartsWith("Error - last correct number is"))
                            {
                                // The number is the text after the last space: "Error - last
                                // correct number is 17" becomes the localized prefix plus " 17".
                                // If the text ends in a space there is no number and the raw
                                // Output is shown.
                                int lastIndex = Output.LastIndexOf(" ");
                                if (lastIndex < Output.Length - 1)
                                    m_outputProcessed = $"{Properties.Resources.IDS_ERROR_LAST_CORRECT_NUMBER_IS} {Output.Substring(lastIndex + 1)}";
                            }
                            else if (Output.StartsWith("Error - first number is"))
                            {
                                // Same split as above, for the first-number message.
                                int lastIndex = Output.LastIndexOf(" ");
                                if (lastIndex < Output.Length - 1)
                                    m_outputProcessed = $"{Properties.Resources.IDS_ERROR_FIRST_NUMBER_IS} {Output.Substring(lastIndex + 1)}";
                            }
                            //проверка на параметр логического типа
                            else if (bool.TryParse(Output, out var boolVal))
                                m_outputProcessed = boolVal ? Properties.Resources.IDS_TRUE : Properties.Resources.IDS_FALSE;
                        }

                        // Reached by every unmatched case, including numbers without a separator
                        // and numbering messages with nothing after the last space.
                        if (m_outputProcessed == null)
                            m_outputProcessed = Output;
                    }
                    else
                        m_outputProcessed = string.Empty;
                }

                return m_outputProcessed;
            }
        }
        /// <summary>
        /// Display text for FormulaResult, cached like OutputProcessed. Null means no formula and
        /// shows empty. An empty or whitespace result is shown as the localized error text.
        /// Decimals are reformatted, and anything else is shown as it is.
        /// </summary>
        [JsonIgnore]
        public string FormulaResultProcessed
        {
            get
            {
                if (m_formulaResultProcessed == null)
                {
                    if (FormulaResult == null)
                        m_formulaResultProcessed = string.Empty;
                    else if (string.IsNullOrWhiteSpace(FormulaResult))
                        m_formulaResultProcessed = Properties.Resources.IDS_ERROR;
                    else
                    {
                        if (IsDigit(FormulaResult) && IsStringContainsDecimalSeparator(FormulaResult))
                            m_formulaResultProcessed = FormatDigitString(FormulaResult);

                        if (m_formulaResultProcessed == null)
                            m_formulaResultProcessed = FormulaResult;
                    }
                }

                return m_formulaResultProcessed;
            }
        }
        public bool? IsOutputPositive 
        { 
            get { return m_isOutputPositive; }
            set { m_isOutputPositive = value; }
        }
        /// <summary>
        /// Written to JSON only when the outcome is known; null leaves the key out.
        /// </summary>
        public bool ShouldSerializeIsOutputPositive() => IsOutputPositive != null;
        
        public Dictionary<string, string> NamedObjectsLeft { get { return m_namedObjectsLeft; } }
        public Dictionary<string, string> NamedObjectsRight { get { return m_namedObjectsRight; } }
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
        /// Stores the raw values, then fills NamedObjectsLeft and NamedObjectsRight with names for
        /// the ids, but only if a host panel instance exists and the active document has a
        /// global-id map. Each id is one prefix letter plus a key. "G" ids look up the rest of the
        /// string in the global-id map and take the node's Name; "H" ids parse the rest as a long
        /// handle and take the class name of the object it opens. Ids that are blank, one character
        /// long, have another prefix or resolve to nothing get no entry.
        /// </summary>
        public JsReportCheckEntry(string output, List<string> objectIdsLeft, List<string> objectIdsRight)
        {
            m_output = output;
            m_objectIdsLeft = objectIdsLeft;
            m_objectIdsRight = objectIdsRight;

            //названия ifc-элементов, если они пришли
            if (DalmeDex.Initializer.IfcPanelInstance != null)
            {
                var docRep = new DocRep(DalmeDex.Initializer.IfcPanelInstance.GetActiveDocRep());
                if (docRep != null)
                {
                    if (docRep.IfcDocRep.GlobalIdsWithIfcNodeReps != null)
                    {
                        // Pass 0 maps the left ids into NamedObjectsLeft, pass 1 the right ids
                        // into NamedObjectsRight.
                        for (int j = 0; j < 2; j++)
                        {
                            var objectIds = j == 0 ? ObjectIdsLeft : ObjectIdsRight;
                            if ((objectIds != null) && objectIds.Any())
                            {
                                var namedObjects = j == 0 ? NamedObjectsLeft : NamedObjectsRight;
                                if ((namedObjects != null) && !namedObjects.Any())
                                {
                                    foreach (var objectId in objectIds)
                                    {
                                        if (!string.IsNullOrWhiteSpace(objectId))
                                        {
                                            if (objectId.Length > 1)
                                            {
                                                var firstSym = objectId.Substring(0, 1);
                                                var digitStr = objectId.Substring(1);
                                                if (firstSym == "G")
                                                {
                                                    if (docRep.IfcDocRep.GlobalIdsWithIfcNodeReps.ContainsKey(digitStr))
                                                    {
                                                        // The ContainsKey check keeps a repeated id from
                                                        // throwing on Add; the first name stays.
                                                        if (!namedObjects.ContainsKey(objectId))
                                                            namedObjects.Add(objectId, docRep.IfcDocRep.GlobalIdsWithIfcNodeReps[digitStr].Name);
                                                    }
                                                }
                                                else if (firstSym == "H")
                                                {
                                                    long longHand;
                                                    // A failed parse leaves 0, which the positive test
                                                    // below rejects, so "Habc" and "H0" are both
                                                    // skipped.
                                                    long.TryParse(digitStr, out longHand);
                                                    if (longHand > 0)
                                                    {
                                                        var objectIdObj = McObjectId.FromHandle(longHand);
                                                        if (!objectIdObj.IsNull)
                                                        {
                                                            var acadObj = objectIdObj.GetObject();
                                                            // The id gets an entry only if the handle opens an
                                                            // object and has a class name.
                                                            if ((acadObj != null) && !namedObjects.ContainsKey(objectId) && (objectIdObj.ClassName != null))
                                                                namedObjects.Add(objectId, objectIdObj.ClassName);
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
            }
        }

        /// <summary>
        /// Looks only at the first character, or at the second after a leading minus, so "12abc"
        /// counts as a number and "-" alone does not.
        /// </summary>
        private bool IsDigit(string str)
        {
            bool isDigit = false;

            if (!string.IsNullOrWhiteSpace(str))
            {
                if (str[0] == '-')
                {
                    if (str.Length > 1)
                        isDigit = char.IsDigit(str[1]);
                }
                else
                    isDigit = char.IsDigit(str[0]);
            }

            return isDigit;
        }

        /// <summary>
        /// The separator comes from the resource culture, the same culture FormatDigitString
        /// formats with, so this test and the output agree.
        /// </summary>
        private bool IsStringContainsDecimalSeparator(string str)
        {
            bool isContainsDecimalSeparator = false;

            if (!string.IsNullOrWhiteSpace(str))
                isContainsDecimalSeparator = str.IndexOf(Properties.Resources.Culture.NumberFormat.NumberDecimalSeparator) > -1;

            return isContainsDecimalSeparator;
        }

        /// <summary>
        /// Rounds to four decimals in the resource culture and drops an all-zero fraction. With a
        /// "." separator, "3.14159" gives "3.1416", and "2.00001" gives "2.0000" and then "2". If
        /// the parse fails, the result is an empty string, and the callers keep it as the display
        /// text.
        /// </summary>
        private string FormatDigitString(string str)
        {
            string fStr = string.Empty;

            // A bare negative zero is mapped directly without parsing.
            if (str == "-0")
                fStr = "0";
            else
            {
                double dVal;
                if (DalmeDex.Utils.DoubleTryParse(str, out dVal))
                    fStr = string.Format(Properties.Resources.Culture, "{0:F4}", Math.Round(dVal, 4));

                var separator = Properties.Resources.Culture.NumberFormat.NumberDecimalSeparator;
                // Cuts at the separator, so "5.0000" becomes "5"; any other fraction keeps all
                // four digits, as in "5.5000".
                if (fStr.EndsWith(string.Format("{0}0000", separator)))
                    fStr = fStr.Substring(0, fStr.IndexOf(separator));

                // Trimming "-0.0000" leaves "-0", which is shown as "0".
                if (fStr == "-0")
                    fStr = "0";
            }

            return fStr;
        }
    }
}

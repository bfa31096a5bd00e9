/*
 * Holds one result row of a check: the raw output text, the ids of objects in the left and right
 * columns, resolve status with author, date and note, and geometry lists used to draw the result.
 * The resolve fields raise PropertyChanged through Utils.PropertyChangedNotify when they change.
 * OutputProcessed turns the raw output into display text once and caches it. When the panel and
 * its document are available, the constructor fills two id-to-name dictionaries from the active
 * document, so the view can show names next to ids.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using DalmeDex.IfcWpf;
using Pelvira;
using Pelvira.DatabaseServices;
using Newtonsoft.Json;

namespace DalmeDex.CheckIM
{
    public class JsReportCheckEntry : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        bool m_isResoved;
        #region #IsResolve
        public bool IsResolved
        {
            get => m_isResoved;
            set
            {
                // Only a real change counts. The flag's notification comes first, and the author
                // and date updates follow.
                if (m_isResoved != value)
                {
                    m_isResoved = value;

                    Utils.PropertyChangedNotify(
                        this,
                        () => IsResolved,
                        PropertyChanged
                        );

                    // Author and date are overwritten when the flag is cleared as well as when it
                    // is set, so they record the last toggle. Each assignment raises its own
                    // notification through its setter.
                    ResolveAuthor = Environment.UserName;
                    // Stored as UTC, so a view that shows local time must convert it.
                    ResolveDate = DateTime.UtcNow;
                }
            }
        }
        #endregion
        #region #ResolveAuthor
        string m_resolveAuthor;
        public string ResolveAuthor
        {
            get => m_resolveAuthor;
            set
            {
                if (m_resolveAuthor != value)
                {
                    m_resolveAuthor = value;

                    Utils.PropertyChangedNotify(
                        this,
                        () => ResolveAuthor,
                        PropertyChanged
                        );
                }
            }
        }
        #endregion
        #region #ResolveDate
        DateTime? m_resolveDate;
        public DateTime? ResolveDate
        {
            get => m_resolveDate;
            set
            {
                // Nullable comparison: null against any date counts as a change.
                if (m_resolveDate != value)
                {
                    m_resolveDate = value;

                    Utils.PropertyChangedNotify(
                        this,
                        () => ResolveDate,
                        PropertyChanged
                        );
                }
            }
        }
        #endregion
        #region #Note
        string m_note;
        public string Note
        {
            get => m_note;
            set
            {
                if (m_note != value)
                {
                    m_note = value;

                    Utils.PropertyChangedNotify(
                        this,
                            () => Note,
                            PropertyChanged
                            );
                }
            }
        }
        #endregion
        #region #Output
        /// <summary>
        /// текст сообщения или значение вывода, связанное с проверкой: например, 
        /// coliision detection - Pass или 36.78, false, A101, античный Рим
        /// </summary>
        public string Output { get; set; }
        #endregion
        #region #OutputProcessed
        /// <summary>
        /// Cache for OutputProcessed; null means not yet computed. Nothing here resets it, so the
        /// text reflects Output as it was at the first read.
        /// </summary>
        string m_outputProcessed;
        /// <summary>
        /// обработанное сообщение с учетом плюрализации и т.п., которое выводится в представлении
        /// </summary>
        [JsonIgnore]
        public string OutputProcessed
        {
            get
            {
                if (m_outputProcessed == null)
                {
                    // Null, empty or whitespace-only output yields an empty string, which is
                    // cached like any other result.
                    if (string.IsNullOrWhiteSpace(Output) == false)
                    {
                        if (Output.Length > 0)
                        {
                            // A leading digit is rewritten only when the text also holds a dot or
                            // comma and parses as a double; for example "36.78123" becomes
                            // "36.7812". Numbers without a separator, such as "36", are kept as
                            // they are, and parsing uses the invariant culture.
                            if (char.IsDigit(Output.First()) == true)
                            {
                                double d;

                                // NumberStyles.Float allows a decimal point but no thousands
                                // separator. Under the invariant culture, "36,5" and "1.2.3" fail
                                // to parse and are shown unchanged. The F4 format then uses the
                                // current culture, so 36.78123 may appear as "36,7812" where the
                                // culture uses a comma separator.
                                if (Output.IndexOfAny(new char[]{'.', ','}) > -1 && double.TryParse(Output, NumberStyles.Float, CultureInfo.InvariantCulture, out d) == true)
                                {
                                    m_outputProcessed =
                                        string.Format("{0:F4}", Math.Round(d, 4));
                                }
                            }
                            else if (Output == "Left object occurs first")
                            {
                                // Exact, case-sensitive matches on known English messages are
                                // replaced by localized resource text. The left and right cases
                                // join two resource strings with a space.
                                m_outputProcessed =
                                    $"{Properties.Resources.IDS_LEFT_OBJECT} {Properties.Resources.IDS_OCCURS_FIRST}";
                            }
                            else if (Output == "Right object occurs first")
                            {
                                m_outputProcessed =
                                    $"{Properties.Resources.IDS_RIGHT_OBJECT} {Properties.Resources.IDS_OCCURS_FIRST}";
                            }
                            else if (Output == "Numbering is correct")
                            {
                                m_outputProcessed =
                                    $"{Properties.Resources.IDS_NUMBERING_IS_CORRECT}";
                            }
                            else if (Output == "Error - numbering is empty")
                            {
                                m_outputProcessed =
                                    $"{Properties.Resources.IDS_ERROR_NUMBERING_IS_EMPTY}";
                            }
                            else if (Output.StartsWith("Error - last correct number is"))
                            {
                                // The text after the last space is taken as the number. For
                                // example, "Error - last correct number is 12" gives the resource
                                // text followed by " 12".
                                var index = Output.LastIndexOf(" ");

                                // If the output ends with a space, nothing follows it. The branch
                                // then leaves the cache null and the raw output is shown.
                                if (index < Output.Length - 1)
                                {
                                    m_outputProcessed =
                                    $"{Properties.Resources.IDS_ERROR_LAST_CORRECT_NUMBER_IS} {Output.Substring(index + 1)}";
                                }
                            }
                            else if (Output.StartsWith("Error - first number is"))
                            {
                                var index = Output.LastIndexOf(" ");

                                if (index < Output.Length - 1)
                                {
                                    m_outputProcessed =
                                    $"{Properties.Resources.IDS_ERROR_FIRST_NUMBER_IS} {Output.Substring(index + 1)}";
                                }
                            }
                            else
                            {
                                // bool.TryParse ignores case and surrounding whitespace, so "TRUE"
                                // or " false " become the localized true or false words. Other
                                // text leaves the cache null and falls through to the raw output.
                                if (bool.TryParse(Output, out bool b) == true)
                                {
                                    m_outputProcessed = b == true ?
                                        Properties.Resources.IDS_TRUE :
                                        Properties.Resources.IDS_FALSE;
                                }

                                var js = Output.ToLower();
                            }
                        }

                        // Each branch that produced no text falls back to the raw Output,
                        // including digit-led output without a separator, such as "36".
                        if (m_outputProcessed == null)
                        {
                            m_outputProcessed = Output;
                        }
                    }
                    else
                    {
                        m_outputProcessed = string.Empty;
                    }
                }

                return m_outputProcessed;
            }
        }
        #endregion
        /// <summary>
        /// список, который хранит ID объектов модели в левой колонке представления
        /// </summary>
        public List<string> ObjectIdsLeft { get; set; }
        #region #NamedObjectsLeft
        /// <summary>
        /// Keys are the prefixed ids from ObjectIdsLeft, not the bare model ids. The public field
        /// and the property give the same dictionary.
        /// </summary>
        public Dictionary<string, string> m_namedObjectsLeft = new Dictionary<string, string>();
        /// <summary>
        /// словарь из пар ID, имя объекта (1-го в списке), содержащихся в левой колонке
        /// </summary>
        public Dictionary<string, string> NamedObjectsLeft => m_namedObjectsLeft;
        #endregion
        /// <summary>
        /// список, который хранит ID объектов модели в правой колонке представления
        /// </summary>
        public List<string> ObjectIdsRight { get; set; }
        #region #NamedObjectsRight
        /// <summary>
        /// Keys are the prefixed ids from ObjectIdsRight; values are node names for G ids and class
        /// names for H ids.
        /// </summary>
        public Dictionary<string, string> m_namedObjectsRight = new Dictionary<string, string>();
        /// <summary>
        /// словарь из пар ID, имя объекта (1-го в списке), содержащихся в правой колонке
        /// </summary>
        public Dictionary<string, string> NamedObjectsRight => m_namedObjectsRight;
        #endregion
        /// <summary>
        /// поле хранит результаты проверки, точнее данные для визуализации результата проверки
        /// в Islands: горизонтальные линии пересечения
        /// </summary>
        public List<double> FaceIntersectionLines { get; set; }
        /// <summary>
        /// поле хранит результаты проверки, точнее данные для визуализации результата проверки
        /// в Islands: объекты-пересечения, образованные в результате касания
        /// </summary>
        public List<List<List<double>>> SurfaceTouchVertices { get; set; }
        /// <summary>
        /// поле хранит результаты проверки, точнее данные для визуализации результата проверки
        /// в Islands: проекции (бокс и внешний контур) объектов, идентифицированные как постороение
        /// </summary>
        public List<List<double>> PlacementVisualization { get; set; }

        /// <summary>
        /// The two id lists are stored as given, not copied, and may be null. Names are looked up
        /// only here, so the dictionaries reflect the document that was active at construction.
        /// </summary>
        public JsReportCheckEntry(string output, List<string> objectIdsLeft, List<string> objectIdsRight)
        {
            Output = output;
            ObjectIdsLeft = objectIdsLeft;
            ObjectIdsRight = objectIdsRight;

            // мы заполняем словари
            if (Initializer.IfcPanelInstance != null)
            {
                var db = Initializer.IfcPanelInstance.GetActiveDocRep();

                // Without an active document or its global-id map, both dictionaries stay empty.
                if (db != null && db.GlobalIdsWithIfcNodeReps != null)
                {
                    // Pass 0 handles the left column and pass 1 the right, pairing each id list
                    // with its own dictionary.
                    for (int i = 0; i < 2; ++i)
                    {
                        var objectIds = i == 0 ? ObjectIdsLeft : ObjectIdsRight;

                        if (objectIds != null && objectIds.Any())
                        {
                            var namedObjects = i == 0 ? NamedObjectsLeft : NamedObjectsRight;

                            if (namedObjects != null && namedObjects.Any() == false)
                            {
                                foreach (var objectId in objectIds)
                                {
                                    // An id needs a one-letter prefix plus at least one more
                                    // character. A lone "G" and blank entries are skipped.
                                    if (string.IsNullOrWhiteSpace(objectId) == false && objectId.Length > 1)
                                    {
                                        var firstChar = objectId.First();
                                        // The prefix picks the lookup: G means the rest is a key
                                        // of GlobalIdsWithIfcNodeReps, and H means the rest is a
                                        // decimal handle. Any other prefix is ignored.
                                        var modelId = objectId.Substring(1);

                                        if (firstChar == 'G') // gid
                                        {
                                            // For "Gabc", the key "abc" is looked up and the entry
                                            // stored under "Gabc" holds that node's Name. A
                                            // duplicate id keeps its first entry.
                                            if (db.GlobalIdsWithIfcNodeReps.ContainsKey(modelId) &&
                                                !namedObjects.ContainsKey(objectId))
                                            {
                                                namedObjects.Add(objectId,
                                                    db.GlobalIdsWithIfcNodeReps[modelId].Name);
                                            }
                                        }
                                        else if (firstChar == 'H') // handle
                                        {
                                            // A failed parse leaves handle at 0, which the test
                                            // below skips along with negative values, so "Hx1"
                                            // adds nothing.
                                            long.TryParse(modelId, out long handle);

                                            if (handle > 0)
                                            {
                                                var objId = McObjectId.FromHandle(handle);

                                                if (!objId.IsNull)
                                                {
                                                    var obj = objId.GetObject();

                                                    // An entry is added only when the object resolves,
                                                    // Cast<McDbEntity>() returns non-null, and the id
                                                    // reports a class name.
                                                    if (obj != null && obj.Cast<McDbEntity>() != null &&
                                                        !namedObjects.ContainsKey(objectId) && objId.ClassName != null)
                                                    {
                                                        // Unlike the G case, the stored value is the class
                                                        // name reported by the id, not an object name.
                                                        namedObjects.Add(
                                                            objectId,
                                                            objId.ClassName);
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
}

/*
 * Gathers string constants shared by the check code: names for data types, comparators, set
 * operations, result statuses, error kinds and dictionary keys. A static constructor fills two
 * lookup tables once: a set of grouping check names and a map from error-name constants to
 * localized resource text. Two helpers convert between a block of text and a list of its non-empty
 * lines. GetStringFromList builds text in the same shape that GetNewLinedValuesFromString returns
 * in formattedStr, so a list of lines without newline characters survives a round trip.
 */
using DalmeDex.Properties;
using System;
using System.Collections.Generic;

namespace DalmeDex.CheckIM { 
public static class Globals
    {
        public const string DATA_TYPE_STRING = "String";
        public const string DATA_TYPE_INT32 = "Int32";
        public const string DATA_TYPE_DOUBLE = "Double";
        public const string DATA_TYPE_BOOLEAN = "Boolean";

        public const string PREFIX_GLOBAL_ID = "G";
        public const string PREFIX_HANDLE = "H";

        public const string KEY = "Key";
        public const string VALUE = "Value";

        public const string COMPARATOR_SYS_NAME_EQUALITY = "=";
        public const string COMPARATOR_SYS_NAME_LESS = "<";
        public const string COMPARATOR_SYS_NAME_LESS_OR_EQUAL = "<=";
        public const string COMPARATOR_SYS_NAME_GREATER = ">";
        public const string COMPARATOR_SYS_NAME_GREATER_OR_EQUAL = ">=";
        public const string COMPARATOR_SYS_NAME_LIST = "List";
        public const string COMPARATOR_SYS_NAME_REGEX = "Regex";
        public const string COMPARATOR_SYS_NAME_FORMULA = "Formula";

        public const string SET_OPERATION_SYS_NAME_ONLY_LEFT = "OnlyLeft";
        public const string SET_OPERATION_SYS_NAME_ONLY_RIGHT = "OnlyRight";
        public const string SET_OPERATION_SYS_NAME_UNION = "Union";
        public const string SET_OPERATION_SYS_NAME_INTERSECTION = "Intersection";
        public const string SET_OPERATION_SYS_NAME_DIFFERENCE = "Difference";
        public const string SET_OPERATION_SYS_NAME_SYMMETRIC_DIFFERENCE = "SymmetricDifference";
        public const string SET_OPERATION_SYS_NAME_COMPLEMENT = "Complement";

        public const string DOCUMENT = "Document";
        public const string SELECT = "Select";
        public const string CHECK = "Check";

        public const string ALL = "All";
        public const string LEFT = "Left";
        public const string RIGHT = "Right";

        public const string PASSED = "Passed";
        public const string NOT_PASSED = "NotPassed";
        public const string ERROR = "Error";

        public const string FILTER_FORMULA_ERROR = "Filter formula error";
        public const string CHECK_PARAMETER_ERROR = "Check parameter error";

        public const string EMPTY_INPUT_SET = "Empty input set";
        public const string LEFT_INPUT_SET_ERROR = "Left input set error";        
        public const string RIGHT_INPUT_SET_ERROR = "Right input set error";        
        public const string CYCLIC_DEPENDENCY = "Cyclic dependency";

        public const string RESULT_TYPES = "ResultTypes";
        public const string AXES = "Axes";

        public const string NUMERIC_COMPARATORS = "NumericComparators";
        public const string STRING_COMPARATORS = "StringComparators";
        public const string SET_OPERATIONS = "SetOperations";

        public const string PROPERTY_NAMES = "PropertyNames";
        public const string PROPERTY_VALUES = "PropertyValues";

        public const string PARENT = "Parent";

        public const string CHECK_SYS_NAME_OBJECTS_INTERSECTION = "ObjectsIntersection";

        /// <summary>
        /// Russian and English wording of the same option text; this class keeps both and does not
        /// choose between them by culture.
        /// </summary>
        public const string END_SEARCH_AT_FIRST_INTERSECTION_RU = "Завершить поиск на первом обнаруженном пересечении";
        public const string END_SEARCH_AT_FIRST_INTERSECTION_EN = "End search at first intersection found";

        private static HashSet<string> m_groupingChecks;
        private static Dictionary<string, string> m_errorNamesLocalizationMapping;

        /// <summary>
        /// Both properties return the shared instances themselves, so an entry added or removed by
        /// one caller is seen by every other caller.
        /// </summary>
        public static HashSet<string> GroupingChecks { get { return m_groupingChecks; } }
        public static Dictionary<string, string> ErrorMapping { get { return m_errorNamesLocalizationMapping; } }

        /// <summary>
        /// Runs once, before Globals is first used. The localized strings are read from Resources
        /// at that moment and stored, so the map does not follow later changes to what those
        /// properties return.
        /// </summary>
        static Globals()
        {
            m_groupingChecks = new HashSet<string>
            {
                "GroupAttributeSum",
                "GroupArea",
                "ObjectsCountInGroup"
            };

            // Keys are the error-name constants above, ERROR included, so a stored error name can
            // be looked up directly to get its display text; a name not in this list has no entry.
            m_errorNamesLocalizationMapping = new Dictionary<string, string>
            {
                { ERROR, Resources.IDS_ERROR },
                { FILTER_FORMULA_ERROR, Resources.IDS_FILTER_FORMULA_ERROR },
                { CHECK_PARAMETER_ERROR, Resources.IDS_CHECK_PARAMETER_ERROR },
                { LEFT_INPUT_SET_ERROR, Resources.IDS_LEFT_INPUT_SET_SET_ERROR },
                { RIGHT_INPUT_SET_ERROR, Resources.IDS_RIGHT_INPUT_SET_ERROR },
                { EMPTY_INPUT_SET, Resources.IDS_EMPTY_INPUT_SET },
                { CYCLIC_DEPENDENCY, Resources.IDS_CYCLIC_DEPENDENCY }
            };
        }

        /// <summary>
        /// Splits on each newline character separately and drops empty pieces, so blank lines
        /// vanish. With \r\n as the newline, "a\r\n\r\nb" splits into a, empty, empty, empty, b and
        /// returns [a, b] with formattedStr "a\r\nb\r\n". Null or empty input gives an empty list
        /// and an empty formattedStr.
        /// </summary>
        public static List<string> GetNewLinedValuesFromString(string str, out string formattedStr)
        {
            List<string> result = new List<string>();
            formattedStr = string.Empty;
            if (!string.IsNullOrEmpty(str))
            {
                string[] values = str.Split(Environment.NewLine.ToCharArray());
                foreach (string value in values)
                {
                    if (!string.IsNullOrEmpty(value))
                    {
                        result.Add(value);
                        // Every kept line, the last one included, ends with a newline.
                        formattedStr += value + Environment.NewLine;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// A null list gives an empty string. Null or empty entries are skipped, and each other
        /// entry is followed by a newline, so [x, "", y] gives x, newline, y, newline.
        /// </summary>
        public static string GetStringFromList(List<string> values)
        {
            string result = string.Empty;

            if (values != null)
            {
                foreach (string value in values)
                {
                    if (!string.IsNullOrEmpty(value))
                    {
                        result += value + Environment.NewLine;
                    }
                }
            }

            return result;
        }
    }
}

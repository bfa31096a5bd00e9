/*
 * Holds shared constants, a number-formatting culture and the enums used by check definitions,
 * plus a value type that pairs a string global id with an integer id. Culture is a private copy of
 * the current culture whose decimal separator is set to "." on first read. CheckTypeLocalizations
 * maps each CheckType name to its member, so that a stored name can be turned back into the enum.
 * IfcIdSet compares by both fields, so it can act as a dictionary or set key.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using SeldaRia;
using System.Globalization;

namespace SeldaRia
{
    public static class Globals
    {
        #region mine

        public const string PREFIX_GLOBAL_ID = "G";
        public const string PREFIX_HANDLE = "H";

        public const string TAG_TITLE = "[title]";
        public const string TAG_PROGRESS = "[progress]";
        public const string TAG_DONE = "[done]";

        public const string COMPARATOR_SYS_NAME_EQUALITY = "=";
        public const string COMPARATOR_SYS_NAME_LESS = "<";
        public const string COMPARATOR_SYS_NAME_LESS_OR_EQUAL = "<=";
        public const string COMPARATOR_SYS_NAME_GREATER = ">";
        public const string COMPARATOR_SYS_NAME_GREATER_OR_EQUAL = ">=";
        public const string COMPARATOR_SYS_NAME_LIST = "List";
        public const string COMPARATOR_SYS_NAME_REGEX = "Regex";
        public const string COMPARATOR_SYS_NAME_FORMULA = "Formula";
        public const string FORMULA_PREFIX_OBJECT = "Object";
        public const string FORMULA_VALUE = "Value";
        public const string ERROR = "Error";
        public const string FILTER_FORMULA_ERROR = "Filter formula error";
        public const string CHECK_PARAMETER_ERROR = "Check parameter error";

        /// <summary>
        /// Ensures the separator override runs only on the first read of Culture.
        /// </summary>
        private static bool isCultureNumberDecimalSeparatorSet = false;
        /// <summary>
        /// Building a new CultureInfo from the culture name gives an instance whose NumberFormat
        /// can be changed. It is created once, when the type initializes.
        /// </summary>
        private static System.Globalization.CultureInfo m_culture = 
                new System.Globalization.CultureInfo(
                        System.Globalization.CultureInfo.CurrentCulture.Name);

        public static System.Globalization.CultureInfo Culture
        {
            get
            {
                // After this step, numbers formatted with Culture print 1.5 as "1.5" even where
                // the current culture uses a comma.
                if (!isCultureNumberDecimalSeparatorSet &&  m_culture != null) 
                {
                    m_culture.NumberFormat.NumberDecimalSeparator = ".";
                    isCultureNumberDecimalSeparatorSet = true;
                }
                return m_culture;
            }
        }

        /// <summary>
        /// Keys are the enum member names from ToString, so looking up "MinDistance" yields
        /// CheckType.MinDistance. A new CheckType member needs an entry here to be found by name. A
        /// duplicate key would throw while the type initializes.
        /// </summary>
        private static Dictionary<string, CheckType> m_checkTypeLocalizations
            = new Dictionary<string, CheckType>() 
            {
                { CheckType.MinDistance.ToString(), CheckType.MinDistance },
                { CheckType.MaxDistance.ToString(), CheckType.MaxDistance },
                { CheckType.DistanceBetweenObjects.ToString(), CheckType.DistanceBetweenObjects },
                { CheckType.PointOnLine.ToString(), CheckType.PointOnLine  },

                { CheckType.ObjectPointInObject.ToString(), CheckType.ObjectPointInObject  },
                { CheckType.ObjectsExist.ToString(), CheckType.ObjectsExist  },
                { CheckType.ObjectsIntersection.ToString(), CheckType.ObjectsIntersection  },
                { CheckType.ObjectsTouch.ToString(), CheckType.ObjectsTouch  },
                { CheckType.ObjectsFullInclusion.ToString(), CheckType.ObjectsFullInclusion  },

                { CheckType.ObjectPointProjectionInObjectProjection.ToString(), CheckType.ObjectPointProjectionInObjectProjection  },
                { CheckType.ObjectProjectionsIntersection.ToString(), CheckType.ObjectProjectionsIntersection  },
                { CheckType.ObjectProjectionFullInclusionInObjectProjection.ToString(), CheckType.ObjectProjectionFullInclusionInObjectProjection  },

                { CheckType.GroupAttributeSum.ToString(), CheckType.GroupAttributeSum },
                { CheckType.GroupArea.ToString(), CheckType.GroupArea },
                { CheckType.ObjectsCountInGroup.ToString(), CheckType.ObjectsCountInGroup  },
                { CheckType.ValueOfNumericAttribute.ToString(), CheckType.ValueOfNumericAttribute  },
                { CheckType.ValueOfStringAttribute.ToString(), CheckType.ValueOfStringAttribute  },
                { CheckType.Condition.ToString(), CheckType.Condition  },
                { CheckType.AngleBetweenObjectsAxes.ToString(), CheckType.AngleBetweenObjectsAxes  },
                { CheckType.DistanceBetweenObjectsAxes.ToString(), CheckType.DistanceBetweenObjectsAxes  },

                { CheckType.ObjectsDuplicate.ToString(), CheckType.ObjectsDuplicate  },
                { CheckType.AttributeNumberingSequence.ToString(), CheckType.AttributeNumberingSequence  },
                { CheckType.ObjectsInclusionInVolume.ToString(), CheckType.ObjectsInclusionInVolume  },
                { CheckType.RelContainedIn.ToString(), CheckType.RelContainedIn },
                { CheckType.Select.ToString(), CheckType.Select }
            };
        /// <summary>
        /// Returns the shared dictionary itself, not a copy, so a change made by one caller is seen
        /// by all.
        /// </summary>
        public static Dictionary<string, CheckType> CheckTypeLocalizations
        {
            get { return m_checkTypeLocalizations; }
        }

        /// <summary>
        /// Members take implicit values from 0 in declaration order, so inserting or reordering
        /// members changes their numeric values.
        /// </summary>
        public enum CheckType
        {
            MinDistance, 
            MaxDistance,
            DistanceBetweenObjects,
            PointOnLine,

            ObjectPointInObject,
            ObjectsExist,
            ObjectsIntersection,
            ObjectsTouch,
            ObjectsFullInclusion,

            ObjectPointProjectionInObjectProjection,
            ObjectProjectionsIntersection,
            ObjectProjectionFullInclusionInObjectProjection,

            GroupAttributeSum,
            GroupArea,
            ObjectsCountInGroup,
            ValueOfNumericAttribute,
            ValueOfStringAttribute,
            Condition,
            AngleBetweenObjectsAxes,
            DistanceBetweenObjectsAxes,

            ObjectsDuplicate,
            AttributeNumberingSequence,

            ObjectsInclusionInVolume,

            RelContainedIn,
            Select
        }



        public enum NumericCompareMode
        {
            EqualsToLeftLimit,
            NotEqualsToLeftLimit,
            LessStrictly,
            LessNotStrictly,
            GreaterStrictly,
            GreaterNotStrictly,
            InRangeBothStrictly, // Строго больше левого строго меньше правого
            InRangeBothNotStrictly, // Не строго больше левого не строго меньше правого
            InRangeLeftStrictlyRightNotStrictly,
            InRangeLeftNotStrictlyRightStrictly,
            InList,
            NotInList,
            Formula,
            NotSet
        }
        public enum StringCompareMode
        {
            Equals,
            NotEquals,
            InList,
            NotInList,
            Regex
        }
        /// <summary>
        /// Members are listed in the same order as the COMPARATOR_SYS_NAME_ constants, though
        /// nothing here maps one to the other.
        /// </summary>
        public enum Comparator
        {
            Equality,
            Less,
            LessOrEqual,
            Greater,
            GreaterOrEqual,
            List,
            Regex,
            Formula
        }

        /// <summary>
        /// Explicit values start at 1, so default(CheckTypeMode) is 0, which names no member.
        /// </summary>
        public enum CheckTypeMode { Intersection = 1, Touch = 2 }

        public enum SetOperation
        {
            OnlyLeft,
            OnlyRight,
            Union,
            Intersection,
            Difference,
            SymmetricDifference,
            Complement, // дополнение множества на пространство задачи
            /// <summary>
            /// Alias sharing Complement's value. Enum.Parse accepts either name, but ToString on
            /// that value may return either one.
            /// </summary>
            SecondExceptFirst = Complement
        }

        #endregion
    }

    // класс пары (строка global-id и int id)
    public class IfcIdSet
    {
        /// <summary>
        /// Both fields are set only in the constructor, so the hash code of an instance stays
        /// stable while it is used as a key.
        /// </summary>
        private string m_globalId;
        private int m_ifcId;
        public string GlobalId
        {
            get { return m_globalId; }
        }
        public int IfcId
        {
            get { return m_ifcId; }
        }

        /// <summary>
        /// There is no null check: a null globalId is stored, and two such instances with equal ids
        /// compare equal.
        /// </summary>
        public IfcIdSet(string globalId, int ifcId)
        {
            m_globalId = globalId;
            m_ifcId = ifcId;
        }
        /// <summary>
        /// Matches any IfcIdSet, including derived types, with the same ordinal global id and
        /// integer id. A null or a different type gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            bool isEq = false;
            if (obj is IfcIdSet)
            {
                IfcIdSet set = (IfcIdSet)obj;
                isEq = m_globalId == set.m_globalId && m_ifcId == set.m_ifcId;
            }
            return isEq;
        }

        public override int GetHashCode()
        {
            // unchecked lets the multiplications wrap instead of throwing in checked builds.
            // EqualityComparer hashes a null globalId as 0.
            unchecked
            {
                return (-1302249955 * -1521134295 + EqualityComparer<string>.Default.GetHashCode(m_globalId)) * -1521134295 + m_ifcId.GetHashCode();
            }
        }
    }
}

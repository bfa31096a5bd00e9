using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq.Expressions;
using System.Reflection;

namespace Pelvira {
    public static partial class Util {
        /// <summary>
        /// Tolerance used by the comparison overloads that take no tol argument.
        /// </summary>
        public const double DEF_TOL = 0.0001;
        private static NumberFormatInfo CultInfo = InitializeInVInfo();

        /// <summary>
        /// Works like object.Equals, except that two Colors with the same A, R, G and B count as
        /// equal even when Color's own Equals tells them apart. An example is a named color and one
        /// built from the same ARGB values.
        /// </summary>
        public static bool Equals(object x, object y) {
            if (!object.Equals(x, y)) {
                if ((x != null) && (y != null) && x.GetType() == y.GetType() && x.GetType() == typeof(Color)) {
                    if (((Color)x).A == ((Color)y).A && ((Color)x).R == ((Color)y).R && ((Color)x).G == ((Color)y).G && ((Color)x).B == ((Color)y).B)
                        return true;
                    else
                        return false;
                }
                else
                    return false;
            }
            else
                return true;
        }

        #region Strings & Numbers

        private static NumberFormatInfo InitializeInVInfo() {
            NumberFormatInfo result = (NumberFormatInfo)NumberFormatInfo.InvariantInfo.Clone();
            result.NumberDecimalSeparator = ",";

            return result;
        }

        public static bool IsEmpty(this string str) {
            return string.IsNullOrEmpty(str);
        }

        public static double ToDoubleEx(string str) {
            return ToDoubleEx(str, 0);
        }

        public static double ToDoubleEx(string str, double curVal) {
            // Current culture first, then invariant, then the comma format. A string that fails
            // every parse returns curVal.
            return ToDoubleEx(str, out double val) ? val : curVal;
        }

        /// <summary>
        /// curVal must be a boxed double; unboxing any other type, a boxed int included, throws
        /// InvalidCastException.
        /// </summary>
        public static double ToDoubleEx(string str, object curVal) {
            double val = (double)curVal;
            return ToDoubleEx(str, val);
        }

        /// <summary>
        /// Accepts leading and trailing white space, a sign, a decimal point, an exponent and group
        /// separators. When every attempt fails, the result is false and curVal is 0.
        /// </summary>
        public static bool ToDoubleEx(string str, out double curVal) {
            const NumberStyles style = NumberStyles.Float | NumberStyles.AllowThousands | NumberStyles.AllowTrailingWhite;

            bool res = double.TryParse(str, style, NumberFormatInfo.CurrentInfo, out curVal);

            if (!res)
                res = double.TryParse(str, style, NumberFormatInfo.InvariantInfo, out curVal);

            if (!res)
                res = double.TryParse(str, style, CultInfo, out curVal);

            return res;
        }

        public static int ToInt32Ex(string str, int curVal) {
            // Input that cannot be parsed keeps curVal.
            return int.TryParse(str, out int val) ? val : curVal;
        }

        /// <summary>
        /// curVal must be a boxed int; otherwise the unboxing cast throws InvalidCastException.
        /// </summary>
        public static int ToInt32Ex(string str, object curVal) {
            int val = (int)curVal;
            return ToInt32Ex(str, val);
        }

        /// <summary>
        /// Проверка является ли встреченный символ числом
        /// </summary>
        /// <param name="s"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        private static bool IsDigitInStr(string s, int index) {
            // Проверяет, если встретили число или точку перед которой есть число
            if (Char.IsDigit(s[index])
                || (s[index] == '.' && s.Length > index + 1 && Char.IsDigit(s[index + 1])))
                return true;

            return false;
        }

        /// <summary>
        /// Compares embedded numbers by value, so "file2" sorts before "file10". Null and empty
        /// strings equal each other and sort before everything else. When the scan finds no
        /// difference, as with "a01" against "a1", String.Compare settles the order.
        /// </summary>
        public static int CompareStrDigit(string s1, string s2) {
            if (String.IsNullOrEmpty(s1) && String.IsNullOrEmpty(s2))
                return 0;
            if (String.IsNullOrEmpty(s1))
                return -1;
            if (String.IsNullOrEmpty(s2))
                return 1;

            int i = 0, j = 0;

            while (i < s1.Length && j < s2.Length) {
                // Если встретили число или точку после которой есть число - парсим (могут быть числа с десятичной точкой)
                if (IsDigitInStr(s1, i) && IsDigitInStr(s2, j)) {
                    // Увеличиваем счетчик, прежде чем использовать
                    int beginNumIndex1 = i;
                    // A run starts at a digit or a dot and then takes only digits. So "1.5" is
                    // read as 1, and ".5" is read as 0.5 on the next pass.
                    i++;
                    for (; i < s1.Length && Char.IsDigit(s1[i]); i++) ;
                    double n1 = ToDoubleEx(s1.Substring(beginNumIndex1, i - beginNumIndex1));

                    // Увеличиваем счетчик, прежде чем использовать
                    int beginNumIndex2 = j;
                    j++;
                    for (; j < s2.Length && Char.IsDigit(s2[j]); j++) ;
                    double n2 = ToDoubleEx(s2.Substring(beginNumIndex2, j - beginNumIndex2));

                    // Equal values, such as "007" and "7", fall through, and scanning resumes
                    // after both runs.
                    if (n1 < n2)
                        return -1;
                    else if (n1 > n2)
                        return 1;
                }
                else {

                    // Other characters compare by UTF-16 code, so case matters and 'B' sorts
                    // before 'a'.
                    if (s1[i] < s2[j])
                        return -1;
                    if (s1[i] > s2[j])
                        return 1;

                    ++i;
                    ++j;
                }
            }

            return String.Compare(s1, s2);
        }

        public static List<T> ToList<T>(IEnumerable<T> a) {
            List<T> b = new List<T>();
            foreach (T item in a) {
                b.Add(item);
            }
            return b;
        }

        /// <summary>
        /// Returns the first item the predicate accepts, or def when none does or source is empty.
        /// </summary>
        public static TSource FirstOrDefault<TSource>(IEnumerable<TSource> source, Func<TSource, bool> predicate, TSource def) {
            foreach (TSource item in source) {
                if (predicate(item) == true) {
                    return item;
                }
            }
            return def;
        }

        #endregion

        #region Column Indexes

        private const int alphaBase = 65;
        private const int alphaSize = 26;

        // Converts a letter-based zero-indexed alphabetic sequence into a numeric index
        // e.g. A->0, B->1, C->2, ..., Z->25, AA->26, AB->27 etc.
        public static int ConvertIndex(string index) {
            // Every letter but the last adds one extra. Trace "AB": 'A' gives 0 + 1 = 1, then 1 *
            // 26 + 1 = 27. So "AAA" is 702, right after the 702 one- and two-letter names. A
            // letter more than 26 places past 'A' throws ArgumentOutOfRangeException, and an empty
            // string gives 0.
            if (index == null)
                throw new ArgumentNullException("index");

            int result = 0;

            for (int i = 0; i < index.Length; ++i) {
                result *= alphaSize;
                if (index[i] - alphaBase > alphaSize)
                    throw new ArgumentOutOfRangeException("Invalid string char. All chars mast be from A to Z.");

                result += index[i] - alphaBase + ((i < index.Length - 1 && index.Length > 1) ? 1 : 0);
            }

            return result;
        }

        // Converts a numeric index into a letter-based zero-indexed alphabetic sequence
        // e.g. 0->A, 1->B, 2->C, ..., 25->Z, 26->AA, 27->AB etc.
        public static string ConvertIndex(int index) {
            // Zero maps to "A" directly, because the loop does not run for it. After the first
            // letter, each step subtracts one before taking the remainder, which undoes the extra
            // one added by ConvertIndex(string). Trace 27: 27 % 26 = 1 gives "B" and 27 / 26 = 1,
            // then 1 - 1 = 0 gives "AB". Negative input returns an empty string.
            string result = index == 0 ? 'A'.ToString() : String.Empty;
            int step = alphaSize;
            int baseChar = alphaBase;

            while (index > 0) {
                if (result.Length >= 1) --index;
                result = ((char)(index % step + baseChar)) + result;
                index /= step;
            }

            return result;
        }

        #endregion

        /// <summary>
        /// Accepts "x,y" or "x;y", optionally in braces, with white space around the parts, such as
        /// "{ 10; 20 }". An unmatched opening brace or a part count other than two throws
        /// FormatException, and a non-integer part throws from int.Parse. A blank string throws
        /// IndexOutOfRangeException at point[0].
        /// </summary>
        public static Point ParsePoint(string point) {
            point = point.Trim();

            if (point[0] == '{') {
                if (point[point.Length - 1] != '}') {
                    throw new FormatException();
                }
                point = point.Substring(1, point.Length - 2).Trim();
            }

            string[] components = point.Split(new char[] { ';', ',' });
            if (components.Length != 2) {
                throw new FormatException();
            }

            return new Point(int.Parse(components[0].Trim()), int.Parse(components[1].Trim()));
        }

        #region Sorting
        /// <summary>
        /// Works in block widths k = 2, 4, 8 and so on below twice the count, ordering each block
        /// at n by compare-and-swap between its halves. The method never writes to collection
        /// itself. swapCallback(i, j) must exchange those items in collection, because later
        /// comparisons read the new order from it. For k = 2, each pair (0,1), (2,3) and so on is
        /// compared once and swapped if out of order.
        /// </summary>
        public static void MergeSort<T>(IList<T> collection, Comparison<T> comparision, Action<int, int> swapCallback) {
            // n -- remained size
            // k -- sorting step
            for (int k = 2; k < collection.Count * 2; k *= 2) {
                // Самый большой размер минимально упорядоченного блока, в раза 2 боьше чем предыдущий шаг
                for (int n = 0; n < collection.Count; n += k) {
                    // Счетчик с начала 
                    int i = 0;
                    // Счетчик с середины
                    int j = k >> 1;
                    // Флаг показывает, были ли перестановки на этом шаге
                    bool b = false;
                    // Если не прошли сравнение до конца или перестановки состоялись, то выполняем
                    while (j < k || b) {
                        if (j >= k) {
                            i = 0;
                            j = k >> 1;
                            b = false;
                        }

                        i += n;
                        j += n;
                        // Вышли за пределы сравниваемого блока
                        if (j < collection.Count) {
                            // если надо поменять значения(для этого сравниваются 2 половины соответственно) 
                            if (comparision(collection[i], collection[j]) > 0) {
                                swapCallback(i, j);
                                // A swap whose left index already lies in the block's second half
                                // asks for another pass, which restarts from the block's first
                                // pair.
                                b |= (i - n) >= k >> 1;
                            }
                            else if (b) {
                                i = 0;
                                j = k >> 1;
                                b = false;
                            }

                            // Следующая пара
                            ++i;
                            if (i >= j) ++j;

                            i -= n;
                            j -= n;
                        }
                        else {
                            // Running past the end of the collection ends the block unless a swap
                            // requested another pass.
                            if (b == false) {
                                // Если был проход и не было перестановок, то останавливаем цикл
                                break;
                            }
                            else {
                                // Нет причин для остановки, делаем новый проход
                                i = 0;
                                j = k >> 1;
                                b = false;
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region Trigonometry
        /// <summary>
        /// Degrees to radians: 180 gives π.
        /// </summary>
        public static double A2R(double rAngle) {
            return rAngle * System.Math.PI / 180;
        }

        public static double R2A(double rAngle) {
            return rAngle * 180 / System.Math.PI;
        }
        #endregion

        #region Floats
        /// <summary>
        /// Values within DEF_TOL of each other count as equal, and r1 is returned then; min does
        /// the same through FLE.
        /// </summary>
        public static double max(double r1, double r2) {
            return (FGE(r1, r2)) ? r1 : r2;
        }

        public static double min(double r1, double r2) {
            return (FLE(r1, r2)) ? r1 : r2;
        }

        /// <summary>
        /// The band is inclusive: FEQ(1.0, 1.00005, 0.0001) is true. FGT needs a to exceed b by
        /// more than tol. FLT and FLE negate FGE and FGT, so each pair splits the number line at
        /// the same edges.
        /// </summary>
        public static bool FEQ(double a, double b, double tol) {
            return (a - tol <= b && b <= a + tol);
        }

        public static bool FNE(double a, double b, double tol) {
            return !FEQ(a, b, tol);
        }

        public static bool FGT(double a, double b, double tol) {
            return a - tol > b;
        }

        public static bool FGE(double a, double b, double tol) {
            return a >= b - tol;
        }

        public static bool FLT(double a, double b, double tol) {
            return !FGE(a, b, tol);
        }

        public static bool FLE(double a, double b, double tol) {
            return !FGT(a, b, tol);
        }

        /// <summary>
        /// Gives 0 for values within ±tol, otherwise 1 or -1.
        /// </summary>
        public static double SIGN(double a, double tol) {
            return (FEQ(a, 0.0, tol)) ? 0.0 : ((FGT(a, 0.0, tol)) ? 1.0 : -1.0);
        }

        public static bool FEQ(double a, double b) { return (a - DEF_TOL <= b && b <= a + DEF_TOL); }
        public static bool FNE(double a, double b) { return !FEQ(a, b); }
        public static bool FGT(double a, double b) { return a - DEF_TOL > b; }
        public static bool FGE(double a, double b) { return a >= b - DEF_TOL; }
        public static bool FLT(double a, double b) { return !FGE(a, b); }
        public static bool FLE(double a, double b) { return !FGT(a, b); }
        public static double SIGN(double a) { return (FEQ(a, 0.0, DEF_TOL)) ? 0.0 : ((FGT(a, 0.0, DEF_TOL)) ? 1.0 : -1.0); }
        #endregion
        #region MethodOf
        /// <summary>
        /// Takes a method group and returns its MethodInfo.
        /// </summary>
        internal static MethodInfo methodof(Action method) { return method.Method; }
        internal static MethodInfo methodof<T>(Action<T> method) { return method.Method; }
        internal static MethodInfo methodof<T1, T2>(Action<T1, T2> method) { return method.Method; }
        #endregion

        public static CultureInfo GetCulture() {
            return Renlelia.Gate.IMGate.Gate.GetCulture();
        }

        /// <summary>
        /// Null becomes an empty string. Doubles and floats use GetCulture, and other values use
        /// their own ToString.
        /// </summary>
        public static string ObjectToString(object value) {
            if (value == null) {
                return String.Empty;
            }
            else if (value is double) {
                return ((double)(value)).ToString(GetCulture());
            }
            else if (value is float) {
                return ((float)(value)).ToString(GetCulture());
            }
            else {
                return value.ToString();
            }
        }

        /// <summary>
        /// The lambda body must be a member access, as in () =&gt; obj.Width, which yields "Width".
        /// Any other body fails the cast with InvalidCastException.
        /// </summary>
        public static string GetNameOf<T>(Expression<Func<T>> property) {
            return (((MemberExpression)property.Body).Member).Name;
        }
    }
}

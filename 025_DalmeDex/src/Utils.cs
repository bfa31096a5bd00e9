/*
 * Collects static helpers: string and number conversion in the culture of the resource set, a JSON
 * round-trip object copy, text encoding conversion, WPF visual-tree searches and binding setup, a
 * native visibility check for WinForms controls, and property-change notification driven by
 * member-access lambdas. Several helpers catch exceptions, log them through
 * McContext.DebugOutputMessage or drop them, and return a default such as null or an empty string.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Data;
using System.Windows.Forms;
using System.Windows.Media;
using System.Windows.Threading;
using Pelvira.AplicationServices;

using Newtonsoft.Json;

namespace DalmeDex
{
    internal static class Utils
    {
        /// <summary>
        /// Конвертировать строку в bool.
        /// </summary>
        public static bool ConvertStringToBool(string str)
        {
            // Null, or text that bool.TryParse rejects (anything other than true or false in any
            // letter case, surrounding spaces allowed), yields false.
            bool retValue = false;

            if (str != null)
                bool.TryParse(str, out retValue);

            return retValue;
        }

        /// <summary>
        /// Конвертировать Bitmap в byte[].
        /// </summary>
        public static byte[] ConvertBitmapToByteArray(Bitmap bitmap)
        {
            // ImageConverter produces the bitmap as encoded image bytes, not as a raw pixel array.
            return (byte[])new ImageConverter().ConvertTo(bitmap, typeof(byte[]));
        }

        /// <summary>
        /// Конвертировать строку в заданную кодировку.
        /// </summary>
        public static string ConvertString(string str, Encoding encoding)
        {
            // Возвращаемое значение.
            string retValue = null;

            try
            {
                // The string is first encoded with Encoding.Default, so characters it cannot
                // represent are replaced before conversion; a null str throws here, is logged, and
                // the method returns null.
                Encoding currentEncoding = Encoding.Default;

                byte[] bytes = currentEncoding.GetBytes(str);

                // Encoding.Convert re-encodes the bytes into the target encoding, and GetString
                // then decodes them with that same encoding.
                byte[] convertBytes = Encoding.Convert(currentEncoding, encoding, bytes);
                retValue = encoding.GetString(convertBytes);
            }
            catch (Exception e)
            {
                McContext.DebugOutputMessage(e);
            }

            return retValue;
        }

        /// <summary>
        /// Создать копию объекта.
        /// </summary>
        public static Object CreateObjectCopy(Object obj)
        {
            Object objCopy = null;

            if (obj != null)
            {
                try
                {
                    // TypeNameHandling.Auto writes a type name wherever a value's runtime type
                    // differs from its declared type, so derived objects come back as the same
                    // types. Only members Json.NET serializes are copied, and any failure is
                    // dropped and yields null.
                    JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();
                    jsonSerializerSettings.TypeNameHandling = TypeNameHandling.Auto;
                    objCopy = JsonConvert.DeserializeObject(JsonConvert.SerializeObject(obj, jsonSerializerSettings), obj.GetType(), jsonSerializerSettings);
                }
                catch (Exception) { }
            }

            return objCopy;
        }

        /// <summary>
        /// Преобразовать объект в строку, который понимает ядро.
        /// </summary>
        public static string ConvertToString(Object obj)
        {
            // The resource culture is shared with DoubleTryParse, so a number written here parses
            // back there; null converts to an empty string.
            return Convert.ToString(obj, DalmeDex.Properties.Resources.Culture);
        }

        /// <summary>
        /// Перевод строки в double с учётом возможных языков.
        /// </summary>
        public static bool DoubleTryParse(string stringValue, out double doubleValue)
        {
            // NumberStyles.Any also accepts thousands separators, currency symbols, parentheses
            // and exponents.
            return double.TryParse(stringValue, System.Globalization.NumberStyles.Any, DalmeDex.Properties.Resources.Culture, out doubleValue);
        }

        /// <summary>
        /// Определить отображается ли вкладка.
        /// </summary>
        public static bool GetTabVisibility(this System.Windows.Forms.UserControl panelWrapper)
        {
            bool retValue = false;
            // Reading Handle before the handle exists would create it, so the IsHandleCreated
            // check keeps this a pure query and returns false for a control not yet created.
            if(panelWrapper != null && panelWrapper.IsHandleCreated)
            {
                // IsWindowVisible is true only if the window and all of its parents carry the
                // visible style, so a control under a hidden parent reports false.
                retValue = IsWindowVisible(panelWrapper.Handle);
            }
            return retValue;
        }

        /// <summary>
        /// Получить имя свойства.
        /// </summary>
        public static string GetPropertyName<T>(Expression<Func<T>> propertyLambda)
        {
            string propertyName = string.Empty;

            try
            {
                // Only a bare member access such as () => Obj.Name yields "Name"; any other body,
                // for instance a method call, leaves the empty string.
                var body = propertyLambda.Body as MemberExpression;

                if (body != null)
                {
                    propertyName = body.Member.Name;
                }
            }
            catch (Exception e)
            {
                McContext.DebugOutputMessage(e);
            }

            return propertyName;
        }

        /// <summary>
        /// Получить double значение объекта.
        /// </summary>
        public static double GetDoubleValue(Object obj)
        {
            // NaN marks a value that could not be read as a number; for example, null becomes an
            // empty string and fails to parse.
            double value = double.NaN;
            double tryParseValue = 0.0;
            if(DoubleTryParse(ConvertToString(obj), out tryParseValue))
            {
                value = tryParseValue;
            }

            return value;
        }

        /// <summary>
        /// Получить родительский элемент визуального дерева по заданому типу.
        /// </summary>
        public static DependencyObject GetVisualParentOfType(DependencyObject dependencyObject, Type type)
        {
            DependencyObject parent = null;

            if (dependencyObject != null && type != null)
            {
                // The search starts at the parent, so the element itself is never returned. The
                // match is on the exact type, not on derived types, and reaching the root returns
                // null.
                parent = System.Windows.Media.VisualTreeHelper.GetParent(dependencyObject);
                while (parent != null)
                {
                    if (parent.GetType() == type)
                        return parent;

                    parent = System.Windows.Media.VisualTreeHelper.GetParent(parent);
                }
            }
            return parent;
        }

        /// <summary>
        /// Получить родительский элемент визуального дерева по заданому типу DataContext.
        /// </summary>
        public static DependencyObject GetVisualParentWidthDataContextOfType(DependencyObject dependencyObject, Type type)
        {
            // dependencyObject must not be null, since VisualTreeHelper.GetParent rejects null.
            DependencyObject parent = System.Windows.Media.VisualTreeHelper.GetParent(dependencyObject);
            // Each recursive call returns either an ancestor whose DataContext is exactly the
            // given type or null, and null ends the loop. The walk therefore also stops at the
            // first ancestor that is not a FrameworkElement or has no DataContext, even if a match
            // lies above it.
            while (parent is FrameworkElement && ((FrameworkElement)parent).DataContext != null &&
                ((FrameworkElement)parent).DataContext.GetType() != type)
            {
                parent = GetVisualParentWidthDataContextOfType(parent, type);
            }

            // A stop at such an ancestor is turned into null, so only a matching ancestor is ever
            // returned.
            if (!(parent is FrameworkElement) || ((FrameworkElement)parent).DataContext == null)
                parent = null;

            return parent;
        }

        /// <summary>
        /// Проверить, являются ли символы шестнадцатеричными.
        /// </summary>
        public static bool IsHex(IEnumerable<char> chars)
        {
            // An empty sequence returns false, and the loop stops at the first character outside
            // 0–9, a–f and A–F; for example, "1aF" gives true and "1g2" gives false.
            bool isHex = false;

            foreach (char c in chars)
            {
                isHex = ((c >= '0' && c <= '9') ||
                         (c >= 'a' && c <= 'f') ||
                         (c >= 'A' && c <= 'F'));

                if (!isHex)
                {
                    break;
                }
            }

            return isHex;
        }

        /// <summary>
        /// Уведомить об изменении свойства.
        /// </summary>
        public static void PropertyChangedNotify<T>(object sender, Expression<Func<T>> propertyExpression, PropertyChangedEventHandler propertyChanged)
        {
            // With no subscribers nothing is evaluated; callers pass their current event delegate,
            // so the check reflects the subscribers at the time of the call.
            if (propertyChanged != null)
            {
                // The cast assumes a member-access lambda such as () => BackgroundBrush; any other
                // body throws InvalidCastException, unlike GetPropertyName, which falls back to an
                // empty string.
                string propertyName = ((MemberExpression)propertyExpression.Body).Member.Name;
                propertyChanged(sender, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Установить привязку элемента.
        /// </summary>
        public static void SetBinding<T>(DependencyObject targetObject, DependencyProperty targetProperty, object sourceObject, Expression<Func<T>> sourcePropertyLambda)
        {
            try
            {
                // An empty name, returned when the lambda is not a member access, skips the
                // binding instead of binding to the source object itself.
                string sourceProperty = GetPropertyName(sourcePropertyLambda);

                if(!string.IsNullOrEmpty(sourceProperty))
                {
                    var sourceBinding = new System.Windows.Data.Binding();
                    sourceBinding.Source = sourceObject;
                    sourceBinding.Path = new PropertyPath(sourceProperty);

                    // The binding takes the target property's default mode and replaces any
                    // binding already set there; errors are logged rather than thrown.
                    BindingOperations.SetBinding(targetObject, targetProperty, sourceBinding);
                }

            }
            catch(Exception e)
            {
                McContext.DebugOutputMessage(e);
            }
        }

        [DllImport("user32.dll")]
        static extern bool IsWindowVisible(IntPtr hWnd);
    }
}

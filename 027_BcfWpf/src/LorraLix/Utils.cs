using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq.Expressions;
using Newtonsoft.Json;

namespace LorraLix
{
    /// <summary>
    /// Helpers of the BCF panel (the members it calls, as in the Utils of the model-check part).
    /// </summary>
    internal static class Utils
    {
        /// <summary>Null or unparsable text gives false.</summary>
        public static bool ConvertStringToBool(string str)
        {
            bool retValue = false;
            if (str != null)
                bool.TryParse(str, out retValue);

            return retValue;
        }

        public static byte[] ConvertBitmapToByteArray(Bitmap bitmap)
        {
            return (byte[])new ImageConverter().ConvertTo(bitmap, typeof(byte[]));
        }

        /// <summary>Deep copy through Json.NET; any failure gives null.</summary>
        public static Object CreateObjectCopy(Object obj)
        {
            Object objCopy = null;

            if (obj != null)
            {
                try
                {
                    var jsonSerializerSettings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto };
                    objCopy = JsonConvert.DeserializeObject(JsonConvert.SerializeObject(obj, jsonSerializerSettings), obj.GetType(), jsonSerializerSettings);
                }
                catch (Exception) { }
            }

            return objCopy;
        }

        /// <summary>() => obj.Name gives "Name", anything else an empty string.</summary>
        public static string GetPropertyName<T>(Expression<Func<T>> propertyLambda)
        {
            return propertyLambda.Body is MemberExpression body ? body.Member.Name : string.Empty;
        }

        public static void PropertyChangedNotify<T>(object sender, Expression<Func<T>> propertyExpression, PropertyChangedEventHandler propertyChanged)
        {
            if (propertyChanged != null)
            {
                string propertyName = ((MemberExpression)propertyExpression.Body).Member.Name;
                propertyChanged(sender, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}

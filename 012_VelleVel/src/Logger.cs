/*
 * Writes error, warning and information messages to the host's debug output. All public methods
 * share one Log routine. Log prefixes a level tag and the full name of the method that called into
 * Logger, then appends the indented formatted message and the exception on further lines. If the
 * stack cannot be read, the caller name becomes "[null]".
 */
using System;
using System.Reflection;
using System.Diagnostics;
using System.Text;
using System.Linq;

using Pelvira.AplicationServices;

namespace VelleVel
{
    /// <summary>
    /// Реализация журналирования ошибок
    /// </summary>
    internal static class Logger
    {
        public static void LogError(Exception e, string format, params object[] args)
        {
            Log(McContext.DebugMessageTypeEnum.Error, e, format, args);
        }

        public static void LogError(Exception e)
        {
            // Passes an empty format, so Log writes only the header line and the exception.
            Log(McContext.DebugMessageTypeEnum.Error, e, string.Empty);
        }

        public static void LogError(string format, params object[] args)
        {
            Log(McContext.DebugMessageTypeEnum.Error, null, format, args);
        }

        public static void LogWarning(string format, params object[] args)
        {
            Log(McContext.DebugMessageTypeEnum.Warning, null, format, args);
        }

        public static void LogInformation(string format, params object[] args)
        {
            Log(McContext.DebugMessageTypeEnum.Information, null, format, args);
        }

        private static void Log(McContext.DebugMessageTypeEnum logLevel,
            Exception e, string format, params object[] args)
        {
            string strStatus = string.Empty;
            // Sets the spaces after "TAG:". Warnings keep 1, info uses 4 and errors 5, e.g. "FAIL:
            // Namespace.Type.Method".
            int paddingLenght = 1;
            switch (logLevel)
            {
                case McContext.DebugMessageTypeEnum.Information:
                    strStatus = "INFO";
                    paddingLenght = 4;
                    break;
                case McContext.DebugMessageTypeEnum.Error:
                    strStatus = "FAIL";
                    paddingLenght = 5;
                    break;
                case McContext.DebugMessageTypeEnum.Warning:
                    strStatus = "WARN";
                    break;
            }

            var sb = new StringBuilder(strStatus).Append(":").Append(' ', paddingLenght)
                .Append(GetStackInfo());

            // Skipped for a null or empty format. Otherwise format and args go to AppendFormat,
            // which throws if a placeholder has no matching argument.
            if (!string.IsNullOrEmpty(format))
                sb.AppendLine()
                    .Append(' ', 13)
                    .AppendFormat(format, args);
            if (e != null)
                sb.AppendLine()
                    .Append(e);
            McContext.DebugOutputMessage(sb.ToString(), logLevel);
        }

        private static string GetStackInfo()
        {
            try
            {
                var st = new StackTrace(true);
                // Skips every frame declared in a type named Logger to reach the real caller. The
                // ?? falls back to the top frame when all frames belong to such types.
                var method = st.GetFrames().Select(x => x.GetMethod())
                    .FirstOrDefault(x => x.DeclaringType.Name != typeof(Logger).Name) ?? 
                             st.GetFrame(0).GetMethod();
                return string.Format("{0}.{1}", method.DeclaringType.FullName, method.Name);
            }
            catch (Exception e1)
            {
                McContext.DebugOutputMessage(e1);
            }

            // Returned only after the stack lookup threw and that exception was logged.
            return "[null]";
        }
    }
}

/*
 * Formats diagnostic messages and sends them to the host's debug output. Every public method goes
 * through Log. Log builds a header from a level tag and the name of the first calling method
 * outside Logger. The formatted message and the exception text follow on their own lines.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.Text;
using Pelvira.ApplicationServices;

namespace VelleVel
{
    static class Logger
    {
        public static void LogError(Exception e, string format,
            params object[] args)
        {
            Log(McContext.DebugMessageTypeEnum.ERROR, e, format, args);
        }
        public static void LogError(Exception e)
        {
            // Passes an empty format, so only the header and the exception text are written.
            Log(McContext.DebugMessageTypeEnum.ERROR, e, string.Empty);
        }
        public static void LogError(string format, params object[] args)
        {
            Log(McContext.DebugMessageTypeEnum.ERROR, null, format, args);
        }

        public static void LogWarning(string format, params object[] args)
        {
            Log(McContext.DebugMessageTypeEnum.WARNING, null, format, args);
        }

        public static void LogInformation(string format, params object[] args)
        {
            Log(McContext.DebugMessageTypeEnum.INFORMATION, null, format, args);
        }

        static void Log(McContext.DebugMessageTypeEnum logLevel, Exception e, string format, params object[] args)
        {
            var str = string.Empty;
            // Sets the padding after the tag. Warnings keep 1, giving "WARN: ", while info gets 4
            // spaces and errors 5. An unlisted level gives an empty tag followed by ":" and one
            // space.
            int t = 1;

            switch (logLevel)
            {
                case McContext.DebugMessageTypeEnum.INFORMATION:
                    str = "INFO";
                    t = 4;
                    break;
                case McContext.DebugMessageTypeEnum.ERROR:
                    str = "FAIL";
                    t = 5;
                    break;
                case McContext.DebugMessageTypeEnum.WARNING:
                    str = "WARN";
                    break;
            }

            var builder = new StringBuilder(str).Append(":")
                .Append(' ', t)
                .Append(GetStackInfo());

            if (!string.IsNullOrEmpty(format))
            {
                // Puts the message on its own line, indented by 13 spaces. Placeholders in format
                // must match args, as AppendFormat requires.
                builder.AppendLine().Append(' ', 13).AppendFormat(format, args);
            }

            if (e != null)
            {
                builder.AppendLine().Append(e);
            }

            McContext.DebugOutputMessage(builder.ToString(), logLevel);
        }

        static string GetStackInfo()
        {
            try
            {
                // Walks the current stack and picks the first method whose declaring type name is
                // not Logger, which is the caller of the logger. If there is none, it falls back
                // to the top frame. Because the match is by simple name, any type named Logger is
                // skipped.
                var st = new System.Diagnostics.StackTrace(true);
                var ms = st.GetFrames().Select(x => x.GetMethod());
                var last = ms.FirstOrDefault(x => x.DeclaringType.Name != typeof(Logger).Name);
                if (last == null)
                {
                    last = st.GetFrame(0).GetMethod();
                }

                return string.Format("{0}.{1}", last.DeclaringType.FullName, last.Name);
            }
            catch (Exception e)
            {
                // при ошибке пишем в лог и возвращаем "[null]"
                McContext.DebugOutputMessage(e);
            }
            // Reached only when reading the stack threw, after that exception has been written to
            // the debug output.
            return "[null]";
        }
    }
}

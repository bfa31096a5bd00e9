/*
 * Appends styled HTML lines to a log file whose name is kept as a registry setting, driven by
 * command-line options handled left to right. Style options (bold, tag, color) set shared static
 * fields that the next text or append write uses, and sendLog then resets them to their defaults.
 * Clear empties the current log, newlog switches to a new file and saves its name, and append runs
 * a command through cmd.exe and logs what it prints. So a style option must come before the text
 * it is meant to style.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using TestTool;

namespace TestLog
{
    class Program
    {
        /// <summary>
        /// These style fields are shared by Main and sendLog and hold only until the next logged
        /// entry.
        /// </summary>
        public static String weight = "normal";
        public static String tag = "p";
        public static String color = "#000";
        public static String logName = "default.htm";

        static void Main(string[] args)
        {

            if (Test.IsDebug())
            {
                Console.WriteLine(">>Args");
                foreach (String argument in args)
                {
                    Console.WriteLine(argument);
                }
            }

            // When the stored name comes back empty, default.htm is used and saved, so later runs
            // find a value.
            logName = Windows.GetRegistryValue("logName");
            if (logName == "")
            {
                logName = "default.htm";
                Windows.SetRegistryValue("logName", logName);
            }

            // Options are matched case-insensitively through ToUpper, and an option that matches
            // none of the checks below is silently skipped.
            foreach (String option in args)
            {
                String[] arg = new String[2];

                // The split is at the first '=': "color=#f00" gives ["color", "#f00"], "bold"
                // gives ["bold", ""], and "text=a=b" gives ["text", "a=b"].
                if (option.IndexOf('=') == -1)
                {
                    arg[0] = option;
                    arg[1] = "";
                }
                else
                {
                    arg[0] = option.Substring(0, option.IndexOf('='));
                    arg[1] = option.Substring(option.IndexOf('=') + 1);
                }

                if (arg[0].ToUpper() == "HELP")
                {
                    Console.WriteLine("clear - чистим текущий лог");
                    Console.WriteLine("newlog - название нового файла логирования");
                    Console.WriteLine("bold - сделать следующий вставляемый текст жирным, по умолчанию нормальный");
                    Console.WriteLine("tag - поместить следующий вставляемый текст в определенный тег, по умолчанию \"p\"");
                    Console.WriteLine("color - изменить цвет следующего вставляемого текста, по умолчанию #000 ");
                    Console.WriteLine("text - вставка текста");
                    Console.WriteLine("append - вставка текста, получаемого вызовом другого приложения, например append=\"ipconfig.exe /all\" ");
                }

                if (arg[0].ToUpper() == "BOLD")
                {
                    weight = "bold";
                }
                
                if (arg[0].ToUpper() == "TAG")
                {
                    tag = arg[1];
                }

                if (arg[0].ToUpper() == "COLOR")
                {
                    color = arg[1];
                }

                if (arg[0].ToUpper() == "CLEAR")
                {
                    try
                    {
                        // Opening with append set to false truncates the file, so the log is left
                        // empty.
                        using (StreamWriter myWriter = new StreamWriter(logName, false, Encoding.Default))
                        {
                            myWriter.Write("");
                        }
                    }
                    catch (System.Exception myEx)
                    {
                        Console.WriteLine(myEx.Message);
                    }
                }

                if (arg[0].ToUpper() == "NEWLOG")
                {
                    // The name is switched before the file is created, and it is saved to the
                    // registry even if creating the file failed.
                    logName = arg[1];
                    try
                    {
                        using (StreamWriter myWriter = new StreamWriter(logName, false, Encoding.Default))
                        {
                            myWriter.Write("");
                        }
                    }
                    catch (System.Exception myEx)
                    {
                        Console.WriteLine(myEx.Message);
                    }
                    Windows.SetRegistryValue("logName", logName);

                }

                if (arg[0].ToUpper() == "TEXT")
                {
                    sendLog(arg[1]);
                }

                if (arg[0].ToUpper() == "APPEND")
                {
                    Console.WriteLine(">>>>>");
                    Console.WriteLine(">>>>> "+arg[1]);
                    Console.WriteLine(">>>>>");
                    var startInfo = new ProcessStartInfo();
                    startInfo.FileName = "cmd.exe";
                    // With /c, cmd runs the given command line and exits; ReadToEnd blocks until
                    // the child closes its output, which is then logged as one entry.
                    startInfo.Arguments = "/c "+arg[1];
                    startInfo.RedirectStandardOutput = true;
                    startInfo.UseShellExecute = false;
                    var process = Process.Start(startInfo);
                    var output = process.StandardOutput.ReadToEnd();
                    sendLog(output);
                }
            }
        }

        /// <summary>
        /// Each call opens the log in append mode. With tag "h1", color "red", weight "bold" and
        /// text "Hi", it writes &lt;h1 style="color:red;font-weight:bold"&gt;Hi&lt;/h1&gt;. An
        /// empty tag writes the text unwrapped.
        /// </summary>
        public static void sendLog(String text)
        {
            try
            {
                using (StreamWriter myWriter = new StreamWriter(logName, true, Encoding.Default))
                {
                    if (tag == "")
                    {
                        myWriter.WriteLine(text);
                    }
                    else
                    {
                        myWriter.WriteLine("<" + tag + " style=\"color:" +color+ ";font-weight:" + weight + "\">"+text+"</" +tag+ ">");
                    }
                }
            }
            catch (System.Exception myEx)
            {
                Console.WriteLine(myEx.Message);
            }
            // The reset also runs after a failed write, because the catch above swallows the
            // error.
            weight = "normal";
            tag = "p";
            color = "#000";
        }
    }
}

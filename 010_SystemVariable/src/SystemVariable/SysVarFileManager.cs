/*
 * Saves and loads name/value pairs as plain text, one pair per line with a tab between name and
 * value. SetSysVarsToFile writes the format that GetSysVarsFromFile reads back. The Data[]
 * overload first turns each variable into a Name to ValueString pair.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace SystemVariable {
    public class SysVarFileManager {
        public SysVarFileManager() {
        }

        public static Dictionary<string,string> GetSysVarsFromFile(string path) {            
            Dictionary<string,string> dict=new Dictionary<string,string>();
            StreamReader reader=null;
            try {
                reader=File.OpenText(path);
                if(reader != null) {
                    string text=reader.ReadToEnd();
                    // Lines are split on line feed alone, so a carriage return before it stays in
                    // that line's last field; blank lines are dropped.
                    string[] strings=text.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
                    foreach(string str in strings) {
                        string[] pair=str.Split(new string[] { "\t" }, StringSplitOptions.RemoveEmptyEntries);
                        // A line "NAME\t" loses its empty second piece and maps NAME to "". Pieces
                        // after the second are ignored, and a line of only tabs yields nothing and
                        // is skipped.
                        if(pair.Length==1) {
                            dict.Add(pair[0],"");
                        }
                        else if(pair.Length>1) {
                            dict.Add(pair[0],pair[1]);
                        }
                    }
                    reader.Close();
                } 
            }
            catch {
                if(reader != null) {
                    reader.Close();
                }
            }
            return dict;
        }

        /// <summary>
        /// Returns an empty string on success and a message otherwise; File.CreateText replaces any
        /// existing file.
        /// </summary>
        public static string SetSysVarsToFile(string path,Dictionary<string,string> dict) {
            string warning="";
            // A null path passes this test; File.CreateText then throws and the catch reports an
            // opening error.
            if(path=="" || dict==null) {
                return "Wrong parameters!";
            }
            string sz="";
            foreach(KeyValuePair<string,string> pair in dict) {
                sz+=pair.Key;
                sz+="\t";
                sz+=pair.Value;
                sz+="\n";
            }
            StreamWriter writer=null;
            try {
                writer=File.CreateText(path);
                if(writer != null) {
                    writer.Write(sz);
                    writer.Close();
                }
            }
            catch {
                if(writer != null) {
                    writer.Close();
                    warning="Error while writing to file!";
                }
                else {
                    warning="Error while openning to file!";
                }
            }
            return warning;
        }

        /// <summary>
        /// A repeated Name makes Dictionary.Add throw here, outside any catch. Null or empty data
        /// writes an empty file.
        /// </summary>
        public static string SetSysVarsToFile(string path,Data[] data) {
            Dictionary<string,string> dict=new Dictionary<string,string>();
            if(data != null && data.Length != 0) {
                foreach(Data sysvar in data) {
                    dict.Add(sysvar.Name,sysvar.ValueString);
                }
            }
            return SetSysVarsToFile(path,dict);
        }
    }
}

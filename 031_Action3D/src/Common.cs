/*
 * Module entry point and shared store for test results. Every test command reports pass or fail
 * through SetTestResult, which writes "1" or "0" as a string under a current-user registry subkey
 * for an outside tool to read; GetTestResult reads it back.
 */
using System;
using mah = Pelvira.AplicationServices.McContext;

using Pelvira.DatabaseServices;
using Pelvira.Runtime;

using Microsoft.Win32;
using dbg = System.Diagnostics.Debug;

using Pelvira.Mc3D;
using Pelvira.Geometry;
using tas = Pelvira.TransientServices.McTransientManager;

namespace Action3D
{
    [ContainsCommands]
    class Common : Pelvira.Runtime.IExtensionApplication
    {
        #region IExtensionApplication Members

        public void Initialize()
        {
            // Called by the host when the module loads; it only announces the load.
            mah.ShowNotification(String.Format("\r\n3D FUNCTIONS INITIALIZE\r\n"));
        }

        public void Terminate()
        {
        }
        #endregion

        [CommandMethod("TEST_3D_ACTIONS", CommandFlags.Undoable | CommandFlags.NoHistory |
            CommandFlags.NoBlockEditor | CommandFlags.NoPaperSpace | CommandFlags.Session)]
        public void test000()
        {
            mah.ShowNotification("3DCOMPARE");
            mah.ShowNotification("3DACTION");
        }

        #region  Результат теста в регистре
        // Записать в peгистр
        public static void SetTestResult(bool value)
        {
            // Overwrites the single "resultType" value, so only the latest call survives.
            TestRegPutValue("resultType", value ? "1" : "0");
        }

        public static bool GetTestResult()
        {
            // A missing key, a missing value, a non-string value or anything other than "1" all
            // read as false.
            string resType = TestRegGetValue("resultType");
            if (String.IsNullOrEmpty(resType))
                return false;

            if (resType == "1")
                return true;

            return false;
        }
        // работа с реестром
        private static RegistryKey RegGetTestToolKey(bool bWriteable)
        {
            // OpenSubKey returns null when the subkey does not exist, and exceptions are
            // swallowed, so callers must handle a null key. The subkey is never created here.
            RegistryKey rkTestTool = null;
            try
            {
                rkTestTool = Registry.CurrentUser.OpenSubKey(@"Software\testManager", bWriteable); ;
            }
            catch (Exception)
            {
            }

            return rkTestTool;
        }

        private static string TestRegGetValue(string sValName)
        {
            string sValue = "";
            RegistryKey rkKey = RegGetTestToolKey(false);
            try
            {
                if (rkKey != null)
                {
                    // The as cast turns a value that is not a string into null.
                    sValue = rkKey.GetValue(sValName) as string;
                }
            }
            catch
            {
                sValue = "";
            }
            finally
            {
                if (rkKey != null)
                    rkKey.Close();
            }

            return sValue;
        }

        private static void TestRegPutValue(string sValName, string value)
        {
            // When the subkey is absent the write is skipped without error; null or empty values
            // are stored as "0".
            RegistryKey rkTestTool = RegGetTestToolKey(true);
            if (rkTestTool != null)
            {
                if (String.IsNullOrEmpty(value)) value = "0";
                rkTestTool.SetValue(sValName, value, RegistryValueKind.String);
                rkTestTool.Close();
            }
        }
        #endregion
    }
}

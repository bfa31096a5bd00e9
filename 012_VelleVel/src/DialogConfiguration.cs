using VelleVel.UserInterface;
using Microsoft.Win32;
using Pelvira.AplicationServices;
using System;
using System.Collections.Generic;

namespace VelleVel
{
    /// <summary>
    /// Предоставляет доступ к видимости окна диалога.
    /// </summary>
    internal class DialogConfiguration
    {
        /// <summary>
        /// Имя ключа в реестре.
        /// </summary>
        private const string VisibleDialogName = "VisibleDialog";

        /// <summary>
        /// Путь к разделу реестра.
        /// </summary>
        private static string sRegPath = null;

        private Dictionary<Type, Func<IElementsBuilder, SolidFeatureWindowViewModel>> m_mapViewModels 
            = new Dictionary<Type, Func<IElementsBuilder, SolidFeatureWindowViewModel>>();

        public DialogConfiguration(bool debugMode)
        {
            // The "smDebug" option overrides the passed flag, which serves only as the default.
            IsDebugMode = McContext.GetIntOption("Nano3d", debugMode ? 1 : 0, "smDebug") > 0;
        }

        public bool IsDebugMode { get; private set; }

        /// <summary>
        /// Позволяет получить или указать видимость диалога.
        /// Запись значения происходит в реестр.
        /// </summary>
        public static bool IsVisible
        {
            get
            {
                return GetValueFromRegistry();
            }
            set
            {
                SetValueToRegistry(value);
            }
        }

        /// <summary>
        /// Возращает путь к разделу реестра.
        /// </summary>
        /// <returns>Путь к разделу</returns>
        private static string GetRegPath()
        {
            if (sRegPath == null)
            {
                sRegPath = McContext.GetDataPath(McContext.DataPathType.Addins) + "\\"
                    + "SM";
            }

            return sRegPath;
        }

        /// <summary>
        /// Получает значение видимости окна диалога в реестре.
        /// </summary>
        /// <returns>bool. Видимость диалога.</returns>
        private static bool GetValueFromRegistry()
        {
            // CreateSubKey also creates the key on first use, so reading never fails for a missing
            // key.
            var key = Registry.CurrentUser.CreateSubKey(GetRegPath());
            bool visible = true;
            try
            {
                object value = key.GetValue(VisibleDialogName);
                key.Close();

                // A missing value is written as true so the dialog shows by default and the entry
                // exists afterwards.
                if (value != null)
                {
                    visible = Convert.ToBoolean(value);
                }
                else
                {
                    SetValueToRegistry(true);
                }
            }
            catch (Exception ex)
            {
                // Read errors are logged and the dialog falls back to visible.
                Logger.LogError(ex);
            }

            return visible;
        }

        /// <summary>
        /// Записывает видимость окна диалога в реестр.
        /// </summary>
        /// <param name="value">bool. Видимость диалога.</param>
        private static void SetValueToRegistry(bool value)
        {
            var key = Registry.CurrentUser.CreateSubKey(GetRegPath());

            try
            {
                key.SetValue(VisibleDialogName, value);
                key.Close();
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
            }
        }
    }
}

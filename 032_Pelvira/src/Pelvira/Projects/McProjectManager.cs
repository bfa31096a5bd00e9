using System;
using Pelvira.DatabaseServices;

namespace Pelvira.Projects
{
    /// <summary>
    /// Класс обеспечивает управление проектами.
    /// </summary>
    public sealed partial class McProjectManager
    {
        /// <summary>
        /// Типа получения текущего проекта или создания и проектов.
        /// </summary>
        public enum GetPrjType
        {
            /// <summary>
            /// Bit 0x00010000 marks binding, and each AndBind value is that bit plus a base value.
            /// For example, OpenAndBind = 0x00010000 | Open (0x0004) = 0x00010004. Auto carries the
            /// same bit with low value 1, and Not is zero with no bits set.
            /// </summary>
            Not = 0x00000000,
            Auto = 0x00010001,
            GetCurrent = 0x0002,
            Open = 0x0004,
            CreateNew = 0x0008,
            GetCurrentAndBind = 0x00010002,
            OpenAndBind = 0x00010004,
            CreateNewAndBind = 0x00010008,
ActiveProject = GetCurrent,
Existing = Open,
MgdProject = Auto
}

        public static String Root_PPR = "PPR";
        public static String Root_CM = "CM";
        public static String Root_TCM = "TCM";
        public static String Root_ARCH = "ARCH";

        /// <summary>
        /// Проверяет наличия проекта и создает.
        /// </summary>
        /// <param name="CreateType">Вид создания проекта.</param>
        /// <param name="desiredRoot">Желаемый корневой каталог.</param>
        /// <returns>Найден проект.</returns>
        public static McProject GetProject(GetPrjType CreateType, String desiredRoot)
        { return GetProject(null, CreateType, desiredRoot, string.Empty); }

        /// <summary>
        /// Проверяет наличия проекта и создает.
        /// </summary>
        /// <param name="desiredRoot">Желаемый корневой каталог.</param>
        /// <returns>Проект, открытый в данном приложении.</returns>
        public static McProject GetProject(String desiredRoot)
        { return McProjectManager.GetProject(null, GetPrjType.Not, desiredRoot, string.Empty); }
    }
}

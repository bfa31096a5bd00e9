using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.DataServices;
using Pelvira.DatabaseServices;
using Pelvira.Symbols;
using Pelvira.Geometry;

namespace McConnection
{
    public partial class UniversalObjectTemplateForm : Form
    {
        /// <summary>
        /// Класс McCompResMan (ComponentResourceManager) предоставляет доступ к ресурсам неинвариантной Локали.
        /// </summary>
        private class McCompResMan : ComponentResourceManager
        {
            /// <summary>
            /// Текущая локаль.
            /// </summary>
            private System.Globalization.CultureInfo Culture { get { return McContext.GetCulture(); } }


            /// <summary>
            /// Конструктор, в котором вызывает конструктор ComponentResourceManager(Type t).
            /// </summary>
            /// <param name="t">Тип, представляющий объект ресурса.</param>
            public McCompResMan(Type t) : base(t) { }


            /// <summary>
            /// Возвращает значение для ресурса с заданным именем и неинвариантной локалью.
            /// </summary>
            /// <param name="name">Имя ресурса.</param>
            /// <returns>Значение ресурса, соответствующее имени <paramref name="name"/>, и неинвариантной локали.</returns>
            public override object GetObject(string name)
            {
                // Try the current CAD language first; any failure there falls back to the base
                // lookup, so a missing localized resource never throws.
                try
                { return GetObject(name, Culture); }
                catch { }
                // The base lookup uses the culture the resource manager resolves itself, not the
                // CAD language.
                return base.GetObject(name);
            }


            /// <summary>
            /// Получает поток байтов для ресурса приложений, для которых задано имя и неинвариантная локаль.
            /// </summary>
            /// <param name="name">Имя ресурса, который требуется получить.</param>
            /// <returns>Неуправляемые данные о потоке памяти для запрошенного ресурса или значение NULL, если <paramref name="name"/> не найден.</returns>
            public new UnmanagedMemoryStream GetStream(string name)
            {
                // Same fallback order as GetObject: the current CAD language first, then the base
                // lookup.
                try
                { return GetStream(name, Culture); }
                catch { }
                return base.GetStream(name);
            }


            /// <summary>
            /// Возвращает значение строки для ресурса с заданным именем и неинвариантной локалью.
            /// </summary>
            /// <param name="name">Имя ресурса.</param>
            /// <returns>Значение ресурса, соответствующее имени <paramref name="name"/>, и неинвариантной локали.</returns>
            public override string GetString(string name)
            {
                // Same fallback order as GetObject, so form texts follow the CAD language when it
                // has a translation.
                try
                { return GetString(name, Culture); }
                catch { }
                return base.GetString(name);
            }


            /// <summary>
            /// Использует сведения о ресурсах для задания значения ресурса свойству объекта с неинвариантной локалью.
            /// </summary>
            /// <param name="value">Объект, содержащий свойство, которое подлежит настройке.</param>
            /// <param name="objectName">Имя объекта.</param>
            /// <param name="culture">Локаль (не используется, применяется текущая локаль).</param>
            public override void ApplyResources(object value, string objectName, System.Globalization.CultureInfo culture)
            {
                // The culture argument is ignored; the CAD language always takes priority.
                try { base.ApplyResources(value, objectName, Culture); }
                catch
                {
                    // If localized resources fail, apply the invariant ones so the control still
                    // gets its default texts; a second failure is swallowed.
                    try { base.ApplyResources(value, objectName, System.Globalization.CultureInfo.InvariantCulture); }
                    catch { }
                }
            }
        }
    }
}

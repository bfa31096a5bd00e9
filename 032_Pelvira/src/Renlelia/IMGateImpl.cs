using System;
using System.Windows.Forms;
using System.Drawing;
using Pelvira.Geometry;
using Pelvira.ApplicationServices;
using Pelvira.AplicationServices;
using Pelvira.ApplicationServices.UI;

namespace Renlelia
{
    class IMGateImpl : Renlelia.Gate.IMGate
    {
        /// <summary>
        /// Идентификатор платформы.
        /// </summary>
        public override int GetPlatformId()
        {
            // The platform enum is passed as its underlying integer, so callers compare against
            // that enum's numeric values.
            return (int)McContext.PlatformID;
        }

        // returns true when workin in AutoCAD
        /// <summary>
        /// Проверка работы в системе AutoCAD.
        /// </summary>
        public override bool IsFieldsEnabled()
        {
            // True only on the ACAD platform, and only when the configuration is neither BricsCAD
            // nor ZwCAD.
            return (McContext.PlatformID == Pelvira.PlatformID.ACAD) &&
                (McContext.ConfigurationID != Pelvira.ConfigurationID.BricsCAD) &&
                (McContext.ConfigurationID != Pelvira.ConfigurationID.ZwCAD);
        }
        /// <summary>
        /// Получить культуру, в которой работает САПР.
        /// </summary>
        public override System.Globalization.CultureInfo GetCulture()
        {
            return McContext.GetCulture();
        }
        /// <summary>
        /// Общие изображения из набора в ресурсах.
        /// </summary>
        /// <param name="image">Индекс изображения.</param>
        /// <returns>Изображение.</returns>
        public override Image GetCommonImage(int image)
        {
            // Any index outside the list, including a negative one, yields null instead of
            // throwing.
            if (image >= 0 && image < McContext.CommonImageList.Count)
            {
                return McContext.CommonImageList[image];
            }
            return null;
        }
        /// <summary>
        /// Общие изображения из набора Disabled (в ресурсах).
        /// </summary>
        /// <param name="image">Индекс изображения.</param>
        /// <returns>Изображение.</returns>
        public override Image GetCommonDisabledImage(int image)
        {
            // Same range rule as GetCommonImage, checked against the disabled list's own count.
            if (image >= 0 && image < McContext.CommonImageListDisabled.Count)
            {
                return McContext.CommonImageListDisabled[image];
            }
            return null;
        }
        /// <summary>
        /// Выполнение команд встроенной справки и встроенной параметризации.
        /// </summary>
        /// <param name="service">Тип сервиса.</param>
        /// <param name="id">Номер параграфа справки или параметра.</param>
        /// <param name="parent">Хэндл родительского окна.</param>
        public override void CallService(ContextServiceType service, string id, IntPtr parent)
        {
            // Any other service type is ignored.
            if (service == ContextServiceType.Help)
            {
                McContext.CallHelp(id, parent);
                return;
            }
            if (service == ContextServiceType.Options)
            {
                McParamManager.CallOptions(id, parent);
                return;
            }
        }
        /// <summary>
        /// Путь до каталога с данными.
        /// </summary>
        /// <param name="index">Индекс.</param>
        public override string GetDataPath(int index)
        {
            // The index is cast to McContext.DataPathType without a check, so it must follow that
            // enum's numbering.
            return McContext.GetDataPath((McContext.DataPathType)index);
        }
        /// <summary>
        /// Иконка активного приложения.
        /// </summary>
        public override Icon GetAppIcon()
        {
            return McContext.MainIcon;
        }
    }
}

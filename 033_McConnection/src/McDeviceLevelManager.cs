using Pelvira;
using Pelvira.Geometry;

namespace McConnection
{
    /// <summary>
    /// Класс уровня аппаратуры. На дальнейшую перспективу.
    /// </summary>
    public class McDeviceLevelManager : McVirtualLevelManager
    {
        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="TopMgr">Указатель на главный класс топологии</param>
        public McDeviceLevelManager(McTopManager TopMgr) : base(TopMgr)
        {
        }

        /// <inheritdoc />
        public override bool IsReady()
        {
            // Компонент готов, если готов базовый класс
            if (!base.IsReady())
            {
                // This level adds no readiness checks of its own, so it is ready exactly when the
                // base level manager is.
                return false;
            }

            return true;
        }

        /// <inheritdoc />
        public override bool Init()
        {
            // Проверка инициализации базового класса
            if (!base.Init())
            {
                // Initialization fails whenever base initialization fails; this level sets up
                // nothing further, so success depends only on the base.
                return false;
            }

            return true;
        }

    }
}

using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.AplicationServices;

namespace McConnection
{
    /// <summary>
    /// Класс уровня логики. На дальнейшую перспективу.
    /// </summary>
    public class McLogicLevelManager : McVirtualLevelManager
    {
        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="TopMgr">Указатель на главный класс топологии</param>
        public McLogicLevelManager(McTopManager TopMgr) : base(TopMgr)
        {
        }

        /// <inheritdoc />
        public override bool IsReady()
        {
            // Компонент готов, если готов базовый класс
            if (!base.IsReady())
            {
                // Readiness is taken wholly from the base level manager; this logic level adds no
                // conditions of its own.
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
                // Only the base initialization can fail here; when it succeeds there is nothing
                // more for this level to prepare, so true follows.
                return false;
            }

            return true;
        }

    }
}

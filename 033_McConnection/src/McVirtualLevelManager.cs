using Pelvira.DatabaseServices;
using Pelvira.Geometry;

namespace McConnection
{
    /// <summary> Базовый класс менеджера уровня </summary>
    public class McVirtualLevelManager
    {
        protected McTopManager m_TopMgr;

        public McTopManager TopMgr { get { return m_TopMgr; } }


        public McVirtualLevelManager(McTopManager TopMgr)
        {
            m_TopMgr = TopMgr;
        }


        /// <summary> Есть ли соединение с данным уровнем</summary>
        public virtual bool IsReady()
        {
            if (m_TopMgr == null)
                return false;

            // A level is ready only while the top manager still resolves its network node.
            if (!m_TopMgr.IsReady())
                return false;

            return true;
        }


        /// <summary> Выполнить инициализацию данного уровня </summary>
        public virtual bool Init()
        {
            if (m_TopMgr == null) return false;
            if (!m_TopMgr.Init()) return false;

            return true;
        }

        /// <summary> Пытается создать связь с менеджерами верхнего уровня </summary>
        public virtual bool TryReady()
        {
            if (IsReady()) return true;
            // The result of Init is ignored because readiness is checked again afterwards.
            Init();
            return IsReady();
        }
    }
}

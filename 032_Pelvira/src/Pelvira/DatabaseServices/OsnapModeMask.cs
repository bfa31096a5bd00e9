using Pelvira.DataServices;
using Pelvira.Geometry;
using System;
using System.Threading.Tasks;

namespace Pelvira.DatabaseServices
{
    /// <summary>
    /// One bit per snap kind; Off is a separate bit, so it can be set together with other modes.
    /// </summary>
    [Flags]
    public enum OsnapModeMask
    {
        None = 0x0000,           // Пустой
        Endpoint = 0x0001,        // Конечная точка
        Midpoint = 0x0002,        // Середина
        Center = 0x0004,          // Центр
        Node = 0x0008,            // Узел
        Quadrant = 0x0010,        // Квадрант
        Intersection = 0x0020,    // Пересечение
        Insertion = 0x0040,       // Вставка
        Perpendicular = 0x0080,   // Перпендикуляр
        Tangent = 0x0100,         // Касательная
        Nearest = 0x0200,         // Ближайшая
        Quick = 0x0400,           // Быстрая
        Apparent_intersection = 0x0800,
        Extension = 0x1000,
        Parallel = 0x2000,
        /// <summary>
        /// Off disables all key-point snaps while the other mode bits are kept.
        /// </summary>
        Off = 0x4000,            // Запрет на применение ключевых точек
    };
}

using Pelvira.DataServices;
using Pelvira.Geometry;
using Pelvira.Publishing;
using System;

namespace Pelvira.DatabaseServices
{
    /// <summary>
    /// Bit 0x0001 is not assigned; Vertex starts at 0x0002.
    /// </summary>
    [Flags]
    public enum Osnap3dModeMask
    {
        None = 0x0000,
        // Сетка объектов
        Vertex = 0x0002,
        EdgeMid = 0x0004,             // Середина ребра
        FaceCenter = 0x0008,          // Центроид грани или центр окружности арки
        Knot = 0x0010,
        FacePerp = 0x0020,            // Перпендикуляр к грани
        FaceNear = 0x0040,            // Ближайшая точка на грани

        // Проекции построений с облаком точек
        PtsCloud_Near = 0x0080,       // Ближайшая точка на облаке точек   
        PtsCloud_SegNear = 0x0100,    // Ближайшая точка на сегменте облака точек  
        PtsCloud_SegPerp = 0x0200,    // Перпендикуляр к сегменту облака точек  
        PtsCloud_Insersect = 0x0400,  // Пересечение с облаком точек 
        PtsCloud_Edge = 0x0800,       // Ближайшая точка на ребре из облака точек 
        PtsCloud_EdgePerp = 0x1000,   // Перпендикуляр к ребру из облака точек 
        PtsCloud_Axis = 0x2000,       // Ближайшая точка на оси из облака точек 
        /// <summary>
        /// All point-cloud modes sit from 0x0080 to 0x4000; the enum fits in 15 bits.
        /// </summary>
        PtsCloud_Intersect3 = 0x4000  // Пересечение трёх плоскостей, построенных по трём точкам из облака точек
    }
}

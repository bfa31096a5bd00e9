namespace Pelvira.DatabaseServices
{
    /// <summary>
    /// Single-value counterpart of OsnapModeMask; 6 is skipped, there is no intersection value.
    /// </summary>
    public enum OsnapMode
    {
        Unknown = 0,
        EndPoint = 1,      // Конечная точка
        MiddlePoint = 2,   // Середина
        Center = 3,        // Центр
        Node = 4,          // Узел
        Quad = 5,          // Квадрант
        Insertion = 7,     // Вставка
        Perp = 8,          // Перпендикуляр
        Tan = 9,           // Касательная
        Near = 10          // Ближайшая
,
End = EndPoint,
endPoint = EndPoint,
Cen = Center,
Ins = Insertion
};
}

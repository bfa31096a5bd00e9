namespace Pelvira
{

/// <summary>
/// Типы подобъектов.
/// </summary>
public enum SubentType : int
{
kNull = 0,
/// <summary>
/// Numbering has gaps: 1, 2 and 4 to 9 name no member.
/// </summary>
kFEV = 3,
kFace = 10,
kEdge = 11,
kVertex = 12,
kMlineSeCache = 13,
kClass = 14,
}
}

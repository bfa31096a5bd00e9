namespace VelleVel.Selectors
{
    using Pelvira;
    using Pelvira.DatabaseServices;
    using Pelvira.Geometry;
    using BelneNor;
    using Pelvira.AplicationServices;
    using static SmUtils;
}

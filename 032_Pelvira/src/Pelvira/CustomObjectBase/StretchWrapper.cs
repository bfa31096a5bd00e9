namespace Pelvira.CustomObjectBase
{
}

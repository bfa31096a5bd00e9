namespace Pelvira.DatabaseServices
{
}

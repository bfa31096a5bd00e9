/*
 * Direction of a project data update: object to node is 0, node to object is 1.
 */
namespace Pelvira.DatabaseServices
{
    public enum ProjectDataUpdateDirection
    {
        FromObjectToNode = 0,
        FromNodeToObject = 1
    }
}

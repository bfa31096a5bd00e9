/*
 * Mutable class holding two public int coordinates, x and y, default zero.
 */
namespace HostMgd.ApplicationServices
{
    public class POINTL
    {
        public int x;
        public int y;
    }
}

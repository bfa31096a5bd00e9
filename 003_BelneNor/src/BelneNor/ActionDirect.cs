/*
 * Plain class with an empty public constructor and no other members.
 */
namespace BelneNor
{
    public class ActionDirect
    {
        public ActionDirect()
        {
        }
    }
}

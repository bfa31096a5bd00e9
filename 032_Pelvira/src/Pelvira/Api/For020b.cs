// Pelvira API members that 020 (the test tool) needs for T_CLOSEACTIVE/T_CLOSEALL: the documents of the
// in-memory stand-in have no native object, so McObject's pointer comparison found them all equal and
// closing one took the first out of the list; a document is the same document when its id is.
namespace Pelvira.DatabaseServices
{
    public partial class McDocument
    {
        public override bool Equals(object obj) => obj is McDocument doc && doc.ID == ID;

        public override int GetHashCode() => ID.GetHashCode();
    }
}

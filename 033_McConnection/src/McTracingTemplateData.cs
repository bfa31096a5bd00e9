/*
 * Holds one template entry as a numeric id, a name and a checked flag, all public fields that
 * callers can set directly.
 */
namespace McConnection
{
    public class McTracingTemplateData
    {
        public long uidTemplate;
        public string sTemplateName;
        public bool bChecked;

        /// <summary>
        /// Chains to the full constructor with id 0, an empty name rather than null, and unchecked.
        /// </summary>
        public McTracingTemplateData()
            : this(0, string.Empty, false)
        {
        }

        public McTracingTemplateData(long uid, string name, bool checkState)
        {
            uidTemplate = uid;
            sTemplateName = name;
            bChecked = checkState;
        }
    }
}

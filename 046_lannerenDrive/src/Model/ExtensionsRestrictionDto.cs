/*
 * Holds the upload-restriction flag together with the whitelist and blacklist values, each kept as
 * one string.
 */
namespace lanneren.Drive.Model
{
    public class ExtensionsRestrictionDto
    {
        public bool HasFileUploadRestriction { get; set; }
        public string FreeWhiteList { get; set; }
        public string BlackList { get; set; }
    }
}

using F = Pelvira.Runtime.CommandFlags;

namespace Talveria
{
    /// <summary>
    /// The command flags Initializer names, as values of the API's Pelvira.Runtime.CommandFlags. The API
    /// this library builds on does not know RegeneratePipeline, Multiple and NoPerspective, so they set no bit.
    /// </summary>
    static class CommandFlags
    {
        public const F Session = F.Session;
        public const F RegeneratePipeline = 0, Multiple = 0, NoPerspective = 0;
    }
}

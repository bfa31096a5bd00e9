namespace Pelvira.Architecture.Controls
{
    /// <summary>
    ///   A resource class of the room dialogs: ArchInitializer sets its culture, the only member the code names.
    /// </summary>
    internal class OpeningsSpecificationResources {

        internal static global::System.Globalization.CultureInfo Culture { get; set; }
    }
}

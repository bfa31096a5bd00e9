/*
 * Registers the add-in's services with the container: the console dispatcher and menu, the UI
 * builders, the editors, the selector factory, the profile cache, the highlight graphics and one
 * prepared DialogConfiguration instance. UICreator resolves an editor by a type name built from
 * the feature's type, so an editor class listed here must be named exactly after its feature type
 * plus "Editor".
 */
using VelleVel.ConsoleInterface;
using VelleVel.DependencyInjection;
using VelleVel.Selectors;

namespace VelleVel
{
    internal class DIModule : ServiceModule
    {
        public override void Load()
        {
            AddSingleton<CLIDispatcher>();
            AddTransient<IOverlappingGeometry, OverlappingGeometry>();
            AddTransient<UICreator>();
            AddTransient<IElementsBuilder, UIElementsBuilder>();
            AddTransient<ICLIMenu, CLIMenu>();
            AddSingleton<DefaultValueStorage>();
            AddTransient<DebugEditor>();
            // Редакторы
            AddTransient<SmBeadEditor>();
            // Each editor is resolved with the feature passed as an extra argument to GetService,
            // not as a shared instance.
            AddTransient<SmBendEditor>();
            AddTransient<SmBendOverSegmentEditor>();
            AddTransient<SmCornerEditor>();
            AddTransient<SmEdgeEditor>();
            AddTransient<SmHoleEditor>();
            AddTransient<SmJalousieEditor>();
            AddTransient<SmJogEditor>();
            AddTransient<SmJointBendEditor>();
            AddTransient<SmPlateEditor>();
            AddTransient<SmReamerEditor>();
            AddTransient<SmRibEditor>();
            AddTransient<SmRuledSolidEditor>();
            AddTransient<SmRuledLineEditor>();
            AddTransient<SmSheetSolidEditor>();
            AddTransient<SmStampEditor>();
            AddTransient<SmUnbendEditor>();
            AddTransient<SmBendByEdgesEditor>();
            AddTransient<SmCurlingEditor>();
            AddTransient<SmJumperEditor>();
            AddTransient<SelectorFactory>();
            AddSingleton<ProfileCache>();
            AddTransient<IColorGraphics, ColorGraphics>();
            // The instance is built here and handed to the container ready-made rather than
            // constructed by it.
            var dialogConfiguration = new DialogConfiguration(false);
            AddSingleton<DialogConfiguration>(dialogConfiguration);

        }
    }
}

/*
 * Registers the application's services with the dependency-injection container. The CLI
 * dispatcher, default value storage, profile cache and dialog configuration are single shared
 * instances. Menus, UI builders, the selector factory, color graphics and every sheet-metal editor
 * are created anew on each request.
 */
using VelleVel.DependencyInjection;
using VelleVel.ConsoleInterface;
using VelleVel.Selectors;

namespace VelleVel
{
    class DIModule : ServiceModule
    {
        public override void Load()
        {
            // A singleton, so every consumer shares one dispatcher.
            AddSingleton<CLIDispatcher>();
            AddTransient<IOverlappingGeometry, OverlappingGeometry>();
            AddTransient<UICreator>();
            AddTransient<IElementsBuilder,UIElementsBuilder>();
            AddTransient<ICLIMenu,CLIMenu>();
            AddSingleton<DefaultValueStorage>();
            AddTransient<DebugEditor>();
            AddTransient<SmBeadEditor>();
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
            // Shared, so profiles added from anywhere are erased together by one Clear.
            AddSingleton<ProfileCache>();
            AddTransient<IColorGraphics, ColorGraphics>();

            // Built once here and handed out as the same instance to every consumer.
            var conf = new DialogConfiguration(false);

            AddSingleton(conf);
        }
    }
}

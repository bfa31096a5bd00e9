using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

using Pelvira.Geometry;
using Pelvira.ApplicationServices;
using Pelvira.ApplicationServices.UI;
using Pelvira.DatabaseServices;
using Pelvira.DockingWindows;
using Pelvira.CommandSystem;
using Pelvira.Symbols;
using Pelvira.Runtime;

namespace Pelvira
{
    internal static class AssemblyManaging
    {
        internal static CNetLoader _gpNetLoader;

        /// <summary>
        /// Runs once, on first access to the class, so the first read of gpNetLoader creates the
        /// loader and hooks the domain events.
        /// </summary>
        static AssemblyManaging()
        {
            // The object gate of alternateGates (which also installs IMGate, whose WPF colour dialog Mono can't load).
            Renlelia.BTGate.Gate = new Renlelia.BTGateImpl();
            _gpNetLoader = new CNetLoader();
            _gpNetLoader.Attach();
        }
        public static CNetLoader gpNetLoader
        {
            get { return _gpNetLoader; }
        }
    }
}

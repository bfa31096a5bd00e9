// Pelvira API members that 044's dialogs (PeldeNor, 3D animation) call: the jig's entity, object and
// option prompts, and bringing objects into the view. Picking in the drawing and the view belong
// to the engine: the prompts answer as cancelled, the view does nothing.
using System.Collections.Generic;
using Pelvira.DatabaseServices;

namespace Pelvira.DatabaseServices
{
    /// <summary>Flags of the answers a jig prompt accepts besides a pick.</summary>
    public enum ResultKeywords
    {
        eAcceptEmptyInput = 1
    }

    public partial class InputJig
    {
        /// <summary>Asks for an object in the drawing; the engine's pick, cancelled here.</summary>
        public InputResult GetEntity(string prompt, uint keywords) => new InputResult(0.0, this, -1);

        /// <summary>Asks for objects and adds their ids to ids; the engine's pick, cancelled here.</summary>
        public InputResult.ResultCode SelectObjects(string prompt, ref List<McObjectId> ids) => InputResult.ResultCode.Cancel;

        /// <summary>The option last chosen at the prompt: none (0) here.</summary>
        public unsafe CommandEventArgs GetCommand() => new CommandEventArgs(null, 0);
    }
}

namespace Pelvira.ApplicationServices
{
    public partial class NativeView
    {
        /// <summary>Zooms the view so the objects come into sight; the renderer's, nothing here.</summary>
        public void MakeObjectsVisible(List<McObjectId> ids) { }
    }
}

/*
 * Registers two host commands that each accept a pick set, build an Overkill and run it, differing
 * only in the flag passed to RunCommand. Both catch every exception, but print a message only when
 * its text matches the locked-parameter resource string.
 */
using System;

using HostMgd.ApplicationServices;

using Teigha.DatabaseServices;
using Teigha.BoundaryRepresentation;
using Teigha.Geometry;
using Teigha.Runtime;

using HostMgd.EditorInput;

namespace HostCSUtils
{
    public class OverKillMain
    {
        [CommandMethod("DeleteDuplicates", CommandFlags.UsePickSet)]
        public void TemplateOverkill()
        {
            // The editor is taken before the try block so the catch handler can write to it.
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            //just 2 versions, the tree selection and the one on the background
            try
            {
                Overkill overkill = new Overkill();
                // False here and true in the hyphenated command is the only difference between the
                // two.
                overkill.RunCommand(false); 
            }
            catch (System.Exception err)
            {
                // Exceptions with any other message are caught and dropped without output.
                if (err.Message.Equals(HostCsUtils.Properties.Resources.OverkillParameterLocked))
                {
                    ed.WriteMessage(HostCsUtils.Properties.Resources.OverkillParameterLockedMessage);
                }
            }
        }

        [CommandMethod("-DeleteDuplicates", CommandFlags.UsePickSet)]
        public void TemplateOverkillCmd()
        {
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            //just 2 versions, the tree selection and the one on the background
            try
            {
                Overkill overkill = new Overkill();
                overkill.RunCommand(true);
            }
            catch (System.Exception err)
            {
                if (err.Message.Equals(HostCsUtils.Properties.Resources.OverkillParameterLocked))
                {
                    ed.WriteMessage(HostCsUtils.Properties.Resources.OverkillParameterLockedMessage);
                }
            }
        }
    }
}

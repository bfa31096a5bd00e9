/*
 * Registers two commands, DeleteDuplicates and -DeleteDuplicates, that create an Overkill object
 * and call RunCommand on it, with UsePickSet so objects selected before the command are available.
 * Each command catches any exception and prints a message only when the exception text equals the
 * OverkillParameterLocked resource string; other exceptions end the command without output.
 */
using System;
using Teigha.DatabaseServices;
using Teigha.Geometry;
using Teigha.Runtime;

namespace HostCSUtils
{
   public class OverKillMain
   {
      [CommandMethod("DeleteDuplicates", CommandFlags.UsePickSet)]
      public void TemplateOverkill()
      {
         HostMgd.EditorInput.Editor ed = HostMgd.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor;
         try
         {
            Overkill ovk = new Overkill();
            // The boolean passed to RunCommand is the only difference between the two commands:
            // false here, true in TemplateOverkillCmd.
            ovk.RunCommand(false);
         }
         catch (System.Exception exception)
         {
            if (exception.Message.Equals(HostCsUtils.Properties.Resources.OverkillParameterLocked))
            {
               ed.WriteMessage(HostCsUtils.Properties.Resources.OverkillParameterLockedMessage);
            }
         }
      }

      [CommandMethod("-DeleteDuplicates", CommandFlags.UsePickSet)]
      public void TemplateOverkillCmd()
      {
         HostMgd.EditorInput.Editor ed = HostMgd.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor;
         try
         {
            Overkill ovk = new Overkill();
            ovk.RunCommand(true);
         }
         catch (System.Exception exception)
         {
            if (exception.Message.Equals(HostCsUtils.Properties.Resources.OverkillParameterLocked))
            {
               ed.WriteMessage(HostCsUtils.Properties.Resources.OverkillParameterLockedMessage);
            }
         }
      }
   }
}

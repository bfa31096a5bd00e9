/*
 * Registers the -TextDecoder command, which builds a ConcreteConverterDWG and runs its conversion.
 * Any exception from that run is caught and written to the active document's command line as the
 * unsupported code page message.
 */
using System;
using Teigha.DatabaseServices;
using Teigha.Runtime;
using DWGConverter;
using HostMgd.ApplicationServices;
using HostMgd.EditorInput;
using DWGConverterCP.Properties;

namespace DWGConverter
{
    public class RunConverter
    {
        [CommandMethod("-TextDecoder")]
        public void RunConverterDWG()
        {
            Editor ed = HostMgd.ApplicationServices.Application.
                DocumentManager.MdiActiveDocument.Editor;
            try
            {
                factoryConverterDWG().executeConverting();
            }
            catch (System.Exception)
            {
                // Every exception type lands here, so this same message appears whatever the
                // failure was.
                ed.WriteMessage(Resources.STR_MSG_CODE_PAGE_NOT_SUPPORT);
            }
        }

        private ConcreteConverterDWG factoryConverterDWG()
        {
            return new ConcreteConverterDWG();
        }
    }
}

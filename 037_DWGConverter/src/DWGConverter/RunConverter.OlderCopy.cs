/*
 * Registers the -TextDecoder command, which builds a ConcreteConverterDWG and runs its conversion
 * on the active document.
 */
using System;
using HostMgd.ApplicationServices;
using Teigha.Runtime;
using HostMgd.EditorInput;
using DWGConverterCP.Properties;

namespace DWGConverter
{
    public class RunConverter
    {
        [CommandMethod("-TextDecoder")]
        public void RunConverterDWG()
        {
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            ConcreteConverterDWG objConcreteCvDwg = null;

            try
            {
                objConcreteCvDwg = factoryConverterDWG();
                objConcreteCvDwg.executeConverting();
            }
            catch (System.Exception )
            {
                // Every exception from creating or running the converter is reported with this
                // same code-page message, whatever its cause.
                ed.WriteMessage(Resources.STR_MSG_CODE_PAGE_NOT_SUPPORT);
            }
        }

        ConcreteConverterDWG factoryConverterDWG()
        {
            return new ConcreteConverterDWG();
        }

    } //class RunConverter end
} //namespace end 

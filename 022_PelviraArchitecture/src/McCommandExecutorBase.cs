/*
 * Runs a managed Action through the host's command pipeline. ExecuteCommand parks the action in
 * one static slot and issues the command named by g_DelegateCommandName. DelegateCommand takes the
 * parked action, empties the slot and invokes it.
 */
using System;

using Pelvira;
using Pelvira.AplicationServices;

namespace Pelvira.Architecture
{
    class McCommandExecutorBase : IPlatformCommandExecutorBase
    {
        public static Action DelegateCommandAction {get; set;}

        public static string g_DelegateCommandName = "arch_delegate_command";

        public static void DelegateCommand()
        {
            //Слегка костыльный способ выполнить отложенный ActionCommandAction через команду
            Action action = DelegateCommandAction;
            // The slot is emptied before the call, so the action itself can queue another action.
            DelegateCommandAction = null;
            if (action != null) action.Invoke();
        }

        public void ExecuteCommand(Action commandAction)
        {
            // Only one action can wait at a time; a call made while the slot is occupied does
            // nothing.
            if (commandAction != null && DelegateCommandAction == null)
            {
                DelegateCommandAction = commandAction;
                McContext.ExecuteCommand(g_DelegateCommandName, true);
            }
        }

        public void ExecuteCommand(string commandName, bool bAddPrefix)
        {
            McContext.ExecuteCommand(commandName, bAddPrefix);
        }
    }
}

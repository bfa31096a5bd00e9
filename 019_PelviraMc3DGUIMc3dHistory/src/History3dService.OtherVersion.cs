using System;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.AplicationServices;

using Pelvira.Animation3D;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    /// <summary>
    /// Класс для выполнения операции в транзакции
    /// </summary>
    static internal class History3dService
    {
        /// <summary>
        /// имя команды для вызова
        /// </summary>
        public const string CommandName = "hist3dservice";
        /// <summary>
        /// признак, вызова операции
        /// </summary>
        static private bool InOperation = false;
        /// <summary>
        /// функция, которая должна быть вызвана
        /// </summary>
        static private Delegate Function = null;
        /// <summary>
        /// Список аргументов функции
        /// </summary>
        static private object[] FunctionArgs = null;
        /// <summary>
        /// Результат вызова функции.
        /// </summary>
        static private bool LastOperationSucceeded = false;

        /// <summary>
        /// Текстовая команда
        /// </summary>
        static public void Command()
        {
            // This runs either directly or as the registered text command. It wraps the pending
            // function in one undo point, which is kept on success and rolled back on failure or
            // exception.
            LastOperationSucceeded = false;
            // InOperation is set before the call, so when the public methods re-enter they take
            // their direct branch instead of starting another operation.
            InOperation = true;
            McUndoPoint undoPoint = new McUndoPoint();
            undoPoint.Start();
            if (Function != null)
            {
                try
                {
                    // The function must return bool; any other return type fails the cast, and the
                    // catch below then rolls back.
                    LastOperationSucceeded = (bool)Function.DynamicInvoke(FunctionArgs);
                }
                catch (Exception exc)
                {
                    McContext.DebugOutputMessage(exc);
                    LastOperationSucceeded = false;
                }
            }
            // Function and arguments are cleared before the undo step ends, so a later command
            // cannot replay a stale call.
            Function = null;
            FunctionArgs = null;
            if (LastOperationSucceeded)
                undoPoint.Stop();
            else
                undoPoint.Undo();
            InOperation = false;
        }

        /// <summary>
        /// Запуск операции
        /// </summary>
        /// <param name="function">функция</param>
        /// <param name="args">Набор параметров функции.</param>
        /// <returns></returns>
        static private bool StartOperation(Delegate function, params object[] args)
        {
            // The pending call is stored in static fields, so only one operation can be pending at
            // a time.
            if (function == null)
                return false;
            Function = function;
            FunctionArgs = args;
            // Inside a command it runs at once. Otherwise a text command is started that runs
            // Command, so the change gets its own undoable step.
            if (McObjectManager.IsInCommand)
                Command();
            else
                McContext.ExecuteCommand(CommandName, true);
            // Returns true once the operation is started; the real result is only in
            // LastOperationSucceeded.
            return true;
        }

        static public bool ExecuteCommand(CmdRequiredMenuCommandBase command)
        {
            // On the first call it routes through StartOperation, which re-invokes this same
            // method while InOperation is set, so the real work runs inside the undo point.
            if (!InOperation)
                return StartOperation(new Func<CmdRequiredMenuCommandBase, bool>(History3dService.ExecuteCommand), command);
            command.Execute();
            return true;
        }

        static public bool Edit3dBomItemProperties(McObjectId itemId)
        {
            if (!InOperation)
                return StartOperation(new Func<McObjectId, bool>(History3dService.Edit3dBomItemProperties), itemId);
            return Service.Edit3dBomItemProperties(itemId);
        }

        /// <summary>
        /// Активировать схему сборки
        /// </summary>
        /// <param name="animationManager">менеджер анимации</param>
        /// <param name="hAsmScheme">Дескриптор схемы сборки, которая будет активна</param>
        /// <param name="bUpdateScene">Запланировать перерисовку созданной для схемы сборки 3D-геометрии</param>
        /// <returns>Код результата выполнения функции</returns>
        static public bool ActivateAssemblyScheme(PeldeNorManager animationManager, long hAsmScheme, bool bUpdateScene)
        {
            if (animationManager == null)
                return false;
            if (!InOperation)
                return StartOperation(new Func<PeldeNorManager, long, bool, bool>(History3dService.ActivateAssemblyScheme),
                    animationManager, hAsmScheme, bUpdateScene);
            return animationManager.SetActiveAssemblyScheme(hAsmScheme, bUpdateScene).IsSuccess();
        }

        /// <summary>
        /// Деактивировать схему сборки
        /// </summary>
        /// <param name="animationManager">менеджер анимации</param>
        /// <returns>Код результата выполнения функции</returns>
        static public bool DeactivateAssemblyScheme(PeldeNorManager animationManager)
        {
            if (animationManager == null)
                return false;
            if (!InOperation)
                return StartOperation(new Func<PeldeNorManager, bool>(History3dService.DeactivateAssemblyScheme),
                    animationManager);
            return animationManager.ClearActiveAssemblyScheme().IsSuccess();
        }

        /// <summary>
        /// Установить положение на таймлайне схемы сборки
        /// </summary>
        /// <param name="animationManager">менеджер анимации</param>
        /// <param name="hAsmScheme">Дескриптор схемы сборки, для которой устанавливается текущее положение таймлайн</param>
        /// <param name="seconds">Положение на таймлайне (секунды)</param>
        /// <param name="bUpdateScene">Запланировать перерисовку созданной для схемы сборки 3D-геометрии</param>
        /// <returns>Код результата выполнения функции</returns>
        static public bool SetAssemblySchemeTimelinePosition(PeldeNorManager animationManager,
            long hAsmScheme, double seconds, bool bUpdateScene)
        {
            if (animationManager == null)
                return false;
            if (!InOperation)
                return StartOperation(new Func<PeldeNorManager, long, double, bool, bool>(History3dService.SetAssemblySchemeTimelinePosition),
                    animationManager, hAsmScheme, seconds, bUpdateScene);
            // After the position changes, the scene is redrawn only if this scheme is the active
            // one. The result is true even if querying the active scheme fails.
            if (animationManager.SetTimelinePosition(hAsmScheme, seconds).IsSuccess())
            {
                long activeScheme = 0;
                if (animationManager.GetActiveAssemblyScheme(ref activeScheme).IsSuccess())
                    if (hAsmScheme == activeScheme)
                        animationManager.DrawScene(hAsmScheme);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Установить доступность траекторий схемы сборки
        /// </summary>
        /// <param name="animationManager">менеджер анимации</param>
        /// <param name="hAsmScheme">Дескриптор схемы сборки</param>
        /// <param name="bEnabled">Признак доступности траекторий</param>
        /// <param name="bUpdateTrajectoryGraphics">Запланировать перерисовку созданной для траектории 3D-
        /// геометрии</param>
        /// <returns>Код результата выполнения функции</returns>
        static public bool SetAssemblySchemeTrajectoryEnabled(PeldeNorManager animationManager,
            long hAsmScheme, bool bEnabled, bool bUpdateTrajectoryGraphics)
        {
            if (animationManager == null)
                return false;
            if (!InOperation)
                return StartOperation(new Func<PeldeNorManager, long, bool, bool, bool>(History3dService.SetAssemblySchemeTrajectoryEnabled),
                    animationManager, hAsmScheme, bEnabled, bUpdateTrajectoryGraphics);
            return animationManager.SetIsTrajectoryEnabled(hAsmScheme, bEnabled, bUpdateTrajectoryGraphics).IsSuccess();
        }
    }
}

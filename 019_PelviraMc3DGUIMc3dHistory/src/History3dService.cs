/*
 * Runs 3D history and animation edits inside a single undo point, rolling them back if they fail.
 * Each public method called outside an operation stores itself and its arguments in Function and
 * FunctionArgs via StartOperation. Command then calls that same method again with InOperation set,
 * so the second pass does the real work. Command starts an undo point first and afterwards either
 * stops it or undoes it, depending on the returned flag.
 */
namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
	using System;
	using Pelvira;
	using Pelvira.Animation3D;
	using Pelvira.ApplicationServices;
	using Pelvira.DatabaseServices;

	internal static class History3dService
	{
		public const string CommandName = "hist3dservice";

		/// <summary>
		/// True only while Command runs; the public methods read it to decide whether to defer or
		/// do the work.
		/// </summary>
		private static bool InOperation = false;

		private static Delegate Function = null;
		private static object[] FunctionArgs = null;

		private static bool LastOperationSucceeded = false;

		public static void Command()
		{
			LastOperationSucceeded = false;
			InOperation = true;

			McUndoPoint undoPoint = new McUndoPoint();
			undoPoint.Start();

			if (Function != null)
			{
				try
				{
					// Every stored delegate returns bool. An exception thrown inside it is caught
					// below and counts as failure.
					LastOperationSucceeded = (bool)Function.DynamicInvoke(FunctionArgs);
				}
				catch (Exception ex)
				{
					McContext.DebugOutputMessage(ex);
					LastOperationSucceeded = false;
				}
			}

			// The pending call is cleared before the undo handling, so a later StartOperation
			// begins with no leftover delegate.
			Function = null;
			FunctionArgs = null;

			if (LastOperationSucceeded)
			{
				undoPoint.Stop();
			}
			else
			{
				// On failure or exception, Undo reverts whatever the call changed since Start.
				undoPoint.Undo();
			}

			InOperation = false;
		}

		/// <summary>
		/// Returns false only for a null delegate. Otherwise it returns true once the call is
		/// dispatched, not whether the operation succeeded.
		/// </summary>
		private static bool StartOperation(Delegate function, params object[] args)
		{
			if (function == null)
			{
				return false;
			}

			Function = function;
			FunctionArgs = args;

			// Inside a running command, Command is called directly instead of issuing the
			// registered command by name.
			if (McObjectManager.IsInCommand)
			{
				Command();
			}
			else
			{
				McContext.ExecuteCommand(CommandName, true);
			}

			return true;
		}

		public static bool ExecuteCommand(CmdRequiredMenuCommandBase command)
		{
			if (!InOperation)
			{
				// Passes itself, so Command re-enters this method with InOperation true and
				// reaches command.Execute.
				return StartOperation(new Func<CmdRequiredMenuCommandBase, bool>(ExecuteCommand), command);
			}

			command.Execute();

			return true;
		}

		public static bool Edit3dBomItemProperties(McObjectId itemId)
		{
			if (!InOperation)
			{
				return StartOperation(new Func<McObjectId, bool>(Edit3dBomItemProperties), itemId);
			}

			return Service.Edit3dBomItemProperties(itemId);
		}

		public static bool ActivateAssemblyScheme(PeldeNorManager animationManager, long hAsmScheme, bool bUpdateScene)
		{
			// A null manager returns false right away, before any undo point is opened.
			if (animationManager == null)
			{
				return false;
			}

			if (!InOperation)
			{
				return StartOperation(new Func<PeldeNorManager, long, bool, bool>(ActivateAssemblyScheme), animationManager, hAsmScheme, bUpdateScene);
			}

			return (animationManager.SetActiveAssemblyScheme(hAsmScheme, bUpdateScene)).IsSuccess();
		}

		public static bool DeactivateAssemblyScheme(PeldeNorManager animationManager)
		{
			if (animationManager == null)
			{
				return false;
			}

			if (!InOperation)
			{
				return StartOperation(new Func<PeldeNorManager, bool>(DeactivateAssemblyScheme), animationManager);
			}

			return (animationManager.ClearActiveAssemblyScheme()).IsSuccess();
		}

		public static bool SetAssemblySchemeTimelinePosition(PeldeNorManager animationManager, long hAsmScheme, double seconds, bool bUpdateScene)
		{
			if (animationManager == null)
			{
				return false;
			}

			if (!InOperation)
			{
				return StartOperation(new Func<PeldeNorManager, long, double, bool, bool>(SetAssemblySchemeTimelinePosition), animationManager, hAsmScheme, seconds, bUpdateScene);
			}

			// The scene is redrawn only when the moved scheme is the active one. The result stays
			// true even when no redraw happens.
			if ((animationManager.SetTimelinePosition(hAsmScheme, seconds)).IsSuccess())
			{
				long hActiveAsmScheme = 0L;

				if ((animationManager.GetActiveAssemblyScheme(out hActiveAsmScheme)).IsSuccess() &&
					hAsmScheme == hActiveAsmScheme)
				{
					animationManager.DrawScene(hAsmScheme);
				}
				
				return true;
			}

			return false;
		}

		public static bool SetAssemblySchemeTrajectoryEnabled(PeldeNorManager animationManager, long hAsmScheme, bool bEnabled, bool bUpdateTrajectoryGraphics)
		{
			if (animationManager == null)
			{
				return false;
			}

			if (!InOperation)
			{
				return StartOperation(new Func<PeldeNorManager, long, bool, bool, bool>(SetAssemblySchemeTrajectoryEnabled), animationManager, hAsmScheme, bEnabled, bUpdateTrajectoryGraphics);
			}

			return (animationManager.SetIsTrajectoryEnabled(hAsmScheme, bEnabled, bUpdateTrajectoryGraphics)).IsSuccess();
		}
	}
}

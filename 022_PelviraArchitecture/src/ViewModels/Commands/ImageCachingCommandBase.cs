/*
 * Command item whose full constructor attaches the execute and can-execute delegates and resolves
 * its normal and disabled images by key. Image lookups go through one provider shared by every
 * instance, so commands with the same key reuse a cached image.
 */
using Pelvira.AplicationServices;
using Pelvira.Architecture.Tools;
using Pelvira.Wpf.ViewModels.Commands;

namespace Pelvira.Architecture.ViewModels.Commands
{
	internal class ImageCachingCommandBase : CommandItem
	{
		/// <summary>
		/// Static, so the weak image cache spans all commands of this type.
		/// </summary>
		private static CachingMcImageProvider _ImageProvider = new CachingMcImageProvider();

		public ImageCachingCommandBase(string commandName) :
			base(commandName)
		{
		}

		/// <summary>
		/// The shorter overloads chain here with null delegates for whatever they omit.
		/// </summary>
		public ImageCachingCommandBase(string commandName, McContext.Images imageKey) :
			this(commandName, imageKey, null, null)
		{
		}

		public ImageCachingCommandBase(string commandName, McContext.Images imageKey,
			ExecuteDelegate execute) :
			this(commandName, imageKey, execute, null)
		{
		}

		public ImageCachingCommandBase(string commandName, McContext.Images imageKey,
			ExecuteDelegate execute, CanExecuteDelegate canExecute) :
			base(commandName)
		{
			ExecuteEvent = execute;
			CanExecuteEvent = canExecute;

			Image = _ImageProvider.Provide(imageKey);
			DisabledImage = _ImageProvider.Provide(imageKey, true);
		}
	}
}

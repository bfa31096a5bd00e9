/*
 * Hooks the extension into the host's start and shutdown. Initialize applies the host culture to
 * the resources and the UI thread, then waits for the UI-registration event, whose handler
 * detaches itself, registers the panel with the 3D flag and starts the status-info service;
 * Terminate undoes both.
 */
using System;
using System.Windows;
using Pelvira.AplicationServices;
using Pelvira.Mc3D.GUI;
using Pelvira.Mc3D.GUI.Mc3dHistory;
using Pelvira.Mc3D.GUI.StatusInfo;
using Pelvira.Runtime;

namespace Mc3dGUI
{
	public class Initializer : IExtensionApplication
	{
		public void Initialize()
		{
			// CUSTOMIZE UI
			// Specify language
			System.Globalization.CultureInfo culture = McContext.GetCulture();			
			Pelvira.Mc3D.GUI.Mc3dHistory.Resources.Culture = culture;

			System.Threading.Thread.CurrentThread.CurrentUICulture = culture;

			// Install UI registration initializer
			GlobalEvents.CustomEvent += new EventHandler<CustomEventEventArgs>(OnGlobalCustomEvent);
		}

		public void Terminate()
		{
			PanelInteropControl.Unregister();
			StatusInfoService.Uninitialize();
		}

		void OnGlobalCustomEvent(object sender, CustomEventEventArgs e)
		{
			if (e.Event == CustomEventEventArgs.CustomEventEnum.UI_REGISTRATION)
			{				
				// A new delegate over the same instance method compares equal to the subscribed
				// one, so this removes the handler and registration runs once.
				GlobalEvents.CustomEvent -= new EventHandler<CustomEventEventArgs>(OnGlobalCustomEvent);
				PanelInteropControl.Register(Is3dEnabled);
				StatusInfoService.Initialize();
			}
		}
		bool Is3dEnabled
		{
			get
			{
				// Any reply other than a boxed true, including null or a non-bool value, yields
				// false.
				var res = McContext.SendObject((int)MsgType.Get_Is3DEnabled);
				if (res is bool val && val == true)
				{
					return true;
				}
				return false;
			}
		}
	}
}

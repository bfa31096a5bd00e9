namespace McNet3dCmnObjects
{
	/// <summary>
	/// Extension entry point; only the culture is set on load.
	/// </summary>
	public class Main : IUIExtensionApplication
	{
		/// <summary>
		/// Loading the extension.
		/// </summary>
		public void Initialize()
		{
			// Localization
            McContext.GetCulture();
		}

		/// <summary>
		/// UI initialization upon loading of the extension.
		/// </summary>
		public void InitializeUI()
		{
		}

		/// <summary>
		/// Unloading the extension.
		/// </summary>
		public void Terminate() 
		{
		}

	}

}

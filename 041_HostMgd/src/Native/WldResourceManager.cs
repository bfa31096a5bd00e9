using System.Reflection;
using System.Resources;
using System.Globalization;
using Teigha.Runtime;

namespace HostMgd.Native
{
	//
	// WldResourceManager - wrapper for ResourceManager class
	//
	[HostMgdSpecific()]
	public class WldResourceManager : ResourceManager
	{
		/// <summary>
		/// Culture built once from the host locale id, with user overrides turned off (false).
		/// </summary>
		static protected CultureInfo m_wldCulture;

		static WldResourceManager()
		{
			m_wldCulture = new CultureInfo((int) NativeMethods.Supp_GetLocale(), false);
		}

		public WldResourceManager(string baseName, System.Reflection.Assembly assembly) :
			base(baseName, assembly)
		{
		}

		protected WldResourceManager() :
			base()
		{
		}

		/// <summary>
		/// Passes m_wldCulture so the string follows the host locale rather than the
		/// current UI culture.
		/// </summary>
		public override string GetString(string name)
        {
			return GetString(name, m_wldCulture);
		}
	}
}

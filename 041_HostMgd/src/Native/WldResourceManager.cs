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
		/// Passing a null culture makes ResourceManager use the current UI culture, not
		/// m_wldCulture.
		/// </summary>
		public override string GetString(string name)
        {
			return GetString(name, null);
		}
	}
}

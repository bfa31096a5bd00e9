using Teigha.Runtime;
using ErrorStatus = Teigha.Runtime.ErrorStatus;
using Color = Teigha.Colors.Color;
using Point2d = Teigha.Geometry.Point2d;
using Point3d = Teigha.Geometry.Point3d;
using PlotStyleInterfaceOverrides = Teigha.DatabaseServices.PlotStyleInterfaceOverrides;

namespace HostMgd.Native
{
	/// <summary>
	/// The application's native services (standard directories, configuration files, help);
	/// their members are in the native half.
	/// </summary>
	[HostMgdSpecific()]
	public partial class Utils
	{
		
	}
}

using Teigha.Runtime;
using ErrorStatus = Teigha.Runtime.ErrorStatus;
using Color = Teigha.Colors.Color;
using Point2d = Teigha.Geometry.Point2d;
using Point3d = Teigha.Geometry.Point3d;
using PlotStyleInterfaceOverrides = Teigha.DatabaseServices.PlotStyleInterfaceOverrides;

namespace HostMgd.Native
{
	/// <summary>
	/// An empty class; it only reserves the name under the HostMgd-specific attribute.
	/// </summary>
	[HostMgdSpecific()]
	public class Utils
	{
		
	}
}

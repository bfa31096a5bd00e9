/*
 * Declares an object whose state is read and written as a data string, a point collection and
 * variable names. Each setter returns bool, and the interface also reports a version and checks
 * one.
 */
using System.Collections.Generic;
using Pelvira.Geometry;

namespace Pelvira.Objects
{
	public interface IWizSymbol
	{
		string getDataString();
		bool setDataString(string s);
		ICollection<Point3d> getPoints();
		bool setPoints(ICollection<Point3d> points);
		ICollection<string> getVariables();
		bool setVariables(ICollection<string> variables);
		ushort version();
		bool checkVersion(ushort ver);
	}
}

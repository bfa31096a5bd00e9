using System;
using CLI;
using System.Reflection;
using System.Runtime.InteropServices;
using Teigha.Geometry;
using Teigha.Runtime;
using Teigha.DatabaseServices;
using HostMgd.Internal.API;

namespace HostMgd.Runtime;

/// <summary>Utility class to convert point and angle values into strings or vice versa.</summary>
public sealed partial class Converter
{
	/// <summary>
	/// Private constructor, because the class holds only static members.
	/// </summary>
	private Converter()
	{
	}

	/// <summary>Converts angle value into string using current AngularUnitFormat and current angle precision.</summary>
	/// <param name="value">The value to convert</param>
	/// <returns>The formated string</returns>
	public static string AngleToString(double value)
	{
		// A precision of -1 is passed, along with the current unit format, in place of a
		// caller-chosen precision.
		return AngleToString(value, AngularUnitFormat.Current, -1);
	}

	/// <summary>Converts a string representing angle value into real double value using current AngularUnitFormat.</summary>
	/// <param name="value">The string to convert</param>
	/// <returns>The double value of an angle</returns>
	public static double StringToAngle(string value)
	{
		return StringToAngle(value, AngularUnitFormat.Current);
	}

	/// <summary>Converts distance value into string using current DistanceUnitFormat.</summary>
	/// <param name="value">The value to convert</param>
	/// <returns>The <see cref="System.String"/> containing the string representation of the specified object.</returns>
	public static string DistanceToString(double value)
	{
		// The current distance format and a precision of -1 are passed in place of explicit
		// arguments.
		return DistanceToString(value, DistanceUnitFormat.Current, -1);
	}

	/// <summary>Converts square distance value into string using current DistanceUnitFormat.</summary>
	/// <param name="value">The value to convert</param>
	/// <returns>The <see cref="System.String"/> containing the string representation of the specified object.</returns>
	public static string AreaToString(double value)
	{
		// The value is treated as an area, so it is formatted as squared distance with the current
		// distance format.
		return AreaToString(value, DistanceUnitFormat.Current, -1);
	}

	/// <summary>Converts a string representing distance value into real double value using current DistanceUnitFormat.</summary>
	/// <param name="value">The string to convert</param>
	/// <returns>The <see cref="System.Double"/> value of the string.</returns>
	public static double StringToDistance(string value)
	{
		return StringToDistance(value, DistanceUnitFormat.Current);
	}

	/// <summary>
	/// The raw-angle overloads record their use and return null or 0.0 without converting, so
	/// callers must not rely on their results.
	/// </summary>
	public static string RawAngleToString(double value, [MarshalAs(UnmanagedType.U4)] AngularUnitFormat units, int precision)
	{
		Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
		return null;
	}

	public static string RawAngleToString(double value)
	{
		Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
		return null;
	}

	public static double StringToRawAngle(string value, [MarshalAs(UnmanagedType.U4)] AngularUnitFormat units)
	{
		Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
		return 0.0;
	}

    public static double StringToRawAngle(string value)
	{
		Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
		return 0.0;
	}
}

using System;
using HostMgd.Internal.API;
using System.Reflection;

namespace HostMgd.Windows;

public sealed class PaletteSetSizeEventArgs : EventArgs
{
	/// <summary>Class to hold and initialize the values on size event</summary>
	/// <param name="cx">New Size width</param>
	/// <param name="cy">New Size height</param>
	/// <param name="dx">New Device Independent width</param>
	/// <param name="dy">New Device Independent height</param>
	public PaletteSetSizeEventArgs(int cx, int cy, double dx, double dy)
	{
		Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
	}

	/// <summary>Class to hold and initialize the values on size event</summary>
	/// <param name="deviceIndependentHeight">New Device Independent height</param>
	/// <param name="height">New Size height</param>
	/// <param name="width">New Size width</param>
	internal PaletteSetSizeEventArgs(double deviceIndependentHeight, int height, int width)
	{
		m_DeviceIndependentHeight = deviceIndependentHeight;
		m_Height = height;
		m_Width = width;
	}

	public double DeviceIndependentHeight => m_DeviceIndependentHeight;
	public int Height => m_Height;
	public int Width => m_Width;
	/// <summary>
	/// Records the use and always returns 0, whichever constructor was used.
	/// </summary>
	public double DeviceIndependentWidth
	{
		get
		{
			Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			return 0.0;
		}
	}

	private double m_DeviceIndependentHeight;
	private int m_Height;
	private int m_Width;
}

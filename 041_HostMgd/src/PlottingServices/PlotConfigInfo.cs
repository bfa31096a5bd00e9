/*
 * Describes a plot device by its DeviceType and full path, and provides a collection of such
 * descriptions. For PC3File devices, DeviceName is derived from the path: the getter returns the
 * last backslash-separated part, and the setter replaces only that part. For every other type,
 * DeviceName is the path itself. PlotConfigInfoCollection wraps an ArrayList that is filled
 * through the internal Add. Its indexer clamps out-of-range reads instead of throwing.
 */
using System;
using System.Collections.Generic;
using Teigha.Runtime;
using System.Reflection;
using Teigha.DatabaseServices;
using System.Collections;
using System.Runtime.InteropServices;
using HostMgd.Internal.API;

namespace HostMgd.PlottingServices
{
	[Wrapper("AcPlPlotConfigInfo")]
	public sealed class PlotConfigInfo
	{
		/// <summary>
		/// With type Uninitialized and path "", DeviceName reads "" because the non-PC3 branch
		/// returns the path.
		/// </summary>
		public PlotConfigInfo()
		{
			m_deviceType = DeviceType.Uninitialized;
			m_fullPath = "";
		}

		internal PlotConfigInfo(DeviceType deviceType, string fullPath)
		{
			m_deviceType = deviceType;
			m_fullPath = fullPath;
		}

		/// <summary>
		/// Clone makes a new instance with the same type and path; the path string is shared, which
		/// is harmless because .NET strings are immutable.
		/// </summary>
		public object Clone()
		{
			return new PlotConfigInfo(m_deviceType, m_fullPath);
		}

		private DeviceType m_deviceType;
		private string m_fullPath;


		public string DeviceName
		{
			get
			{
				// For every type other than PC3File, the name and the path are the same string.
				if (m_deviceType != HostMgd.PlottingServices.DeviceType.PC3File)
				{
					return m_fullPath;
				}
				else
				{
					char[] separator = { '\\' };
					// For example, "C:\\p\\a.pc3" splits into "C:", "p" and "a.pc3", so the name
					// is "a.pc3".
					string[] strs = m_fullPath.Split(separator);
					int ind = strs.Length;
					if (ind == 0)
						return "";
					return strs[ind - 1];
				}
			}
            set
            {
                if (m_deviceType != HostMgd.PlottingServices.DeviceType.PC3File)
                {
                    m_fullPath = value;
                }
                else
                {
                    // The extension is added only when the name has no dot at all; for example,
                    // "my.plotter" is kept as it is.
                    if (value.Contains(".") == false)
                        value = value + ".pc3";
                    char[] separator = { '\\' };
                    string[] strs = m_fullPath.Split(separator);
                    // The split is taken of the old path, not of the new value, so the folder
                    // comes from whatever FullPath held before.
                    int ind = strs.Length;
                    // With a backslash in FullPath, the else branch runs. It rebuilds the
                    // folder and replaces the last part. For example, "C:\\p\\a.pc3" with "b"
                    // becomes "C:\\p\\b.pc3".
                    if (ind <= 1)
                        m_fullPath = value;
                    else
                    {
                        // strs[0] starts the folder; the last part is replaced by the new name.
                        string strResut = strs[0];
                        // The loop stops before the last part, so the old file name is dropped and
                        // only its folders are rejoined.
                        for (int i = 1; i < strs.Length - 1; i++)
                            strResut += "\\" + strs[i];
                        m_fullPath = strResut + "\\" + value;
                    }
                }
            }
		}
		/// <summary>
		/// Changing the type changes how DeviceName reads the same path; for example,
		/// "C:\\p\\a.pc3" reads whole as SystemPrinter but as "a.pc3" as PC3File.
		/// </summary>
		public DeviceType DeviceType
		{
			get
			{
				return m_deviceType;
			}
			set
			{
				m_deviceType = value;
			}
		}

		public string FullPath
		{
			get
			{
				return m_fullPath;
			}
			set
			{
				m_fullPath = value;
			}
		}
	}

	/// <summary>
	/// Read-only to callers outside the assembly, since items can only be added through the
	/// internal Add; Count and enumeration read the ArrayList directly.
	/// </summary>
	public sealed class PlotConfigInfoCollection : DisposableWrapper, ICollection
	{
		//
		// managed wrapper for PlotConfigInfo
		//
		private ArrayList m_array;

		internal void Add(PlotConfigInfo value)
		{
			m_array.Add(value);
		}

		public PlotConfigInfoCollection()
		{
			// The flag stays true only if creating the ArrayList throws, in which case
			// Dispose(true) runs before the exception leaves the constructor.
			bool bDisposeOnError = true;
			try
			{
				m_array = new ArrayList();
				bDisposeOnError = false;
			}
			finally
			{
				if (bDisposeOnError == true)
					Dispose(true);
			}
		}

		public System.Collections.IEnumerator GetEnumerator()
		{
			return m_array.GetEnumerator();
		}

		/// <summary>
		/// This overload reports its name to Logger and writes nothing into the array.
		/// </summary>
		public void CopyTo(PlotConfigInfo[] array, int index)
		{
              
          Logger.Report(DataType.TYPE, MethodInfo.GetCurrentMethod().Name, Logger.MsgNotImplemented);
		}

		/// <summary>
		/// The ICollection overload has an empty body, so the target array is left untouched.
		/// </summary>
		public void CopyTo(Array a, int index)
		{
		}

		public int Count
		{
			get
			{
				return m_array.Count;
			}
		}

		/// <summary>
		/// With 3 items, index -5 reads item 0 and index 7 reads item 2; an empty collection
		/// returns null. The setter quietly ignores any index outside 0 to Count-1.
		/// </summary>
		public PlotConfigInfo this[int index]
		{
			get
			{
				if (m_array.Count == 0)
					return null;
				int i;
				if (index >= 0)
					i = index;
				else
					i = 0;
				index = i;
				if (index >= m_array.Count)
					index = m_array.Count - 1;
				return (PlotConfigInfo)m_array[index];
			}
			set
			{
				if (index >= 0 && index < m_array.Count)
					m_array[index] = value;
			}
		}

		/// <summary>
		/// The only field is a managed ArrayList, so there is nothing unmanaged to delete.
		/// </summary>
		protected sealed override void DeleteUnmanagedObject()
		{
		}

		#region ICollection Members

		bool ICollection.IsSynchronized
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return false;
			}
		}

		/// <summary>
		/// With IsSynchronized false and SyncRoot null, callers cannot lock on SyncRoot, since lock
		/// throws on null.
		/// </summary>
		object ICollection.SyncRoot
		{
			get
			{
				return null;
			}
		}

		#endregion
	}
}

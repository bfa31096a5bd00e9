/*
 * View model for choosing the name of a new .cfg file in the Config folder under the host's
 * AppDataDir. It validates the name through the IDataErrorInfo indexer, and IsValid reports the
 * result of that same check.
 */
using System.IO;
using System.Linq;
using GalaSoft.MvvmLight;
using HostMgd.Native;
using Properties = VelveNix.Properties;

namespace VelveNix.ViewModels;

internal class SelectFileNameViewModel : ViewModelBase, IDataErrorInfoExtended
{
	#region Fields

	private readonly string _dir;
	private string _fileName;
		
	#endregion

	#region Constructor

	public SelectFileNameViewModel()
	{
		Utils.StdDirs_GetValue("AppDataDir", out var appDataDir);
		_dir = Path.Combine(appDataDir, "Config");
	}

	#endregion

	#region Properties

	public string FileName
	{
		get => _fileName;
		set
		{
			if (_fileName != value)
			{
				_fileName = value;
				RaisePropertyChanged("FileName");
				// IsValid depends on FileName, so bindings to it are told to re-read.
				RaisePropertyChanged("IsValid");
			}
		}
	}

	/// <summary>
	/// Appends the extension, so a FileName of "custom" yields a path ending in Config\custom.cfg.
	/// </summary>
	public string FullPath => Path.Combine(_dir, FileName + ".cfg");

	#endregion

	#region IDataErrorInfo Members

	public string this[string columnName]
	{
		get
		{
			var result = string.Empty;

			// Only FileName is validated: it fails when empty or when that .cfg already exists;
			// any other column returns an empty string.
			if (columnName == "FileName")
			{
				if (string.IsNullOrEmpty(FileName))
				{
					result = string.Format(Properties.Resources.DataErrorInfo_Empty, Properties.Resources.Property_Intername);
				}
				else if (File.Exists(FullPath))
				{
					result = "File with given name already exists";
				}
			}

			return result;
		}
	}

	public string Error => string.Empty;

	#endregion

	#region IDataErrorInfoExtended Members

	public bool IsValid
	{
		get
		{
			string[] properties = { "FileName" };
			return properties.All(prop => string.IsNullOrEmpty(this[prop]));
		}
	}

	#endregion
}

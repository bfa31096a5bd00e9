/*
 * Gives each IFC class name a layer, color and visibility for import, taken from a default XML
 * settings file merged with a user XML file. The static constructor compiles the color pattern and
 * only logs a warning when the default file is missing. Each instance lookup first calls
 * EnsureSettingsLoaded, which merges the two documents once and caches every named IfcClass
 * element in a dictionary. Class names that have no entry fall back to DefaultLayerName,
 * DefaultColor and DefaultVisibility. MergeXmlSettings and ParseColor are also public, so other
 * code can run the same merging and color parsing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Media;
using System.Xml;
using Pelvira.AplicationServices;
using Pelvira.Wpf.Media;

namespace DalmeDex.IFC.ISD
{
	internal class ImportSettings
	{
		/// <summary>
		/// Matches text such as "rgb( 10, 20 ,30 )" in any letter case. Each group allows zero to
		/// three digits, so byte.Parse is what enforces the 0–255 range.
		/// </summary>
		private static readonly Regex ColorRegularExpression;

		/// <summary>
		/// Set once the first lookup has tried to fill _settings, even if that attempt threw. It is
		/// never reset, so later edits to either XML file are not seen by this instance.
		/// </summary>
		private bool _isLoaded;

		/// <summary>
		/// Keyed by class name with the default case-sensitive comparer. A later element with the
		/// same name replaces an earlier one.
		/// </summary>
		private readonly Dictionary<string, ImportSettings.IfcClassSettings> _settings = new Dictionary<string, ImportSettings.IfcClassSettings>();

		static ImportSettings()
		{
			ImportSettings.ColorRegularExpression = new Regex("RGB\\s*\\(\\s*([0-9]{0,3})\\s*,\\s*([0-9]{0,3})\\s*,\\s*([0-9]{0,3})\\s*\\)", RegexOptions.IgnoreCase | RegexOptions.Compiled);
			// A missing default file is tolerated here because GetSettings returns null and the
			// merge then falls back to the user document or an empty one.
			string settingsFilePath = McContext.GetDataPath(McContext.DataPathType.IfcImportSettings);
			if (!File.Exists(settingsFilePath))
			{
				McContext.DebugOutputMessage(string.Concat("File \"", settingsFilePath, "\" not found!"), McContext.DebugMessageTypeEnum.Warning);
			}
		}

		public ImportSettings()
		{
		}

		public static Color DefaultColor
		{
			get
			{
				return SpecialColors.ByObject;
			}
		}

		public static string DefaultLayerName
		{
			get
			{
				return ImportSettingsResources.DefaultLayerName;
			}
		}

		public static bool DefaultVisibility
		{
			get
			{
				return true;
			}
		}

		public static XmlDocument GetCurrentXmlSettings()
		{
			return ImportSettings.GetSettings(McContext.GetDataPath(McContext.DataPathType.IfcImportSettingsUserFile));
		}

		public static XmlDocument GetDefaultXmlSettings()
		{
			return ImportSettings.GetSettings(McContext.GetDataPath(McContext.DataPathType.IfcImportSettings));
		}

		/// <summary>
		/// Returns null both when the file is absent and when loading throws, for example on
		/// malformed XML, so callers cannot tell the two cases apart.
		/// </summary>
		private static XmlDocument GetSettings(string filePath)
		{
			XmlDocument xmlDocument;
			try
			{
				XmlDocument loadedDocument = new XmlDocument();
				if (!File.Exists(filePath))
				{
					xmlDocument = null;
				}
				else
				{
					loadedDocument.Load(filePath);
					xmlDocument = loadedDocument;
				}
			}
			catch
			{
				xmlDocument = null;
			}
			return xmlDocument;
		}

		/// <summary>
		/// The first document is the base and is cloned, so neither input is modified. Per-class
		/// attributes from the second overwrite matching classes. If only one document is non-null,
		/// it is cloned as is. Empty attributes are then filled with defaults.
		/// </summary>
		public static XmlDocument MergeXmlSettings(XmlDocument settingsDocument1, XmlDocument settingsDocument2)
		{
			XmlDocument mergedDocument;
			if (settingsDocument1 != null)
			{
				mergedDocument = settingsDocument1.Clone() as XmlDocument;
				if (settingsDocument2 != null)
				{
					XmlNodeList overrideNodes = settingsDocument2.SelectNodes("root/IfcClass");
					if (overrideNodes != null && overrideNodes.Count > 0)
					{
						foreach (XmlElement overrideElement in overrideNodes)
						{
							string className = overrideElement.GetAttribute("name");
							if (string.IsNullOrEmpty(className))
							{
								continue;
							}
							// Searches IfcClass elements at any depth in the merged copy. A class
							// that appears only in the override document is never added.
							XmlNodeList targetNodes = mergedDocument.SelectNodes("descendant::IfcClass");
							if (targetNodes == null)
							{
								continue;
							}
							foreach (XmlElement targetElement in targetNodes)
							{
								if (targetElement.GetAttribute("name") != className)
								{
									continue;
								}
								// GetAttribute returns an empty string for a missing attribute, so
								// an override that omits one blanks the base value. The fill loop
								// below restores the default.
								string layer = overrideElement.GetAttribute("layer");
								string color = overrideElement.GetAttribute("color");
								string visible = overrideElement.GetAttribute("visible");
								targetElement.SetAttribute("layer", layer);
								targetElement.SetAttribute("color", color);
								targetElement.SetAttribute("visible", visible);
							}
						}
					}
				}
			}
			else if (settingsDocument2 != null)
			{
				mergedDocument = settingsDocument2.Clone() as XmlDocument;
			}
			else
			{
				mergedDocument = new XmlDocument();
			}
			// Example: a base IfcWall with layer="Walls" and a user IfcWall with only
			// color="RGB(255,0,0)" ends with layer=DefaultLayerName, color="RGB(255,0,0)" and
			// visible="true".
			foreach (XmlElement classElement in mergedDocument.SelectNodes("root/IfcClass"))
			{
				if (string.IsNullOrEmpty(classElement.GetAttribute("layer")))
				{
					classElement.SetAttribute("layer", ImportSettings.DefaultLayerName);
				}
				if (string.IsNullOrEmpty(classElement.GetAttribute("color")))
				{
					classElement.SetAttribute("color", "ByObject");
				}
				if (string.IsNullOrEmpty(classElement.GetAttribute("visible")))
				{
					classElement.SetAttribute("visible", "true");
				}
			}
			return mergedDocument;
		}

		/// <summary>
		/// "RGB(10,20,30)" gives opaque R10 G20 B30. "RGB(300,0,0)" matches the pattern but
		/// byte.Parse overflows, so the error is logged and the default is returned. "RGB(,1,2)"
		/// fails to parse in the same way. "ByLayer", "ByObject" and any other non-matching text
		/// return DefaultColor without logging.
		/// </summary>
		public static System.Windows.Media.Color ParseColor(string colorText)
		{
			System.Windows.Media.Color defaultColor = ImportSettings.DefaultColor;
			if (!string.IsNullOrEmpty(colorText))
			{
				Match match = ImportSettings.ColorRegularExpression.Match(colorText);
				if (match.Success)
				{
					try
					{
						GroupCollection groups = match.Groups;
						byte red = byte.Parse(groups[1].Value);
						byte green = byte.Parse(groups[2].Value);
						byte blue = byte.Parse(groups[3].Value);
						return System.Windows.Media.Color.FromArgb(255, red, green, blue);
					}
					catch (Exception exception)
					{
						McContext.DebugOutputMessage(exception);
					}
				}
			}
			return defaultColor;
		}

		public bool ContainsSettingsForIfcClass(string ifcClassName)
		{
			this.EnsureSettingsLoaded();
			return this._settings.ContainsKey(ifcClassName);
		}

		public System.Windows.Media.Color GetColor(string ifcClassName)
		{
			// Every lookup goes through EnsureSettingsLoaded first. Unknown class names, including
			// all names when loading failed, get the static defaults.
			this.EnsureSettingsLoaded();
			ImportSettings.IfcClassSettings classSettings = null;
			if (!this._settings.TryGetValue(ifcClassName, out classSettings))
			{
				return ImportSettings.DefaultColor;
			}
			return classSettings.Color;
		}

		public string GetLayerName(string ifcClassName)
		{
			this.EnsureSettingsLoaded();
			ImportSettings.IfcClassSettings classSettings = null;
			if (!this._settings.TryGetValue(ifcClassName, out classSettings))
			{
				return ImportSettings.DefaultLayerName;
			}
			return classSettings.LayerName;
		}

		public bool GetIsVisible(string ifcClassName)
		{
			this.EnsureSettingsLoaded();
			ImportSettings.IfcClassSettings classSettings = null;
			if (!this._settings.TryGetValue(ifcClassName, out classSettings))
			{
				return ImportSettings.DefaultVisibility;
			}
			return classSettings.IsVisible;
		}

		/// <summary>
		/// Loads default and user settings, merges them and parses each named class into _settings.
		/// Any exception is logged and the load still counts as done, so whatever entries were
		/// added before the failure are what later lookups see.
		/// </summary>
		private void EnsureSettingsLoaded()
		{
			if (this._isLoaded)
			{
				return;
			}
			try
			{
				XmlNodeList classNodes = ImportSettings.MergeXmlSettings(ImportSettings.GetDefaultXmlSettings(), ImportSettings.GetCurrentXmlSettings()).SelectNodes("root/IfcClass");
				if (classNodes != null)
				{
					foreach (XmlElement classElement in classNodes)
					{
						string className = classElement.GetAttribute("name");
						if (!string.IsNullOrEmpty(className))
						{
							ImportSettings.IfcClassSettings classSettings = new ImportSettings.IfcClassSettings()
							{
								LayerName = classElement.GetAttribute("layer"),
								Color = ImportSettings.ParseColor(classElement.GetAttribute("color")),
								IsVisible = string.Compare(classElement.GetAttribute("visible"), "true", true) == 0
							};
							this._settings[className] = classSettings;
						}
					}
				}
			}
			catch (Exception exception)
			{
				McContext.DebugOutputMessage(exception);
			}
			this._isLoaded = true;
		}

		private class IfcClassSettings
		{
			public System.Windows.Media.Color Color;

			public bool IsVisible;

			public string LayerName;

			public IfcClassSettings()
			{
			}
		}
	}
}

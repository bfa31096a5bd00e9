/*
 * Backs a dialog that lists a cross-section's computed properties: area, axial, centrifugal and
 * polar moments, section moduli and mass. The host pushes raw values in and reads formatted ones
 * out through string-keyed SetValue and GetValue. Each parameter keeps its own units, format and
 * precision, which are saved to and restored from a per-user registry key. Mass is recomputed from
 * the area parameter, Length, LengthUnits and Density whenever any of the last three changes.
 * Renaming an axis relabels the parameters whose captions include that axis.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.Objects;
using Pelvira.Wpf.ViewModels.Commands;

namespace Pelvira.Wpf.Controls.GCS_MeasureDialog
{
	/// <summary>
	/// Модель представления окна "Измерения сечения".
	/// </summary>
	public class GCS_MeasureDialogViewModel : Pelvira.Wpf.ViewModels.ViewModelBase
	{
		#region Закрытые поля.
		/// <summary>
		/// Net count of UI validation errors. Add_UI_ValidationError and Remove_UI_ValidationError
		/// must be called in pairs, and IsValid is true only while this is zero or less.
		/// </summary>
		private int m_iErrorCount = 0;
		private ObservableCollection<GCS_ParameterViewModel> m_ParametrsCollection = new ObservableCollection<GCS_ParameterViewModel>();
		/// <summary>
		/// The index of each entry equals its number of decimal places: index 0 is "0" and index 3
		/// is "0.000".
		/// </summary>
		private List<string> m_PrecisionValues = new List<string>() { "0", "0.0", "0.00", "0.000", "0.0000", "0.00000", "0.000000", "0.0000000", "0.00000000" };
		private List<string> m_FormatValues = new List<string>() { Talveria.Properties.Resources.Decimal, Talveria.Properties.Resources.Scientific };
		private List<string> m_UnitsValues = new List<string>() { Talveria.Properties.Resources.Millimeters, Talveria.Properties.Resources.Centimeters, Talveria.Properties.Resources.Decimeters, Talveria.Properties.Resources.Meters };
		private List<string> m_MassUnitsValues = new List<string>() { Talveria.Properties.Resources.Kilogram, Talveria.Properties.Resources.Ton };
		private double m_rLength = 0;
		private GCS_Units m_lengthUnits = GCS_Units.eMillimeters;
		private double m_rDensity = 0;
		private string m_strMaterial = string.Empty;
		/// <summary>
		/// Kept between material selections and passed by ref to the native call, so the previously
		/// chosen entity goes in and the new result comes back in the same field.
		/// </summary>
		private McEntity m_materialEnt = null;
		/// <summary>
		/// Default axis letters; the constructor builds captions from them, so the first labels
		/// read like "... Jz" and "... Jy".
		/// </summary>
		private String m_strHorizAxisName = "z";
		private String m_strVertAxisName = "y";
		private IntPtr m_WindowHandle = IntPtr.Zero;
		#endregion

		#region Открытые свойства.

		/// <summary>
		/// Наименование горизонтальной оси относительно системы координат сечения.
		/// </summary>
		public String HorizAxisName
		{
			get { return m_strHorizAxisName; }
			set
			{
				if (m_strHorizAxisName != value)
				{
					m_strHorizAxisName = value;
					// The change is raised before the captions are rebuilt, so bindings see the
					// new name first and the relabelled items afterwards.
					NotifyPropertyChanged(() => HorizAxisName);
					OnAxisNameChanged();
				}
			}
		}

		/// <summary>
		/// Наименование вертикальной оси относительно системы координат сечения.
		/// </summary>
		public String VertAxisName
		{
			get { return m_strVertAxisName; }
			set
			{
				if (m_strVertAxisName != value)
				{
					m_strVertAxisName = value;
					NotifyPropertyChanged(() => VertAxisName);
					OnAxisNameChanged();
				}
			}
		}

		/// <summary>
		/// Коллекция параметров.
		/// </summary>
		public ObservableCollection<GCS_ParameterViewModel> ParametersCollection
		{
			get { return m_ParametrsCollection; }
		}

		/// <summary>
		/// Коллекция значений точности вывода.
		/// </summary>
		public List<string> PrecisionValues
		{
			get
			{
				return m_PrecisionValues;
			}
		}

		/// <summary>
		/// Коллекция значений формата вывода.
		/// </summary>
		public List<string> FormatValues
		{
			get
			{
				return m_FormatValues;
			}
		}

		/// <summary>
		/// Коллекция значений единиц измерения длины.
		/// </summary>
		public List<string> UnitsValues
		{
			get
			{
				return m_UnitsValues;
			}
		}

		/// <summary>
		/// Коллекция значений единиц измерения массы.
		/// </summary>
		public List<string> MassUnitsValues
		{
			get
			{
				return m_MassUnitsValues;
			}
		}
		#endregion


		#region Закрытые свойства.
		/// <summary>
		/// System names that identify each parameter. GetValue and SetValue match them exactly, and
		/// they also prefix the registry value names, as in "F_value_units".
		/// </summary>
		private static String PARAMETER_F_VALUE = "F_value";
		private static String PARAMETER_Jh_VALUE = "Jh_value";
		private static String PARAMETER_Jv_VALUE = "Jv_value";
		private static String PARAMETER_Jhv_VALUE = "Jhv_value";
		private static String PARAMETER_Jp_VALUE = "Jp_value";
		private static String PARAMETER_Wh_VALUE = "Wh_value";
		private static String PARAMETER_Wv_VALUE = "Wv_value";
		private static String PARAMETER_Wp_VALUE = "Wp_value";
		private static String PARAMETER_M_VALUE = "M_value";
		/// <summary>
		/// Prefixes of a GetValue key that ask for one display attribute instead of the value. For
		/// example, "Precision_M_value" returns the mass item's DisplayPrecision.
		/// </summary>
		private static String PREFIX_LOCAL_NAME = "LocalName_";
		private static String PREFIX_PRECISION = "Precision_";
		private static String PREFIX_UNITS = "Units_";
		private static String PREFIX_SCIENTIFIC_FORMAT = "ScientificFormat_";
		#endregion

		#region Открытые свойства.

		/// <summary>
		/// Значение длины элемента.
		/// </summary>
		public double Length
		{
			get
			{
				return m_rLength;
			}
			set
			{
				// Setting the same value again, as judged by Util.FNE, neither raises a change nor
				// recomputes the mass.
				if (Util.FNE(value, m_rLength))
				{
					m_rLength = value;
					NotifyPropertyChanged(() => Length);
					RecalcMass();
				}
			}
		}

		/// <summary>
		/// Значения единиц измерения длины элемента.
		/// </summary>
		public GCS_Units LengthUnits
		{
			get
			{
				return m_lengthUnits;
			}
			set
			{
				if (value != m_lengthUnits)
				{
					m_lengthUnits = value;
					NotifyPropertyChanged(() => LengthUnits);
					RecalcMass();
				}
			}
		}

		/// <summary>
		/// Значения плотности материала элемента.
		/// </summary>
		public double Density
		{
			get
			{
				return m_rDensity;
			}
			set
			{
				if (Util.FNE(value, m_rDensity))
				{
					m_rDensity = value;
					NotifyPropertyChanged(() => Density);
					RecalcMass();
				}
			}
		}

		/// <summary>
		/// Материал.
		/// </summary>
		public string Material
		{
			get
			{
				// Null or empty shows "-", so the dialog has a placeholder before any material is
				// chosen or when the chosen one has no name.
				if (string.IsNullOrEmpty(m_strMaterial))
					return "-";
				return m_strMaterial;
			}
			set
			{
				if (value != m_strMaterial)
				{
					m_strMaterial = value;
					NotifyPropertyChanged(() => Material);
				}
			}
		}

		/// <summary>
		/// Коллекция команд для панели инструментов окна.
		/// </summary>
		public ObservableCollection<ICommandItem> ToolbarCommands
		{
			get
			{
				// A new collection and command are built on every read, so a binding that reads
				// the property twice gets two separate instances.
				ObservableCollection<ICommandItem> coll = new ObservableCollection<ICommandItem>();
				coll.Add(new CommandItem(Talveria.Properties.Resources.LoadDefaultSettings,
																	LoadDefaultSettings,
																	103));
				return coll;
			}
		}

		/// <summary>
		/// Коллекция команд для выбора плотности из материала.
		/// </summary>
		public ObservableCollection<ICommandItem> DensityCommands
		{
			get
			{
				ObservableCollection<ICommandItem> coll = new ObservableCollection<ICommandItem>();
				coll.Add(new CommandItem(Talveria.Properties.Resources.MaterialSelection,
					SelectMaterial_Execute,
					220));
				return coll;
			}
		}

		/// <summary>
		/// Проверяет корректность всех данных содержащихся в диалоге.
		/// </summary>
		public bool IsValid
		{
			get
			{
				// Any positive count means at least one bound field still reports an error.
				if (m_iErrorCount > 0)
					return false;
				return true;
			}
		}

		/// <summary>
		/// Ключ, указывающий системе помощи какой раздел справки необходимо отобразить.
		/// </summary>
		public static string HelpCommandKey
		{
			get
			{
				return "MCS_HELP_GCS_UNITS_DLG";
			}
		}
		#endregion

		#region Свойства.
		/// <summary>
		/// Дескриптор окна на котором находится представление этой модели.
		/// </summary>
		public IntPtr WindowHandle
		{
			get
			{
				return m_WindowHandle;
			}
			set
			{
				if (value != m_WindowHandle)
				{
					m_WindowHandle = value;
					NotifyPropertyChanged(() => WindowHandle);
				}
			}
		}
		#endregion

		#region Конструкторы.
		/// <summary>
		/// Конструктор класса.
		/// </summary>
		public GCS_MeasureDialogViewModel()
		{
			// Nine parameters are created in a fixed order. Eight are metric: area with degree 2,
			// four moments with degree 4 and three moduli with degree 3. The last is the mass. All
			// start at 0.0.
			m_ParametrsCollection.Add(new GCS_MetrParametrViewModel(PARAMETER_F_VALUE,
																															Talveria.Properties.Resources.SectionalArea,
																															0.0,
																															GCS_UnitsDegree.eDegree2));
			m_ParametrsCollection.Add(new GCS_MetrParametrViewModel(PARAMETER_Jh_VALUE,
                                                              Talveria.Properties.Resources.AxleMoment + " J" + HorizAxisName,
                                                              0.0,
                                                              GCS_UnitsDegree.eDegree4));
			m_ParametrsCollection.Add(new GCS_MetrParametrViewModel(PARAMETER_Jv_VALUE,
                                                              Talveria.Properties.Resources.AxleMoment +" J" + VertAxisName,
                                                              0.0,
                                                              GCS_UnitsDegree.eDegree4));
			// The centrifugal moment joins both axis letters, so with the defaults the caption
			// ends in " Jzy".
			m_ParametrsCollection.Add(new GCS_MetrParametrViewModel(PARAMETER_Jhv_VALUE,
                                                              Talveria.Properties.Resources.CentrifugalMoment + " J" + HorizAxisName+ VertAxisName,
                                                              0.0,
                                                              GCS_UnitsDegree.eDegree4));
			// The polar captions (Jp, Wp) include no axis letter, so OnAxisNameChanged leaves them
			// alone.
			m_ParametrsCollection.Add(new GCS_MetrParametrViewModel(PARAMETER_Jp_VALUE,
                                                              Talveria.Properties.Resources.PolarMoment + " Jp",
                                                              0.0,
                                                              GCS_UnitsDegree.eDegree4));
			m_ParametrsCollection.Add(new GCS_MetrParametrViewModel(PARAMETER_Wh_VALUE,
                                                              Talveria.Properties.Resources.MomentOfResistance + " W" + HorizAxisName,
                                                              0.0,
                                                              GCS_UnitsDegree.eDegree3));
			m_ParametrsCollection.Add(new GCS_MetrParametrViewModel(PARAMETER_Wv_VALUE,
                                                              Talveria.Properties.Resources.MomentOfResistance + " W" + VertAxisName,
                                                              0.0,
                                                              GCS_UnitsDegree.eDegree3));
			m_ParametrsCollection.Add(new GCS_MetrParametrViewModel(PARAMETER_Wp_VALUE,
                                                              Talveria.Properties.Resources.MomentOfResistance + " Wp",
                                                              0.0,
                                                              GCS_UnitsDegree.eDegree3));
			m_ParametrsCollection.Add(new GCS_MassParametrViewModel(PARAMETER_M_VALUE,
																															0.0));
		}
		#endregion

		#region Закрытые методы.
		/// <summary>
		/// Resets display settings only. Metric items get millimetres and 0 decimals, the mass item
		/// gets kilograms and 3 decimals, and every item is set to decimal format. Axis names,
		/// length, density and values are left unchanged.
		/// </summary>
		private void LoadDefaultSettings(object parameter)
		{
			foreach (GCS_ParameterViewModel item in m_ParametrsCollection)
			{
				// Starts at 0 for each item and becomes 3 only for the mass item, so an item of
				// neither kind also ends up with 0.
				int precision = 0;
				GCS_MetrParametrViewModel metrItem = item as GCS_MetrParametrViewModel;
				if (metrItem != null)
					metrItem.Units = GCS_Units.eMillimeters;
				else
				{
					GCS_MassParametrViewModel massItem = item as GCS_MassParametrViewModel;
					if (massItem != null)
					{
						massItem.MassUnits = GCS_MassUnits.eKilogram;
						precision = 3;
					}
				}
				item.DisplayFormat = MeasureFormat.eDecimal;
				item.DisplayPrecision = precision;
			}
		}

		private void SelectMaterial_Execute(object parameter)
		{
			// The dialog's window handle is passed with the call. Nothing is changed unless it
			// returns S_OK.
			if (NativeMethods.McCreateMaterial(ref m_materialEnt, m_WindowHandle) == hresult.S_OK)
			{
				string name = string.Empty;
				double ro = 0.0;
				if (m_materialEnt != null)
				{
					var materialEntObj = m_materialEnt.Cast<McParametricObject>();
					if (materialEntObj != null)
					{
						name = materialEntObj.Name;
						// Density is read from the parameter named "ro": first from the public set
						// and, if undefined there, from the protected set. If both are undefined,
						// the density stays 0.
						ExValue densityValue = materialEntObj.Public.GetOrDefault("ro");
						if (densityValue.IsUndefined)
							densityValue = materialEntObj.Protected.GetOrDefault("ro");
						if (!densityValue.IsUndefined)
						{
							ro = densityValue.AsNumber;
							// Negative densities are clamped to 0, so the mass can never come out
							// negative from this path.
							if (Util.FLT(ro, 0.0))
								ro = 0.0;
						}
					}
				}

				// If the entity is null or not a parametric object, the name stays empty, so
				// Material shows "-" and Density becomes 0. Setting Density last triggers
				// RecalcMass with the new value.
				Material = name;
				Density = ro;
			}
		}

		/// <summary>
		/// Устанавливает значение параметра.
		/// </summary>
		/// <param name="strParamSysName">Имя параметра.</param>
		/// <param name="value">Значения параметра.</param>
		/// <returns>В случае успеха возвращает true.</returns>
		public bool SetValue(string strParamSysName, object value)
		{
			// The two axis keys are handled before the parameter lookup. A null value becomes an
			// empty axis name, and anything else goes through ToString.
			if (PARAMETER_HORIZ_AXIS_NAME == strParamSysName)
			{
				string strValue = string.Empty;
				if (value != null)
					strValue = value.ToString();
				HorizAxisName = strValue;
				return true;
			}
			else if (PARAMETER_VERT_AXIS_NAME == strParamSysName)
			{
				string strValue = string.Empty;
				if (value != null)
					strValue = value.ToString();
				VertAxisName = strValue;
				return true;
			}

			// Unknown names return false without touching anything. Prefixed keys such as
			// "Units_F_value" are not recognised here.
			GCS_ParameterViewModel item = GetItemBySystemName(strParamSysName);
			if (item == null)
				return false;

			double dVal = 0.0;
			try
			{
				dVal = Convert.ToDouble(value);
			}
			catch
			{
			}

			item.Value = dVal;
			return true;
		}


		/// <summary>
		/// Возвращает значение параметра.
		/// </summary>
		/// <param name="strFullName">Имя параметра.</param>
		/// <returns>В случае неудачи возвращает null.</returns>
		public object GetValue(string strFullName)
		{
			if (PARAMETER_HORIZ_AXIS_NAME == strFullName)
				return HorizAxisName;
			else if (PARAMETER_VERT_AXIS_NAME == strFullName)
				return VertAxisName;
			string name = strFullName;
			bool local = false;
			bool precision = false;
			bool units = false;
			bool scientific = false;
			// Only one prefix is honoured, checked in this order. Replace strips every occurrence
			// of the prefix, not only the leading one. None of the system names above contains a
			// prefix, so the remainder is the bare name.
			if (name.StartsWith(PREFIX_LOCAL_NAME))
			{
				name = strFullName.Replace(PREFIX_LOCAL_NAME, string.Empty);
				local = true;
			}
			else if (name.StartsWith(PREFIX_PRECISION))
			{
				name = strFullName.Replace(PREFIX_PRECISION, string.Empty);
				precision = true;
			}
			else if (name.StartsWith(PREFIX_UNITS))
			{
				name = strFullName.Replace(PREFIX_UNITS, string.Empty);
				units = true;
			}
			else if (name.StartsWith(PREFIX_SCIENTIFIC_FORMAT))
			{
				name = strFullName.Replace(PREFIX_SCIENTIFIC_FORMAT, string.Empty);
				scientific = true;
			}

			GCS_ParameterViewModel item = GetItemBySystemName(name);
			// Items hidden from the result table answer null to every key, the same as unknown
			// names.
			if (item == null || item.DisplayInResultTable == false)
				return null;

			if (local)
				return item.LocalName;
			else if (precision)
				return item.DisplayPrecision;
			else if (units)
			{
				string sUnits = string.Empty;
				GCS_MetrParametrViewModel metrItem = item as GCS_MetrParametrViewModel;
				if (metrItem != null)
				{
					// Linear unit names are mapped from the item's units, with millimetres as the
					// fallback for any other value.
					Pelvira.Units.Name uName = Pelvira.Units.Name.Millimeters;
					if (GCS_Units.eCentimeters == metrItem.Units)
						uName = Pelvira.Units.Name.Centimeters;
					else if (GCS_Units.eDecimeters == metrItem.Units)
						uName = Pelvira.Units.Name.Decimeters;
					else if (GCS_Units.eMeters == metrItem.Units)
						uName = Pelvira.Units.Name.Meters;

					// The linear unit string is parsed as RTF and given a superscript power that
					// matches the parameter. For example, "Units_Jh_value" in centimetres yields
					// the centimetre symbol with a superscript 4.
					Pelvira.Text.RTF.Node unitNode = Pelvira.Text.RTF.Node.ForceParse(Pelvira.Units.UnitUtils.GetUnitString(Pelvira.Units.MeasureCategory.Linear, uName));
					if (PARAMETER_F_VALUE == metrItem.SystemName)
						unitNode.Append(Pelvira.Text.RTF.Node.Parse(@"{\rtf1\super 2}"));
					else if (PARAMETER_Wv_VALUE == metrItem.SystemName || PARAMETER_Wh_VALUE == metrItem.SystemName || PARAMETER_Wp_VALUE == metrItem.SystemName)
						unitNode.Append(Pelvira.Text.RTF.Node.Parse(@"{\rtf1\super 3}"));
					else//PARAMETER_Jh_VALUE, PARAMETER_Jv_VALUE, PARAMETER_Jhv_VALUE, PARAMETER_Jp_VALUE
						unitNode.Append(Pelvira.Text.RTF.Node.Parse(@"{\rtf1\super 4}"));
					sUnits = unitNode.ToString();
				}
				else
				{
					GCS_MassParametrViewModel massItem = item as GCS_MassParametrViewModel;
					if (massItem != null)
					{

						// Any other mass unit leaves the string empty.
						if (GCS_MassUnits.eKilogram == massItem.MassUnits)
							sUnits = Talveria.Properties.Resources.kg;
						else if (GCS_MassUnits.eTon == massItem.MassUnits)
							sUnits = Talveria.Properties.Resources.TonSymbol;
					}
				}

				return sUnits;
			}
			else if (scientific)
			{
				// Returns a boxed bool, true only for scientific format.
				if (MeasureFormat.eScientific == item.DisplayFormat)
					return true;
				else
					return false;
			}

			// With no prefix, the key returns the stored value converted by the item into its
			// currently selected units.
			return item.ConvertValueToCurrentUnits();
		}

		/// <summary>
		/// Читает значения параметров диалога из реестра.
		/// </summary>
		public void ReadFromRegistry()
		{
			// A missing value name leaves the matching setting as it is, so only the settings that
			// were actually saved are applied.
			Renlelia.Settings.RegStorage regStorage = GetRegStorage();
			if (regStorage == null)
				return;

			foreach (GCS_ParameterViewModel item in m_ParametrsCollection)
			{
				GCS_MetrParametrViewModel metrItem = item as GCS_MetrParametrViewModel;
				if (metrItem != null)
				{
					// Value names are built as system name plus suffix, for example
					// "Jh_value_units". Unreadable text falls back to millimetres, kilograms or
					// decimal and writes a debug message.
					string regName = metrItem.SystemName + PARAMETER_UNITS;
					if (regStorage.ContainsKey(regName))
						metrItem.Units = GetUnits(regStorage[regName]);
				}
				else
				{
					GCS_MassParametrViewModel massItem = item as GCS_MassParametrViewModel;
					if (massItem != null)
					{
						string regName = massItem.SystemName + PARAMETER_UNITS;
						if (regStorage.ContainsKey(regName))
							massItem.MassUnits = GetMassUnits(regStorage[regName]);
					}
				}

				string format = item.SystemName + PARAMETER_FORMAT;
				if (regStorage.ContainsKey(format))
					item.DisplayFormat = GetMeasureFormat(regStorage[format]);

				string precision = item.SystemName + PARAMETER_PRECISION;
				if (regStorage.ContainsKey(precision))
				{
					try
					{
						// A stored precision that cannot be converted to an int is logged and
						// replaced by 4.
						item.DisplayPrecision = Convert.ToInt32(regStorage[precision]);
					}
					catch (Exception ex)
					{
						McContext.DebugOutputMessage(ex);
						item.DisplayPrecision = 4;
					}
				}
			}

			if (regStorage.ContainsKey(PARAMETER_HORIZ_AXIS_NAME))
			{
				object storedName = regStorage[PARAMETER_HORIZ_AXIS_NAME];
				// Axis names are applied only when the stored value is a string. Going through the
				// setters also relabels the affected captions.
				if (storedName != null && storedName is string)
					HorizAxisName = (string)storedName;
			}
			if (regStorage.ContainsKey(PARAMETER_VERT_AXIS_NAME))
			{
				object storedName = regStorage[PARAMETER_VERT_AXIS_NAME];
				if (storedName != null && storedName is string)
					VertAxisName = (string)storedName;
			}
		}

		/// <summary>
		/// Записывает значения параметров диалога в реестр.
		/// </summary>
		public void WriteToRegistry()
		{
			// Writes the same value names that ReadFromRegistry reads. Units and format are stored
			// as strings, and precision is stored as a boxed int.
			Renlelia.Settings.RegStorage regStorage = GetRegStorage();
			if (regStorage == null)
				return;

			foreach (GCS_ParameterViewModel item in m_ParametrsCollection)
			{
				GCS_MetrParametrViewModel metrItem = item as GCS_MetrParametrViewModel;
				if (metrItem != null)
				{
					string regName = metrItem.SystemName + PARAMETER_UNITS;
					// An enum value without a mapping is stored as an empty string, which a later
					// read treats as unknown and replaces with the default.
					regStorage[regName] = GetUnits(metrItem.Units);
				}
				else
				{
					GCS_MassParametrViewModel massItem = item as GCS_MassParametrViewModel;
					if (massItem != null)
					{
						string regName = massItem.SystemName + PARAMETER_UNITS;
						regStorage[regName] = GetMassUnits(massItem.MassUnits);
					}
				}

				string format = item.SystemName + PARAMETER_FORMAT;
				regStorage[format] = GetMeasureFormat(item.DisplayFormat);

				string precision = item.SystemName + PARAMETER_PRECISION;
				regStorage[precision] = item.DisplayPrecision;
			}

			// The axis names are stored under their own fixed value names, separate from the
			// per-parameter entries.
			regStorage[PARAMETER_HORIZ_AXIS_NAME] = HorizAxisName;
			regStorage[PARAMETER_VERT_AXIS_NAME] = VertAxisName;
		}

		/// <summary>
		/// Увеличивает число ошибок в диалоге.
		/// </summary>
		public void Add_UI_ValidationError()
		{
			m_iErrorCount++;
			NotifyPropertyChanged(() => IsValid);
		}

		/// <summary>
		/// Убавляет число ошибок в диалоге.
		/// </summary>
		public void Remove_UI_ValidationError()
		{
			m_iErrorCount--;
			NotifyPropertyChanged(() => IsValid);
		}

		/// <summary>
		/// Linear search with exact, case-sensitive string equality. It returns the first match or
		/// null.
		/// </summary>
		private GCS_ParameterViewModel GetItemBySystemName(string systemName)
		{
			foreach (GCS_ParameterViewModel item in m_ParametrsCollection)
			{
				if (systemName == item.SystemName)
					return item;
			}
			return null;
		}

		private Renlelia.Settings.RegStorage GetRegStorage()
		{
			// Each call builds a new storage object under HKEY_CURRENT_USER, at the data path
			// returned by the gate plus "\GCS_Units".
			return new Renlelia.Settings.RegStorage(Renlelia.Gate.IMGate.Gate.GetDataPath(74) + "\\GCS_Units", Microsoft.Win32.RegistryHive.CurrentUser);
		}

		/// <summary>
		/// Turns stored text back into a length unit. Non-string values and unknown text are logged
		/// and become millimetres.
		/// </summary>
		private GCS_Units GetUnits(object valFromRegistry)
		{
			string val = valFromRegistry as string;
			if (val != null)
			{
				if (REGISTRY_UNITS_MM == val)
					return GCS_Units.eMillimeters;
				else if (REGISTRY_UNITS_CM == val)
					return GCS_Units.eCentimeters;
				else if (REGISTRY_UNITS_DM == val)
					return GCS_Units.eDecimeters;
				else if (REGISTRY_UNITS_M == val)
					return GCS_Units.eMeters;
			}

			StringBuilder strBld = new StringBuilder("Error: cant read units from registry. Unknown value : \"");
			strBld.Append(valFromRegistry);
			strBld.Append("\".");
			McContext.DebugOutputMessage(strBld.ToString());
			return GCS_Units.eMillimeters;
		}

		/// <summary>
		/// Inverse of the overload above. It returns the short text written to storage, or an empty
		/// string after a debug message for an unmapped value.
		/// </summary>
		private string GetUnits(GCS_Units u)
		{
			if (GCS_Units.eMillimeters == u)
				return REGISTRY_UNITS_MM;
			else if (GCS_Units.eCentimeters == u)
				return REGISTRY_UNITS_CM;
			else if (GCS_Units.eDecimeters == u)
				return REGISTRY_UNITS_DM;
			else if (GCS_Units.eMeters == u)
				return REGISTRY_UNITS_M;

			StringBuilder strBld = new StringBuilder("Error: cant convert units to registry string. Unknown value : \"");
			strBld.Append(Enum.GetName(typeof(GCS_Units), u));
			strBld.Append("\".");
			McContext.DebugOutputMessage(strBld.ToString());
			return string.Empty;
		}

		/// <summary>
		/// Only "kg" and "t" are recognised. Anything else, including a non-string, is logged and
		/// becomes kilograms.
		/// </summary>
		private GCS_MassUnits GetMassUnits(object valFromRegistry)
		{
			string val = valFromRegistry as string;
			if (val != null)
			{
				if (REGISTRY_MASS_UNITS_KG == val)
					return GCS_MassUnits.eKilogram;
				else if (REGISTRY_MASS_UNITS_T == val)
					return GCS_MassUnits.eTon;
			}

			StringBuilder strBld = new StringBuilder("Error: cant read units from registry. Unknown value : \"");
			strBld.Append(valFromRegistry);
			strBld.Append("\".");
			McContext.DebugOutputMessage(strBld.ToString());
			return GCS_MassUnits.eKilogram;
		}

		private string GetMassUnits(GCS_MassUnits mu)
		{
			if (GCS_MassUnits.eKilogram == mu)
				return REGISTRY_MASS_UNITS_KG;
			else if (GCS_MassUnits.eTon == mu)
				return REGISTRY_MASS_UNITS_T;

			StringBuilder strBld = new StringBuilder("Error: cant convert units to registry string. Unknown value : \"");
			strBld.Append(Enum.GetName(typeof(GCS_MassUnits), mu));
			strBld.Append("\".");
			McContext.DebugOutputMessage(strBld.ToString());
			return string.Empty;
		}

		/// <summary>
		/// Reads "decimal" or "scientific". Anything else is logged and treated as decimal.
		/// </summary>
		private MeasureFormat GetMeasureFormat(object valFromRegistry)
		{
			string val = valFromRegistry as string;
			if (val != null)
			{
				if (REGISTRY_MEASURE_FORMAT_DEC == val)
					return MeasureFormat.eDecimal;
				else if (REGISTRY_MEASURE_FORMAT_SCIEN == val)
					return MeasureFormat.eScientific;
			}

			StringBuilder strBld = new StringBuilder("Error: cant read measure format from registry. Unknown value : \"");
			strBld.Append(valFromRegistry);
			strBld.Append("\".");
			McContext.DebugOutputMessage(strBld.ToString());
			return MeasureFormat.eDecimal;
		}

		private string GetMeasureFormat(MeasureFormat mf)
		{
			if (MeasureFormat.eDecimal == mf)
				return REGISTRY_MEASURE_FORMAT_DEC;
			else if (MeasureFormat.eScientific == mf)
				return REGISTRY_MEASURE_FORMAT_SCIEN;

			StringBuilder strBld = new StringBuilder("Error: cant convert measure format to registry string. Unknown value : \"");
			strBld.Append(Enum.GetName(typeof(MeasureFormat), mf));
			strBld.Append("\".");
			McContext.DebugOutputMessage(strBld.ToString());
			return string.Empty;
		}

		private void RecalcMass()
		{
			// Without the area item the mass is left untouched. It is looked up by system name, so
			// the order of the items does not matter.
			GCS_MetrParametrViewModel areaItem = GetItemBySystemName(PARAMETER_F_VALUE) as GCS_MetrParametrViewModel;
			if (areaItem == null)
				return;

			//area - in sqm
			double area = areaItem.Value / 1000000;

			// Length is converted to metres. Meters and any unmapped unit pass through unchanged.
			double length = Length;
			if (GCS_Units.eMillimeters == LengthUnits)
				length /= 1000;
			else if (GCS_Units.eCentimeters == LengthUnits)
				length /= 100;
			else if (GCS_Units.eDecimeters == LengthUnits)
				length /= 10;

			// The mass is area in square metres × length in metres × Density. For example, 2000
			// mm² gives 0.002, a length of 3000 mm gives 3, and with a density of 7850 the mass is
			// 0.002 × 3 × 7850 = 47.1.
			GCS_MassParametrViewModel massItem = GetItemBySystemName(PARAMETER_M_VALUE) as GCS_MassParametrViewModel;
			if (massItem != null)
				massItem.Value = area * length * Density;
		}

		/// <summary>
		/// Rebuilds the captions that contain axis letters, using the same text as the constructor.
		/// Area, polar and mass captions are unchanged.
		/// </summary>
		private void OnAxisNameChanged()
		{
			if (m_ParametrsCollection == null)
				return;

			foreach (GCS_ParameterViewModel item in m_ParametrsCollection)
			{
				if (item != null)
				{
					if (PARAMETER_Jh_VALUE == item.SystemName)
						item.LocalName = Talveria.Properties.Resources.AxleMoment + " J" + HorizAxisName;
					else if (PARAMETER_Jv_VALUE == item.SystemName)
						item.LocalName = Talveria.Properties.Resources.AxleMoment + " J" + VertAxisName;
					else if (PARAMETER_Jhv_VALUE == item.SystemName)
						item.LocalName = Talveria.Properties.Resources.CentrifugalMoment + " J" + HorizAxisName + VertAxisName;
					else if (PARAMETER_Wh_VALUE == item.SystemName)
						item.LocalName = Talveria.Properties.Resources.MomentOfResistance + " W" + HorizAxisName;
					else if (PARAMETER_Wv_VALUE == item.SystemName)
						item.LocalName = Talveria.Properties.Resources.MomentOfResistance + " W" + VertAxisName;
				}
			}
		}
		#endregion
		#region Закрытые константы.
		/// <summary>
		/// Text stored for each unit and format. ReadFromRegistry compares these exactly, so
		/// changing one makes previously saved settings fall back to defaults.
		/// </summary>
		private static String REGISTRY_UNITS_MM = "mm";
		private static String REGISTRY_UNITS_CM = "cm";
		private static String REGISTRY_UNITS_DM = "dm";
		private static String REGISTRY_UNITS_M = "m";
		private static String REGISTRY_MASS_UNITS_KG = "kg";
		private static String REGISTRY_MASS_UNITS_T = "t";
		private static String REGISTRY_MEASURE_FORMAT_DEC = "decimal";
		private static String REGISTRY_MEASURE_FORMAT_SCIEN = "scientific";
		/// <summary>
		/// Suffixes added to a system name to form the registry value names for that parameter's
		/// units, format and precision.
		/// </summary>
		private static String PARAMETER_UNITS = "_units";
		private static String PARAMETER_FORMAT = "_format";
		private static String PARAMETER_PRECISION = "_precision";
		/// <summary>
		/// Fixed keys shared by SetValue, GetValue and the registry for the two axis names. They
		/// are checked before the parameter lookup.
		/// </summary>
		private static String PARAMETER_HORIZ_AXIS_NAME = "Horiz_axis_name";
		private static String PARAMETER_VERT_AXIS_NAME = "Horiz_vert_name";
		#endregion
	} //class GCS_MeasureDialogViewModel
} //namespace Pelvira.Wpf.Controls.GCS_MeasureDialog

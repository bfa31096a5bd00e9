using System;
using Pelvira.Wpf.ViewModels;

namespace Pelvira.Wpf.Controls.GCS_MeasureDialog
{
    // The parameters of the measure dialog and their units, which its view model names and no
    // file defines. Values are kept in millimetres (to the power of the unit degree) and
    // kilograms, and shown in the units chosen for each parameter.

    public enum GCS_Units { eMillimeters, eCentimeters, eDecimeters, eMeters }

    public enum GCS_MassUnits { eKilogram, eTon }

    public enum GCS_UnitsDegree { eDegree2 = 2, eDegree3 = 3, eDegree4 = 4 }

    public enum MeasureFormat { eDecimal, eScientific }

    /// <summary>One row of the measure dialog: a named value with its display format.</summary>
    public abstract class GCS_ParameterViewModel : ViewModelBase
    {
        double _value;
        MeasureFormat _displayFormat;
        int _displayPrecision;
        bool _displayInResultTable = true;

        protected GCS_ParameterViewModel(string systemName, string localName, double value)
        {
            SystemName = systemName;
            LocalName = localName;
            _value = value;
        }

        public string SystemName { get; private set; }
        public string LocalName { get; internal set; }

        public double Value
        {
            get { return _value; }
            set { _value = value; NotifyPropertyChanged("Value"); NotifyPropertyChanged("CurrentValue"); }
        }

        public MeasureFormat DisplayFormat
        {
            get { return _displayFormat; }
            set { _displayFormat = value; NotifyPropertyChanged("DisplayFormat"); }
        }

        public int DisplayPrecision
        {
            get { return _displayPrecision; }
            set { _displayPrecision = value; NotifyPropertyChanged("DisplayPrecision"); }
        }

        public bool DisplayInResultTable
        {
            get { return _displayInResultTable; }
            set { _displayInResultTable = value; NotifyPropertyChanged("DisplayInResultTable"); }
        }

        /// <summary>The value in the units the parameter is shown in.</summary>
        public double CurrentValue
        {
            get { return ConvertValueToCurrentUnits(); }
        }

        public abstract double ConvertValueToCurrentUnits();
    }

    /// <summary>A geometric value in length units to a power (area, moments).</summary>
    public class GCS_MetrParametrViewModel : GCS_ParameterViewModel
    {
        GCS_Units _units;

        public GCS_MetrParametrViewModel(string systemName, string localName, double value, GCS_UnitsDegree unitsDegree)
            : base(systemName, localName, value)
        {
            UnitsDegree = unitsDegree;
        }

        public GCS_UnitsDegree UnitsDegree { get; private set; }

        public GCS_Units Units
        {
            get { return _units; }
            set { _units = value; NotifyPropertyChanged("Units"); NotifyPropertyChanged("CurrentValue"); }
        }

        public override double ConvertValueToCurrentUnits()
        {
            double millimetres = _units == GCS_Units.eCentimeters ? 10 : _units == GCS_Units.eDecimeters ? 100 : _units == GCS_Units.eMeters ? 1000 : 1;
            return Value / Math.Pow(millimetres, (int)UnitsDegree);
        }
    }

    /// <summary>The mass, in kilograms or tons.</summary>
    public class GCS_MassParametrViewModel : GCS_ParameterViewModel
    {
        GCS_MassUnits _massUnits;

        public GCS_MassParametrViewModel(string systemName, double value)
            : base(systemName, Talveria.Properties.Resources.Mass, value)
        {
        }

        public GCS_MassUnits MassUnits
        {
            get { return _massUnits; }
            set { _massUnits = value; NotifyPropertyChanged("MassUnits"); NotifyPropertyChanged("CurrentValue"); }
        }

        public override double ConvertValueToCurrentUnits()
        {
            return _massUnits == GCS_MassUnits.eTon ? Value / 1000 : Value;
        }
    }
}

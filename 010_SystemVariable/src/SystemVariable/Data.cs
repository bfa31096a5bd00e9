/*
 * Wraps one SysVarMngr.Variable, which may be null, for display and editing. Every proxy member
 * forwards to the base variable or returns a fixed fallback, and the base variable's Changed and
 * Changing events are re-raised unchanged. The class adds its own view state: pin, hide and track
 * modes, a rank counter, a change timestamp, and lazily cached description texts built from
 * SysVarDataDescr lookups. Writes go SetValue(string) → GetOriginalValue → Utility.GetValueObject
 * → SetValue(object) → onValueChanged. That last step stamps the time and promotes a tracked
 * variable to TrackedActive; a 5-second timer later demotes it back to Tracked.
 */
using System;
using System.Timers;
using SysVarMngr;
using SysVarMonitor;

namespace SystemVariable
{
    public class Data
    {
        /// <summary>
        /// May be null. Every member that reads it checks for null first and returns a fallback
        /// value instead.
        /// </summary>
        SysVarMngr.Variable baseVariable;
        /// <summary>
        /// Cached results of getFullDescr and getShortDescr. They are rebuilt on read while empty,
        /// so an empty result is recomputed on every access.
        /// </summary>
        string descrFull;
        string descrShort;
        /// <summary>
        /// Cached result of getAvailableValuesDescrList; null means it has not been built yet.
        /// </summary>
        string[] listAvValsDescr;
        /// <summary>
        /// The three modes are kept in wrapper objects so the copy constructor can copy just their
        /// Value into fresh wrappers.
        /// </summary>
        ViewModePin       statusPin;
        ViewModeHide      statusHide;
        ViewModeTrack     statusTrack;
        /// <summary>
        /// Changed only through Rank, IncrementRank and DecrementRank, with no bounds checking.
        /// </summary>
        int           cntRank;
        /// <summary>
        /// Holds DateTime.UtcNow.ToBinary() from the last value change, or 0 if there has been
        /// none. Decode it with DateTime.FromBinary.
        /// </summary>
        long          timeWhenChanged;
        /// <summary>
        /// Non-null only while a delayed TrackedActive→Tracked demotion is pending or being
        /// applied; see SetTrackStatus.
        /// </summary>
        Timer tmrNotify;


        public event EventHandlers.StatusChanged        StatusChanged;
        public event SysVarMngr.VariableChangedEventHandler       Changed;
        public event SysVarMngr.VariableChangingEventHandler       Changing;


        /// <summary>
        /// Subscribes to the base variable's events so they can be re-raised from this object. A
        /// null basevar yields an object whose proxies all return fallbacks.
        /// </summary>
        public Data(SysVarMngr.Variable basevar)
        {
            baseVariable = basevar;
            if (baseVariable != null)
            {
                baseVariable.Changed += Data_Changed;
                baseVariable.Changing += Data_Changing;
            }
            descrFull = "";
            descrShort = "";
            listAvValsDescr = null;
            statusPin = new ViewModePin();
            statusHide = new ViewModeHide();
            statusTrack = new ViewModeTrack();
            cntRank = 0; 
            timeWhenChanged = 0;
        }

        /// <summary>
        /// Copy constructor. It shares the same base variable and subscribes its own handlers. It
        /// copies the modes, rank and timestamp, but not the cached descriptions (rebuilt lazily)
        /// or any pending timer.
        /// </summary>
        public Data(Data sysvar)
        {
            baseVariable = sysvar.BaseVariable;
            if (baseVariable != null)
            {
                baseVariable.Changed += Data_Changed;
                baseVariable.Changing += Data_Changing;
            }
            descrFull = "";
            descrShort = "";
            listAvValsDescr = null;
            statusPin = new ViewModePin();
            statusHide = new ViewModeHide();
            statusTrack = new ViewModeTrack(); 
            statusPin.Value = sysvar.statusPin.Value;
            statusHide.Value = sysvar.statusHide.Value;
            statusTrack.Value = sysvar.statusTrack.Value;
            cntRank = sysvar.Rank;
            timeWhenChanged = sysvar.TimeWhenChanged;
        }

        // Proxy methods and properties

        #region "Proxy"

        private void Data_Changing(object sender , SysVarMngr.VariableChangingEventArgs e)
        {
            // Passes the original sender through, so listeners see the base variable's sender
            // rather than this object.
            if (Changing != null)
                Changing(sender, e);
        }

        private void Data_Changed(object sender, SysVarMngr.VariableChangedEventArgs e)
        {
            if (Changed != null)
                Changed(sender, e);
        }

        public SysVarMngr.Variable BaseVariable
        { get { return baseVariable; } }

        public string Name
        {
            get
            {
                if (baseVariable == null)
                    return null;
                return baseVariable.Name;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                if (baseVariable == null)
                    return true;
                return baseVariable.IsReadOnly;
            }
        }

        public short PrimaryType
        {
            get
            {
                // With no base variable the type reports ResultBufferTypes.Other, which
                // createControl in Editor does not special-case.
                if (baseVariable == null)
                    return (short)ResultBufferTypes.Other;
                return baseVariable.PrimaryType;
            }
        }

        public SysVarMngr.Variable.RangeInfo Range
        {
            get
            {
                if (baseVariable == null)
                    return null;
                return baseVariable.Range;
            }
        }

        public SysVarMngr.Variable.SecondaryTypeInfo SecondaryType
        {
            get
            {
                if (baseVariable == null)
                    return default(SysVarMngr.Variable.SecondaryTypeInfo);
                return baseVariable.SecondaryType;
            }
        }

        public int TypeFlags
        {
            get
            {
                if (baseVariable == null)
                    return 0;
                return baseVariable.TypeFlags;
            }
        }

        public SysVarMngr.Variable.StorageType Storage
        {
            get
            {
                if (baseVariable == null)
                    return default(SysVarMngr.Variable.StorageType);
                
                return baseVariable.Storage;
            }
        }

        public string Description
        {
            get
            {
                // Built on first read. With a null base variable getFullDescr returns "", so it is
                // rebuilt on every read.
                if (string.IsNullOrEmpty(descrFull))
                {
                    descrFull = this.getFullDescr();
                }
                return descrFull;
            }
        }

        public string ShortDescription
        {
            get
            {
                if (string.IsNullOrEmpty(descrShort))
                {
                    descrShort = this.getShortDescr();
                }
                return descrShort;
            }
        }

        public Object[] AvailableValues
        {
            get
            {
                if (baseVariable == null)
                    return null;
                return baseVariable.AvailableValues;
            }
        }

        public String[] AvailableValuesDescrFull
        {
            get
            {
                if (baseVariable == null)
                    return null;
                // Unlike AvailableValuesDescrList, this is looked up again on every read and is
                // not cached.
                return SysVarDataDescr.GetVariableAvailableValuesDescr(baseVariable.Name);
            }
        }

        public String[] AvailableValuesDescrList
        {
            get
            {
                // With a null base variable the builder returns an empty array, which is non-null
                // and so stays cached.
                if (listAvValsDescr == null)
                {
                    listAvValsDescr = this.getAvailableValuesDescrList();
                }
                return listAvValsDescr;
            }
        }

        public object InitialValue
        {
            get
            {
                if (baseVariable == null)
                    return null;
                return baseVariable.InitialValue;
            }
        }

        public void Reset()
        {
            if (baseVariable != null)
                baseVariable.Reset();
        }

        public object Value
        {
            get
            {
                if (baseVariable == null)
                    return null;
                return baseVariable.Value;
            }
            // The setter discards the status string that SetValue returns, so read-only or
            // conversion failures are silent through this property.
            set
            {
                this.SetValue(value);
            }
        }

        public String ValueString
        {
            get
            {
                return Utility.GetValueString(this, Value);
            }
        }

        /// <summary>
        /// Returns "" on success, or a message on failure. If Utility.GetValueObject reports a
        /// message through str, that message is returned and nothing is written.
        /// </summary>
        public String SetValue(string value)
        {
            String str = "";

            //  Correct the case of string with enumerated values 
            //  according to available values
            value = GetOriginalValue(value);

            // str is the out parameter that reports conversion errors. An empty str means objval
            // is usable.
            object objval = Utility.GetValueObject(this, value, out str);
            if (str == "")
            {
                str = SetValue(objval);
            }
            return str;
        }

        public string SetValue(object value)
        {
            String str = "";
            // IsReadOnly is also true when the base variable is null, so the write below never
            // runs against a null base variable.
            if (IsReadOnly)
            {
                str = SysVarMonitor.SystemVariableLocalization.SysVar_Status_ReadOnly;
            }
            else
            {
                try
                {
                    // Compares formatted strings, not objects. Setting a value whose text equals
                    // the current ValueString writes nothing and does not touch the timestamp or
                    // the track state.
                    if (Utility.GetValueString(this, value) != ValueString)
                    {
                        baseVariable.Value = value;
                        this.onValueChanged();
                    }
                }
                catch 
                {
                    // Any exception from formatting or from the base setter becomes this message
                    // with the variable name appended.
                    str = SysVarMonitor.SystemVariableLocalization.ErrorMsg_UnableToSetData + Name;
                }
            }
            return str;
        }

        /// <summary>
        /// if variable was changed by third party 
        /// we need to update the state of this variable
        /// not nesessary same as SetData(); (data.Value = value;)
        /// </summary>
        public void WasChangedExternally()
        {   
            // Updates only the timestamp and the track state; the base value is left as the third
            // party set it.
            this.onValueChanged(); 
        }

        #endregion

        // additional properties and methods

        #region "Status and Marks"

        public ViewModePin.Modes    PinStatus {
            get { return statusPin.Value; }
            set { this.SetPinStatus(value); }
        }

        public ViewModeHide.Modes    HideStatus {
            get { return statusHide.Value; }
            set { this.SetHideStatus(value); }
        }

        public ViewModeTrack.Modes    TrackStatus {
            get { return statusTrack.Value; }
            set { this.SetTrackStatus(value); }
        }

        /// <summary>
        /// noevent suppresses StatusChanged. forced re-applies the value and raises the event even
        /// when the mode is unchanged; the non-short-circuit | evaluates both operands.
        /// </summary>
        public void SetPinStatus(ViewModePin.Modes value, bool noevent=false, bool forced=false)
        {
            if ((statusPin.Value != value) | forced)
            {
                statusPin.Value = value;
                if (!noevent)
                    this.onStatusChanged();
            }
        }

        public void SetHideStatus(ViewModeHide.Modes value, bool noevent = false, bool forced = false)
        {
            if ((statusHide.Value != value) | forced)
            {
                statusHide.Value = value;
                if (!noevent)
                    this.onStatusChanged();
            }
        }

        public void SetTrackStatus(ViewModeTrack.Modes value, bool noevent = false, bool forced = false)
        {
            if ((statusTrack.Value != value) | forced)
            {
                // Demotion from TrackedActive to Tracked is delayed rather than applied
                // immediately, so a changed variable stays highlighted for a while.
                if (statusTrack.Value == ViewModeTrack.Modes.TrackedActive && value == ViewModeTrack.Modes.Tracked)
                {
                    // Starts or restarts the timer when no timer exists or one is still running.
                    // tmrNotify_Elapsed stops the timer before calling back in, so Enabled is
                    // false on that call and the change falls through to be applied.
                    if (tmrNotify == null || tmrNotify.Enabled)
                    {
                        if (tmrNotify == null)
                            tmrNotify = new Timer();
                        tmrNotify.Stop();
                        // 5000 ms delay. Example: a value change at t=0 sets TrackedActive. A
                        // request for Tracked at t=1 starts the timer. Elapsed fires near t=6 and
                        // applies Tracked, unless another value change cancels the timer first.
                        tmrNotify.Interval = 5000;
                        tmrNotify.Elapsed += tmrNotify_Elapsed;
                        tmrNotify.Start();
                        // The mode is left unchanged for now. The later change goes through the
                        // TrackStatus property, so it raises StatusChanged regardless of the
                        // noevent passed here.
                        return;
                    }
                }
                // Any applied track change cancels a pending demotion.
                if (tmrNotify != null)
                {
                    tmrNotify.Stop();
                    tmrNotify = null;
                }
                statusTrack.Value = value;
                if (!noevent)
                    this.onStatusChanged();
            }
        }

        public bool IsPinned
        {
            get { return (this.PinStatus == ViewModePin.Modes.Pinned); }
            set
            {
                if (value)
                    this.PinStatus = ViewModePin.Modes.Pinned;
                else
                    this.PinStatus = ViewModePin.Modes.NotPinned;
            }
        }

        public bool IsHidden
        {
            get { return (this.HideStatus == ViewModeHide.Modes.Hidden); }
            set
            {
                if (value)
                    this.HideStatus = ViewModeHide.Modes.Hidden;
                else
                    this.HideStatus = ViewModeHide.Modes.NotHidden;
            }
        }

        public bool IsTracked
        {
            // Both Tracked and TrackedActive count as tracked.
            get { return (this.TrackStatus == ViewModeTrack.Modes.Tracked || this.TrackStatus == ViewModeTrack.Modes.TrackedActive); }
            set
            {
                if (value)
                    this.TrackStatus = ViewModeTrack.Modes.Tracked;
                else
                    this.TrackStatus = ViewModeTrack.Modes.NotTracked;
            }
        }

        public bool IsTrackedActive
        {
            get { return (this.TrackStatus == ViewModeTrack.Modes.TrackedActive); }
            // Clearing this flag only demotes from TrackedActive to Tracked, and that demotion is
            // delayed by SetTrackStatus. NotTracked and Tracked are left as they are.
            set
            {
                if (value)
                    this.TrackStatus = ViewModeTrack.Modes.TrackedActive;
                else
                    if (this.TrackStatus == ViewModeTrack.Modes.TrackedActive)
                        this.TrackStatus = ViewModeTrack.Modes.Tracked;
            }
        }

        #endregion

        #region "Rank and Time"

        public int Rank
        {
            get { return cntRank; }
            set { cntRank = value; }
        }

        public void IncrementRank()
        {
            cntRank++;
            return;
        }

        public void DecrementRank()
        {
            cntRank--;
            return;
        }

        public long TimeWhenChanged
        {
            get { return timeWhenChanged; }
            set { timeWhenChanged = value; }
        }

        #endregion

        #region "Translation Value - Description"

        /// <summary>
        /// Describes the current value through its formatted string.
        /// </summary>
        public String GetValueDescription()
        {
            return Utility.GetDescriptionByValue(this, this.ValueString);
        }

        public String GetValueDescription(String value)
        {
            return Utility.GetDescriptionByValue(this, value);
        }

        public String GetValueByDescription(String desc)
        {
            return Utility.GetValueByDescription(this, desc);
        }

        /// <summary>
        ///  Correct the case of string with enumerated values 
        ///  according to available values
        ///  (Treats InvalidOperationException in .Value 
        ///   setter for case insensitive input)
        /// </summary>
        public String GetOriginalValue(String value)
        {
            // Only string-typed variables, or those whose secondary type is EmptyString, are
            // corrected; any other input is returned unchanged.
            if (this.PrimaryType == (Int16)ResultBufferTypes.String
                || this.SecondaryType == SysVarMngr.Variable.SecondaryTypeInfo.EmptyString)
            {
                var avail_strs = this.getAvailableValuesStrings();
                if (avail_strs != null && avail_strs.Length > 0)
                {
                    string val = value.ToLower();
                    // Alternative descriptions are matched by index to the available values.
                    // Example: values {"Yes","No"} with alternatives [["on"],["off"]]. Input "OFF"
                    // misses "yes", "on" and "no", then matches "off" at index 1 and returns "No".
                    string[][] alt_descrs = SysVarDataDescr.GetVariableAlternativeAvailableValuesDescr(this.baseVariable.Name);
                    int i = 0;
                    foreach (string s in avail_strs)
                    {
                        // Case-insensitive match on the value itself. The canonical spelling from
                        // the available values replaces the input.
                        if (s.ToLower() == val)
                        {
                            value = s;
                            break;
                        }
                        else if (alt_descrs != null && i < alt_descrs.Length)
                        {
                            foreach (string s1 in alt_descrs[i])
                                if (s1.ToLower() == val)
                                {
                                    value = s;
                                    return value;
                                }
                        }
                        i++;
                    }
                }        
            }
            // Input with no match is returned as given.
            return value;
        }

        #endregion

        #region "Operations with variable values"

        public Object[] GetAvailableValues()
        {
            return Utility.GetAvailableValues(this);
        }

        public String[] GetAvailableValuesDescriptions()
        {
            return Utility.GetAvailableValuesDescriptions(this);
        }
               
        #endregion

        #region "TypeFlags"

        public bool CheckTypeFlag(SysVarMngr.Variable.TypeFlagsInfo flag)
        {
            return this.CheckTypeFlag((int)flag);
        }

        /// <summary>
        /// True when any bit of flag is set in TypeFlags. Example: flag 0x6 with TypeFlags 0x2
        /// gives true. A zero flag always gives false.
        /// </summary>
        public bool CheckTypeFlag(int flag)
        {
            if (((this.TypeFlags) & (flag)) == 0 )
                return false;
            else
                return true;
        }

        #endregion

        #region "Default Value"

        public bool IsDefault
        {
            get
            {
                // Decides by comparing the description of the current value, not the raw value.
                return Utility.CheckValueIsDefaultByDescription(this, this.GetValueDescription());
            }
        }

        #endregion

        // private methods

        #region "Notify Handlers"

        private void onStatusChanged()
        {
            if (StatusChanged != null)
            {
                // The event arguments carry only the variable name; listeners read the new modes
                // from the sender.
                SystemVariable.EventArgs.StatusChanged args = new SystemVariable.EventArgs.StatusChanged(this.Name);
                //Извещаем менеджер о том, что нужно обновиться
                StatusChanged(this, args);
            }
            return;
        }

        private void onValueChanged()
        {
            // Stamped before the track promotion, so StatusChanged handlers raised by that
            // promotion already see the new time.
            this.TimeWhenChanged = DateTime.UtcNow.ToBinary();
            if (this.TrackStatus == ViewModeTrack.Modes.Tracked || this.TrackStatus == ViewModeTrack.Modes.TrackedActive)
            {
                // No-op when already TrackedActive. From Tracked it raises StatusChanged.
                this.TrackStatus = ViewModeTrack.Modes.TrackedActive;
                // Cancels any pending demotion, so repeated changes keep the variable active until
                // 5 s after a later demotion request.
                if (tmrNotify != null)
                {
                    tmrNotify.Stop();
                    tmrNotify = null;
                }
            }
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so the demotion and its
        /// StatusChanged event happen off the UI thread.
        /// </summary>
        private void tmrNotify_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Stopping first makes Enabled false, so SetTrackStatus applies the demotion instead
            // of restarting the timer.
            if (tmrNotify != null)
                tmrNotify.Stop();
            // Skipped if the mode was changed some other way before the timer fired.
            if (this.TrackStatus == ViewModeTrack.Modes.TrackedActive)
            {
                this.TrackStatus = ViewModeTrack.Modes.Tracked;
            }
            tmrNotify = null;
        }

        #endregion

        #region "Short and Full Description"

        /// <summary>
        /// Returns only the first line of the description, or a localized "no description" text
        /// plus the name. Returns "" when there is no base variable.
        /// </summary>
        private String getShortDescr()
        {
            String str = "";
            if (baseVariable != null)
            {
                String vname = baseVariable.Name;

                // get default description for the variable
                str = SysVarDataDescr.GetVariableDescription(vname);

                // if there is no default description
                if (str == "")
                {
                    str = SysVarMonitor.SystemVariableLocalization.NoDescriptionFor + vname;
                }

                //  cut the note
                char[] splitters = { '\r', '\n' };
                // Cuts at the first CR or LF, so a description "Grid mode\r\nNote..." becomes
                // "Grid mode".
                int pos = str.IndexOfAny(splitters);
                if (pos != -1)
                    str = str.Substring(0, pos);
            }
            return str;
        }

        private String getFullDescr()
        {
            String str = "";
            if (baseVariable != null)
            {
                // Set true only when no description was found. In that case the storage section
                // below is skipped.
                Boolean hasDescr = false;
                String varname = baseVariable.Name;

                // get default description for the variable
                str = SysVarDataDescr.GetVariableDescription(varname);
                
                // if there is no default description
                if (str == "")
                {
                    str = SysVarMonitor.SystemVariableLocalization.NoDescriptionFor + varname;
                    hasDescr = true;
                }

                // Becomes false once any listed value is marked as the default. While it stays
                // true, a separate default-value section is appended at the end.
                bool  avDescrBlockIsEmpty = true;
                str += "\n" + "\n"; 
                str += SysVarMonitor.SystemVariableLocalization.Description_TypeIs + " ";
                str += Utility.GetDescriptionOfType(this);
                if (this.IsReadOnly)
                {
                    str += "\n";
                    str += SysVarMonitor.SystemVariableLocalization.Description_IsReadOnly;
                }
                bool avDescrBlockIsFirstLine = true;
                // Scans fixed indexes 0–127 regardless of how many available values exist. An
                // index is skipped when its description is "-", or when both its description and
                // its value string are empty.
                for (Int32 i = 0; i < 128; i++)
                {
                    string valdescr = SysVarDataDescr.GetVariableAvailableValueDescr(varname, i);
                    if (valdescr == "-")
                        continue;   

                    string value = "";

                    if (this.AvailableValues != null && i < this.AvailableValues.Length)
                    {
                        value = Utility.GetValueString(this, this.AvailableValues[i]);
                    }
                    if (String.IsNullOrEmpty(valdescr) && String.IsNullOrEmpty(value))
                        continue;

                    // The heading is written once, before the first listed entry. Its wording
                    // depends on whether the values are a bitmask, zero suppression, or a plain
                    // list.
                    if (avDescrBlockIsFirstLine)
                    {
                        avDescrBlockIsFirstLine = false;
                        str += "\n" + "\n";
                        if (this.CheckTypeFlag(SysVarMngr.Variable.TypeFlagsInfo.BitMask))    // bitmask
                            str += SysVarMonitor.SystemVariableLocalization.AvailableValuesAreBitMask;
                        else if ((Int16)this.SecondaryType == (Int16)SysVarMngr.Variable.SecondaryTypeInfo.ZeroSuppression)
                            str += SysVarMonitor.SystemVariableLocalization.AvailableValuesAreZeroSuppression;
                        else  // list
                            str += SysVarMonitor.SystemVariableLocalization.AvailableValues;
                    }
                    str += "\n";
                    // For zero-suppression variables, an extra localized heading is inserted
                    // before the entry at index 4.
                    if (i == 4 && (Int16)this.SecondaryType == (Int16)SysVarMngr.Variable.SecondaryTypeInfo.ZeroSuppression)
                    {
                        str += SysVarMonitor.SystemVariableLocalization.AvailableValuesAreZeroSuppressionCombined;
                        str += "\n";
                    }
                    string x = "";
                    if (!String.IsNullOrEmpty(value) )   
                    {
                        string displayValue = value;
                        // A single non-letter, non-digit character is quoted so it stays visible,
                        // e.g. "." becomes "'.'".
                        if (displayValue.Length == 1 && !Char.IsDigit(displayValue[0]) && !Char.IsLetter(displayValue[0]))
                        {
                            displayValue = "'" + displayValue + "'";
                        }
                        x += displayValue;
                    }
                    // Non-empty alternatives are joined as " (a; b)". If every alternative is
                    // empty, only a space is appended.
                    string[] alt_descr = SysVarDataDescr.GetVariableAlternativeAvailableValueDescr(this.baseVariable.Name, i);
                    if (alt_descr != null && alt_descr.Length > 0)
                    {
                        string alt_str = "";
                        foreach (string s in alt_descr)
                            if (!string.IsNullOrEmpty(s))
                            {
                                if (alt_str == "")
                                    alt_str = "(";
                                else
                                    alt_str += "; ";
                                alt_str += s;
                            }
                        if (!string.IsNullOrEmpty(alt_str))
                            alt_str += ")";
                        x += " " + alt_str;
                    }
                    string valdescr_short = SysVarDataDescr.GetVariableAvailableValueDescrShort(varname, i);
                    // An empty short description or "-" is treated as absent.
                    if (String.IsNullOrEmpty(valdescr_short) || valdescr_short == "-")
                        valdescr_short = null;
                    if (!String.IsNullOrEmpty(valdescr_short) && valdescr_short != value)
                    {
                        if (x != "")
                            x += " - ";
                        x += valdescr_short;
                    }
                    // The full description is skipped when it equals the short one or is "+". When
                    // it starts with the short text, only the remainder is appended, e.g. short
                    // "Off" and full "Off: disabled" give "Off: disabled" rather than repeating
                    // "Off".
                    if (!String.IsNullOrEmpty(valdescr) && valdescr != valdescr_short && valdescr != "+") // "-" - no value, "+" - other available values
                    {
                        if (valdescr_short != null && valdescr.StartsWith(valdescr_short))
                        {
                            x += valdescr.Substring(valdescr_short.Length);
                        }
                        else
                        {
                            if (valdescr_short != null)
                            {
                                x += " - ";
                            }
                            x += valdescr;
                        }
                    }
                    // The entry equal to the default is marked with ◘ and a localized default
                    // label; all other entries get a plain bullet.
                    if ( Utility.CheckValueIsDefault(this, value) )
                    {
                        avDescrBlockIsEmpty = false;
                        str += "" + "◘ " + x + " (" + SystemVariableLocalization.Default + ")";
                    }
                    else
                        str += "" + "• " + x + "";
                }

                // Note
                String note;
                note = SysVarDataDescr.GetVariableDescriptionNote(varname);
                if (note != "")
                {
                    str += "\n" + "\n";
                    str += SysVarMonitor.SystemVariableLocalization.Description_NoteIs + "\n";
                    str += note;
                }

                // Storage
                if (!hasDescr)
                {
                    str += "\n" + "\n"; 
                    str += SysVarMonitor.SystemVariableLocalization.Description_StorageIs + " ";
                    str += Utility.GetDescriptionOfStorage(this);
                }

                // Default value
                if (avDescrBlockIsEmpty)
                {
                    String def_val = "\n" + "\n";
                    // The default section describes InitialValue. An empty description is omitted
                    // for read-only variables (def_val cleared and an empty val_descr appended),
                    // and is shown as a localized "none or empty" text otherwise.
                    var val_descr = GetValueDescription(Utility.GetValueString(this, this.InitialValue));
                    def_val += SysVarMonitor.SystemVariableLocalization.Description_DefaultIs + " " ; 
                    if (val_descr == "")
                    {
                        if (IsReadOnly)
                        {
                            def_val = "";   // don't display default for readonly
                        }
                        else
                            val_descr = "(" + SysVarMonitor.SystemVariableLocalization.None_or_empty_string + ")";
                    }
                    else
                    {
                        if ((this.CheckTypeFlag(SysVarMngr.Variable.TypeFlagsInfo.BitMask))
                              || (this.SecondaryType == SysVarMngr.Variable.SecondaryTypeInfo.ZeroSuppression))
                        {
                            // Bitmask and zero-suppression descriptions are broken into lines
                            // after " | " and ": ". Any multi-line result starts on its own line.
                            val_descr = val_descr.Replace(" | ", " | \n");
                            val_descr = val_descr.Replace(": ", ": \n");
                        }
                        if (val_descr.Contains("\n"))
                            val_descr = "\n" + val_descr;
                    }
                    def_val += val_descr;
                    str += def_val;
                }
            }
            return str;
        }

        #endregion

        #region "AvailableValues etc Routines"

        /// <summary>
        /// Formats each available value with Utility.GetValueString. Returns an empty array, never
        /// null, when there are no available values.
        /// </summary>
        private String[] getAvailableValuesStrings()
        {
            int len = 0;
            if (this.AvailableValues != null)
                len = this.AvailableValues.Length;
            String[] res = new String[len]; 
            for (int i = 0; i < len; i++)
            {
                res.SetValue(Utility.GetValueString(this, this.AvailableValues[i]), i);
            }
            return res;
        }

        /// <summary>
        /// Builds one display line per available value: the value, its alternatives in parentheses,
        /// and its short description. It adds no long description or default mark. The count
        /// follows the available values, so extra descriptor entries are ignored.
        /// </summary>
        private String[] getAvailableValuesDescrList()
        {
            String[] res = new String[0];
            if (baseVariable != null)
            {
                String[] descr = this.getAvailableValuesStrings();
                String[][] alt_descr = SysVarDataDescr.GetVariableAlternativeAvailableValuesDescr(
                                    baseVariable.Name);
                String[] short_descr = SysVarDataDescr.GetVariableAvailableValuesDescrShort(
                                    baseVariable.Name);
                int len = descr.Length; 
                res = new String[len];
                for (int i = 0; i < len; i++)
                {
                    String x = "";
                    String value = "";
                    String[] alt_values = new String[0];
                    String short_value = "";

                    if (i < descr.Length)
                    {   value = descr[i];   }
                    if (alt_descr != null && i < alt_descr.Length)
                    {   alt_values = alt_descr[i];   }
                    if (short_descr != null && i < short_descr.Length)
                    {   short_value = short_descr[i];   }

                    if (value != "")
                    {
                        var displayValue = value;
                        if (displayValue.Length == 1 && !Char.IsDigit(displayValue[0]) && !Char.IsLetter(displayValue[0]))
                        {
                            displayValue = "'" + displayValue + "'";
                        }
                        x += displayValue;
                    }

                    if (alt_values != null && alt_values.Length > 0)
                    {
                        string alt_str = "";
                        foreach (string s in alt_values)
                            if (!string.IsNullOrEmpty(s))
                            {
                                if (alt_str == "")
                                    alt_str = "(";
                                else
                                    alt_str += "; ";
                                alt_str += s;
                            }
                        if (alt_str != "")
                            alt_str += ")";
                        x += " " + alt_str;
                    }
                  
                    // The short description is appended after " - " only when it differs from the
                    // value string.
                    if (short_value != "" && short_value != value)
                    {
                        x += " - ";
                        x += short_value;
                    }                  

                    res.SetValue(x, i);
                }
            }
            return res;
        }

        #endregion

    }
}

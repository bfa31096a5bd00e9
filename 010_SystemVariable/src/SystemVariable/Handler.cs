/*
 * Keeps one shared, name-sorted array of Data wrappers for the host's system variables and lets
 * callers read, edit and write them back. Reads go through SysVarObjects.Variables.
 * getDataArrayFromApp lists every name and reuses any wrapper already held, so state kept on a
 * wrapper survives a full reread. getDataDirectFromApp builds new wrappers and hooks their
 * StatusChanged into this handler's own event. Edits to value, status, rank and change time work
 * on the held wrapper found by name, and StoreData pushes values back before refreshing the entry.
 * Most string-returning methods give empty text on success and localized error text otherwise.
 */
using SysVarMngr;
using SysVarMonitor;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SystemVariable
{
    public class Handler
    {
        /// <summary>
        /// Static, so every Handler instance reads and replaces the same array, and constructing
        /// another Handler reloads it for all of them. After each full read the entries are ordered
        /// by name.
        /// </summary>
        private static Data[] arrData;
        public event EventHandlers.ValueChanged ValueChanged;
        public event EventHandlers.StatusChanged StatusChanged;
        /// <summary>
        /// Subscribes to the host's variable change notifications first, then fills the shared
        /// array through ResetData.
        /// </summary>
        public Handler()
        {
            SysVarObjects.Variables.Changed += new SysVarMngr.VariableChangedEventHandler(Variables_Changed);
            SysVarObjects.Variables.Changing += new SysVarMngr.VariableChangingEventHandler(Variables_Changing);
            ResetData();
        }
        /// <summary>
        /// Forwards status changes from every wrapper this handler hooked, passing the original
        /// sender and arguments through unchanged.
        /// </summary>
        private void SysVarData_StatusChanged(object sender, EventArgs.StatusChanged e)
        {
            if (StatusChanged != null)
            {
                StatusChanged.Invoke(sender, e);
            }
        }
        // event handler
        private void Variables_Changed(object sender, SysVarMngr.VariableChangedEventArgs e)
        {
            SysVarMngr.Variable variable = (SysVarMngr.Variable)sender;
            _ = variable.Name;
        }
        private void Variables_Changing(object sender, SysVarMngr.VariableChangingEventArgs e)
        {
            SysVarMngr.Variable variable = (SysVarMngr.Variable)sender;
            _ = variable.Name;
        }
        /// <summary>
        /// Rewraps each held entry in a fresh Data built from it and hooks its StatusChanged, then
        /// reloads from the host. The reload finds these new wrappers by name through
        /// getDataFromApp and keeps them, so the hook carries over into the new array. On first use
        /// the array is null and only the reload runs.
        /// </summary>
        public void ResetData()
        {
            // wrap the existing data objects anew
            if (arrData != null)
            {
                int counter = 0;
                foreach (Data data in arrData)
                {
                    Data dataStore = new Data(data);
                    if (dataStore != null)
                    {
                        dataStore.StatusChanged += SysVarData_StatusChanged;
                        // Replacing an element while iterating is allowed here because an array's
                        // enumerator does not check for modification.
                        arrData.SetValue(dataStore,counter);
                    }
                    counter++;
                }
            }
            // update the array
            arrData = getDataArrayFromApp();
        }
        public void UpdateData()
        {
            // Keeps the held array (or an empty one) if reading the host throws.
            arrData = getDataArrayFromApp();
        }
        /// <summary>
        /// Only fills a slot that holds null, reading that variable straight from the host. An
        /// existing wrapper is left as it is, and an unknown key changes nothing.
        /// </summary>
        public void UpdateData(string key)
        {
            // find the index of the data object
            int ix = GetDataIndex(key, arrData);
            if (ix != -1)
            {
                Data data = arrData[ix];
                if (data == null)
                {
                    data = getDataDirectFromApp(key);
                }
                if (data != null)
                {
                    arrData.SetValue(data, ix);
                }
            }
        }
        /// <summary>
        /// Refreshes by name, so the passed object need not be the held wrapper.
        /// </summary>
        public void UpdateData(Data data)
        {
            if (data != null)
            {
                UpdateData(data.Name);
            }
        }
        /// <summary>
        /// Writes every held value back to the host in array order and refreshes each entry. The
        /// message kept is the one from the last non-null entry, so only the outcome of the last
        /// write is reported. An empty array returns the error text.
        /// </summary>
        public string StoreData()
        {
            string message = SystemVariableLocalization.ErrorMsg_UnableToSetData;
            foreach (Data data in arrData)
            {
                if (data != null)
                {
                    // store data in the variable
                    message = setSysVarToApp(data);
                    // update data
                    UpdateData(data);
                }
            }
            return message;
        }
        /// <summary>
        /// Looks the key up in the held array, so a variable not yet loaded gives the error text
        /// with the key appended. Otherwise it returns whatever setSysVarToApp reports.
        /// </summary>
        public string StoreData(string key)
        {
            string message = SystemVariableLocalization.ErrorMsg_UnableToSetData + key;
            Data data = this.GetData(key);
            if (data != null)
            {
                // store data in the variable
                message = setSysVarToApp(data);
                // update data
                UpdateData(data);
            }
            return message;
        }
        public string StoreData(Data data)
        {
            string message = SystemVariableLocalization.ErrorMsg_UnableToSetData;
            if(data != null)
            {
                message = StoreData(data.Name);
            }
            return message;
        }
        /// <summary>
        /// Changes only the held wrapper and returns whatever its SetValue reports. An unknown key
        /// gives the error text plus the key.
        /// </summary>
        public string SetValue(string key, string value)
        {
            string message = SystemVariableLocalization.ErrorMsg_UnableToSetData+key;
            Data data = this.GetData(key);
            if (data != null)
            {
                message=data.SetValue(value);
            }
            return message;
        }
        /// <summary>
        /// Looks up by the passed object's name and copies its ValueString into the held entry, so
        /// the argument may be a separate copy of the held wrapper.
        /// </summary>
        public string SetValue(Data data)
        {
            string message = SystemVariableLocalization.ErrorMsg_UnableToSetData;
            if (data != null)
            {
                message=SetValue(data.Name, data.ValueString);
            }
            return message;
        }
        /// <summary>
        /// Overwrites all three flags at once, storing notify as IsTracked.
        /// </summary>
        public string SetStatus(string key, bool pinned, bool hidden, bool notify)
        {
            string message = SystemVariableLocalization.ErrorMsg_UnableToSetData+key;
            Data data = this.GetData(key);
            if (data != null)
            {
                data.IsPinned = pinned;
                data.IsHidden = hidden;
                data.IsTracked = notify;
                message = "";
            }
            return message;
        }
        public string SetStatus(Data data)
        {
            string message = SystemVariableLocalization.ErrorMsg_UnableToSetData;
            if (data != null)
            {
                message = SetStatus(data.Name, data.IsPinned, data.IsHidden, data.IsTracked);
            }
            return message;
        }
        /// <summary>
        /// Steps the rank one unit at a time through DecrementRank or IncrementRank until it equals
        /// the target, rather than assigning it. For example, rank 5 with target 3 takes two
        /// decrements, and target 7 takes two increments.
        /// </summary>
        public string SetRank(string key, int rank)
        {
            string message = SystemVariableLocalization.ErrorMsg_UnableToSetData+key;
            Data data = this.GetData(key);
            if (data != null)
            {
                while (data.Rank > rank)
                {
                    data.DecrementRank();
                }
                while (data.Rank < rank)
                {
                    data.IncrementRank();
                }
                message = "";
            }
            return message;
        }
        /// <summary>
        /// Passing the held object itself hands SetRank its own current rank, so both loops are
        /// skipped. A copy with a different rank moves the held entry.
        /// </summary>
        public string SetRank(Data data)
        {
            string message = SystemVariableLocalization.ErrorMsg_UnableToSetData;
            if (data != null)
            {
                message = SetRank(data.Name, data.Rank);
            }
            return message;
        }
        /// <summary>
        /// Empty text on success, or the error text with the key when the name is not held.
        /// </summary>
        public string IncrementRank(string key)
        {
            string message = SystemVariableLocalization.ErrorMsg_UnableToSetData+key;
            Data data = this.GetData(key);
            // update rank
            if (data != null)
            {
                data.IncrementRank();
                message = "";
            }
            return message;
        }
        public string IncrementRank(Data data)
        {
            string message = SystemVariableLocalization.ErrorMsg_UnableToSetData;
            if (data != null)
            {
                message = IncrementRank(data.Name);
            }
            return message;
        }
        public string DecrementRank(string key)
        {
            string message = SystemVariableLocalization.ErrorMsg_UnableToSetData+key;
            Data data = this.GetData(key);
            // update rank
            if (data != null)
            {
                data.DecrementRank();
                message = "";
            }
            return message;
        }
        public string DecrementRank(Data data)
        {
            string message = SystemVariableLocalization.ErrorMsg_UnableToSetData;
            if (data != null)
            {
                message=DecrementRank(data.Name);
            }
            return message;
        }
        /// <summary>
        /// Only moves the time forward. With 100 held, passing 50 leaves 100 and passing 150 stores
        /// 150; both still return empty text because the key was found.
        /// </summary>
        public string SetTimeWhenChanged(string key, long time)
        {
            string message = SystemVariableLocalization.ErrorMsg_UnableToSetData+key;
            Data data = this.GetData(key);
            // update value
            if (data != null)
            {
                if (time > data.TimeWhenChanged)
                {
                    data.TimeWhenChanged = time;
                }
                message = "";
            }
            return message;
        }
        public string SetTimeWhenChanged(Data data)
        {
            string message = SystemVariableLocalization.ErrorMsg_UnableToSetData;
            if (data != null)
            {
                message=SetTimeWhenChanged(data.Name,data.TimeWhenChanged);
            }
            return message;
        }
        // get time
        public long GetTimeWhenChanged(string key)
        {
            // Returns 0 for an unknown key, the same result as a held entry whose time is 0.
            Data data = this.GetData(key);
            if (data != null)
            {
                return data.TimeWhenChanged;
            }
            return 0;
        }
        public long GetTimeWhenChanged(Data data)
        {
            if (data != null)
            {
                return GetTimeWhenChanged(data.Name);
            }
            return 0;
        }
        /// <summary>
        /// Returns the held array itself, not a copy, so element changes made by a caller are seen
        /// by every Handler instance.
        /// </summary>
        public Data[] GetDataArray
        {
            get
            {
                return arrData;
            }
        }
        // return the data object of the sysvariable
        public Data GetData(int index)
        {
            // An out-of-range index and a not-yet-loaded array both give null instead of throwing.
            if (index >= 0 && arrData != null && index < arrData.Length)
            {
                return arrData[index];
            }
            return null;
        }
        public Data GetData(string name)
        {
            return GetData(name, arrData);
        }
        public Data GetData(Data data)
        {
            if (data != null)
            {
                return GetData(data.Name, arrData);
            }
            return null;
        }
        // return the data object of the sysvariable
        public static Data GetData(string name, Data[] arrdata)
        {
            // Linear scan with an exact, case-sensitive name match; the first match wins. The
            // empty name or a null array gives null.
            if (name != "" && arrdata != null)
            {
                foreach (Data data in arrdata)
                {
                    if (data.Name == name)
                    {
                        return data;

                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Gives the slot position UpdateData(string) uses to replace an entry in place. Returns -1
        /// when the name is empty, the array is null or no entry matches.
        /// </summary>
        public static int GetDataIndex(string name, Data[] arrdata)
        {
            if (name != "" && arrdata != null)
            {
                int i = 0;
                foreach (Data data in arrdata)
                {
                    if (data.Name == name)
                    {
                        return i;

                    }
                    i++;
                }
            }
            return -1;
        }
        public static int GetDataIndex(Data sysvar, Data[] arrdata)
        {
            int i = -1;
            if (sysvar != null && sysvar.Name != "" && arrdata != null)
            {
                i = 0;
                foreach (Data data in arrdata)
                {
                    if (data.Name == sysvar.Name)
                    {
                        break;

                    }
                    i++;
                }
            }
            return i;
        }
        /// <summary>
        /// Sets IsTracked on every other entry whose IsTrackedActive is true, skipping the entry
        /// named by key. Always returns empty text.
        /// </summary>
        public string WasChanged(string key)
        {
            string message = "";
            foreach (Data data in arrData)
            {
                if (data != null && data.Name != key)
                {
                    if (data.IsTrackedActive)
                    {
                        data.IsTracked = true;
                    }
                }
            }
            return message;
        }

        /// <summary>
        /// Lets the held wrapper record a change made outside this handler. Returns empty text on
        /// success, or the error text with the key when the name is not held.
        /// </summary>
        public string WasChangedExternally(string key)
        {
            string message = SystemVariableLocalization.ErrorMsg_UnableToSetData+key;
            Data data = this.GetData(key);
            // update value
            if (data != null)
            {
                data.WasChangedExternally();
                message = "";
            }
            return message;
        }
        // symbol table //////////////////////////////////////////////////////////////////
        // 
        // read data of all variables within the app
        private Data[] getDataArrayFromApp()
        {
            // Builds the new array from the host's name list, reusing held wrappers through
            // getDataFromApp. Names whose wrapper can't be built are left out.
            Data[] datas;
            try
            {
                // get all variable names defined in app
                string[] arrVarNames = SysVarObjects.Variables.GetAllNames();
                int count = arrVarNames.Length;
                // Keyed by name, so the result is sorted by name. A name listed twice makes Add
                // throw, and the whole read then returns the held array, or an empty one.
                SortedList<string, Data> listDatas = new SortedList<string, Data>();
                for (int i = 0; i < count; i++)
                {
                    string name = arrVarNames[i];
                    Data data = getDataFromApp(name);
                    if (data != null)
                    {
                        listDatas.Add(name, data);
                    }
                }
                // convert list to array
                datas = listDatas.Values.ToArray<Data>();
            }
            catch
            {
                datas = arrData ?? new Data[0];
            }
            return datas;
        }
        // overwrite only the value
        private Data[] mergeDataArray(Data[] svdataapp, Data[] svdatares)
        {
            // Replaces each non-null entry of svdataapp in place with the result of mergeData and
            // returns that same array. A null in either argument returns svdataapp untouched.
            if (svdataapp != null && svdatares != null)
            {
                int ix = 0;
                foreach (Data data in svdataapp)
                {
                    if (data != null)
                    {
                        Data da = GetData(data.Name, svdatares);
                        Data dn = mergeData(data, da);
                        svdataapp.SetValue(dn, ix);
                    }
                    ix++;
                }
            }
            return svdataapp;
        }
        /// <summary>
        /// Copies pinned, hidden, tracked, change time and rank from svres onto svapp itself,
        /// keeping svapp's value. With no svres, svapp is returned as it is; a null svapp with a
        /// non-null svres yields null.
        /// </summary>
        private Data mergeData(Data svapp, Data svres)
        {
            Data svnew = null;
            if (svres == null)
            {
                svnew = svapp;
            }
            else if (svapp != null && svres != null)
            {
                svnew = svapp;
                svnew.IsPinned = svres.IsPinned;
                svnew.IsHidden = svres.IsHidden;
                svnew.IsTracked = svres.IsTracked;
                svnew.TimeWhenChanged = svres.TimeWhenChanged;
                svnew.Rank = svres.Rank;
            }
            return svnew;
        }
        // compare the values of both arrays
        private void compareDataArrays(Data[] datanew, Data[] dataold)
        {
            // Matches entries of the two arrays by name and lets compareDatas decide whether to
            // raise ValueChanged. Names present only in datanew get a null partner and are
            // skipped.
            if (datanew != null && dataold != null)
            {
                foreach (Data data in datanew)
                {
                    if (data != null)
                    {
                        Data data_old = GetData(data.Name, dataold);
                        compareDatas(data, data_old);
                    }
                }
            }
        }
        private void compareDatas(Data datanew, Data dataold)
        {
            if (datanew != null && dataold != null)
            {
                // Raises ValueChanged with the new name and ValueString only when both sides exist
                // and Utility.CheckValuesAreEqual reports a difference.
                if(!Utility.CheckValuesAreEqual(datanew, dataold))
                {
                    if (ValueChanged != null)
                    {
                        // raise event
                        EventArgs.ValueChanged e = new EventArgs.ValueChanged(datanew.Name, datanew.ValueString);
                        ValueChanged.Invoke(this, e);
                    }
                }
            }
        }
        // return a data object with the information from the specified name in the app
        private Data getDataFromApp(string name)
        {
            // Prefers the wrapper already held, so its state and event hook survive a full reread.
            // Only names not yet held are built fresh from the host.
            Data data = this.GetData(name);
            if (data == null)
            {
                // get it from the app
                data = getDataDirectFromApp(name);
            }
            return data;
        }
        // return a data object with the information from the specified name in the app    
        private Data getDataDirectFromApp(string name)
        {
            Data data = null;
            try
            {
                // Any exception while wrapping or hooking is swallowed and gives null, which
                // callers treat as absent. Hooking StatusChanged here routes the new wrapper's
                // status changes into the handler's own event.
                data = new Data(SysVarObjects.Variables[name]);
                data.StatusChanged += SysVarData_StatusChanged;
                
            }
            catch
            { }
            return data;
        }
        // store the value of the variable in the sysvar dictionary
        private string setSysVarToApp(Data sysvar)
        {
            string message = "";
            try
            {
                // Writes the wrapper's Value to the host variable of the same name. Any exception
                // turns into the error text followed by the name; success returns empty text.
                SysVarObjects.Variables[sysvar.Name].Value = sysvar.Value;
            }
            catch
            {
                string name = "";
                if (sysvar != null)
                {
                    name = sysvar.Name;
                }
                message = SystemVariableLocalization.ErrorMsg_UnableToSetData+name;
            }
            return message;
        }
    }
}

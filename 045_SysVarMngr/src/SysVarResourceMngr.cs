/*
 * Answers questions about named system variables by forwarding basic lookups, value reads and
 * value writes to SysVarNative, and by keeping a static, name-keyed cache of SysVarData records.
 * GetSysVarData is the only method here that adds to that cache. The secondary-type, flag, range,
 * storage, default-value and available-value getters read the cache and fall back to fixed
 * defaults for names not yet cached. The FromString methods instead turn resource text into range
 * bounds and value arrays, choosing a parser from the native primary type ID. All members are
 * static, so every caller shares one cache.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Teigha.Runtime;
using Teigha.DatabaseServices;
using Teigha.Colors;

namespace SysVarMngr
{
    partial class SysVarResourceMngr
    {
        /// <summary>
        /// These are primary type IDs as returned by SysVarNative.GetVariablePrimaryTypeID.
        /// GetSysVarData treats TypeNone as no variable, and the parsing switches below pick a .NET
        /// type from the others.
        /// </summary>
        const Int32 TypeNone = 5000;
        const Int32 TypeBool = 290;
        const Int32 TypeInt8 = 280;
        const Int32 TypeInt16 = 5003;
        const Int32 TypeInt32 = 5010;
        const Int32 TypeReal = 5001;
        const Int32 TypeAngle = 5004;
        const Int32 TypeOrientation = 5008;

        public SysVarResourceMngr()
        {
        }

        /// <summary>
        /// Cache keyed by variable name, filled by GetSysVarData.
        /// </summary>
        static SortedDictionary< string, SysVarData > listSysVarData = new SortedDictionary<string, SysVarData>();

        /// <summary>
        /// Forwards to SysVarNative, as do the name, primary-type, read-only, get-value and
        /// set-value methods below; none of them touch the cache.
        /// </summary>
        public static Int32 GetVariablesCount()
        {
            return SysVarNative.GetVariablesCount();
        }

        public static String GetVariableName(Int32 index)
        {
            return SysVarNative.GetVariableName(index);
        }

        public static Int32 GetVariablePrimaryTypeID(String name)
        {
            return SysVarNative.GetVariablePrimaryTypeID(name);
        }

        public static bool GetVariableIsReadOnly(String name)
        {
            return SysVarNative.GetVariableIsReadOnly(name);
        }

        /// <summary>
        /// Reads the cached record only, so a name missing from the cache, or cached as null,
        /// yields None. SecType is stored as an int and is cast back to the enum here.
        /// </summary>
        public static Variable.SecondaryTypeInfo GetVariableSecondaryTypeID(String name)
        {
            SysVarData data;
            Variable.SecondaryTypeInfo retVal = Variable.SecondaryTypeInfo.None;
            if (listSysVarData.ContainsKey(name))
            {
                data = listSysVarData[name];
                if (data != null)
                    retVal = (Variable.SecondaryTypeInfo)data.SecType;
            }

            return retVal;
        }

        /// <summary>
        /// Flags default to 0 when the name is not cached.
        /// </summary>
        public static Int32 GetVariableTypeFlags(String name)
        {
            SysVarData data;
            Int32 retVal = 0;
            if (listSysVarData.ContainsKey(name))
            {
                data = listSysVarData[name];
                if (data != null)
                    retVal = data.TypeFlags;
            }

            return retVal;
        }

        /// <summary>
        /// The uncached default is Int32.MaxValue, the opposite extreme to the Int32.MinValue used
        /// by GetVariableRangeMax, so an unknown range reads as min greater than max.
        /// </summary>
        public static Int32 GetVariableRangeMin(String name)
        {
            SysVarData data;
            Int32 retVal = Int32.MaxValue;
            if (listSysVarData.ContainsKey(name))
            {
                data = listSysVarData[name];
                if (data != null)
                    retVal = data.ValueMin;
            }

            return retVal;
        }

        /// <summary>
        /// Parses a lower bound from resource text. The special strings "+0" and "-0" map to 1 and
        /// -1 rather than zero, and null or empty text gives Int32.MaxValue; otherwise the native
        /// primary type chooses the parser.
        /// </summary>
        public static Int32 GetVariableRangeMinFromString(String name, String value)
        {
            Int32 retVal = Int32.MaxValue;

            if (value != null && value != "")
            {
                if (value == "+0")
                {
                    retVal = 1;
                }
                else if (value == "-0")
                {
                    retVal = -1;
                }
                else
                {
                    int typeId = SysVarNative.GetVariablePrimaryTypeID(name);
                    switch (typeId)
                    {
                        case TypeBool:
                            bool bVal = false;
                            // TryParse writes the type's default into the out value on failure,
                            // overwriting the initial values: "True" gives 1 and "yes" gives 0,
                            // and for Int8 both "abc" and the out-of-range "200" give 0, not
                            // SByte.MinValue.
                            _ = Boolean.TryParse(value, out bVal);
                            retVal = bVal ? 1 : 0;
                            break;

                        case TypeInt8:
                            SByte sByteresult = SByte.MinValue;
                            _ = SByte.TryParse(value, out sByteresult);
                            retVal = sByteresult;
                            break;

                        case TypeInt16:
                            Int16 int16result = Int16.MinValue;
                            _ = Int16.TryParse(value, out int16result);
                            retVal = int16result;
                            break;

                        case TypeInt32:
                            Int32 lResult = Int32.MinValue;
                            _ = Int32.TryParse(value, out lResult);
                            retVal = lResult;
                            break;

                        case TypeReal:
                        case TypeAngle:
                        case TypeOrientation:
                            double dResult = double.MinValue;
                            Double.TryParse(value, out dResult);
                            // The cast truncates toward zero, so "2.7" gives 2 and "-2.7" gives
                            // -2. Parsing uses the current culture's number format.
                            retVal = (Int32)dResult;
                            break;

                        default:
                            // An unrecognised type ID yields Int32.MinValue here, whereas empty
                            // text yields Int32.MaxValue.
                            retVal = Int32.MinValue;
                            break;
                    }
                }
            }

            return retVal;
        }

        public static Int32 GetVariableRangeMax(String name)
        {
            SysVarData data;
            Int32 retVal = Int32.MinValue;
            if (listSysVarData.ContainsKey(name))
            {
                data = listSysVarData[name];
                if (data != null)
                    retVal = data.ValueMax;
            }

            return retVal;
        }

        /// <summary>
        /// Mirrors GetVariableRangeMinFromString with the sentinels swapped: empty text gives
        /// Int32.MinValue and an unknown type gives Int32.MaxValue. "+0" and "-0" still give 1 and
        /// -1, and failed parses still give 0 rather than the MaxValue initialisers.
        /// </summary>
        public static Int32 GetVariableRangeMaxFromString(String name, String value)
        {
            Int32 retVal = Int32.MinValue;

            if (value != null && value != "")
            {
                if (value == "+0")
                {
                    retVal = 1;
                }
                else if (value == "-0")
                {
                    retVal = -1;
                }
                else
                {
                    int typeId = SysVarNative.GetVariablePrimaryTypeID(name);
                    switch (typeId)
                    {
                        case TypeBool:
                            bool bVal = true;
                            _ = Boolean.TryParse(value, out bVal);
                            retVal = bVal ? 1 : 0;
                            break;

                        case TypeInt8:
                            SByte sByteResult = SByte.MaxValue;
                            _ = SByte.TryParse(value, out sByteResult);
                            retVal = sByteResult;
                            break;

                        case TypeInt16:
                            Int16 int16result = Int16.MaxValue;
                            _ = Int16.TryParse(value, out int16result);
                            retVal = int16result;
                            break;

                        case TypeInt32:
                            Int32 lResult = Int32.MaxValue;
                            _ = Int32.TryParse(value, out lResult);
                            retVal = lResult;
                            break;

                        case TypeReal:
                        case TypeAngle:
                        case TypeOrientation:
                            double dResult = double.MaxValue;
                            _ = Double.TryParse(value, out dResult);
                            retVal = (Int32)dResult;
                            break;

                        default:
                            retVal = Int32.MaxValue;
                            break;
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Uncached names default to PerSession; Storage is stored as an int and cast to the enum.
        /// </summary>
        public static Variable.StorageType GetVariableStorageID(String name)
        {
            SysVarData data;
            Variable.StorageType retVal = Variable.StorageType.PerSession;
            if (listSysVarData.ContainsKey(name))
            {
                data = listSysVarData[name];
                if (data != null)
                    retVal = (Variable.StorageType)data.Storage;
            }

            return retVal;
        }

        /// <summary>
        /// Text for a variable whose cached secondary type is String is returned unchanged.
        /// Everything else, including any name not yet cached, is converted by SysVarNative, and a
        /// null from that call is returned as is.
        /// </summary>
        public static Object GetValueObjectByValueString(String name, String value)
        {
            Object retVal = null;

            SysVarNative.GetVariablePrimaryTypeID(name);
            if (GetVariableSecondaryTypeID(name) == Variable.SecondaryTypeInfo.String)
                retVal = value;

            if (retVal == null)
                retVal = SysVarNative.GetValueObjectByValueString(name, value);

            return retVal;
        }

        /// <summary>
        /// Prefers the cached Values array. When that array is absent or null, a Bool variable gets
        /// { false, true } and any other type gets null.
        /// </summary>
        public static Object[] GetVariableAvailableValues(String name)
        {
            Object[] retVal = null;
            if (listSysVarData.ContainsKey(name))
            {
                SysVarData data = listSysVarData[name];
                if (data != null)
                    retVal = data.Values;
            }

            if (retVal == null)
            {
                int nPrimaryType = SysVarNative.GetVariablePrimaryTypeID(name);
                if (nPrimaryType == TypeBool)
                {
                    retVal = new Object[2];
                    retVal.SetValue(false, 0);
                    retVal.SetValue(true, 1);
                }
                else
                    retVal = null;
            }
            
            return retVal;
        }

        /// <summary>
        /// Builds a value array from "; "-separated resource text. Text without a semicolon is not
        /// split at all, and the split is on a semicolon followed by a space, so "0; 1; 2" gives
        /// three strings while "0;1" stays one. Each string goes through
        /// GetValueObjectByValueString, and null results are dropped.
        /// </summary>
        public static Object[] GetVariableAvailableValuesFromString(String name, String values)
        {
            Object[] retVal = new Object[0];
            if (values != null && values != "" && values.Contains(";"))
            {
                string[] valueStrings = values.Split(new string[] { "; " }, StringSplitOptions.RemoveEmptyEntries);
                if (valueStrings != null)
                {
                    int count = valueStrings.Length;
                    if (count > 0)
                    {
                        int validnum = 0;
                        for (int i = 0; i < count; i++)
                        {
                            string s = valueStrings[i];
                            if (s != null && s != "")
                            {
                                Object valobj = SysVarResourceMngr.GetValueObjectByValueString(name, s);
                                if (valobj != null)
                                {
                                    // The array grows by one slot per accepted value, so validnum
                                    // always equals the index of the new last slot.
                                    Object[] avail = new Object[retVal.Length + 1];
                                    retVal.CopyTo(avail, 0);
                                    retVal = avail;

                                    avail.SetValue(valobj, validnum);
                                    validnum++;
                                }
                            }
                        }
                    }
                }
            }

            // When no value was accepted, this falls back as GetVariableAvailableValues does: {
            // false, true } for Bool, otherwise null instead of an empty array.
            if (retVal.Length == 0)
            {
                int nPrimaryType = SysVarNative.GetVariablePrimaryTypeID(name);
                if (nPrimaryType == TypeBool)
                {
                    retVal = new Object[2];
                    retVal.SetValue(false, 0);
                    retVal.SetValue(true, 1);
                }
                else
                    retVal = null;
            }

            return retVal;
        }

        /// <summary>
        /// Uses the cached DefValue; for an uncached name it asks SysVarNative to convert the empty
        /// string.
        /// </summary>
        public static Object GetVariableInitValue(String name)
        {
            if (listSysVarData.ContainsKey(name))
            {
                SysVarData data = listSysVarData[name];
                if (data != null)
                    return data.DefValue;
            }

            return SysVarResourceMngr.GetValueObjectByValueString(name, "");
        }

        /// <summary>
        /// When SysVarNative reports metric values, the metric text replaces valstr before
        /// conversion.
        /// </summary>
        public static Object GetVariableInitValueFromString(String name, String valstr, String valstrmetr)
        {
            if (SysVarNative.IsMetricValues())
                valstr = valstrmetr;
            return SysVarResourceMngr.GetValueObjectByValueString(name, valstr);
        }

        public static Object GetVariableValue(String name)
        {
            return SysVarNative.GetVariableValue(name);
        }

        public static bool SetVariableValue(String name, Object value)
        {
            return SysVarNative.SetVariableValue(name, value);
        }

        /// <summary>
        /// Returns the cached record for a name, or builds and caches one when the native primary
        /// type is not TypeNone. Names with TypeNone are never cached, so each later call queries
        /// SysVarNative again and returns null. A null name makes ContainsKey throw
        /// ArgumentNullException.
        /// </summary>
        public static SysVarData GetSysVarData(String name)
        {
            if (listSysVarData.ContainsKey(name))
            {
                return listSysVarData[name];
            }
            else
            {
                int primaryTypeID = GetVariablePrimaryTypeID(name);
                if (primaryTypeID != TypeNone)
                {
                    SysVarData data = new SysVarData();
                    // The entry is cached only once its fields are filled in, since the getters
                    // called below look names up in this same cache.
                    data.Name = name;
                    // Because the name is not yet cached, the getters below return their uncached
                    // defaults: SecType None, TypeFlags 0, ValueMin Int32.MaxValue, ValueMax
                    // Int32.MinValue, Storage PerSession, DefValue from converting "", and Values
                    // { false, true } for Bool or null otherwise. Only ReadOnly comes from
                    // SysVarNative.
                    data.TypeId = primaryTypeID;
                    data.SecType = (int)GetVariableSecondaryTypeID(name);
                    data.TypeFlags = GetVariableTypeFlags(name);
                    data.Storage = (int)GetVariableStorageID(name);
                    data.ReadOnly = GetVariableIsReadOnly(name);
                    data.ValueMin = GetVariableRangeMin(name);
                    data.ValueMax = GetVariableRangeMax(name);
                    data.DefValue = GetVariableInitValue(name);
                    data.Values = GetVariableAvailableValues(name);
                    // From here on, the cached getters return this record's fields for the name,
                    // so these defaults persist unless the record is changed through its public
                    // fields.
                    listSysVarData.Add(name, data);
                    return data;
                }
                else
                {
                    return null;
                }
            }
        }
    }
}

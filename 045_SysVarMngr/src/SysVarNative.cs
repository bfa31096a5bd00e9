/*
 * Wraps the host application's system-variable calls and parses text into a value typed by the
 * variable's primary type code. Reads swallow failures and return null, writes let failures reach
 * the caller, and unparseable text becomes 0, 0.0 or false.
 */
using System;
using System.Globalization;
using Teigha.DatabaseServices;
using HostMgd.ApplicationServices;
using HostMgd.EditorInput;
using Application = HostMgd.ApplicationServices.Application;

namespace SysVarMngr;
#pragma warning disable CS8695
#pragma warning disable CS8602
#pragma warning disable CS8603

internal partial class SysVarNative
{
    /// <summary>
    /// Any exception from the host is swallowed, so null can mean a failed read as well as a null
    /// value.
    /// </summary>
    public static object? GetVariableValue(string name)
    {
        try
        {
            return Application.GetSystemVariable(name);
        }
        catch (Exception)
        {
        }

        return null;
    }

    /// <summary>
    /// A host failure reaches the caller as an exception, so only true is ever returned.
    /// </summary>
    public static bool SetVariableValue(string name, object value)
    {
        try
        {
            Application.SetSystemVariable(name, value);
            return true;
        }
        catch (Exception e)
        {
            throw e;
        }
    }

    /// <summary>
    /// False for an English measurement and also when reading the working database throws.
    /// </summary>
    public static bool IsMetricValues()
    {
        bool result = false;
        try
        {
            if (HostApplicationServices.WorkingDatabase.Measurement != MeasurementValue.Metric)
                return result;
            return true;
        }
        catch (Exception)
        {

        }

        return result;
    }

    public static object? GetValueObjectByValueString(string name, string value)
    {
        int variablePrimaryTypeID = GetVariablePrimaryTypeID(name);
        switch (variablePrimaryTypeID)
        {
            case (int)Variable.PrimaryTypeInfo.kRtInt8:
                {
                    if (!sbyte.TryParse(value, out var int8Value))
                    {
                        int8Value = 0;
                    }

                    return int8Value;
                }
            case (int)Variable.PrimaryTypeInfo.kRtBool:
                // "1" and "True" become true; other text that bool.TryParse rejects, such as
                // "yes", gives false.
                if (value == "0" || value == "False") value = "false";
                else if (value == "1" || value == "True") value = "true";
                if (!bool.TryParse(value, out var boolValue))
                {
                    boolValue = false;
                }

                return boolValue;
            case (int)Variable.PrimaryTypeInfo.kRtInt32:
                {
                    int int32Value;
                    // Only a leading 0x or 0X selects hex, parsed after the prefix: "0x1F" gives
                    // 31; other text parses as decimal in the current culture.
                    if (value.IndexOf("0x") == 0 || value.IndexOf("0X") == 0)
                    {
                        if (!int.TryParse(value.Substring(2), NumberStyles.HexNumber, CultureInfo.CreateSpecificCulture("en-US"), out int32Value))
                        {
                            int32Value = 0;
                        }
                    }
                    else if (!int.TryParse(value, out int32Value))
                    {
                        int32Value = 0;
                    }
                    return int32Value;
                }
            case (int)Variable.PrimaryTypeInfo.kRtInt16:
                if (!short.TryParse(value, out var int16Value))
                {
                    int16Value = 0;
                }

                return int16Value;
            case (int)Variable.PrimaryTypeInfo.kRtAngle:
            case (int)Variable.PrimaryTypeInfo.kRtDouble:
            case (int)Variable.PrimaryTypeInfo.kRtOrient:
                {
                    // Uses en-US rules, so "1.5" reads as 1.5 whatever the current culture; the
                    // integer cases above, other than hex, use the current culture.
                    if (!double.TryParse(value, NumberStyles.Float, CultureInfo.CreateSpecificCulture("en-US"), out var doubleValue))
                    {
                        doubleValue = 0.0;
                    }

                    return doubleValue;
                }
            // Types with no case here, such as kRtString, return the text unchanged.
            default:
                return value;
        }
    }
}
#pragma warning restore CS8695
#pragma warning restore CS8602
#pragma warning restore CS8603

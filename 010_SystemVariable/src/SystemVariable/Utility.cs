/*
 * Converts system variable values between three forms: the stored string, the text shown to the
 * user, and the typed object to store. It also checks user input against each variable's type,
 * allowed values and range. The entry points GetDescriptionByValue, GetValueByDescription,
 * GetAvailableValues and GetAvailableValuesDescriptions branch first on the secondary type and,
 * when that is None, on the primary type. They then hand off to per-kind helpers for colors, line
 * types, layers, styles, blocks, UCSs, viewports, dates, angles, points and bit masks. Helpers
 * that list drawing objects read the working database in read-only transactions, so their lists
 * follow the drawing current at call time. Most description helpers have a matching
 * value-by-description helper that turns their text back, and most double handling goes through
 * DoubleToString and DoubleTryParse, which fix en-US rules.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Teigha.Runtime;
using Teigha.DatabaseServices;
using Teigha.Colors;
using Teigha.Geometry;
using SysVarMngr;
using System.Diagnostics;
using System.Globalization;

using SysVarMonitor;


namespace SystemVariable
{
    /// <summary>
    /// All members are static. The private dictionaries further down are the only fields and the
    /// code here only reads them, so results depend only on the arguments, the resources and the
    /// working database.
    /// </summary>
    public static class Utility
    {
        #region Data and ExtData properties conversion

        /// <summary>
        /// Turns a stored value string into the text shown for it; a Data of null gives back the
        /// input. When the variable has no secondary type, the primary type picks the helper;
        /// otherwise the secondary type does. A list lookup runs only when both GetAvailableValues
        /// and GetAvailableValuesDescriptions are non-null; if either is missing, the value is
        /// shown as it is.
        /// </summary>
        public static string GetDescriptionByValue(Data sysvar, string value)
        {
            string strres = value;
            if (sysvar != null)
            {
                int type = sysvar.PrimaryType;
                Variable.SecondaryTypeInfo stype = sysvar.SecondaryType;

                if (stype == Variable.SecondaryTypeInfo.None)
                {
                    switch (type)
                    {
                        // Stored switches may arrive as 0 or 1 while the allowed list may hold
                        // boolean text, so 0 and 1 are rewritten to false and true first. Without
                        // lists the rewritten word is returned: an input of 1 is shown as true.
                        // The lookup ignores case, so an entry written True also matches.
                        case (int)Variable.PrimaryTypeInfo.Switch: // 290
                            {
                                if (value == "0")
                                    value = "false";
                                else if (value == "1")
                                    value = "true";
                                if (sysvar.GetAvailableValues() == null || sysvar.GetAvailableValuesDescriptions() == null)
                                    strres = value;
                                else
                                    strres = getDescriptionBySimpleValue(sysvar, value);
                                break;
                            }

                        // Reals are matched after each allowed value is written by DoubleToString,
                        // so a stored 0.5 matches the text 0.5 but not 0.50; see
                        // getDescriptionByDoubleValue.
                        case (int)Variable.PrimaryTypeInfo.Real: // 5001
                            {
                                if (sysvar.GetAvailableValues() == null || sysvar.GetAvailableValuesDescriptions() == null)
                                    strres = value;
                                else
                                    strres = getDescriptionByDoubleValue(sysvar, value);
                                break;
                            }

                        // The three integer widths share one path. With the BitMask flag, a value
                        // is broken into the descriptions of its set bits: 5, with entries for 1
                        // and 4, lists both descriptions. Without the flag, one exact entry is
                        // looked up.
                        case (int)Variable.PrimaryTypeInfo.Integer8U: // 280
                        case (int)Variable.PrimaryTypeInfo.Integer16: // 5003
                        case (int)Variable.PrimaryTypeInfo.Integer32: // 5010
                            {
                                if (sysvar.GetAvailableValues() == null || sysvar.GetAvailableValuesDescriptions() == null)
                                    strres = value;
                                else if (sysvar.CheckTypeFlag(Variable.TypeFlagsInfo.BitMask))
                                    strres = getDescriptionByBitMaskValue(sysvar, value);
                                else
                                    strres = getDescriptionBySimpleValue(sysvar, value);
                                break;
                            }

                        // Points use no list. The text is parsed into a point and written back
                        // with en-US numbers, so (1, 2) is shown as (1.0,2.0).
                        case (int)Variable.PrimaryTypeInfo.Point2d: // 5002
                            strres = GetPoint2dDescriptionByValue(sysvar, value);
                            break;

                        case (int)Variable.PrimaryTypeInfo.Point3d: // 5009
                            strres = GetPoint3dDescriptionByValue(sysvar, value);
                            break;

                        // A primary type of Point3d_Paper is handled as a color here and in the
                        // other dispatchers below, so its description is the Descr of the
                        // ColorItem built from the value.
                        case (int)Variable.PrimaryTypeInfo.Point3d_Paper: // 5011
                            strres = GetColorItemByValue(sysvar, value).Descr;
                            break;

                        // Both radian kinds get the same text holding degrees and radians;
                        // GetAngleRadValueByDescription reads the radian part back.
                        case (int)Variable.PrimaryTypeInfo.Angle_rad: // 5004
                        case (int)Variable.PrimaryTypeInfo.Angle_rad_360: // 5008
                            strres = GetAngleRadDescriptionByValue(sysvar, value);
                            break;

                        // Any other primary type falls back to the simple list lookup.
                        default:
                            {
                                if (sysvar.GetAvailableValues() == null || sysvar.GetAvailableValuesDescriptions() == null)
                                    strres = value;
                                else
                                    strres = getDescriptionBySimpleValue(sysvar, value);
                                break;
                            }
                    }
                }
                else
                {
                    // With a secondary type set, it picks the helper whatever the primary type is;
                    // only AdditionalLUnits still looks at the primary type.
                    switch (stype)
                    {
                        // Line types show the ByLayer, ByBlock and Continuous keywords as
                        // localized text and other names as they are.
                        case Variable.SecondaryTypeInfo.LineType_ByAC: //256
                            strres = GetLineTypeItemByValue(sysvar, value).Text;
                            break;

                        case Variable.SecondaryTypeInfo.Layer_ByAC: // 257
                            strres = GetLayerDescriptionByValue(sysvar, value);
                            break;

                        // Color_ByAC and the Point3d_Paper primary type end in the same ColorItem
                        // conversion.
                        case Variable.SecondaryTypeInfo.Color_ByAC: // 278
                            strres = GetColorItemByValue(sysvar, value).Descr;
                            break;

                        case Variable.SecondaryTypeInfo.DimStyle_ByAC: // 258
                            strres = GetDimStyleDescriptionByValue(sysvar, value);
                            break;

                        case Variable.SecondaryTypeInfo.TextStyle_ByAC: // 259
                            strres = GetTextStyleDescriptionByValue(sysvar, value);
                            break;

                        case Variable.SecondaryTypeInfo.MLineStyle_ByAC: // 260
                            strres = GetMLineStyleDescriptionByValue(sysvar, value);
                            break;

                        case Variable.SecondaryTypeInfo.TableStyle_ByAC: // 261
                            strres = GetTableStyleDescriptionByValue(sysvar, value);
                            break;

                        case Variable.SecondaryTypeInfo.MLeaderStyle_ByAC: // 262
                            strres = GetMLeaderStyleDescriptionByValue(sysvar, value);
                            break;

                        case Variable.SecondaryTypeInfo.DetailViewStyle_ByAC: // 263
                            strres = GetDetailViewStyleDescriptionByValue(sysvar, value);
                            break;

                        case Variable.SecondaryTypeInfo.PlotStyle_ByAC: // 264
                            strres = GetPlotStyleDescriptionByValue(sysvar, value);
                            break;

                        case Variable.SecondaryTypeInfo.SectionViewStyle_ByAC: // 265
                            strres = GetSectionViewStyleDescriptionByValue(sysvar, value);
                            break;

                        case Variable.SecondaryTypeInfo.Material_ByAC: // 266
                            strres = GetMaterialDescriptionByValue(sysvar, value);
                            break;

                        case Variable.SecondaryTypeInfo.Layout_ByAC: // 267
                            strres = GetLayoutDescriptionByValue(sysvar, value);
                            break;

                        case Variable.SecondaryTypeInfo.VisualStyle_ByAC: // 268
                            strres = GetVisualStyleDescriptionByValue(sysvar, value);
                            break;

                        case Variable.SecondaryTypeInfo.Block_ByAC: // 269
                            strres = GetBlockDescriptionByValue(sysvar, value);
                            break;

                        case Variable.SecondaryTypeInfo.UCS_ByAC: // 270
                            strres = GetUCSDescriptionByValue(sysvar, value);
                            break;

                        case Variable.SecondaryTypeInfo.Viewport_ByAC: // 271
                            strres = GetViewportDescriptionByValue(sysvar, value);
                            break;

                        // Date and tick values only have this direction: GetValueByDescription has
                        // no case for these two secondary types and sends them through its default
                        // branch.
                        case Variable.SecondaryTypeInfo.DateTime_AsInt64: // 274
                            strres = GetDateTimeDescriptionByValue(sysvar, value);
                            break;

                        case Variable.SecondaryTypeInfo.Ticks_AsInt64: // 276
                            strres = GetTicksDescriptionByValue(sysvar, value);
                            break;

                        // The Angle secondary type reuses the radian formatting, whatever the
                        // primary type is.
                        case Variable.SecondaryTypeInfo.Angle: // 5
                            strres = GetAngleRadDescriptionByValue(sysvar, value);
                            break;

                        // Zero suppression values are described as two two-bit fields; see
                        // GetZeroSuppressionDescriptionByValue.
                        case Variable.SecondaryTypeInfo.ZeroSuppressionMask: // 280
                            strres = GetZeroSuppressionDescriptionByValue(sysvar, value);
                            break;

                        // AdditionalLUnits repeats the integer logic when the primary type is one
                        // of the three integer widths, so a bit-masked value is split into flags;
                        // any other primary type gets the simple lookup.
                        // getDescriptionByBitMaskValue also treats negative values of this
                        // secondary type in its own way.
                        case Variable.SecondaryTypeInfo.AdditionalLUnits: // 284
                            if (sysvar.PrimaryType == (int)Variable.PrimaryTypeInfo.Integer8U || sysvar.PrimaryType == (int)Variable.PrimaryTypeInfo.Integer16 || sysvar.PrimaryType == (int)Variable.PrimaryTypeInfo.Integer32)
                            {
                                if (sysvar.GetAvailableValues() == null || sysvar.GetAvailableValuesDescriptions() == null)
                                    strres = value;
                                else if (sysvar.CheckTypeFlag(Variable.TypeFlagsInfo.BitMask))
                                    strres = getDescriptionByBitMaskValue(sysvar, value);
                                else
                                    strres = getDescriptionBySimpleValue(sysvar, value);
                            }
                            else
                            {
                                if (sysvar.GetAvailableValues() == null || sysvar.GetAvailableValuesDescriptions() == null)
                                    strres = value;
                                else
                                    strres = getDescriptionBySimpleValue(sysvar, value);
                            }
                            break;

                        // Remaining secondary types use the simple list lookup, or return the
                        // value when either list is missing.
                        default:
                            if (sysvar.GetAvailableValues() == null || sysvar.GetAvailableValuesDescriptions() == null)
                                strres = value;
                            else
                                strres = getDescriptionBySimpleValue(sysvar, value);
                            break;
                    }
                }
            }
            return strres;
        }

        /// <summary>
        /// Reverse of GetDescriptionByValue: takes shown text and gives the value to store. A Data
        /// of null gives an empty string here, not the input. Where lists are missing or no entry
        /// matches, the description itself is returned, so text that is already a value passes
        /// through.
        /// </summary>
        public static string GetValueByDescription(Data sysvar, string desc)
        {
            string strres = "";
            if (sysvar != null)
            {
                int type = sysvar.PrimaryType;
                Variable.SecondaryTypeInfo stype = sysvar.SecondaryType;

                if (stype == Variable.SecondaryTypeInfo.None)
                {
                    switch (type)
                    {
                        // getDoubleValueByDescription needs an exact description match and writes
                        // the value with DoubleToString, so a stored 2 comes back as 2.0.
                        case (int)Variable.PrimaryTypeInfo.Real: // 5001
                            {
                                if (sysvar.GetAvailableValues() == null || sysvar.GetAvailableValuesDescriptions() == null)
                                    strres = desc;
                                else
                                    strres = getDoubleValueByDescription(sysvar, desc);
                                break;
                            }

                        // For bit masks the text is split on ': ' and ' | ', and the values of all
                        // matching descriptions are OR'ed. This turns the output of
                        // getDescriptionByBitMaskValue back into its number.
                        case (int)Variable.PrimaryTypeInfo.Integer8U: // 280
                        case (int)Variable.PrimaryTypeInfo.Integer16: // 5003
                        case (int)Variable.PrimaryTypeInfo.Integer32: // 5010
                            {
                                if (sysvar.GetAvailableValues() == null || sysvar.GetAvailableValuesDescriptions() == null)
                                    strres = desc;
                                else if (sysvar.CheckTypeFlag(Variable.TypeFlagsInfo.BitMask))
                                    strres = getBitMaskValueByDescription(sysvar, desc);
                                else
                                    strres = getSimpleValueByDescription(sysvar, desc);
                                break;
                            }

                        // Point descriptions already have the (x,y) form that GetValueObject
                        // parses, so they pass through unchanged.
                        case (int)Variable.PrimaryTypeInfo.Point2d: // 5002
                            strres = GetPoint2dValueByDescription(sysvar, desc);
                            break;

                        case (int)Variable.PrimaryTypeInfo.Point3d: // 5009
                            strres = GetPoint3dValueByDescription(sysvar, desc);
                            break;

                        // The text is compared with the descriptions of all offered colors. With
                        // no match, the text itself is parsed as a color value, through the last
                        // list entry.
                        case (int)Variable.PrimaryTypeInfo.Point3d_Paper: // 5011
                            strres = GetColorItemByDescription(sysvar, desc).Value;
                            break;

                        case (int)Variable.PrimaryTypeInfo.Angle_rad: // 5004
                        case (int)Variable.PrimaryTypeInfo.Angle_rad_360: // 5008
                            strres = GetAngleRadValueByDescription(sysvar, desc);
                            break;

                        // Switches have no case of their own and land here: a description maps
                        // back to the ToString of the matching allowed value, not to 0 or 1.
                        default:
                            {
                                if (sysvar.GetAvailableValues() == null || sysvar.GetAvailableValuesDescriptions() == null)
                                    strres = desc;
                                else
                                    strres = getSimpleValueByDescription(sysvar, desc);
                                break;
                            }
                    }
                }
                else
                {
                    switch (stype)
                    {
                        // A LineTypeItem is filled with just the text, so the item-based converter
                        // can map the localized keywords back to ByLayer, ByBlock or Continuous.
                        case Variable.SecondaryTypeInfo.LineType_ByAC: //256
                            LineTypeItem lti = new LineTypeItem();
                            lti.Text = desc;
                            strres = GetLineTypeValueByLineTypeItem(sysvar, lti);
                            break;

                        case Variable.SecondaryTypeInfo.Layer_ByAC: // 257
                            strres = GetLayerValueByDescription(sysvar, desc);
                            break;

                        case Variable.SecondaryTypeInfo.Color_ByAC: // 278
                            strres = GetColorItemByDescription(sysvar, desc).Value;
                            break;

                        case Variable.SecondaryTypeInfo.DimStyle_ByAC: // 258
                            strres = GetDimStyleValueByDescription(sysvar, desc);
                            break;

                        case Variable.SecondaryTypeInfo.TextStyle_ByAC: // 259
                            strres = GetTextStyleValueByDescription(sysvar, desc);
                            break;

                        case Variable.SecondaryTypeInfo.MLineStyle_ByAC: // 260
                            strres = GetMLineStyleValueByDescription(sysvar, desc);
                            break;

                        case Variable.SecondaryTypeInfo.TableStyle_ByAC: // 261
                            strres = GetTableStyleValueByDescription(sysvar, desc);
                            break;

                        case Variable.SecondaryTypeInfo.MLeaderStyle_ByAC: // 262
                            strres = GetMLeaderStyleValueByDescription(sysvar, desc);
                            break;

                        case Variable.SecondaryTypeInfo.DetailViewStyle_ByAC: // 263
                            strres = GetDetailViewStyleValueByDescription(sysvar, desc);
                            break;

                        case Variable.SecondaryTypeInfo.PlotStyle_ByAC: // 264
                            strres = GetPlotStyleValueByDescription(sysvar, desc);
                            break;

                        case Variable.SecondaryTypeInfo.SectionViewStyle_ByAC: // 265
                            strres = GetSectionViewStyleValueByDescription(sysvar, desc);
                            break;

                        case Variable.SecondaryTypeInfo.Material_ByAC: // 266
                            strres = GetMaterialValueByDescription(sysvar, desc);
                            break;

                        case Variable.SecondaryTypeInfo.Layout_ByAC: // 267
                            strres = GetLayoutValueByDescription(sysvar, desc);
                            break;

                        case Variable.SecondaryTypeInfo.VisualStyle_ByAC: // 268
                            strres = GetVisualStyleValueByDescription(sysvar, desc);
                            break;

                        case Variable.SecondaryTypeInfo.Block_ByAC: // 269
                            strres = GetBlockValueByDescription(sysvar, desc);
                            break;

                        case Variable.SecondaryTypeInfo.UCS_ByAC: // 270
                            strres = GetUCSValueByDescription(sysvar, desc);
                            break;

                        case Variable.SecondaryTypeInfo.Viewport_ByAC: // 271
                            strres = GetViewportValueByDescription(sysvar, desc);
                            break;

                        // The value is the text after the radian label; a description without both
                        // labels is returned as it is.
                        case Variable.SecondaryTypeInfo.Angle: // 5
                            strres = GetAngleRadValueByDescription(sysvar, desc);
                            break;

                        // Values of the allowed descriptions found inside the text are OR'ed
                        // together; see GetZeroSuppressionValueByDescription.
                        case Variable.SecondaryTypeInfo.ZeroSuppressionMask: // 280
                            strres = GetZeroSuppressionValueByDescription(sysvar, desc);
                            break;

                        case Variable.SecondaryTypeInfo.AdditionalLUnits: // 284
                            if (sysvar.PrimaryType == (int)Variable.PrimaryTypeInfo.Integer8U || sysvar.PrimaryType == (int)Variable.PrimaryTypeInfo.Integer16 || sysvar.PrimaryType == (int)Variable.PrimaryTypeInfo.Integer32)
                            {
                                if (sysvar.GetAvailableValues() == null || sysvar.GetAvailableValuesDescriptions() == null)
                                    strres = desc;
                                else if (sysvar.CheckTypeFlag(Variable.TypeFlagsInfo.BitMask))
                                    strres = getBitMaskValueByDescription(sysvar, desc);
                                else
                                    strres = getSimpleValueByDescription(sysvar, desc);
                            }
                            else
                            {
                                if (sysvar.GetAvailableValues() == null || sysvar.GetAvailableValuesDescriptions() == null)
                                    strres = desc;
                                else
                                    strres = getSimpleValueByDescription(sysvar, desc);
                            }
                            break;

                        default:
                            if (sysvar.GetAvailableValues() == null || sysvar.GetAvailableValuesDescriptions() == null)
                                strres = desc;
                            else
                                strres = getSimpleValueByDescription(sysvar, desc);
                            break;
                    }
                }
            }
            return strres;
        }

        /// <summary>
        /// Gives the values the editor may offer for a variable, or null when there are none.
        /// Secondary types naming drawing objects are listed from the working database on each
        /// call; other kinds come from sysvar.AvailableValues. String arrays are returned as
        /// object[] through array covariance, so storing a non-string element into the result
        /// throws ArrayTypeMismatchException.
        /// </summary>
        public static object[] GetAvailableValues(Data sysvar)
        {
            object[] strres = null;
            if (sysvar != null)
            {
                int type = sysvar.PrimaryType;
                Variable.SecondaryTypeInfo stype = sysvar.SecondaryType;

                if (stype == Variable.SecondaryTypeInfo.None)
                {
                    // Point3d_Paper is a color, so its list is built from the type flags, not from
                    // stored values.
                    if (type == (int)Variable.PrimaryTypeInfo.Point3d_Paper)
                        strres = GetColorValues(sysvar);
                    else if (sysvar.AvailableValues != null)
                        strres = sysvar.AvailableValues;
                }
                else
                {
                    switch (stype)
                    {
                        case Variable.SecondaryTypeInfo.LineType_ByAC: //256
                            strres = GetLineTypeValues(sysvar);
                            break;

                        case Variable.SecondaryTypeInfo.Layer_ByAC: // 257
                            strres = GetLayerValues(sysvar);
                            break;

                        case Variable.SecondaryTypeInfo.Color_ByAC: // 278
                            strres = GetColorValues(sysvar);
                            break;

                        case Variable.SecondaryTypeInfo.DimStyle_ByAC: // 258
                            strres = GetDimStyleValues(sysvar);
                            break;

                        case Variable.SecondaryTypeInfo.TextStyle_ByAC: // 259
                            strres = GetTextStyleValues(sysvar);
                            break;

                        case Variable.SecondaryTypeInfo.MLineStyle_ByAC: // 260
                            strres = GetMLineStyleValues(sysvar);
                            break;

                        case Variable.SecondaryTypeInfo.TableStyle_ByAC: // 261
                            strres = GetTableStyleValues(sysvar);
                            break;

                        case Variable.SecondaryTypeInfo.MLeaderStyle_ByAC: // 262
                            strres = GetMLeaderStyleValues(sysvar);
                            break;

                        case Variable.SecondaryTypeInfo.DetailViewStyle_ByAC: // 263
                            strres = GetDetailViewStyleValues(sysvar);
                            break;

                        case Variable.SecondaryTypeInfo.PlotStyle_ByAC: // 264
                            strres = GetPlotStyleValues(sysvar);
                            break;

                        case Variable.SecondaryTypeInfo.SectionViewStyle_ByAC: // 265
                            strres = GetSectionViewStyleValues(sysvar);
                            break;

                        case Variable.SecondaryTypeInfo.Material_ByAC: // 266
                            strres = GetMaterialValues(sysvar);
                            break;

                        case Variable.SecondaryTypeInfo.Layout_ByAC: // 267
                            strres = GetLayoutValues(sysvar);
                            break;

                        case Variable.SecondaryTypeInfo.VisualStyle_ByAC: // 268
                            strres = GetVisualStyleValues(sysvar);
                            break;

                        case Variable.SecondaryTypeInfo.Block_ByAC: // 269
                            strres = GetBlockValues(sysvar);
                            break;

                        case Variable.SecondaryTypeInfo.UCS_ByAC: // 270
                            strres = GetUCSValues(sysvar);
                            break;

                        case Variable.SecondaryTypeInfo.Viewport_ByAC: // 271
                            strres = GetViewportValues(sysvar);
                            break;

                        case Variable.SecondaryTypeInfo.ZeroSuppressionMask: // 280
                            strres = GetZeroSuppressionValues(sysvar);
                            break;

                        // Secondary types without a list of their own, such as dates, angles and
                        // AdditionalLUnits, use the variable's stored list, which may be null.
                        default:
                            if (sysvar.AvailableValues != null)
                                strres = sysvar.AvailableValues;
                            break;
                    }
                }
            }
            return strres;
        }

        /// <summary>
        /// Gives the display texts that line up index by index with GetAvailableValues, or null
        /// when the variable has no values. Kinds with a dedicated helper are handled first;
        /// anything left null falls back to the stored description list and then to the ToString of
        /// each value.
        /// </summary>
        public static string[] GetAvailableValuesDescriptions(Data sysvar)
        {
            string[] strres = null;
            if (sysvar != null)
            {
                int type = sysvar.PrimaryType;
                Variable.SecondaryTypeInfo stype = sysvar.SecondaryType;

                if (stype == Variable.SecondaryTypeInfo.None)
                {
                    switch (type)
                    {
                        case (int)Variable.PrimaryTypeInfo.Real: // 5001
                        case (int)Variable.PrimaryTypeInfo.Angle_rad: // 5004
                        case (int)Variable.PrimaryTypeInfo.Angle_rad_360: // 5008
                            // Reals and angles without stored descriptions get their values
                            // written with DoubleToString, so a value of 1 is offered as 1.0. The
                            // cast requires each entry to be a boxed double; any other entry
                            // throws InvalidCastException.
                            if ((sysvar.AvailableValuesDescrList == null || sysvar.AvailableValuesDescrList.Length == 0) &&
                                 sysvar.GetAvailableValues() != null)
                            {
                                strres = new string[sysvar.GetAvailableValues().Length];
                                int index = 0;
                                foreach (var ignore in sysvar.GetAvailableValues())
                                {
                                    // Position i of the result describes position i of
                                    // GetAvailableValues.
                                    strres.SetValue(DoubleToString((double)sysvar.GetAvailableValues()[index]), index);
                                    index++;
                                }
                            }
                            break;

                        // Color descriptions come from the same flag-driven list as
                        // GetColorValues, so their order matches the values.
                        case (int)Variable.PrimaryTypeInfo.Point3d_Paper: // 5011
                            strres = GetColorDescriptions(sysvar);
                            break;

                        default:
                            break;
                    }
                }
                else
                {
                    switch (stype)
                    {
                        case Variable.SecondaryTypeInfo.LineType_ByAC: //256
                            strres = GetLineTypeDescriptions(sysvar);
                            break;

                        case Variable.SecondaryTypeInfo.Layer_ByAC: // 257
                            strres = GetLayerDescriptions(sysvar);
                            break;

                        case Variable.SecondaryTypeInfo.Color_ByAC: // 278
                            strres = GetColorDescriptions(sysvar);
                            break;

                        case Variable.SecondaryTypeInfo.DimStyle_ByAC: // 258
                            strres = GetDimStyleDescriptions(sysvar);
                            break;

                        case Variable.SecondaryTypeInfo.TextStyle_ByAC: // 259
                            strres = GetTextStyleDescriptions(sysvar);
                            break;

                        case Variable.SecondaryTypeInfo.MLineStyle_ByAC: // 260
                            strres = GetMLineStyleDescriptions(sysvar);
                            break;

                        case Variable.SecondaryTypeInfo.TableStyle_ByAC: // 261
                            strres = GetTableStyleDescriptions(sysvar);
                            break;

                        case Variable.SecondaryTypeInfo.MLeaderStyle_ByAC: // 262
                            strres = GetMLeaderStyleDescriptions(sysvar);
                            break;

                        case Variable.SecondaryTypeInfo.DetailViewStyle_ByAC: // 263
                            strres = GetDetailViewStyleDescriptions(sysvar);
                            break;

                        case Variable.SecondaryTypeInfo.PlotStyle_ByAC: // 264
                            strres = GetPlotStyleDescriptions(sysvar);
                            break;

                        case Variable.SecondaryTypeInfo.SectionViewStyle_ByAC: // 265
                            strres = GetSectionViewStyleDescriptions(sysvar);
                            break;

                        case Variable.SecondaryTypeInfo.Material_ByAC: // 266
                            strres = GetMaterialDescriptions(sysvar);
                            break;

                        case Variable.SecondaryTypeInfo.Layout_ByAC: // 267
                            strres = GetLayoutDescriptions(sysvar);
                            break;

                        case Variable.SecondaryTypeInfo.VisualStyle_ByAC: // 268
                            strres = GetVisualStyleDescriptions(sysvar);
                            break;

                        case Variable.SecondaryTypeInfo.Block_ByAC: // 269
                            strres = GetBlockDescriptions(sysvar);
                            break;

                        case Variable.SecondaryTypeInfo.UCS_ByAC: // 270
                            strres = GetUCSDescriptions(sysvar);
                            break;

                        case Variable.SecondaryTypeInfo.Viewport_ByAC: // 271
                            strres = GetViewportDescriptions(sysvar);
                            break;

                        case Variable.SecondaryTypeInfo.ZeroSuppressionMask: // 280
                            strres = GetZeroSuppressionDescriptions(sysvar);
                            break;

                        default:
                            break;
                    }
                }

                // Reached for kinds without a helper and for reals or angles that already have
                // stored descriptions. A stored list wins whenever it is non-null, even if empty.
                // Otherwise each value's ToString is used, which for doubles follows the current
                // culture.
                if (strres == null)
                {
                    if (sysvar.AvailableValuesDescrList != null)
                        strres = sysvar.AvailableValuesDescrList;
                    else if (sysvar.GetAvailableValues() != null)
                    {
                        strres = new string[sysvar.GetAvailableValues().Length];
                        int index = 0;
                        foreach (var ignore in sysvar.GetAvailableValues())
                        {
                            strres.SetValue(sysvar.GetAvailableValues()[index].ToString(), index);
                            index++;
                        }
                    }
                }
            }
            return strres;
        }

        #endregion


        #region Default converters

        /// <summary>
        /// Names one of seven pure colors from an RGB value, or returns an empty string. Alpha is
        /// masked off on both sides, so Color.Red.ToArgb(), 0xFFFF0000, becomes 0xFF0000 and a red
        /// input matches whatever its alpha. Full green is Color.Lime, because Color.Green is only
        /// half intensity.
        /// </summary>
        public static string GetColorNameByValue(int rgb)
        {
            rgb &= 0xFFFFFF;
            if (rgb == (System.Drawing.Color.Red.ToArgb() & 0xFFFFFF))
                return SystemVariableLocalization.Color_Red;
            if (rgb == (System.Drawing.Color.Yellow.ToArgb() & 0xFFFFFF))
                return SystemVariableLocalization.Color_Yellow;
            if (rgb == (System.Drawing.Color.Lime.ToArgb() & 0xFFFFFF))
                return SystemVariableLocalization.Color_Green;
            if (rgb == (System.Drawing.Color.Cyan.ToArgb() & 0xFFFFFF))
                return SystemVariableLocalization.Color_Cyan;
            if (rgb == (System.Drawing.Color.Blue.ToArgb() & 0xFFFFFF))
                return SystemVariableLocalization.Color_Blue;
            if (rgb == (System.Drawing.Color.Magenta.ToArgb() & 0xFFFFFF))
                return SystemVariableLocalization.Color_Magenta;
            if (rgb == (System.Drawing.Color.White.ToArgb() & 0xFFFFFF))
                return SystemVariableLocalization.Color_White;
            return "";
        }

        /// <summary>
        /// Gives the same seven names for color indices 1 to 7, in the order GetColorItemByValue
        /// uses; any other index gives an empty string.
        /// </summary>
        public static string GetColorNameByIndex(int indx)
        {
            if (indx == 1)
                return SystemVariableLocalization.Color_Red;
            if (indx == 2)
                return SystemVariableLocalization.Color_Yellow;
            if (indx == 3)
                return SystemVariableLocalization.Color_Green;
            if (indx == 4)
                return SystemVariableLocalization.Color_Cyan;
            if (indx == 5)
                return SystemVariableLocalization.Color_Blue;
            if (indx == 6)
                return SystemVariableLocalization.Color_Magenta;
            if (indx == 7)
                return SystemVariableLocalization.Color_White;
            return "";
        }

        #endregion


        #region Find specific values in lists

        /// <summary>
        /// Builds a ColorItem (value, description, swatch image and color) from text that may be a
        /// keyword, a localized name, a color index, RGB text or a packed integer. Keywords are
        /// tried first, in a fixed order, and only where the type flags allow them; anything not
        /// recognised is parsed as a number. A Data of null gives a new, unfilled item.
        /// </summary>
        public static ColorItem GetColorItemByValue(Data sysvar, string value)
        {
            ColorItem ci = new ColorItem();
            if (sysvar == null)
                return ci;

            // The flags state which special values the variable accepts. IndexOnly skips keyword
            // matching entirely and sends every input to the numeric parse below, where any number
            // is read as packed RGB.
            bool isByLayer_allowed = sysvar.CheckTypeFlag(Variable.TypeFlagsInfo.ByLayer);
            bool isByBlock_allowed = sysvar.CheckTypeFlag(Variable.TypeFlagsInfo.ByBlock);
            bool isByDefault_allowed = sysvar.CheckTypeFlag(Variable.TypeFlagsInfo.ByDefault);
            bool isByEntity_allowed = sysvar.CheckTypeFlag(Variable.TypeFlagsInfo.ByEntity);
            bool isByEntity2_allowed = sysvar.CheckTypeFlag(Variable.TypeFlagsInfo.ByEntity2);
            bool isNone_allowed = sysvar.CheckTypeFlag(Variable.TypeFlagsInfo.NoneColor);
            bool isNone2_allowed = sysvar.CheckTypeFlag(Variable.TypeFlagsInfo.NoneColor2);
            bool isIndexOnly = sysvar.CheckTypeFlag(Variable.TypeFlagsInfo.IndexOnly);
            bool colorIsReversed = sysvar.CheckTypeFlag(Variable.TypeFlagsInfo.RGBReversed);

            // Matching ignores case: the input is upper-cased once and compared with upper-cased
            // localized names and upper-case English keywords.
            string val_up = value.ToUpper();

            if (!isIndexOnly)
            {
                // ByLayer is tried before everything else, so 256 means ByLayer whenever that flag
                // is set; without the flag, the same text goes on to the later checks.
                if (isByLayer_allowed && (val_up == SystemVariableLocalization.By_Layer.ToUpper() || val_up == "BYLAYER" || val_up == "256"))
                {
                    ci.Image = ListViewImages.ColorViewByLayer;
                    ci.Value = "256";
                    ci.Descr = "256 (BYLAYER) - " + SystemVariableLocalization.By_Layer;
                }
                else if (isByBlock_allowed && (val_up == SystemVariableLocalization.By_Block.ToUpper() || val_up == "BYBLOCK" || val_up == "0"))
                {
                    // ByBlock takes the number 0, so with this flag 0 is not read as a color
                    // index.
                    ci.Image = ListViewImages.ColorView(System.Drawing.Color.White);
                    ci.Value = "0";
                    ci.Descr = "0 (BYBLOCK) - " + SystemVariableLocalization.By_Block;
                }
                else if (isByDefault_allowed && (val_up == SystemVariableLocalization.By_Default.ToUpper() || val_up == "DEFAULT" || val_up == "BYDEFAULT" || val_up == "."))
                {
                    // ByDefault, ByEntity and NoneColor all accept the dot. ByDefault is tested
                    // first, so a dot means ByDefault whenever that flag is set, then ByEntity,
                    // then None.
                    ci.Image = ListViewImages.ColorViewNone;
                    ci.Value = ".";
                    ci.Descr = "'.' - " + SystemVariableLocalization.By_Default;
                }
                else if ((isByEntity_allowed || isByEntity2_allowed) && (val_up == SystemVariableLocalization.By_Entity.ToUpper() || val_up == "BYENTITY" || (val_up == "257" && isByEntity2_allowed) || (val_up == "." && isByEntity_allowed)))
                {
                    // With ByEntity2 the entity value is stored as 257 even when the text was a
                    // dot (if ByEntity is also set); with only ByEntity it is stored as a dot. The
                    // description then names both spellings.
                    ci.Image = ListViewImages.ColorViewNone;
                    if (isByEntity2_allowed)
                    {
                        ci.Value = "257";
                        ci.Descr = "257 (BYENTITY, '.') - " + SystemVariableLocalization.By_Entity;
                    }
                    else
                    {
                        ci.Value = ".";
                        ci.Descr = "'.' (BYENTITY) - " + SystemVariableLocalization.By_Entity;
                    }
                }
                else if ((isNone_allowed || isNone2_allowed) && (val_up == SystemVariableLocalization.No_Color.ToUpper() || val_up == "NOCOLOR" || val_up == "NONE" || (val_up == "." && isNone_allowed) || (val_up == "257" && isNone2_allowed)))
                {
                    // Same scheme for no color: NoneColor2 stores 257 and NoneColor stores a dot.
                    // If ByEntity2 is also set, 257 was already taken by the branch above.
                    ci.Image = ListViewImages.ColorViewNone;
                    if (isNone2_allowed)
                    {
                        ci.Value = "257";
                        ci.Descr = "257 (NONE, '.') - " + SystemVariableLocalization.No_Color;
                    }
                    else
                    {
                        ci.Value = ".";
                        ci.Descr = "'.' (NONE) - " + SystemVariableLocalization.No_Color;
                    }
                }
                else if (val_up == SystemVariableLocalization.Color_Red.ToUpper() || val_up == "RED" || val_up == "1")
                {
                    // Indices 1 to 7 are matched by number, English name or localized name and
                    // normalised to the number, so RED, red and 1 all give the value 1.
                    ci.Color = System.Drawing.Color.Red;
                    ci.Image = ListViewImages.ColorView(ci.Color);
                    ci.Value = "1";
                    ci.Descr = ci.Value + " - " + SystemVariableLocalization.Color_Red;
                }
                else if (val_up == SystemVariableLocalization.Color_Yellow.ToUpper() || val_up == "YELLOW" || val_up == "2")
                {
                    ci.Color = System.Drawing.Color.Yellow;
                    ci.Image = ListViewImages.ColorView(ci.Color);
                    ci.Value = "2";
                    ci.Descr = ci.Value + " - " + SystemVariableLocalization.Color_Yellow;
                }
                else if (val_up == SystemVariableLocalization.Color_Green.ToUpper() || val_up == "GREEN" || val_up == "3")
                {
                    ci.Color = System.Drawing.Color.Lime;
                    ci.Image = ListViewImages.ColorView(ci.Color);
                    ci.Value = "3";
                    ci.Descr = ci.Value + " - " + SystemVariableLocalization.Color_Green;
                }
                else if (val_up == SystemVariableLocalization.Color_Cyan.ToUpper() || val_up == "CYAN" || val_up == "4")
                {
                    ci.Color = System.Drawing.Color.Cyan;
                    ci.Image = ListViewImages.ColorView(ci.Color);
                    ci.Value = "4";
                    ci.Descr = ci.Value + " - " + SystemVariableLocalization.Color_Cyan;
                }
                else if (val_up == SystemVariableLocalization.Color_Blue.ToUpper() || val_up == "BLUE" || val_up == "5")
                {
                    ci.Color = System.Drawing.Color.Blue;
                    ci.Image = ListViewImages.ColorView(ci.Color);
                    ci.Value = "5";
                    ci.Descr = ci.Value + " - " + SystemVariableLocalization.Color_Blue;
                }
                else if (val_up == SystemVariableLocalization.Color_Magenta.ToUpper() || val_up == "MAGENTA" || val_up == "6")
                {
                    ci.Color = System.Drawing.Color.Magenta;
                    ci.Image = ListViewImages.ColorView(ci.Color);
                    ci.Value = "6";
                    ci.Descr = ci.Value + " - " + SystemVariableLocalization.Color_Magenta;
                }
                else if (val_up == SystemVariableLocalization.Color_White.ToUpper() || val_up == "WHITE" || val_up == "7")
                {
                    ci.Color = System.Drawing.Color.White;
                    // Index 7 shows the ByLayer swatch image, while ByBlock above shows a white
                    // swatch.
                    ci.Image = ListViewImages.ColorViewByLayer;
                    ci.Value = "7";
                    ci.Descr = ci.Value + " - " + SystemVariableLocalization.Color_White;
                }
            }

            // Reached when no keyword matched or when IndexOnly is set. The text is parsed into a
            // Teigha color and described; if parsing yields nothing, value and description are
            // both the raw input.
            if (String.IsNullOrEmpty(ci.Value))
            {
                Teigha.Colors.Color col = null;
                // RGB text is split on ':' and ',', so RGB:10,20,30 gives RGB, 10, 20 and 30, and
                // the three parts after the label are read as bytes. byte.Parse throws
                // FormatException or OverflowException for parts that are not numbers from 0 to
                // 255, and this method does not catch it. Fewer than four parts leave the color
                // unset.
                if (val_up.Contains("RGB"))
                {
                    char[] delimiters = { ':', ',' };
                    string[] s = val_up.Split(delimiters);
                    if (s.Length >= 4)
                    {
                        byte r = byte.Parse(s[1]);
                        byte g = byte.Parse(s[2]);
                        byte b = byte.Parse(s[3]);
                        col = Teigha.Colors.Color.FromRgb(r, g, b);
                    }
                }
                else
                {
                    int clr;
                    // Text with a 0X prefix is read as hexadecimal; otherwise plain decimal is
                    // tried. If the hex digits fail to parse, the decimal attempt runs next and
                    // fails as well.
                    if ((val_up.IndexOf("0x") == 0 || val_up.IndexOf("0X") == 0) &&
                        int.TryParse(val_up.Substring(2), System.Globalization.NumberStyles.HexNumber, CultureInfo.CreateSpecificCulture("en-US"), out clr) ||
                        int.TryParse(val_up, out clr))
                    {
                        // Without IndexOnly, 0 to 255 is a color index. Indices 1 to 7 were
                        // matched above, so this handles indices such as 8 or 250, and 0 when
                        // ByBlock is not allowed.
                        if (!isIndexOnly && clr >= 0 && clr <= 255)
                        {
                            col = Teigha.Colors.Color.FromColorIndex(ColorMethod.None, (short)clr);
                        }
                        else
                        {
                            // Larger or negative numbers are a packed integer: the top byte holds
                            // a color method and the lower three bytes the color. For 0x12345678,
                            // type is 0x12, x 0x34, y 0x56 and z 0x78.
                            uint val = (uint)(clr & 0xFFFFFFFF);
                            byte type = (byte)((val >> 24) & 0xFF);
                            byte x = (byte)((val >> 16) & 0xFF);
                            byte y = (byte)((val >> 8) & 0xFF);
                            byte z = (byte)(val);
                            // The lower three bytes are read as RGB when IndexOnly is set, when
                            // the top byte equals ColorMethod.ByColor, or when it lies outside the
                            // ColorMethod range from ByLayer to None. RGBReversed swaps the outer
                            // bytes, so x becomes blue and z red.
                            if (isIndexOnly || type == (byte)ColorMethod.ByColor || type < (byte)ColorMethod.ByLayer || type > (byte)ColorMethod.None)
                            {
                                if (!colorIsReversed)
                                    col = Teigha.Colors.Color.FromRgb(x, y, z);
                                else
                                    col = Teigha.Colors.Color.FromRgb(z, y, x);
                            }
                            else
                            {
                                // Other methods build the color from the method and the low 16
                                // bits of the packed value. If Teigha rejects the pair, the
                                // exception is swallowed and col stays null, which makes the item
                                // an error value.
                                try
                                {
                                    col = Teigha.Colors.Color.FromColorIndex((ColorMethod)type, (short)val);
                                }
                                catch (System.Exception)
                                {
                                }
                            }
                        }
                    }
                }
                if (col != null)
                {
                    // The item takes its color and swatch from the Teigha color. A color with a
                    // name keeps that name as its value; otherwise the input text stays the value
                    // and a plain color name is looked up from the RGB.
                    ci.Color = col.ColorValue;
                    ci.Image = ListViewImages.ColorView(ci.Color);
                    string colName = "";
                    if (col.ColorName != "")
                    {
                        ci.Value = col.ColorName;
                    }
                    else
                    {
                        ci.Value = value;
                        colName = GetColorNameByValue(ci.Color.ToArgb());
                    }
                    // A by-color item reads RGB:r,g,b followed by the value in brackets, then ' -
                    // ' and the name when one was found. Other methods give the value first, then
                    // the name, then the RGB in brackets. An input that already contains RGB is
                    // not given a second RGB part.
                    if (col.IsByColor)
                    {
                        ci.Descr = ci.Value;
                        if (!ci.Descr.Contains("RGB"))
                            ci.Descr = "RGB:" + col.Red.ToString() + "," +
                                                col.Green.ToString() + "," +
                                                col.Blue.ToString() + " (" + ci.Value + ")";
                        if (!String.IsNullOrEmpty(colName))
                            ci.Descr += " - " + colName;
                    }
                    else
                    {
                        ci.Descr = ci.Value;
                        if (!String.IsNullOrEmpty(colName))
                            ci.Descr += " - " + colName;
                        if (!ci.Descr.Contains("RGB"))
                            ci.Descr += " (RGB:" + col.Red.ToString() + "," +
                                                   col.Green.ToString() + "," +
                                                   col.Blue.ToString() + ")";
                    }
                }
                else  // error value
                {
                    // Unparsable input is kept as both value and description, so the caller still
                    // shows what was typed.
                    ci.Value = value;
                    ci.Descr = ci.Value;
                }
            }
            return ci;
        }

        /// <summary>
        /// Turns a ColorItem back into the string to store. Keyword values are kept only when the
        /// flags allow them, in the same order of precedence as GetColorItemByValue. Integer32
        /// variables store RGB as a packed number; other types store RGB text. A null Data or item
        /// gives an empty string, and a Transparent color gives null.
        /// </summary>
        public static string GetColorValueByColorItem(Data sysvar, ColorItem clritem)
        {
            string value = "";
            if (sysvar == null || clritem == null)
                return value;

            bool isByLayer_allowed = sysvar.CheckTypeFlag(Variable.TypeFlagsInfo.ByLayer);
            bool isByBlock_allowed = sysvar.CheckTypeFlag(Variable.TypeFlagsInfo.ByBlock);
            bool isByDefault_allowed = sysvar.CheckTypeFlag(Variable.TypeFlagsInfo.ByDefault);
            bool isByEntity_allowed = sysvar.CheckTypeFlag(Variable.TypeFlagsInfo.ByEntity);
            bool isByEntity2_allowed = sysvar.CheckTypeFlag(Variable.TypeFlagsInfo.ByEntity2);
            bool isNone_allowed = sysvar.CheckTypeFlag(Variable.TypeFlagsInfo.NoneColor);
            bool isNone2_allowed = sysvar.CheckTypeFlag(Variable.TypeFlagsInfo.NoneColor2);
            bool isIndexOnly = sysvar.CheckTypeFlag(Variable.TypeFlagsInfo.IndexOnly);
            bool colorIsReversed = sysvar.CheckTypeFlag(Variable.TypeFlagsInfo.RGBReversed);

            string clrVal = clritem.Value;

            if (!isIndexOnly)
            {
                if (clrVal == "256" && isByLayer_allowed)
                {
                    value = "256";
                }
                else if (clrVal == "0" && isByBlock_allowed)
                {
                    value = "0";
                }
                else if (clrVal == "." && isByDefault_allowed)
                {
                    value = ".";
                }
                else if (clrVal == "." && isByEntity_allowed)
                {
                    value = ".";
                }
                else if (clrVal == "257" && isByEntity2_allowed)
                {
                    value = "257";
                }
                else if (clrVal == "." && isNone_allowed)
                {
                    value = ".";
                }
                else if (clrVal == "257" && isNone2_allowed)
                {
                    value = "257";
                }
                else if (clrVal == "1" || clritem.Color == System.Drawing.Color.Red)
                {
                    // Besides the numeric value, the color itself is compared.
                    // System.Drawing.Color equality also compares known-color identity and name,
                    // so only the named Color.Red matches here, not an equal color built with
                    // FromArgb.
                    value = "1";
                }
                else if (clrVal == "2" || clritem.Color == System.Drawing.Color.Yellow)
                {
                    value = "2";
                }
                else if (clrVal == "3" || clritem.Color == System.Drawing.Color.Lime)
                {
                    value = "3";
                }
                else if (clrVal == "4" || clritem.Color == System.Drawing.Color.Cyan)
                {
                    value = "4";
                }
                else if (clrVal == "5" || clritem.Color == System.Drawing.Color.Blue)
                {
                    value = "5";
                }
                else if (clrVal == "6" || clritem.Color == System.Drawing.Color.Magenta)
                {
                    value = "6";
                }
                else if (clrVal == "7" || clritem.Color == System.Drawing.Color.White)
                {
                    value = "7";
                }
                else
                {
                    int color_index;
                    // Any other whole number, such as an index from 8 to 255 or a packed value, is
                    // stored in normal form: 007 becomes 7.
                    if (int.TryParse(clrVal, out color_index))
                    {
                        value = color_index.ToString();
                    }
                    else if (clrVal.Contains("RGB"))
                    {
                        // For Integer32 the RGB text is packed into one integer: the fixed
                        // high-byte constant below, with r, g and b in the lower three bytes.
                        // RGB:10,20,30 adds 0x0A141E to the constant, or 0x1E140A with
                        // RGBReversed. A missing part stays zero; other primary types keep the
                        // text as it is.
                        if (sysvar.PrimaryType == (int)Variable.PrimaryTypeInfo.Integer32)
                        {
                            char[] delimiters = { ':', ',' };
                            string[] s = clrVal.Split(delimiters);
                            int col = (unchecked((int)0xC2000000));
                            if (s.Length > 1)
                            {
                                byte r = byte.Parse(s[1]);
                                if (!colorIsReversed)
                                    col |= ((int)r) << 16;
                                else
                                    col |= (int)r;
                            }
                            if (s.Length > 2)
                            {
                                byte g = byte.Parse(s[2]);
                                col |= ((int)g) << 8;
                            }
                            if (s.Length > 3)
                            {
                                byte b = byte.Parse(s[3]);
                                if (!colorIsReversed)
                                    col |= ((int)b);
                                else
                                    col |= ((int)b) << 16;
                            }
                            value = col.ToString();
                        }
                        else
                            value = clrVal;
                    }
                    else if (!String.IsNullOrEmpty(clrVal))
                    {
                        // Text that is neither a number nor RGB, such as a color name, is stored
                        // from the item's color bytes. A Transparent color yields null instead of
                        // a value, which callers must handle.
                        if (clritem.Color == System.Drawing.Color.Transparent) return null;
                        // Same packing as above, taking the bytes from the System.Drawing.Color
                        // instead of from text.
                        if (sysvar.PrimaryType == (int)Variable.PrimaryTypeInfo.Integer32)
                        {
                            int col = (unchecked((int)0xC2000000));
                            byte r = clritem.Color.R;
                            byte g = clritem.Color.G;
                            byte b = clritem.Color.B;
                            if (!colorIsReversed)
                            {
                                col |= ((int)r) << 16;
                                col |= ((int)g) << 8;
                                col |= ((int)b);
                            }
                            else
                            {
                                col |= ((int)r);
                                col |= ((int)g) << 8;
                                col |= ((int)b) << 16;
                            }
                            value = col.ToString();
                        }
                        else
                            value = "RGB:" + clritem.Color.R.ToString() + "," +
                                             clritem.Color.G.ToString() + "," +
                                             clritem.Color.B.ToString();
                    }
                }
            }
            else if (!String.IsNullOrEmpty(clrVal))
            {
                // With IndexOnly, any non-empty item is stored from its RGB bytes. For Integer32
                // no high-byte constant is added, so RGB 255,128,0 packs to 0xFF8000, which is
                // 16744448, or to 0x0080FF, which is 33023, when RGBReversed is set.
                if (clritem.Color == System.Drawing.Color.Transparent) return null;
                if (sysvar.PrimaryType == (int)Variable.PrimaryTypeInfo.Integer32)
                {
                    int col = 0;
                    byte r = clritem.Color.R;
                    byte g = clritem.Color.G;
                    byte b = clritem.Color.B;
                    if (!colorIsReversed)
                    {
                        col |= ((int)r) << 16;
                        col |= ((int)g) << 8;
                        col |= ((int)b);
                    }
                    else
                    {
                        col |= ((int)r);
                        col |= ((int)g) << 8;
                        col |= ((int)b) << 16;
                    }
                    value = col.ToString();
                }
                else
                {
                    value = "RGB:" + clritem.Color.R.ToString() + "," +
                                     clritem.Color.G.ToString() + "," +
                                     clritem.Color.B.ToString();
                }
            }
            // With IndexOnly and an item without a value, the result stays an empty string.
            return value;
        }

        /// <summary>
        /// Finds the ColorItem whose description equals the given text by describing each value
        /// from GetColorValues in turn. The More colors entry is always last in that list, so when
        /// nothing earlier matches, the result is the item built by parsing the description text
        /// itself as a value, even when its Descr differs.
        /// </summary>
        public static ColorItem GetColorItemByDescription(Data sysvar, string descr)
        {
            ColorItem ci = new ColorItem();
            if (sysvar == null)
                return ci;

            string[] vals = GetColorValues(sysvar);
            foreach (string val in vals)
            {
                if (val == SystemVariableLocalization.EditorColor_MoreColors)
                {
                    ci = GetColorItemByValue(sysvar, descr);
                    if (descr == ci.Descr)
                        break;
                    else
                        continue;
                }
                ci = GetColorItemByValue(sysvar, val);
                if (descr == ci.Descr)
                    break;
            }

            return ci;
        }

        /// <summary>
        /// Lists the color values offered for the variable, in a fixed order: ByLayer 256, ByBlock
        /// 0, the seven standard colors, at most one dot, at most one 257, and the localized More
        /// colors entry last. A null sysvar throws NullReferenceException at the first flag check.
        /// </summary>
        public static string[] GetColorValues(Data sysvar)
        {
            int capacity = 8;

            bool isByLayer_allowed = sysvar.CheckTypeFlag(Variable.TypeFlagsInfo.ByLayer);
            bool isByBlock_allowed = sysvar.CheckTypeFlag(Variable.TypeFlagsInfo.ByBlock);
            bool isByDefault_allowed = sysvar.CheckTypeFlag(Variable.TypeFlagsInfo.ByDefault);
            bool isByEntity_allowed = sysvar.CheckTypeFlag(Variable.TypeFlagsInfo.ByEntity);
            bool isByEntity2_allowed = sysvar.CheckTypeFlag(Variable.TypeFlagsInfo.ByEntity2);
            bool isNone_allowed = sysvar.CheckTypeFlag(Variable.TypeFlagsInfo.NoneColor);
            bool isNone2_allowed = sysvar.CheckTypeFlag(Variable.TypeFlagsInfo.NoneColor2);
            bool isIndexOnly = sysvar.CheckTypeFlag(Variable.TypeFlagsInfo.IndexOnly);

            List<string> colors = new List<string>(capacity);
            if (isByLayer_allowed)
                colors.Add("256");
            if (isByBlock_allowed)
                colors.Add("0");
            // With IndexOnly, the standard colors are offered as RGB text taken from the Teigha
            // colors for indices 1 to 7. Under that flag GetColorItemByValue would read an index
            // number as packed RGB: 1 would become RGB 0,0,1.
            if (isIndexOnly)
            {
                for (short type = 1; type <= 7; type++)
                {
                    Teigha.Colors.Color tc = Teigha.Colors.Color.FromColorIndex(ColorMethod.None, type);
                    colors.Add("RGB:" + tc.Red.ToString() + "," + tc.Green.ToString() + "," + tc.Blue.ToString());
                }
            }
            else
            {
                for (short i = 1; i <= 7; i++)
                    colors.Add(i.ToString());
            }
            // The dot goes in for ByDefault first; ByEntity adds it only without ByDefault, and
            // NoneColor only without either. 257 goes in for ByEntity2 unless the ByEntity dot was
            // added, and for NoneColor2 only without ByEntity2. The dot order matches the
            // precedence in GetColorItemByValue.
            if (isByDefault_allowed)
                colors.Add(".");
            if (isByEntity_allowed && !isByDefault_allowed)
                colors.Add(".");
            else if (isByEntity2_allowed)
                colors.Add("257");
            if (isNone_allowed && !isByDefault_allowed && !isByEntity_allowed)
                colors.Add(".");
            else if (isNone2_allowed && !isByEntity2_allowed)
                colors.Add("257");
            // More colors is not a value; GetColorItemByDescription depends on it being the last
            // entry.
            colors.Add(SystemVariableLocalization.EditorColor_MoreColors);

            return colors.ToArray();
        }

        /// <summary>
        /// One ColorItem per entry of GetColorValues, More colors included, in the same order.
        /// </summary>
        public static ColorItem[] GetColorItemsForComboBox(Data sysvar)
        {
            string[] vals = GetColorValues(sysvar);

            List<ColorItem> outclrs = new List<ColorItem>();
            foreach (string value in vals)
            {
                outclrs.Add(GetColorItemByValue(sysvar, value));
            }

            return outclrs.ToArray();
        }

        /// <summary>
        /// Descriptions in GetColorValues order, so one index selects the same color in both
        /// arrays.
        /// </summary>
        public static string[] GetColorDescriptions(Data sysvar)
        {
            string[] vals = GetColorValues(sysvar);

            List<string> descrs = new List<string>();
            foreach (string value in vals)
            {
                descrs.Add(GetColorItemByValue(sysvar, value).Descr);
            }

            return descrs.ToArray();
        }

        public static bool IsColorDataHasByLayerAndByBlock(Data sysvar)
        {
            bool isByLayer_allowed = sysvar.CheckTypeFlag(Variable.TypeFlagsInfo.ByLayer);
            bool isByBlock_allowed = sysvar.CheckTypeFlag(Variable.TypeFlagsInfo.ByBlock);
            return (isByLayer_allowed || isByBlock_allowed);
        }

        public static bool IsColorDataIndexOnly(Data sysvar)
        {
            return sysvar.CheckTypeFlag(Variable.TypeFlagsInfo.ColorIndexOnly);
        }

        /// <summary>
        /// ByLayer and ByBlock, in any case or in localized form, become the localized text.
        /// Continuous is matched as the upper-case word, or as localized text equal to the
        /// upper-cased input. Any other name keeps its original spelling.
        /// </summary>
        public static LineTypeItem GetLineTypeItemByValue(Data sysvar, string value)
        {
            LineTypeItem litem = new LineTypeItem();
            string val = value.ToUpper();
            if (val == SystemVariableLocalization.By_Layer.ToUpper() || val == "BYLAYER")
                litem.Text = SystemVariableLocalization.By_Layer;
            else if (val == SystemVariableLocalization.By_Block.ToUpper() || val == "BYBLOCK")
                litem.Text = SystemVariableLocalization.By_Block;
            else if (val == SystemVariableLocalization.Continuous || val == "CONTINUOUS")
                litem.Text = SystemVariableLocalization.Continuous;
            else
                litem.Text = value;
            return litem;
        }

        /// <summary>
        /// The localized ByLayer, ByBlock and Continuous texts become the fixed English names; any
        /// other text is taken as a line type name.
        /// </summary>
        public static string GetLineTypeValueByLineTypeItem(Data sysvar, LineTypeItem ltitem)
        {
            string output_value = "";
            string val = ltitem.Text;
            if (val == SystemVariableLocalization.By_Layer)
                output_value = "ByLayer";
            else if (val == SystemVariableLocalization.By_Block)
                output_value = "ByBlock";
            else if (val == SystemVariableLocalization.Continuous)
                output_value = "Continuous";
            else
                output_value = val;
            return output_value;
        }

        /// <summary>
        /// Lists the names of the line type records of the working database. The transaction only
        /// reads and ends without Commit. Records with an empty name are skipped.
        /// </summary>
        public static string[] GetLineTypeValues(Data sysvar)
        {
            List<string> ltlist = new List<string>();

            using (var tr = Teigha.DatabaseServices.HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                LinetypeTable lt_table = tr.GetObject(Teigha.DatabaseServices.HostApplicationServices.WorkingDatabase.LinetypeTableId, OpenMode.ForRead) as LinetypeTable;
                if (lt_table != null)
                {
                    foreach (ObjectId lt_id in lt_table)
                    {
                        LinetypeTableRecord ltr = tr.GetObject(lt_id, OpenMode.ForRead) as LinetypeTableRecord;
                        if (ltr.Name != "")
                            ltlist.Add(ltr.Name);
                    }
                }
            }
            return ltlist.ToArray();
        }

        /// <summary>
        /// Descriptions in the same order as GetLineTypeValues.
        /// </summary>
        public static string[] GetLineTypeDescriptions(Data sysvar)
        {
            List<string> descrs = new List<string>();
            string[] vals = GetLineTypeValues(sysvar);
            foreach (string val in vals)
            {
                descrs.Add(GetLineTypeItemByValue(sysvar, val).Text);
            }
            return descrs.ToArray();
        }

        /// <summary>
        /// Items built from the same names, in the same order.
        /// </summary>
        public static LineTypeItem[] GetLineTypeItems(Data sysvar)
        {
            List<LineTypeItem> outlts = new List<LineTypeItem>();
            string[] vals = GetLineTypeValues(sysvar);
            foreach (string val in vals)
            {
                outlts.Add(GetLineTypeItemByValue(sysvar, val));
            }
            return outlts.ToArray();
        }

        /// <summary>
        /// A dot is shown as '.' - followed by the localized Use_Current text; layer names are
        /// shown as they are.
        /// </summary>
        public static string GetLayerDescriptionByValue(Data sysvar, string value)
        {
            string strres;
            if (value.ToUpper() == ".")
                strres = "'.' - " + SystemVariableLocalization.Use_Current;
            else
                strres = value;
            return strres;
        }

        /// <summary>
        /// Accepts both the decorated text from GetLayerDescriptionByValue and a bare dot; anything
        /// else is a layer name.
        /// </summary>
        public static string GetLayerValueByDescription(Data sysvar, string descr)
        {
            string strres = "";
            if (descr == ("'.' - " + SystemVariableLocalization.Use_Current) || descr == ".")
                strres = ".";
            else
                strres = descr;
            return strres;
        }

        /// <summary>
        /// Layer names of the working database, with a dot appended last when the UseCurrent flag
        /// is set.
        /// </summary>
        public static string[] GetLayerValues(Data sysvar)
        {
            List<string> layers = new List<string>();

            using (var tr = Teigha.DatabaseServices.HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                LayerTable lr_table = tr.GetObject(Teigha.DatabaseServices.HostApplicationServices.WorkingDatabase.LayerTableId, OpenMode.ForRead) as LayerTable;
                if (lr_table != null)
                {
                    foreach (ObjectId lt_id in lr_table)
                    {
                        LayerTableRecord ltr = tr.GetObject(lt_id, OpenMode.ForRead) as LayerTableRecord;
                        if (ltr.Name != "")
                            layers.Add(ltr.Name);
                    }
                }
            }
            if (sysvar.CheckTypeFlag(Variable.TypeFlagsInfo.UseCurrent))
                layers.Add(".");
            return layers.ToArray();
        }

        /// <summary>
        /// Descriptions in GetLayerValues order, with the dot decorated.
        /// </summary>
        public static string[] GetLayerDescriptions(Data sysvar)
        {
            List<string> descrs = new List<string>();
            string[] vals = GetLayerValues(sysvar);
            foreach (string val in vals)
            {
                descrs.Add(GetLayerDescriptionByValue(sysvar, val));
            }
            return descrs.ToArray();
        }

        /// <summary>
        /// Dimension style names are shown as stored, so value and description are the same text.
        /// </summary>
        public static string GetDimStyleDescriptionByValue(Data sysvar, string value)
        {
            return value;
        }

        public static string GetDimStyleValueByDescription(Data sysvar, string descr)
        {
            return descr;
        }

        /// <summary>
        /// Names of the dimension style records of the working database, read only, with empty
        /// names skipped.
        /// </summary>
        public static string[] GetDimStyleValues(Data sysvar)
        {
            List<string> dstlist = new List<string>();

            using (var tr = Teigha.DatabaseServices.HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                DimStyleTable dst_table = tr.GetObject(Teigha.DatabaseServices.HostApplicationServices.WorkingDatabase.DimStyleTableId, OpenMode.ForRead) as DimStyleTable;
                if (dst_table != null)
                {
                    foreach (ObjectId dst_id in dst_table)
                    {
                        DimStyleTableRecord dstr = tr.GetObject(dst_id, OpenMode.ForRead) as DimStyleTableRecord;
                        if (dstr.Name != "")
                            dstlist.Add(dstr.Name);
                    }
                }
            }
            return dstlist.ToArray();
        }

        public static string[] GetDimStyleDescriptions(Data sysvar)
        {
            List<string> descrs = new List<string>();
            string[] vals = GetDimStyleValues(sysvar);
            foreach (string val in vals)
            {
                descrs.Add(GetDimStyleDescriptionByValue(sysvar, val));
            }
            return descrs.ToArray();
        }

        /// <summary>
        /// Text style names are shown as stored.
        /// </summary>
        public static string GetTextStyleDescriptionByValue(Data sysvar, string value)
        {
            return value;
        }

        public static string GetTextStyleValueByDescription(Data sysvar, string descr)
        {
            return descr;
        }

        /// <summary>
        /// Names of the text style records of the working database, read only, with empty names
        /// skipped.
        /// </summary>
        public static string[] GetTextStyleValues(Data sysvar)
        {
            List<string> tstlist = new List<string>();

            using (var tr = Teigha.DatabaseServices.HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                TextStyleTable tst_table = tr.GetObject(Teigha.DatabaseServices.HostApplicationServices.WorkingDatabase.TextStyleTableId, OpenMode.ForRead) as TextStyleTable;
                if (tst_table != null)
                {
                    foreach (ObjectId tst_id in tst_table)
                    {
                        TextStyleTableRecord tstr = tr.GetObject(tst_id, OpenMode.ForRead) as TextStyleTableRecord;
                        if (tstr.Name != "")
                            tstlist.Add(tstr.Name);
                    }
                }
            }
            return tstlist.ToArray();
        }

        public static string[] GetTextStyleDescriptions(Data sysvar)
        {
            List<string> descrs = new List<string>();
            string[] vals = GetTextStyleValues(sysvar);
            foreach (string val in vals)
            {
                descrs.Add(GetTextStyleDescriptionByValue(sysvar, val));
            }
            return descrs.ToArray();
        }

        /// <summary>
        /// Maps a resource key to the stored style name it describes. The description methods look
        /// the key up in SystemVariableLocalization.ResourceManager and fall back to the raw text
        /// when the resource is missing or empty.
        /// </summary>
        private static Dictionary<string, string> DictMLineStyle = new Dictionary<string, string>()
        {
            { "MLineStyle_Standard", "STANDARD" }
        };

        /// <summary>
        /// Compared without case: Standard, STANDARD and standard all get the localized
        /// MLineStyle_Standard text when that resource exists; other names are shown as they are.
        /// </summary>
        public static string GetMLineStyleDescriptionByValue(Data sysvar, string value)
        {
            string strres;
            string val = value.ToUpper();
            foreach (var pair in DictMLineStyle)
            {
                if (pair.Value.ToUpper() == val)
                {
                    string type_descr = SystemVariableLocalization.ResourceManager.GetString(pair.Key);
                    if (type_descr != null && type_descr != "")
                        return type_descr;
                }
            }
            strres = value;
            return strres;
        }

        /// <summary>
        /// Compares the localized text, or the stored name when there is no resource, exactly with
        /// the description. A match returns the table's upper-case STANDARD, so a style stored as
        /// Standard comes back in upper case; other descriptions are returned unchanged.
        /// </summary>
        public static string GetMLineStyleValueByDescription(Data sysvar, string descr)
        {
            string strres = "";

            foreach (var pair in DictMLineStyle)
            {
                string type_descr = SystemVariableLocalization.ResourceManager.GetString(pair.Key);
                if (type_descr == null || type_descr == "")
                    type_descr = pair.Value;
                if (type_descr == descr)
                    return pair.Value;
            }
            strres = descr;
            return strres;
        }

        /// <summary>
        /// Collects the keys of the ACAD_MLINESTYLE dictionary held in the named-objects
        /// dictionary. The named-objects dictionary is scanned entry by entry for that key, and
        /// empty keys are skipped.
        /// </summary>
        public static string[] GetMLineStyleValues(Data sysvar)
        {
            List<string> mlstlist = new List<string>();

            using (Teigha.DatabaseServices.Transaction tr = Teigha.DatabaseServices.HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                DBDictionary namedobjs = tr.GetObject(Teigha.DatabaseServices.HostApplicationServices.WorkingDatabase.NamedObjectsDictionaryId, OpenMode.ForRead) as DBDictionary;
                // Contains guards the scan, so a drawing without this dictionary gives an empty
                // list.
                if (namedobjs.Contains("ACAD_MLINESTYLE"))
                {
                    foreach (DBDictionaryEntry entry in namedobjs)
                    {
                        if (entry.Key == "ACAD_MLINESTYLE")
                        {
                            DBDictionary mlstyles = (DBDictionary)tr.GetObject(entry.Value, OpenMode.ForRead);
                            foreach (DBDictionaryEntry item in mlstyles)
                            {
                                if (item.Key != "")
                                    mlstlist.Add(item.Key);
                            }
                        }
                    }
                }
            }
            return mlstlist.ToArray();
        }

        public static string[] GetMLineStyleDescriptions(Data sysvar)
        {
            List<string> descrs = new List<string>();
            string[] vals = GetMLineStyleValues(sysvar);
            foreach (string val in vals)
            {
                descrs.Add(GetMLineStyleDescriptionByValue(sysvar, val));
            }
            return descrs.ToArray();
        }

        public static string GetTableStyleDescriptionByValue(Data sysvar, string value)
        {
            return value;
        }

        public static string GetTableStyleValueByDescription(Data sysvar, string descr)
        {
            return descr;
        }

        /// <summary>
        /// Same scheme as GetMLineStyleValues, for the ACAD_TABLESTYLE dictionary.
        /// </summary>
        public static string[] GetTableStyleValues(Data sysvar)
        {
            List<string> tststlist = new List<string>();

            using (Teigha.DatabaseServices.Transaction tr = Teigha.DatabaseServices.HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                DBDictionary namedobjs = tr.GetObject(Teigha.DatabaseServices.HostApplicationServices.WorkingDatabase.NamedObjectsDictionaryId, OpenMode.ForRead) as DBDictionary;
                if (namedobjs.Contains("ACAD_TABLESTYLE"))
                {
                    foreach (DBDictionaryEntry entry in namedobjs)
                    {
                        if (entry.Key == "ACAD_TABLESTYLE")
                        {
                            DBDictionary tststyles = (DBDictionary)tr.GetObject(entry.Value, OpenMode.ForRead);
                            foreach (DBDictionaryEntry tststyle in tststyles)
                            {
                                if (tststyle.Key != "")
                                    tststlist.Add(tststyle.Key);
                            }
                        }
                    }
                }
            }
            return tststlist.ToArray();
        }

        public static string[] GetTableStyleDescriptions(Data sysvar)
        {
            List<string> descrs = new List<string>();
            string[] vals = GetTableStyleValues(sysvar);
            foreach (string val in vals)
            {
                descrs.Add(GetTableStyleDescriptionByValue(sysvar, val));
            }
            return descrs.ToArray();
        }

        /// <summary>
        /// Same resource mapping as DictMLineStyle, for multileader styles.
        /// </summary>
        private static Dictionary<string, string> DictMLeaderStyle = new Dictionary<string, string>()
        {
            { "MLeaderStyle_Standard", "STANDARD" }
        };

        /// <summary>
        /// Compared without case, like GetMLineStyleDescriptionByValue.
        /// </summary>
        public static string GetMLeaderStyleDescriptionByValue(Data sysvar, string value)
        {
            string strres;
            string val = value.ToUpper();
            foreach (var pair in DictMLeaderStyle)
            {
                if (pair.Value.ToUpper() == val)
                {
                    string type_descr = SystemVariableLocalization.ResourceManager.GetString(pair.Key);
                    if (type_descr != null && type_descr != "")
                        return type_descr;
                }
            }
            strres = value;
            return strres;
        }

        /// <summary>
        /// The localized text gives STANDARD; any other text is returned unchanged.
        /// </summary>
        public static string GetMLeaderStyleValueByDescription(Data sysvar, string descr)
        {
            string strres = "";

            foreach (var pair in DictMLeaderStyle)
            {
                string type_descr = SystemVariableLocalization.ResourceManager.GetString(pair.Key);
                if (type_descr == null || type_descr == "")
                    type_descr = pair.Value;
                if (type_descr == descr)
                    return pair.Value;
            }
            strres = descr;
            return strres;
        }

        /// <summary>
        /// Same scheme as GetMLineStyleValues, for the ACAD_MLEADERSTYLE dictionary.
        /// </summary>
        public static string[] GetMLeaderStyleValues(Data sysvar)
        {
            List<string> mlstlist = new List<string>();

            using (Teigha.DatabaseServices.Transaction tr = Teigha.DatabaseServices.HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                DBDictionary namedobjs = tr.GetObject(Teigha.DatabaseServices.HostApplicationServices.WorkingDatabase.NamedObjectsDictionaryId, OpenMode.ForRead) as DBDictionary;
                if (namedobjs.Contains("ACAD_MLEADERSTYLE"))
                {
                    foreach (DBDictionaryEntry entry in namedobjs)
                    {
                        if (entry.Key == "ACAD_MLEADERSTYLE")
                        {
                            DBDictionary mlstyles = (DBDictionary)tr.GetObject(entry.Value, OpenMode.ForRead);
                            foreach (DBDictionaryEntry item in mlstyles)
                            {
                                if (item.Key != "")
                                    mlstlist.Add(item.Key);
                            }
                        }
                    }
                }
            }
            return mlstlist.ToArray();
        }

        public static string[] GetMLeaderStyleDescriptions(Data sysvar)
        {
            List<string> descrs = new List<string>();
            string[] vals = GetMLeaderStyleValues(sysvar);
            foreach (string val in vals)
            {
                descrs.Add(GetMLeaderStyleDescriptionByValue(sysvar, val));
            }
            return descrs.ToArray();
        }

        public static string GetDetailViewStyleDescriptionByValue(Data sysvar, string value)
        {
            return value;
        }

        public static string GetDetailViewStyleValueByDescription(Data sysvar, string descr)
        {
            return descr;
        }

        /// <summary>
        /// Same scheme, for the ACAD_DETAILVIEWSTYLE dictionary.
        /// </summary>
        public static string[] GetDetailViewStyleValues(Data sysvar)
        {
            List<string> mlstlist = new List<string>();

            using (Teigha.DatabaseServices.Transaction tr = Teigha.DatabaseServices.HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                DBDictionary namedobjs = tr.GetObject(Teigha.DatabaseServices.HostApplicationServices.WorkingDatabase.NamedObjectsDictionaryId, OpenMode.ForRead) as DBDictionary;
                if (namedobjs.Contains("ACAD_DETAILVIEWSTYLE"))
                {
                    foreach (DBDictionaryEntry entry in namedobjs)
                    {
                        if (entry.Key == "ACAD_DETAILVIEWSTYLE")
                        {
                            DBDictionary mlstyles = (DBDictionary)tr.GetObject(entry.Value, OpenMode.ForRead);
                            foreach (DBDictionaryEntry item in mlstyles)
                            {
                                if (item.Key != "")
                                    mlstlist.Add(item.Key);
                            }
                        }
                    }
                }
            }
            return mlstlist.ToArray();
        }

        public static string[] GetDetailViewStyleDescriptions(Data sysvar)
        {
            List<string> descrs = new List<string>();
            string[] vals = GetDetailViewStyleValues(sysvar);
            foreach (string val in vals)
            {
                descrs.Add(GetDetailViewStyleDescriptionByValue(sysvar, val));
            }
            return descrs.ToArray();
        }

        /// <summary>
        /// Resource keys for the fixed plot style values. ByColor is also put at the head of
        /// GetPlotStyleValues, before the names from the drawing.
        /// </summary>
        private static Dictionary<string, string> DictPlotStyle = new Dictionary<string, string>()
        {
            { "By_Color", "ByColor" },
            { "PlotStyle_Normal", "Normal" },
            { "By_Layer", "ByLayer" },
            { "By_Block", "ByBlock" },
            { "User_Defined", "User Defined" }
        };

        /// <summary>
        /// Compared with case: only the exact stored spelling, for example ByColor, gets localized
        /// text; bycolor is shown as it is.
        /// </summary>
        public static string GetPlotStyleDescriptionByValue(Data sysvar, string value)
        {
            string strres;
            foreach (var pair in DictPlotStyle)
            {
                if (pair.Value == value)
                {
                    string type_descr = SystemVariableLocalization.ResourceManager.GetString(pair.Key);
                    if (type_descr != null && type_descr != "")
                        return type_descr;
                }
            }
            strres = value;
            return strres;
        }

        /// <summary>
        /// Exact match on the localized text, or on the stored value when the resource is missing;
        /// unmatched text is taken as a plot style name.
        /// </summary>
        public static string GetPlotStyleValueByDescription(Data sysvar, string descr)
        {
            string strres = "";

            foreach (var pair in DictPlotStyle)
            {
                string type_descr = SystemVariableLocalization.ResourceManager.GetString(pair.Key);
                if (type_descr == null || type_descr == "")
                    type_descr = pair.Value;
                if (type_descr == descr)
                    return pair.Value;
            }
            strres = descr;
            return strres;
        }

        /// <summary>
        /// ByColor first, then every non-empty key of the working database's plot style name
        /// dictionary, which is opened directly by its ID.
        /// </summary>
        public static string[] GetPlotStyleValues(Data sysvar)
        {
            List<string> pslist = new List<string>();

            pslist.Add("ByColor");

            using (Teigha.DatabaseServices.Transaction tr = Teigha.DatabaseServices.HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                DBDictionary psdict = (DBDictionary)tr.GetObject(Teigha.DatabaseServices.HostApplicationServices.WorkingDatabase.PlotStyleNameDictionaryId, OpenMode.ForRead);
                foreach (DBDictionaryEntry item in psdict)
                {
                    if (item.Key != "")
                        pslist.Add(item.Key);
                }
            }
            return pslist.ToArray();
        }

        public static string[] GetPlotStyleDescriptions(Data sysvar)
        {
            List<string> descrs = new List<string>();
            string[] vals = GetPlotStyleValues(sysvar);
            foreach (string val in vals)
            {
                descrs.Add(GetPlotStyleDescriptionByValue(sysvar, val));
            }
            return descrs.ToArray();
        }

        public static string GetSectionViewStyleDescriptionByValue(Data sysvar, string value)
        {
            return value;
        }

        public static string GetSectionViewStyleValueByDescription(Data sysvar, string descr)
        {
            return descr;
        }

        /// <summary>
        /// Same scheme as GetMLineStyleValues, for the ACAD_SECTIONVIEWSTYLE dictionary.
        /// </summary>
        public static string[] GetSectionViewStyleValues(Data sysvar)
        {
            List<string> svslist = new List<string>();

            using (Teigha.DatabaseServices.Transaction tr = Teigha.DatabaseServices.HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                DBDictionary namedobjs = tr.GetObject(Teigha.DatabaseServices.HostApplicationServices.WorkingDatabase.NamedObjectsDictionaryId, OpenMode.ForRead) as DBDictionary;
                if (namedobjs.Contains("ACAD_SECTIONVIEWSTYLE"))
                {
                    foreach (DBDictionaryEntry entry in namedobjs)
                    {
                        if (entry.Key == "ACAD_SECTIONVIEWSTYLE")
                        {
                            DBDictionary svstyles = (DBDictionary)tr.GetObject(entry.Value, OpenMode.ForRead);
                            foreach (DBDictionaryEntry item in svstyles)
                            {
                                if (item.Key != "")
                                    svslist.Add(item.Key);
                            }
                        }
                    }
                }
            }
            return svslist.ToArray();
        }

        public static string[] GetSectionViewStyleDescriptions(Data sysvar)
        {
            List<string> descrs = new List<string>();
            string[] vals = GetSectionViewStyleValues(sysvar);
            foreach (string val in vals)
            {
                descrs.Add(GetSectionViewStyleDescriptionByValue(sysvar, val));
            }
            return descrs.ToArray();
        }

        /// <summary>
        /// Resource keys for ByLayer, ByBlock and Global; any other material is shown by its own
        /// name.
        /// </summary>
        private static Dictionary<string, string> DictMaterial = new Dictionary<string, string>()
        {
            { "By_Layer", "ByLayer" },
            { "By_Block", "ByBlock" },
            { "Material_Global", "Global" }
        };

        /// <summary>
        /// Exact, case-sensitive match on the stored value.
        /// </summary>
        public static string GetMaterialDescriptionByValue(Data sysvar, string value)
        {
            foreach (var pair in DictMaterial)
            {
                if (pair.Value == value)
                {
                    string type_descr = SystemVariableLocalization.ResourceManager.GetString(pair.Key);
                    if (type_descr != null && type_descr != "")
                        return type_descr;
                }
            }

            return value;
        }

        /// <summary>
        /// A resource text that is missing is replaced by the stored value before comparing, so
        /// ByLayer typed as is still maps back.
        /// </summary>
        public static string GetMaterialValueByDescription(Data sysvar, string descr)
        {
            string strres = "";

            foreach (var pair in DictMaterial)
            {
                string type_descr = SystemVariableLocalization.ResourceManager.GetString(pair.Key);
                if (type_descr == null || type_descr == "")
                    type_descr = pair.Value;
                if (type_descr == descr)
                    return pair.Value;
            }

            strres = descr;
            return strres;
        }

        /// <summary>
        /// Same scheme as GetMLineStyleValues, for the ACAD_MATERIAL dictionary.
        /// </summary>
        public static string[] GetMaterialValues(Data sysvar)
        {
            List<string> matlist = new List<string>();

            using (Teigha.DatabaseServices.Transaction tr = Teigha.DatabaseServices.HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                DBDictionary namedobjs = tr.GetObject(Teigha.DatabaseServices.HostApplicationServices.WorkingDatabase.NamedObjectsDictionaryId, OpenMode.ForRead) as DBDictionary;
                if (namedobjs.Contains("ACAD_MATERIAL"))
                {
                    foreach (DBDictionaryEntry entry in namedobjs)
                    {
                        if (entry.Key == "ACAD_MATERIAL")
                        {
                            DBDictionary materials = (DBDictionary)tr.GetObject(entry.Value, OpenMode.ForRead);
                            foreach (DBDictionaryEntry item in materials)
                            {
                                if (item.Key != "")
                                    matlist.Add(item.Key);
                            }
                        }
                    }
                }
            }
            return matlist.ToArray();
        }

        public static string[] GetMaterialDescriptions(Data sysvar)
        {
            List<string> descrs = new List<string>();
            string[] vals = GetMaterialValues(sysvar);
            foreach (string val in vals)
            {
                descrs.Add(GetMaterialDescriptionByValue(sysvar, val));
            }
            return descrs.ToArray();
        }

        public static string GetLayoutDescriptionByValue(Data sysvar, string value)
        {
            return value;
        }

        public static string GetLayoutValueByDescription(Data sysvar, string descr)
        {
            return descr;
        }

        /// <summary>
        /// Same scheme, for the ACAD_LAYOUT dictionary.
        /// </summary>
        public static string[] GetLayoutValues(Data sysvar)
        {
            List<string> laylist = new List<string>();

            using (Teigha.DatabaseServices.Transaction tr = Teigha.DatabaseServices.HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                DBDictionary namedobjs = tr.GetObject(Teigha.DatabaseServices.HostApplicationServices.WorkingDatabase.NamedObjectsDictionaryId, OpenMode.ForRead) as DBDictionary;
                if (namedobjs.Contains("ACAD_LAYOUT"))
                {
                    foreach (DBDictionaryEntry entry in namedobjs)
                    {
                        if (entry.Key == "ACAD_LAYOUT")
                        {
                            DBDictionary layouts = (DBDictionary)tr.GetObject(entry.Value, OpenMode.ForRead);
                            foreach (DBDictionaryEntry item in layouts)
                            {
                                if (item.Key != "")
                                    laylist.Add(item.Key);
                            }
                        }
                    }
                }
            }
            return laylist.ToArray();
        }

        public static string[] GetLayoutDescriptions(Data sysvar)
        {
            List<string> descrs = new List<string>();
            string[] vals = GetLayoutValues(sysvar);
            foreach (string val in vals)
            {
                descrs.Add(GetLayoutDescriptionByValue(sysvar, val));
            }
            return descrs.ToArray();
        }

        /// <summary>
        /// Resource keys for visual style names. The first entry pairs VisualStyle_None with the
        /// empty entry that GetVisualStyleValues puts at the head of its list. Matching is exact,
        /// including spaces and case, as in 3D Hidden.
        /// </summary>
        private static Dictionary<string, string> DictVisualStyle = new Dictionary<string, string>()
        {
            { "VisualStyle_None", "" },
            { "VisualStyle_2DWireframe", "2dWireframe" },
            { "VisualStyle_3DHidden", "3D Hidden" },
            { "VisualStyle_3DWireframe", "3dWireframe" },
            { "VisualStyle_ColorChange", "ColorChange" },
            { "VisualStyle_FlatWithEdges", "FlatWithEdges" },
            { "VisualStyle_GouraudWithEdges", "GouraudWithEdges" },
            { "VisualStyle_JitterOff", "JitterOff" },
            { "VisualStyle_OverhangOff", "OverhangOff" },
            { "VisualStyle_EdgeColorOff", "EdgeColorOff" },
            { "VisualStyle_Basic", "Basic" },
            { "VisualStyle_Brighten", "Brighten" },
            { "VisualStyle_Conceptual", "Conceptual" },
            { "VisualStyle_Dim", "Dim" },
            { "VisualStyle_Facepattern", "Facepattern" },
            { "VisualStyle_Flat", "Flat" },
            { "VisualStyle_Gouraud", "Gouraud" },
            { "VisualStyle_Linepattern", "Linepattern" },
            { "VisualStyle_Realistic", "Realistic" },
            { "VisualStyle_Thicken", "Thicken" },
            { "VisualStyle_Wireframe", "Wireframe" },
            { "VisualStyle_Hidden", "Hidden" },
            { "VisualStyle_ShadesOfGray", "Shades of Gray" },
            { "VisualStyle_Sketchy", "Sketchy" },
            { "VisualStyle_X_Ray", "X-Ray" },
            { "VisualStyle_ShadedWithEdges", "Shaded with edges" },
            { "VisualStyle_Shaded", "Shaded" }
        };

        /// <summary>
        /// A name not in the table, such as a user-defined style, is shown as it is.
        /// </summary>
        public static string GetVisualStyleDescriptionByValue(Data sysvar, string value)
        {
            foreach (var pair in DictVisualStyle)
            {
                if (pair.Value == value)
                {
                    string type_descr = SystemVariableLocalization.ResourceManager.GetString(pair.Key);
                    if (type_descr != null && type_descr != "")
                        return type_descr;
                }
            }
            return value;
        }

        /// <summary>
        /// When a resource is missing, the stored value itself is compared, so an empty description
        /// maps to the empty entry.
        /// </summary>
        public static string GetVisualStyleValueByDescription(Data sysvar, string descr)
        {
            string strres = "";

            foreach (var pair in DictVisualStyle)
            {
                string type_descr = SystemVariableLocalization.ResourceManager.GetString(pair.Key);
                if (type_descr == null || type_descr == "")
                    type_descr = pair.Value;
                if (type_descr == descr)
                    return pair.Value;
            }

            strres = descr;
            return strres;
        }

        /// <summary>
        /// Same scheme as GetMLineStyleValues, for the ACAD_VISUALSTYLE dictionary.
        /// </summary>
        public static string[] GetVisualStyleValues(Data sysvar)
        {
            List<string> vslist = new List<string>();

            // The empty entry is listed first, described through VisualStyle_None, ahead of the
            // drawing's styles.
            vslist.Add("");

            using (Teigha.DatabaseServices.Transaction tr = Teigha.DatabaseServices.HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                DBDictionary namedobjs = tr.GetObject(Teigha.DatabaseServices.HostApplicationServices.WorkingDatabase.NamedObjectsDictionaryId, OpenMode.ForRead) as DBDictionary;
                if (namedobjs.Contains("ACAD_VISUALSTYLE"))
                {
                    foreach (DBDictionaryEntry entry in namedobjs)
                    {
                        if (entry.Key == "ACAD_VISUALSTYLE")
                        {
                            DBDictionary blocks = (DBDictionary)tr.GetObject(entry.Value, OpenMode.ForRead);
                            foreach (DBDictionaryEntry item in blocks)
                            {
                                if (item.Key != "")
                                    vslist.Add(item.Key);
                            }
                        }
                    }
                }
            }
            return vslist.ToArray();
        }

        public static string[] GetVisualStyleDescriptions(Data sysvar)
        {
            List<string> descrs = new List<string>();
            string[] vals = GetVisualStyleValues(sysvar);
            foreach (string val in vals)
            {
                descrs.Add(GetVisualStyleDescriptionByValue(sysvar, val));
            }
            return descrs.ToArray();
        }

        /// <summary>
        /// One entry pairing the resource key Default with the dot, which GetBlockValues and
        /// GetUCSValues list first.
        /// </summary>
        private static Dictionary<string, string> DictBlock = new Dictionary<string, string>()
        {
            { "Default", "." }
        };

        /// <summary>
        /// The dot is shown quoted with the localized Default text, or the key Default itself when
        /// the resource is missing, in the form '.' - text. Other values are block names and are
        /// shown as they are.
        /// </summary>
        public static string GetBlockDescriptionByValue(Data sysvar, string value)
        {
            foreach (var pair in DictBlock)
            {
                if (pair.Value == value)
                {
                    string type_descr = SystemVariableLocalization.ResourceManager.GetString(pair.Key);
                    if (type_descr == null || type_descr == "")
                        type_descr = pair.Key;
                    if (value == ".")
                        value = "'.'";
                    return value + " - " + type_descr;
                }
            }
            return value;
        }

        /// <summary>
        /// Builds the same '.' - text string and compares it exactly, so only the output of
        /// GetBlockDescriptionByValue maps back to the dot.
        /// </summary>
        public static string GetBlockValueByDescription(Data sysvar, string descr)
        {
            string strres = "";

            foreach (var pair in DictBlock)
            {
                string type_descr = SystemVariableLocalization.ResourceManager.GetString(pair.Key);
                if (type_descr == null || type_descr == "")
                    type_descr = pair.Key;
                string type_value = pair.Value;
                if (type_value == ".")
                    type_value = "'.'";
                type_descr = type_value + " - " + type_descr;
                if (type_descr == descr)
                    return pair.Value;
            }

            strres = descr;
            return strres;
        }

        /// <summary>
        /// The dot first, then every non-empty record name in the block table of the working
        /// database.
        /// </summary>
        public static string[] GetBlockValues(Data sysvar)
        {
            List<string> blklist = new List<string>();

            blklist.Add(".");

            using (var tr = Teigha.DatabaseServices.HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                BlockTable blck_table = (BlockTable)tr.GetObject(Teigha.DatabaseServices.HostApplicationServices.WorkingDatabase.BlockTableId, OpenMode.ForRead);
                if (blck_table != null)
                {
                    foreach (ObjectId blck_id in blck_table)
                    {
                        BlockTableRecord blcktr = tr.GetObject(blck_id, OpenMode.ForRead) as BlockTableRecord;
                        if (blcktr.Name != "")
                            blklist.Add(blcktr.Name);
                    }
                }
            }
            return blklist.ToArray();
        }

        public static string[] GetBlockDescriptions(Data sysvar)
        {
            List<string> descrs = new List<string>();
            string[] vals = GetBlockValues(sysvar);
            foreach (string val in vals)
            {
                descrs.Add(GetBlockDescriptionByValue(sysvar, val));
            }
            return descrs.ToArray();
        }

        /// <summary>
        /// Same scheme as DictBlock, for UCS values.
        /// </summary>
        private static Dictionary<string, string> DictUCS = new Dictionary<string, string>()
        {
            { "Default", "." }
        };

        /// <summary>
        /// Decorates the dot like GetBlockDescriptionByValue; UCS names are shown as they are.
        /// </summary>
        public static string GetUCSDescriptionByValue(Data sysvar, string value)
        {
            foreach (var pair in DictUCS)
            {
                if (pair.Value == value)
                {
                    string type_descr = SystemVariableLocalization.ResourceManager.GetString(pair.Key);
                    if (type_descr == null || type_descr == "")
                        type_descr = pair.Key;
                    if (value == ".")
                        value = "'.'";
                    return value + " - " + type_descr;
                }
            }
            return value;
        }

        /// <summary>
        /// Only the exact decorated text maps back to the dot.
        /// </summary>
        public static string GetUCSValueByDescription(Data sysvar, string descr)
        {
            string strres = "";

            foreach (var pair in DictUCS)
            {
                string type_descr = SystemVariableLocalization.ResourceManager.GetString(pair.Key);
                if (type_descr == null || type_descr == "")
                    type_descr = pair.Key;
                string type_value = pair.Value;
                if (type_value == ".")
                    type_value = "'.'";
                type_descr = type_value + " - " + type_descr;
                if (type_descr == descr)
                    return pair.Value;
            }

            strres = descr;
            return strres;
        }

        /// <summary>
        /// The dot first, then the non-empty names of the UCS table records.
        /// </summary>
        public static string[] GetUCSValues(Data sysvar)
        {
            List<string> ucslist = new List<string>();

            ucslist.Add(".");

            using (var tr = Teigha.DatabaseServices.HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                UcsTable ucs_table = (UcsTable)tr.GetObject(Teigha.DatabaseServices.HostApplicationServices.WorkingDatabase.UcsTableId, OpenMode.ForRead);
                if (ucs_table != null)
                {
                    foreach (ObjectId ucs_id in ucs_table)
                    {
                        UcsTableRecord ucstr = tr.GetObject(ucs_id, OpenMode.ForRead) as UcsTableRecord;
                        if (ucstr.Name != "")
                            ucslist.Add(ucstr.Name);
                    }
                }
            }
            return ucslist.ToArray();
        }

        public static string[] GetUCSDescriptions(Data sysvar)
        {
            List<string> descrs = new List<string>();
            string[] vals = GetUCSValues(sysvar);
            foreach (string val in vals)
            {
                descrs.Add(GetUCSDescriptionByValue(sysvar, val));
            }
            return descrs.ToArray();
        }

        /// <summary>
        /// The one fixed viewport value is 1, described by the Viewport_PaperSpaceViewport
        /// resource.
        /// </summary>
        private static Dictionary<string, string> DictViewport = new Dictionary<string, string>()
        {
            { "Viewport_PaperSpaceViewport", "1" }
        };

        /// <summary>
        /// Exact match on 1; other viewport numbers are shown as they are.
        /// </summary>
        public static string GetViewportDescriptionByValue(Data sysvar, string value)
        {
            foreach (var pair in DictViewport)
            {
                if (pair.Value == value)
                {
                    string type_descr = SystemVariableLocalization.ResourceManager.GetString(pair.Key);
                    if (type_descr != null && type_descr != "")
                        return type_descr;
                }
            }
            return value;
        }

        public static string GetViewportValueByDescription(Data sysvar, string descr)
        {
            string strres = "";

            foreach (var pair in DictViewport)
            {
                string type_descr = SystemVariableLocalization.ResourceManager.GetString(pair.Key);
                if (type_descr == null || type_descr == "")
                    type_descr = pair.Value;
                if (type_descr == descr)
                    return pair.Value;
            }

            strres = descr;
            return strres;
        }

        /// <summary>
        /// Lists viewport numbers. When model space is the current space, the numbers are a counter
        /// from 2, one per viewport table record, and the records' own data is not used. Otherwise
        /// the viewports of the layout that owns the paper space block are listed by their Number.
        /// </summary>
        public static string[] GetViewportValues(Data sysvar)
        {
            List<string> viewportlist = new List<string>();

            using (var tr = Teigha.DatabaseServices.HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                // The model space block ID from SymbolUtilityServices is compared with
                // CurrentSpaceId to choose the branch.
                if (Teigha.DatabaseServices.SymbolUtilityServices.GetBlockModelSpaceId(Teigha.DatabaseServices.HostApplicationServices.WorkingDatabase) == Teigha.DatabaseServices.HostApplicationServices.WorkingDatabase.CurrentSpaceId)
                {
                    ViewportTable viewport_table = (ViewportTable)tr.GetObject(Teigha.DatabaseServices.HostApplicationServices.WorkingDatabase.ViewportTableId, OpenMode.ForRead);
                    if (viewport_table != null)
                    {
                        // With three viewport table records, the list is 2, 3, 4.
                        int i = 2;
                        foreach (ObjectId view_id in viewport_table)
                        {
                            ViewportTableRecord vptr = tr.GetObject(view_id, OpenMode.ForRead) as ViewportTableRecord;
                            viewportlist.Add(i.ToString());
                            i++;
                        }
                    }
                }
                else
                {
                    BlockTableRecord curbtr = (BlockTableRecord)tr.GetObject(Teigha.DatabaseServices.SymbolUtilityServices.GetBlockPaperSpaceId(Teigha.DatabaseServices.HostApplicationServices.WorkingDatabase), OpenMode.ForRead);
                    if (curbtr != null)
                    {
                        Layout clyt = (Layout)tr.GetObject(curbtr.LayoutId, OpenMode.ForRead);
                        if (clyt != null)
                        {
                            foreach (ObjectId viewportid in clyt.GetViewports())
                            {
                                Viewport vp = tr.GetObject(viewportid, OpenMode.ForRead) as Viewport;
                                viewportlist.Add(vp.Number.ToString());
                            }
                        }
                    }
                }
            }
            return viewportlist.ToArray();
        }

        /// <summary>
        /// Descriptions in GetViewportValues order. Only a viewport numbered 1 gets the resource
        /// text, and the model space branch never produces 1.
        /// </summary>
        public static string[] GetViewportDescriptions(Data sysvar)
        {
            List<string> descrs = new List<string>();
            string[] vals = GetViewportValues(sysvar);
            foreach (string val in vals)
            {
                descrs.Add(GetViewportDescriptionByValue(sysvar, val));
            }
            return descrs.ToArray();
        }

        /// <summary>
        /// Describes a zero suppression value as two two-bit fields. Bits 0 and 1 pick one of
        /// descriptions 0 to 3, bits 2 and 3 one of descriptions 4 to 7; higher bits are ignored.
        /// For 6: 6 &amp; 3 is 2 and (6 &gt;&gt; 2) &amp; 3 is 1, so the text is 6: then
        /// description 2, ' | ' and description 5. The description list must reach the chosen
        /// index, or an IndexOutOfRangeException follows; non-numeric text is returned unchanged.
        /// </summary>
        public static string GetZeroSuppressionDescriptionByValue(Data sysvar, string value)
        {
            string strres;

            int bits;
            if (!int.TryParse(value, out bits)) return value;
            string[] opt = GetZeroSuppressionDescriptions(sysvar);
            strres = opt[(bits & 3)];
            strres += " | ";
            strres += opt[((bits >> 2) & 3) + 4];
            strres = bits.ToString() + ": " + strres;
            return strres;
        }

        /// <summary>
        /// Rebuilds the number by OR-ing the values whose description appears anywhere in the text.
        /// Matching is by substring, so a description contained in another matched one adds its
        /// value too. Entries past the end of the value list, or whose value does not parse as int,
        /// are skipped. A text holding the descriptions of 2 and 4 gives 6; with no lists the
        /// result is 0.
        /// </summary>
        public static string GetZeroSuppressionValueByDescription(Data sysvar, string descr)
        {
            int strres = 0;
            string[] vals = sysvar.AvailableValuesDescrList;
            object[] vars = sysvar.AvailableValues;

            if (vals != null && vars != null)
            {
                for (int i = 0; i < vals.Length; i++)
                {
                    int j;
                    if (descr.Contains(vals[i]) && (i < vars.Length) && int.TryParse(vars[i].ToString(), out j))
                    {
                        strres |= j;
                    }
                }
            }

            return strres.ToString();
        }

        /// <summary>
        /// The stored allowed values as strings, or an empty array when there are none.
        /// </summary>
        public static string[] GetZeroSuppressionValues(Data sysvar)
        {
            List<string> vals = new List<string>();

            object[] objs = sysvar.AvailableValues;
            if (objs != null)
                foreach (var obj in objs)
                {
                    vals.Add(obj.ToString());
                }
            return vals.ToArray();
        }

        /// <summary>
        /// Copy of the stored description list, empty when there is none;
        /// GetZeroSuppressionDescriptionByValue indexes into it.
        /// </summary>
        public static string[] GetZeroSuppressionDescriptions(Data sysvar)
        {
            List<string> descrs = new List<string>();

            string[] strs = sysvar.AvailableValuesDescrList;
            if (strs != null)
                foreach (var str in strs)
                {
                    descrs.Add(str);
                }
            return descrs.ToArray();
        }

        /// <summary>
        /// Formats a date-time value as yyyy.MM.dd HH:mm:ss.fff. The text is tried first as digits
        /// for year, month and day, then a dot or comma, then a time with optional seconds and at
        /// most one fraction digit. Next comes the same with a single seconds digit, and last a
        /// plain number. Text that fits none of these is returned unchanged.
        /// </summary>
        public static string GetDateTimeDescriptionByValue(Data sysvar, string value)
        {
            string strres = "";

            string[] format1 = new string[] { "yyyyMMdd.HHmmssF", "yyyyMMdd,HHmmssF", "yyyyMMdd.HHmm", "yyyyMMdd,HHmm" };
            // format2 covers five digits after the separator; the fifth digit is a tens-of-seconds
            // digit.
            string[] format2 = new string[] { "yyyyMMdd.HHmms", "yyyyMMdd,HHmms" };
            DateTime dt;

            if (DateTime.TryParseExact(value, format1, CultureInfo.CreateSpecificCulture("en-US"), DateTimeStyles.None, out dt))
                strres = dt.ToString("yyyy.MM.dd HH:mm:ss.fff");
            else if (DateTime.TryParseExact(value, format2, CultureInfo.CreateSpecificCulture("en-US"), DateTimeStyles.None, out dt))
            {
                // Adds nine times the parsed second, which turns s into 10 * s: a digit of 4 gives
                // 4 + 36 = 40 seconds. A digit of 9 gives 90 seconds, which AddSeconds carries
                // into the next minute.
                int ni1 = (dt.Second * 10) - dt.Second;
                dt = dt.AddSeconds(ni1);
                strres = dt.ToString("yyyy.MM.dd HH:mm:ss.fff");
            }
            else
            {
                // Text that fits no pattern, including times with two or more fraction digits, is
                // tried as a number.
                double x;
                if (DoubleTryParse(value, out x))
                {
                    // A fixed offset is subtracted before DateTime.FromOADate, which reads its
                    // argument as days with the time of day in the fraction. FromOADate throws
                    // ArgumentException outside its range, and the catch then returns the input
                    // text.
                    x -= 2415019.0;
                    try
                    {
                        dt = DateTime.FromOADate(x);
                        strres = dt.ToString("yyyy.MM.dd HH:mm:ss.fff");
                    }
                    catch
                    {
                        strres = value;
                    }
                }
                else
                    strres = value;
            }
            return strres;
        }

        /// <summary>
        /// Reads the text as a double, scales it by 10^12 and hands it to DateTime.FromBinary: 0.5
        /// becomes 500000000000. Non-numeric text is returned unchanged.
        /// </summary>
        public static string GetTicksDescriptionByValue(Data sysvar, string value)
        {
            string strres = "";

            double x;
            if (DoubleTryParse(value, out x))
            {
                // The cast to long drops any remaining fraction. FromBinary throws
                // ArgumentException for values outside the DateTime range, and this method does
                // not catch it.
                strres = DateTime.FromBinary((long)(x * 1000000000000)).ToString("yyyy.MM.dd HH:mm:ss.FFFFFFF");
            }
            else
                strres = value;

            return strres;
        }

        /// <summary>
        /// Parses through GetValueObject, which follows the variable's own primary type, and writes
        /// the coordinates with DoubleToString. If the result is not a Point2d, or parsing throws,
        /// the input is returned unchanged.
        /// </summary>
        public static string GetPoint2dDescriptionByValue(Data sysvar, string value)
        {
            string strres = "";

            try
            {
                object val = GetValueObject(sysvar, value);
                if (val != null && val is Point2d)
                {
                    Point2d pt2d = (Point2d)val;
                    strres = "(" + DoubleToString(pt2d.X) + "," + DoubleToString(pt2d.Y) + ")";
                }
                else
                    strres = value;
            }
            catch
            {
                strres = value;
            }

            return strres;
        }

        /// <summary>
        /// The description is already the (x,y) text that GetValueObject parses, so nothing is
        /// converted.
        /// </summary>
        public static string GetPoint2dValueByDescription(Data sysvar, string descr)
        {
            return descr;
        }

        /// <summary>
        /// Same as the 2D form with a third coordinate; (1,2,3) is shown as (1.0,2.0,3.0).
        /// </summary>
        public static string GetPoint3dDescriptionByValue(Data sysvar, string value)
        {
            string strres = "";

            try
            {
                object val = GetValueObject(sysvar, value);
                if (val != null && val is Point3d)
                {
                    Point3d pt3d = (Point3d)val;
                    strres = "(" + DoubleToString(pt3d.X) + "," + DoubleToString(pt3d.Y) + "," + DoubleToString(pt3d.Z) + ")";
                }
                else
                    strres = value;
            }
            catch
            {
                strres = value;
            }

            return strres;
        }

        public static string GetPoint3dValueByDescription(Data sysvar, string descr)
        {
            return descr;
        }

        /// <summary>
        /// Shows a radian value as degrees and radians. A magnitude above 2π, rounded to 14 places,
        /// is reduced with %, which keeps the sign; values from -2π to 2π stay as they are. For 7,
        /// 7 - 2π gives about 0.71681469282041 rad and 41.0704565916 degrees. Degrees are rounded
        /// to 10 places and radians to 14.
        /// </summary>
        public static string GetAngleRadDescriptionByValue(Data sysvar, string value)
        {
            string strres = "";

            double x;
            if (DoubleTryParse(value, out x))
            {
                if (Math.Abs(x) > Math.Round(2 * Math.PI, 14))
                    x = x % (2 * Math.PI);

                double deg = (180 * x) / Math.PI;
                deg = Math.Round(deg, 10);
                x = Math.Round(x, 14);
                strres = SystemVariableLocalization.Degrees_short + ": " + DoubleToString(deg) + "°; " +
                         SystemVariableLocalization.Radians_short + ": " + DoubleToString(x);
            }
            else
                strres = value;

            return strres;
        }

        /// <summary>
        /// Splits on the degree label and on the text from the degree sign to the radian label. A
        /// text shaped like Deg: 90.0°; Rad: 1.5707963267949 gives the parts 90.0 and
        /// 1.5707963267949, and the second part, the radians, is returned. With fewer than two
        /// parts the text comes back unchanged, so a plain number passes through.
        /// </summary>
        public static string GetAngleRadValueByDescription(Data sysvar, string descr)
        {
            string[] delimiters = {SystemVariableLocalization.Degrees_short + ": ",
                                    "°; " + SystemVariableLocalization.Radians_short + ": "};
            var s = descr.Split(delimiters, System.StringSplitOptions.RemoveEmptyEntries);
            if (s.Length >= 2)
                return s[1];

            return descr;
        }

        /// <summary>
        /// Same as the two-argument overload, but also reports an error text. It is empty on
        /// success, and it is the wrong-type message followed by the variable name when conversion
        /// gives null. It is the bare message, with a null result, when sysvar is null.
        /// </summary>
        public static object GetValueObject(Data sysvar, string value, out string strres)
        {
            object strout = null;
            strres = SystemVariableLocalization.ErrorMsg_WrongTypeOfSetValue;
            if (sysvar != null)
            {
                strout = GetValueObject(sysvar, value);
                if (strout != null)
                    strres = "";
                else
                    strres += sysvar.Name;
            }
            return strout;
        }

        /// <summary>
        /// Turns text into the typed object to store, or null when it does not parse. A String
        /// secondary type keeps the text, and a color secondary type goes through ColorItem to the
        /// stored color string. Everything else follows the primary type.
        /// </summary>
        public static object GetValueObject(Data sysvar, string value)
        {
            object strout = null;
            if (sysvar != null)
            {
                int type = sysvar.PrimaryType;
                if (sysvar.SecondaryType == Variable.SecondaryTypeInfo.String)
                    strout = value;
                else if (sysvar.SecondaryType == Variable.SecondaryTypeInfo.Color_ByAC)
                {
                    ColorItem ci = GetColorItemByValue(sysvar, value);
                    strout = GetColorValueByColorItem(sysvar, ci);
                }
                else
                    switch (type)
                    {
                        // Reals and both angle kinds parse with en-US rules, so 1,5 gives null.
                        case (int)Variable.PrimaryTypeInfo.Real: // 5001
                        case (int)Variable.PrimaryTypeInfo.Angle_rad: // 5004
                        case (int)Variable.PrimaryTypeInfo.Angle_rad_360: // 5008
                            double x;
                            if (DoubleTryParse(value, out x))
                                strout = x;
                            break;

                        case (int)Variable.PrimaryTypeInfo.Integer32: // 5010
                            int i;
                            if (int.TryParse(value, out i))
                                strout = i;
                            break;

                        case (int)Variable.PrimaryTypeInfo.Integer16: // 5003
                            short s;
                            if (short.TryParse(value, out s))
                                strout = s;
                            break;

                        // Integer8U parses as sbyte, so only -128 to 127 succeed and 200 gives
                        // null; CheckForValue uses the same sbyte bounds.
                        case (int)Variable.PrimaryTypeInfo.Integer8U: // 280
                            sbyte sb;
                            if (sbyte.TryParse(value, out sb))
                                strout = sb;
                            break;

                        // 0 and 1 map to false and true; otherwise true or false in any case is
                        // accepted, and other text gives null.
                        case (int)Variable.PrimaryTypeInfo.Switch: // 290
                            if (value == "0")
                                strout = false;
                            else if (value == "1")
                                strout = true;
                            else
                            {
                                bool b;
                                if (bool.TryParse(value.ToLower(), out b))
                                    strout = b;
                            }
                            break;

                        // string.Copy returns a distinct string instance with the same characters.
                        case (int)Variable.PrimaryTypeInfo.String: // 5005
                            strout = string.Copy(value);
                            break;

                        case (int)Variable.PrimaryTypeInfo.Point2d: // 5002
                            // Parentheses and commas, with or without one space around, separate
                            // the numbers, so (1, 2), 1,2 and (1 , 2) all parse. Parts after the
                            // first two are ignored. A space alone is not a separator, so 1 2
                            // gives null.
                            string[] delimiters_pt = { "(", " , ", ", ", ",", ")" };
                            string[] coords2d = value.Split(delimiters_pt, StringSplitOptions.RemoveEmptyEntries);
                            double x1, x2;
                            if (coords2d.Length >= 2 && DoubleTryParse(coords2d[0], out x1) && DoubleTryParse(coords2d[1], out x2))
                                strout = new Point2d(x1, x2);
                            break;

                        // Same splitting as for 2D points; the first three parts become x, y and
                        // z.
                        case (int)Variable.PrimaryTypeInfo.Point3d: // 5009
                            string[] delimiters_pt3 = { "(", " , ", ", ", ",", ")" };
                            string[] coords3d = value.Split(delimiters_pt3, StringSplitOptions.RemoveEmptyEntries);
                            double x3, x4, x5;
                            if (coords3d.Length >= 3 && DoubleTryParse(coords3d[0], out x3) && DoubleTryParse(coords3d[1], out x4) && DoubleTryParse(coords3d[2], out x5))
                                strout = new Point3d(x3, x4, x5);
                            break;

                        case (int)Variable.PrimaryTypeInfo.Point3d_Paper: // 5011
                            ColorItem ci = GetColorItemByValue(sysvar, value);
                            strout = GetColorValueByColorItem(sysvar, ci);
                            break;

                        // Unknown primary types are stored as text.
                        default:
                            strout = value;
                            break;
                    }
            }
            return strout;
        }

        /// <summary>
        /// Writes a typed value back as the stored string. For switches, True, true or 1 give 1,
        /// and anything else, TRUE included, gives 0. Doubles of the real and angle kinds go
        /// through DoubleToString, so 5.0 gives 5.0, not 5. A null argument gives an empty string.
        /// </summary>
        public static string GetValueString(Data sysvar, Object obj)
        {
            string strres = "";
            if ((sysvar != null) && (obj != null))
            {
                int type = sysvar.PrimaryType;
                switch (type)
                {
                    case (int)Variable.PrimaryTypeInfo.Switch: // 290
                        strres = obj.ToString();
                        if (strres == "0" || strres == "False" || strres == "false")
                            strres = "0";
                        else if (strres == "1" || strres == "True" || strres == "true")
                            strres = "1";
                        else
                            strres = "0";
                        break;
                    case (int)Variable.PrimaryTypeInfo.Real: // 5001
                    case (int)Variable.PrimaryTypeInfo.Angle_rad: // 5004
                    case (int)Variable.PrimaryTypeInfo.Angle_rad_360: // 5008
                        if (obj.GetType() == typeof(double))
                            strres = DoubleToString((double)obj);
                        else
                            strres = obj.ToString();
                        break;
                    default:
                        strres = obj.ToString();
                        break;
                }
            }
            return strres;
        }

        /// <summary>
        /// True when sysvar is null, or when the initial value written by GetValueString equals the
        /// text exactly. For a real whose initial value is 5.0, the text 5.0 counts as default but
        /// 5 does not.
        /// </summary>
        public static bool CheckValueIsDefault(Data sysvar, string value)
        {
            return !(sysvar != null) || GetValueString(sysvar, sysvar.InitialValue) == value;
        }

        /// <summary>
        /// Compares descriptions instead, using the variable's own GetValueDescription on the
        /// formatted initial value.
        /// </summary>
        public static bool CheckValueIsDefaultByDescription(Data sysvar, string descr)
        {
            return !(sysvar != null) || sysvar.GetValueDescription(GetValueString(sysvar, sysvar.InitialValue)) == descr;
        }

        #endregion


        #region Check SysVars values

        /// <summary>
        /// Validates user text for a variable. It returns an empty string when the text is
        /// accepted, with the normalised text in outvalue; otherwise it returns an error message
        /// ending in the variable name. A String secondary type is checked as text; otherwise the
        /// primary type picks the checker and its bounds.
        /// </summary>
        public static string CheckForValue(Data sysvar, string value, out string outvalue)
        {
            // This message is replaced by whichever checker runs. With a null sysvar the bare
            // message is returned and outvalue keeps the input.
            string strres = SystemVariableLocalization.ErrorMsg_WrongValue;
            outvalue = value;
            if (sysvar != null)
            {
                strres += sysvar.Name;
                int type = sysvar.PrimaryType;
                if (sysvar.SecondaryType == Variable.SecondaryTypeInfo.String)
                    strres = CheckForValueString(sysvar, value, out outvalue);
                else
                    switch (type)
                    {
                        case (int)Variable.PrimaryTypeInfo.Real: // 5001
                        case (int)Variable.PrimaryTypeInfo.Angle_rad: // 5004
                        case (int)Variable.PrimaryTypeInfo.Angle_rad_360: // 5008
                            strres = CheckForValueDouble(sysvar, value, out outvalue);
                            break;

                        // Each integer width passes its own bounds, and a Range on the variable
                        // replaces them inside the checker. BitMask variables are checked as
                        // combinations of allowed bits rather than as single listed values.
                        case (int)Variable.PrimaryTypeInfo.Integer32: // 5010
                            if (sysvar.CheckTypeFlag(Variable.TypeFlagsInfo.BitMask))
                                strres = CheckForValueBitMask(sysvar, value, out outvalue, Int32.MinValue, Int32.MaxValue);
                            else
                                strres = CheckForValueInt(sysvar, value, out outvalue, Int32.MinValue, Int32.MaxValue);
                            break;

                        case (int)Variable.PrimaryTypeInfo.Integer16: // 5003
                            if (sysvar.CheckTypeFlag(Variable.TypeFlagsInfo.BitMask))
                                strres = CheckForValueBitMask(sysvar, value, out outvalue, (long)Int16.MinValue, (long)Int16.MaxValue);
                            else
                                strres = CheckForValueInt(sysvar, value, out outvalue, (long)Int16.MinValue, (long)Int16.MaxValue);
                            break;

                        // Integer8U is bounded as sbyte, -128 to 127, matching GetValueObject and
                        // getIntegerLimitValueByType.
                        case (int)Variable.PrimaryTypeInfo.Integer8U: // 280
                            if (sysvar.CheckTypeFlag(Variable.TypeFlagsInfo.BitMask))
                                strres = CheckForValueBitMask(sysvar, value, out outvalue, (long)sbyte.MinValue, (long)sbyte.MaxValue);
                            else
                                strres = CheckForValueInt(sysvar, value, out outvalue, (long)sbyte.MinValue, (long)sbyte.MaxValue);
                            break;

                        case (int)Variable.PrimaryTypeInfo.Switch: // 290
                            strres = CheckForValueBoolean(sysvar, value, out outvalue);
                            break;

                        // Points, colors and other kinds are checked as text against the allowed
                        // list, if there is one.
                        default:
                            strres = CheckForValueString(sysvar, value, out outvalue);
                            break;
                    }
            }
            return strres;
        }

        /// <summary>
        /// 0 and 1 become false and true, and true or false in any case is lowered, so TRUE gives
        /// true. Anything else gives the error message and an empty outvalue.
        /// </summary>
        public static string CheckForValueBoolean(Data sysvar, string value, out string outvalue)
        {
            string strres = "";
            outvalue = "";
            bool val;
            if (value == "0") outvalue = System.Boolean.FalseString.ToLower();
            else if (value == "1") outvalue = System.Boolean.TrueString.ToLower();
            else if (bool.TryParse(value.ToLower(), out val))
                outvalue = val.ToString().ToLower();
            else
            {
                strres = SystemVariableLocalization.ErrorMsg_WrongValue;
                if (sysvar != null)
                    strres += sysvar.Name;
            }
            return strres;
        }

        /// <summary>
        /// Accepts a parsable double that matches an allowed value, or that lies in the variable's
        /// Range. When the variable has neither, any value is accepted. Accepted input is rewritten
        /// with DoubleToString, so 3 becomes 3.0.
        /// </summary>
        public static string CheckForValueDouble(Data sysvar, string value, out string outvalue)
        {
            string strres = "";
            bool val = false;
            double from = Double.MinValue;
            double to = Double.MaxValue;
            outvalue = "";

            double x;
            if (DoubleTryParse(value, out x))
            {
                // With a list and no Range, the value must equal one entry as a double. With a
                // Range, val becomes true whatever the list gave, and the Range bounds alone
                // decide.
                if (sysvar.GetAvailableValues() != null || sysvar.Range != null)
                {
                    if (sysvar.GetAvailableValues() != null)
                        foreach (var var in sysvar.GetAvailableValues())
                        {
                            double x1;
                            // The allowed values may be boxed doubles or strings. Any other entry
                            // throws InvalidCastException.
                            if (var is double ? (double)var == x : (DoubleTryParse((string)var, out x1) && x == x1))
                            {
                                val = true;
                            }
                        }
                    // The bounds are cast to double; for a Range of 0 to 10, 10.5 fails the test
                    // below while 0.0 and 10.0 pass.
                    if (sysvar.Range != null)
                    {
                        val = true;
                        from = (double)sysvar.Range.LowerBound;
                        to = (double)sysvar.Range.UpperBound;
                    }
                }
                else
                    val = true;

                // Bounds are inclusive; without a Range they are ±Double.MaxValue.
                if (x < from || x > to)
                    val = false;
            }

            if (val)
                outvalue = DoubleToString(x);
            else
            {
                strres = SystemVariableLocalization.ErrorMsg_WrongValue;
                if (sysvar != null)
                    strres += sysvar.Name;
            }
            return strres;
        }

        /// <summary>
        /// Same rules as CheckForValueDouble for whole numbers, with the caller's min and max as
        /// default bounds. The text must parse as long, so 1.0 fails. Accepted text is rewritten in
        /// plain form: 007 becomes 7.
        /// </summary>
        public static string CheckForValueInt(Data sysvar, string value, out string outvalue, long min, long max)
        {
            string strres = "";
            bool val = false;
            outvalue = "";

            long i;
            if (long.TryParse(value, out i))
            {
                if (sysvar.GetAvailableValues() != null || sysvar.Range != null)
                {
                    if (sysvar.GetAvailableValues() != null)
                        foreach (var var in sysvar.GetAvailableValues())
                        {
                            long i1;
                            // Each allowed value is cast to string before parsing, so an entry of
                            // any other type throws InvalidCastException. The loop stops at the
                            // first equal entry.
                            if (long.TryParse((string)var, out i1) && i == i1)
                            {
                                val = true;
                                break;
                            }
                        }
                    // A Range overrides both the list result and the caller's bounds, as in
                    // CheckForValueDouble.
                    if (sysvar.Range != null)
                    {
                        val = true;
                        min = sysvar.Range.LowerBound;
                        max = sysvar.Range.UpperBound;
                    }
                }
                else
                    val = true;

                // For Integer16 without a Range, 40000 is rejected here because it is above 32767.
                if (i < min || i > max)
                    val = false;
            }

            if (val)
                outvalue = i.ToString();
            else
            {
                strres = SystemVariableLocalization.ErrorMsg_WrongValue;
                if (sysvar != null)
                    strres += sysvar.Name;
            }
            return strres;
        }

        /// <summary>
        /// Without an allowed list, any text is accepted as it is. With a list, the text must equal
        /// one entry's ToString exactly, case included; an empty list rejects every text.
        /// </summary>
        public static string CheckForValueString(Data sysvar, string value, out string outvalue)
        {
            string strres = "";
            bool val = false;
            outvalue = "";

            if (sysvar.GetAvailableValues() != null)
                foreach (var var in sysvar.GetAvailableValues())
                {
                    string s1 = var.ToString();
                    if (value == s1)
                    {
                        val = true;
                        break;
                    }
                }
            else
                val = true;

            if (val)
                outvalue = value;
            else
            {
                strres = SystemVariableLocalization.ErrorMsg_WrongValue;
                if (sysvar != null)
                    strres += sysvar.Name;
            }
            return strres;
        }

        /// <summary>
        /// Accepts a number whose set bits are all covered by the non-negative allowed values. With
        /// allowed values 0, 1, 2 and 4, or_all is 7: 5 passes since 5 | 7 is 7, while 8 fails
        /// since 8 | 7 is 15. A negative number passes only when some allowed value is negative and
        /// its magnitude is covered too, so -3 can pass but -8 cannot.
        /// </summary>
        public static string CheckForValueBitMask(Data sysvar, string value, out string outvalue, long min, long max)
        {
            string strres = "";
            bool val = false;
            long i;
            bool isNeg = false;
            outvalue = "";

            if (long.TryParse(value, out i))
            {
                if (sysvar.GetAvailableValues() != null || sysvar.Range != null)
                {
                    if (sysvar.GetAvailableValues() != null)
                    {
                        long pos_i;
                        bool invalt = false;
                        pos_i = i;
                        if (pos_i < 0)
                        {
                            isNeg = true;
                            pos_i = -pos_i;
                        }

                        // Allowed values are parsed from their ToString, so boxed numbers and
                        // strings both work; unparsable entries are skipped.
                        long or_all = 0;
                        foreach (var var in sysvar.GetAvailableValues())
                        {
                            long i1;
                            if (long.TryParse(var.ToString(), out i1))
                            {
                                if (i1 >= 0) or_all |= i1;
                                else invalt = true;
                            }
                        }

                        if (or_all == (pos_i | or_all) && (!isNeg || invalt))
                            val = true;
                    }
                    // As in the other checkers, a Range sets val true and supplies the bounds, so
                    // the bit test no longer decides.
                    if (sysvar.Range != null)
                    {
                        val = true;
                        min = sysvar.Range.LowerBound;
                        max = sysvar.Range.UpperBound;
                    }
                }
                else
                    val = true;

                if (i < min || i > max)
                    val = false;
            }

            if (val)
                outvalue = i.ToString();
            else
            {
                strres = SystemVariableLocalization.ErrorMsg_WrongValue;
                if (sysvar != null)
                    strres += sysvar.Name;
            }
            return strres;
        }

        /// <summary>
        /// Gives the upper or lower limit for an integer variable: the Range bound when there is
        /// one, otherwise the limit of its primary type from getIntegerLimitValueByType. An
        /// Integer16 without a Range has a maximum of 32767.
        /// </summary>
        public static long GetIntegerValueInRange(Data sysvar, int range, bool maxval)
        {
            long val = getIntegerLimitValueByType(sysvar, maxval);
            if (sysvar.Range != null)
            {
                if (maxval == true)
                    val = sysvar.Range.UpperBound;
                else
                    val = sysvar.Range.LowerBound;
            }
            return val;
        }

        /// <summary>
        /// Same for doubles. Without a Range the limits are Double.MaxValue and Double.MinValue,
        /// the most negative finite double.
        /// </summary>
        public static double GetDoubleValueInRange(Data sysvar, int range, bool maxval)
        {
            double val;
            if (maxval)
                val = Double.MaxValue;
            else
                val = Double.MinValue;
            if (sysvar.Range != null)
            {
                if (maxval)
                    val = sysvar.Range.UpperBound;
                else
                    val = sysvar.Range.LowerBound;
            }
            return val;
        }

        /// <summary>
        /// Accepts a number from 0 to 90, or ByLayer, ByBlock or a dot in any case and with spaces
        /// removed, so By Layer passes. Numbers keep their parsed form, while words are passed
        /// through as typed. 120 fails, and -5 fails the byte parse and then the word test.
        /// </summary>
        public static string CheckForValueTransparency(Data sysvar, string value, out string outvalue)
        {
            string strres = "";
            bool val = false;
            outvalue = "";

            byte v;
            if (byte.TryParse(value, out v))
            {
                if (v >= 0 && v <= 90)
                {
                    val = true;
                    outvalue = v.ToString();
                }
            }
            else
            {
                string val2 = value.ToUpper();
                val2 = val2.Replace(" ", "");
                if (val2 == "BYLAYER" || val2 == "BYBLOCK" || val2 == ".")
                {
                    outvalue = value;
                    val = true;
                }
            }

            if (!val)
            {
                strres = SystemVariableLocalization.ErrorMsg_WrongValue;
                if (sysvar != null)
                    strres += sysvar.Name;
            }
            return strres;
        }

        #endregion


        /// <summary>
        /// Finds the position of the first Data whose name equals the given name, ignoring case.
        /// Returns -1 for a null array, an empty name or no match.
        /// </summary>
        public static int GetIndexByName(Data[] dataarr, string name)
        {
            int res = -1;
            if (dataarr != null && name != "")
            {
                name = name.ToLower();
                int i = 0;
                foreach (Data data in dataarr)
                {
                    if (data.Name.ToLower() == name)
                    {
                        res = i;
                        break;
                    }
                    i++;
                }
            }
            return res;
        }


        /// <summary>
        /// Bit flags combined with |; Search tests them with HasFlag, and Any is zero. Without
        /// SearchInName or SearchInDescr nothing can match, so a non-empty search then returns an
        /// empty array.
        /// </summary>
        public enum SearchParam
        {
            Any = 0,
            WholeWord = 1,
            MatchCase = 2,
            FromWordBegin = 4,
            SortByPosition = 8,
            SearchInName = 32,
            SearchInDescr = 64,
            SearchTextBoth = SearchInName | SearchInDescr
        };

        /// <summary>
        /// Filters variables by name and description. An empty search text returns the input array
        /// itself, and a null array gives null. Name matches come before description matches in the
        /// result. A variable added by name is not tested again by description, so it appears once;
        /// null entries are skipped.
        /// </summary>
        public static Data[] Search(Data[] dataarr, string str, SearchParam param)
        {
            Data[] outvars = null;

            if (dataarr != null)
            {
                if (str == "")
                    outvars = dataarr;
                else
                {
                    List<Data> outstr1 = new List<Data>(dataarr.Length);
                    List<Data> outstr2 = new List<Data>(dataarr.Length);

                    string sstr = str;

                    bool is_srch_in_name = param.HasFlag(SearchParam.SearchInName);
                    bool is_srch_in_description = param.HasFlag(SearchParam.SearchInDescr);

                    bool is_matchcase = param.HasFlag(SearchParam.MatchCase);
                    // Without MatchCase, the search text and each name or description are lowered
                    // before comparing.
                    if (!is_matchcase)
                        sstr = sstr.ToLower();

                    foreach (Data var in dataarr)
                    {
                        if (var != null)
                        {
                            if (is_srch_in_name)
                            {
                                string name = var.Name;
                                if (!is_matchcase)
                                    name = name.ToLower();
                                // WholeWord requires the whole name to equal the text and applies
                                // to names only; FromWordBegin also requires the match at the
                                // start. Searching grid finds GRIDSIZE and SNAPGRID, and with
                                // FromWordBegin only GRIDSIZE.
                                if ((param.HasFlag(SearchParam.WholeWord) && name == sstr) ||
                                    (!param.HasFlag(SearchParam.WholeWord) && name.Contains(sstr)))
                                {
                                    if ((param.HasFlag(SearchParam.FromWordBegin) && name.StartsWith(sstr)) ||
                                        (!param.HasFlag(SearchParam.FromWordBegin)))
                                    {
                                        outstr1.Add(var);
                                        // A name that contains the text but fails FromWordBegin
                                        // skips this continue and is still tested by description.
                                        continue;
                                    }
                                }
                            }

                            if (is_srch_in_description)
                            {
                                string descr = var.Description;
                                if (!is_matchcase)
                                    descr = descr.ToLower();
                                // Descriptions match by substring; WholeWord is not applied to
                                // them.
                                if (descr.Contains(sstr))
                                {
                                    if ((param.HasFlag(SearchParam.FromWordBegin) && descr.StartsWith(sstr)) ||
                                        (!param.HasFlag(SearchParam.FromWordBegin)))
                                        outstr2.Add(var);
                                }
                            }
                        }
                    }

                    // SortByPosition orders each group by where the text first occurs, earlier
                    // first. OrderBy is stable, so ties keep their input order. For grid, GRIDSIZE
                    // (index 0) comes before SNAPGRID (index 4). The groups are then joined, names
                    // first.
                    if (param.HasFlag(SearchParam.SortByPosition))
                    {
                        if (is_matchcase)
                        {
                            var sortedBlocksInName = outstr1.OrderBy(u =>
                            {
                                return u.Name.IndexOf(sstr);
                            });
                            var sortedBlocksInDescr = outstr2.OrderBy(u =>
                            {
                                return u.Description.IndexOf(sstr);
                            });
                            outvars = sortedBlocksInName.Concat(sortedBlocksInDescr).ToArray();
                        }
                        else
                        {
                            var sortedBlocksInName = outstr1.OrderBy(u =>
                            {
                                return u.Name.ToLower().IndexOf(sstr);
                            });
                            var sortedBlocksInDescr = outstr2.OrderBy(u =>
            {
                return u.Description.ToLower().IndexOf(sstr);
            });
                            outvars = sortedBlocksInName.Concat(sortedBlocksInDescr).ToArray();
                        }
                    }
                    else
                        outvars = outstr1.Concat(outstr2).ToArray();
                }
            }
            return outvars;
        }

        /// <summary>
        /// Compares the current values of two variables by meaning rather than by text; different
        /// primary types are never equal. Reals compare as doubles (1.50 equals 1.5), integers as
        /// long (007 equals 7) and switches as booleans (1 equals True). Text that does not parse
        /// makes these types unequal even when both texts are identical.
        /// </summary>
        public static bool CheckValuesAreEqual(Data sysvar1, Data sysvar2)
        {
            if (sysvar1.PrimaryType != sysvar2.PrimaryType) return false;

            int pType = sysvar1.PrimaryType;

            // A String secondary type compares exact text, whatever the primary type.
            if (sysvar1.SecondaryType == Variable.SecondaryTypeInfo.String)
            {
                if (sysvar1.ValueString == sysvar2.ValueString)
                    return true;
            }
            else
                switch (pType)
                {
                    case (int)Variable.PrimaryTypeInfo.Real: // 5001
                        {
                            string val1 = sysvar1.ValueString;
                            string val2 = sysvar2.ValueString;
                            double o1, o2;
                            if (DoubleTryParse(val1, out o1) && DoubleTryParse(val2, out o2) && o1 == o2)
                                return true;
                        }
                        break;

                    case (int)Variable.PrimaryTypeInfo.Integer8U: // 280
                    case (int)Variable.PrimaryTypeInfo.Integer16: // 5003
                    case (int)Variable.PrimaryTypeInfo.Integer32: // 5010
                        {
                            string val1 = sysvar1.ValueString;
                            string val2 = sysvar2.ValueString;
                            long i1, i2;
                            if (long.TryParse(val1, out i1) && long.TryParse(val2, out i2) && i1 == i2)
                                return true;
                        }
                        break;

                    case (int)Variable.PrimaryTypeInfo.Switch: // 290
                        {
                            string val1 = sysvar1.ValueString;
                            string val2 = sysvar2.ValueString;
                            if (val1 == "0") val1 = bool.FalseString.ToLower();
                            else if (val1 == "1") val1 = bool.TrueString.ToLower();
                            if (val2 == "0") val2 = bool.FalseString.ToLower();
                            else if (val2 == "1") val2 = bool.TrueString.ToLower();
                            bool r1, r2;
                            if (bool.TryParse(val1.ToLower(), out r1) && bool.TryParse(val2.ToLower(), out r2) && r1 == r2)
                                return true;
                        }
                        break;

                    default:
                        {
                            if (sysvar1.ValueString == sysvar2.ValueString)
                                return true;
                        }
                        break;
                }

            return false;
        }

        /// <summary>
        /// True while the current UTC time, in DateTime.ToBinary form, has not passed
        /// TimeWhenChanged plus the window. TimeWhenChanged has to hold the same ToBinary form of a
        /// UTC time for the comparison to hold; a null sysvar gives false.
        /// </summary>
        public static bool CheckIsNotifyActivated(Data sysvar)
        {
            if (sysvar != null)
            {
                return ((DateTime.UtcNow.ToBinary() <= sysvar.TimeWhenChanged + 50000000));  // 5 secs
            }

            return false;
        }

        /// <summary>
        /// Maps a storage kind to a view mode. Database and Registry both map to Registry, Drawing
        /// and Config both map to Drawing, and other kinds map to NoStorage.
        /// GetDescriptionOfStorage uses the same grouping for its text.
        /// </summary>
        public static ViewModeStorage.Modes ConvertStorageToStorageMode(Variable.StorageType storage)
        {
            switch (storage)
            {
                case Variable.StorageType.Drawing:
                    return ViewModeStorage.Modes.Drawing;
                case Variable.StorageType.Database:
                    return ViewModeStorage.Modes.Registry;
                case Variable.StorageType.Session:
                    return ViewModeStorage.Modes.Session;
                case Variable.StorageType.Registry:
                    return ViewModeStorage.Modes.Registry;
                case Variable.StorageType.Config:
                    return ViewModeStorage.Modes.Drawing;
                default:
                    return ViewModeStorage.Modes.NoStorage;
            }
        }

        #region Data conversions

        /// <summary>
        /// Uses en-US formatting so the decimal point is "." in every locale. ".0" is added to
        /// whole numbers so they still look like reals (5 becomes "5.0"). Exponent forms such as
        /// "1E+20" are left as they are, so that they parse back.
        /// </summary>
        public static string DoubleToString(double val)
        {
            string s = val.ToString(CultureInfo.CreateSpecificCulture("en-US"));
            if (!s.Contains('.') && !s.Contains('E')) s += ".0";
            return s;
        }

        /// <summary>
        /// NumberStyles.Float accepts white space around the number, a leading sign, a decimal
        /// point and an exponent, but no thousands separator. 1.5e3 gives 1500, while 1,5 and 1,000
        /// fail. The en-US culture matches DoubleToString, so their output parses back.
        /// </summary>
        public static bool DoubleTryParse(string str, out double outval)
        {
            return double.TryParse(str, NumberStyles.Float, CultureInfo.CreateSpecificCulture("en-US"), out outval);
        }

        /// <summary>
        /// Gives the localized name of a variable's value type; a String secondary type overrides
        /// the primary type. Some primary codes share a text: Long and Integer32 the Int32 text,
        /// Integer and Integer16 the Int16 text, and reals and both angle kinds the Real text.
        /// </summary>
        public static string GetDescriptionOfType(Data sysvar)
        {
            string strres = "";
            if (sysvar != null)
            {
                int type = sysvar.PrimaryType;
                Variable.SecondaryTypeInfo stype = sysvar.SecondaryType;

                if (stype == Variable.SecondaryTypeInfo.String)
                    strres = SystemVariableLocalization.DescrType_String;
                else
                {
                    switch (type)
                    {
                        case (int)Variable.PrimaryTypeInfo.None: // 5000
                            strres = SystemVariableLocalization.DescrType_None;
                            break;

                        case (int)Variable.PrimaryTypeInfo.Real: // 5001
                        case (int)Variable.PrimaryTypeInfo.Angle_rad: // 5004
                        case (int)Variable.PrimaryTypeInfo.Angle_rad_360: // 5008
                            strres = SystemVariableLocalization.DescrType_Real;
                            break;

                        case (int)Variable.PrimaryTypeInfo.Integer64: // 160
                            strres = SystemVariableLocalization.DescrType_IntegerInt64;
                            break;

                        case (int)Variable.PrimaryTypeInfo.Long: // 90
                        case (int)Variable.PrimaryTypeInfo.Integer32: // 5010
                            strres = SystemVariableLocalization.DescrType_IntegerInt32;
                            break;

                        case (int)Variable.PrimaryTypeInfo.Integer: // 70
                        case (int)Variable.PrimaryTypeInfo.Integer16: // 5003
                            strres = SystemVariableLocalization.DescrType_IntegerInt16;
                            break;

                        case (int)Variable.PrimaryTypeInfo.Integer8U: // 280
                            strres = SystemVariableLocalization.DescrType_IntegerInt8;
                            break;

                        case (int)Variable.PrimaryTypeInfo.Switch: // 290
                            strres = SystemVariableLocalization.DescrType_Switch;
                            break;

                        case (int)Variable.PrimaryTypeInfo.Point2d: // 5002
                            strres = SystemVariableLocalization.DescrType_2DPoint;
                            break;

                        case (int)Variable.PrimaryTypeInfo.Point3d: // 5009
                            strres = SystemVariableLocalization.DescrType_3DPoint;
                            break;

                        case (int)Variable.PrimaryTypeInfo.String: // 5005
                            strres = SystemVariableLocalization.DescrType_String;
                            break;

                        case (int)Variable.PrimaryTypeInfo.Point3d_Paper: // 5011
                            strres = SystemVariableLocalization.DescrType_Color;
                            break;

                        default:
                            strres = SystemVariableLocalization.DescrType_Unknown;
                            break;
                    }

                    // A color secondary type appends ' | ' and the color text unless the primary
                    // type is Point3d_Paper, which already reads as a color. An Integer16 color
                    // variable therefore shows the Int16 text, then | and the color text.
                    if (stype == Variable.SecondaryTypeInfo.Color_ByAC && type != (int)Variable.PrimaryTypeInfo.Point3d_Paper)
                        strres += " | " + SystemVariableLocalization.DescrType_Color;
                }
            }
            return strres;
        }

        /// <summary>
        /// Localized storage text with the same grouping as ConvertStorageToStorageMode: Database
        /// shares the registry text and Config the drawing text.
        /// </summary>
        public static string GetDescriptionOfStorage(Data sysvar)
        {
            string strres = "";
            if (sysvar != null)
            {
                switch (sysvar.Storage)
                {
                    case Variable.StorageType.Drawing:
                        strres += SystemVariableLocalization.Storage_Drawing;
                        break;
                    case Variable.StorageType.Database:
                        strres += SystemVariableLocalization.Storage_Registry;
                        break;
                    case Variable.StorageType.Session:
                        strres += SystemVariableLocalization.Storage_Session;
                        break;
                    case Variable.StorageType.Registry:
                        strres += SystemVariableLocalization.Storage_Registry;
                        break;
                    case Variable.StorageType.Config:
                        strres += SystemVariableLocalization.Storage_Drawing;
                        break;
                    default:
                        strres += SystemVariableLocalization.Storage_None;
                        break;
                }
            }
            return strres;
        }

		#region Internal methods

        /// <summary>
        /// Finds the first allowed value whose ToString equals the value, ignoring case, and
        /// returns the description at the same index. If nothing matches, or the description list
        /// does not reach that index, the value itself is returned. Callers check both lists for
        /// null first. With values 0 and 1 and descriptions Off and On, 1 gives On and 2 gives 2.
        /// </summary>
        private static string getDescriptionBySimpleValue(Data sysvar, string value)
        {
            string strres;
            int i = 0;
            for (; i < sysvar.GetAvailableValues().Length; i++)
            {
                if (sysvar.GetAvailableValues()[i].ToString() == value ||
                    sysvar.GetAvailableValues()[i].ToString().ToLower() == value.ToLower())
                    break;
            }
            if (i < sysvar.GetAvailableValues().Length && i < sysvar.GetAvailableValuesDescriptions().Length)
                strres = sysvar.GetAvailableValuesDescriptions()[i];
            else
                strres = value;
            return strres;
        }

        /// <summary>
        /// Like getDescriptionBySimpleValue, but each allowed value is cast to double and written
        /// with DoubleToString before comparing. The cast throws InvalidCastException for entries
        /// that are not boxed doubles. The stored text must use that form: 0.5 matches, 0.50 does
        /// not.
        /// </summary>
        private static string getDescriptionByDoubleValue(Data sysvar, string value)
        {
            string strres;
            int i = 0;
            for (; i < sysvar.GetAvailableValues().Length; i++)
            {
                string var = DoubleToString((double)sysvar.GetAvailableValues()[i]);
                if (var == value ||
                    var == value.ToLower())
                    break;
            }
            if (i < sysvar.GetAvailableValues().Length && i < sysvar.GetAvailableValuesDescriptions().Length)
                strres = sysvar.GetAvailableValuesDescriptions()[i];
            else
                strres = value;

            return strres;
        }

        /// <summary>
        /// Lists the descriptions of the bits set in the value, as the number, ': ' and
        /// descriptions joined by ' | '. Walking the allowed values in order, an entry equal to the
        /// whole value is added and ends the walk. A positive entry whose bits are all set is
        /// added, and a negative entry is added when the value is negative. With values 0, 1, 2 and
        /// 4, 5 gives the descriptions of 1 and 4, and 0 gives that of 0.
        /// </summary>
        private static string getDescriptionByBitMaskValue(Data sysvar, string value)
        {
            string strres = "";
            long i;
            bool isNeg = false;
            if (long.TryParse(value, out i))
            {
                long j;
                long tmp = i;
                // For AdditionalLUnits a negative value has only its sign bit cleared, so -1
                // becomes long.MaxValue; for other types it is negated, so -5 becomes 5.
                if (tmp < 0)
                {
                    isNeg = true;
                    if (sysvar.SecondaryType == Variable.SecondaryTypeInfo.AdditionalLUnits)
                        tmp = tmp & long.MaxValue;
                    else
                        tmp = -tmp;
                }

                for (int k = 0; k < sysvar.GetAvailableValues().Length; k++)
                {
                    if (long.TryParse(sysvar.GetAvailableValues()[k].ToString(), out j))
                    {
                        // An entry past the end of the description list ends the walk when it
                        // equals the value, and is skipped when only its bits match.
                        if (j == tmp)
                        {
                            if (k >= sysvar.GetAvailableValuesDescriptions().Length) break;
                            if (strres != "")
                                strres += " | ";
                            strres += sysvar.GetAvailableValuesDescriptions()[k];
                            break;
                        }
                        else if (j > 0 && (tmp & j) == j || j < 0 && isNeg)
                        {
                            if (k < sysvar.GetAvailableValuesDescriptions().Length)
                            {
                                if (strres != "")
                                    strres += " | ";
                                strres += sysvar.GetAvailableValuesDescriptions()[k];
                            }
                        }
                    }
                }
                // The prefix is the original value, sign included; a value with no matching
                // entries gives just the number and ': '.
                strres = i.ToString() + ": " + strres;
            }
            else
                strres = value;
            return strres;
        }

        /// <summary>
        /// Reverse of getDescriptionBySimpleValue: the first description equal to the text, case
        /// included, selects the value at the same index, returned by ToString. Unmatched text
        /// comes back unchanged.
        /// </summary>
        private static string getSimpleValueByDescription(Data sysvar, string desc)
        {
            string strres;

            int i = 0;
            for (; i < sysvar.GetAvailableValuesDescriptions().Length; i++)
            {
                if (sysvar.GetAvailableValuesDescriptions()[i] == desc)
                    break;
            }
            if (i < sysvar.GetAvailableValuesDescriptions().Length && i < sysvar.GetAvailableValues().Length)
                strres = sysvar.GetAvailableValues()[i].ToString();
            else
                strres = desc;
            return strres;
        }

        /// <summary>
        /// Same search, returning the value through DoubleToString; the value must be a boxed
        /// double or the cast throws InvalidCastException.
        /// </summary>
        private static string getDoubleValueByDescription(Data sysvar, string desc)
        {
            string strres;

            int i = 0;
            for (; i < sysvar.GetAvailableValuesDescriptions().Length; i++)
            {
                if (sysvar.GetAvailableValuesDescriptions()[i] == desc)
                    break;
            }
            if (i < sysvar.GetAvailableValuesDescriptions().Length && i < sysvar.GetAvailableValues().Length)
                strres = DoubleToString((double)sysvar.GetAvailableValues()[i]);
            else
                strres = desc;
            return strres;
        }

        /// <summary>
        /// Reverse of getDescriptionByBitMaskValue: the text is split on ': ' and ' | ', and each
        /// allowed description equal to one of the parts adds its value. A text of 5: A | B, where
        /// A and B describe 1 and 4, gives 5; no match gives 0.
        /// </summary>
        private static string getBitMaskValueByDescription(Data sysvar, string desc)
        {
            long or_all = 0;
            bool invalt = false;
            string t = ": ";
            string t2 = " | ";
            string[] d1 = { t, t2 };
            var dd = desc.Split(d1, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < sysvar.GetAvailableValuesDescriptions().Length; i++)
            {
                string var = sysvar.GetAvailableValuesDescriptions()[i];
                long i1;
                // A description must equal a whole part, so one that itself contains ': ' or ' | '
                // is never found.
                if (dd.Contains(var) && i < sysvar.GetAvailableValues().Length &&
                    long.TryParse(sysvar.GetAvailableValues()[i].ToString(), out i1))
                {
                    if (i1 >= 0)
                        or_all |= i1;
                    else
                    {
                        // For a negative allowed value, AdditionalLUnits takes that value as the
                        // whole result and stops. Other types note it and negate the OR of the
                        // positive values at the end, so a negative entry plus bits 1 and 4 gives
                        // -5, the number getDescriptionByBitMaskValue described.
                        if (sysvar.SecondaryType == Variable.SecondaryTypeInfo.AdditionalLUnits)
                        {
                            or_all = i1;
                            break;
                        }
                        else
                            invalt = true;
                    }
                }
            }
            if (invalt)
                or_all = -or_all;
            return or_all.ToString();
        }

        /// <summary>
        /// Default bounds by primary type: the signed limits for the three integer widths (sbyte
        /// for Integer8U), 0 to 1 for switches, and 0 at both ends for any other type.
        /// </summary>
        private static long getIntegerLimitValueByType(Data sysvar, bool maxval)
        {
            long retval;
            int type = sysvar.PrimaryType;
            switch (type)
            {
                case (int)Variable.PrimaryTypeInfo.Integer32: // 5010
                    retval = maxval ? (long)Int32.MaxValue : (long)Int32.MinValue;
                    break;

                case (int)Variable.PrimaryTypeInfo.Integer16: // 5003
                    retval = maxval ? (long)Int16.MaxValue : (long)Int16.MinValue;
                    break;

                case (int)Variable.PrimaryTypeInfo.Integer8U: // 280
                    retval = maxval ? (long)sbyte.MaxValue : (long)sbyte.MinValue;
                    break;

                case (int)Variable.PrimaryTypeInfo.Switch: // 290
                    retval = maxval ? 1 : 0;
                    break;

                default:
                    retval = 0;
                    break;
            }
            return retval;
        }

		#endregion
        #endregion
    }
}

/*
 * Declares a configuration-change delegate that carries plain EventArgs, and the line-pattern enum
 * for the graphics-system namespace.
 */
using System;
namespace HostMgd.GraphicsSystem;

public delegate void ConfigWasModifiedEventHandler(object sender, EventArgs e);
/// <summary>
/// DefaultLinePattern and Dotted both equal 2, so they compare equal and ToString may return either
/// name.
/// </summary>
public enum LinePattern
{
    DashDot = 3,
    Dashed = 1,
    DefaultLinePattern = 2,
    Dotted = 2,
    DoubleLongDash = 9,
    DoubleMediumDash = 8,
    DoubleShortDash = 7,
    LongDash = 6,
    LongDashDot = 14,
    LongDashDotDot = 13,
    LongDashShortDash = 12,
    MediumDash = 5,
    MediumDashDotShortDashDot = 15,
    MediumDashShortDashShortDash = 11,
    MediumLongDash = 10,
    ShortDash = 4,
    Solid = 0,
    SparseDot = 16
}

/*
 * Declares the runtime enums for unit formats, command flags and LISP data types, plus a
 * single-method condition interface. AngularUnitFormat and DistanceUnitFormat use Current = -1
 * apart from their real formats. CommandFlags packs independent bits in an int, with Modal = 0
 * meaning none set. LispDataType uses distinct codes from 5000 upward, compared by equality.
 */
using System;
using Teigha.Runtime;

namespace HostMgd.Runtime;

public enum AngularUnitFormat
{
    Current = -1,
    Degrees = 0,
    DegreesMinutesSeconds = 1,
    Grads = 2,
    Radians = 3,
    Surveyor = 4
}

/// <summary>
/// TempShowDynDimension = -2147483648 is the int sign bit, 1 &lt;&lt; 31. Modal = 0 makes
/// HasFlag(Modal) true for every value, so test it with ==.
/// </summary>
public enum CommandFlags
{
    ActionMacro = 134217728,
    Defun = 2048,
    DocExclusiveLock = 1048576,
    DocReadLock = 524288,
    InProgress = 1024,
    Interruptible = 4194304,
    Modal = 0,
    NoActionRecording = 67108864,
    NoBlockEditor = 33554432,
    NoHistory = 8388608,
    NoInferConstraint = 1073741824,
    NoInternalLock = 131072,
    NoMultiple = 16,
    NoNewStack = 65536,
    NoOem = 256,
    NoPaperSpace = 64,
    NoPerspective = 8,
    NoTileMode = 32,
    NoUndoMarker = 16777216,
    Redraw = 4,
    Session = 2097152,
    TempShowDynDimension = -2147483648,
    Transparent = 1,
    Undefined = 512,
    UsePickSet = 2
}

public enum DistanceUnitFormat
{
    Current = -1,
    Scientific = 1,
    Decimal = 2,
    Engineering = 3,
    Architectural = 4,
    Fractional = 5
}

/// <summary>
/// Evaluate takes no arguments, so an implementation must hold whatever state its answer depends
/// on.
/// </summary>
public interface ICondition
{
    bool Evaluate();
}
/// <summary>
/// Compare these codes with ==. Values such as Int16 | Double (5003 | 5001 = 5003) collapse back
/// onto existing members rather than forming combinations.
/// </summary>
[Flags]
[Teigha.Runtime.Wrapper("OdResBuf::ValueType")]
public enum LispDataType
{
    Angle = 5004,
    DottedPair = 5018,
    Double = 5001,
    Int16 = 5003,
    Int32 = 5010,
    ListBegin = 5016,
    ListEnd = 5017,
    Nil = 5019,
    None = 5000,
    ObjectId = 5006,
    Orientation = 5008,
    Point2d = 5002,
    Point3d = 5009,
    SelectionSet = 5007,
    T_atom = 5021,
    Text = 5005,
    Void = 5014
}

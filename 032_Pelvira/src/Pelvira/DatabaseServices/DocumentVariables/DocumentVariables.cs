using System;


namespace Pelvira.DatabaseServices.DocumentVariables
{
    /// <summary>
    /// Defines how reference dependent objects are handled if reference is deleted
    /// </summary>
    public enum DeletionMethod
    {
        /// <summary>
        /// Zero is the default method.
        /// </summary>
        EraseIfUnused = 0,              //Means object will be erased in case where nobody use it.
        EraseWithObject = 1,            //It means that all objects that use this one will be erased together with 
                                        //this one (analogous to existing rule).
        EraseObjectAndReplaceByValue,   //When someone tries to delete it will erase it, 
                                        //and insert dependent operators which in turn will
                                        //contain variable value instead of this.The operators list 
                                        //depends on the variable type.For example, when 
                                        //deleting distance variable the operators list will contain "Add" and "Mult" operators. 
        EraseAllDependent,              //Means all objects that use this variable instead of object will be erased
        /// <summary>
        /// Of the five methods only this one keeps the variable.
        /// </summary>
        KeepObjectAndReplaceByValue     //Means do not delete this variable,
                                        //and insert dependent operators which in turn will
                                        //contain variable value instead of this.
        , DELETE = 9001, Detach, DisconnectFromGeometry, Expel, SchedulePhysicalErase, kDeleteByObject, vdm_ConvertToNumber // names 012 uses
    }

    /// <summary>
    /// All is 0xFF, wider than the four defined bits, so it also matches unassigned ones.
    /// </summary>
    [Flags]
    public enum DocumentVariableType
    {
        Unknown = 0,
        User = 0x01,
        Dim2DConstraint = 0x02,
        Model3D = 0x04,
        Reference = 0x08,
        All = 0xFF
    }

    /// <summary>
    /// If associated object is absent variable type can be set.
    /// This type is used to guess what type of object will be associated with variable if it needed.
    /// For example if object was associated by expert.
    /// </summary>
    public enum VariableValueType
    {
        /// <summary>
        /// Implicit values from 0; User is the default.
        /// </summary>
        User,
        Angular,
        Distance,
        Count,
        Radius,
        Thickness,
        Scale
        , AngleOrDistance, Double, Positive, kRealPositiveValue // names 012 uses
        , LENGTH, Length = LENGTH, ean_Length = LENGTH, Linear = LENGTH, LinearMetric = LENGTH // 012's: a length, the kind whose limits are set (not a Distance)
        , LinearMetricMinusThickness, Elevation, kDistancePositiveValue // 012's: a bend radius less the sheet's thickness, an elevation, a distance above zero
    }

}

using System;

namespace Teigha.Runtime
{
  /// <summary>   
  /// .NET wrapper class for the native class OdRxOverrule.
  /// 
  /// <para>Corresponding C++ classes: <see cref="OdRxOverrule"/></para>
  /// </summary>
  [Wrapper("OdRxOverrule")]
  public abstract class Overrule : RXObject
  {
    public abstract void SetNoFilter();

    public abstract void SetCustomFilter();

    public abstract void SetExtensionDictionaryEntryFilter(string entryName);

    public abstract void SetIdFilter(Teigha.DatabaseServices.ObjectId[] ids);

    public abstract void SetXDataFilter(string registeredApplicationName);

    internal Overrule(IntPtr unmanagedPointer, bool autoDelete)
        : base(unmanagedPointer, autoDelete)
    { }

    internal unsafe OdRxOverrule* GetImpObj()
    {
      return (OdRxOverrule*) UnmanagedObject.ToPointer();
    }
    
    public static unsafe void AddOverrule(RXClass targetClass, Overrule overrule, bool bAtLast)
    {
        // Both arguments are dereferenced for native pointers below, so null is rejected first.
        if (targetClass == null || overrule == null)
            throw new ArgumentNullException();
        
        // bAtLast chooses whether the overrule goes at the end of the class's overrule chain or at
        // the front.
        OdRxOverrule.addOverrule((OdRxClass*)targetClass.UnmanagedObject, (OdRxOverrule*)overrule.UnmanagedObject, bAtLast);
    }

    public static unsafe bool HasOverrule(RXObject overruledSubject, RXClass targetClass)
    {
      if (targetClass == null || overruledSubject == null)
        throw new ArgumentNullException();
      return OdRxOverrule.hasOverrule((OdRxObject*) overruledSubject.UnmanagedObject, (OdRxClass*) targetClass.UnmanagedObject);
    }

    /// <summary>
    /// Removes the overrule from the specified class.
    /// </summary>
    /// <exception cref="Exception">Thrown if no such overrule.</exception>
    public static unsafe void RemoveOverrule(RXClass targetClass, Overrule overrule)
    {
      if (targetClass == null || overrule == null)
        throw new ArgumentNullException();
      // Removing an overrule that was never added for this class returns a non-OK result, which
      // becomes an exception.
      OdResult res = OdRxOverrule.removeOverrule(
        (OdRxClass *)targetClass.UnmanagedObject,
        (OdRxOverrule *)overrule.UnmanagedObject);
      if (res != OdResult.eOk)
        throw new Exception((ErrorStatus)res);
    }

    /// <summary>
    /// A process-wide switch: while it is off, registered overrules are not applied.
    /// </summary>
    public static unsafe bool Overruling { get{ return OdRxOverrule.overruling(); } set { OdRxOverrule.setOverruling(value); } }
    
    /// <summary>
    /// Returns true if and only if the given overrule is
    /// applicable to the overruled subject.
    /// </summary>
    public virtual bool IsApplicable(RXObject overruledSubject)
    {
        // The default accepts every subject; override to narrow which objects this overrule
        // affects.
        return true;
    }
  }
}

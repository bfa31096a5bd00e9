using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Reflection;

using Pelvira.CustomObjectBase;
using Pelvira.DatabaseServices;


namespace Pelvira.CustomObjectBase.Serialization
{
  /// <summary>
  /// Empty ISerializable type: it writes nothing and reads nothing, so any data bound to it is
  /// discarded.
  /// </summary>
  [Serializable]
  internal class FakeNetFrameworkSerializationType : System.Runtime.Serialization.ISerializable
  {
    public FakeNetFrameworkSerializationType(SerializationInfo info, StreamingContext context) { }
    public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
    {
    }
  }

  internal partial class McRealObjectBinder : System.Runtime.Serialization.SerializationBinder
  {
    private string assemVer;
    private string typeVer;
    public McRealObjectBinder()
    {
    }

    public McRealObjectBinder(Type t)
    {
      this.assemVer = t.Assembly.FullName;
      this.typeVer = t.FullName;
    }

    public McRealObjectBinder(string asmName, string typeName)
    {
      this.assemVer = asmName;
      this.typeVer = typeName;
    }

    /// <summary>
    /// Rebinds types that lived in the "telvovel" assembly to MapiBaseTypes. The lookup tries the
    /// whole type in MapiBaseTypes first, then rewrites each ", telvovel..." generic argument up to
    /// its closing ']'. For example, "List`1[[X, telvovel, V=1]]" becomes "List`1[[X,
    /// MapiBaseTypes]]". Both lookups are case-insensitive and return null instead of throwing.
    /// </summary>
    private System.Type ResolveTypeMovedFromTelvovelToMapiBaseTypes(string assemblyName, string typeName)
    {
      Type t = null;

      if (assemblyName.StartsWith("telvovel", StringComparison.OrdinalIgnoreCase))
        t = Type.GetType("" + typeName + ", MapiBaseTypes", false, true);

      if (t == null)
      {
        string modTypeName = typeName;
        int sIndex = typeName.IndexOf(", telvovel", StringComparison.OrdinalIgnoreCase);
        if (sIndex != -1)
        {
          do
          {
            int endBracket = modTypeName.IndexOf("]", sIndex);
            // With no closing bracket, the rest of the name cannot be rewritten, so the loop stops
            // and the partly rewritten name is looked up as is.
            if (endBracket == -1)
              break;

            modTypeName = modTypeName.Remove(sIndex, endBracket - sIndex);
            modTypeName = modTypeName.Insert(sIndex, ", MapiBaseTypes");
            sIndex = modTypeName.IndexOf(", telvovel", StringComparison.OrdinalIgnoreCase);

          } while (sIndex != -1);
        }
        t = Type.GetType("" + modTypeName + ", " + assemblyName + "", false, true);

      }

      return t;
    }
  }
}

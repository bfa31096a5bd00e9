// Stand-in for the application's licence service behind [ProtectedMethod] (HostMgd.Native.Licensing):
// it holds no licence for any key, so a protected command is refused before it runs. No key is
// read, made or accepted here.
using System.Reflection;
using Teigha.Runtime;

namespace HostMgd.Native.Licensing
{
    public static class ProtectedMethods
    {
        /// <summary>Refuses a method that carries a licence key; others pass.</summary>
        public static void Demand(MethodInfo method)
        {
            if (method.IsDefined(typeof(ProtectedMethodAttribute), false))
                throw new Exception(ErrorStatus.NotApplicable, "The command " + method.Name + " is not licensed.");
        }
    }
}

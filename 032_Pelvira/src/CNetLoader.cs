/*
 * Keeps the loader's state for managed extensions: the loaded assemblies, the extension
 * application objects and the command pointers. Attach hooks the current AppDomain's
 * AssemblyResolve and AssemblyLoad events to Module1 handlers. It also records the directory of
 * the executing assembly under MCS_MAIN_ASSEMBLY_PATH. Deattach terminates each extension
 * application, clears all three lists and unhooks the delegates that Attach stored, so Attach has
 * to run before Deattach. LoadDLL forwards to its two-argument overload and ProcessSelf forwards
 * to ProcessAssembly.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Reflection;

using Pelvira.Runtime;
using Pelvira.DatabaseServices;
using Pelvira.ApplicationServices;

internal sealed partial class CNetLoader
{
    public List<Assembly> m_pAssemblies = new List<Assembly>();
    public List<IExtensionApplication> m_pExtApps = new List<IExtensionApplication>();
    public List<System.IntPtr> m_Commands = new List<System.IntPtr>();

    public System.ResolveEventHandler m_pResolveHadler = null;
    public System.AssemblyLoadEventHandler m_pOnAssemblyLoadHandler = null;

    public void Attach()
    {
        m_pResolveHadler = new System.ResolveEventHandler(Module1.ResolveAssembly);
        m_pOnAssemblyLoadHandler = new AssemblyLoadEventHandler(Module1.OnAssemblyLoad);

        AppDomain pDomain = AppDomain.CurrentDomain;
        pDomain.AssemblyResolve += m_pResolveHadler;
        pDomain.AssemblyLoad += m_pOnAssemblyLoadHandler;

        // The path is written only when the domain has no value under this key, so any value
        // already stored is kept.
        if (pDomain.GetData("MCS_MAIN_ASSEMBLY_PATH") == null)
        {
            pDomain.SetData("MCS_MAIN_ASSEMBLY_PATH", Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location));
        }
    }

    public void Deattach()
    {
        // Terminate is called on every extension application before the list is cleared, so each
        // one gets exactly one call per Deattach.
        for (int i = 0; i < m_pExtApps.Count; i++)
        {
            m_pExtApps[i].Terminate();
        }
        m_pExtApps.Clear();

        for (int i = 0; i < m_Commands.Count; i++)
        {
            // Call the Dispose when it is disposable
            IDisposable iDiposable = (object)m_Commands[i] as IDisposable;
            if (iDiposable != null)
            {
                iDiposable.Dispose();
            }
        }
        m_Commands.Clear();

        m_pAssemblies.Clear();

        var pDomain = AppDomain.CurrentDomain;
        pDomain.AssemblyResolve -= m_pResolveHadler;
        pDomain.ResourceResolve -= m_pResolveHadler;
        pDomain.AssemblyLoad -= m_pOnAssemblyLoadHandler;
    }

    public int LoadDLL(String sPath)
    {
        Assembly pAssm = null;
        // The loaded assembly is discarded and only the overload's int result is returned.
        return LoadDLL(sPath, out pAssm);
    }

    public int ProcessSelf()
    {
        return ProcessAssembly(excecutingAssm);
    }

    /// <summary>
    /// Built once by the static initializer, so ProcessSelf always processes the assembly that
    /// contains this loader.
    /// </summary>
    private static Assembly excecutingAssm = Assembly.GetExecutingAssembly();
    private static AssemblyName excecutingAssmName = excecutingAssm.GetName();
}

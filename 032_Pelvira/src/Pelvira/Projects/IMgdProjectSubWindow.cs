/*
 * Extends the base dialog contract with three calls that set an application type, set a project
 * and update the project; each returns a bool marshalled as one byte.
 */
namespace Pelvira.Projects
{
    using System.Runtime.InteropServices;
    using Pelvira.Base;
    using Pelvira.DataServices;

    public interface IMgdProjectSubWindow : IMgdBaseDialog
    {
        [return: MarshalAs( UnmanagedType.U1 )]
        bool SetApplicationType( string sAppType );

        [return: MarshalAs( UnmanagedType.U1 )]
        bool SetProject( McProject Project );

        [return: MarshalAs( UnmanagedType.U1 )]
        bool UpdateProject();
    }
}

/*
 * Defines a disposable tree control: create it, then resize it, get its handle, and attach the MFC
 * spec dialog wrapper; then select spec objects and receive assembly unit record changes.
 */
namespace Pelvira.Symbols.Specification
{
    using System;
    using System.Windows.Forms;
    using Pelvira.Symbols;

#pragma warning disable CS1591
    public interface ISpecObjectsTreeNetControl_NetPart : IDisposable
    {
        void CreateControl();

        void DestroyControl();

        IntPtr GetHandle();

        DialogResult Resize( int x, int y, int width, int height );

        void Set_MFC_SpecDialogWrapper( MFC_SpecDialogWrapper mfcSpecDialogWrapper );

        void SelectSpecObject( McObjectId specObjID );

        /// <summary>
        /// Record notifications carry the spec object id and a record id, and the edit notification
        /// also carries a field id.
        /// </summary>
        void On_AssemblyUnitRecord_Created( McObjectId specObjID, int auRecID );

        void On_AssemblyUnitRecord_Edited( McObjectId specObjID, int auRecID, int iFieldID );

        void On_AssemblyUnitRecord_Deleted( McObjectId specObjID, int auRecID );
    }
#pragma warning restore CS1591
}

/*
 * Contract for a disposable element filter control. It is configured from XML, a filter property
 * source and cached content, and Init receives a callback object. InitControl binds a project node
 * and technique index, after which selections come back as project-node lists.
 */
using Pelvira.Projects;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml;

namespace Pelvira.DataServices
{
    public interface INetDbCtl : IDisposable
    {
        #region IMcNetDBElementFilterCtrl
        DialogResult ShowCtlAsDialog(System.Windows.Forms.IWin32Window owner, string Title, IWindowsFormsEditorService edSvc);
        void CreateCtl();
        void Init(McNetDBElementFilterCtrl pCallBack);
        bool InitXML(XmlDocument doc);
        /// <summary>
        /// Both InitXML overloads accept XML, either as a parsed document or as a string, and
        /// report success.
        /// </summary>
        bool InitXML(string str);

        bool SetFilterProperties(McXmlPropertySrc src);

        bool SetContentXML(XmlDocument pCache);

        void InitControl(McPrjNode node, bool AllTechnics, int TechIndex, bool SingleSelection);
        int GetCurrentTechIndex();
        List<McPrjNode> GetSelectedAsPNodes();
        List<McPrjNode>  GetAllAsPNodes(bool bUpdatePreviously);

        IntPtr GetHandle();
        void SetProgressValue(int val);
        void Stop();
        #endregion
    }
}

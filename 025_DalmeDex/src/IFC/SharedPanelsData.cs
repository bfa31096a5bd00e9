/*
 * Holds state that the IFC panels share: the active and previous document representation, and the
 * type descriptors shown in the properties grid. Setting IfcPropertiesPanelCTD stores the
 * descriptor and also pushes it to the grid when the properties panel exists, its tab is visible
 * and its grid exists.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Pelvira;
using Pelvira.Geometry;
using Pelvira.AplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.ComponentModel;
using DalmeDex.IFC;

namespace DalmeDex.IFC
{
    public class SharedPanelsData
    {
        public DocRep ActiveDocRep
        {
            get { return m_activeDocRep; }
            // PreviousDocRep changes only when a non-null active value is replaced by a different
            // one. Setting A, then B, gives previous A; setting B again leaves it A; setting null
            // then makes previous B.
            set
            {
                if (m_activeDocRep != null && m_activeDocRep != value)
                    m_previousDocRep = m_activeDocRep;
                
                m_activeDocRep = value;
            }
        }
        private DocRep m_activeDocRep;

        public DocRep PreviousDocRep
        {
            get { return m_previousDocRep; }
        }
        private DocRep m_previousDocRep;

        public CustomTypeDescriptor IfcPropertiesPanelEmptyCTD
        {
            get { return m_ifcPropertiesPanelEmptyCTD; }
        }
        /// <summary>
        /// Created once per instance with no descriptors, so a grid showing it has no rows.
        /// </summary>
        private CustomTypeDescriptor m_ifcPropertiesPanelEmptyCTD = new CustomTypeDescriptor(new List<CustomPropertyDescriptor>());

        public CustomTypeDescriptor IfcPropertiesPanelCTD
        {
            get { return m_ifcPropertiesPanelCTD; }
            set
            {
                m_ifcPropertiesPanelCTD = value;

                // If the tab is hidden the descriptor is only stored, and the grid does not show
                // it until it is assigned again.
                if (Initializer.IfcPropertiesPanelInstance != null && Utils.GetTabVisibility(Initializer.IfcPropertiesPanelInstance.PanelWrapper) && Initializer.IfcPropertiesPanelInstance.propertyGrid != null)
                    Initializer.IfcPropertiesPanelInstance.propertyGrid.SelectedObject = m_ifcPropertiesPanelCTD;
            }
        }
        private CustomTypeDescriptor m_ifcPropertiesPanelCTD;
    }
}

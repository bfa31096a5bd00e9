/*
 * A record node whose property grid shows format and an add-to-specification visibility entry as
 * well as designation and denomination. It keeps the record node's synchronisation and replaces
 * only how the type descriptor is built.
 */
using Pelvira;
using Pelvira.Symbols.Specification;
using Pelvira.Wpf.ViewModels;
using Pelvira.Wpf.ViewModels.Commands;
using McSpec.Resources;

namespace McSpec.ViewModels
{
	public class SpecDocument_ViewModel : SpecRecNodeViewModel
	{


		#region constructor

		public SpecDocument_ViewModel(SpecBaseNodeViewModel parentNodeVM, McSpecification parentSpec, SpecRecord rec)
			: base(parentNodeVM, parentSpec, rec)
		{

		}




		#endregion

		protected override void InitTypeDescriptor()
		{
			// The descriptor is built once. If there is no assembly-unit parent with a non-null
			// spec object ID, it stays empty. Because m_TD is already set by then, later calls do
			// not retry the build.
			if (this.m_TD == null)
			{
				m_TD = new SpecTreeNode_TypeDescriptor();

				SpecAssemblyUnitViewModel assemblyUnitVM = GetParent_AssemblyUnit();
				if (assemblyUnitVM == null || assemblyUnitVM.SpecObjID.IsNull)
					return;

				m_TD.AddProperty(new SpecContent_PropertyDescriptor(this, Strings.Designation, assemblyUnitVM.SpecObjID, this.RecordID, SpecStandartFields.SPEC_RECORD_DESIGNATION, typeof(string)));
				m_TD.AddProperty(new SpecContent_PropertyDescriptor(this, Strings.Denomination, assemblyUnitVM.SpecObjID, this.RecordID, SpecStandartFields.SPEC_RECORD_DENOMINATION, typeof(string)));
				m_TD.AddProperty(new SpecContent_PropertyDescriptor(this, Strings.Format, assemblyUnitVM.SpecObjID, this.RecordID, SpecStandartFields.SPEC_RECORD_FORMAT, typeof(string)));
				// Unlike the three string fields above, the flags field goes through a dedicated
				// visibility descriptor.
				m_TD.AddProperty(new SpecContent_IsRecordVisible_PropertyDescriptor(this, Strings.AddToSpecification, assemblyUnitVM.SpecObjID, this.RecordID, SpecStandartFields.SPEC_RECORD_FLAGS));
			}
		}
	}
}

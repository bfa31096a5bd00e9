using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using System.ComponentModel;
using System.Resources;

namespace Pelvira.Wpf.Dialogs
{
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0"), DebuggerNonUserCode]
	public class McExpressionEditorResources
	{

		internal McExpressionEditorResources()
		{
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public static ResourceManager ResourceManager
		{
			get
			{
				if (McExpressionEditorResources.resourceMan == null)
				{
					McExpressionEditorResources.resourceMan = new ResourceManager("Talveria.Pelvira.Wpf.Dialogs.McBuildExpressionDialog.McExpressionEditorResources", typeof(McExpressionEditorResources).Assembly);
				}
				return McExpressionEditorResources.resourceMan;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public static CultureInfo Culture
		{
			get
			{
				return McExpressionEditorResources.resourceCulture;
			}
			set
			{
				McExpressionEditorResources.resourceCulture = value;
			}
		}

		public static string AddObjectsCommandDescription
		{
			get
			{
				return McExpressionEditorResources.ResourceManager.GetString("AddObjectsCommandDescription", McExpressionEditorResources.resourceCulture);
			}
		}

		public static string DeleteObjectCommandDescription
		{
			get
			{
				return McExpressionEditorResources.ResourceManager.GetString("DeleteObjectCommandDescription", McExpressionEditorResources.resourceCulture);
			}
		}

		public static string Error
		{
			get
			{
				return McExpressionEditorResources.ResourceManager.GetString("Error", McExpressionEditorResources.resourceCulture);
			}
		}

		public static string SelectObjectsPrompt
		{
			get
			{
				return McExpressionEditorResources.ResourceManager.GetString("SelectObjectsPrompt", McExpressionEditorResources.resourceCulture);
			}
		}

		private static ResourceManager resourceMan;

		private static CultureInfo resourceCulture;
	}
}

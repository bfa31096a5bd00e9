/*
 * Extends IMgdBaseDialog with three bool-returning calls that set the application type, set the
 * McProject and update it.
 */
namespace Pelvira.Projects
{
	public interface IMgdProjectSubWindow : Pelvira.DataServices.IMgdBaseDialog
	{
		bool SetApplicationType(string sAppType);
		bool SetProject(McProject Project);
		bool UpdateProject();
	}
}

namespace Pelvira.Mc3D.GUI.StatusInfo
{
	// Важность
	enum Status // Severity-Градация по важности
	{
		Information,
		Warning,
		Error,
	}
}

/*
 * Maps a current double plus an extra parameter object to a new double.
 */
namespace Renlelia.GUI.Controls.McsPropertyGrid.Base;

public delegate double GetNewDoubleValue(double currentValue, object additionalParametr);

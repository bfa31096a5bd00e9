/*
 * Declares the property-grid handler signatures; the two mouse handlers take only their event
 * args, while the image and value-change handlers also take a sender.
 */
namespace Renlelia.GUI.Controls.McsPropertyGrid.Base;

public delegate void ImageIndexQueryEventHandler(object sender, ImageIndexEventArgs e);

public delegate void PropertiesValueChangedEventHandler(object sender, PropertiesValueChangedEventArgs e);

public delegate void PropertyMouseClickEventHandler(PropertyMouseClickEventArgs e);

public delegate void PropertyMouseUpEventHandler(PropertyMouseUpEventArgs e);

public delegate void RowImageClickEventHandler(object sender, ImageIndexEventArgs e);

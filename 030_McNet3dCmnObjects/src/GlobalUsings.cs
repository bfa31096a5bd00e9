// The namespaces that Main.cs, KmWeldSpecification.cs and WeldSpecTableExt.cs use without using
// directives of their own.
global using System;
global using System.Collections.Generic;
global using System.Drawing;
global using System.Linq;
global using Pelvira;
global using Pelvira.AplicationServices;
global using Pelvira.CustomObjectBase;
global using Pelvira.DatabaseServices;
global using Pelvira.Geometry;
global using Pelvira.Runtime;
global using Pelvira.Symbols.Tables;
global using Pelvira.Objects;
// WeldProperty.cs names the unit enums as Units.X.
global using Units = Pelvira.Units;
global using ObjectOverlays = Pelvira.Constants.ObjectOverlays;
global using Mc3D = Pelvira.Mc3D;
// KmWeldInst.cs names the constant classes as Constants.X.
global using Constants = Pelvira.Constants;
global using StandardObjects = Pelvira.DatabaseServices.StandardObjects;

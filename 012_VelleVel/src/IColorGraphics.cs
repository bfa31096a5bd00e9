/*
 * Disposable contract for graphics with colour and transparency that can be shown or hidden and
 * given object IDs through a function.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Pelvira;
using Pelvira.DatabaseServices;

namespace VelleVel
{
    internal interface IColorGraphics : IDisposable
    {
        Color Color { get; set; }
        double Transparency { get; set; }
        void Hide();
        void Show();

        void UseObjects(Func<IEnumerable<McObjectId>> func);
    }
}

/*
 * Shows the edited color as the background of a flat button and lets the user pick a new one from
 * a standard color dialog. InitializeControlVariable records the target type and seeds the button
 * and the stored value, but only when the start value is a Color. The click handler writes the
 * picked color to both the button and TargetProperty.
 */
using System;
using Pelvira;
using System.Windows.Forms;
using Pelvira.CustomEntityData;
using Pelvira.Runtime;
using System.Drawing;
using Renlelia.GUI.Controls.McsPropertyGrid.Base;
using Brilelio.Interfaces;
using Renlelia.DrawService;
using Pelvira.Geometry;
using Pelvira.ComponentModel;
using Pelvira.Units;

namespace Renlelia.GUI.Controls.McsPropertyGrid.Secondary
{
    /// <summary>
    /// This class is a explicit editor for <see cref="System.Drawing.Color"/> type
    /// </summary>
    internal class ColorMcsPropertyEditor : McPropertyEditor
    {
        System.Windows.Forms.Button btn;
        ColorDialog cd;
        public ColorMcsPropertyEditor()
        {
            btn = new System.Windows.Forms.Button();
            btn.FlatStyle = FlatStyle.Flat;

            _targetPropertyControl = btn;
            btn.Height = Base.McsPropertyGrid.StandardControlHeight;

            cd = new ColorDialog();
            // FullOpen false opens the dialog with the custom-color panel collapsed.
            cd.FullOpen = false;


            btn.Click += new EventHandler(button_Click);


        }

        private void button_Click(object sender, EventArgs e)
        {
            DialogResult res = cd.ShowDialog();
            // Cancelling or closing the dialog leaves the button and the property unchanged.
            if (res == System.Windows.Forms.DialogResult.OK || res == System.Windows.Forms.DialogResult.Yes)
            {
                btn.BackColor = cd.Color;
                this.TargetProperty = cd.Color;
            }
        }   

        public override void InitializeControlVariable(object startPropertyValue, Type type)
        {
                _targetPropertyType = type;
                if (startPropertyValue is Color)
                {
                    btn.BackColor = (Color)startPropertyValue;
                    _propertyValue = startPropertyValue;                   
                }
         
        }
    }
}

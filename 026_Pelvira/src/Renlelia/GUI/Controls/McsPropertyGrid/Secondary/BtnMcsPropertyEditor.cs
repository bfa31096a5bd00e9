/*
 * Presents a property value as the caption of a button that is 10 pixels taller than the grid's
 * standard control height. InitializeControlVariable stores the value and type and sets the
 * caption.
 */
using System;
using System.Windows.Forms;
using Pelvira;
using Renlelia.GUI.Controls.McsPropertyGrid.Base;

namespace Renlelia.GUI.Controls.McsPropertyGrid.Secondary
{
    internal class BtnMcsPropertyEditor : McPropertyEditor
    {
        #region Constructors
        public BtnMcsPropertyEditor()
        {
            btn = new Button();
            this._targetPropertyControl = btn;
            btn.Height = McsPropertyGrid.Base.McsPropertyGrid.StandardControlHeight + 10;
            btn.Click += new EventHandler(btn_Click);
        }
        #endregion        
        #region Private Methods
        /// <summary>
        /// The click handler has an empty body.
        /// </summary>
        void btn_Click(object sender, EventArgs e)
        {
        }
        #endregion
               
        #region override Methods
        public override void InitializeControlVariable(object startPropertyValue, Type type)
        {
            this._targetPropertyType = type;
            this._propertyValue = startPropertyValue;
            // A null start value keeps the previous caption.
            if (startPropertyValue != null)
                btn.Text = Pelvira.Util.ObjectToString(startPropertyValue);
        }
        #endregion


        #region Fields
        private Button btn;        
        #endregion
    }
}

/*
 * User control that shows an image above a property grid and passes the grid's target names,
 * selected object and change notifications through to its host. The image comes either from a
 * directly set Image or from a file location, and _getImageFromSource records which was used last.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

using Pelvira;
using Pelvira.AplicationServices;
using Renlelia.GUI.Controls.McsPropertyGrid.Base;

namespace Pelvira.WinForms.Controls.McsDbFilterCtr
{
    public partial class WeightParamCtrl : UserControl
    {
        public WeightParamCtrl()
        {
            InitializeComponent();
            // Grid changes are re-raised through PropertyChanged, so hosts subscribe here instead
            // of to the inner grid.
            this.propertyGrid1.PropertiesValueChanged += new PropertiesValueChangedEventHandler(propertyValueChanged);
            this.propertyGrid1.UseAlternativeGetDoubleMethod = true;
        }

        [Category("Data")]
        public String[] TargetPropertiesNames
        {
            get
            {
                // The getter returns a new array and the setter copies into a new list, so later
                // changes to the caller's array don't reach the grid; null clears the names.
                if (this.propertyGrid1.TargetPropertiesNames != null)
                {
                    return this.propertyGrid1.TargetPropertiesNames.ToArray();
                }
                return null;
            }
            set
            {
                if (value != null)
                {
                    List<String> names = new List<String>(value);
                    this.propertyGrid1.TargetPropertiesNames = names;
                    return;
                }
                this.propertyGrid1.TargetPropertiesNames = null;
            }
        }

        [Category("Data")]
        public Object SelectedObject
        {
            get { return this.propertyGrid1.SelectedObject; }
            set { this.propertyGrid1.SelectedObject = value; }
        }
        
        [Category("Data")]
        public Image Image
        {
            get { return this.pictureBox1.Image; }
            // Setting Image directly clears the flag; setting ImageSourceName sets it.
            set { this.pictureBox1.Image = value; _getImageFromSource = false; }
        }

        [Category("Data")]
        public String ImageSourceName
        {
            get { return this.pictureBox1.ImageLocation; }
            set { this.pictureBox1.ImageLocation = value; _getImageFromSource = true;}
        }

        /// <summary>
        /// Tries path\name first, then the same name in the resource data folder. It returns false
        /// and leaves the current location unchanged when neither file exists, and it never updates
        /// the source flag.
        /// </summary>
        public Boolean SetImageSource(String path, String name)
        {
            if (File.Exists(path + @"\" + name))
            {
                this.pictureBox1.ImageLocation = path + @"\" + name;
            }
            else
            {
                string fullPath = McContext.GetDataPath(McContext.DataPathType.Resource) + @"\" + name;
                if (File.Exists(fullPath))
                {
                    this.pictureBox1.ImageLocation = fullPath;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        [Category("Data")]
        public bool IsImageTakenFromSource
        {
            get { return this._getImageFromSource; }
        }
        
        
        Boolean _getImageFromSource = true;

        public void RegisterGetMeasureMethod(GetNewDoubleValue alternativeMethod)
        {
            this.propertyGrid1.RegisterGetMeasureMethod(alternativeMethod);
        }

        public event PropertiesValueChangedEventHandler PropertyChanged;

        private void propertyValueChanged(Object s, PropertiesValueChangedEventArgs e)
        {
            // Raised only when someone has subscribed; sender and arguments pass through
            // unchanged.
            if (PropertyChanged != null)
                PropertyChanged(s, e);
        }
    }
}

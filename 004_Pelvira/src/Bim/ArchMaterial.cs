/*
 * Holds one material layer as a mutable name, width and color, with no checks on any of them.
 */
namespace Pelvira.Bim
{
    using System;
    using System.Drawing;

    public class ArchMaterial
    {
        private string _Name;
        private double _Width;
        private Color _Color;

        public ArchMaterial(string name, double width, Color color)
        {
            this._Name = name;
            this._Width = width;
            this._Color = color;
        }

        /// <summary>
        /// Defaults to an empty name, zero width and Color.Black, so a material built this way can
        /// be filled in through the setters afterwards.
        /// </summary>
        public ArchMaterial()
        {
            this._Name = "";
            this._Width = 0.0;
            Color color = Color.Black;
            this._Color = color;
            // Keeps this instance reachable up to this point and has no effect on the stored
            // values.
            GC.KeepAlive(this);
        }

        public string Name
        {
            get
            {
                return this._Name;
            }
            set
            {
                this._Name = value;
            }
        }

        public double Width
        {
            get
            {
                return this._Width;
            }
            set
            {
                this._Width = value;
            }
        }

        public Color Color
        {
            get
            {
                return this._Color;
            }
            set
            {
                this._Color = value;
            }
        }
    }
}

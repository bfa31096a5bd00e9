/*
 * Represents one named value, optionally tagged with a category string and a category index, where
 * index -1 means no index. ToString joins these parts into a single line.
 */
namespace Pelvira.Bim
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    public class IfcProperty
    {
        private string _Name;
        private string _Category;
        private int _CategoryIndex;
        private object _Value;

        public IfcProperty(string name, object value)
        {
            this._Name = name;
            this._Category = "";
            this._Value = value;
            // The two shorter constructors set the index to -1, which
            // IsFromUniquelyNamedPropertySet reads as having no index.
            this._CategoryIndex = -1;
        }

        public IfcProperty(string name, string category, object value)
        {
            this._Name = name;
            this._Category = category;
            this._Value = value;
            this._CategoryIndex = -1;
        }

        public IfcProperty(string name, string category, int categoryIndex, object value)
        {
            this._Name = name;
            this._Category = category;
            this._Value = value;
            this._CategoryIndex = categoryIndex;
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

        public string Category
        {
            get
            {
                return this._Category;
            }
            set
            {
                this._Category = value;
            }
        }

        public int CategoryIndex
        {
            get
            {
                return this._CategoryIndex;
            }
            set
            {
                this._CategoryIndex = value;
            }
        }

        public object Value
        {
            get
            {
                return this._Value;
            }
            set
            {
                this._Value = value;
            }
        }

        public bool IsFromUniquelyNamedPropertySet
        {
            // Marshals the flag as a one-byte value for native callers.
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // True whenever the index is -1, including when the four-argument constructor was
                // given -1 explicitly.
                return this._CategoryIndex == -1;
            }
        }

        public override string ToString()
        {
            // The index is printed only when it is not -1. For example, category "Walls", index 2,
            // name "Height" and value 3 give "Walls2.Height = 3", and with index -1 they give
            // "Walls.Height = 3". With the two-argument constructor the empty category gives
            // ".Height = 3".
            object[] args = new object[] { this._Category, (this.IsFromUniquelyNamedPropertySet ? string.Empty : this._CategoryIndex.ToString()), this._Name, this._Value };
            string ifcProperty = string.Format("{0}{1}.{2} = {3}", args);
            GC.KeepAlive(this);
            return ifcProperty;
        }
    }
}

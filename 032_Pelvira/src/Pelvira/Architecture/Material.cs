/*
 * An IMaterial value with a name, category, priority and hatch geometry, identified by its name
 * alone: Equals and GetHashCode both use only Name. The hatch setter stores a clone, so every
 * constructor and every assignment keeps a separate geometry object rather than the caller's
 * instance.
 */
using System;
using McMaterialLibrary = global::IMcMaterialLibrary;
using Pelvira.Geometry;

namespace Pelvira.Architecture
{
    public class Material : IMaterial
    {
        private EntityGeometry _hatch;
        /// <summary>
        /// Конструктор класса "Материал"
        /// </summary>
        /// <param name="material">Материал стенки</param>
        public Material(IMaterial material)
        {
            // Copies through the property setters, so the hatch of material is cloned rather than
            // shared.
            Name = material.Name;
            Category = material.Category;
            Priority = material.Priority;
            Hatch = material.Hatch;
        }

        /// <summary>
        /// Конструктор класса "Материал"
        /// </summary>
        ///<param name="name">Имя материала</param>
        ///<param name="category">Категория материала</param>
        ///<param name="priority">Приоритет материала</param>
        ///<param name="hatchGeometry">Геометрия штриховки материала</param>
        public Material(string name, string category, int priority, EntityGeometry hatchGeometry)
        {
            Name = name;
            Category = category;
            Priority = priority;
            Hatch = hatchGeometry;
        }

        /// <summary>
        /// Конструктор класса "Материал"
        /// </summary>
        /// <param name="name">Имя материала</param>
        public Material(string name)
        {
            // A name-only material gets no category, no hatch and priority 1.
            Name = name;
            Category = null;
            Priority = 1;
            Hatch = null;
        }

        private string _name;
        public virtual string Name
        {
            get { return this._name; }
            set { this._name = value; }
        }

        private string _category;

        public virtual string Category
        {
            get { return this._category; }
            set { this._category = value; }
        }

        private int _priority;

        public virtual int Priority
        {
            get { return this._priority; }
            set { this._priority = value; }
        }

        public virtual EntityGeometry Hatch
        {
            get { return this._hatch; }
            // A null value stays null; anything else is stored as its Clone, while the getter
            // returns the stored instance itself.
            set { this._hatch = value == null ? null : (EntityGeometry)value.Clone(); }
        }

        public override string ToString()
        {
            return Name;
        }

        public override bool Equals(object obj)
        {
            // Any IMaterial counts, not just Material, and only the names are compared, ordinally,
            // with string.Equals. Two materials with null names are equal, and new
            // Material("Brick") equals another "Brick" that has a different priority.
            var material = obj as IMaterial;
            if (material == null)
                return false;

            string name = material.Name;

            return string.Equals(Name, name);
        }

        public override int GetHashCode()
        {
            return Name != null ? Name.GetHashCode() : 0;
        }
    }
}

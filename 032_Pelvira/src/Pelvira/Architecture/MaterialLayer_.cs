/*
 * A wall material layer that reports its own changes. Every setter except Hatch skips a value
 * equal to the current one; otherwise it raises MemberChanging through the inherited TrySet
 * helpers. If no handler cancels, the setter stores the value and then raises PropertyChanged with
 * the property name. The copy constructor and Clone produce a copy with its own hatch geometry.
 * Equals compares layers by width, color, priority, material name and hatch geometry.
 */
using System;
using System.Drawing;
using Pelvira.Geometry;

namespace Pelvira.Architecture
{
    public partial class MaterialLayer : NotifyPropertyChangedBase
    {
        private EntityGeometry hatch;
        private IMaterial m_Material;
        private double m_Width;
        private Color m_Color;
        private int m_Priority;

        public MaterialLayer()
        {
        }

        /// <summary>
        /// Копия слоя: материал, ширина, цвет, приоритет и копия штриховки.
        /// </summary>
        public MaterialLayer(MaterialLayer layer)
        {
            // Fields are copied directly rather than through the setters, so no MemberChanging or
            // PropertyChanged is raised; the material is shared by reference while the hatch is
            // cloned.
            m_Material = layer.m_Material;
            m_Width = layer.m_Width;
            m_Color = layer.m_Color;
            m_Priority = layer.m_Priority;
            hatch = layer.hatch is null ? null : (EntityGeometry)layer.hatch.Clone();
        }

        /// <summary>
        /// Материал
        /// </summary>
        public virtual IMaterial Material
        {
            get
            {
                return this.m_Material;
            }
            set
            {
                var material = this.m_Material;
                // Setting null over a non-null material also raises MemberChanging, so listeners can
                // cancel that change.
                if (this.TrySet(value, material))
                {
                    this.m_Material = value;
                    this.NotifyPropertyChanged("Material");
                }
            }
        }

        /// <summary>
        /// Ширина
        /// </summary>
        public virtual double Width
        {
            get
            {
                return this.m_Width;
            }
            set
            {
                // Uses the double overload of TrySet, which compares with Util.FEQ before raising
                // MemberChanging; a width that compares equal there is ignored without any events.
                if (!this.TrySet(value, this.m_Width))
                    return;
                this.m_Width = value;
                this.NotifyPropertyChanged("Width");
            }
        }

        /// <summary>
        /// Цвет
        /// </summary>
        public virtual Color Color
        {
            get
            {
                return this.m_Color;
            }
            set
            {
                Color color = this.m_Color;
                Color objB = value;
                // The color is stored only when it differs from the current one under Color.Equals
                // and MemberChanging is not cancelled; TrySet is evaluated only once the
                // inequality holds.
                if (objB == null ? color != null : !((object)objB).Equals((object)color) && this.TrySet())
                {
                    this.m_Color = value;
                    this.NotifyPropertyChanged("Color");
                }
            }
        }

        /// <summary>
        /// Приоритет (чем ниже, тем слой важнее)
        /// </summary>
        public virtual int Priority
        {
            get
            {
                return this.m_Priority;
            }
            set
            {
                // Priorities are widened to double so they can reuse the overload that compares
                // with Util.FEQ before raising MemberChanging.
                if (!this.TrySet((double)value, (double)this.m_Priority))
                    return;
                this.m_Priority = value;
                this.NotifyPropertyChanged("Priority");
            }
        }


        /// <summary>
        /// Hatch - слоя - полигон
        /// </summary>
        public virtual EntityGeometry Hatch
        {
            get { return this.hatch; }
            set
            {
                // The clone is made before MemberChanging is raised, so the layer never stores the
                // caller's instance. Unlike the other setters there is no equality check, so every
                // assignment, even of the same geometry or of null over null, raises both events
                // unless it is cancelled.
                var result = value is null ? null : (EntityGeometry)value.Clone();

                if (TrySet())
                {
                    hatch = result;
                    NotifyPropertyChanged("Hatch");
                }
            }
        }

        /// <summary>
        /// Создает копию и возвращает объект
        /// </summary>
        public virtual object Clone()
        {
            return new MaterialLayer(this);
        }

        /// <summary>
        /// Сравнивает слой с другим объектом
        /// </summary>
        /// <param name="obj">Объект для сравнения</param>
        /// <returns>true, если слои совпадают</returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (object.ReferenceEquals(this, obj))
                return true;
            // Accepts MaterialLayer and any subclass, so a layer can equal a derived layer with
            // the same base properties; extra state in the subclass is not compared.
            if (typeof(MaterialLayer).IsAssignableFrom(obj.GetType()))
            {
                var mLayer = obj as MaterialLayer;
                if (mLayer == null)
                    return false;
                var layerWidth = mLayer.Width;
                if (!Util.FEQ(Width,layerWidth))
                {
                    return false;
                }
                
                var layerColor = mLayer.Color;
                if (Color != layerColor)
                {
                    return false;
                }
                if (Priority != mLayer.Priority)
                {
                    return false;
                }
                // A material on only one side makes the layers differ; when both have one, only
                // the names are compared, and two null materials count as equal.
                if (Material == null && mLayer.Material != null || Material != null && mLayer.Material == null)
                {
                    return false;
                }
                else if (Material != null && mLayer.Material != null)
                {
                    var material = mLayer.Material.Name;
                    if (!object.Equals((object) Material.Name, (object) material))
                    {
                        return false;
                    }
                }
                // Hatch geometry must be null on both sides, or present on both and equal under
                // IsEqualTo.
                if (Hatch != null || mLayer.Hatch != null)
                {
                    if (Hatch == null || mLayer.Hatch == null)
                    {
                        return false;
                    }
                    var hatch = Hatch;
                    if (!hatch.IsEqualTo(mLayer.Hatch))
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }


    }
}

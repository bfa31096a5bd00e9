/*
 * Marks a property with extra flags and, optionally, a measurement category and a unit name that
 * describe its value. Constructors that take an explicit unit name pass it through checkUnit,
 * which resets any pair it rejects to Undefined. IsUnitsDefined then reports whether both parts
 * are still set.
 */
using System;
using Pelvira.Units;

namespace Pelvira {
    /// <summary>
    /// Several instances may sit on one property, and overriding properties inherit them.
    /// </summary>
    [AttributeUsage(System.AttributeTargets.Property, AllowMultiple = true, Inherited = true)]
    public sealed class ExtendedPropertyAttribute : Attribute {
        ExAttributesProperties m_flags;
        /// <summary>
        /// Checks the category and name pair set by the constructors that take a unit name.
        /// Category values 0 to 2 keep a name that is Default or has an integer value of at most
        /// 20. Categories 3 and 5 keep names of 30 or above, and other categories pass unchecked. A
        /// rejected pair becomes Undefined in both parts, so IsUnitsDefined turns false.
        /// </summary>
        void checkUnit() {
            switch ((int)UnitCategory) {
                case (int)MeasureCategory.Undefined:
                    UnitName = Name.Undefined;
                    break;
                case 0:
                case 1:
                case 2:
                    if ((UnitName != Name.Undefined) && ((UnitName == Name.Default) || ((int)UnitName <= 20)))
                        break;
                    UnitName = Name.Undefined;
                    UnitCategory = MeasureCategory.Undefined;
                    break;
                case 3:
                case 5:
                    if ((int)UnitName >= 30)
                        break;
                    UnitName = Name.Undefined;
                    UnitCategory = MeasureCategory.Undefined;
                    break;
                default:
                    break;
            }

        }
        #region Properties
        public ExAttributesProperties Flags {
            get { return m_flags; }
        }
        public MeasureCategory UnitCategory { get; private set; }
        public Name UnitName { get; private set; }
        #endregion
        #region Constructors
        public ExtendedPropertyAttribute(ExAttributesProperties flags) {
            m_flags = flags;
            UnitCategory = MeasureCategory.Undefined;
            UnitName = Name.Undefined;
        }
        /// <summary>
        /// The name becomes Default without going through checkUnit, and the flags keep their
        /// default value.
        /// </summary>
        public ExtendedPropertyAttribute(MeasureCategory unitCategory) {
            UnitCategory = unitCategory;
            UnitName = Name.Default;
        }
        public ExtendedPropertyAttribute(ExAttributesProperties flags, MeasureCategory unitCategory) {
            m_flags = flags;
            UnitCategory = unitCategory;
            UnitName = Name.Default;
        }
        public ExtendedPropertyAttribute(ExAttributesProperties flags, MeasureCategory unitCategory, Name unitName) {
            m_flags = flags;
            UnitCategory = unitCategory;
            UnitName = unitName;
            checkUnit();
        }
        public ExtendedPropertyAttribute(MeasureCategory unitCategory, Name unitName) {
            UnitCategory = unitCategory;
            UnitName = unitName;
            checkUnit();
        }
        #endregion
        public bool IsUnitsDefined {
            get {
                return ((UnitName == Name.Undefined) || (UnitCategory == MeasureCategory.Undefined)) ? false : true;
            }
        }
    }
}

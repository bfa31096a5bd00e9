/*
 * Wraps config sections that describe actions for an object. It exposes four string properties,
 * each read and written by key through the base Container, plus a read-only name taken from the
 * Container itself.
 */
using System.Collections.Generic;
using VelveNix.Cfg;

namespace VelveNix.Models.ObjectActions
{
    internal class ObjectAction : SectionElement
    {
        private const string RbSingleKey = "RbSingle";
        private const string RbMultyKey = "RbMulty";
        private const string DblClickSingleKey = "DblClickSingle";
        private const string DblClickMultyKey = "DblClickMulty";

        public ObjectAction(List<CfgSection> sections) : base(sections)
        {
        }

        /// <summary>
        /// The name comes from the Container rather than from a keyed property, so it cannot be
        /// changed through this type.
        /// </summary>
        public string Name => Container.GetName();

        public string? RbSingle
        {
            get => Container.GetString(RbSingleKey);
            set => Container.SetString(RbSingleKey, value);
        }

        public string? RbMulty
        {
            get => Container.GetString(RbMultyKey);
            set => Container.SetString(RbMultyKey, value);
        }

        public string? DblClickSingle
        {
            get => Container.GetString(DblClickSingleKey);
            set => Container.SetString(DblClickSingleKey, value);
        }

        public string? DblClickMulty
        {
            get => Container.GetString(DblClickMultyKey);
            set => Container.SetString(DblClickMultyKey, value);
        }
    }
}

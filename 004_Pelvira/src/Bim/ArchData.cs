/*
 * Groups the data describing one architectural object into four string-keyed property tables
 * (project, object, position and style) and a list of materials. The constructor creates every
 * collection, so none of the getters returns null. None of them has a setter, so callers fill and
 * read the same live collections through the interface types instead of replacing them.
 */
namespace Pelvira.Bim
{
    using System.Collections;
    using System.Collections.Generic;

    public class ArchData
    {
        /// <summary>
        /// Values are typed as object, so a reader must cast each entry back to the type its writer
        /// stored.
        /// </summary>
        private Dictionary<string, object> _ProjectProperties;
        private Dictionary<string, object> _ObjectProperties;
        private Dictionary<string, object> _PositionProperties;
        private Dictionary<string, object> _StyleProperties;
        private List<ArchMaterial> _Materials;

        public ArchData()
        {
            this._ProjectProperties = new Dictionary<string, object>();
            this._ObjectProperties = new Dictionary<string, object>();
            this._PositionProperties = new Dictionary<string, object>();
            this._StyleProperties = new Dictionary<string, object>();
            this._Materials = new List<ArchMaterial>();
        }

        public IDictionary<string, object> ProjectProperties
        {
            get
            {
                return this._ProjectProperties;
            }
        }

        public IDictionary<string, object> ObjectProperties
        {
            get
            {
                return this._ObjectProperties;
            }
        }

        public IDictionary<string, object> PositionProperties
        {
            get
            {
                return this._PositionProperties;
            }
        }

        public IDictionary<string, object> StyleProperties
        {
            get
            {
                return this._StyleProperties;
            }
        }

        public ICollection<ArchMaterial> Materials
        {
            get
            {
                return this._Materials;
            }
        }
    }
}

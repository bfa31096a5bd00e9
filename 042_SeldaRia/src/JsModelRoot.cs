/*
 * Holds a settable list of JsModelQuery items under the member name models.
 */
using System.Collections.Generic;
using Pelvira.Bim;

namespace SeldaRia {
    public class JsModelRoot {
        public List<JsModelQuery> models { get; set; }
    }
}

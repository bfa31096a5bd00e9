/*
 * Declares ActionMesh with only an empty parameterless constructor and no state.
 */
namespace BelneNor {
    public class ActionMesh {
        public ActionMesh() {
        }
    }
}

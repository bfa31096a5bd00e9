/*
 * Declares ActionBShaper as a partial class with only an empty constructor.
 */
namespace BelneNor {
    public partial class ActionBShaper {
        public ActionBShaper() {
        }
    }
}

/*
 * Declares the entry point; Main has an empty body and exits at once.
 */
using Pelvira.Bim;

namespace SeldaRia {
    static class Program {
        static void Main() {
        }
    }
}

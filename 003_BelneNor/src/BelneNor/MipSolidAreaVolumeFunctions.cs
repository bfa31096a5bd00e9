/*
 * Computes a mesh volume by passing the mesh through Module1.joh and returning the native
 * CalculateVolume result as a double.
 */
using BelneNor;
using System.Runtime.CompilerServices;

namespace BelneNor
{
    public class MipSolidAreaVolumeFunctions
    {
        public static unsafe double CalculateVolume(MbMesh mesh)
        {
            return Module1.CalculateVolume(Module1.joh(mesh));
        }

        public MipSolidAreaVolumeFunctions()
        {
        }
    }
}

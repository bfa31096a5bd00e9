/*
 * Declares a public class that holds no data and has only an empty constructor.
 */
namespace VelleVel
{
    using System.Windows.Forms;

    public class SmC3dBendsData
    {
        public SmC3dBendsData()
        {

        }
    }
}

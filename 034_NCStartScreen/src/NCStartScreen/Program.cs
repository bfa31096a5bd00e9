using System;
using System.Windows.Forms;

namespace NCStartScreen
{
    static class Program
    {
        /// <summary>
        /// args[0]: path of ini.xml (default ncss_files\ini.xml beside the program).
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            MainWindow window = new MainWindow(args);
            if (window.IsReady)
                Application.Run(window);
        }
    }
}

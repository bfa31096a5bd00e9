/*
 * Loads the icons for specification tree nodes on first use and caches each one as a static image
 * shared across the application. Every property follows the same pattern. Its backing field starts
 * null. The first get asks McImageService.GetCommonImage for a fixed common-image index, stores
 * the result and returns that same instance on later calls. The properties don't depend on each
 * other, and no order of access is required.
 */
using Pelvira.Utility;
using Pelvira.Wpf.Media;
using System.Windows.Media;

namespace McSpec
{
    public class ImageStore
    {
        /// <summary>
        /// The field is static, so one image instance serves every caller for the life of the
        /// process.
        /// </summary>
        private static System.Windows.Media.ImageSource m_Folder_ImageSource;
        public static System.Windows.Media.ImageSource Folder_ImageSource
        {
            get
            {
                // The image is fetched only while the field is still null, so if the service
                // returned null the lookup would be repeated on the next access.
                if (m_Folder_ImageSource == null)
                    m_Folder_ImageSource = McImageService.GetCommonImage(280);
                return m_Folder_ImageSource;
            }
        }

        /// <summary>
        /// This uses the same lazy cache as the folder icon, with a different common-image index.
        /// </summary>
        private static System.Windows.Media.ImageSource m_Document_ImageSource;
        public static System.Windows.Media.ImageSource Document_ImageSource
        {
            get
            {
                if (m_Document_ImageSource == null)
                    m_Document_ImageSource = Pelvira.Wpf.Media.McImageService.GetCommonImage(225);
                return m_Document_ImageSource;
            }
        }

        /// <summary>
        /// The image is looked up once and then shared.
        /// </summary>
        private static System.Windows.Media.ImageSource m_Complex_ImageSource;
        public static System.Windows.Media.ImageSource Complex_ImageSource
        {
            get
            {
                if (m_Complex_ImageSource == null)
                    m_Complex_ImageSource = Pelvira.Wpf.Media.McImageService.GetCommonImage(384);
                return m_Complex_ImageSource;
            }
        }

        /// <summary>
        /// The image is cached after the first successful lookup.
        /// </summary>
        private static System.Windows.Media.ImageSource m_Material_ImageSource;
        public static System.Windows.Media.ImageSource Material_ImageSource
        {
            get
            {
                if (m_Material_ImageSource == null)
                    m_Material_ImageSource = Pelvira.Wpf.Media.McImageService.GetCommonImage(583);
                return m_Material_ImageSource;
            }
        }

        /// <summary>
        /// This follows the same fetch-once pattern.
        /// </summary>
        private static System.Windows.Media.ImageSource m_Kit_ImageSource;
        public static System.Windows.Media.ImageSource Kit_ImageSource
        {
            get
            {
                if (m_Kit_ImageSource == null)
                    m_Kit_ImageSource = Pelvira.Wpf.Media.McImageService.GetCommonImage(609);
                return m_Kit_ImageSource;
            }
        }

        /// <summary>
        /// The image is fetched on first access and reused afterwards.
        /// </summary>
        private static System.Windows.Media.ImageSource m_StandardProduct_ImageSource;
        public static System.Windows.Media.ImageSource StandardProduct_ImageSource
        {
            get
            {
                if (m_StandardProduct_ImageSource == null)
                    m_StandardProduct_ImageSource = Pelvira.Wpf.Media.McImageService.GetCommonImage(25);
                return m_StandardProduct_ImageSource;
            }
        }
        
        /// <summary>
        /// This uses the same static cache pattern.
        /// </summary>
        private static System.Windows.Media.ImageSource m_OtherProduct_ImageSource;
        public static System.Windows.Media.ImageSource OtherProduct_ImageSource
        {
            get
            {
                if (m_OtherProduct_ImageSource == null)
                    m_OtherProduct_ImageSource = Pelvira.Wpf.Media.McImageService.GetCommonImage(282);
                return m_OtherProduct_ImageSource;
            }
        }

        /// <summary>
        /// The image is loaded once per process.
        /// </summary>
        private static System.Windows.Media.ImageSource m_AssemblyUnit_ImageSource;
        public static System.Windows.Media.ImageSource AssemblyUnit_ImageSource
        {
            get
            {
                if (m_AssemblyUnit_ImageSource == null)
                    m_AssemblyUnit_ImageSource = Pelvira.Wpf.Media.McImageService.GetCommonImage(569);
                return m_AssemblyUnit_ImageSource;
            }
        }

        /// <summary>
        /// This is lazily cached like the others.
        /// </summary>
        private static System.Windows.Media.ImageSource m_Detail_ImageSource;
        public static System.Windows.Media.ImageSource Detail_ImageSource
        {
            get
            {
                if (m_Detail_ImageSource == null)
                    m_Detail_ImageSource = Pelvira.Wpf.Media.McImageService.GetCommonImage(331);
                return m_Detail_ImageSource;
            }
        }

        /// <summary>
        /// The image is fetched once and shared.
        /// </summary>
        private static System.Windows.Media.ImageSource m_NoPartition_ImageSource;
        public static System.Windows.Media.ImageSource NoPartition_ImageSource
        {
            get
            {
                if (m_NoPartition_ImageSource == null)
                    m_NoPartition_ImageSource = Pelvira.Wpf.Media.McImageService.GetCommonImage(146);
                return m_NoPartition_ImageSource;
            }
        }

    }
}

/*
 * Mutable holder for a palette image's pixel size and its resource name and file, with no
 * validation and no loading.
 */
using System;

namespace HostMgd.Windows.ToolPalette
{
    public class ImageInfo
    {
        private System.Drawing.Size m_size;

        private System.String m_resourceName;

        private System.String m_resourceFile;

        /// <summary>
        /// Stores the arguments as given, so null names stay null, unlike with the parameterless
        /// constructor.
        /// </summary>
        public ImageInfo(System.Drawing.Size size, System.String resourceName, System.String resourceFile)
        {
            m_size = size;
            m_resourceName = resourceName;
            m_resourceFile = resourceFile;
        }

        /// <summary>
        /// The names start as empty strings, and Size keeps its default of 0 by 0.
        /// </summary>
        public ImageInfo()
        {
            m_resourceName = "";
            m_resourceFile = "";
        }

        /// <summary>
        /// Both string setters accept any value, including null.
        /// </summary>
        public string ResourceFile
        {
            get
            {
                return m_resourceFile;
            }
            set
            {
                m_resourceFile = value;
            }
        }

        public string ResourceName
        {
            get
            {
                return m_resourceName;
            }
            set
            {
                m_resourceName = value;
            }
        }

        public System.Drawing.Size Size
        {
            get
            {
                return this.m_size;
            }
            set
            {
                m_size = value;
            }
        }
    }
}

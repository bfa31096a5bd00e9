using System.Collections.Generic;
using System.IO;

namespace NCStartScreen
{
    public class TrailerLogsHtmlUpdaterData
    {
        /// <summary>
        /// Starts empty, never null.
        /// </summary>
        public List<FileInfo> fileInfoList = new List<FileInfo>();
    }
}

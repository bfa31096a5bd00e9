/*
 * Carries a list of file metadata entries, which is empty on construction.
 */
using System.Collections.Generic;
using System.IO;

namespace NCStartScreen
{
    public class TrailerLogsHtmlUpdaterData
    {
        public List<System.IO.FileInfo> fileInfoList = new List<System.IO.FileInfo>();
    }
}

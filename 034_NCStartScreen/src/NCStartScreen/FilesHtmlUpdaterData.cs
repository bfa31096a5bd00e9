/*
 * Holds the view, sort and period options, the separator flag and the FileInfo entries for one
 * file-list HTML update.
 */
using System.Collections.Generic;

namespace NCStartScreen
{
    public class FilesHtmlUpdaterData
    {
        public bool ShowSeparators;
        public string ViewMode = "";
        public string ViewFileDir = "";
        public string SortMode = "";
        public string ShowPeriod = "";
        public List<FileInfo> FileInfoList;
    }
}

using BcfElementClasses;
using System.Collections.ObjectModel;

namespace LorraLix.BcfWpf.BcfInterfaces
{
    /// <summary>
    /// Reads and writes BCF files. Both methods report success only as a bool, so callers get no
    /// reason for a failure.
    /// </summary>
    interface IBcfReadWrite
    {
        /// <summary>
        /// This function returns true if the reading of a bcf file was successful
        /// </summary>
        /// <param name="bcfFilePath"> the path of the bcf file which should be read </param>
        public bool Read(string bcfFilePath);

        /// <summary>
        /// This function returns true if the write of a bcf file was successful 
        /// </summary>
        /// <param name="topics"> all topices of a bcf file</param>
        /// <param name="bcfFilePath"> the path of the bcf file  where this file should be saved </param>
        /// <param name="bcfVersion"> the version spicification of the bcf </param>
        public bool Write(ObservableCollection<CustomTopic> topics, string bcfFilePath, string bcfVersion);

    }
}

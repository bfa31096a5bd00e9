namespace LorraLix.BcfWpf.BcfInterfaces
{
    /// <summary>
    /// This interfaces provides a function to convert between the BCF and JSON format
    /// as well as conntects the BCF and JSON converter modules to the panel.
    /// </summary>
    interface IBcfJsonConvert
    {
        /// <summary>
        /// This function converts a BCF file into a json file and returns if this operation is successful
        /// </summary>
        /// <param name="bcfFilePath"> the path of the bcf file </param>
        /// <param name="jsonFilePath"> the path where the resulting json should be saved </param>
        /// <returns> true if the conversion is successful </returns>
        public bool ConvertBcfToJson(string bcfFilePath, string jsonFilePath);

        /// <summary>
        /// This function converts a json file in the specific format into a bcf file and returns if this operation is successful
        /// </summary>
        /// <param name="jsonFilePath"> the path with the json file which should be converted </param>
        /// <param name="bcfFilePath"> the path where the resulting bcf should be saved </param>
        /// <returns> true if the conversion is successful </returns>
        public bool ConvertJsonToBcf(string jsonFilePath, string bcfFilePath);
    }
}

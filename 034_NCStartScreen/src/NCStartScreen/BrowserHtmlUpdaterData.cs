/*
 * Two public string fields hold browser source addresses, and both start empty.
 */
namespace NCStartScreen
{
    public class BrowserHtmlUpdaterData
    {
        //Browser
        public string SourceAddress = "";
        public string SourceAddressPrev = "";        
    }
}

/*
 * Classifies a license from a status string and an nfr flag. Each static check pairs a fixed
 * status code with a resource list. The nfr flag splits the same codes into two groups: IsTrial
 * and IsDealer need it true, while IsPermanent and IsComercial need it false.
 */
namespace NCStartScreen
{
    public class XmlParams
    {

        //  ////////////////////////////////////////////////////////////////////////////
        //  Constructors
        //  ////////////////////////////////////////////////////////////////////////////

        public XmlParams() { }

        //  ////////////////////////////////////////////////////////////////////////////
        //  Methods
        //  ////////////////////////////////////////////////////////////////////////////        
        // Main App Parameters
        public class MainAppParams
        {
            //  ////////////////////////////////////////////////////////////////////////////
            //  Constructors
            //  ////////////////////////////////////////////////////////////////////////////

            public MainAppParams() { }

            //  ////////////////////////////////////////////////////////////////////////////
            //  Methods
            //  ////////////////////////////////////////////////////////////////////////////
            // Licensing parameters
            public class License
            {
                /// <summary>
                /// The one separator given to Utilities.IsContainsInSeparatedString with every
                /// resource list. Because it is static, all checks share the same array.
                /// </summary>
                private static string[] XmlLicenseSeps = { ";" };
                
                // hasp license statuses
                public static bool IsLoadingData(string status)
                {
                    // Looks only at the fixed code "9". It ignores the nfr flag and the resource
                    // lists.
                    return status == "9"; /* LOADING_DATA */
                }
                public static bool IsTrial(string status, bool nfr)
                {
                    // True only when nfr is set and the status is "1" or matches the trial
                    // resource list. When nfr is clear, && stops early and the status is never
                    // examined.
                    return nfr && (
                        status == "1"
                        || Utilities.IsContainsInSeparatedString(
                            status, NCStartScreen.Properties.Resources.XML_MainApp_License_Values_Trial,
                                XmlLicenseSeps, false)
                        ); /* TRIAL */
                }
                public static bool IsComercial(string status, bool nfr)
                {
                    return !nfr;
                }
                public static bool IsDealer(string status, bool nfr)
                {
                    // Code "3" counts as a dealer status only while nfr is set. Under a clear flag
                    // the same code goes to IsPermanent, so for "3" exactly one of the two returns
                    // true.
                    return nfr && (
                        status == "3" /* DEALER */
                        || Utilities.IsContainsInSeparatedString(
                            status, NCStartScreen.Properties.Resources.XML_MainApp_License_Values_Dealer,
                                XmlLicenseSeps, false)
                        );
                }
                public static bool IsPermanent(string status, bool nfr)
                {
                    // IsDealer with the flag inverted, checked against the permanent resource
                    // list. For example, status "3" with nfr false gives true here and false in
                    // IsDealer.
                    return !nfr && (
                        status == "3"
                        || Utilities.IsContainsInSeparatedString(
                            status, NCStartScreen.Properties.Resources.XML_MainApp_License_Values_Permanent,
                                    XmlLicenseSeps, false)
                        ); /* PERMANENT */
                }
            }
        }
    }
}

using System.CodeDom.Compiler;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Security.Cryptography;

namespace CalroTro.Model
{
    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [DataContractAttribute(Name = "DataTypeEnum", Namespace = "http://schemas.datacontract.org/2004/07/CalroTro.Model")]
    public enum DataTypeEnum : int
    {

        [EnumMemberAttribute()]
        Logs = 1,

        [EnumMemberAttribute()]
        Unknown = 100
    }

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [DataContractAttribute(Name = "ResultCodeEnum", Namespace = "http://schemas.datacontract.org/2004/07/CalroTro.Model")]
    public enum ResultCodeEnum : int
    {

        [EnumMemberAttribute()]
        OK = 100,

        [EnumMemberAttribute()]
        Warning = 101,

        [EnumMemberAttribute()]
        Error = 102
    }
}

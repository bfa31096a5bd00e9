using System;

namespace Pelvira.DataServices
{
    /// <summary>
    /// Custom-type bits occupy the third byte; Filter masks exactly that byte, 0xff0000.
    /// </summary>
    [Flags]
    public enum ElementCustomType
    {
        Is3D = 0x0010000, // документ 3д
        InpartObject = 0x00020000,  // объект может быть включен во внешний 3д-контейнер
        Is3DOnly = 0x00040000,  // объект только 3д
        /// <summary>
        /// Filter is a mask, not a type; test with (value &amp; Filter) to isolate the custom bits.
        /// </summary>
        Filter = 0xff0000
    }
}

/*
 * Section kinds are multiples of 0x10000, which leaves the low 16 bits zero; HeaderLast is 3 *
 * 0x10000 and Continuation is 14 * 0x10000.
 */
namespace Pelvira.Symbols.Tables
{
    /// <summary>
    /// виды секций
    /// </summary>
    public enum SectionTypeEnum
    {
#pragma warning disable CS1591
        Header = 0x00000,
        HeaderFirst = 0x10000,
        HeaderMiddle = 0x20000,
        HeaderLast = 0x30000,

        None = 0x40000,

        ReportHeader = 0x50000,
        ReportSource = 0x60000,
        ReportFooter = 0x70000,

        Footer = 0x80000,
        FooterFirst = 0x90000,
        FooterMiddle = 0xA0000,
        FooterLast = 0xB0000,

        ReportData = 0xC0000,

        Data = 0xD0000,
        Continuation = 0xE0000
#pragma warning restore CS1591
    }
}

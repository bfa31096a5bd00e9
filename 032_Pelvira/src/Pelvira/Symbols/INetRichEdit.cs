/*
 * Defines a disposable rich text builder: callers append paragraphs and text, set numeration and
 * tab indent, step the numeration level up or down, and read the content as RTF or replace it.
 */
namespace Pelvira.Symbols
{
    using System;

#pragma warning disable CS1591
    public interface INetRichEdit : IDisposable
    {
        void AddNewParagraph();

        void AddText( string sText );

        /// <summary>
        /// The postfix string goes with the numeration type in the same call.
        /// </summary>
        void SetNumerationType( NumerationType numType, string sPostfix );

        void SetArabicNumerationType( ArabicNumerationType arabicType );

        string GetRTFContent();

        void SetContent( string sContent );

        void SetParagraphTabIndent( double rTabIndent );

        void SetParagraphTabIndentDefault();

        void IncNumerationLevel();

        void DecNumerationLevel();
    }
#pragma warning restore CS1591

}

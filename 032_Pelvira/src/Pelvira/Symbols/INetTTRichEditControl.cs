/*
 * Defines a disposable text control with a lifecycle of create, resize and destroy, a native
 * handle, a callback, text and enabled state, key forwarding and a keyword list.
 */
namespace Pelvira.Symbols
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    using Pelvira.Base;

#pragma warning disable CS1591
    public interface INetTTRichEditControl : IDisposable
    {
        void CreateControl();

        void DestroyControl();

        /// <summary>
        /// Resizing returns a WinForms DialogResult, not void.
        /// </summary>
        System.Windows.Forms.DialogResult ResizeControl( int x, int y, int width, int height );

        IntPtr GetHandle();

        /// <summary>
        /// The callback is a McTTRichEditControlCallback.
        /// </summary>
        void SetCallback( McTTRichEditControlCallback pCallback );

        void SetText( string strText );

        string GetText();

        /// <summary>
        /// The enabled flag crosses the boundary as one byte, as do the GetEnabled and IsFocused
        /// results.
        /// </summary>
        void SetEnabled( [MarshalAs( UnmanagedType.U1 )] bool bEnabled );

        [return: MarshalAs( UnmanagedType.U1 )]
        bool GetEnabled();

        void KeyPressed( int keyCode );

        void KeyDown( int keyCode );

        [return: MarshalAs( UnmanagedType.U1 )]
        bool IsFocused();

        /// <summary>
        /// Keywords are passed as a List of strings.
        /// </summary>
        void FillKeyWords( List<string> keyWords );
    }
#pragma warning restore CS1591
}

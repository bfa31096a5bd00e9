using System;
using Teigha.Runtime;
using System.Diagnostics.CodeAnalysis;
using HostMgd.Internal.API;


namespace HostMgd.Windows
{
    /// <summary>
    /// Holds the constructor arguments only; no dialog is shown, so nothing here is filled from a
    /// user choice.
    /// </summary>
    public sealed class OpenFileDialog
    {
        /// <summary>
        /// Flags for configuring the OpenFileDialog.
        /// </summary>
        /// 
        [Flags()]
        public enum OpenFileDialogFlags
        {

            /// <summary>
            /// Allow any extension to be typed, not just those defined by the FileSpec string.
            /// </summary>
            AllowAnyExtension = 0x0004,

            /// <summary>
            /// Allows the user to select folders instead of files.
            /// </summary>
            AllowFoldersOnly = 0x0800,

            /// <summary>
            /// Use a multiple-selection list box where the user can select more than one file.
            /// </summary>
            AllowMultiple = 0x1000,

            /// <summary>
            /// Carries no doc comment; its bit must stay distinct from the other flags because
            /// values are combined.
            /// </summary>
            DefaultIsFolder = 0x0010,

            /// <summary>
            /// By default, Autocad will transfer remote files (e.g http://, ftp://, etc.) 
            /// to a local file before returning the name to you.  If you specify this flag, 
            /// then calls to GetFileName will return the URL for the remote file rather 
            /// than the downloaded local file.  It is appropriate to specify this when
            /// your program has it's own mechanism for downloading and caching internet 
            /// files. 
            /// </summary>
            DoNotTransferRemoteFiles = 0x0040,

            /// <summary>
            /// Initialize the dialog in the default 'folder' specified via the CurDir()
            /// AutoLISP function, ignoring the full pathname specified as filename.
            /// </summary>
            ForceDefaultFolder = 0x0100,

            /// <summary>
            /// By default, when the file dialog comes up it will connect to any 
            /// internet ftp sites available for IntelliSense-type file match operations.
            /// You can disable this if you want the file dialog to return faster by 
            /// specifying this flag.  You can also disable it temporarily by hitting
            /// ctrl-I during an open file dialog operation.  Note that this flag only
            /// disables these lookups for <b>FTP</b> URLs. HTTP URLs will always be
            /// looked up.
            /// </summary>
            NoFtpSites = 0x0200,

            /// <summary>
            /// If this flag is set, shell extensions will not be used when displaying objects 
            /// (e.g. 'Control Panel' and 'Network Neighborhood' aren't handled by the 
            /// shell but by shell extensions).
            /// </summary>
            NoShellExtensions = 0x0400,

            /// <summary>
            /// Request that dialog results include fully-qualified URLs for any web 
            /// files (e.g. "http://www.example.com/mypicture.jpg").  If you don't 
            /// specify this flag, GetFilename will return the filename portion of the 
            /// URL instead (e.g the previous example would return "mypicture.jpg").
            /// </summary>
            NoUrls = 0x0080,

            /// <summary>
            /// Specifies whether or not to search default location for the file
            /// </summary>
            SearchPathW = 0x0008
        }

        private string m_defaultName;
        private string m_dialogName;
        private string m_ext;
        private string[] m_files;
        private OpenFileDialogFlags m_flags;
        private string m_title;

        /// <summary>
        /// Title, extension, dialog name and flags are stored but never read by the members shown
        /// here.
        /// </summary>
        public OpenFileDialog(string title, string defaultName, string extension, 
            string dialogName, OpenFileDialogFlags flags)
        {
            m_defaultName = defaultName;
            m_title = title;
            m_ext = extension;
            m_dialogName = dialogName;
            m_flags = flags;
            // No dialog runs to fill the file list, so GetFilenames returns null, never an empty
            // array.
            m_files = null;
        }

         /// <summary>
         /// Echoes the defaultName given to the constructor, which may be null.
         /// </summary>
         public string Filename
         {
            get 
            {
                return m_defaultName;
            }

         }

         /// <summary>
         /// Returns null unless m_files is set elsewhere; callers must check before indexing.
         /// </summary>
         public string[] GetFilenames()
         {
             return m_files;
         }
    } 
}

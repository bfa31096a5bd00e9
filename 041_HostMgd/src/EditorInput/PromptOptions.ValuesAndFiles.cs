using Teigha.Geometry;
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace HostMgd.EditorInput;

#nullable enable

/// <summary>
/// Provides options for prompting for nested entity selection.
/// </summary>
public class PromptNestedEntityOptions : PromptEditorOptions
{
    // Fields

    private bool m_AllowNone;

    /// <summary>
    /// The point is used only when UseNonInteractivePickPoint is true. Otherwise it keeps its
    /// default origin value.
    /// </summary>
    private Point3d m_NonInteractivePickPoint;

    private bool m_UseNonInteractivePickPoint;

    // Constructors

    /// <summary>
    /// Creates an instance of PromptNestedEntityOptions with the specified
    /// message and keywords.
    /// </summary>
    /// 
    /// <param name="messageAndKeywords">
    /// the message and keywords that will be passed to the helper prompt object.
    /// </param>
    /// <param name="globalKeywords">
    /// Space-separated English-language keywords that correspond to the ones in 
    /// the display string.
    /// </param>
    public PromptNestedEntityOptions(
        string messageAndKeywords,
        string globalKeywords)
        : base(messageAndKeywords, globalKeywords)
    {
        m_AllowNone = false;
        m_NonInteractivePickPoint = new Point3d();
        m_UseNonInteractivePickPoint = false;
    }

    /// <summary>
    /// Creates an instance of PromptNestedEntityOptions with the specified message.
    /// </summary>
    /// 
    /// <param name="message">
    /// The message that will be passed to the prompt object.
    /// This is the message that is displayed to the user.
    /// </param>
    public PromptNestedEntityOptions(string message)
        : base(message)
    {
        m_AllowNone = false;
        m_NonInteractivePickPoint = new Point3d();
        m_UseNonInteractivePickPoint = false;
    }

    // Properties

    /// <summary>
    /// Allow command to continue if no objects are selected.  Note that when
    /// an empty selection is allowed, PromptEntityResult.Status will be
    /// PromptStatus.None not PromptStatus.Cancel.
    /// </summary>
    /// 
    /// <value>
    /// Default is false.
    /// </value>
    public bool AllowNone
    {
        // U1 marshals the bool as a single byte across the native boundary. The same attribute
        // pair recurs on every bool accessor in these files.
        [return: MarshalAs(UnmanagedType.U1)]
        get { return m_AllowNone; }
        [param: MarshalAs(UnmanagedType.U1)]
        set { m_AllowNone = value; }
    }

    /// <summary>
    /// Desired pick point.
    /// </summary>
    ///
    /// <value>
    /// Temporary pick box is drawn around the point.
    /// </value>
    public Point3d NonInteractivePickPoint
    {
        get { return m_NonInteractivePickPoint; }
        set { m_NonInteractivePickPoint = value; }
    }

    /// <summary>
    /// Use the non-interactive pick point.
    /// </summary>
    ///
    /// <value>
    /// If true perform non-interactive pick using NonInteractivePickPoint.
    /// </value>
    public bool UseNonInteractivePickPoint
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get { return m_UseNonInteractivePickPoint; }
        [param: MarshalAs(UnmanagedType.U1)]
        set { m_UseNonInteractivePickPoint = value; }
    }
}

/// <summary>
/// Provides options for PromptDistance, PromptDouble, or
/// PromptInteger helper prompting objects.
/// </summary>
public class PromptNumericalOptions : PromptEditorOptions
{
    // Constructors

    internal unsafe PromptNumericalOptions
    (
        char* promptString,
        Int32 initGetFlags,
        char* pKeywords,
        object defVal
    )
        : base(promptString, initGetFlags, pKeywords, defVal)
    {
    }

    /// <summary>
    /// Overload for native callers without a default value. The keyword pointer is passed through
    /// as is.
    /// </summary>
    internal unsafe PromptNumericalOptions
    (
        char* promptString,
        Int32 initGetFlags,
        char* pKeywords
    )
        : base(promptString, initGetFlags, pKeywords)
    {
    }

    internal PromptNumericalOptions(string messageAndKeywords, string globalKeywords)
        : base(messageAndKeywords, globalKeywords)
    {
    }

    internal PromptNumericalOptions(string message)
        : base(message)
    {
    }

    // Properties
    public new bool AllowArbitraryInput
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get { return base.AllowArbitraryInput; }
        [param: MarshalAs(UnmanagedType.U1)]
        set { base.AllowArbitraryInput = value; }
    }

    /// <see cref="NumericalOptions.AllowNegative"/>
    public new bool AllowNegative
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get { return base.AllowNegative; }
        [param: MarshalAs(UnmanagedType.U1)]
        set { base.AllowNegative = value; }
    }

    /// <see cref="NumericalOptions.AllowNone"/>
    public new bool AllowNone
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get { return base.AllowNone; }
        [param: MarshalAs(UnmanagedType.U1)]
        set { base.AllowNone = value; }
    }

    /// <see cref="NumericalOptions.AllowZero"/>
    public new bool AllowZero
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get { return base.AllowZero; }
        [param: MarshalAs(UnmanagedType.U1)]
        set { base.AllowZero = value; }
    }

    /// <see cref="NumericalOptions.UseDefaultValue"/>    
    public new bool UseDefaultValue
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get { return base.UseDefaultValue; }
        [param: MarshalAs(UnmanagedType.U1)]
        set { base.UseDefaultValue = value; }
    }
}


/// <summary>
/// Provides options for PromptDistance helper prompting objects.
/// </summary>
public sealed class PromptDistanceOptions : PromptNumericalOptions
{
    public PromptDistanceOptions(string message) : base(message) { }

    public PromptDistanceOptions(string messageAndKeywords, string globalKeywords) : base(messageAndKeywords, globalKeywords) { }

    // Fields

    private Point3d m_basePoint;
    private bool m_UseBasePoint;

    // Properties

    /// <see cref="PromptDistance.BasePoint"/>
    public Point3d BasePoint
    {
        get { return m_basePoint; }
        set { m_basePoint = value; }
    }

    /// <see cref="PromptDistance.DefaultValue"/>
    public double DefaultValue
    {
        // This cast throws if DefaultValueWorker holds null or a value that is not a boxed double,
        // for example before any default has been set.
        get { return (double)DefaultValueWorker; }
        set { DefaultValueWorker = value; }
    }

    /// <see cref="PromptDistance.Only2d"/>
    public new bool Only2d
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get { return base.Only2d; }
        [param: MarshalAs(UnmanagedType.U1)]
        set { base.Only2d = value; }
    }

    /// <see cref="PromptDistance.UseBasePoint"/>
    public bool UseBasePoint
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get { return m_UseBasePoint; }
        [param: MarshalAs(UnmanagedType.U1)]
        set { m_UseBasePoint = value; }
    }

    /// <see cref="PromptDistance.UseDashedLine"/>
    public new bool UseDashedLine
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get { return base.UseDashedLine; }
        [param: MarshalAs(UnmanagedType.U1)]
        set { base.UseDashedLine = value; }
    }

    // Methods

    internal sealed override string GetDefaultValueString()
    {
        double value = (double)DefaultValueWorker;

        // Uses the current distance unit format, while PromptDoubleOptions always formats as
        // decimal. A precision of -1 is passed through to the converter.
        return
            HostMgd.Runtime.Converter.DistanceToString(
                value,
                HostMgd.Runtime.DistanceUnitFormat.Current,
                -1);
    }
}

/// <summary>
/// Provides options for PromptDouble helper prompting objects.
/// </summary>
public sealed class PromptDoubleOptions : PromptNumericalOptions
{
    public PromptDoubleOptions(string message) : base(message) { }

    public PromptDoubleOptions(string messageAndKeywords, string globalKeywords) : base(messageAndKeywords, globalKeywords) { }

    // Properties

    /// <see cref="PromptDouble.DefaultValue"/>
    public double DefaultValue
    {
        get { return (double)DefaultValueWorker; }
        set { DefaultValueWorker = value; }
    }

    // Methods

    internal sealed override string GetDefaultValueString()
    {
        double value = (double)DefaultValueWorker;

        // Decimal format is fixed, so a plain number does not take on the drawing's distance
        // units.
        return
            HostMgd.Runtime.Converter.DistanceToString(
                value,
                HostMgd.Runtime.DistanceUnitFormat.Decimal,
                -1);
    }
}

public sealed class PromptIntegerOptions : PromptNumericalOptions
{
    // A prompt built from its message takes any integer until the caller sets limits.
    public PromptIntegerOptions(string message) : base(message) { m_LowerLimit = int.MinValue; m_UpperLimit = int.MaxValue; }

    public PromptIntegerOptions(string messageAndKeywords, string globalKeywords) : base(messageAndKeywords, globalKeywords) { m_LowerLimit = int.MinValue; m_UpperLimit = int.MaxValue; }

    // Fields

    private int m_LowerLimit;
    /// <summary>
    /// Both limits default to 0. Nothing here checks that the lower limit is at most the upper
    /// limit.
    /// </summary>
    private int m_UpperLimit;

    // Properties

    /// <summary>
    /// Gets or sets the default integer value for PromptInteger.
    /// </summary>
    /// 
    /// <value>
    /// Type: System.Int32
    /// Integer value of the default.
    /// </value>
    public int DefaultValue
    {
        // The unboxing cast requires an int in DefaultValueWorker; a boxed double or long would
        // throw InvalidCastException.
        get { return (int)DefaultValueWorker; }
        set { DefaultValueWorker = value; }
    }

    /// <summary>
    /// Gets or sets the lower limit for PromptInteger.
    /// </summary>
    /// 
    /// <value>
    /// Type: System.Int32
    /// Integer value of the lower limit. The default value is 0.
    /// </value>
    public int LowerLimit
    {
        get { return m_LowerLimit; }
        set { m_LowerLimit = value; }
    }

    /// <summary>
    /// Gets or sets the upper limit for PromptInteger.
    /// </summary>
    /// 
    /// <value>
    /// Type: System.Int32
    /// Integer value of the upper limit. The default value is 0.
    /// </value>
    public int UpperLimit
    {
        get { return m_UpperLimit; }
        set { m_UpperLimit = value; }
    }
}

public sealed class PromptStringOptions : PromptEditorOptions
{
    // Fields

    private bool m_AllowSpaces;

    // Constructors

    internal
    unsafe
    PromptStringOptions(
        char* promptString,
        Int32 initGetFlags)
        : base(promptString, initGetFlags)
    {
    }

    /// <summary>
    /// Create a general purpose PromptStringOptions object with messages 
    /// that are provided by the caller.
    /// </summary>
    /// 
    /// <param name="message">
    /// Message describing the type of input.
    /// </param>
    public PromptStringOptions(string message) : base(message)
    {
    }

    // Properties

    /// <see cref="PromptString.AllowSpaces"/>
    public bool AllowSpaces
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get { return m_AllowSpaces; }
        [param: MarshalAs(UnmanagedType.U1)]
        set { m_AllowSpaces = value; }
    }

    /// <see cref="PromptString.DefaultValue"/>
    public string DefaultValue
    {
        get { return (string)DefaultValueWorker; }
        set { DefaultValueWorker = value; }
    }

    /// <see cref="PromptString.UseDefaultValue"/>    
    public new bool UseDefaultValue
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get { return base.UseDefaultValue; }
        [param: MarshalAs(UnmanagedType.U1)]
        set { base.UseDefaultValue = value; }
    }
}

/// <summary>
/// Provides options for prompting the user to specify a file.
/// </summary>
public abstract class PromptFileOptions
{
    // Fields

    private string m_DialogCaption;
    private string m_DialogName;
    private string? m_Filter;
    private int m_FilterIndex;
    private int m_Flags;
    private string? m_InitialDirectory;
    private string? m_InitialFileName;
    private string m_Message;
    private bool m_ShowReadOnlyCore;

    // Constructors

    internal PromptFileOptions(string message)
    {
        m_DialogCaption = message;
        // The dialog name is the message with spaces turned into underscores, for example "Select
        // file" becomes "Select_file". The caption keeps the original text.
        m_DialogName = message.Replace(' ', '_');
        m_FilterIndex = 0;
        // Clears bit 10 (1024), so AllowUrls reads true by default. The field starts at zero, so
        // this clear has no effect on a fresh object, but it keeps the URL default explicit.
        m_Flags &= -1025;
        m_Message = message;
    }

    /// <summary>
    /// The console host has no file dialog: the name is one line of the host's input, written
    /// after Message. End of input or ESC cancels; an empty line gives None.
    /// </summary>
    internal PromptFileNameResult DoIt()
    {
        string? answer = Editor.ReadLine(m_Message);
        PromptFileNameResult result = new PromptFileNameResult();
        result.setStatus(answer == null ? PromptStatus.Cancel : answer.Length == 0 ? PromptStatus.None : PromptStatus.OK);
        result.setStringResult(answer ?? "");
        return result;
    }

    // Properties

    /// <summary>
    /// Gets or sets to accept or reject URLs (http://, ftp://, file://).
    /// </summary>
    /// <value>
    /// Type: System.Boolean
    /// True to accept, False to reject. The default value is True.
    /// </value>
    /// <remarks>
    /// Only applies to GetFileNameForOpen and GetFileNameForSave.
    /// </remarks>
    public bool AllowUrls
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get { return (m_Flags >>> 10 & 1 ^ 1) != 0; }
        [param: MarshalAs(UnmanagedType.U1)]
        set
        {
            if (value)
            {
                // -1025 is ~1024; ANDing with it clears bit 10 and leaves all other flag bits as
                // they were.
                m_Flags &= -1025;
            }
            else
            {
                m_Flags |= 1024;
            }
        }
    }

    /// <value>
    /// Type: System.String
    /// Title for the file dialog.
    /// </value>
    public string DialogCaption
    {
        get { return m_DialogCaption; }
        set { m_DialogCaption = value; }
    }

    /// <summary>
    /// Gets or sets the name.
    /// </summary>
    /// 
    /// <remarks>
    /// Type: System.String
    /// external name for dialog of common file dialog object.
    /// </remarks>
    public string DialogName
    {
        get { return m_DialogName; }
        set { m_DialogName = value; }
    }

    /// <value>
    /// Type: System.String
    /// Filter Windows API compliant string for the file dialog.
    /// </value>
    public string? Filter
    {
        get { return m_Filter; }
        set { m_Filter = value; }
    }

    /// <value>
    /// Type: System.Int32
    /// Index of the file type filter.
    /// </value>
    public int FilterIndex
    {
        get
        {
            // The stored index is one-based while the public value is zero-based. A stored 0, the
            // constructor default, reads back as -1.
            return m_FilterIndex - 1;
        }
        set
        {
            // Setting 0 stores 1, so the dialog's first filter is addressed as index 0 by callers.
            m_FilterIndex = value + 1;
        }
    }

    internal int Flags
    {
        get
        {
            return m_Flags;
        }
        set
        {
            m_Flags = value;
        }
    }

    /// <summary>
    /// Gets or sets the default folder.
    /// </summary>
    /// <value>
    /// Type: System.String
    /// Default folder, always stored with a trailing directory separator.
    /// </value>
    public string? InitialDirectory
    {
        get { return m_InitialDirectory; }
        set
        {
            if (value != null)
            {
                // Trailing separators are trimmed and exactly one is appended. "C:\data\\" and
                // "C:\data" both become "C:\data\". Null clears the value and gets no separator.
                char[] chArray = [Path.DirectorySeparatorChar];
                // An empty string becomes a lone separator, not null.
                m_InitialDirectory = value.TrimEnd(chArray) + new string(chArray[0], 1);
            }
            else
            {
                m_InitialDirectory = null;
            }
        }
    }

    /// <summary>
    /// Gets or sets the initial file name.
    /// </summary>
    /// <value>
    /// Type: System.String
    /// Initial file name.
    /// </value>
    public string? InitialFileName
    {
        get { return m_InitialFileName; }
        set { m_InitialFileName = value; }
    }

    /// <value>
    /// Type: System.String
    /// Message for the file prompt in the console editor.
    /// </value>
    public string Message
    {
        get { return m_Message; }
        set { m_Message = value; }
    }

    /// <summary>
    /// Gets or sets whether to use the command line or the file dialog.
    /// </summary>
    /// 
    /// <value>
    /// Type: System.Boolean
    /// True to use the command line; false to use the file browser. 
    /// The default value is False.
    /// </value>
    public bool PreferCommandLine
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get { return (m_Flags >>> 19 & 1) != 0; }
        [param: MarshalAs(UnmanagedType.U1)]
        set
        {
            if (value)
            {
                m_Flags |= 524288;
            }
            else
            {
                // -524289 is ~524288, which clears only bit 19.
                m_Flags &= -524289;
            }
        }
    }

    internal bool ShowReadOnlyCore
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get
        {
            return m_ShowReadOnlyCore;
        }
        [param: MarshalAs(UnmanagedType.U1)]
        set
        {
            m_ShowReadOnlyCore = value;
        }
    }
}

/// <summary>
/// Provides options for prompting the user to specify a file to open.
/// </summary>
public sealed class PromptOpenFileOptions : PromptFileOptions
{
    // Constructors

    /// <summary>
    /// Gets an instance of PromptOpenFileOptions.
    /// </summary>
    /// 
    /// <param name="message">
    /// Message for the file prompt in the console editor.
    /// </param>
    public PromptOpenFileOptions(string message) : base(message)
    {
        // Sets bit 8, which SearchPath reads inverted, so a new open-file prompt reports
        // SearchPath as false.
        Flags |= 256;
        // Clears bit 9, which TransferRemoteFiles reads inverted, so it reports true by default.
        Flags &= -513;  // Clear the m_TransferRemoteFiles flag
    }

    // Properties

    public bool SearchPath
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get { return (Flags >>> 8 & 1 ^ 1) != 0; }
        [param: MarshalAs(UnmanagedType.U1)]
        set
        {
            if (value)
            {
                Flags &= -257;
            }
            else
            {
                Flags |= 256;
            }
        }
    }

    public bool TransferRemoteFiles
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get { return (Flags >>> 9 & 1 ^ 1) != 0; }
        [param: MarshalAs(UnmanagedType.U1)]
        set
        {
            if (value)
            {
                Flags &= -513;
            }
            else
            {
                Flags |= 512;
            }
        }
    }
}

/// <summary>
/// Provides options for prompting the user to specify a file to save.
/// </summary>
public sealed class PromptSaveFileOptions : PromptFileOptions
{
    // Constructors

    /// <summary>
    /// Gets an instance of PromptSaveFileOptions.
    /// </summary>
    /// 
    /// <param name="message">
    /// Message for the file prompt in the console editor.
    /// </param>
    public PromptSaveFileOptions(string message) : base(message)
    {
        // Assignment, not OR, replaces every flag the base constructor set and leaves only bit 0.
        // Bit 10 stays clear, so AllowUrls still reads true, and bit 11 is clear, so
        // DeriveInitialFilenameFromDrawingName reads true.
        Flags = 1;
    }

    // Properties

    public bool DeriveInitialFilenameFromDrawingName
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get { return (Flags >>> 11 & 1 ^ 1) != 0; }
        [param: MarshalAs(UnmanagedType.U1)]
        set
        {
            if (value)
            {
                Flags &= -2049;
            }
            else
            {
                Flags |= 2048;
            }
        }
    }

    public bool DisplaySaveOptionsMenuItem
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get { return (Flags >>> 15 & 1) != 0; }
        [param: MarshalAs(UnmanagedType.U1)]
        set
        {
            if (value)
            {
                Flags |= 32768;
            }
            else
            {
                Flags &= -32769;
            }
        }
    }

    public bool ForceOverwriteWarningForScriptsAndLisp
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get { return (Flags >>> 17 & 1) != 0; }
        [param: MarshalAs(UnmanagedType.U1)]
        set
        {
            if (value)
            {
                Flags |= 131072;
            }
            else
            {
                Flags &= -131073;
            }
        }
    }
}

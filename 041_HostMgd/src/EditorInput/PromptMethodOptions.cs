using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace HostMgd.EditorInput;

#nullable enable

public sealed class SelectionTextInputEventArgs : EventArgs
{
    // Fields

    private string m_errorMessage = "";

    /// <summary>
    /// Ids passed to AddObjects accumulate here across calls. Duplicates are not removed.
    /// </summary>
    private ArrayList m_listId = [];

    private string m_Input;

    // Constructors

    internal SelectionTextInputEventArgs(string input)
    {
        m_Input = input;
    }

    // Methods

    public void AddObjects(Teigha.DatabaseServices.ObjectId[] ids)
    {
        // A null array throws NullReferenceException; an empty array adds nothing.
        for (int i = 0; i < ids.Length; i++)
        {
            m_listId.Add(ids[i]);
        }
    }

    public void SetErrorMessage(string errorMessage)
    {
        m_errorMessage = errorMessage;
    }

    // Properties

    public string Input { get { return m_Input; } }
}

/// <summary>
/// Provides options for PromptSelectionOptions prompting.
/// </summary>
public sealed class PromptSelectionOptions
{
    // Events

    event SelectionTextInputEventHandler? m_onKeywordInput;

    /// <summary>
    /// Occurs when a text input (keyword entered by user) matches a keyword
    /// specified in a PromptSelectionOptions.
    /// </summary>
    public event SelectionTextInputEventHandler? KeywordInput
    {
        add
        {
            m_onKeywordInput += value;
        }
        remove
        {
            m_onKeywordInput -= value;
        }
    }

    /// <summary>
    /// This event is raised when the user enters text input
    /// that is not a keyword.
    /// </summary>
    public event SelectionTextInputEventHandler? UnknownInput
    {
        add
        {
            m_onUnknownInput += value;
        }
        remove
        {
            m_onUnknownInput -= value;
        }
    }

    event SelectionTextInputEventHandler? m_onUnknownInput;

    protected void raise_KeywordInput(object value0, SelectionTextInputEventArgs value1)
    {
        m_onKeywordInput?.Invoke(value0, value1);
    }

    protected void raise_UnknownInput(object value0, SelectionTextInputEventArgs value1)
    {
        m_onUnknownInput?.Invoke(value0, value1);
    }

    // Fields

    private bool m_AllowDuplicates;

    private bool m_AllowSubSelections;

    private bool m_ForceSubSelections;

    private string? m_MessageForAdding;

    private string? m_MessageForRemoval;

    private bool m_PrepareOptionalDetails;

    private bool m_RejectObjectsInNonCurrentSpace;

    private bool m_RejectPaperspaceViewport;

    private bool m_RejectObjectsOnLockedLayers;

    private bool m_SelectEverythingInAperture;

    private bool m_SingleOnly;

    private bool m_SinglePickInSpace;

    private KeywordCollection? m_KeywordCollection;

    // Constructors

    /// <summary>
    /// Creates an instance of PromptSelectionOptions.
    /// </summary>
    public PromptSelectionOptions() { }

    internal unsafe PromptSelectionOptions(
        char* pPrompt,
        int initGetFlags,
        char* pKeywords,
        char* pSSControls)
    {
        if (pKeywords != null)
        {
            m_KeywordCollection = new KeywordCollection(pKeywords);
        }

        // The control string is read as 16-bit characters, terminated at the first zero character. The
        // pointer must not be null, because the constructor only checks the keyword pointer.
        string strControls = new string(pSSControls);

        // Each ":X" code is tested independently by substring search, so codes may appear in any
        // order and combination. Codes that are absent leave their flag false.
        if (strControls.IndexOf(":D") >= 0)
        {
            m_AllowDuplicates = true;
        }

        if (strControls.IndexOf(":A") >= 0)
        {
            m_SinglePickInSpace = true;
        }

        if (strControls.IndexOf(":E") >= 0)
        {
            m_SelectEverythingInAperture = true;
        }

        if (strControls.IndexOf(":N") >= 0)
        {
            m_PrepareOptionalDetails = true;
        }

        if (strControls.IndexOf(":S") >= 0)
        {
            m_SingleOnly = true;
        }

        if (strControls.IndexOf(":U") >= 0)
        {
            m_AllowSubSelections = true;
        }

        if (strControls.IndexOf(":V") >= 0)
        {
            m_ForceSubSelections = true;
        }

        if (strControls.IndexOf(":L") >= 0)
        {
            m_RejectObjectsOnLockedLayers = true;
        }

        if (strControls.IndexOf(":C") >= 0)
        {
            m_RejectObjectsInNonCurrentSpace = true;
        }

        if (strControls.IndexOf(":P") >= 0)
        {
            m_RejectPaperspaceViewport = true;
        }
    }

    // Properties

    /// <summary>
    /// Gets or sets whether to allow duplicate objects.
    /// </summary>
    /// 
    /// <value>
    /// Type: System.Boolean
    /// True to allow duplicates; false to cull duplicates. The default is False.
    /// </value>
    public bool AllowDuplicates
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get { return m_AllowDuplicates; }
        [param: MarshalAs(UnmanagedType.U1)]
        set { m_AllowDuplicates = value; }
    }

    public bool AllowSubSelections
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get { return m_AllowSubSelections; }
        [param: MarshalAs(UnmanagedType.U1)]
        set { m_AllowSubSelections = value; }
    }

    public bool ForceSubSelections
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get { return m_ForceSubSelections; }
        [param: MarshalAs(UnmanagedType.U1)]
        set { m_ForceSubSelections = value; }
    }

    public KeywordCollection Keywords
    {
        get
        {
            // Created lazily on first read, so Keywords never returns null. SetKeywords replaces
            // this collection rather than adding to it.
            if (m_KeywordCollection == null)
            {
                m_KeywordCollection = [];
            }

            return m_KeywordCollection;
        }
    }

    /// <value>
    /// Type: System.String
    /// Message displayed to the user when objects are added to the selection set. There is no default value.
    /// </value>
    public string? MessageForAdding
    {
        get { return m_MessageForAdding; }
        set { m_MessageForAdding = value; }
    }

    public string? MessageForRemoval
    {
        get { return m_MessageForRemoval; }
        set { m_MessageForRemoval = value; }
    }

    public bool PrepareOptionalDetails
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get { return m_PrepareOptionalDetails; }
        [param: MarshalAs(UnmanagedType.U1)]
        set { m_PrepareOptionalDetails = value; }
    }

    public bool RejectObjectsFromNonCurrentSpace
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get { return m_RejectObjectsInNonCurrentSpace; }
        [param: MarshalAs(UnmanagedType.U1)]
        set { m_RejectObjectsInNonCurrentSpace = value; }
    }

    public bool RejectPaperspaceViewport
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get { return m_RejectPaperspaceViewport; }
        [param: MarshalAs(UnmanagedType.U1)]
        set { m_RejectPaperspaceViewport = value; }
    }

    public bool RejectObjectsOnLockedLayers
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get { return m_RejectObjectsOnLockedLayers; }
        [param: MarshalAs(UnmanagedType.U1)]
        set { m_RejectObjectsOnLockedLayers = value; }
    }

    public bool SelectEverythingInAperture
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get { return m_SelectEverythingInAperture; }
        [param: MarshalAs(UnmanagedType.U1)]
        set { m_SelectEverythingInAperture = value; }
    }

    public bool SingleOnly
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get { return m_SingleOnly; }
        [param: MarshalAs(UnmanagedType.U1)]
        set { m_SingleOnly = value; }
    }

    public bool SinglePickInSpace
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get { return m_SinglePickInSpace; }
        [param: MarshalAs(UnmanagedType.U1)]
        set { m_SinglePickInSpace = value; }
    }

    // Methods

    /// <summary>
    /// Helper method to set <see cref="PromptSelectionOptions.Keywords"/> with a single string value.
    /// </summary>
    /// 
    /// <param name="keywords"> 
    /// The display string holding the local keywords, delimited by slashes
    /// inside square brackets.
    /// </param>
    /// <param name="globalKeywords">
    /// Any known English-language keywords in a space-delimited 
    /// string. 
    /// </param>
    public void SetKeywords(String keywords, String globalKeywords)
    {
        // Since there are no specs on AutoPROMPT's behavior wrt ':k=',
        // the behavior for PromptSelectionOptions is consistent with the
        // other Prompt methods and overrides any value that was
        // already in the Keywords collection.
        //
        m_KeywordCollection = new KeywordCollection();


        // format the keyword string for local names and english names
        char[] delimiter1 = ['[', ']'];

        // Splitting on the brackets and dropping empty entries leaves the text outside and inside
        // the brackets as separate pieces. For "Pick [Yes/No]" the pieces are "Pick " and
        // "Yes/No".
        IEnumerator localKeywordEnum =
            keywords.Split(delimiter1, StringSplitOptions.RemoveEmptyEntries).GetEnumerator();

        string? localString = null;

        // Stops at the first piece that contains a slash. If no piece has one, the last piece is
        // used. An empty keywords string leaves localString null, and the Split below then throws.
        if (localKeywordEnum.MoveNext())
        {
            do
            {
                localString = (string)localKeywordEnum.Current;
            }
            while (!localString.Contains("/") && localKeywordEnum.MoveNext());
        }

        char[] delimiter = ['/'];

        // local keywords
        string[] localKeywords = localString!.Split(delimiter);

        char[] delimiter2 = [' '];

        // english keywords
        string[] globalKeywordsList =
            globalKeywords.Split(delimiter2);


        // Local and global keywords are paired by position. For "[Yes/No]" with "Y", the pairs are
        // Yes→Y and No→No, because extra global words are ignored.
        IEnumerator localEnum = localKeywords.GetEnumerator();
        IEnumerator englishEnum = globalKeywordsList.GetEnumerator();

        if (localEnum.MoveNext())
        {
            do
            {
                string localKeyword = (string)localEnum.Current;

                if (englishEnum.MoveNext())
                {
                    string englishKeyword = (string)englishEnum.Current;
                    m_KeywordCollection.Add(
                        englishKeyword,
                        localKeyword,
                        localKeyword,
                        true,
                        true);
                }
                else
                {
                    // Once the global list runs out, the local keyword also serves as its own
                    // global name.
                    m_KeywordCollection.Add(
                        localKeyword,
                        localKeyword,
                        localKeyword,
                        true,
                        true);
                }
            }
            while (localEnum.MoveNext());
        }
    }

    // This method is to Raise the KeywordInput event.
    //
    internal void generateKeywordInput(object sender, SelectionTextInputEventArgs e)
    {
        // The null-conditional call means raising the event with no handlers does nothing.
        m_onKeywordInput?.Invoke(sender, e);
    }

    // This method is to Raise the UnknownInput event.
    // 
    internal void generateUnknownInput(object sender, SelectionTextInputEventArgs e)
    {
        m_onUnknownInput?.Invoke(sender, e);
    }
}

using System;
using System.Collections;
using System.Text.RegularExpressions;
using System.Text;
using Teigha.Geometry;
using HostMgd.Internal;
using HostMgd.Runtime;

namespace HostMgd.EditorInput
{
  /// <summary>
  /// Allows to get either keyword from options that were passed to the
  /// GetPoint()/GetEntity()/GetRectangle()/GetCorner()/GetAngle()/GetString()/GetKeywords()
  /// or the string selected/typed by user after performing the selected method.
  /// The instances of this class are also used by PromptEditorOptions class.
  /// </summary>
  public sealed class KeywordCollection: ICollection
  {
    /// <summary>
    /// Constructs a KeywordCollection.
    /// </summary>
    public unsafe KeywordCollection()
    {
      m_array = new ArrayList();
      // -1 marks "no default keyword"; Default and GetDefaultKeyword treat any negative index as
      // unset.
      m_Default = -1;
    }

    /// <summary>
    /// Builds a read-only collection from a native keyword string: local names first, then an
    /// underscore, then global names, each list split on runs of whitespace.
    /// </summary>
    internal unsafe KeywordCollection(char* iString)
    {
      m_array = new System.Collections.ArrayList();
      // A null string leaves an empty, writable collection with m_Default at 0 rather than -1, so
      // the first keyword (if one were added) would count as the default.
      if(iString == null)
        return;
      string[] decompKeyWords;
      string[] decompGlobKeyWords;
      string keyWord;
      string globKeyWord;
      int i;

      char[] delimiters = new char[1];
      delimiters[0] = '_';
      string[] decompString;
      // Only the first two pieces around '_' are used; any further underscores start pieces that
      // are ignored.
      decompString = new string(iString).Split(delimiters);
      Regex rx = new Regex(@"\s+");
      // Trim first so leading or trailing blanks do not yield empty names; an empty string still
      // yields one empty element.
      decompKeyWords = rx.Split(decompString[0].Trim());
      if(decompString.Length >= 2)
      {
        // Global names pair with local names by position, for example "Line Arc _L A" gives Line
        // with global name L and Arc with global name A.
        decompGlobKeyWords = rx.Split(decompString[1].Trim());  //keywords
        for(i = 0; i < decompKeyWords.Length; i++)
        {
          if(i < decompGlobKeyWords.Length)
          {
            globKeyWord = decompGlobKeyWords[i];
            // The global name goes in the global slot, and the local word serves as both the local
            // and display names.
            Add(globKeyWord, decompKeyWords[i], decompKeyWords[i], true, true);
          }
          else
          {
            // When fewer global names than local ones are given, the extra local words serve as
            // their own global, local and display names.
            keyWord = decompKeyWords[i];
            Add(keyWord, keyWord, keyWord, true,true);
          }
        }
      }
      else
      {
        for(i = 0; i < decompKeyWords.Length; i++)
        {
          keyWord = decompKeyWords[i];
          Add(keyWord, keyWord, keyWord, true, true);
        }
      }

      // Keywords are locked before the list is wrapped, because after ArrayList.ReadOnly the list
      // itself can no longer be changed.
      for(i = 0; i < Count; i++)
        ((Keyword)m_array[i]).IsReadOnly = true;

      // From here on Add and Clear throw NotSupportedException, and IsReadOnly reports true.
      m_array = ArrayList.ReadOnly(m_array);
    }

    /// <summary>
    /// Adds a keyword to the keyword collection. 
    /// </summary>
    public void Add(string globalName, string localName, string displayName, bool visible, bool enabled)
    {
      // All three names are trimmed, so a null name throws NullReferenceException before anything
      // is added; duplicates are not checked.
      Keyword keyword = new Keyword(this);
      keyword.GlobalName = globalName.Trim();
      keyword.LocalName = localName.Trim();
      keyword.DisplayName = displayName.Trim();
      keyword.Visible = visible;
      keyword.Enabled = enabled;
      m_array.Add(keyword);
    }

    /// <summary>
    /// A convenience method that adds a keyword to the keyword collection, 
    /// given the global name, local name and display name. 
    /// </summary>
    public void Add(string globalName, string localName, string displayName)
    {
      Add(globalName, localName, displayName, true, true);
    }

    /// <summary>
    /// A convenience method that adds a keyword to the keyword collection, 
    /// given the global name and the local name. The display name will be 
    /// the same as the local name. 
    /// </summary>
    public void Add(string globalName, string localName)
    {
      Add(globalName, localName, localName, true, true);
    }

    /// <summary>
    /// A convenience method that adds a keyword to the keyword collection, 
    /// given the global name only. The local and display names will be 
    /// the same as the global name. 
    /// </summary>
    public void Add(string globalName)
    {
      Add(globalName, globalName, globalName, true, true);
    }

    /// <summary>
    /// Removes all the keywords in the KeywordCollection.
    /// </summary>
    public void Clear()
    {
      m_array.Clear();
    }

    /// <summary>
    /// Joins the display names of keywords that are both enabled and visible with "/", for example
    /// "Length/Width"; returns an empty string when none qualify.
    /// </summary>
    internal string GetDisplayString()
    {
      string strRet = "";
      int i;
      Keyword tmpKeyword;
      int j = 0;
      for(i = 0; i < m_array.Count; i++)
      {
        tmpKeyword = (Keyword)m_array[i];
        if(tmpKeyword.Enabled && tmpKeyword.Visible)
        {
          if(j > 0)
            strRet += "/";
          strRet += tmpKeyword.DisplayName;
          j++;
        }
      }
      return strRet;
    }

    /// <summary>
    /// Returns the display string for the keywords that are used
    /// when user hits Enter key.
    /// </summary>
    /// <param name="showNoDefault">True to not include default 
    /// string (which is used with the Enter key).</param>
    public string GetDisplayString(bool showNoDefault)
    {
      string strRet;
      // With no enabled and visible keyword the result is empty, with no brackets and no default.
      if(!hasDisplayKey())
        return "";
      strRet = "[" + GetDisplayString();
      // The default is shown by its global name, not its display name.
      if(!showNoDefault && Default.Length > 0)
        strRet += " <" + Default + ">";
      strRet += "]";
      return strRet;
    }

    /// <summary>
    /// Gets a keyword corresponding to the one with the zero-based index in 
    /// the keyword collection.
    /// </summary>
    public Keyword this[int index]
    {
      // Out-of-range reads are clamped rather than thrown: a negative index gives the first
      // keyword, one past the end gives the last, and only an empty collection gives null.
      get
      {
        int nPos;
        if(m_array.Count == 0)
          return null;
        else
        {
          if(index >= 0)
            nPos = index;
          else
            nPos = 0;
        }
        index = nPos;
        if(index >= m_array.Count)
          index = m_array.Count - 1;
        return (Keyword)m_array[index];
      }
      set
      {
        // Out-of-range writes are ignored silently.
        if(index >= 0 && index < m_array.Count)
        {
          m_array[index] = value;
        }
      }
    }

    /// <summary>
    /// Builds the host keyword string: all display names, then " _ ", then the global names in the
    /// same order, for example "Length Width _ L W".
    /// </summary>
    internal string GetDisplayStringHost()
    {
      string strRet = "";
      if(Count == 0)
        return strRet;
      int i;
      for(i = 0; i < m_array.Count; i++)
      {
        Keyword keyword = (Keyword)m_array[i];
        // Names containing a space are quoted so the host does not split them into separate
        // keywords.
        bool bHasSpace = keyword.DisplayName.IndexOf(' ') != -1;

        if(i > 0)
          strRet += " ";
        if(bHasSpace)
          strRet += "\"";

        // A leading '*' marks a keyword that is enabled but hidden; disabled keywords are still
        // listed, just without the mark.
        if(keyword.Enabled && !keyword.Visible)
          strRet += "*";
        strRet += keyword.DisplayName;

        if(bHasSpace)
          strRet += "\"";
      }
      for(i = 0; i < m_array.Count; i++)
      {
        Keyword localKeyword = (Keyword)m_array[i];
        // Quoting here follows the display name, not the global name, so both halves quote the
        // same positions.
        bool bHasSpace = localKeyword.DisplayName.IndexOf(' ') != -1;

        if(i > 0)
          strRet += " ";
        else
          strRet += " _ ";
        if(bHasSpace)
          strRet += "\"";

        if(localKeyword.Enabled && !localKeyword.Visible)
          strRet += "*";
        strRet += localKeyword.GlobalName;

        if(bHasSpace)
          strRet += "\"";
      }
      return strRet;
    }

    /// <summary>
    /// Returns a typed enumerator that iterates through the keywords.
    /// </summary>
    public IEnumerator GetEnumerator()
    {
      return m_array.GetEnumerator();
    }

    internal Keyword getKeyWord(int nPP)
    {
      if(nPP >= 0 && nPP < m_array.Count)
        return (Keyword)m_array[nPP];
      return null;
    }

    internal string GlobalName(int nPP)
    {
      Keyword keyword = getKeyWord(nPP);
      if(keyword == null)
        return "";
      return keyword.GlobalName;
    }

    internal Keyword GetDefaultKeyword()
    {
      // The stored index is checked against Count because Clear or a shorter list may leave it
      // stale.
      if(m_Default != -1)
      {
        var index = m_Default;
        if(index < m_array.Count)
          return (Keyword)m_array[index];
      }
      return null;
    }

    /// <summary>
    /// Gets the number of keywords in the collection.
    /// </summary>
    public int Count
    {
      get { return m_array.Count; }
    }

    /// <summary>
    /// Gets and sets the default keyword. 
    /// </summary>
    /// <value>[get] Global name of the default keyword. 
    /// [set] Makes the first enabled keyword whose global name matches the given
    /// string (case-insensitive) the default keyword. An empty string clears the default.
    /// </value>
    public string Default
    {
      get
      {
        if(m_Default >= 0)
        {
          var index = m_Default;
          if(index < m_array.Count)
            return ((Keyword)m_array[index]).GlobalName;
        }
        return "";
      }
      set
      {
        // A null value throws here; an empty value clears the default.
        if(value.Length == 0)
        {
          m_Default = -1;
        }
        else
        {
          for(var i = 0; i < m_array.Count; ++i)
          {
            Keyword keyword;
            keyword = (Keyword)m_array[i];
            // Matching is case-insensitive and skips disabled keywords; when nothing matches, the
            // previous default stays in place.
            if(keyword.Enabled && keyword.GlobalName.ToUpper().Equals(value.Trim().ToUpper()))
            {
              m_Default = i;
              break;
            }
          }
        }
      }
    }

    /// <summary>
    /// Returns whether the KeywordCollection is read only.
    /// </summary>
    public bool IsReadOnly
    {
      get { return m_array.IsReadOnly;}
    }

    /// <summary>
    /// Copies all the keywords from the current KeywordCollection to the specified array.
    /// </summary>
    public void CopyTo(Keyword[] array, int index)
    {
      // Only logs that the call is not applicable; the array is left untouched.
      HostMgd.Internal.API.Logger.Report(AcRxError.eNotApplicable, System.Reflection.MethodBase.GetCurrentMethod().Name);
    }

    /// <summary>
    /// The ICollection copy does nothing at all.
    /// </summary>
    void System.Collections.ICollection.CopyTo(Array a, int index)
    {
    }

    bool System.Collections.ICollection.IsSynchronized
    {
      get { return false; }
    }

    object System.Collections.ICollection.SyncRoot
    {
      // SyncRoot is null, so callers cannot lock on it.
      get { return null; }
    }

    private bool hasDisplayKey()
    {
      for(int i = 0; i < m_array.Count; ++i)
      {
        Keyword keyword;
        keyword = (Keyword)m_array[i];
        if(keyword.Enabled && keyword.Visible)
        {
          return true;
        }
      }
      return false;
    }

    private System.Collections.ArrayList m_array;
    private int m_Default;
  }

  /// <summary>
  /// This class is the base class for all types of the prompt options. 
  /// You can not instantiate a PromptOptions.
  /// </summary>
  /// <seealso cref="PromptEditorOptions" />
  public abstract class PromptOptions
  {
    /// <summary>
    /// Native constructors give options that are read-only with respect to the default value.
    /// </summary>
    internal unsafe PromptOptions(char* promptString, char* pKeywords, object defVal)
    {
      CommonInitReadOnly(promptString, pKeywords, defVal);
      return;
    }

    internal unsafe PromptOptions(char* promptString, char* pKeywords)
    {
      CommonInitReadOnly(promptString, pKeywords, null);
      return;
    }

    /// <summary>
    /// Constructs a PromptOptions.
    /// </summary>
    protected internal PromptOptions(string messageAndKeywords, string globalKeywords)
    {
      // The message is stored twice; SetMessageAndKeywords overwrites it with the same text.
      CommonInit(null);
      SetMessageAndKeywords(messageAndKeywords, globalKeywords);
    }

    /// <summary>
    /// Constructs a PromptOptions.
    /// </summary>
    protected internal PromptOptions(string message)
    {
      CommonInit(message);
    }

    internal bool HasDefaultKeyword
    {
      get
      {
        // Reports true only when a matching default keyword was actually set, not merely when
        // keywords exist.
        return m_KeywordCollection != null && m_KeywordCollection.Default.Length > 0;
      }
    }

    private void CommonInit(string message)
    {
      m_AppendKeywordsToMessage = true;
      m_KeywordCollection = null;
      m_readOnly = false;
      m_defaultValue = null;
      m_message = message;
    }

    /// <summary>
    /// Native prompt strings are read as null-terminated 16-bit characters.
    /// </summary>
    private unsafe void CommonInitReadOnly(char* promptString, char* pKeywords, object defVal)
    {
      string strRet = new string(promptString);
      m_AppendKeywordsToMessage = true;
      m_message = strRet;
      m_readOnly = true;
      m_defaultValue = defVal;
      // With no native keywords the collection stays null and is created empty on first access
      // through Keywords.
      if(pKeywords == null)
        return;
      m_KeywordCollection = new KeywordCollection(pKeywords);
    }

    /// <summary>
    /// Sets the prompt message and builds the keyword collection from the
    /// keywords enclosed in brackets in the message.
    /// </summary>
    /// <param name="messageAndKeywords"> The message string with the keywords delimited with brackets. For example: 
    /// "myPrompt [Length/Width]".
    /// </param> 
    /// <param name="globalKeywords"> A string with global keywords delimited with the spaces.
    /// This string lets you give each keyword a global name.
    /// For example, entering "L W" for the global keywords option gives "Length"
    /// the global name "L" and "Width" the global name "W".
    /// </param> 
    public void SetMessageAndKeywords(string messageAndKeywords, string globalKeywords)
    {
      m_message = messageAndKeywords;

      string loKeyword;

      char[] delimiters = new char[2];

      delimiters[0] = '[';
      delimiters[1] = ']';

      KeywordCollection kCollection = new KeywordCollection();

      int i = 0;
      string[] decomp4Keywords;

      char[] delim = new char[1];

      delim[0] = '/';

      char[] gDelim = new char[1];

      gDelim[0] = ' ';

      // Only the text between the first '[' and the next ']' is read as keywords, for example
      // "myPrompt [Length/Width]" gives piece two "Length/Width"; later bracket groups are
      // ignored.
      foreach(string piece in messageAndKeywords.Split(delimiters))
      {
        i = i + 1;
        if(i == 2)
        {
          string gS;

          decomp4Keywords = piece.Split(delim);
          // Global names are split on single spaces, so doubled spaces create empty global names
          // that still pair by position.
          string[] globalKeywordsList = globalKeywords.Split(gDelim);

          IEnumerator localEnumerator = decomp4Keywords.GetEnumerator();
          IEnumerator globalEnumerator = globalKeywordsList.GetEnumerator();
          while(localEnumerator.MoveNext())
          {
            loKeyword = (string)localEnumerator.Current;
            if(globalEnumerator.MoveNext())
            {
              gS = (string)globalEnumerator.Current;
              // Pairs the i-th local keyword with the i-th global name; local keywords without a
              // global name serve as their own global names.
              kCollection.Add(gS, loKeyword, loKeyword, true, true);
            }
            else
            {
              kCollection.Add(loKeyword, loKeyword, loKeyword, true, true);
            }
          }
        }
      }
      // Replaces any earlier collection, so keywords added before this call and the chosen default
      // are discarded.
      m_KeywordCollection = kCollection;
      m_AppendKeywordsToMessage = true;
    }

    /// <summary>
    /// Gets and sets the bool value that controls whether the keywords
    /// are appended to the end of the prompt message.
    /// True to append the keywords to the message; otherwise false.
    /// </summary>
    public bool AppendKeywordsToMessage
    {
      get { return m_AppendKeywordsToMessage; }
      set { m_AppendKeywordsToMessage = value;}
    }

    /// <summary>
    /// Returns whether the prompt options object is read only.
    /// True if the prompt options is read only; otherwise false.
    /// </summary>
    public bool IsReadOnly
    {
      get { return m_readOnly; }
    }

    /// <summary>
    /// Gets the keyword collection.
    /// </summary>
    public KeywordCollection Keywords
    {
      get
      {
        if(m_KeywordCollection == null)
          m_KeywordCollection = new KeywordCollection();
        return m_KeywordCollection;
      }
    }

    /// <summary>
    /// Gets and sets the prompt string.
    /// </summary>
    /// <value>The string prompting the user for input.
    /// </value>
    public string Message
    {
      get { return m_message; }
      set { m_message = value;}
    }

    internal bool UseDefaultValue
    {
      get { return m_defaultValue != null;}
      set
      {
        // Read-only options reject this setter even when the value is true; setting true never
        // supplies a value by itself.
        if(m_readOnly)
        {
          throw new System.InvalidOperationException();
        } else
        {
          if(!value)
            m_defaultValue = null;
        }
      }
    }

    internal object DefaultValueWorker
    {
      get
      {
        object tmpObj = m_defaultValue;
        if(tmpObj == null)
        {
          // Reading the default before it is assigned throws instead of returning a zero value.
          throw new System.NullReferenceException("DefaultValue is not set.");
        }
        return tmpObj;
      }
      set
      {
        if(m_readOnly)
        throw new System.InvalidOperationException();
        m_defaultValue = value;
      }
    }

    internal string FormatPrompt()
    {
      char[] delimiter = new char[2];
      delimiter[0] = ' ';
      delimiter[1] = ':';
      // Trailing spaces and colons are removed so the default can be appended before the prompt's
      // own ending.
      var trimmed = m_message.TrimEnd(delimiter);
      var stringBuilder = new StringBuilder(trimmed);
      // Keyword brackets and defaults are appended only when there is a default value or a default
      // keyword.
      if(m_defaultValue != null || Keywords.Default.Length > 0)
      {
        if(!String.IsNullOrEmpty(Keywords.GetDisplayString()) && m_AppendKeywordsToMessage)
        {
          var i = trimmed.IndexOf('[');
          // A "[%s]" placeholder is added only when the message has no bracket pair of its own, so
          // the keyword list is not shown twice.
          if(i < 0 || trimmed.IndexOf(']', i) < 0)
            stringBuilder.AppendFormat(" {0}", "[%s]");
        }
        // A default value takes precedence over a default keyword.
        if(m_defaultValue != null)
          stringBuilder.AppendFormat(" <{0}>", GetDefaultValueString());
        else
          stringBuilder.AppendFormat(" <{0}>", Keywords.GetDefaultKeyword().DisplayName);
      }
      return stringBuilder.ToString();
    }

    /// <summary>
    /// Subclasses override this to format the default, for example as an angle in the current
    /// units.
    /// </summary>
    internal virtual string GetDefaultValueString()
    {
      object defaultValue = m_defaultValue;
      if(defaultValue == null)
      {
        throw new System.NullReferenceException("DefaultValue is not set.");
      }
      return defaultValue.ToString();
    }

    private string m_message;
    private bool m_AppendKeywordsToMessage;
    private KeywordCollection m_KeywordCollection;
    private object m_defaultValue;
    private bool m_readOnly;

  }

  /// <summary>
  /// This class stores the options that are passed as an argument to one of the interactive
  /// selection methods (GetPoint()/GetEntity()/GetDistance()/GetAngle()). This class is also
  /// the base class for the several other prompt option classes.
  /// </summary>
  public abstract class PromptEditorOptions : PromptOptions
  {
    private int m_initGetFlags;

    internal unsafe PromptEditorOptions(char* promptString, int initGetFlags, char* pKeywords, object defVal)
      : base(promptString, pKeywords, defVal)
    {
      m_initGetFlags = initGetFlags;
    }

    internal unsafe PromptEditorOptions(char* promptString, int initGetFlags, char* pKeywords)
      : base(promptString, pKeywords)
    {
      m_initGetFlags = initGetFlags;
    }

    internal unsafe PromptEditorOptions(char* promptString, int initGetFlags)
      : base(promptString, (char*)null)
    {
      m_initGetFlags = initGetFlags;
    }

    /// <summary>
    /// Constructs a PromptEditorOptions.
    /// </summary>
    protected internal PromptEditorOptions(string messageAndKeywords, string globalKeywords)
      : base(messageAndKeywords, globalKeywords)
    {
      // Bit 0 set means empty input is rejected, so AllowNone is false by default.
      m_initGetFlags = 1;
    }

    /// <summary>
    /// Constructs a PromptEditorOptions.
    /// </summary>
    protected internal PromptEditorOptions(string message)
      : base(message)
    {
      m_initGetFlags = 1;
    }

    /// <summary>
    /// Bit 7 (128) is a positive flag: a set bit means allowed.
    /// </summary>
    internal bool AllowArbitraryInput
    {
      get
      {
        return (m_initGetFlags >> 7 & 1) != 0;
      }
      set
      {
        if(value)
          m_initGetFlags = m_initGetFlags | 128; else
          m_initGetFlags = m_initGetFlags & ~128;
      }
    }

    internal bool AllowNegative
    {
      get
      {
        // Bits 0 to 3 are inverted: a set bit forbids, so a cleared bit reports true, for example
        // flags 4 means AllowNegative is false.
        return (~(m_initGetFlags >> 2) & 1) != 0;
      }
      set
      {
        if(value)
          m_initGetFlags = m_initGetFlags & ~4; else
          m_initGetFlags = m_initGetFlags | 4;
      }
    }

    internal bool AllowNone
    {
      get
      {
        // Bit 0 (1) set means empty input is rejected.
        return (~m_initGetFlags & 1) != 0;
      }
      set
      {
        if(value)
          m_initGetFlags = m_initGetFlags & ~1; else
          m_initGetFlags = m_initGetFlags | 1;
      }
    }

    internal bool AllowZero
    {
      get
      {
        // Bit 1 (2) set means zero is rejected.
        return (~(m_initGetFlags >> 1) & 1) != 0;
      }
      set
      {
        if(value)
          m_initGetFlags = m_initGetFlags & ~2; else
          m_initGetFlags = m_initGetFlags | 2;
      }
    }

    internal bool LimitsChecked
    {
      get
      {
        // Bit 3 (8) set means limits are not checked, so limits are checked by default.
        return (~(m_initGetFlags >> 3) & 1) != 0;
      }
      set
      {
        if(value)
          m_initGetFlags = m_initGetFlags & ~8; else
          m_initGetFlags = m_initGetFlags | 8;
      }
    }

    internal bool Only2d
    {
      get
      {
        // Bit 6 (64) is a positive flag.
        return (m_initGetFlags >> 6 & 1) != 0;
      }
      set
      {
        if(value)
          m_initGetFlags = m_initGetFlags | 64; else
          m_initGetFlags = m_initGetFlags & ~64;
      }
    }

    internal bool UseDashedLine
    {
      get
      {
        // Bit 5 (32) is a positive flag.
        return (m_initGetFlags >> 5 & 1) != 0;
      }
      set
      {
        if(value)
          m_initGetFlags = m_initGetFlags | 32; else
          m_initGetFlags = m_initGetFlags & ~32;
      }
    }
  }

}

/*
 * Collects three unrelated pieces of shared plumbing. A nested flags enum names hatch properties
 * as single bits, and a two-argument ShowDialog overload forwards an entity and an owner window to
 * the four-argument overload with no fields flagged. Messages holds the standard Win32 window
 * message identifiers as static uint fields. Its static constructor fills them in, so every value
 * is set before any field is first read. The Runtime namespace declares attributes for assemblies
 * or classes: some are stateless markers, and the others keep the Type given to their constructor
 * and return it through a read-only Type property.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Pelvira.Geometry.UI
{
    public partial class HatchPropertiesEditor
    {
        /// <summary>
        /// Each member occupies its own bit, so members combine with bitwise OR and are tested with
        /// a mask. For example, Color | PatternScale is 0x2 | 0x40 = 0x42, and (value &amp;
        /// Fields.PatternScale) != 0 picks that bit back out. The twelve named bits end at 0x800,
        /// so all of them together make 0xFFF.
        /// </summary>
        [Flags]
        public enum Fields
        {
            /// <summary>
            /// Zero sets no bit, so it means an empty selection. HasFlag(Fields.None) returns true
            /// for every value, so test for None by equality rather than with HasFlag.
            /// </summary>
            None = 0x0,
            Invisible = 0x1,
            Color = 0x2,
            LineType = 0x4,
            LineWeight = 0x8,
            PatternType = 0x10,
            PatternName = 0x20,
            PatternScale = 0x40,
            PatternAngle = 0x80,
            PatternSpacing = 0x100,
            PatternDouble = 0x200,
            PatternBgColor = 0x400,
            PatternOrigin = 0x800
        }

        // Dialog Handlers
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool ShowDialog(EntityGeometry inEntHatch, IWin32Window sender)
        {
            // Passes Fields.None for both flag arguments, so neither argument singles out any
            // property, and returns whatever the four-argument overload returns. The MarshalAs U1
            // on the return makes the bool cross an interop boundary as a single byte rather than
            // as a four-byte Win32 BOOL.
            return ShowDialog(inEntHatch, sender, Fields.None, Fields.None);
        }
    }
}

namespace Pelvira.Constants
{
    /// <summary>
    /// Each field is a static uint that starts at zero and gets its value from the static
    /// constructor below. The runtime runs that constructor before any field is first read, so
    /// readers never see the zero. Because the fields are neither const nor readonly, they cannot
    /// be case labels in a switch; compare them in if statements instead. Any code can also assign
    /// them, and a new value is then seen by every later reader.
    /// </summary>
    public static class Messages
    {
        // Windows Messages
        public static uint CREATE;
        public static uint DESTROY;
        public static uint MOVE;
        public static uint SIZE;
        public static uint ACTIVATE;
        public static uint SETFOCUS;
        public static uint KILLFOCUS;
        public static uint ENABLE;
        public static uint SETREDRAW;
        public static uint SETTEXT;
        public static uint GETTEXT;
        public static uint GETTEXTLENGTH;
        public static uint PAINT;
        public static uint CLOSE;
        public static uint QUERYENDSESSION;
        public static uint QUERYOPEN;
        public static uint ENDSESSION;
        public static uint QUIT;
        public static uint ERASEBKGND;
        public static uint SYSCOLORCHANGE;
        public static uint SHOWWINDOW;
        public static uint WININICHANGE;
        /// <summary>
        /// Shares the value 26 with WININICHANGE, so a test against either field matches the same
        /// message. In an if/else chain that tests both, the first test listed takes the branch.
        /// </summary>
        public static uint SETTINGCHANGE;
        public static uint DEVMODECHANGE;
        public static uint ACTIVATEAPP;
        public static uint FONTCHANGE;
        public static uint TIMECHANGE;
        public static uint CANCELMODE;
        public static uint SETCURSOR;
        public static uint MOUSEACTIVATE;
        public static uint CHILDACTIVATE;
        public static uint QUEUESYNC;
        public static uint GETMINMAXINFO;
        public static uint PAINTICON;
        public static uint ICONERASEBKGND;
        public static uint NEXTDLGCTL;
        public static uint SPOOLERSTATUS;
        public static uint DRAWITEM;
        public static uint MEASUREITEM;
        public static uint DELETEITEM;
        public static uint VKEYTOITEM;
        public static uint CHARTOITEM;
        public static uint SETFONT;
        public static uint GETFONT;
        public static uint SETHOTKEY;
        public static uint GETHOTKEY;
        public static uint QUERYDRAGICON;
        public static uint COMPAREITEM;
        public static uint GETOBJECT;
        public static uint COMPACTING;
        public static uint COMMNOTIFY;
        public static uint WINDOWPOSCHANGING;
        public static uint WINDOWPOSCHANGED;
        public static uint POWER;
        public static uint COPYDATA;
        public static uint NOTIFY;
        public static uint INPUTLANGCHANGEREQUEST;
        public static uint INPUTLANGCHANGE;
        public static uint TCARD;
        public static uint HELP;
        public static uint USERCHANGED;
        public static uint NOTIFYFORMAT;
        public static uint CONTEXTMENU;
        public static uint STYLECHANGING;
        public static uint STYLECHANGED;
        public static uint DISPLAYCHANGE;
        public static uint GETICON;
        public static uint SETICON;
        public static uint NCCREATE;
        public static uint NCDESTROY;
        public static uint NCCALCSIZE;
        public static uint NCHITTEST;
        public static uint NCPAINT;
        public static uint NCACTIVATE;
        public static uint GETDLGCODE;
        public static uint SYNCPAINT;
        public static uint NCMOUSEMOVE;
        public static uint NCLBUTTONDOWN;
        public static uint NCLBUTTONUP;
        public static uint NCLBUTTONDBLCLK;
        public static uint NCRBUTTONDOWN;
        public static uint NCRBUTTONUP;
        public static uint NCRBUTTONDBLCLK;
        public static uint NCMBUTTONDOWN;
        public static uint NCMBUTTONUP;
        public static uint NCMBUTTONDBLCLK;
        public static uint NCXBUTTONDOWN;
        public static uint NCXBUTTONUP;
        public static uint NCXBUTTONDBLCLK;
        public static uint INPUT_DEVICE_CHANGE;
        public static uint INPUT;
        /// <summary>
        /// KEYFIRST and KEYLAST bound the keyboard block inclusively, from 256 to 265. A message m
        /// is a keyboard message when KEYFIRST &lt;= m &amp;&amp; m &lt;= KEYLAST, so CHAR at 258
        /// passes and IME_STARTCOMPOSITION at 269 does not. KEYFIRST has the same value as KEYDOWN.
        /// </summary>
        public static uint KEYFIRST;
        public static uint KEYDOWN;
        public static uint KEYUP;
        public static uint CHAR;
        public static uint DEADCHAR;
        public static uint SYSKEYDOWN;
        public static uint SYSKEYUP;
        public static uint SYSCHAR;
        public static uint SYSDEADCHAR;
        public static uint UNICHAR;
        /// <summary>
        /// Has the same value as UNICHAR, 265, so the keyboard range ends with UNICHAR included.
        /// </summary>
        public static uint KEYLAST;
        public static uint IME_STARTCOMPOSITION;
        public static uint IME_ENDCOMPOSITION;
        public static uint IME_COMPOSITION;
        /// <summary>
        /// Has the same value as IME_COMPOSITION, 271, so the IME composition block runs from 269
        /// to 271.
        /// </summary>
        public static uint IME_KEYLAST;
        public static uint INITDIALOG;
        public static uint COMMAND;
        public static uint SYSCOMMAND;
        public static uint TIMER;
        public static uint HSCROLL;
        public static uint VSCROLL;
        public static uint INITMENU;
        public static uint INITMENUPOPUP;
        public static uint MENUSELECT;
        public static uint MENUCHAR;
        public static uint ENTERIDLE;
        public static uint MENURBUTTONUP;
        public static uint MENUDRAG;
        public static uint MENUGETOBJECT;
        public static uint UNINITMENUPOPUP;
        public static uint MENUCOMMAND;
        public static uint CHANGEUISTATE;
        public static uint UPDATEUISTATE;
        public static uint QUERYUISTATE;
        public static uint CTLCOLORMSGBOX;
        public static uint CTLCOLOREDIT;
        public static uint CTLCOLORLISTBOX;
        public static uint CTLCOLORBTN;
        public static uint CTLCOLORDLG;
        public static uint CTLCOLORSCROLLBAR;
        public static uint CTLCOLORSTATIC;
        /// <summary>
        /// The mouse block runs inclusively from MOUSEFIRST, equal to MOUSEMOVE at 512, to
        /// MOUSELAST, equal to MOUSEHWHEEL at 526. MOUSEWHEEL at 522 lies inside it. The non-client
        /// mouse messages, 160 to 173, and MOUSEHOVER at 673 lie outside it.
        /// </summary>
        public static uint MOUSEFIRST;
        public static uint MOUSEMOVE;
        public static uint LBUTTONDOWN;
        public static uint LBUTTONUP;
        public static uint LBUTTONDBLCLK;
        public static uint RBUTTONDOWN;
        public static uint RBUTTONUP;
        public static uint RBUTTONDBLCLK;
        public static uint MBUTTONDOWN;
        public static uint MBUTTONUP;
        public static uint MBUTTONDBLCLK;
        public static uint MOUSEWHEEL;
        public static uint XBUTTONDOWN;
        public static uint XBUTTONUP;
        public static uint XBUTTONDBLCLK;
        public static uint MOUSEHWHEEL;
        public static uint MOUSELAST;
        public static uint PARENTNOTIFY;
        public static uint ENTERMENULOOP;
        public static uint EXITMENULOOP;
        public static uint NEXTMENU;
        public static uint SIZING;
        public static uint CAPTURECHANGED;
        public static uint MOVING;
        public static uint POWERBROADCAST;
        public static uint DEVICECHANGE;
        public static uint MDICREATE;
        public static uint MDIDESTROY;
        public static uint MDIACTIVATE;
        public static uint MDIRESTORE;
        public static uint MDINEXT;
        public static uint MDIMAXIMIZE;
        public static uint MDITILE;
        public static uint MDICASCADE;
        public static uint MDIICONARRANGE;
        public static uint MDIGETACTIVE;
        public static uint MDISETMENU;
        public static uint ENTERSIZEMOVE;
        public static uint EXITSIZEMOVE;
        public static uint DROPFILES;
        public static uint MDIREFRESHMENU;
        public static uint IME_SETCONTEXT;
        public static uint IME_NOTIFY;
        public static uint IME_CONTROL;
        public static uint IME_COMPOSITIONFULL;
        public static uint IME_SELECT;
        public static uint IME_CHAR;
        public static uint IME_REQUEST;
        public static uint IME_KEYDOWN;
        public static uint IME_KEYUP;
        public static uint MOUSEHOVER;
        public static uint MOUSELEAVE;
        public static uint NCMOUSEHOVER;
        public static uint NCMOUSELEAVE;
        public static uint WTSSESSION_CHANGE;
        /// <summary>
        /// TABLET_FIRST and TABLET_LAST mark the ends of a reserved block rather than single
        /// messages, as do the HANDHELD, AFX and PENWIN pairs below. Their inclusive ranges are 704
        /// to 735, 856 to 863, 864 to 895 and 896 to 911.
        /// </summary>
        public static uint TABLET_FIRST;
        public static uint TABLET_LAST;
        public static uint CUT;
        public static uint COPY;
        public static uint PASTE;
        public static uint CLEAR;
        public static uint UNDO;
        public static uint RENDERFORMAT;
        public static uint RENDERALLFORMATS;
        public static uint DESTROYCLIPBOARD;
        public static uint DRAWCLIPBOARD;
        public static uint PAINTCLIPBOARD;
        public static uint VSCROLLCLIPBOARD;
        public static uint SIZECLIPBOARD;
        public static uint ASKCBFORMATNAME;
        public static uint CHANGECBCHAIN;
        public static uint HSCROLLCLIPBOARD;
        public static uint QUERYNEWPALETTE;
        public static uint PALETTEISCHANGING;
        public static uint PALETTECHANGED;
        public static uint HOTKEY;
        public static uint PRINT;
        public static uint PRINTCLIENT;
        public static uint APPCOMMAND;
        public static uint THEMECHANGED;
        public static uint CLIPBOARDUPDATE;
        public static uint DWMCOMPOSITIONCHANGED;
        public static uint DWMNCRENDERINGCHANGED;
        public static uint DWMCOLORIZATIONCOLORCHANGED;
        public static uint DWMWINDOWMAXIMIZEDCHANGE;
        public static uint GETTITLEBARINFOEX;
        public static uint HANDHELDFIRST;
        public static uint HANDHELDLAST;
        public static uint AFXFIRST;
        public static uint AFXLAST;
        public static uint PENWINFIRST;
        public static uint PENWINLAST;
        /// <summary>
        /// APP (32768) and USER (1024) are base values: private message ids are formed by adding an
        /// offset, so USER + 1 is 1025 and APP + 1 is 32769. By Win32 convention, ids from USER up
        /// to just below APP mean something only within a given window class, while ids from APP
        /// upward are for an application's own use.
        /// </summary>
        public static uint APP;
        public static uint USER;
        /// <summary>
        /// The assignments run in the order written, roughly from highest value to lowest. None of
        /// them reads another field, so the order has no effect on the results. The constructor
        /// runs at most once per application domain, triggered by the first access to any Messages
        /// member.
        /// </summary>
        static Messages()
        {
            USER = 1024u;
            APP = 32768u;
            PENWINLAST = 911u;
            PENWINFIRST = 896u;
            AFXLAST = 895u;
            AFXFIRST = 864u;
            HANDHELDLAST = 863u;
            HANDHELDFIRST = 856u;
            GETTITLEBARINFOEX = 831u;
            DWMWINDOWMAXIMIZEDCHANGE = 801u;
            DWMCOLORIZATIONCOLORCHANGED = 800u;
            DWMNCRENDERINGCHANGED = 799u;
            DWMCOMPOSITIONCHANGED = 798u;
            CLIPBOARDUPDATE = 797u;
            THEMECHANGED = 794u;
            APPCOMMAND = 793u;
            PRINTCLIENT = 792u;
            PRINT = 791u;
            HOTKEY = 786u;
            PALETTECHANGED = 785u;
            PALETTEISCHANGING = 784u;
            QUERYNEWPALETTE = 783u;
            HSCROLLCLIPBOARD = 782u;
            CHANGECBCHAIN = 781u;
            ASKCBFORMATNAME = 780u;
            SIZECLIPBOARD = 779u;
            VSCROLLCLIPBOARD = 778u;
            PAINTCLIPBOARD = 777u;
            DRAWCLIPBOARD = 776u;
            DESTROYCLIPBOARD = 775u;
            RENDERALLFORMATS = 774u;
            RENDERFORMAT = 773u;
            UNDO = 772u;
            CLEAR = 771u;
            PASTE = 770u;
            COPY = 769u;
            CUT = 768u;
            TABLET_LAST = 735u;
            TABLET_FIRST = 704u;
            WTSSESSION_CHANGE = 689u;
            // Client and non-client hover and leave values interleave: NCMOUSEHOVER is 672,
            // MOUSEHOVER 673, NCMOUSELEAVE 674 and MOUSELEAVE 675. Assigning them out of order
            // here changes nothing, because each line is an independent assignment.
            NCMOUSELEAVE = 674u;
            NCMOUSEHOVER = 672u;
            MOUSELEAVE = 675u;
            MOUSEHOVER = 673u;
            IME_KEYUP = 657u;
            IME_KEYDOWN = 656u;
            IME_REQUEST = 648u;
            IME_CHAR = 646u;
            IME_SELECT = 645u;
            IME_COMPOSITIONFULL = 644u;
            IME_CONTROL = 643u;
            IME_NOTIFY = 642u;
            IME_SETCONTEXT = 641u;
            MDIREFRESHMENU = 564u;
            DROPFILES = 563u;
            EXITSIZEMOVE = 562u;
            ENTERSIZEMOVE = 561u;
            MDISETMENU = 560u;
            MDIGETACTIVE = 553u;
            MDIICONARRANGE = 552u;
            MDICASCADE = 551u;
            MDITILE = 550u;
            MDIMAXIMIZE = 549u;
            MDINEXT = 548u;
            MDIRESTORE = 547u;
            MDIACTIVATE = 546u;
            MDIDESTROY = 545u;
            MDICREATE = 544u;
            DEVICECHANGE = 537u;
            POWERBROADCAST = 536u;
            MOVING = 534u;
            CAPTURECHANGED = 533u;
            SIZING = 532u;
            NEXTMENU = 531u;
            EXITMENULOOP = 530u;
            ENTERMENULOOP = 529u;
            PARENTNOTIFY = 528u;
            MOUSELAST = 526u;
            MOUSEHWHEEL = 526u;
            XBUTTONDBLCLK = 525u;
            XBUTTONUP = 524u;
            XBUTTONDOWN = 523u;
            MOUSEWHEEL = 522u;
            MBUTTONDBLCLK = 521u;
            MBUTTONUP = 520u;
            MBUTTONDOWN = 519u;
            RBUTTONDBLCLK = 518u;
            RBUTTONUP = 517u;
            RBUTTONDOWN = 516u;
            LBUTTONDBLCLK = 515u;
            LBUTTONUP = 514u;
            LBUTTONDOWN = 513u;
            MOUSEMOVE = 512u;
            MOUSEFIRST = 512u;
            CTLCOLORSTATIC = 312u;
            CTLCOLORSCROLLBAR = 311u;
            CTLCOLORDLG = 310u;
            CTLCOLORBTN = 309u;
            CTLCOLORLISTBOX = 308u;
            CTLCOLOREDIT = 307u;
            CTLCOLORMSGBOX = 306u;
            QUERYUISTATE = 297u;
            UPDATEUISTATE = 296u;
            CHANGEUISTATE = 295u;
            MENUCOMMAND = 294u;
            UNINITMENUPOPUP = 293u;
            MENUGETOBJECT = 292u;
            MENUDRAG = 291u;
            MENURBUTTONUP = 290u;
            ENTERIDLE = 289u;
            MENUCHAR = 288u;
            MENUSELECT = 287u;
            INITMENUPOPUP = 279u;
            INITMENU = 278u;
            VSCROLL = 277u;
            HSCROLL = 276u;
            TIMER = 275u;
            SYSCOMMAND = 274u;
            COMMAND = 273u;
            INITDIALOG = 272u;
            IME_KEYLAST = 271u;
            IME_COMPOSITION = 271u;
            IME_ENDCOMPOSITION = 270u;
            IME_STARTCOMPOSITION = 269u;
            KEYLAST = 265u;
            UNICHAR = 265u;
            SYSDEADCHAR = 263u;
            SYSCHAR = 262u;
            SYSKEYUP = 261u;
            SYSKEYDOWN = 260u;
            DEADCHAR = 259u;
            CHAR = 258u;
            KEYUP = 257u;
            KEYDOWN = 256u;
            KEYFIRST = 256u;
            INPUT = 255u;
            INPUT_DEVICE_CHANGE = 254u;
            NCXBUTTONDBLCLK = 173u;
            NCXBUTTONUP = 172u;
            NCXBUTTONDOWN = 171u;
            NCMBUTTONDBLCLK = 169u;
            NCMBUTTONUP = 168u;
            NCMBUTTONDOWN = 167u;
            NCRBUTTONDBLCLK = 166u;
            NCRBUTTONUP = 165u;
            NCRBUTTONDOWN = 164u;
            NCLBUTTONDBLCLK = 163u;
            NCLBUTTONUP = 162u;
            NCLBUTTONDOWN = 161u;
            NCMOUSEMOVE = 160u;
            SYNCPAINT = 136u;
            GETDLGCODE = 135u;
            NCACTIVATE = 134u;
            NCPAINT = 133u;
            NCHITTEST = 132u;
            NCCALCSIZE = 131u;
            NCDESTROY = 130u;
            NCCREATE = 129u;
            SETICON = 128u;
            GETICON = 127u;
            DISPLAYCHANGE = 126u;
            STYLECHANGED = 125u;
            STYLECHANGING = 124u;
            CONTEXTMENU = 123u;
            NOTIFYFORMAT = 85u;
            USERCHANGED = 84u;
            HELP = 83u;
            TCARD = 82u;
            INPUTLANGCHANGE = 81u;
            INPUTLANGCHANGEREQUEST = 80u;
            NOTIFY = 78u;
            COPYDATA = 74u;
            POWER = 72u;
            WINDOWPOSCHANGED = 71u;
            WINDOWPOSCHANGING = 70u;
            COMMNOTIFY = 68u;
            COMPACTING = 65u;
            GETOBJECT = 61u;
            COMPAREITEM = 57u;
            QUERYDRAGICON = 55u;
            GETHOTKEY = 51u;
            SETHOTKEY = 50u;
            GETFONT = 49u;
            SETFONT = 48u;
            CHARTOITEM = 47u;
            VKEYTOITEM = 46u;
            DELETEITEM = 45u;
            MEASUREITEM = 44u;
            DRAWITEM = 43u;
            SPOOLERSTATUS = 42u;
            NEXTDLGCTL = 40u;
            ICONERASEBKGND = 39u;
            PAINTICON = 38u;
            GETMINMAXINFO = 36u;
            QUEUESYNC = 35u;
            CHILDACTIVATE = 34u;
            MOUSEACTIVATE = 33u;
            SETCURSOR = 32u;
            CANCELMODE = 31u;
            TIMECHANGE = 30u;
            FONTCHANGE = 29u;
            ACTIVATEAPP = 28u;
            DEVMODECHANGE = 27u;
            SETTINGCHANGE = 26u;
            WININICHANGE = 26u;
            SHOWWINDOW = 24u;
            SYSCOLORCHANGE = 21u;
            ERASEBKGND = 20u;
            // Set between ERASEBKGND and ENDSESSION, out of numeric order. Each line is an
            // independent assignment, so the resulting values are unaffected.
            QUIT = 18u;
            ENDSESSION = 22u;
            QUERYOPEN = 19u;
            QUERYENDSESSION = 17u;
            CLOSE = 16u;
            PAINT = 15u;
            GETTEXTLENGTH = 14u;
            GETTEXT = 13u;
            SETTEXT = 12u;
            SETREDRAW = 11u;
            ENABLE = 10u;
            KILLFOCUS = 8u;
            SETFOCUS = 7u;
            ACTIVATE = 6u;
            SIZE = 5u;
            MOVE = 3u;
            DESTROY = 2u;
            CREATE = 1u;
        }
    }
}

namespace Pelvira.Runtime
{
    /// <summary>
    /// Can be applied to an assembly several times, and each instance records one Type. An assembly
    /// therefore lists several command classes by repeating the attribute, e.g. [assembly:
    /// CommandClass(typeof(A))] followed by [assembly: CommandClass(typeof(B))].
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true, Inherited = false)]
    public sealed class CommandClassAttribute : Attribute
    {
        /// <summary>
        /// Set only by the constructor and exposed unchanged through Type. Nothing checks the
        /// argument, so a null passed in is stored and returned as null.
        /// </summary>
        private Type _type;
        public CommandClassAttribute(Type name)
        {
            _type = name;
        }
        public Type Type => _type;
    }

    /// <summary>
    /// A marker with no state: its only information is its presence on a class. It can be applied
    /// at most once per class, and subclasses do not inherit it because Inherited is false.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class ContainsCommandsAttribute : Attribute
    {
    }

    /// <summary>
    /// The constructors form a grid of optional arguments over the base McImplementationAttribute.
    /// Overloads without an iconIndex call base overloads without one, and overloads without a
    /// featureIndex pass -1. Overloads without a majorVersion set _MajorVersion to 1 in their
    /// bodies. Each body runs after the base constructor returns, so that 1 replaces whatever the
    /// base stored.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class CustomEntityAttribute : McImplementationAttribute
    {
        public CustomEntityAttribute(int iconIndex, string guid, int majorVersion, string databaseName, string localName, int featureIndex) : base(iconIndex, guid, majorVersion, databaseName, localName, featureIndex)
        {
        }

        /// <summary>
        /// For example, new CustomEntityAttribute(3, guid, db, name, 7) passes 3 as iconIndex and 7
        /// as featureIndex to the base, then sets the major version to 1.
        /// </summary>
        public CustomEntityAttribute(int iconIndex, string guid, string databaseName, string localName, int featureIndex) : base(iconIndex, guid, databaseName, localName, featureIndex)
        {
            _MajorVersion = 1;
        }

        public CustomEntityAttribute(string guid, int majorVersion, string databaseName, string localName, int featureIndex) : base(guid, majorVersion, databaseName, localName, featureIndex)
        {
        }

        public CustomEntityAttribute(string guid, string databaseName, string localName, int featureIndex) : base(guid, databaseName, localName, featureIndex)
        {
            _MajorVersion = 1;
        }

        /// <summary>
        /// Same as the six-argument form, except that featureIndex is fixed at -1. That is the
        /// value every overload without a featureIndex parameter supplies.
        /// </summary>
        public CustomEntityAttribute(int iconIndex, string guid, int majorVersion, string databaseName, string localName) : base(iconIndex, guid, majorVersion, databaseName, localName, -1)
        {
        }

        public CustomEntityAttribute(int iconIndex, string guid, string databaseName, string localName) : base(iconIndex, guid, databaseName, localName, -1)
        {
            _MajorVersion = 1;
        }

        public CustomEntityAttribute(string guid, int majorVersion, string databaseName, string localName) : base(guid, majorVersion, databaseName, localName, -1)
        {
        }

        public CustomEntityAttribute(string guid, string databaseName, string localName) : base(guid, databaseName, localName, -1)
        {
            _MajorVersion = 1;
        }

        /// <summary>
        /// The entityType argument is accepted but never stored or passed to the base. This
        /// overload therefore behaves exactly like the guid-first overload with the same remaining
        /// arguments. Callers get a build warning, not an error, because the Obsolete attribute is
        /// not marked as an error.
        /// </summary>
        [Obsolete("It is recommended to use a constructor without specifying the type of.")]
        public CustomEntityAttribute(Type entityType, string guid, int majorVersion, string databaseName, string localName) : base(guid, majorVersion, databaseName, localName, -1)
        {
        }

        /// <summary>
        /// Also ignores entityType. Like the other overloads without a majorVersion, it sets
        /// _MajorVersion to 1 after the base constructor runs.
        /// </summary>
        [Obsolete("It is recommended to use a constructor without specifying the type of.")]
        public CustomEntityAttribute(Type entityType, string guid, string databaseName, string localName) : base(guid, databaseName, localName, -1)
        {
            _MajorVersion = 1;
        }
    }

    /// <summary>
    /// A stateless marker for classes, applied at most once per class and not inherited by
    /// subclasses.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class ObsoleteEntityAttribute : Attribute
    {
    }

    /// <summary>
    /// Has no access modifier, so it is internal to its assembly and only code in that assembly can
    /// name it in an attribute. Reflection over the assembly still returns its instances. Several
    /// may be applied to one assembly, each holding one wrapper Type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true, Inherited = false)]
    sealed class EndClassWrapperAttribute : Attribute
    {
        Type _wrapperClass;

        public EndClassWrapperAttribute(Type wrapper)
        {
            _wrapperClass = wrapper;
        }

        public Type Type => _wrapperClass;
    }

    /// <summary>
    /// AllowMultiple is false, so an assembly carries at most one; a second occurrence fails the
    /// build. The single Type it holds is the entryPointType passed in, returned unchanged by the
    /// Type property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false, Inherited = false)]
    public sealed class ExtensionApplicationAttribute : Attribute
    {
        Type _entryClass;

        public ExtensionApplicationAttribute(Type entryPointType)
        {
            _entryClass = entryPointType;
        }

        public Type Type => _entryClass;
    }
}

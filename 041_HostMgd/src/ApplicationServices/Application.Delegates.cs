/*
 * Declares the event-handler delegates, lock and save-format enums, and the configuration-section
 * interface for the application-services namespace. Most delegates follow the (object sender,
 * XxxEventArgs e) shape, so one handler method fits each event's argument type. A few differ.
 * ExecuteInApplicationContextCallback passes a single user object. TabbedDialogAction takes no
 * arguments. Idle and the plain EventArgs handlers carry no event data.
 */
namespace HostMgd.ApplicationServices;

using System;

public delegate void BeginDoubleClickEventHandler(object sender, BeginDoubleClickEventArgs e);
public delegate void CheckingOutEventHandler(object sender, CheckingOutEventArgs e);
public delegate void CommandEventHandler(object sender, CommandEventArgs e);
public delegate void DocumentActivationChangedEventHandler(object sender, DocumentActivationChangedEventArgs e);
public delegate void DocumentBeginCloseEventHandler(object sender, DocumentBeginCloseEventArgs e);
public delegate void DocumentCollectionEventHandler(object sender, DocumentCollectionEventArgs e);
public delegate void DocumentDestroyedEventHandler(object sender, DocumentDestroyedEventArgs e);
/// <summary>
/// The values are not a [Flags] enum but are mostly single bits. ProtectedAutoWrite = 20 is 16 | 4:
/// it contains the Write bit (4) plus bit 16, which no other member names. None = 0 has no bits
/// set.
/// </summary>
public enum DocumentLockMode
{
    AutoWrite = 1,
    ExclusiveWrite = 64,
    None = 0,
    NotLocked = 2,
    ProtectedAutoWrite = 20,
    Read = 32,
    Write = 4
}

public delegate void DocumentLockModeChangeVetoedEventHandler(object sender, DocumentLockModeChangeVetoedEventArgs e);
public delegate void DocumentLockModeChangedEventHandler(object sender, DocumentLockModeChangedEventArgs e);
public delegate void DocumentLockModeWillChangeEventHandler(object sender, DocumentLockModeWillChangeEventArgs e);
/// <summary>
/// The numbering repeats per release. From R2000 on, Dxf is Dwg + 1, Template is Dwg + 2 and
/// Standard is Dwg + 3; for example R2010 gives 48, 49, 50, 51. Native = 64 is the same value as
/// R2018Dwg, so the two compare equal and ToString may show either name. Unknown = -1 lies outside
/// every release block.
/// </summary>
public enum DocumentSaveFormat
{
    Native = 64,
    R12Dxf = 1,
    R13Dwg = 4,
    R13Dxf = 5,
    R14Dwg = 8,
    R14Dxf = 9,
    R2000Dwg = 12,
    R2000Dxf = 13,
    R2000Standard = 15,
    R2000Template = 14,
    R2000Xml = 16,
    R2004Dwg = 24,
    R2004Dxf = 25,
    R2004Standard = 27,
    R2004Template = 26,
    R2007Dwg = 36,
    R2007Dxf = 37,
    R2007Standard = 39,
    R2007Template = 38,
    R2010Dwg = 48,
    R2010Dxf = 49,
    R2010Standard = 51,
    R2010Template = 50,
    R2013Dwg = 60,
    R2013Dxf = 61,
    R2013Standard = 63,
    R2013Template = 62,
    R2018Dwg = 64,
    R2018Dxf = 65,
    R2018Standard = 67,
    R2018Template = 66,
    Unknown = -1
}

public delegate void DrawingOpenEventHandler(object sender, DrawingOpenEventArgs e);
/// <summary>
/// Carries one caller-supplied object rather than a sender/args pair.
/// </summary>
public delegate void ExecuteInApplicationContextCallback(object userData);
/// <summary>
/// Sections form a tree: CreateSubsection and OpenSubsection each return another
/// IConfigurationSection. Because every section is IDisposable, callers should dispose each one
/// they obtain. The interface only declares the contract, so behaviour on missing names belongs to
/// each implementation.
/// </summary>
public interface IConfigurationSection : IDisposable
{
    bool IsReadOnly { get; }

    void Close();
    bool Contains(string name);
    bool ContainsSubsection(string name);
    IConfigurationSection CreateSubsection(string name);
    void Delete(string name);
    void DeleteSubsection(string name);
    IConfigurationSection OpenSubsection(string name);
    /// <summary>
    /// The caller passes defaultValue alongside the name, and the result is typed object, so
    /// callers cast it.
    /// </summary>
    object ReadProperty(string name, object defaultValue);
    void WriteProperty(string name, object value);
}

public delegate void Idle(object sender, EventArgs e);
public delegate void LispWillStartEventHandler(object sender, LispWillStartEventArgs e);
public delegate void LongTransactionEventHandler(object sender, LongTransactionEventArgs e);
public delegate void PreTranslateMessageEventHandler(object sender, PreTranslateMessageEventArgs e);
public delegate void ProfileEventHandler(object sender, ProfileEventArgs e);
public delegate void SystemVariableChangedEventHandler(object sender, SystemVariableChangedEventArgs e);
public delegate void SystemVariableChangingEventHandler(object sender, SystemVariableChangingEventArgs e);
/// <summary>
/// Takes and returns nothing, unlike the sender/args handlers around it.
/// </summary>
public delegate void TabbedDialogAction();
public delegate void TabbedDialogEventHandler(object sender, TabbedDialogEventArgs e);
public delegate void UnknownCommandEventHandler(object sender, UnknownCommandEventArgs e);

namespace McSpec;

using McSpec.ViewModels;
using Pelvira;
using Pelvira.Symbols.Specification;

/// <summary>
/// Запись в списке вырезанных/скопированных записей
/// </summary>
public class CutCopyRecord
{
    /// <summary>
    /// Конструктор
    /// </summary>
    /// <param name="sourceSpecObj">Объект спецификации, в котором находилась запись</param>
    /// <param name="recNodeVM">Узел вырезанной/скопированной записи</param>
    /// <param name="isCopied">Скопирована ли запись</param>
    public CutCopyRecord(McSpecificationObject? sourceSpecObj, SpecRecNodeViewModel? recNodeVM, bool isCopied)
    {
        // With a null source, SourceSpecObjID stays null and IsSourceSpecSupported stays false.
        if (sourceSpecObj is not null)
        {
            m_SourceSpecObjID = sourceSpecObj.ID;
            // Support is captured once, here. It is not re-read when the property is used later.
            m_bIsSourceSpecSupported = sourceSpecObj.IsSupportedInCurrentConfiguration();
        }
        // A null node leaves RecordID and PartitionID at -1.
        if (recNodeVM is not null)
        {
            m_RecID = recNodeVM.RecordID;
            m_PartitionID = recNodeVM.PartitionID;
        }
        m_IsCopied = isCopied;
    }

    /// <summary>
    /// Ид записи
    /// </summary>
    public int RecordID
    {
        get { return m_RecID; }
    }

    /// <summary>
    /// Ид объекта спецификации
    /// </summary>
    public McObjectId SourceSpecObjID
    {
        get { return m_SourceSpecObjID; }
    }

    /// <summary>
    /// Поддерживается ли объект спецификации
    /// </summary>
    public bool IsSourceSpecSupported
    {
        get { return m_bIsSourceSpecSupported; }
    }

    /// <summary>
    /// Id группы записей спецификации
    /// </summary>
    public int PartitionID
    {
        get { return m_PartitionID; }
    }

    /// <summary>
    /// Запись скопирована - true, перемещена - false
    /// </summary>
    public bool IsCopied
    {
        get { return m_IsCopied; }
    }

    private bool m_bIsSourceSpecSupported = false;
    /// <summary>
    /// -1 means no record or partition was given.
    /// </summary>
    private int m_RecID = -1;
    private McObjectId m_SourceSpecObjID = McObjectId.Null;
    private int m_PartitionID = -1;
    /// <summary>
    /// The constructor always overwrites this default.
    /// </summary>
    private bool m_IsCopied = true;
}

using Pelvira;
using McSpec.ViewModels;
using Pelvira.Symbols.Specification;

namespace McSpec
{
	/// <summary>
	/// Информация об вырезанной/скопированной из спецификации записи.
	/// </summary>
	public class CutCopyRecord
	{
		#region private fields
		/// <summary>
		/// Спецификация являлась поддерживаемой в текущей конфигурации на момент её вырезания/копирования.
		/// </summary>
		private bool m_bIsSourceSpecSupported = false;
		/// <summary>
		/// RecordID записи спецификации.
		/// </summary>
		private int m_RecID = -1;
		/// <summary>
		/// ID спецификации записи.
		/// </summary>
		private McObjectId m_SourceSpecObjID = McObjectId.Null;
		/// <summary>
		/// ID раздела спецификации записи.
		/// </summary>
		private int m_PartitionID = -1;
		/// <summary>
		/// Признак: true - запись скопирована, false - вырезана.
		/// </summary>
		private bool m_IsCopied = true;
		#endregion

		#region constructor
		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="sourceSpecObj">Спецификация, из которой происходит вырезание/копирование.</param>
		/// <param name="recNodeVM"></param>
		/// <param name="isCopied">true - запись скопирована, false - вырезана.</param>
		public CutCopyRecord(McSpecificationObject sourceSpecObj, SpecRecNodeViewModel recNodeVM, bool isCopied)
		{
			// With no source specification, the ID stays null and the supported flag stays false.
			if(sourceSpecObj != null)
			{
				//запоминаем ID спецификации
				this.m_SourceSpecObjID = sourceSpecObj.ID;
				//запоминаем, в какой конфигурации была спецификация
				this.m_bIsSourceSpecSupported = sourceSpecObj.IsSupportedInCurrentConfiguration();
			}

			// Without a record node, both IDs stay at -1, which marks them as unknown.
			if (recNodeVM != null)
			{
				//запоминаем ID записи спецификации
				this.m_RecID = recNodeVM.RecordID;
				//запоминаем ID раздела записи спецификации
				this.m_PartitionID = recNodeVM.PartitionID;
			}

			// This flag is set regardless of the other arguments; true means copy, false means
			// cut.
			this.m_IsCopied = isCopied;
		}
		#endregion

		#region public properties
		/// <summary>
		/// ID записи спецификации.
		/// </summary>
		public int RecordID
		{
			get { return this.m_RecID; }
		}
		/// <summary>
		/// ID спецификации записи.
		/// </summary>
		public McObjectId SourceSpecObjID
		{
			get { return this.m_SourceSpecObjID; }
		}
		/// <summary>
		/// Спецификация являлась поддерживаемой в текущей конфигурации на момент её вырезания/копирования.
		/// </summary>
		public bool IsSourceSpecSupported
		{
			get { return this.m_bIsSourceSpecSupported; }
		}
		/// <summary>
		/// ID раздела спецификации записи.
		/// </summary>
		public int PartitionID
		{
			get { return this.m_PartitionID; }
		}
		/// <summary>
		/// Признак: true - запись скопирована, false - вырезана.
		/// </summary>
		public bool IsCopied
		{
			get { return this.m_IsCopied; }
		}
		#endregion
	}
}

/*
 * Builds a project view model from either an ObjectDto or a stored RecentAuthentication, exposing
 * storage usage as Value out of MaxValue.
 */
using System;

namespace lanneren.Drive
{
	public record ProjectView
	{
		/// <summary>
		/// Used only by the ObjectDto constructor, in place of a null or empty customer.
		/// </summary>
		const string _customerNotSet = "Заказчик не задан";

		public string Guid { get; set; }
		public string DriveLetter { get; set; }
		public string Description { get; set; }
		public string Organization { get; set; }
		public string Customer { get; set; }
		public string UserDescription { get; set; }
		public bool IsArchived { get; set; }
		public long MaxValue { get; set; }
		public long Value { get; set; }
		public string DbGuid { get; set; }
		public string UserSysId { get; set; }
		public bool IsPrivate { get; set; }

		public ProjectView(DataTransferObjects.ObjectDto obj)
		{
			Guid = obj.Guid;
			DriveLetter = obj.DiskLetter;
			Description = obj.Description;
			Customer = obj.Customer;
			if(String.IsNullOrEmpty(Customer)) Customer= _customerNotSet;
			Organization = obj.Organization;
			IsArchived = obj.IsArchive;
			MaxValue = obj.TotalSpace;
			// Value is used space, total minus free: TotalSpace 100 and FreeSpace 30 give 70.
			Value = MaxValue - obj.FreeSpace;
			IsPrivate = obj.IsPrivate;
		}

		/// <summary>
		/// Every source value here is a string. Unparsable booleans become false, an unparsable
		/// TotalSize becomes 100 and an unparsable UsedSize becomes 0. UserDescription, DbGuid and
		/// UserSysId are set only by this constructor.
		/// </summary>
		public ProjectView(RecentAuthentication ra)
		{
			Guid = ra.Guid;
			DriveLetter = ra.DriveLetter;
			Description = ra.Description;
			Customer = ra.Customer;
			UserDescription = ra.UserDescription;
			Organization = ra.Organization;
			if (!Boolean.TryParse(ra.IsArchived, out bool _isArchived))
				_isArchived = false;
			IsArchived = _isArchived;
			// For example, TotalSize "abc" with UsedSize "" gives MaxValue 100 and Value 0.
			MaxValue = Int64.TryParse(ra.TotalSize, out long _maxValue) ? _maxValue : 100;
			Value = Int64.TryParse(ra.UsedSize, out long _value) ? _value : 0;
			DbGuid = ra.DbGuid;
			UserSysId = ra.UserSysId;
			if (!Boolean.TryParse(ra.IsPrivate, out bool _isPrivate))
				_isPrivate = false;
			IsPrivate = _isPrivate;
		}
	}
}

/*
 * Describes one stored version of an item: its identifier, date, size, author, comment and whether
 * it is the active one.
 */
using System;

namespace lanneren.Drive.DataTransferObjects
{
	public class VersionDto
	{
        public string VersionGuid { get; set; }
        public DateTime Date { get; set; }
        public long Length { get; set; }
        public string User { get; set; }
        public string Comment { get; set; }
        public bool IsActive { get; set; }

        /// <summary>
        /// The guid argument becomes VersionGuid; the other arguments go to the properties with
        /// matching names.
        /// </summary>
        public VersionDto(string guid, DateTime date, long length, string user, string comment, bool isActive)
        {
            VersionGuid = guid;
            Date = date;
            Length = length;
            User = user;
            Comment = comment;
            IsActive = isActive;
        }
	}
}

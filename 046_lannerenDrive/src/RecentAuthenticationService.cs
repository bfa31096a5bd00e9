/*
 * Holds the list of remembered logins, each tied to a numbered cache folder, and persists that
 * list as a string array in the registry. The constructor makes sure the cache root exists and
 * loads the registry rows that pass RecentAuthentication.IsValidString, dropping the rest. Add
 * either refreshes an entry matched by database guid, user id and project guid, or appends a new
 * one with a new cache folder path. Add and Remove change only memory, so Save must be called for
 * either change to reach the registry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Extensions.Logging;
using lanneren.Drive.Logging;

namespace lanneren.Drive
{
	public class RecentAuthenticationService : Loggable
	{
		private readonly string _cacheRepository;
		/// <summary>
		/// The live list is exposed, so changes made by callers are written out by the next Save.
		/// </summary>
		public List<RecentAuthentication> RecentAuthentications => _recentAuthentications;
		private List<RecentAuthentication> _recentAuthentications;

		public RecentAuthenticationService(ILogger<RecentAuthenticationService> logger) : base(logger)
		{
			_cacheRepository = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Prisarix", "lanneren", "Cache");

			if (!Directory.Exists(_cacheRepository))
				Directory.CreateDirectory(_cacheRepository);

			string[] rows = RegistryHelper.ReadValue<string[]>("Caches", "SOFTWARE\\Prisarix\\lanneren");

			if ((rows == null) || (rows.Length == 0))
			{
				_recentAuthentications = new List<RecentAuthentication>();
			}
			else
			{
				IEnumerable<RecentAuthentication> newRecentAuthentications = rows
					.Where(row => RecentAuthentication.IsValidString(row))
					.Select(row => new RecentAuthentication(row));

				// Any() runs the query once and the List constructor enumerates it again, so the
				// rows are parsed a second time.
				if (newRecentAuthentications.Any())
					_recentAuthentications = new List<RecentAuthentication>(newRecentAuthentications);
				else
					_recentAuthentications = new List<RecentAuthentication>();
			}
		}

		public void Add(string dbGuid, string userSysId, string server, string login, string userDescription, string guid, string description, string customer, string organization, string isArchived, string driveLetter, string totalSize, string usedSize, string isPrivate)
		{
			if (DefaultSettings.IsDebugEnabled)
				Debug($"{nameof(Add)}: dbGuid={dbGuid}, userSysId={userSysId}, server={server}, login={login}" +
					$", userDescription={userDescription}, guid={guid}, description={description}, customer={customer}" +
					$", organization={organization}, isArchived={isArchived}, driveLetter={driveLetter}" +
					$", totalSize={totalSize}, usedSize={usedSize}");

			var recentAuthentication = _recentAuthentications.FirstOrDefault(row =>
				row.DbGuid == dbGuid && row.UserSysId == userSysId && row.Guid == guid);

			if (recentAuthentication != null)
			{
				recentAuthentication.UserDescription = userDescription;
				recentAuthentication.Description = description;
				recentAuthentication.Customer = customer;
				recentAuthentication.Organization = organization;
				recentAuthentication.DriveLetter = driveLetter;
			}
			else
			{
				int i = 0;
				string[] repositories = Directory.GetDirectories(_cacheRepository);

				if (repositories.Any())
				{
					IEnumerable<string> folders = repositories.Select(d => Path.GetFileName(d));
					// Folder names that are not integers count as 0. Example: folders 0, 3 and tmp
					// give 4, and an empty root gives 0. The folder itself is not created here,
					// only its path.
					int maxFolder = folders.Max(d => int.TryParse(d, out int r) ? r : 0);
					i = maxFolder + 1;
				}

				string cachePath = Path.Combine(_cacheRepository, i.ToString());
				_recentAuthentications.Add(new RecentAuthentication(dbGuid, userSysId, server, login, userDescription, guid, description, customer, organization, isArchived, driveLetter, cachePath, totalSize, usedSize, isPrivate));
			}
		}

		public void Save()
		{
			if (DefaultSettings.IsDebugEnabled)
				Debug(nameof(Save));

			RegistryHelper.WriteValue<string[]>("Caches", _recentAuthentications
				.Select(row => row.ToRegistryString())
				.ToArray(), "SOFTWARE\\Prisarix\\lanneren");
		}

		public string GetCachePath(string dbGuid, string userSysId, string guid)
		{
			// First throws InvalidOperationException when no entry matches, so this needs a prior
			// Add or a loaded row with the same three keys.
			string cachePath = GetRecentAuthentication(dbGuid, userSysId, guid).CachePath;

			if (DefaultSettings.IsDebugEnabled)
				Debug($"{nameof(GetCachePath)}: dbGuid={dbGuid}, userSysId={userSysId}, guid={guid} - returns {cachePath}");

			return cachePath;
		}

		private RecentAuthentication GetRecentAuthentication(string dbGuid, string userSysId, string guid)
		{
			RecentAuthentication recentAuthentication = _recentAuthentications.First(row => row.DbGuid == dbGuid && row.UserSysId == userSysId && row.Guid == guid);

			if (DefaultSettings.IsDebugEnabled)
				Debug($"{nameof(GetRecentAuthentication)}: dbGuid={dbGuid}, userSysId={userSysId}, guid={guid} - returns {recentAuthentication}");

			return recentAuthentication;
		}

		public void Remove(string server)
		{
			if (DefaultSettings.IsDebugEnabled)
				Debug($"{nameof(Remove)}: server={server}");

			// Every entry for the server is dropped from memory, but its cache folders on disk are
			// left in place.
			_recentAuthentications.RemoveAll(e => e.Server == server);
		}
	}
}

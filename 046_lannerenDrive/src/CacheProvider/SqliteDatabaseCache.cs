/*
 * Keeps a per-project SQLite file with three tables: Elements holds the current state of each
 * virtual path, LastSyncedData holds what was last synced for it, and Project holds one row of
 * project details. Writers build SQL text, queue it, and run the queue through ExecuteNonQuery in
 * a single transaction, most of them inside a lock on _locker. Readers open their own connection
 * and map rows with ReadElement or ReadLSDElement. The deletes that run before each insert skip
 * rows that are not yet synchronized, so INSERT OR IGNORE on the unique VirtualPath leaves those
 * rows as they are. Times are stored as UTC text and read back as local time.
 */
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using lanneren.Drive.Logging;

namespace lanneren.Drive.CacheProvider {
	public class SqliteDatabaseCache: Loggable {
		/// <summary>
		/// Every stored timestamp is a UTC value written in this format, and ReadElement and
		/// ReadLSDElement parse it back with ParseExact, so changing it breaks reading rows that
		/// are already stored.
		/// </summary>
		private const string _DATETIME_FORMAT = "yyyy-MM-dd HH:mm:ss.fff";

		/// <summary>
		/// Built once from the database path; each call opens a fresh connection with it and
		/// disposes that connection when done, so no connection is shared between calls or threads.
		/// </summary>
		private readonly string _connectionString;
		/// <summary>
		/// ReadElement joins this folder with the stored ExplorerPath value to rebuild the full
		/// ExplorerPath of a non-directory element.
		/// </summary>
		private readonly string _workfolder;
		/// <summary>
		/// Serializes the write methods of this instance so their transactions do not overlap; the
		/// read methods open connections without taking it.
		/// </summary>
		private object _locker;

		public SqliteDatabaseCache(string workfolder, string cacheFolder, string projectGuid, ILogger logger) : base(logger) {
			_workfolder = workfolder;

			// The file is named after the project guid inside cacheFolder; for example, guid abc
			// gives abc.db in that folder.
			string databasePath = Path.Combine(cacheFolder, projectGuid + ".db");
			// Checked before any connection is opened, because opening a Microsoft.Data.Sqlite
			// connection in its default mode creates a missing file, and the schema step would
			// then be skipped.
			bool createDatabase = !File.Exists(databasePath);
			SqliteConnectionStringBuilder builder = new SqliteConnectionStringBuilder() {
				DataSource = databasePath
			};
			_connectionString = builder.ConnectionString;

			// A new file gets the three tables and their indexes in one transaction.
			// IsSynchronized and IsInitialSynced default to 1, so inserts that omit those columns
			// store rows as synced.
			if(createDatabase) {
				Queue<string> queries = new Queue<string>();
				queries.Enqueue("CREATE TABLE \"Elements\" (\"VirtualPath\" TEXT NOT NULL UNIQUE, \"Guid\" TEXT NOT NULL, \"Type\" INTEGER NOT NULL, \"Parent\" TEXT NOT NULL, \"Description\" TEXT NOT NULL, \"CreationTime\" TEXT NOT NULL, \"ModifiedTime\" TEXT NOT NULL, \"IsReadOnly\" INTEGER NOT NULL DEFAULT 0, \"IsDeleted\" INTEGER NOT NULL DEFAULT 0, \"IsLocked\" INTEGER NOT NULL DEFAULT 0, \"IsBeingEdited\" INTEGER NOT NULL DEFAULT 0, \"HasSystemElements\" INTEGER NOT NULL DEFAULT 0, \"HasDeletedElements\" INTEGER NOT NULL DEFAULT 0, \"ExplorerPath\" TEXT NOT NULL, \"Length\" INTEGER NOT NULL DEFAULT 0, \"LockUser\" TEXT NOT NULL, \"IsSynchronized\" INTEGER NOT NULL DEFAULT 1, \"IsInitialSynced\" INTEGER NOT NULL DEFAULT 1)");
				queries.Enqueue("CREATE TABLE \"LastSyncedData\" (\"VirtualPath\" TEXT NOT NULL UNIQUE, \"Guid\" TEXT NOT NULL, \"Parent\" TEXT NOT NULL, \"Description\" TEXT NOT NULL, \"ModifiedTime\" TEXT NOT NULL, \"Length\" INTEGER NOT NULL DEFAULT 0, \"Hash\" TEXT NOT NULL, \"IsSynchronized\" INTEGER NOT NULL DEFAULT 1, \"IsInitialSynced\" INTEGER NOT NULL DEFAULT 1)");
				queries.Enqueue("CREATE TABLE \"Project\" (\"Description\" TEXT NOT NULL, \"DiskLetter\" TEXT NOT NULL, \"TotalSpace\" INTEGER NOT NULL, \"FreeSpace\" INTEGER NOT NULL, \"Customer\" TEXT NOT NULL, \"Organization\" TEXT NOT NULL, \"IsArchived\" INTEGER NOT NULL DEFAULT 0)");
				// The composite indexes match the WHERE clauses used below, such as Parent with
				// IsDeleted and HasDeletedElements in GetChildren, and VirtualPath with
				// IsSynchronized in the not-synced lookups.
				queries.Enqueue("CREATE INDEX \"ElementsVirtualPathIndex\" ON \"Elements\" (\"VirtualPath\")");
				queries.Enqueue("CREATE INDEX \"ElementsVirtualPathAndIsSynchronizedIndex\" ON \"Elements\" (\"VirtualPath\", \"IsSynchronized\")");
				queries.Enqueue("CREATE INDEX \"ElementsParentIndex\" ON \"Elements\" (\"Parent\")");
				queries.Enqueue("CREATE INDEX \"ElementsParentAndIsDeletedAndHasDeletedElementsIndex\" ON \"Elements\" (\"Parent\", \"IsDeleted\", \"HasDeletedElements\")");
				queries.Enqueue("CREATE INDEX \"ElementsVirtualPathAndIsInitialSyncedIndex\" ON \"Elements\" (\"VirtualPath\", \"IsInitialSynced\")");
				queries.Enqueue("CREATE INDEX \"LastSyncedDataVirtualPathIndex\" ON \"LastSyncedData\" (\"VirtualPath\")");
				queries.Enqueue("CREATE INDEX \"LastSyncedDataVirtualPathAndIsSynchronizedIndex\" ON \"LastSyncedData\" (\"VirtualPath\", \"IsSynchronized\")");
				queries.Enqueue("CREATE INDEX \"LastSyncedDataVirtualPathAndIsInitialSyncedIndex\" ON \"LastSyncedData\" (\"VirtualPath\", \"IsInitialSynced\")");
				ExecuteNonQuery(queries);
			} else {
				// When the file already exists, rows whose Guid is empty are removed from both
				// tables before the instance is used.
				Queue<string> queries = new Queue<string>();
				queries.Enqueue("DELETE FROM Elements WHERE Guid=''");
				queries.Enqueue("DELETE FROM LastSyncedData WHERE Guid=''");
				ExecuteNonQuery(queries);
			}

			// Assigned after the schema step, which calls ExecuteNonQuery directly and does not
			// take the lock.
			_locker = new object();
		}

		#region Public Methods

		/// <summary>
		/// Replaces the cached children of one parent in a single transaction. The parent comes
		/// from the first element, so every element should share it. An empty list makes First
		/// throw InvalidOperationException before any query is built. Synced children of that
		/// parent are deleted first, and then all elements go into one multi-row INSERT OR IGNORE
		/// per table. A child that survived the delete because it is unsynced keeps its stored row,
		/// and the new values for its VirtualPath are ignored.
		/// </summary>
		public void AddOrUpdate(List<KeyValuePair<string, FileSystemElement>> changedElements) {
			Debug($"{nameof(AddOrUpdate)}: changedElements={changedElements.Count} items");

			Queue<string> queries = new Queue<string>();
			string parentVirtualPath = changedElements.First().Value.ParentVirtualPath;
			queries.Enqueue(GetDeleteCommandText1(parentVirtualPath));
			queries.Enqueue(GetDeleteCommandTextLSD1(parentVirtualPath));

			// IsSynchronized and IsInitialSynced are omitted here, so inserted rows take the
			// default value 1 for both.
			string insertCmdText = "INSERT OR IGNORE INTO Elements (VirtualPath, Guid, Type, Parent, Description, CreationTime, ModifiedTime, IsReadOnly, IsDeleted, IsLocked, IsBeingEdited, HasSystemElements, HasDeletedElements, ExplorerPath, Length, LockUser) VALUES ";
			string insertLSDCmdText = "INSERT OR IGNORE INTO LastSyncedData (VirtualPath, Guid, Parent, Description, ModifiedTime, Length, Hash) VALUES ";

			for(int i = 0; i < changedElements.Count; i++) {
				KeyValuePair<string, FileSystemElement> pair = changedElements[i];
				FileSystemElement element = pair.Value;

				// The VirtualPath comes from the pair's key, not from a property of the element.
				// Guid, ParentVirtualPath and Description have EscapeToSQLite called on them
				// directly, so they must not be null.
				string virtualPath = pair.Key.EscapeToSQLite();
				string guid = element.Guid.EscapeToSQLite();
				string parent = element.ParentVirtualPath.EscapeToSQLite();
				string description = element.Description.EscapeToSQLite();
				// Times are converted to UTC before formatting, so the stored text does not depend
				// on the machine's time zone; ReadElement converts them back with ToLocalTime.
				string modifiedTime = element.ModifiedTime.ToUniversalTime().ToString(_DATETIME_FORMAT);
				long length = element.Length;
				string creationTime = element.CreationTime.ToUniversalTime().ToString(_DATETIME_FORMAT);

				// LockUser is escaped directly and must not be null. ExplorerPathGuid and Hash use
				// ?., so a null value becomes an empty string literal.
				insertCmdText += $"('{virtualPath}', '{guid}', {(int)element.Type}, '{parent}', '{description}', '{creationTime}', '{modifiedTime}', "
					+ $"{Convert.ToInt32(element.IsReadOnly)}, {Convert.ToInt32(element.IsDeleted)}, {Convert.ToInt32(element.IsLocked)}, {Convert.ToInt32(element.IsBeingEdited)}, "
					+ $"{Convert.ToInt32(element.HasSystemElements)}, {Convert.ToInt32(element.HasDeletedElements)}, '{element.ExplorerPathGuid?.EscapeToSQLite()}', {length}, '{element.LockUser.EscapeToSQLite()}')";
				insertLSDCmdText += $"('{virtualPath}', '{guid}', '{parent}', '{description}', '{modifiedTime}', {length}, '{element.Hash?.EscapeToSQLite()}')";

				// A separator follows every tuple except the last; three elements produce the text
				// (..), (..), (..).
				if(i < changedElements.Count - 1) {
					insertCmdText += ", ";
					insertLSDCmdText += ", ";
				}
			}

			queries.Enqueue(insertCmdText);
			queries.Enqueue(insertLSDCmdText);

			// Both deletes and both inserts run in one transaction, so a failure leaves neither
			// table changed.
			lock(_locker) {
				ExecuteNonQuery(queries);
			}
		}
		/// <summary>
		/// Writes one element to both tables in one transaction. By default the delete removes the
		/// row only when it is synced and initial synced, so an unsynced row survives and the
		/// following INSERT OR IGNORE leaves it unchanged. With deleteNotSynchronized set to true,
		/// the row is deleted whatever its flags, so the new values are written. With isNewObject
		/// set to true, IsInitialSynced is stored as 0 in both tables. That keeps the row out of
		/// SetLastWriteTime's update and the default deletes, and makes it appear in
		/// GetAllNotInitialSynced.
		/// </summary>
		public void AddOrUpdate(string virtualPath, FileSystemElement element, bool deleteNotSynchronized = false, bool isNewObject = false) {
			Debug($"{nameof(AddOrUpdate)}: virtualPath={virtualPath}, deleteNotSynchronized={deleteNotSynchronized}");

			Queue<string> queries = new Queue<string>();
			queries.Enqueue(GetDeleteCommandText(virtualPath, deleteNotSynchronized));
			queries.Enqueue(GetDeleteCommandTextLSD(virtualPath, deleteNotSynchronized));

			string escapedVirtualPath = virtualPath.EscapeToSQLite();
			string guid = element.Guid.EscapeToSQLite();
			string parent = element.ParentVirtualPath.EscapeToSQLite();
			string description = element.Description.EscapeToSQLite();
			string modifiedTime = element.ModifiedTime.ToUniversalTime().ToString(_DATETIME_FORMAT);
			long length = element.Length;
			string creationTime = element.CreationTime.ToUniversalTime().ToString(_DATETIME_FORMAT);
			int isInitialSynced = isNewObject ? 0 : 1;

			queries.Enqueue("INSERT OR IGNORE INTO Elements (VirtualPath, Guid, Type, Parent, Description, CreationTime, ModifiedTime, IsReadOnly, IsDeleted, IsLocked, IsBeingEdited, HasSystemElements, HasDeletedElements, ExplorerPath, Length, LockUser, IsInitialSynced) VALUES "
				+ $"('{escapedVirtualPath}', '{guid}', {(int)element.Type}, '{parent}', '{description}', '{creationTime}', '{modifiedTime}', "
				+ $"{Convert.ToInt32(element.IsReadOnly)}, {Convert.ToInt32(element.IsDeleted)}, {Convert.ToInt32(element.IsLocked)}, {Convert.ToInt32(element.IsBeingEdited)}, "
				+ $"{Convert.ToInt32(element.HasSystemElements)}, {Convert.ToInt32(element.HasDeletedElements)}, '{element.ExplorerPathGuid?.EscapeToSQLite()}', {length}, '{element.LockUser.EscapeToSQLite()}', {isInitialSynced})");
			queries.Enqueue("INSERT OR IGNORE INTO LastSyncedData (VirtualPath, Guid, Parent, Description, ModifiedTime, Length, Hash, IsInitialSynced) VALUES "
				+ $"('{escapedVirtualPath}', '{guid}', '{parent}', '{description}', '{modifiedTime}', {length}, '{element.Hash?.EscapeToSQLite()}', {isInitialSynced})");

			lock(_locker) {
				ExecuteNonQuery(queries);
			}
		}
		/// <summary>
		/// Removes the listed paths from Elements only where the row is both synced and initial
		/// synced, and from LastSyncedData only where it is synced; unsynced rows stay in place.
		/// </summary>
		public void Delete(List<string> deletedElements) {
			Debug($"{nameof(Delete)}: deletedElements={deletedElements}");

			Queue<string> queries = new Queue<string>();
			queries.Enqueue(GetDeleteCommandText(deletedElements));
			queries.Enqueue(GetDeleteCommandTextLSD(deletedElements));

			lock(_locker) {
				ExecuteNonQuery(queries);
			}
		}
		/// <summary>
		/// Returns the Elements rows whose Parent equals virtualPath, keyed by their VirtualPath.
		/// When nothing matches it returns null, not an empty list. With deletedOnly, only children
		/// that have IsDeleted or HasDeletedElements set are returned.
		/// </summary>
		public List<KeyValuePair<string, FileSystemElement>> GetChildren(string virtualPath, bool deletedOnly) {
			List<KeyValuePair<string, FileSystemElement>> children = null;
			using(SqliteConnection conn = new SqliteConnection(_connectionString)) {
				conn.Open();
				using(var cmd = new SqliteCommand($"SELECT * FROM Elements WHERE Parent='{virtualPath.EscapeToSQLite()}'", conn)) {
					if(deletedOnly) {
						cmd.CommandText += " AND (IsDeleted=1 OR HasDeletedElements=1)";
					}
					using(SqliteDataReader reader = cmd.ExecuteReader()) {
						while(reader.Read()) {
							if(children == null)
								children = new List<KeyValuePair<string, FileSystemElement>>();
							FileSystemElement element = ReadElement(reader, out string key);
							children.Add(new KeyValuePair<string, FileSystemElement>(key, element));
						}
					}
				}
			}

			string result = children == null ? "null" : $"{children.Count} items";
			Debug($"{nameof(GetChildren)}: virtualPath={virtualPath}, deletedOnly={deletedOnly} - returns {result}");
			return children;
		}
		/// <summary>
		/// Returns the element stored at virtualPath, or null. VirtualPath is unique, so at most
		/// one row is read. With deletedOnly, the row is returned only when IsDeleted or
		/// HasDeletedElements is set. The key from ReadElement is discarded because the caller
		/// already has the path.
		/// </summary>
		public FileSystemElement Get(string virtualPath, bool deletedOnly) {
			FileSystemElement element = null;
			using(SqliteConnection conn = new SqliteConnection(_connectionString)) {
				conn.Open();
				using(var cmd = new SqliteCommand($"SELECT * FROM Elements WHERE VirtualPath='{virtualPath.EscapeToSQLite()}'", conn)) {
					if(deletedOnly) {
						cmd.CommandText += " AND (IsDeleted=1 OR HasDeletedElements=1)";
					}
					using(SqliteDataReader reader = cmd.ExecuteReader()) {
						while(reader.Read()) {
							element = ReadElement(reader, out _);
							break;
						}
					}
				}
			}

			Debug($"{nameof(Get)}: virtualPath={virtualPath}, deletedOnly={deletedOnly}");
			return element;
		}
		/// <summary>
		/// Looks an element up by its ExplorerPath column and returns the first matching row, or
		/// null. A null argument is written as an empty literal, so it matches rows whose
		/// ExplorerPath is empty.
		/// </summary>
		public FileSystemElement Get(string explorerPathGuid) {
			FileSystemElement element = null;
			using(SqliteConnection conn = new SqliteConnection(_connectionString)) {
				conn.Open();
				using(var cmd = new SqliteCommand($"SELECT * FROM Elements WHERE ExplorerPath='{explorerPathGuid?.EscapeToSQLite()}'", conn)) {
					using(SqliteDataReader reader = cmd.ExecuteReader()) {
						while(reader.Read()) {
							element = ReadElement(reader, out _);
							break;
						}
					}
				}
			}

			Debug($"{nameof(Get)}: explorerPathGuid={explorerPathGuid}");
			return element;
		}
		/// <summary>
		/// Removes one path from both tables in one transaction; unless deleteNotSynchronized is
		/// set, a row that is unsynced or not initial synced is kept.
		/// </summary>
		public void Delete(string virtualPath, bool deleteNotSynchronized = false) {
			Debug($"{nameof(Delete)}: virtualPath={virtualPath}, deleteNotSynchronized={deleteNotSynchronized}");

			Queue<string> queries = new Queue<string>();
			queries.Enqueue(GetDeleteCommandText(virtualPath, deleteNotSynchronized));
			queries.Enqueue(GetDeleteCommandTextLSD(virtualPath, deleteNotSynchronized));

			lock(_locker) {
				ExecuteNonQuery(queries);
			}
		}
		/// <summary>
		/// Records a local change. Elements gets the new time as UTC, and both tables get
		/// IsSynchronized=0. That shields the rows from the default deletes in AddOrUpdate and
		/// Delete, and lets GetAllNotSynced, GetChildrenNotSynced and GetNotSyncedLSD find them.
		/// LastSyncedData keeps its old ModifiedTime, Length and Hash. Rows with IsInitialSynced=0
		/// or an empty Guid are left untouched, and an unknown path changes nothing.
		/// </summary>
		public void SetLastWriteTime(string virtualPath, DateTime modifyTime) {
			Debug($"{nameof(SetLastWriteTime)}: virtualPath={virtualPath}, modifyTime={modifyTime}");

			Queue<string> queries = new Queue<string>();
			queries.Enqueue($"UPDATE Elements SET ModifiedTime='{modifyTime.ToUniversalTime().ToString(_DATETIME_FORMAT)}', IsSynchronized=0 WHERE VirtualPath='{virtualPath.EscapeToSQLite()}' AND IsInitialSynced=1 AND Guid<>''");
			queries.Enqueue($"UPDATE LastSyncedData SET IsSynchronized=0 WHERE VirtualPath='{virtualPath.EscapeToSQLite()}' AND IsInitialSynced=1 AND Guid<>''");

			lock(_locker) {
				ExecuteNonQuery(queries);
			}
		}
		/// <summary>
		/// Returns the last synced snapshot of a path only while that path is marked unsynced,
		/// otherwise null. ReadLSDElement advances the reader itself, so Read must not be called
		/// here first.
		/// </summary>
		public FileSystemElement GetNotSyncedLSD(string virtualPath) {
			FileSystemElement element = null;
			using(SqliteConnection conn = new SqliteConnection(_connectionString)) {
				conn.Open();
				using(var cmd = new SqliteCommand($"SELECT * FROM LastSyncedData WHERE VirtualPath='{virtualPath.EscapeToSQLite()}' AND IsSynchronized=0", conn)) {
					using(SqliteDataReader reader = cmd.ExecuteReader()) {
						element = ReadLSDElement(reader);
					}
				}
			}

			Debug($"{nameof(GetNotSyncedLSD)}: virtualPath={virtualPath} - returns {element}");
			return element;
		}
		/// <summary>
		/// Finds the LastSyncedData row whose Guid equals the Guid of the Elements row with this
		/// ExplorerPath. In SQLite a scalar subquery yields the first matching value, or NULL when
		/// there is none, and comparing with NULL matches nothing, so the result is then null.
		/// </summary>
		public FileSystemElement GetLSD(string explorerPathGuid) {
			FileSystemElement element = null;
			using(SqliteConnection conn = new SqliteConnection(_connectionString)) {
				conn.Open();
				using(var cmd = new SqliteCommand($"SELECT * FROM LastSyncedData WHERE Guid=(SELECT Guid FROM Elements WHERE ExplorerPath='{explorerPathGuid?.EscapeToSQLite()}')", conn)) {
					using(SqliteDataReader reader = cmd.ExecuteReader()) {
						element = ReadLSDElement(reader);
					}
				}
			}

			Debug($"{nameof(GetLSD)}: explorerPathGuid={explorerPathGuid} - returns {element}");
			return element;
		}
		/// <summary>
		/// Returns the unsynced direct children of virtualPath, or null when there are none; unlike
		/// GetChildren, it has no filter for deleted rows.
		/// </summary>
		public List<KeyValuePair<string, FileSystemElement>> GetChildrenNotSynced(string virtualPath) {
			List<KeyValuePair<string, FileSystemElement>> children = null;
			using(SqliteConnection conn = new SqliteConnection(_connectionString)) {
				conn.Open();
				using(var cmd = new SqliteCommand($"SELECT * FROM Elements WHERE Parent='{virtualPath.EscapeToSQLite()}' AND IsSynchronized=0", conn)) {
					using(SqliteDataReader reader = cmd.ExecuteReader()) {
						while(reader.Read()) {
							if(children == null)
								children = new List<KeyValuePair<string, FileSystemElement>>();
							FileSystemElement element = ReadElement(reader, out string key);
							children.Add(new KeyValuePair<string, FileSystemElement>(key, element));
						}
					}
				}
			}

			string result = children == null ? "null" : $"{children.Count} items";
			Debug($"{nameof(GetChildrenNotSynced)}: virtualPath={virtualPath} - returns {result}");
			return children;
		}
		/// <summary>
		/// Scans the whole Elements table for rows with IsSynchronized=0, such as those marked by
		/// SetLastWriteTime, and returns null when there are none.
		/// </summary>
		public List<KeyValuePair<string, FileSystemElement>> GetAllNotSynced() {
			List<KeyValuePair<string, FileSystemElement>> elements = null;
			using(SqliteConnection conn = new SqliteConnection(_connectionString)) {
				conn.Open();
				string query = "SELECT * FROM Elements WHERE IsSynchronized=0";
				using(var cmd = new SqliteCommand(query, conn)) {
					using(SqliteDataReader reader = cmd.ExecuteReader()) {
						while(reader.Read()) {
							if(elements == null)
								elements = new List<KeyValuePair<string, FileSystemElement>>();
							FileSystemElement element = ReadElement(reader, out string key);
							elements.Add(new KeyValuePair<string, FileSystemElement>(key, element));
						}
					}
				}
			}

			string result = elements == null ? "null" : $"{elements.Count} items";
			Debug($"{nameof(GetAllNotSynced)}: returns {result}");
			return elements;
		}
		/// <summary>
		/// Collects rows with IsInitialSynced=0, which the single-element AddOrUpdate writes when
		/// isNewObject is true; returns null when there are none.
		/// </summary>
		public List<KeyValuePair<string, FileSystemElement>> GetAllNotInitialSynced() {
			List<KeyValuePair<string, FileSystemElement>> elements = null;
			using(SqliteConnection conn = new SqliteConnection(_connectionString)) {
				conn.Open();
				string query = "SELECT * FROM Elements WHERE IsInitialSynced=0";
				using(var cmd = new SqliteCommand(query, conn)) {
					using(SqliteDataReader reader = cmd.ExecuteReader()) {
						while(reader.Read()) {
							if(elements == null)
								elements = new List<KeyValuePair<string, FileSystemElement>>();
							FileSystemElement element = ReadElement(reader, out string key);
							elements.Add(new KeyValuePair<string, FileSystemElement>(key, element));
						}
					}
				}
			}

			string result = elements == null ? "null" : $"{elements.Count} items";
			Debug($"{nameof(GetAllNotInitialSynced)}: returns {result}");
			return elements;
		}
		/// <summary>
		/// Keeps Project at a single row by deleting all rows and inserting the new one in the same
		/// transaction. description, customer and organization must not be null, while a null
		/// diskLetter is stored as an empty string.
		/// </summary>
		public void SetProjectInfo(string description, string diskLetter, long totalSpace, long freeSpace, string customer, string organization, bool isArchived) {
			Debug($"{nameof(SetProjectInfo)}: diskLetter={diskLetter}, totalSpace={totalSpace}, freeSpace={freeSpace}, customer={customer}, organization={organization}, isArchived={isArchived}");

			Queue<string> queries = new Queue<string>();
			queries.Enqueue("DELETE FROM Project");
			queries.Enqueue("INSERT INTO Project (Description, DiskLetter, TotalSpace, FreeSpace, Customer, Organization, IsArchived) VALUES "
				+ $"('{description.EscapeToSQLite()}', '{diskLetter?.EscapeToSQLite()}', {totalSpace}, {freeSpace}, '{customer.EscapeToSQLite()}', '{organization.EscapeToSQLite()}', {Convert.ToInt32(isArchived)})");
			ExecuteNonQuery(queries);
		}
		/// <summary>
		/// Fills the outputs from the first Project row, reading columns by position in CREATE
		/// TABLE order, from 0 for Description to 6 for IsArchived. With no row, the outputs keep
		/// their defaults: empty strings, -1 for both space values and false. A totalSpace of -1
		/// therefore means no project info is stored.
		/// </summary>
		public void GetProjectInfo(out string description, out string driveLetter, out long totalSpace, out long freeSpace, out string customer, out string organization, out bool isArchived) {
			description = string.Empty;
			driveLetter = string.Empty;
			totalSpace = -1;
			freeSpace = -1;
			customer = string.Empty;
			organization = string.Empty;
			isArchived = false;

			using(SqliteConnection conn = new SqliteConnection(_connectionString)) {
				conn.Open();
				using(var cmd = new SqliteCommand("SELECT * FROM Project", conn)) {
					using(SqliteDataReader reader = cmd.ExecuteReader()) {
						while(reader.Read()) {
							description = reader.GetString(0);
							driveLetter = reader.GetString(1);
							totalSpace = reader.GetInt64(2);
							freeSpace = reader.GetInt64(3);
							customer = reader.GetString(4);
							organization = reader.GetString(5);
							isArchived = Convert.ToBoolean(reader.GetInt32(6));
							break;
						}
					}
				}
			}

			Debug($"{nameof(GetProjectInfo)}: out description={description}, out driveLetter={driveLetter}, out totalSpace={totalSpace}, out freeSpace={freeSpace}, out customer={customer}, out isArchived={isArchived}");
		}
		/// <summary>
		/// Returns (VirtualPath, Guid) pairs for the direct children without building
		/// FileSystemElement objects; unlike GetChildren, it returns an empty list, not null, when
		/// there are none.
		/// </summary>
		public List<(string, string)> GetChildrenGuids(string virtualPath) {
			string query = $"SELECT VirtualPath, Guid FROM Elements WHERE Parent='{virtualPath.EscapeToSQLite()}'";
			List<(string, string)> children = new List<(string, string)>();
			using(SqliteConnection conn = new SqliteConnection(_connectionString)) {
				conn.Open();
				using(var cmd = new SqliteCommand(query, conn)) {
					using(SqliteDataReader reader = cmd.ExecuteReader()) {
						while(reader.Read()) {
							string childVirtualPath = reader.GetString(0);
							string guid = reader.GetString(1);
							children.Add((childVirtualPath, guid));
						}
					}
				}
			}

			Debug($"{nameof(GetChildrenGuids)}: virtualPath={virtualPath} - returns {children.Count} items");
			return children;
		}
		/// <summary>
		/// Deletes the path and every row whose VirtualPath starts with it from both tables,
		/// whatever their sync flags. EscapeLikePattern runs first so that LIKE wildcards in the
		/// path are matched literally, and quotes are doubled last. For the path a_b the clause
		/// becomes LIKE 'a\_b%' ESCAPE '\', where '\\' in the C# literal is one backslash in SQL,
		/// and it matches a_b and a_b\c. SQLite's LIKE ignores ASCII case by default.
		/// </summary>
		public void DeleteRecursively(string virtualPath) {
			Debug($"{nameof(DeleteRecursively)}: virtualPath={virtualPath}");

			Queue<string> queries = new Queue<string>();
			string pattern = EscapeLikePattern(virtualPath).EscapeToSQLite();
			queries.Enqueue($"DELETE FROM Elements WHERE VirtualPath LIKE '{pattern}%' ESCAPE '\\'");
			queries.Enqueue($"DELETE FROM LastSyncedData WHERE VirtualPath LIKE '{pattern}%' ESCAPE '\\'");

			lock(_locker) {
				ExecuteNonQuery(queries);
			}
		}
		/// <summary>
		/// Deletes exactly the listed paths from both tables, with one IN list per table, ignoring
		/// sync flags and matching no descendants. The closing parenthesis is added with the last
		/// item, so the list must hold at least one path.
		/// </summary>
		public void DeleteRecursively(List<string> virtualPaths) {
			Debug($"{nameof(DeleteRecursively)}: virtualPaths={virtualPaths.Count} items");

			Queue<string> queries = new Queue<string>();
			string deleteCmdText = "DELETE FROM Elements WHERE VirtualPath IN (";
			string deleteLSDCmdText = "DELETE FROM LastSyncedData WHERE VirtualPath IN (";

			for(int i = 0; i < virtualPaths.Count; i++) {
				string virtualPath = virtualPaths[i];
				if(i == virtualPaths.Count - 1) {
					deleteCmdText += $"'{virtualPath.EscapeToSQLite()}')";
					deleteLSDCmdText += $"'{virtualPath.EscapeToSQLite()}')";
				} else {
					deleteCmdText += $"'{virtualPath.EscapeToSQLite()}', ";
					deleteLSDCmdText += $"'{virtualPath.EscapeToSQLite()}', ";
				}
			}

			queries.Enqueue(deleteCmdText);
			queries.Enqueue(deleteLSDCmdText);

			lock(_locker) {
				ExecuteNonQuery(queries);
			}
		}
		/// <summary>
		/// Returns the flag of the first Elements row with this Guid, or false when there is none,
		/// so an unknown guid reads the same as a row stored with isNewObject.
		/// </summary>
		public bool IsInitialSynced(string guid) {
			bool isInitialSynced = false;
			using(SqliteConnection conn = new SqliteConnection(_connectionString)) {
				conn.Open();
				using(var cmd = new SqliteCommand($"SELECT IsInitialSynced FROM Elements WHERE Guid='{guid?.EscapeToSQLite()}'", conn)) {
					using(SqliteDataReader reader = cmd.ExecuteReader()) {
						while(reader.Read()) {
							isInitialSynced = Convert.ToBoolean(reader.GetInt32(0));
							break;
						}
					}
				}
			}

			Debug($"{nameof(IsInitialSynced)}: guid={guid} - returns {isInitialSynced}");
			return isInitialSynced;
		}

		#endregion Public Methods

		#region Private Methods

		#region Helper Methods

		/// <summary>
		/// Hides the inherited Debug, so every log call in this class is dropped unless
		/// DefaultSettings.IsDebugEnabled is set. Callers still build their interpolated message
		/// before this check runs.
		/// </summary>
		private void Debug(string text) {
			if(DefaultSettings.IsDebugEnabled)
				base.Debug(text);
		}

		/// <summary>
		/// Backslashes are doubled first, because doing it after the other replacements would also
		/// double the backslashes those replacements add. For example, 50%_a\b becomes 50\%\_a\\b.
		/// </summary>
		private static string EscapeLikePattern(string value) {
			return value.Replace("\\", "\\\\").Replace("%", "\\%").Replace("_", "\\_");
		}

		#region Delete

		/// <summary>
		/// Deletes the synced, initial synced children of a parent from Elements; AddOrUpdate runs
		/// it before its bulk insert.
		/// </summary>
		private string GetDeleteCommandText1(string virtualPath) {
			return $"DELETE FROM Elements WHERE Parent='{virtualPath.EscapeToSQLite()}' AND IsSynchronized=1 AND IsInitialSynced=1";
		}
		/// <summary>
		/// Builds a quoted, comma-separated IN list; paths a and b'c give IN ('a', 'b''c'). Rows
		/// that are unsynced or not initial synced are kept.
		/// </summary>
		private string GetDeleteCommandText(IEnumerable<string> deletedElements) {
			string deleteCmdText = "DELETE FROM Elements WHERE VirtualPath IN (";

			int count = deletedElements.Count();
			for(int i = 0; i < count; i++) {
				deleteCmdText += $"'{deletedElements.ElementAt(i).EscapeToSQLite()}'";
				if(i < count - 1)
					deleteCmdText += ", ";
			}

			deleteCmdText += ") AND IsSynchronized=1 AND IsInitialSynced=1";
			return deleteCmdText;
		}
		/// <summary>
		/// The LastSyncedData counterpart of GetDeleteCommandText1; it checks only IsSynchronized,
		/// so a synced row with IsInitialSynced=0 is removed here but stays in Elements.
		/// </summary>
		private string GetDeleteCommandTextLSD1(string virtualPath) {
			return $"DELETE FROM LastSyncedData WHERE Parent='{virtualPath.EscapeToSQLite()}' AND IsSynchronized=1";
		}
		/// <summary>
		/// Builds the same IN list as GetDeleteCommandText, filtered only on IsSynchronized=1.
		/// </summary>
		private string GetDeleteCommandTextLSD(IEnumerable<string> deletedElements) {
			string deleteCmdText = "DELETE FROM LastSyncedData WHERE VirtualPath IN (";

			int count = deletedElements.Count();
			for(int i = 0; i < count; i++) {
				deleteCmdText += $"'{deletedElements.ElementAt(i).EscapeToSQLite()}'";
				if(i < count - 1)
					deleteCmdText += ", ";
			}

			deleteCmdText += ") AND IsSynchronized=1";
			return deleteCmdText;
		}
		/// <summary>
		/// When deleteNotSynchronized is false, the row is deleted only if both sync flags are 1;
		/// when it is true, the row is deleted whatever its flags.
		/// </summary>
		private string GetDeleteCommandText(string virtualPath, bool deleteNotSynchronized) {
			string deleteCmdText = $"DELETE FROM Elements WHERE VirtualPath='{virtualPath.EscapeToSQLite()}'";
			if(!deleteNotSynchronized) {
				deleteCmdText += $" AND IsSynchronized=1 AND IsInitialSynced=1";
			}
			return deleteCmdText;
		}
		/// <summary>
		/// Applies the same filter as the Elements delete, including IsInitialSynced, unlike the
		/// list variant for this table.
		/// </summary>
		private string GetDeleteCommandTextLSD(string virtualPath, bool deleteNotSynchronized) {
			string deleteCmdText = $"DELETE FROM LastSyncedData WHERE VirtualPath='{virtualPath.EscapeToSQLite()}'";
			if(!deleteNotSynchronized) {
				deleteCmdText += $" AND IsSynchronized=1 AND IsInitialSynced=1";
			}
			return deleteCmdText;
		}

		#endregion Delete

		#region Select

		/// <summary>
		/// Maps one Elements row by column position, relying on SELECT * returning the columns in
		/// the CREATE TABLE order listed in the block below; key receives the VirtualPath.
		/// Directory rows fill only the two Has flags, while other types fill ExplorerPathGuid,
		/// ExplorerPath, Length and LockUser. The sync flags in columns 16 and 17 are not read.
		/// </summary>
		private FileSystemElement ReadElement(SqliteDataReader reader, out string key) {
			/*
			                                                               |0               			     VirtualPath TEXT NOT NULL UNIQUE,
			                                                    				    |1               	                    Guid TEXT NOT NULL,
			                                                   				     |2                                    Type INTEGER NOT NULL,
			                                                    			    |3                                    	Parent TEXT NOT NULL,
			                                                    		      |4                 		                    Description TEXT NOT NULL,
			                                                    		       |5                		                    CreationTime TEXT NOT NULL,
			                                                          |6                			                       ModifiedTime TEXT NOT NULL,
			                                                   	          |7                	           IsReadOnly INTEGER NOT NULL DEFAULT 0,
			                                                            |8                	           IsDeleted INTEGER NOT NULL DEFAULT 0,
			                                                            |9                 	          IsLocked INTEGER NOT NULL DEFAULT 0,
			                                                              |10                	         IsBeingEdited INTEGER NOT NULL DEFAULT 0,
			                                                                  |11           		 HasSystemElements INTEGER NOT NULL DEFAULT 0,
			                                                                    |12           		 HasDeletedElements INTEGER NOT NULL DEFAULT 0,
			                                                                          |13       		                        ExplorerPath TEXT NOT NULL,
			                                               			                   	   |14 					  Length INTEGER NOT NULL DEFAULT 0,
			                                                                                 	   |15   				   LockUser TEXT NOT NULL,
			                                                                                    |16                             IsSynchronized INTEGER NOT NULL DEFAULT 1,
			                                                                                        |17                          IsInitialSynced INTEGER NOT NULL DEFAULT 1
			*/
			key = reader.GetString(0);

			FileSystemElementType type = (FileSystemElementType)reader.GetInt32(2);
			// ParseExact yields a DateTime of unspecified kind, which ToLocalTime treats as UTC;
			// this matches how the times were written.
			FileSystemElement element = new FileSystemElement() {
				Guid = reader.GetString(1),
				Type = type,
				ParentVirtualPath = reader.GetString(3),
				Description = reader.GetString(4),
				CreationTime = DateTime.ParseExact(reader.GetString(5), _DATETIME_FORMAT, null).ToLocalTime(),
				ModifiedTime = DateTime.ParseExact(reader.GetString(6), _DATETIME_FORMAT, null).ToLocalTime(),
				IsReadOnly = Convert.ToBoolean(reader.GetInt32(7)),
				IsDeleted = Convert.ToBoolean(reader.GetInt32(8)),
				IsLocked = Convert.ToBoolean(reader.GetInt32(9)),
				IsBeingEdited = Convert.ToBoolean(reader.GetInt32(10))
			};

			if(type == FileSystemElementType.Directory) {
				element.HasSystemElements = Convert.ToBoolean(reader.GetInt32(11));
				element.HasDeletedElements = Convert.ToBoolean(reader.GetInt32(12));
			} else {
				string explorerPathGuid = reader.GetString(13);
				element.ExplorerPathGuid = explorerPathGuid;
				// ExplorerPath is rebuilt from _workfolder on every read, so the database stores
				// only the last part of the path.
				element.ExplorerPath = Path.Combine(_workfolder, explorerPathGuid);
				element.Length = reader.GetInt64(14);
				element.LockUser = reader.GetString(15);
			}

			return element;
		}
		/// <summary>
		/// Calls Read itself and maps only the first row, returning null when the reader is empty.
		/// VirtualPath and both sync flags are not read, and Type, CreationTime and the other flags
		/// keep their defaults.
		/// </summary>
		private FileSystemElement ReadLSDElement(SqliteDataReader reader) {
			/*
                                                                               |0                 VirtualPath TEXT NOT NULL UNIQUE,
															                      |1           Guid TEXT NOT NULL,
																        	 |2          Parent TEXT NOT NULL,
																         	  |3         Description TEXT NOT NULL,
																				|4        ModifiedTime TEXT NOT NULL,
																					|5       Length INTEGER NOT NULL DEFAULT 0,
																					 |6      Hash TEXT NOT NULL,
																					  |7     IsSynchronized INTEGER NOT NULL DEFAULT 1,
																					   |8    IsInitialSynced INTEGER NOT NULL DEFAULT 1
			*/

			FileSystemElement element = null;
			while(reader.Read()) {
				element = new FileSystemElement() {
					Guid = reader.GetString(1),
					ParentVirtualPath = reader.GetString(2),
					Description = reader.GetString(3),
					ModifiedTime = DateTime.ParseExact(reader.GetString(4), _DATETIME_FORMAT, null).ToLocalTime(),
					Length = reader.GetInt64(5),
					Hash = reader.GetString(6)
				};
				break;
			}

			return element;
		}

		#endregion Select

		#region Execute

		/// <summary>
		/// Runs one statement in its own connection and transaction and returns the number of
		/// changed rows.
		/// </summary>
		private int ExecuteNonQuery(string query) {
			int changesCount = 0;
			using(SqliteConnection conn = new SqliteConnection(_connectionString)) {
				conn.Open();
				using(SqliteTransaction transaction = conn.BeginTransaction()) {
					using(var cmd = new SqliteCommand(query, conn, transaction)) {
						changesCount = cmd.ExecuteNonQuery();
					}
					transaction.Commit();
				}
			}

			Debug($"{nameof(ExecuteNonQuery)}: query={query} - {changesCount} rows changed");
			return changesCount;
		}
		/// <summary>
		/// Runs every queued statement in queue order on one connection and in one transaction,
		/// returns the summed row counts, and empties the queue. If a statement throws, Commit is
		/// not reached, and disposing the transaction rolls back the earlier statements, so a
		/// delete is not kept without its insert. An empty queue returns 0 without opening a
		/// connection.
		/// </summary>
		private int ExecuteNonQuery(Queue<string> queries) {
			if(queries.Count < 1)
				return 0;

			int changesCount = 0;
			using(SqliteConnection conn = new SqliteConnection(_connectionString)) {
				conn.Open();
				using(SqliteTransaction transaction = conn.BeginTransaction()) {
					// One command object is reused, and only its CommandText changes between
					// statements.
					using(var cmd = new SqliteCommand("", conn, transaction)) {
						while(queries.Count > 0) {
							string query = queries.Dequeue();
							cmd.CommandText = query;
							int count = cmd.ExecuteNonQuery();
							Debug($"{nameof(ExecuteNonQuery)}: query={cmd.CommandText} - {count} rows changed");
							changesCount += count;
						}
					}
					transaction.Commit();
				}
			}

			return changesCount;
		}

		#endregion Execute

		#endregion Helper Methods

		#endregion Private Methods
	}
}

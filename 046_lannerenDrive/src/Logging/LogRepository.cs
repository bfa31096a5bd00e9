/*
 * Buffers log rows in memory per SQLite file path and writes them in batches to a database copied
 * from an embedded empty template. AddToQueueAsync adds a row and decides whether to flush, Write
 * inserts one buffer inside a transaction, and Stop flushes every buffer. One lock object
 * serializes these paths, so Write always runs under it. GetLogFilePath is shared with Logger so
 * both compute the same file name for a given prefix and day.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Data.Common;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Configuration;
using System.Reflection;

namespace lanneren.Drive.Logging
{
    public class LogRepository
	{
		/// <summary>
		/// Only paths that have received at least one message appear here, since buffers are
		/// created lazily in AddToQueueAsync.
		/// </summary>
		public string[] LogPaths => _buffers.Keys.ToArray();

		private object _locker;
		private Dictionary<string, string> _connectionStrings;
		private Dictionary<string, List<object[]>> _buffers;
		private Dictionary<string, DateTime> _lastMessages;

		/// <summary>
		/// A buffer is written when it reaches this many rows or when the gap since that path's
		/// previous message exceeds _MAX_SECONDS.
		/// </summary>
		private const int _MAX_BUFFER_SIZE = 500;
		private const int _MAX_SECONDS = 10;

		/// <summary>
		/// Parameter names in the same order as the INSERT column list and the row array built in
		/// AddToQueueAsync; all three must stay aligned.
		/// </summary>
		private static readonly string[] _COLUMNS = { "@Timestamp", "@Loglevel", "@Logger", "@Message", "@Callsite", "@CommandId", "@UserId", "@ParentId" };

		public LogRepository(IConfiguration config)
		{
			_locker = new object();
			_connectionStrings = new Dictionary<string, string>();
			_buffers = new Dictionary<string, List<object[]>>();
			_lastMessages = new Dictionary<string, DateTime>();

			var logFilePrefix = config["Logging:LogFilePrefix"];

			// The file for the current local day is created at construction, so the directory and
			// template copy are in place before the first flush.
			var logPath = GetLogFilePath(logFilePrefix, DateTime.Now);
			CreateLogFile(logPath);

			_connectionStrings.Add(logPath, GetConnectionString(logPath));
		}

		private string GetConnectionString(string logPath)
		{
			return new SqliteConnectionStringBuilder
			{
				DataSource = logPath
			}.ConnectionString;
		}

		private void CreateLogFile(string logPath)
		{
			var directoryPath = Path.GetDirectoryName(logPath);
			if (!Directory.Exists(directoryPath))
				Directory.CreateDirectory(directoryPath);

			if (!File.Exists(logPath))
			{
				var assembly = Assembly.GetExecutingAssembly();
				// The first manifest resource whose name ends in "log.db" is used as the template;
				// if none exists, construction fails with an exception.
				var resourceName = assembly.GetManifestResourceNames().FirstOrDefault(resource => resource.EndsWith("log.db"));
				if (string.IsNullOrEmpty(resourceName))
					throw new Exception("Log resource name not found");

				// Copying empty database file
				using (var input = assembly.GetManifestResourceStream(resourceName))
				{
					using (var output = File.Create(logPath))
					{
						input.CopyTo(output);
					}
				}
			}
		}

		private void Write(string logPath, bool vacuum = false)
		{
			// Recreates the database from the template if the file was removed between flushes.
			if (!File.Exists(logPath))
				CreateLogFile(logPath);

			var connectionString = _connectionStrings.ContainsKey(logPath) ? _connectionStrings[logPath] : null;
			if (String.IsNullOrEmpty(connectionString))
			{
				connectionString = GetConnectionString(logPath);
				_connectionStrings.Add(logPath, connectionString);
			}

			var query = "INSERT INTO Log (Timestamp, Loglevel, Logger, Message, Callsite, CommandId, UserId, ParentId) VALUES (" + string.Join(", ", _COLUMNS) + ")";
			// This indexer expects the buffer to exist, which holds because AddToQueueAsync
			// creates it before calling Write and Stop iterates existing keys.
			var buffer = _buffers[logPath];

			try
			{
				using (var connection = new SqliteConnection(connectionString))
				{
					connection.Open();

					using (var transaction = connection.BeginTransaction())
					{
						// All buffered rows are inserted in one transaction, so they are committed
						// together.
						foreach (var row in buffer)
						{
							using (var cmd = new SqliteCommand(query, connection, transaction))
							{
								for (int i = 0; i < _COLUMNS.Length; i++)
									cmd.Parameters.AddWithValue(_COLUMNS[i], row[i]);
								cmd.ExecuteNonQuery();
							}
						}

						transaction.Commit();
					}
				}

				// The buffer is cleared only after a successful commit, so rows from a failed
				// attempt remain queued for the next flush.
				buffer.Clear();
			}
			catch (Exception)
			{
			}
		}

		public void AddToQueueAsync(LogMessage message, string logPath)
		{
			// Row values follow _COLUMNS order; the time is formatted as "yyyy-MM-dd HH:mm:ss",
			// the level is upper-cased (Warn becomes "WARN"), and null text fields become empty
			// strings.
			var obj = new object[]
			{
				string.Format("{0:yyyy-MM-dd HH:mm:ss}", message.Time),
				message.Type.ToString().ToUpper(),
				message.Logger ?? string.Empty,
				message.Message ?? string.Empty,
				message.Callsite ?? string.Empty,
				message.CommandId ?? string.Empty,
				message.UserId ?? string.Empty,
				message.ParentId ?? string.Empty
			};

			var now = DateTime.Now;

			lock (_locker)
			{
				var buffer = _buffers.ContainsKey(logPath) ? _buffers[logPath] : null;
				if (buffer == null)
				{
					buffer = new List<object[]>();
					_buffers.Add(logPath, buffer);
				}

				// default(DateTime) marks a path with no earlier message, which disables the
				// time-based flush for its first row.
				var lastMessage = _lastMessages.ContainsKey(logPath) ? _lastMessages[logPath] : default(DateTime);

				buffer.Add(obj);

				// The time rule compares consecutive messages, not the oldest row's age: with
				// messages at 0 s, 5 s and 16 s, the third arrives 11 s after the second and all
				// three rows are written.
				if (buffer.Count == _MAX_BUFFER_SIZE || (lastMessage != default(DateTime) && now.Subtract(lastMessage).TotalSeconds > _MAX_SECONDS))
				{
					Write(logPath);
				}

				// The timestamp is recorded after the flush decision, so the next message is
				// measured against this one.
				if (!_lastMessages.ContainsKey(logPath))
					_lastMessages.Add(logPath, now);
				else
					_lastMessages[logPath] = now;
			}
		}

		public void Stop()
		{
			// Flushes every path's buffer under the lock and should be called before shutdown so
			// queued rows reach disk.
			lock (_locker)
			{
				foreach (var logPath in _buffers.Keys)
					Write(logPath, true);
			}
		}

		public static string GetLogFilePath(string prefix, DateTime dateTime)
		{
			// Only the two known prefixes are accepted and anything else throws; the file is named
			// prefix_yyyy.MM.dd.db under a prefix-specific folder in the roaming application-data
			// directory.
			if (prefix == "agent")
				return Path.Combine(
					Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
					@"ZenvaLia\TDMS\Logs",
					String.Format($"{prefix}_{dateTime:yyyy.MM.dd}.db"));
			else if (prefix == "lanneren")
				return Path.Combine(
					Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
					@"Prisarix\lanneren\Logs",
					String.Format($"{prefix}_{dateTime:yyyy.MM.dd}.db"));
			else
				throw new Exception("Unknown prefix");
		}
	}
}

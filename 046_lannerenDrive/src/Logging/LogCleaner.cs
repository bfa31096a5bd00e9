/*
 * Maintains the log folder at startup: older .db log files are moved into per-name zip archives,
 * and then files outside a retention window are deleted. Both passes take the folder from the
 * first path in LoggerFactory.LogPaths and skip anything that is a current log, so LogPaths must
 * hold at least one path. A file name with more than one underscore is reduced to its first and
 * third underscore-separated parts before comparing. This way, numbered pieces of one log are
 * matched with that log and zipped into the same archive.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;

namespace lanneren.Drive.Logging
{
	public class LogCleaner : Loggable
	{
		private readonly string _prefix;
		private readonly LoggerFactory _loggerFactory;

		public LogCleaner(IConfiguration config, LoggerFactory loggerFactory, ILogger<LogCleaner> logger) : base(logger)
		{
			_prefix = config["Logging:LogFilePrefix"];
			_loggerFactory = loggerFactory;
			// Zipping runs before cleaning so that old .db files already sit in .zip archives
			// whose names the retention list can keep.
			ZipOldLogs();
			CleanOldLogs();
		}

		public void ZipOldLogs()
		{
			if (DefaultSettings.IsDebugEnabled)
				Debug(nameof(ZipOldLogs));

			string[] currentLogFilePaths = _loggerFactory.LogPaths;
			string logRepository = Path.GetDirectoryName(currentLogFilePaths[0]);
			string[] oldLogFilePaths = Directory.GetFiles(logRepository, "*.db");

			foreach (string fp in oldLogFilePaths)
			{
				if (currentLogFilePaths.Contains(fp))
					continue;

				string fn = Path.GetFileName(fp);

				if (fn.Count(c => c == '_') > 1)
				{
					string[] parts = fn.Split('_');
					// Example: a_b_c.db becomes a_c.db; anything after the third part is dropped.
					fn = parts[0] + "_" + parts[2];
				}

				string ofp = Path.Combine(logRepository, fn);

				if (currentLogFilePaths.Contains(ofp))
					continue;

				string zfp = Path.Combine(logRepository, Path.GetFileNameWithoutExtension(ofp) + ".zip");

				// A new archive is created, or an existing one is opened in Update mode; in both
				// cases the whole .db file is added as an entry under its own file name.
				if (!File.Exists(zfp))
				{
					try
					{
						using (var fs = new FileStream(zfp, FileMode.Create, FileAccess.Write))
						{
							using (var arc = new ZipArchive(fs, ZipArchiveMode.Create, true, Encoding.UTF8))
							{
								ZipArchiveEntry entry = arc.CreateEntry(Path.GetFileName(fp), CompressionLevel.Optimal);

								using (Stream eintry = entry.Open())
								{
									using (var logfile = new FileStream(fp, FileMode.Open, FileAccess.Read))
									{
										logfile.CopyTo(eintry, 4096);
									}
								}
							}
						}
					}
					catch (Exception e)
					{
						Error(e, $"{nameof(ZipOldLogs)}: can't zip old log file {fp}");
						// On a zip failure the source .db file is kept, because the deletion below
						// is skipped.
						continue;
					}
				}
				else
				{
					try
					{
						using (var fs = new FileStream(zfp, FileMode.Open, FileAccess.ReadWrite))
						{
							using (var arc = new ZipArchive(fs, ZipArchiveMode.Update, true, Encoding.UTF8))
							{
								ZipArchiveEntry entry = arc.CreateEntry(Path.GetFileName(fp), CompressionLevel.Optimal);

								using (Stream eintry = entry.Open())
								{
									using (var logfile = new FileStream(fp, FileMode.Open, FileAccess.Read))
									{
										logfile.CopyTo(eintry, 4096);
									}
								}
							}
						}
					}
					catch (Exception e)
					{
						Error(e, $"{nameof(ZipOldLogs)}: can't zip old log file {fp}");
						continue;
					}
				}

				try
				{
					File.Delete(fp);
				}
				catch (Exception e)
				{
					Error(e, $"{nameof(ZipOldLogs)}: can't delete old log file {fp}");
				}
			}
		}

		public void CleanOldLogs()
		{
			int daysToKeepLogs = DefaultSettings.DaysToKeepLogs;

			// A setting of zero or less turns retention cleanup off.
			if (daysToKeepLogs <= 0)
				return;

			if (DefaultSettings.IsDebugEnabled)
				Debug(nameof(CleanOldLogs));

			DateTime dateTime = DateTime.Now;
			string[] currentLogFilePaths = _loggerFactory.LogPaths;
			string logRepository = Path.GetDirectoryName(currentLogFilePaths[0]);
			// Example with 3 days: today's log path from LogRepository.GetLogFilePath is kept,
			// plus the .zip names for yesterday and the day before. Every other file in the
			// folder, of any extension, is deleted unless its path or its reduced name matches one
			// of these exactly.
			var keepLogFilePaths = new string[daysToKeepLogs];

			for (int i = 0; i < daysToKeepLogs; i++)
			{
				DateTime date = dateTime.AddDays(-i);
				string fp = LogRepository.GetLogFilePath(_prefix, date);

				if (i == 0)
					keepLogFilePaths[i] = fp;
				else
					keepLogFilePaths[i] = Path.Combine(logRepository, Path.GetFileNameWithoutExtension(fp) + ".zip");
			}

			string[] oldLogFilePaths = Directory.GetFiles(logRepository);

			foreach (string oldLogFilePath in oldLogFilePaths)
			{
				if (keepLogFilePaths.Contains(oldLogFilePath))
					continue;

				string fn = Path.GetFileName(oldLogFilePath);

				if (fn.Count(c => c == '_') > 1)
				{
					string[] parts = fn.Split('_');
					fn = parts[0] + "_" + parts[2];
				}

				string fp2 = Path.Combine(logRepository, fn);

				if (keepLogFilePaths.Contains(fp2))
					continue;

				try
				{
					File.Delete(oldLogFilePath);
				}
				catch (Exception e)
				{
					Error(e, $"{nameof(CleanOldLogs)}: can't delete log file {oldLogFilePath}");
				}
			}
		}
	}
}

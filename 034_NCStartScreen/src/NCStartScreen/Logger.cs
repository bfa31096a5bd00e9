/*
 * Appends timestamped text records to a log file. Each instance can hold its own path, and a
 * static global path serves calls that pass none. With neither set, nothing is written.
 */
using System;
using System.IO;

namespace NCStartScreen;

/// <summary>
/// Класс логгера.
/// </summary>
public class Logger
{
	private static string filePathGlobal;

	private string filePath;

	public Logger()
	{
	}

	public Logger(string logFilePath)
	{
		filePath = logFilePath;
	}

	public string LogFilePath
	{
		get { return filePath; }
		set { filePath = value; }
	}

	public static string GlobalLogFilePath
	{
		get { return filePathGlobal; }
		set { filePathGlobal = value; }
	}

	public void Log(string data)
	{
		// Returning here keeps an instance without its own path from falling back to the global
		// path.
		if (string.IsNullOrEmpty(filePath))
			return;
		Log(data, filePath);
	}

	/// <summary>
	/// Метод добавления записи в файл лога.
	/// </summary>
	/// <param name="data">Данные записи.</param>
	/// <param name="logFilePath">Файл лога.</param>
	public static void Log(string data, string logFilePath = "")
	{
		string path;
		if (!string.IsNullOrEmpty(logFilePath))
			path = logFilePath;
		else if (!string.IsNullOrEmpty(filePathGlobal))
			path = filePathGlobal;
		else
			return;
		// Any write error is swallowed, so logging never throws to the caller.
		try
		{
			string recDat = "";
			// A record looks like "[<local time>]\t <data>" followed by CRLF.
			recDat += recordStartMark + dateStartMark + DateTime.Now.ToString() + dateEndMark;
			recDat += "" + dateToDataSeparator + data + recordEndMark;
			File.AppendAllText(path, recDat);
		}
		catch (Exception)
		{ }
	}

	private const string recordStartMark = "";
	private const string dateStartMark = "[";
	private const string dateEndMark = "]\t";
	private const string recordEndMark = "\r\n";
	private const string dateToDataSeparator = " ";
}

/*
 * Captures everything written to Console.Out into an in-memory list of lines while the logger is
 * alive. The constructor saves the current Console.Out and installs a private TextWriter subclass
 * that appends each write to the last entry of Lines and starts a new entry on each WriteLine,
 * raising Added after every call. Dispose puts the saved writer back, closes the capturing writer
 * and drops Lines. Lines is shared between the logger and its writer, and its last entry is the
 * line still being written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Pelvira;

namespace Renlelia.Console;

public sealed class ConsoleLogger : IDisposable
{
	/// <summary>
	/// Captured output, one entry per line; an entry stays null until text is appended to it, so an
	/// empty line shows up as null. Dispose sets the list itself to null.
	/// </summary>
	public List<string> Lines { get; private set; }

	public bool IsDisposed { get; private set; }

	/// <summary>
	/// The capturing writer, kept so Dispose can close it.
	/// </summary>
	private _Writer stdout;

	/// <summary>
	/// Console.Out as it was before construction, restored by Dispose.
	/// </summary>
	private TextWriter oldWritter;

	public ConsoleLogger()
	{
		Lines = new List<string>();

		// Opens the first line as null; appending with += to a null string yields just the
		// appended text, so no empty-string seed is needed.
		Lines.Add(null);

		oldWritter = System.Console.Out;

		// Console.SetOut is process-wide, so from here every Console.Write and Console.WriteLine
		// lands in this logger.
		System.Console.SetOut(stdout = new _Writer(this));
	}

	/// <summary>
	/// Raised once after each Write or WriteLine call on the capturing writer, including
	/// single-character writes, on the thread that did the writing.
	/// </summary>
	public event EventHandler Added;

	private void OnAppend()
	{
		if (Added != null)
		{
			Added(this, new EventArgs());
		}
	}

	/// <summary>
	/// Finalization goes through Dispose; the IsDisposed flag turns any repeated call into a no-op.
	/// </summary>
	~ConsoleLogger()
	{
		Dispose();
	}

	public void Dispose()
	{
		if (!IsDisposed)
		{
			IsDisposed = true;
			// The previous writer is restored before the capturing writer is closed and Lines
			// cleared, so Console output stops reaching this logger first.
			System.Console.SetOut(this.oldWritter);
			stdout.Close();
			Lines = null;
		}
	}

	/// <summary>
	/// TextWriter that forwards every write into its owner's Lines: each Write overload appends to
	/// the last entry, each WriteLine overload appends and then adds a new null entry. Text
	/// containing newline characters stays in one entry; only WriteLine calls start a new one.
	/// </summary>
	private class _Writer
		: TextWriter
	{
		public _Writer(ConsoleLogger owner)
		{
			this.owner = owner;
		}

		private ConsoleLogger owner;

		public override Encoding Encoding
		{
			// Used by the char[] overloads, which turn the chars into bytes and back with this
			// encoding, so chars it cannot represent may come back changed.
			get { return Encoding.Default; }
		}

		public override void Write(bool value)
		{
			// Adds an empty line when the list has no entries, so the write to the last index
			// below has a target.
			if (owner.Lines.Count == 0)
			{
				owner.Lines.Add("");
			}

			owner.Lines[owner.Lines.Count - 1] += value.ToString();
			owner.OnAppend();
		}

		public override void Write(char value)
		{
			if (owner.Lines.Count == 0)
			{
				owner.Lines.Add("");
			}

			owner.Lines[owner.Lines.Count - 1] += value.ToString();
			owner.OnAppend();
		}

		public override void Write(char[] buffer)
		{
			if (owner.Lines.Count == 0)
			{
				owner.Lines.Add("");
			}

			owner.Lines[owner.Lines.Count - 1] += Encoding.GetString(Encoding.GetBytes(buffer));
			owner.OnAppend();
		}

		public override void Write(char[] buffer, int index, int count)
		{
			if (owner.Lines.Count == 0)
			{
				owner.Lines.Add("");
			}

			owner.Lines[owner.Lines.Count - 1] += Encoding.GetString(Encoding.GetBytes(buffer, index, count));
			owner.OnAppend();
		}

		public override void Write(decimal value)
		{
			if (owner.Lines.Count == 0)
			{
				owner.Lines.Add("");
			}

			owner.Lines[owner.Lines.Count - 1] += value.ToString();
			owner.OnAppend();
		}

		public override void Write(double value)
		{
			if (owner.Lines.Count == 0)
			{
				owner.Lines.Add("");
			}

			owner.Lines[owner.Lines.Count - 1] += value.ToString();
			owner.OnAppend();
		}

		public override void Write(float value)
		{
			if (owner.Lines.Count == 0)
			{
				owner.Lines.Add("");
			}

			owner.Lines[owner.Lines.Count - 1] += value.ToString();
			owner.OnAppend();
		}

		public override void Write(int value)
		{
			if (owner.Lines.Count == 0)
			{
				owner.Lines.Add("");
			}

			owner.Lines[owner.Lines.Count - 1] += value.ToString();
			owner.OnAppend();
		}

		public override void Write(long value)
		{
			if (owner.Lines.Count == 0)
			{
				owner.Lines.Add("");
			}

			owner.Lines[owner.Lines.Count - 1] += value.ToString();
			owner.OnAppend();
		}

		public override void Write(object value)
		{
			if (owner.Lines.Count == 0)
			{
				owner.Lines.Add("");
			}

			// String-plus-object concatenation: a null value adds nothing, otherwise its
			// ToString() result is appended.
			owner.Lines[owner.Lines.Count - 1] += value;
			owner.OnAppend();
		}

		public override void Write(string format, object arg0)
		{
			if (owner.Lines.Count == 0)
			{
				owner.Lines.Add("");
			}

			// Formatted with the culture from Util.GetCulture(), while the plain numeric overloads
			// use ToString() with the current culture.
			owner.Lines[owner.Lines.Count - 1] += String.Format(Util.GetCulture(), format, arg0);
			owner.OnAppend();
		}

		public override void Write(string format, object arg0, object arg1)
		{
			if (owner.Lines.Count == 0)
			{
				owner.Lines.Add("");
			}

			owner.Lines[owner.Lines.Count - 1] += String.Format(Util.GetCulture(), format, arg0, arg1);
			owner.OnAppend();
		}

		public override void Write(string format, object arg0, object arg1, object arg2)
		{
			if (owner.Lines.Count == 0)
			{
				owner.Lines.Add("");
			}

			owner.Lines[owner.Lines.Count - 1] += String.Format(Util.GetCulture(), format, arg0, arg1, arg2);
			owner.OnAppend();
		}

		public override void Write(string format, params object[] arg)
		{
			if (owner.Lines.Count == 0)
			{
				owner.Lines.Add("");
			}

			owner.Lines[owner.Lines.Count - 1] += String.Format(Util.GetCulture(), format, arg);
			owner.OnAppend();
		}

		public override void Write(string value)
		{
			if (owner.Lines.Count == 0)
			{
				owner.Lines.Add("");
			}

			owner.Lines[owner.Lines.Count - 1] += value;
			owner.OnAppend();
		}

		public override void Write(uint value)
		{
			if (owner.Lines.Count == 0)
			{
				owner.Lines.Add("");
			}

			owner.Lines[owner.Lines.Count - 1] += value.ToString();
			owner.OnAppend();
		}

		public override void Write(ulong value)
		{
			if (owner.Lines.Count == 0)
			{
				owner.Lines.Add("");
			}

			owner.Lines[owner.Lines.Count - 1] += value.ToString();
			owner.OnAppend();
		}

		/// <summary>
		/// Only adds a new null entry, closing the current line as it is. Example: on a fresh
		/// logger, Write("a"), WriteLine("b"), Write("c") leave Lines as ["ab", "c"]; a further
		/// WriteLine() gives ["ab", "c", null].
		/// </summary>
		public override void WriteLine()
		{
			owner.Lines.Add(null);
			owner.OnAppend();
		}

		public override void WriteLine(bool value)
		{
			if (owner.Lines.Count == 0)
			{
				owner.Lines.Add("");
			}

			owner.Lines[owner.Lines.Count - 1] += value.ToString();
			// Added after the text, so the next write begins a new entry.
			owner.Lines.Add(null);
			owner.OnAppend();
		}

		public override void WriteLine(char value)
		{
			if (owner.Lines.Count == 0)
			{
				owner.Lines.Add("");
			}

			owner.Lines[owner.Lines.Count - 1] += value.ToString();
			owner.Lines.Add(null);
			owner.OnAppend();
		}

		public override void WriteLine(char[] buffer)
		{
			if (owner.Lines.Count == 0)
			{
				owner.Lines.Add("");
			}

			owner.Lines[owner.Lines.Count - 1] += Encoding.GetString(Encoding.GetBytes(buffer));
			owner.Lines.Add(null);
			owner.OnAppend();
		}

		public override void WriteLine(char[] buffer, int index, int count)
		{
			if (owner.Lines.Count == 0)
			{
				owner.Lines.Add("");
			}

			owner.Lines[owner.Lines.Count - 1] += Encoding.GetString(Encoding.GetBytes(buffer, index, count));
			owner.Lines.Add(null);
			owner.OnAppend();
		}

		public override void WriteLine(decimal value)
		{
			if (owner.Lines.Count == 0)
			{
				owner.Lines.Add("");
			}

			owner.Lines[owner.Lines.Count - 1] += value.ToString();
			owner.Lines.Add(null);
			owner.OnAppend();
		}

		public override void WriteLine(double value)
		{
			if (owner.Lines.Count == 0)
			{
				owner.Lines.Add("");
			}

			owner.Lines[owner.Lines.Count - 1] += value.ToString();
			owner.Lines.Add(null);
			owner.OnAppend();
		}

		public override void WriteLine(float value)
		{
			if (owner.Lines.Count == 0)
			{
				owner.Lines.Add("");
			}

			owner.Lines[owner.Lines.Count - 1] += value.ToString();
			owner.Lines.Add(null);
			owner.OnAppend();
		}

		public override void WriteLine(int value)
		{
			if (owner.Lines.Count == 0)
			{
				owner.Lines.Add("");
			}

			owner.Lines[owner.Lines.Count - 1] += value.ToString();
			owner.Lines.Add(null);
			owner.OnAppend();
		}

		public override void WriteLine(long value)
		{
			if (owner.Lines.Count == 0)
			{
				owner.Lines.Add("");
			}

			owner.Lines[owner.Lines.Count - 1] += value.ToString();
			owner.Lines.Add(null);
			owner.OnAppend();
		}

		public override void WriteLine(object value)
		{
			if (owner.Lines.Count == 0)
			{
				owner.Lines.Add("");
			}

			owner.Lines[owner.Lines.Count - 1] += value;
			owner.Lines.Add(null);
			owner.OnAppend();
		}

		public override void WriteLine(string format, object arg0)
		{
			if (owner.Lines.Count == 0)
			{
				owner.Lines.Add("");
			}

			owner.Lines[owner.Lines.Count - 1] += String.Format(Util.GetCulture(), format, arg0);
			owner.Lines.Add(null);
			owner.OnAppend();
		}

		public override void WriteLine(string format, object arg0, object arg1)
		{
			if (owner.Lines.Count == 0)
			{
				owner.Lines.Add("");
			}

			owner.Lines[owner.Lines.Count - 1] += String.Format(Util.GetCulture(), format, arg0, arg1);
			owner.Lines.Add(null);
			owner.OnAppend();
		}

		public override void WriteLine(string format, object arg0, object arg1, object arg2)
		{
			if (owner.Lines.Count == 0)
			{
				owner.Lines.Add("");
			}

			owner.Lines[owner.Lines.Count - 1] += String.Format(Util.GetCulture(), format, arg0, arg1, arg2);
			owner.Lines.Add(null);
			owner.OnAppend();
		}

		public override void WriteLine(string format, params object[] arg)
		{
			if (owner.Lines.Count == 0)
			{
				owner.Lines.Add("");
			}

			owner.Lines[owner.Lines.Count - 1] += String.Format(Util.GetCulture(), format, arg);
			owner.Lines.Add(null);
			owner.OnAppend();
		}

		public override void WriteLine(string value)
		{
			if (owner.Lines.Count == 0)
			{
				owner.Lines.Add("");
			}

			owner.Lines[owner.Lines.Count - 1] += value;
			owner.Lines.Add(null);
			owner.OnAppend();
		}

		public override void WriteLine(uint value)
		{
			if (owner.Lines.Count == 0)
			{
				owner.Lines.Add("");
			}

			owner.Lines[owner.Lines.Count - 1] += value.ToString();
			owner.Lines.Add(null);
			owner.OnAppend();
		}

		public override void WriteLine(ulong value)
		{
			if (owner.Lines.Count == 0)
			{
				owner.Lines.Add("");
			}

			owner.Lines[owner.Lines.Count - 1] += value.ToString();
			owner.Lines.Add(null);
			owner.OnAppend();
		}
	}
}

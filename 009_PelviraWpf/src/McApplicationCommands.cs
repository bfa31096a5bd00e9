/*
 * Defines routed UI commands for text editing controls and binds them at class level to
 * TextBoxBase, so every TextBox and RichTextBox gets them without per-instance bindings.
 * Registration runs once, from the static constructor. Each command object is created on the first
 * read of its property and reused afterwards. The search commands take the selection, or the word
 * around the caret, and hand a URI built from it to the shell. The symbol command inserts its
 * string parameter into the box in place of any selection. Enabled state comes from the sender's
 * enabled and read-only flags, or from McContext reporting the external search as installed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Pelvira;
using Pelvira.Wpf.Documents;
using Pelvira.Text;
using Pelvira.AplicationServices;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows;
using Talveria.Properties;
	
namespace Pelvira.Wpf 
{ 
    /// <summary>
    /// https://learn.microsoft.com/en-us/dotnet/desktop/wpf/advanced/commanding-in-wpf?view=netframeworkdesktop-4.8
    /// </summary>
	public static partial class McApplicationCommands
	{
        #region Регистрация команд

        [DllImport("user32.dll", EntryPoint = "IsWindowEnabled")]
        private static extern bool IsWindowEnabled(IntPtr hWnd);

        /// <summary>
        /// Runs once, before the first use of any member, so reading any command property (for
        /// example from XAML) also installs the class bindings.
        /// </summary>
        static McApplicationCommands()
        {
            RegisterCommands();
        }

        private static void RegisterCommand(Type type, ICommand command, ExecutedRoutedEventHandler executed, CanExecuteRoutedEventHandler canExecute)
        {
            // A class binding applies to every instance of the given type and of its subclasses,
            // and WPF invokes class handlers before handlers bound on the instance.
            CommandManager.RegisterClassCommandBinding(type, new CommandBinding(command, executed, canExecute));
        }

        private static bool CommandsRegistered { get; set; }

        private static void RegisterCommands()
        {
            // The flag makes repeated calls no-ops, so each binding is registered at most once.
            if (CommandsRegistered)
                return;

            // NormaCSSearch and Symbols get only a CanExecute handler, so this binding decides
            // whether they are enabled but performs no action when they are executed.
            RegisterCommand(typeof(TextBoxBase), NormaCSSearch, null, CanExecuteNormaCSSearch);
            // All three search variants share one enabled check and differ only in the prefix of
            // the URI they launch.
            RegisterCommand(typeof(TextBoxBase), NormaCSSearchInNumbers, NormaCSSearchInNumbersExecuted, CanExecuteNormaCSSearch);
            RegisterCommand(typeof(TextBoxBase), NormaCSSearchInTitles, NormaCSSearchInTitlesExecuted, CanExecuteNormaCSSearch);
            RegisterCommand(typeof(TextBoxBase), NormaCSSearchInText, NormaCSSearchInTextExecuted, CanExecuteNormaCSSearch);
            RegisterCommand(typeof(TextBoxBase), Symbols, null, CanExecuteInsertSymbol);
            RegisterCommand(typeof(TextBoxBase), InsertSymbol, InsertSymbolExecuted, CanExecuteInsertSymbol);
            // The pick from the drawing for plain text boxes (GetFromDrawingExecuted) is defined nowhere; McRichTextBox handles it.
            RegisterCommand(typeof(TextBoxBase), GetFromDrawing, null, CanExecuteGetFromDrawing);

            CommandsRegistered = true;
        }

        #endregion

        #region Команды для текстовых полей TextBox, RichTextBox

        #region GetFromDrawing (Получить из чертежа...)

        private static RoutedUICommand _getFromDrawing;
        public static RoutedUICommand GetFromDrawing
        {
            get
            {
                // Created on first read and cached, so every caller gets the same instance; its
                // display text comes from the resource file, as with the other commands below.
                if (_getFromDrawing == null)
                {
                    _getFromDrawing = new RoutedUICommand(Resources.AppCmdName_GetFromDrawing,
                        nameof(GetFromDrawing), typeof(McApplicationCommands));
                }

                return _getFromDrawing;
            }
        }

        private static void CanExecuteGetFromDrawing(object sender, CanExecuteRoutedEventArgs e)
        {
            // Other senders are left unhandled, so the query keeps routing; for a text box the
            // answer is final because Handled stops the route.
            if (sender is TextBoxBase tbb)
            {
                e.CanExecute = tbb.IsEnabled && !tbb.IsReadOnly;
                e.Handled = true;
            }
        }
        #endregion

        #region NormaCSSearch

        private static RoutedUICommand _normaCSSearch;
        public static RoutedUICommand NormaCSSearch
        {
            get
            {
                if (_normaCSSearch == null)
                {
                    _normaCSSearch = new RoutedUICommand(Resources.AppCmdName_NormaCSSearch,
                        nameof(NormaCSSearch), typeof(McApplicationCommands));
                }

                return _normaCSSearch;
            }
        }


        /// <summary>
        /// CanExecute defaults to false, so the command stays disabled when the external search is
        /// not installed or no text is found. Handled is set in every case, which stops the query
        /// from reaching any outer handler.
        /// </summary>
        private static void CanExecuteNormaCSSearch(object sender, CanExecuteRoutedEventArgs e)
        {
            if (McContext.NormaCSInstalled)
            {
                string text = GetTextToSearch(sender);
                e.CanExecute = !string.IsNullOrEmpty(text);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Returns the selection if there is one, otherwise the run of letters and digits touching
        /// the caret. Any control other than TextBox or RichTextBox yields an empty string, which
        /// disables the search commands.
        /// </summary>
        public static string GetTextToSearch(object control)
        {
            string text = string.Empty;
            if (control is TextBox tb)
            {
                text = tb.SelectedText;
                if (string.IsNullOrEmpty(text))
                {
                    var builder = new McStringBuilder();
                    var boxText = tb.Text;
                    var len = boxText.Length;
                    var caret = tb.CaretIndex;

                    // Walks left from the character before the caret, prepending so order is kept,
                    // then walks right from the caret, appending. For "ab cd" with the caret at 4
                    // (between c and d), the left pass collects "c" and the right pass "d", giving
                    // "cd". With the caret at 2, the left pass gives "ab" and the space stops the
                    // right pass. Spaces, punctuation, hyphens and underscores all end the word.
                    for (var i = caret - 1; i >= 0; i--)
                    {
                        var ch = boxText[i];
                        if (!char.IsLetterOrDigit(ch))
                            break;

                        builder.Insert(0, ch);
                    }

                    for (int i = caret; i < len; i++)
                    {
                        var ch = boxText[i];
                        if (!char.IsLetterOrDigit(ch))
                            break;

                        builder.Append(ch);
                    }
                    text = builder.Text;
                }
            }
            else if (control is RichTextBox rtb)
            {
                if (!rtb.Selection.IsEmpty)
                {
                    text = rtb.Selection.Text;
                }
                else
                {
                    // With no selection, the word comes from the GetWord extension on the caret's
                    // TextPointer.
                    text = rtb.CaretPosition.GetWord();
                }
            }
            return text;
        }

        #endregion

        #region NormaCSSearchInNumbers

        private static RoutedUICommand _normaCSSearchInNumbers;
        public static RoutedUICommand NormaCSSearchInNumbers
        {
            get
            {
                if (_normaCSSearchInNumbers == null)
                {
                    _normaCSSearchInNumbers = new RoutedUICommand(Resources.AppCmdName_NormaCSSearchInNumbers,
                        nameof(NormaCSSearchInNumbers), typeof(McApplicationCommands));
                }

                return _normaCSSearchInNumbers;
            }
        }

        private static void NormaCSSearchInNumbersExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var text = GetTextToSearch(sender);
            // The search text is appended directly after the fixed prefix. With UseShellExecute,
            // the operating system passes the URI to the application registered for its scheme.
            var uri = "normacs:--number" + text;
            var startInfo = new ProcessStartInfo(uri) { UseShellExecute = true };
            Process.Start(startInfo);
        }

        #endregion

        #region NormaCSSearchInTitles

        private static RoutedUICommand _normaCSSearchInTitles;
        public static RoutedUICommand NormaCSSearchInTitles
        {
            get
            {
                if (_normaCSSearchInTitles == null)
                {
                    _normaCSSearchInTitles = new RoutedUICommand(Resources.AppCmdName_NormaCSSearchInTitles,
                        nameof(NormaCSSearchInTitles), typeof(McApplicationCommands));
                }

                return _normaCSSearchInTitles;
            }
        }

        private static void NormaCSSearchInTitlesExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var text = GetTextToSearch(sender);
            // Same launch as the number search, with the title option as prefix.
            var uri = "normacs:--title" + text;
            var startInfo = new ProcessStartInfo(uri) { UseShellExecute = true };
            Process.Start(startInfo);
        }



        #endregion

        #region NormaCSSearchInText

        private static RoutedUICommand _normaCSSearchInText;
        public static RoutedUICommand NormaCSSearchInText
        {
            get
            {
                if (_normaCSSearchInText == null)
                {
                    _normaCSSearchInText = new RoutedUICommand(Resources.AppCmdName_NormaCSSearchInText,
                        nameof(NormaCSSearchInText), typeof(McApplicationCommands));
                }

                return _normaCSSearchInText;
            }
        }

        private static void NormaCSSearchInTextExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var text = GetTextToSearch(sender);
            // Same launch again, with the full-text option as prefix.
            var uri = "normacs:--fts" + text;
            var startInfo = new ProcessStartInfo(uri) { UseShellExecute = true };
            Process.Start(startInfo);
        }

        #endregion

        #region Symbols

        private static RoutedUICommand _symbols;
        public static RoutedUICommand Symbols
        {
            get
            {
                if (_symbols == null)
                {
                    _symbols = new RoutedUICommand(Resources.AppCmdName_Symbols,
                        nameof(Symbols), typeof(McApplicationCommands));
                }

                return _symbols;
            }
        }
        #endregion

        #region InsertSymbol

        private static RoutedUICommand _insertSymbol;
        public static RoutedUICommand InsertSymbol
        {
            get
            {
                if (_insertSymbol == null)
                {
                    // Created with empty display text, so this command has no label of its own.
                    _insertSymbol = new RoutedUICommand("",
                        nameof(InsertSymbol), typeof(McApplicationCommands));
                }
                return _insertSymbol;
            }
        }

        private static void CanExecuteInsertSymbol(object sender, CanExecuteRoutedEventArgs e)
        {
            if (sender is TextBoxBase tbb)
            {
                e.CanExecute = tbb.IsEnabled && !tbb.IsReadOnly;
                e.Handled = true;
            }
        }

        private static void InsertSymbolExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The symbol to insert is the command parameter; a non-string parameter or a failed
            // insert leaves the event unhandled, so it keeps routing.
            if (InsertText(sender as TextBoxBase, e.Parameter as string))
            {
                e.Handled = true;
            }
        }



        #endregion

        /// <summary>
        /// Returns true only when text was inserted. A null control or text, a disabled or
        /// read-only box, or a TextBoxBase that is neither TextBox nor RichTextBox gives false.
        /// </summary>
        private static bool InsertText(TextBoxBase tbb, string text)
        {
            if (tbb == null || text == null)
                return false;

            if (tbb is TextBox tb)
            {
                if (tb.IsEnabled && !tb.IsReadOnly)
                {
                    var startIndex = tb.SelectionStart;
                    var len = tb.SelectionLength;
                    // Rebuilds the whole Text with the selection cut out and the new text put in
                    // its place, then moves the caret past the insert. For "abcd" with selection
                    // start 1 and length 2, inserting "X" gives "aXd" with the caret at 2.
                    tb.Text = tb.Text.Remove(startIndex, len).Insert(startIndex, text);
                    tb.SelectionStart = startIndex + text.Length;
                    return true;
                }
            }
            else if (tbb is RichTextBox rtb)
            {
                if (rtb.IsEnabled && !rtb.IsReadOnly)
                {
                    try
                    {
                        // BeginChange and EndChange group clearing the selection and inserting
                        // into one change block, so they undo as one step.
                        rtb.BeginChange();
                        // Clearing the selection first makes the inserted text replace it rather
                        // than sit beside it.
                        rtb.Selection.Text = string.Empty;
                        rtb.CaretPosition.InsertTextInRun(text);
                        rtb.EndChange();
                        return true;
                    }
                    catch
                    { }
                }
            }
            return false;
        }
        #endregion
    }
}

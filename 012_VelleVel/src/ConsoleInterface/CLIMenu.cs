/*
 * Drives the top-level command-line menu of a feature, where each visible selector and value
 * element becomes a numbered command, plus Cancel and Finish. Run rebuilds the command string and
 * the ID-to-action map through AddCommands, waits in GetPoint, turns the result into a command ID
 * and invokes its action. Value elements open a CLINumberInput, CLIEnumInput, CLIBoolInput or
 * CLIVariableInput through the dispatcher. Cancel and Finish go through Close, which sets Result,
 * stops the prompt and raises Closing. An IsVisible change on any element while the menu runs sets
 * m_isRebuild and asks the dispatcher to run the menu again.
 */
using System;
using Pelvira;
using Pelvira.DatabaseServices;
using System.Collections.Generic;
using VelleVel.Resources;
using System.ComponentModel;
using System.Text;
using System.Runtime.CompilerServices;
using System.Linq;

namespace VelleVel.ConsoleInterface
{
    internal class CLIMenu : CLIControllerBase, ICLIMenu
    {
        private const int m_CurrentCommand = -1;
        private const int m_DefaultCommand = -1;
        private IFeatureElements m_feature = null;
        private InputJig m_jig = null;
        private CLIDispatcher m_commandLineDispatcher;
        private Dictionary<int, Action> m_commandActions = new Dictionary<int, Action>();
        private StringBuilder m_commandsBuilder = new StringBuilder();

        /// <summary>
        /// Set before a rebuild request so that the Cancel result of the interrupted prompt is not
        /// taken as the user's Cancel. Run reads and resets it right after GetPoint.
        /// </summary>
        private bool m_isRebuild = false;
        private bool m_isTerminate = false;

        public CLIMenu(CLIDispatcher dispatcher, IElementsBuilder elementsBuilder)
        {
            m_commandLineDispatcher = dispatcher;
            m_feature = elementsBuilder;

            // Subscriptions are made once, for the elements present at construction. Only
            // IsVisible changes lead to a rebuild.
            foreach (var observable in m_feature.UiElementsInfo.OfType<INotifyPropertyChanged>())
                observable.PropertyChanged += (s, e) => 
                {
                    if (e.PropertyName == nameof(IUiElementInfo.IsVisible))
                        Feature_UpdateUIObjectList(s, e); 
                };
        }

        public override void Terminate()
        {
            // Stops Run from treating the Cancel result of a terminated prompt as the user's
            // Cancel. Run clears the flag again at its start.
            m_isTerminate = true;
            if (m_jig != null)
                m_jig.Terminate();
        }

        public EndResult Result { get; private set; }

        public event EventHandler Closing;

        protected virtual void OnClosing()
        {
            Closing?.Invoke(this, EventArgs.Empty);
        }

        protected override void Run()
        {
            // Result is reset on each pass, so it stays None unless Close runs during this pass.
            Result = EndResult.None;

            if (m_feature == null)
            {
                Logger.LogError($"Не задан объект {nameof(IFeatureElements)} в классе {GetType().Name} для построения интерфейса командной строки");
                return;
            }

            m_isTerminate = false;

            try
            {
                m_jig = new InputJig();

                BuildCommands();

                var result = m_jig.GetPoint(Strings.console_presentValue);
                bool isRebuild = m_isRebuild;
                m_isRebuild = false;
                int inputCommandID = m_DefaultCommand;
                // Cancel counts only when no rebuild was requested and Terminate was not called.
                // Any keyword result means Finish, and a normal result uses the chosen command.
                // Anything else keeps -1 and does nothing.
                if (result.Result == InputResult.ResultCode.Cancel && !isRebuild && !m_isTerminate)
                {
                    inputCommandID = (int)CommonID.Cancel;
                }
                else if (result.Result == InputResult.ResultCode.Keyword)
                {
                    inputCommandID = (int)CommonID.Finish;
                }
                    
                else if (result.Result == InputResult.ResultCode.Normal)
                {
                    inputCommandID = m_jig.GetCommand().CommandID;
                }
                    

                if (inputCommandID != m_DefaultCommand)
                {
                    if (m_commandActions.ContainsKey(inputCommandID))
                    {
                        // Finish while any element reports an error turns into Cancel, so Close
                        // receives EndResult.Cancel instead of Ok.
                        if (inputCommandID == (int)CommonID.Finish && !IsValidParameters())
                            inputCommandID = (int)CommonID.Cancel;

                        // Actions run inside the try, so a Close reached here terminates the
                        // still-live jig before finally disposes it.
                        m_commandActions[inputCommandID].Invoke();
                    }
                    else
                    { 
                        Logger.LogError("Команда с id {0} не существует.", inputCommandID);
                    }
                }
            }
            finally
            {
                m_jig.Dispose();
                m_jig = null;
            }
        }

        /// <summary>
        /// Returns false as soon as any element implementing IDataErrorInfo has a non-empty Error.
        /// With no such elements it returns true.
        /// </summary>
        private bool IsValidParameters()
        {
            foreach (var uiElement in m_feature.UiElementsInfo)
                if (uiElement is IDataErrorInfo errorInfo && !string.IsNullOrEmpty(errorInfo.Error))
                    return false;

            return true;
        }

        private void Feature_UpdateUIObjectList(object sender, EventArgs e)
        {
            // Ignored unless the menu is running. Visibility changes made while it is idle are
            // picked up by the next AddCommands.
            if (IsRun && sender != this)
            {
                m_isRebuild = true;

                m_commandLineDispatcher.Run(this);
            }
        }

        private void BuildCommands()
        {
            AddCommands();
            m_jig.SetCommands(m_commandsBuilder.ToString());
        }

        private void Close(EndResult result)
        {
            Result = result;

            Terminate();

            OnClosing();
        }

        private void AddCommands()
        {
            m_commandActions.Clear();
            m_commandsBuilder.Clear();

            // With both constants at -1 the header reads "2;-1;-1;".
            m_commandsBuilder.Append($"2;{m_CurrentCommand};{m_DefaultCommand};");

            // Elements with IdCommand 0 get sequential IDs from here, selectors first and then
            // value elements. For example, two such elements become 1000000 and 1000001.
            var tempID = 1000000;

            var selectorElements = m_feature.UiElementsInfo.OfType<SelectorElement>().Where(x => x.IsVisible);
            foreach (var element in selectorElements)
            {
                int id = element.IdCommand == 0 ? tempID++ : element.IdCommand;
                AddCommand(id, element.LocalName, element.Start);
            }

            var bindingElements = m_feature.UiElementsInfo.OfType<BindingElement>().Where(x => x.IsVisible);
            foreach (var element in bindingElements)
            { 
                // A value element of any other type still gets a command, bound to an empty
                // action.
                Action action = () => { };

                if (element is NumberElement numberParam)
                {
                    // The input controller is created while the commands are built and is captured
                    // by the action, so the dispatcher runs that same instance.
                    var numberInput = new CLINumberInput(numberParam);
                    action = () => { m_commandLineDispatcher.Run(numberInput); };
                }
                else if (element is EnumElement enumParam)
                {
                    var enumInput = new CLIEnumInput(enumParam);
                    action = () => { m_commandLineDispatcher.Run(enumInput); };
                }
                else if (element is BoolElement boolParam)
                {
                    var boolInput = new CLIBoolInput(boolParam);
                    action = () => { m_commandLineDispatcher.Run(boolInput); };
                }
                else if (element is VariableElement variableParam)
                {
                    var numberInput = new CLIVariableInput(variableParam);
                    action = () => { m_commandLineDispatcher.Run(numberInput); };
                }
                    

                int id = element.IdCommand == 0 ? tempID++ : element.IdCommand;
                AddCommand(id, element.LocalName, action);
            }

            // Cancel and Finish are added last. An element that already took one of their IDs
            // keeps it, and that command is skipped with a logged error.
            AddCommand((int)CommonID.Cancel, Strings.command_cancel, () => Close(EndResult.Cancel));
            AddCommand((int)CommonID.Finish, Strings.command_finish, () => Close(EndResult.Ok));
        }

        /// <summary>
        /// On a duplicate ID the first registration wins, and neither the action nor the command
        /// text is added. latinAbbr defaults to empty, giving entries like "1000000/name/;".
        /// </summary>
        private void AddCommand(int id, string localName, Action action, string latinAbbr = "")
        {
            if (m_commandActions.ContainsKey(id))
            {
                Logger.LogError("Словарь уже содержит ключ с id {0}", id);
                return;
            }
            m_commandActions.Add(id, action);

            m_commandsBuilder.Append($"{id}/{localName}/{latinAbbr};");
        }
    }

}

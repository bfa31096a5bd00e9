using System;
using System.Linq;
using System.Reflection;

using Pelvira.DatabaseServices.StandardObjects;

using Pelvira.DatabaseServices;
using VelleVel.ConsoleInterface;
using VelleVel.DependencyInjection;
using VelleVel.UserInterface;
using VelleVel.UserInterface.Views;

namespace VelleVel
{
    internal class UICreator
    {
        private readonly IElementsBuilder m_UIElementsBuilder;
        private readonly SmSheetMetalFeature m_feature;
        private readonly CLIDispatcher m_CLIDispatcher;
        private readonly DebugEditor m_debugEditor;
        private readonly DefaultValueStorage m_defaultValueStorage;
        private ICLIMenu m_cLIMenu;
        private IEditor m_editor;

        public UICreator(SmSheetMetalFeature feature, IElementsBuilder uIElementsBuilder, CLIDispatcher cLIDispatcher, DebugEditor debugEditor,
            DefaultValueStorage defaultValueStorage)
        {
            m_feature = feature;
            m_UIElementsBuilder = uIElementsBuilder;
            m_CLIDispatcher = cLIDispatcher;
            m_debugEditor = debugEditor;
            m_defaultValueStorage = defaultValueStorage;
        }

        /// <summary>
        /// Returns true only when the dialog or console ended with OK and the builder's model is
        /// valid.
        /// </summary>
        public bool RunUI()
        {
            if (m_feature.CreateModeFeature)
                m_defaultValueStorage.Load(m_feature);

            var editorType = GetEditorType(); // пропускаем, если редактор не найден
            if (editorType != null)
            {
                // The feature is passed to the container so the resolved editor works on this
                // feature.
                m_editor = (IEditor)ServiceProvider.Services.GetService(editorType, m_feature);
                // After a selector finishes, the console dispatcher calls back here to refresh the
                // bound elements' displayed values.
                m_CLIDispatcher.doUpdateVariableFromEditor = Editor_OnSelectorCompleted;
                var editorDefinitions = m_editor.CreateUIElements();
                m_UIElementsBuilder.AddRange(editorDefinitions);
            }

            var debugDefinitions = m_debugEditor.CreateUIElements();
            m_UIElementsBuilder.AddRange(debugDefinitions);

            // IsValidModel is not evaluated when CreateUI already returned false.
            var success = CreateUI() && m_UIElementsBuilder.IsValidModel();
            // The debug editor is disposed whether or not the run succeeded.
            m_debugEditor.Dispose();

            if (m_feature.CreateModeFeature && success)
                m_defaultValueStorage.Save(m_feature);

            return success;
        }

        /// <summary>
        /// Refreshes every BindingElement in the builder and skips null entries and elements of
        /// other types.
        /// </summary>
        private void Editor_OnSelectorCompleted()
        {
            if (m_UIElementsBuilder != null)
            {
                foreach (var item in m_UIElementsBuilder.UiElementsInfo)
                {
                    if (item != null)
                    {
                        if (item is BindingElement element)
                        {
                            element.UpdateUI();
                        }
                    }
                }
            }
        }

        private Type GetEditorType()
        {
            var assembly = Assembly.GetExecutingAssembly();
            // For a feature whose full type name is N.SmBend, the lookup is for N.SmBendEditor in
            // this assembly, and GetType returns null when no such type exists.
            var editorClassName = m_feature.GetType()?.ToString() + "Editor";
            return assembly.GetType(editorClassName);
        }

        private bool CreateUI()
        {
            m_cLIMenu = new CLIMenu(m_CLIDispatcher, m_UIElementsBuilder);
            m_UIElementsBuilder.UpdateStateElements();
            var bCloseDialog = false;
            // When no editor was found, m_editor is null and a default view model with zero and
            // null arguments is used.
            using (var viewModel = m_editor?.GetViewModel(m_UIElementsBuilder) ?? new SolidFeatureWindowViewModel(m_UIElementsBuilder, 0, 0, null, null, null))
            {
                IWindow m_dialogWindow = DialogConfiguration.IsVisible ? 
                    new SolidFeatureWindow(viewModel) : new FakeWindow();
                // The two handlers link the window and the console, so ending either ends both,
                // and each sets the flag that stops the loop below.
                m_dialogWindow.Closed += (s, e) =>
                {
                    m_CLIDispatcher.Terminate(); // выходим из консоли по закрытию окна
                    bCloseDialog = true;
                };
                m_cLIMenu.Closing += (s, e) =>
                {
                    m_dialogWindow.Close(); // закрываем окно по выходу из консоли
                    bCloseDialog = true;
                };
                m_dialogWindow.Show();
                // The shared result flags are reset so that a cancel from an earlier run is not
                // read as a cancel of this one.
                SmGlobals.RESULT_CODE = InputResult.ResultCode.Normal;
                SmGlobals.USER_CLOSED_SELECTOR = false;
                RunFirstSelector();
                if (SmGlobals.RESULT_CODE == InputResult.ResultCode.Cancel && !SmGlobals.USER_CLOSED_SELECTOR)
                {
                            m_dialogWindow.Close();  // закрываем окно по нажатию esc
                }
                while (!bCloseDialog) // Для случая, когда закрыли селектор крестиком - запускаем консоль, 
                    // если не нажали esc
                {
                    if (SmGlobals.RESULT_CODE == InputResult.ResultCode.Cancel && !SmGlobals.USER_CLOSED_SELECTOR)
                    {
                        m_dialogWindow.Close(); // закрываем окно по нажатию esc
                    }
                    else
                    {
                        m_CLIDispatcher.Run(m_cLIMenu);
                    }
                } // выходим из цикла по закрытию окна или консоли
                // OK from either the dialog or the console counts as success.
                return (viewModel.IsDialogClosedByOK || m_cLIMenu.Result == EndResult.Ok);
            }
        }

        /// <summary>
        /// Starts the first selector element only when the feature's entity has a null DocumentID.
        /// </summary>
        private void RunFirstSelector()
        {
            if (m_feature.DbEntity.DocumentID.IsNull)
            {
                var firstSelector = m_UIElementsBuilder.UiElementsInfo.OfType<SelectorElement>().FirstOrDefault();
                if (firstSelector != null)
                    firstSelector.Start();
            }
        }
    }
}

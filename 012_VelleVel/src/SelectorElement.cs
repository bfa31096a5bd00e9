/*
 * Wraps an ISelector as a panel item that starts a selection through a command dispatcher. Name,
 * abbreviation, command id, category and visibility come from a UIElementInfo built by the nested
 * builder, while selection state, MultipleArgs, IsRun and Terminate are forwarded to the wrapped
 * selector. Change notifications from the selector are re-raised to this element's listeners and
 * trigger a visibility refresh.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace VelleVel
{
    /// <summary>
    /// Элемент для запуска выбора
    /// </summary>
    public class SelectorElement : IUiElementInfo, ISelector, INotifyPropertyChanged, ICLIController, IUpdatedState
    {
        private readonly ISelector m_selector;
        private readonly CLIDispatcher m_dispatcher;
        private readonly UIElementInfo m_uIElementInfo;
        /// <summary>
        /// Cached visibility. It changes only through the IsVisible setter, which UpdateState
        /// drives from the element info, so listeners are notified only on an actual change.
        /// </summary>
        private bool m_isVisible;

        private SelectorElement(SelectorElementBuilder builder)
        {
            m_selector = builder.Selector;
            m_dispatcher = builder.CLIDispatcher;
            m_uIElementInfo = builder.UIElementInfo;
            // Seeded from the built info, so the first read needs no prior UpdateState call.
            m_isVisible = builder.UIElementInfo.IsVisible;
            // The handler captures this element, so the selector keeps it reachable while
            // subscribed; a null selector fails here with NullReferenceException.
            m_selector.PropertyChanged += (s, e) =>
            {
                // With no listeners the event is dropped and the visibility refresh below is
                // skipped too.
                if (PropertyChanged != null)
                {
                    // Перебрасываем событие
                    PropertyChanged(s, e);
                    // The forwarded event keeps the selector as sender. The refresh that follows
                    // may raise IsVisible and IsSelected events with this element as sender.
                    UpdateState();
                }
            };
        }

        public static SelectorElementBuilder Create(ISelector selector, CLIDispatcher dispatcher)
        {
            return new SelectorElementBuilder(selector, dispatcher);
        }

        /// <inheritdoc/>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <inheritdoc/>
        public bool IsSelected
        {
            get
            {
                return m_selector.IsSelected;
            }
        }

        /// <inheritdoc/>
        public bool MultipleArgs
        {
            get
            {
                return m_selector.MultipleArgs;
            }
            set
            {
                m_selector.MultipleArgs = value;
            }
        }

        /// <summary>
        /// Локализованное имя для вывода в дереве строения 3д тела
        /// </summary>
        public string LocalName
        {
            get
            {
                return m_uIElementInfo.LocalName;
            }
        }

        /// <summary>
        /// Сокращное имя команды
        /// </summary>
        public string ConsoleAbbreviation
        {
            get
            {
                return m_uIElementInfo.ConsoleAbbreviation;
            }
        }

        /// <summary>
        /// Идентификатор комманды
        /// </summary>
        public int IdCommand
        {
            get
            {
                return m_uIElementInfo.IdCommand;
            }
        }

        /// <summary>
        /// Элемент доступен для пользователя
        /// </summary>
        public virtual bool IsVisible
        {
            get
            {
                return m_isVisible;
            }
            set
            {
                // Equal values return early, so repeated UpdateState calls raise nothing.
                if (m_isVisible != value)
                {
                    m_isVisible = value;
                    NotifyPropertyChanged(Pelvira.Util.GetNameOf(() => IsVisible));
                    // IsSelected is announced as well, so bound views re-read the selection state
                    // whenever visibility flips.
                    NotifyPropertyChanged(Pelvira.Util.GetNameOf(() => IsSelected));
                }
            }
        }

        /// <summary>
        /// Категория
        /// </summary>
        public string Category
        {
            get
            {
                return m_uIElementInfo.Category;
            }
        }

        /// <inheritdoc/>
        public bool IsRun
        {
            get
            {
                return m_selector.IsRun;
            }
        }

        /// <summary>
        /// Обновить состояние
        /// </summary>
        public void UpdateState()
        {
            // Copies the info's current visibility into the cache through the setter, so a change
            // raises notifications.
            IsVisible = m_uIElementInfo.IsVisible;
        }

        /// <inheritdoc/>
        public void Start()
        {
            // Without a dispatcher Start does nothing, whereas Terminate below calls the selector
            // directly.
            if (m_dispatcher != null)
            {
                m_dispatcher.Run(m_selector);
            }
        }

        /// <inheritdoc/>
        public void Terminate()
        {
            m_selector.Terminate();
        }

        /// <summary>
        /// Уведомление об изменении состояния свойства.
        /// </summary>
        /// <param name="propertyName">Имя свойства.</param>
        protected virtual void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public class SelectorElementBuilder
        {
            private UIElementInfo.UIElementInfoBuilder m_uiElementInfoBuilder;

            public SelectorElementBuilder(ISelector selector, CLIDispatcher dispatcher)
            {
                // A default info is built at once, so UIElementInfo is non-null even before Build.
                m_uiElementInfoBuilder = new UIElementInfo.UIElementInfoBuilder();
                Selector = selector;
                CLIDispatcher = dispatcher;
                UIElementInfo = m_uiElementInfoBuilder.Build();
            }

            public ISelector Selector { get; private set; }

            public CLIDispatcher CLIDispatcher { get; private set; }

            public UIElementInfo UIElementInfo { get; protected set; }

            public SelectorElementBuilder SetIdCommand(int id)
            {
                m_uiElementInfoBuilder.SetIdCommand(id);
                return this;
            }

            public SelectorElementBuilder SetLocalName(string name)
            {
                m_uiElementInfoBuilder.SetLocalName(name);
                return this;
            }

            public SelectorElementBuilder SetAbbreviation(string abbreviation)
            {
                m_uiElementInfoBuilder.SetConsoleAbbreviation(abbreviation);
                return this;
            }

            public SelectorElementBuilder SetCategory(string category)
            {
                m_uiElementInfoBuilder.SetCategory(category);
                return this;
            }

            public SelectorElementBuilder SetVisibility(Func<bool> condition)
            {
                m_uiElementInfoBuilder.SetVisibilityCondition(condition);
                return this;
            }

            public SelectorElement Build()
            {
                // Rebuilt here so every setter call made on this builder is reflected; the element
                // takes its initial visibility from this new info.
                UIElementInfo = m_uiElementInfoBuilder.Build();
                return new SelectorElement(this);
            }
        }
    }
}

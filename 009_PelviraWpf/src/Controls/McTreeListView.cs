using System.Windows;
using System.Windows.Controls;
using Pelvira;

namespace Pelvira.Wpf.Controls
{
    #region Внутренние классы списка
    /// <summary>
    /// Древовидный список с разделенными скроллингом рамками заголовка столбцов и данных
    /// </summary>
    [TemplatePart(Name = PART_HeaderScrollViewer, Type = typeof(ScrollViewer))]
    [TemplatePart(Name = PART_ContentScrollViewer, Type = typeof(ScrollViewer))]
    public class McTreeListView : TreeView
    {
        #region public const

        /// <summary>
        /// Имя элемента управления заголовком Header
        /// </summary>
        private const string PART_HeaderScrollViewer = "PART_HeaderScrollViewer";

        /// <summary>
        /// Имя элемента управления содержимым Content
        /// </summary>
        private const string PART_ContentScrollViewer = "PART_ContentScrollViewer";

        #endregion public const

        #region public private vars

        /// <summary>
        /// Рамка прокрутки для заголовка
        /// </summary>
        private ScrollViewer m_HeaderScrollViewer;

        /// <summary>
        /// Рамка прокрутки для содержимого
        /// </summary>
        private ScrollViewer m_ContentScrollViewer;

        #endregion public private vars

        #region Dependency properties

        /// <summary>
        /// Определяет может ли пользователь менять положения столбцов в GridViewr, для этого необходимо из View
        /// GridViewr установить True
        /// </summary>
        public static readonly DependencyProperty AllowsColumnReorderProperty =
            DependencyProperty.Register("AllowsColumnReorder", typeof(bool), typeof(McTreeListView),
            new UIPropertyMetadata(false));

        /// <summary>
        /// Определяет колекцию столбцов
        /// </summary>
        public static readonly DependencyProperty ColumnsProperty = 
            DependencyProperty.Register("Columns", typeof(GridViewColumnCollection), typeof(McTreeListView),
            new UIPropertyMetadata(null));

        /// <summary>
        /// Возвращает или задает определяют столбцы в GridView.
        /// </summary>
        public GridViewColumnCollection Columns
        {
            // The registered default is null. The constructor gives every instance its own
            // collection, and a value set from XAML replaces it.
            get { return (GridViewColumnCollection)GetValue(ColumnsProperty); }
            
            set { SetValue(ColumnsProperty, value); }
        }

        /// <summary>
        /// Возвращает или задает признак может ли пользователь менять положения столбцов в GridView
        /// </summary>
        /// <seealso cref="AllowsColumnReorderProperty"/>
        public bool AllowsColumnReorder
        {
            get { return (bool)GetValue(AllowsColumnReorderProperty); }

            set { SetValue(AllowsColumnReorderProperty, value); }
        }

        #endregion Dependency properties

        #region ctor

        /// <summary>
        /// Инициализирует класс <see cref="McTreeListView"/>
        /// </summary>
        static McTreeListView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(McTreeListView),
                new FrameworkPropertyMetadata(typeof(McTreeListView)));
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="McTreeListView"/> 
        /// </summary>
        public McTreeListView()
            : base()
        {
            // Инициализируем коллекцию столбцов
            Columns = new GridViewColumnCollection();
        }

        #endregion ctor

        #region public functions

        /// <summary>
        /// При каждом вызове System.Windows.FrameworkElement.ApplyTemplate вызывается <see cref="OnApplyTemplate"/> для наложения Template
        /// управления, к которому принадлежит элемент (именно то, что имеет тип System.Windows.Controls.ControlTemplate) к visual tree.
        /// Это позволяет моделировать поведение при стабилизации визуальной составляющей.
        /// </summary>
        /// <seealso cref="P:System.Windows.Controls.Control.Template"/>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Получим требуемые элементы
            m_HeaderScrollViewer = GetTemplateChild(PART_HeaderScrollViewer) as ScrollViewer;
            // The content viewer is fetched only when the header part exists. Without a header on
            // the first template, no scroll handler is attached and SetContentScrollingOffset and
            // GetContentScrollingOffset return false.
            if (m_HeaderScrollViewer != null)
            {
                m_ContentScrollViewer = GetTemplateChild(PART_ContentScrollViewer) as ScrollViewer;
                // Если получили то необходимо установить обработчика
                if (m_ContentScrollViewer != null)
                {
                    // Only the content viewer is watched, so scrolling the header alone does not
                    // move the content.
                    m_ContentScrollViewer.ScrollChanged += ContentScrollViewer_ScrollChanged;
                }
            }
        }

        /// <summary>
        /// Обработчика изменения положения прокрутки
        /// В случае если изменилось по горизонтали то необходимо информирывать другие элементы
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">Данные события</param>
        private void ContentScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // The header gets the content's absolute horizontal offset, not the change, so the two
            // stay aligned even if some events are skipped. Vertical scrolling is never copied,
            // which keeps the header row in place.
            if ((Util.FNE(e.HorizontalChange, 0)) && m_HeaderScrollViewer != null)
            {
                m_HeaderScrollViewer.ScrollToHorizontalOffset(e.HorizontalOffset);
            }
        }
        
        /// <summary>
        /// Установка смеления списка содержимого по горизонтали и вертикали.
        /// Устанавливает смещение отображения содержимого
        /// </summary>
        /// <param name="horizontalOffset">Смещение по горизонтали</param>
        /// <param name="verticalOffset">Смещение по вертикали</param>
        /// <returns>В случае корректного выполнения возвращает признак <see langword="true"/>, иначе - <see langword="false"/></returns>
        public bool SetContentScrollingOffset(double horizontalOffset, double verticalOffset)
        {
            // Before the template provides the content viewer, nothing scrolls and false is
            // returned. Otherwise the offsets go straight to ScrollViewer, which limits them to
            // its scrollable range.
            if (m_ContentScrollViewer == null)
            {
                return false;
            }
            // Смещение по горизонтали и вертикали
            m_ContentScrollViewer.ScrollToHorizontalOffset(horizontalOffset);
            // The header follows the new horizontal offset through
            // ContentScrollViewer_ScrollChanged; it does not follow the vertical one.
            m_ContentScrollViewer.ScrollToVerticalOffset(verticalOffset);
            return true;
        }

        /// <summary>
        /// Получение смещения списка содержимого по горизонтали и вертикали.
        /// Возвращает смещение отображения содержимого
        /// </summary>
        /// <param name="horizontalOffset">Смещение по горизонтали</param>
        /// <param name="verticalOffset">Смещение по вертикали</param>
        /// <returns>В случае корректного выполнения возвращает признак <see langword="true"/>, иначе - <see langword="false"/></returns>
        public bool GetContentScrollingOffset(out double horizontalOffset, out double verticalOffset)
        {
            // Both outputs are zero whenever false is returned.
            horizontalOffset = 0;
            verticalOffset = 0;
            // Смещение по горизонтали и вертикали
            if (m_ContentScrollViewer == null)
            {
                return false;
            }
            horizontalOffset = m_ContentScrollViewer.HorizontalOffset;
            verticalOffset = m_ContentScrollViewer.VerticalOffset;
            return true;
        }

        #endregion functions
    }

    #endregion Внутренние классы списка
}

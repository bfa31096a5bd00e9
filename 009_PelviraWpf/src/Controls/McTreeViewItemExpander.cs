/*
 * Provides the toggle button that serves as the expand/collapse glyph of a tree item. It registers
 * a glyph type and eight brush properties as dependency properties, so a style can set fill and
 * stroke for the plain, highlighted, expanded and highlighted-expanded looks. Its expand state
 * comes from the inherited IsChecked. When checked, it looks up the enclosing McTreeViewItem
 * through the visual tree and, if that item is expanded, forces an immediate layout pass on it.
 * Nothing in this class reads the brushes; they are only stored for styling.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Pelvira.Wpf.Extensions;

namespace Pelvira.Wpf.Controls
{
    /// <summary>
    /// Inherits its checked state and the Checked event from ToggleButton. Only OnChecked is
    /// overridden, so unchecking runs no extra logic here.
    /// </summary>
    public class McTreeViewItemExpander : ToggleButton
    {
        #region Dependency properties
        /// <summary>
        /// Defaults to ExpanderGlyphType.Default. The eight brush properties below are registered
        /// without metadata, so each reads null until a style or caller sets it.
        /// </summary>
        public static readonly DependencyProperty GlyphTypeProperty;
        public static readonly DependencyProperty GlyphFillProperty;
        public static readonly DependencyProperty GlyphStrokeProperty;
        public static readonly DependencyProperty HighlightedGlyphFillProperty;
        public static readonly DependencyProperty HighlightedGlyphStrokeProperty;
        public static readonly DependencyProperty ExpandedGlyphFillProperty;
        public static readonly DependencyProperty ExpandedGlyphStrokeProperty;
        public static readonly DependencyProperty HighlightedExpandedGlyphFillProperty;
        public static readonly DependencyProperty HighlightedExpandedGlyphStrokeProperty;
        #endregion

        #region Constructors
        static McTreeViewItemExpander()
        {
            GlyphTypeProperty = DependencyProperty.Register(nameof (GlyphType), typeof (ExpanderGlyphType), typeof (McTreeViewItemExpander), new FrameworkPropertyMetadata(ExpanderGlyphType.Default));
            GlyphFillProperty = DependencyProperty.Register(nameof (GlyphFill), typeof (Brush), typeof (McTreeViewItemExpander));
            GlyphStrokeProperty = DependencyProperty.Register(nameof (GlyphStroke), typeof(Brush), typeof(McTreeViewItemExpander));
            HighlightedGlyphFillProperty = DependencyProperty.Register(nameof (HighlightedGlyphFill), typeof(Brush), typeof(McTreeViewItemExpander));
            HighlightedGlyphStrokeProperty = DependencyProperty.Register(nameof (HighlightedGlyphStroke), typeof(Brush), typeof(McTreeViewItemExpander));
            ExpandedGlyphFillProperty = DependencyProperty.Register(nameof (ExpandedGlyphFill), typeof (Brush), typeof (McTreeViewItemExpander));
            ExpandedGlyphStrokeProperty = DependencyProperty.Register(nameof (ExpandedGlyphStroke), typeof(Brush), typeof(McTreeViewItemExpander));
            HighlightedExpandedGlyphFillProperty = DependencyProperty.Register(nameof (HighlightedExpandedGlyphFill), typeof(Brush), typeof(McTreeViewItemExpander));
            HighlightedExpandedGlyphStrokeProperty = DependencyProperty.Register(nameof (HighlightedExpandedGlyphStroke), typeof(Brush), typeof(McTreeViewItemExpander));
            // Points the default style key at this type, so the theme style keyed by
            // McTreeViewItemExpander is applied; without it WPF would keep looking up the plain
            // ToggleButton style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof (McTreeViewItemExpander), new FrameworkPropertyMetadata(typeof (McTreeViewItemExpander)));
        }

        public McTreeViewItemExpander()
        {
        }
        #endregion

        #region Public properties

        /// <summary>
        /// Stored without validation or a change callback, so setting it triggers no logic in this
        /// class.
        /// </summary>
        public ExpanderGlyphType GlyphType
        {
            get
            {
                return (ExpanderGlyphType) GetValue(GlyphTypeProperty);
            }
            set
            {
                SetValue(GlyphTypeProperty, value);
            }
        }

        public Brush GlyphFill
        {
            get
            {
                return (Brush) GetValue(GlyphFillProperty);
            }
            set
            {
                SetValue(GlyphFillProperty, value);
            }
        }
        public Brush GlyphStroke
        {
            get
            {
                return (Brush)GetValue(GlyphStrokeProperty);
            }
            set
            {
                SetValue(GlyphStrokeProperty, value);
            }
        }

        public Brush HighlightedGlyphFill
        {
            get
            {
                return (Brush)GetValue(HighlightedGlyphFillProperty);
            }
            set
            {
                SetValue(HighlightedGlyphFillProperty, value);
            }
        }

        public Brush HighlightedGlyphStroke
        {
            get
            {
                return (Brush)GetValue(HighlightedGlyphStrokeProperty);
            }
            set
            {
                SetValue(HighlightedGlyphStrokeProperty, value);
            }
        }

        public Brush ExpandedGlyphFill
        {
            get
            {
                return (Brush) GetValue(ExpandedGlyphFillProperty);
            }
            set
            {
                SetValue(ExpandedGlyphFillProperty, value);
            }
        }
        public Brush ExpandedGlyphStroke
        {
            get
            {
                return (Brush)GetValue(ExpandedGlyphStrokeProperty);
            }
            set
            {
                SetValue(ExpandedGlyphStrokeProperty, value);
            }
        }

        public Brush HighlightedExpandedGlyphFill
        {
            get
            {
                return (Brush)GetValue(HighlightedExpandedGlyphFillProperty);
            }
            set
            {
                SetValue(HighlightedExpandedGlyphFillProperty, value);
            }
        }

        public Brush HighlightedExpandedGlyphStroke
        {
            get
            {
                return (Brush)GetValue(HighlightedExpandedGlyphStrokeProperty);
            }
            set
            {
                SetValue(HighlightedExpandedGlyphStrokeProperty, value);
            }
        }
    #endregion


        /// <summary>
        /// Searches the visual ancestors for the McTreeViewItem that hosts this button; OnChecked
        /// treats a null result as having no container.
        /// </summary>
        public McTreeViewItem GetParentItemContainer()
        {
            return this.FindVisualParent<McTreeViewItem>();
        }

        #region Event handling
        protected override void OnChecked(RoutedEventArgs e)
        {
            // The base call raises the Checked event first, so handlers see it before any layout
            // work; a handler that sets Handled skips the step below.
            base.OnChecked(e);

            if (e.Handled)
            {
                return;
            }

            // Layout is forced only when a container is found and it already reports IsExpanded
            // true; with no container, or a collapsed one, nothing more happens. UpdateLayout runs
            // measure and arrange synchronously instead of waiting for the next dispatcher layout
            // pass.
            McTreeViewItem parent = GetParentItemContainer();
            if (parent != null && parent.IsExpanded)
            {
                parent.UpdateLayout();
            }
        }
        #endregion
    }
}

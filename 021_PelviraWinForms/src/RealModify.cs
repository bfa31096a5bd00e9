using Pelvira.AplicationServices;
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing;
using Microsoft.Win32;

namespace Pelvira.WinForms
{
  /// <summary>
  /// Класс упрощает задачу обеспечения единого поведения форм DCL, синхронизирует получаемый и сохраняемый
  /// размер, состояние и другие параметры формы независимо от того, сколько их всего в сборке.
  /// Если объект класса <see cref="Pelvira.WinForms.RealModify"/> создается самостоятельно, то необходимо
  /// передать ему ссылку на форму. 
  /// Чтобы исключить попадание элемента формы в словарь атрибут "NoAutoPos" как Tag
  /// </summary>
  public sealed class RealModify : NativeWindow
  {
    /// <summary>
    /// Конструктор, требующий указания Form-ы, с которой работает класс.
    /// При создании экземпляра на форму добавляются обработчики событий загрузки и закрытия.
    /// При загрузке размер, позиция формы и положение разделителей SplitContainer восстанавливаются из реестра,
    /// при закрытии - сохраняются в реестре.
    /// Через WndProc отслеживаются размеры формы в нормальном состоянии.
    /// </summary>
    /// <param name="form"></param>
    public RealModify( Form form )
    {
      _form = form;
      if ( _form != null )
      {
        if ( _form.IsHandleCreated )
          AssignHandle( _form.Handle );
        else
          _form.HandleCreated += new EventHandler( OnFormHandleCreated );
        _form.HandleDestroyed += new EventHandler( OnFormHandleDestroyed );
        _form.Load += new EventHandler( OnFormLoad );
        _form.FormClosing += new FormClosingEventHandler( OnFormClosing );

        // The key path mirrors the form's full type name, so each form type gets its own key and
        // all instances of one type share it.
        _registryPath = DefaultRegistryRootPath + _form.GetType().FullName.Replace( '.', '\\' );
      }
    }

    /// <summary>
    /// An empty or null path keeps the per-type default built by the other constructor.
    /// </summary>
    public RealModify( string registryFullPath, Form form )
      : this( form )
    {
      if ( !string.IsNullOrEmpty( registryFullPath ) )
        _registryPath = registryFullPath;
    }

    /// <summary>
    /// Путь к разделу реестра, содержащему размер и положение диалоговых окон
    /// </summary>
    public static string DefaultRegistryRootPath
    {
      get
      {
        return McContext.GetDataPath( McContext.DataPathType.DialogsDefaults ) + "\\";
      }
    }

    /// <summary>
    /// Нужно ли сохранять позицию окна в реестре
    /// </summary>
    private bool NeedStorePosition
    {
      get
      {
        // Centered forms are re-centered on every load, so a stored position would be ignored
        // anyway.
        return ( _form != null && _form.StartPosition != FormStartPosition.CenterParent && _form.StartPosition != FormStartPosition.CenterScreen );
      }
    }

    /// <summary>
    /// Нужно ли сохранять размер окна в реестре
    /// </summary>
    private bool NeedStoreSize
    {
      get
      {
        if ( _form != null )
        {
          FormBorderStyle s = _form.FormBorderStyle;

          // Only resizable borders persist a size; fixed dialogs keep their designed size.
          return ( s == FormBorderStyle.SizableToolWindow || s == FormBorderStyle.Sizable );
        }
        return false;
      }
    }

    /// <summary>
    /// Обработчик события, возникающего при создании Form'ы.
    /// Привязывает NativeWindow к окну формы.
    /// </summary>
    private void OnFormHandleCreated( object sender, EventArgs e )
    {
      AssignHandle( _form.Handle );
    }

    // Contents of the WINDOWPOS structure passed with WM_WINDOWPOSCHANGING
    private struct WINDOWPOS
    {
      public IntPtr hwnd;
      public IntPtr hwndInsertAfter;
      public int x;
      public int y;
      public int cx;
      public int cy;
      public UInt32 flags;
    }

    // Win32 RECT structure
    [StructLayout( LayoutKind.Sequential )]
    private struct RECT
    {
      public int Left;
      public int Top;
      public int Right;
      public int Bottom;
    }

    /// <summary>
    /// Обработчик события, возникающего при удалении Form'ы. В этот момент доступ к Handle уже невозможен, поэтому
    /// осуществляем открепление NativeWindow
    /// </summary>
    private void OnFormHandleDestroyed( object sender, EventArgs e )
    {
      ReleaseHandle();
    }

    /// <summary>
    /// Перехватчик сообщений Windows
    /// </summary>
    protected override void WndProc( ref Message m )
    {
      // Bounds are captured only while the window is Normal, so after maximizing the last normal
      // bounds stay available for saving.
      if ( m.Msg == 70 ) // WM_WINDOWPOSCHANGING
      {
        WINDOWPOS windowPos = (WINDOWPOS)Marshal.PtrToStructure( m.LParam, typeof( WINDOWPOS ) );
        // Moves that do not change size are skipped, so a pure move leaves the remembered bounds
        // untouched.
        if ( ( windowPos.flags & 0x0001 ) == 0x0000 ) // SWP_NOSIZE is not specified
        {
          if ( _form.WindowState == FormWindowState.Normal )
            _restoreFormBounds = _form.Bounds;
        }
      }
      // Under Mono the form's own window handles each message too: a second default WM_NCCALCSIZE would take the frame off its client area again.
      if ( m.Msg == 0x83 && Type.GetType( "Mono.Runtime" ) != null )
        return;
      base.WndProc( ref m );
    }

    /// <summary>
    /// Рекурсивно для всех элементов формы восстанавливает их состояние
    /// </summary>
    /// <param name="controls"></param>
    /// <param name="parentKey"></param>
    private void RestoreControlsState( Control.ControlCollection controls, string parentKey )
    {
      if ( controls == null )
        return;

      foreach ( Control c in controls )
      {
        // Controls tagged "NoAutoPos" are skipped together with all their children.
        if ( !( c.Tag != null && c.Tag is String && c.Tag as String == "NoAutoPos" ) )
        {
          // Keys chain control names from the top, e.g. "_split1_inner", so the same name under
          // different parents stays distinct; save must build them identically.
          string currentKey = parentKey + "_" + c.Name;

          if ( c is SplitContainer )
          {
            string subKeyPath = _registryPath + SpliitersRegistrySubkey;
            using ( RegistryKey registrySubKey = Registry.CurrentUser.OpenSubKey( subKeyPath ) )
              if ( registrySubKey != null )
                try
                {
                  SplitContainer sc = ( SplitContainer )c;
                  int distance = 0;
                  // A string holds the splitter as a fraction of the width; an int is an absolute
                  // pixel distance from older data.
                  var relativeoffset = registrySubKey.GetValue( currentKey + SplitterDistancePostfix );
                  if ( relativeoffset is string )
                  {
                    double relDist;
                    if ( !double.TryParse( relativeoffset as string, out relDist ) )
                      relDist = 0.5;

                    // Out-of-range fractions fall back to the middle; e.g. 0.3 on a width of 400
                    // gives 120.
                    if ( relDist < 0 || relDist > 1 )
                      relDist = 0.5;

                    distance = ( int )( sc.Width * relDist );
                  }
                  // старый алгоритм, когда абсолютный размер записывался в реестр
                  else if ( relativeoffset is int )
                    distance = ( int )relativeoffset;
                  else
                  {
                    // запись в реестр "испорчена", установим по умолчанию
                    distance = sc.Width / 2;
                  }
                  // Setting an invalid distance throws; the catch below then skips the collapsed
                  // flags of this container.
                  sc.SplitterDistance = distance;
                  if ( (int)registrySubKey.GetValue( currentKey + Panel1CollapsedPostfix, 0 ) == 1 )
                    sc.Panel1Collapsed = true;
                  if ( (int)registrySubKey.GetValue( currentKey + Panel2CollapsedPostfix, 0 ) == 1 )
                    sc.Panel2Collapsed = true;
                }
                catch { }
          }

          // Recursion goes on even for SplitContainers, so nested splitters are restored too.
          Control.ControlCollection childs = c.Controls;
          if ( childs.Count > 0 )
            RestoreControlsState( childs, currentKey );
        }
      }
    }

    /// <summary>
    /// Обработчик события, возникающего при загрузке Form'ы
    /// </summary>
    private void OnFormLoad( object sender, EventArgs e )
    {
      if ( _form != null && !string.IsNullOrEmpty( _registryPath ) )
      {
        try
        {
          // CreateSubKey makes the key exist even on first open, before anything is saved.
          using ( RegistryKey registryKey = Registry.CurrentUser.CreateSubKey( _registryPath ) )
            if ( registryKey != null )
            {
              // The Size and Position subkeys hold older values; after one read they are deleted
              // so later loads use the flat values written on closing.
              if ( NeedStoreSize )
              {
                bool hasSz = false;
                using ( RegistryKey subKey = registryKey.OpenSubKey( SizeRegistrySubkey ) )
                  if ( subKey != null )
                  {
                    _form.Width = (int)subKey.GetValue( WidthPropertyName, _form.Width );
                    _form.Height = (int)subKey.GetValue( HeightPropertyName, _form.Height );
                    hasSz = true;
                  }
                  else
                  {
                    _form.Width = (int)registryKey.GetValue( WidthPropertyName, _form.Width );
                    _form.Height = (int)registryKey.GetValue( HeightPropertyName, _form.Height );
                    // Maximized state is read only from the flat layout, never when the Size
                    // subkey is present.
                    if ( (int)registryKey.GetValue( MaximizedPropertyName, 0 ) == 1 )
                      _form.WindowState = FormWindowState.Maximized;
                  }

                if ( hasSz )
                  registryKey.DeleteSubKey( SizeRegistrySubkey, false );
              }

              if ( NeedStorePosition )
              {
                bool hasPos = false;
                using ( RegistryKey subKey = registryKey.OpenSubKey( PositionRegistrySubkey ) )
                  if ( subKey != null )
                  {
                    _form.Left = (int)subKey.GetValue( XPropertyName, _form.Left );
                    _form.Top = (int)subKey.GetValue( YPropertyName, _form.Top );
                    hasPos = true;
                  }
                  else
                  {
                    _form.Left = (int)registryKey.GetValue( XPropertyName, _form.Left );
                    _form.Top = (int)registryKey.GetValue( YPropertyName, _form.Top );
                  }

                if ( hasPos )
                  registryKey.DeleteSubKey( PositionRegistrySubkey, false );
              }
              else
              {
                // Forms that do not store position are centered manually on the parent, owner,
                // window found via GetWindow, or primary screen.
                Rectangle parentRect = Rectangle.Empty;
                if ( _form.StartPosition == FormStartPosition.CenterParent )
                {
                  if ( _form.Parent != null )
                    parentRect = _form.Parent.ClientRectangle;
                  else if ( _form.Owner != null )
                    parentRect = _form.Owner.RectangleToScreen( _form.Owner.ClientRectangle );
                  else
                  {
                    // Command 4 of GetWindow asks for the owner window; if it is found but
                    // GetWindowRect fails, parentRect stays empty and the form centers around the
                    // origin.
                    IntPtr mcadHandle = GetWindow( _form.Handle, 4 );
                    if ( mcadHandle != IntPtr.Zero )
                    {
                      RECT windowRect;
                      if ( GetWindowRect( mcadHandle, out windowRect ) )
                        parentRect = Rectangle.FromLTRB( windowRect.Left, windowRect.Top, windowRect.Right, windowRect.Bottom );
                    }
                    else
                      parentRect = Screen.PrimaryScreen.Bounds;
                  }
                }
                else
                  parentRect = Screen.PrimaryScreen.Bounds;

                // Example: a 1920x1080 screen and a 400x300 form give Left 760, Top 390.
                _form.Left = parentRect.Left + ( parentRect.Width - _form.Width ) / 2;
                _form.Top = parentRect.Top + ( parentRect.Height - _form.Height ) / 2;
              }
            }

          // Восстанавливаем размеры и положение всех внутренних средств управления пользовательской формы (вложенных диалогов)
          if ( _form.Controls.Count > 0 )
            RestoreControlsState( _form.Controls, null );
        }
        catch { }
      }
    }

    /// <summary>
    /// Рекурсивно сохраняет состояния всех элементов формы
    /// </summary>
    /// <param name="controls">Коллекция элементов управления</param>
    /// <param name="parentKey">Ключ родительского элемента</param>
    private void SaveControlsState( Control.ControlCollection controls, string parentKey )
    {
      try
      {
        foreach ( Control c in controls )
        {
          string currentKey = parentKey + "_" + c.Name;
          // Сохраняем размер разделителей
          if ( c.GetType() == typeof( SplitContainer ) )
          {
            string subKeyPath = _registryPath + SpliitersRegistrySubkey;
            using ( RegistryKey registrySubKey = Registry.CurrentUser.CreateSubKey( subKeyPath ) )
              if ( registrySubKey != null )
              {
                SplitContainer sc = ( SplitContainer )c;
                // Stored as a fraction so the splitter scales when the form is reopened with
                // another width; a zero width would yield a non-numeric double.
                double relativeoffset = (double)sc.SplitterDistance / (double)sc.Width;
                registrySubKey.SetValue( currentKey + SplitterDistancePostfix, relativeoffset );
                registrySubKey.SetValue( currentKey + Panel1CollapsedPostfix, sc.Panel1Collapsed ? 1 : 0 );
                registrySubKey.SetValue( currentKey + Panel2CollapsedPostfix, sc.Panel2Collapsed ? 1 : 0 );
              }
          }
          // Проверяем, не является ли текущий элемент контейнером, и если да - рекурсивно вызываем себя для всех его внутренних
          // элементов управления
          Control.ControlCollection childs = c.Controls;
          if ( childs.Count > 0 )
            SaveControlsState( childs, currentKey );
        }
      }
      catch { }
    }

    /// <summary>
    /// Обработчик события, возникающего при закрытии Form'ы
    /// </summary>
    private void OnFormClosing( object sender, FormClosingEventArgs e )
    {
      if ( _form != null && !string.IsNullOrEmpty( _registryPath ) )
      {
        try
        {
          using ( RegistryKey registryKey = Registry.CurrentUser.CreateSubKey( _registryPath ) )
            if ( registryKey != null )
            {
              Rectangle restoreBounds = Rectangle.Empty;
              // When not Normal, the last normal bounds seen in WndProc are saved, so reopening
              // restores the unmaximized size with the maximized flag.
              if ( _form.WindowState == FormWindowState.Normal )
              {
                restoreBounds = _form.Bounds;

                registryKey.DeleteValue( MaximizedPropertyName, false );
              }
              else
              {
                // If the form was never sized while Normal, this is Rectangle.Empty and zeros get
                // stored.
                restoreBounds = _restoreFormBounds;
                registryKey.SetValue( MaximizedPropertyName, 1 );
              }

              if ( NeedStorePosition )
              {
                registryKey.SetValue( XPropertyName, restoreBounds.X );
                registryKey.SetValue( YPropertyName, restoreBounds.Y );
              }

              if ( NeedStoreSize )
              {
                registryKey.SetValue( WidthPropertyName, restoreBounds.Width );
                registryKey.SetValue( HeightPropertyName, restoreBounds.Height );
              }
            }

          if ( _form.Controls.Count > 0 )
            SaveControlsState( _form.Controls, null );
        }
        catch { }
      }
    }

    // Ключ в реестре, содержащий информацию о позиции окна
    private const string PositionRegistrySubkey = "Position";
    // Ключ в реестре, содержащий информацию о размере окна
    private const string SizeRegistrySubkey = "Size";
    // Ключ в реестре, содержащий информацию о размерах разделителей
    private const string SpliitersRegistrySubkey = "\\Splitters";
    // "Суффикс" для имени разделителей (для определения имени свойства в реестре)
    private const string SplitterDistancePostfix = "_Dist";
    // Свойства в реестре
    private const string Panel1CollapsedPostfix = "_Panel1Collapsed";
    private const string Panel2CollapsedPostfix = "_Panel2Collapsed";
    private const string XPropertyName = "X";
    private const string YPropertyName = "Y";
    private const string WidthPropertyName = "Width";
    private const string HeightPropertyName = "Height";
    private const string MaximizedPropertyName = "Maximized";

    // Путь к разделу реестра
    private string _registryPath;
    // Диалоговое окно приложения
    private Form _form;
    /// <summary>
    /// Last bounds seen while the window was Normal; used on closing when the form is maximized or
    /// minimized.
    /// </summary>
    private Rectangle _restoreFormBounds;

    [DllImport( "user32.dll" )]
    private static extern IntPtr GetWindow( IntPtr hWnd, uint uCmd );

    [DllImport( "user32.dll" )]
    private static extern bool GetWindowRect( IntPtr hWnd, out RECT rect );
  }
}

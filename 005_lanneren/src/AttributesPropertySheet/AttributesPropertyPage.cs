/*
 * Builds an Explorer property page for one selected item and fills it from a local named-pipe
 * service: each request opens a fresh client connection, writes one XML command line and reads one
 * reply line. Initialisation first asks synchronously for the lock holder and the directory flag.
 * It then adds path, optional server and lock boxes, and either an attribute grid alone or a
 * two-tab control with attributes and versions. Later requests run on pool tasks whose
 * continuations update controls through InvokeIfRequired, and every failure caught inside a
 * request replaces the whole page with a red error label. The versions grid has a context menu for
 * viewing and restoring a version, each spinning the tab icon until its reply arrives; closing the
 * sheet cancels a shared token that stops those spinners and drops their late replies.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO.Pipes;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using SharpShell.Attributes;
using SharpShell.SharpPropertySheet;
using Timer = System.Windows.Forms.Timer;

namespace lanneren.AttributesPropertySheet
{
    /// <summary>
    /// This Explorer property page shows the path, server, lock holder, attributes and versions of
    /// a stored item. Each request opens its own connection to the local pipe "lannerenPipe", sends
    /// one XML line and reads one reply line.
    /// </summary>
    [SuppressMessage( "Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling" )]
    public class AttributesPropertyPage : SharpPropertyPage
    {
        /// <summary>
        /// Logging callback handed in by whoever creates the page.
        /// </summary>
        private readonly Log _log;
        /// <summary>
        /// Full path of the first selected item, set once in OnPropertyPageInitialised and escaped
        /// into every command this page sends; it stays null when nothing was selected.
        /// </summary>
        private string _path;
        /// <summary>
        /// One token for the page's lifetime. OnPropertySheetClose, OK and Cancel cancel it, after
        /// which spinner timers stop on their next tick and the view and restore continuations
        /// return without touching controls. It is never replaced, so a view or restore started
        /// after cancellation never runs its request, because StartNew receives an already
        /// cancelled token.
        /// </summary>
        private CancellationTokenSource _cts;
        /// <summary>
        /// Spinner frame period in milliseconds; with 18 frames one full turn takes 18 × 42 = 756
        /// ms.
        /// </summary>
        private const int _TIMER_INTERVAL = 42;
        /// <summary>
        /// Whether the server permits restoring. It is read from the allowrestoring element of each
        /// versions reply and checked each time the grid's context menu opens.
        /// </summary>
        private bool _isAllowedRestoring;
        /// <summary>
        /// Used both to show version dates and, in the view handler, to parse them back with
        /// ParseExact, so both uses must keep this same format; seconds are the finest unit kept.
        /// </summary>
        private const string _DATETIME_FORMAT = @"HH:mm:ss dd.MM.yyyy";
        /// <summary>
        /// Milliseconds each pipe Connect waits for the server; past that Connect throws
        /// TimeoutException, which the surrounding catch turns into an error page.
        /// </summary>
        private const int _TIMEOUT = 1000;

        /// <summary>
        /// Initializes a new instance of the <see cref="AttributesPropertyPage"/> class.
        /// </summary>
        public AttributesPropertyPage( Log log )
        {
            // Designer setup runs first; the padding it sets is set again below.
            InitializeComponent();

            PageTitle = "lanneren";
            // The page icon is made from the HICON handle of a bitmap resource.
            PageIcon = Icon.FromHandle( Properties.Resources.Drive1.GetHicon() );

            _log = log;
            _cts = new CancellationTokenSource();

            Padding = new Padding( 3 );
        }

        /// <summary>
        /// Is called when the property Sheet for a Shell Folder is being initialised.
        /// </summary>
        /// <param name="parent"></param>
        protected override void OnPropertyPageInitialised( SharpPropertySheet parent )
        {
            // The first request runs synchronously on the UI thread, so a wait cursor is shown
            // until the finally block resets it.
            Cursor.Current = Cursors.WaitCursor;

            // Only the first selected item is described; with no selection the page stays empty
            // and no request is made.
            _path = parent.SelectedItemPaths.FirstOrDefault();

            if( string.IsNullOrEmpty( _path ) )
            {
                Cursor.Current = Cursors.Default;
                return;
            }

            string lockeduser = null;
            bool isdirectory = false;
            NamedPipeClientStream ncs = null;
            try
            {
                // Each request uses its own connection to the pipe on the local machine; the same
                // open, write, read, dispose pattern repeats for every command in this class.
                ncs = new NamedPipeClientStream( ".", "lannerenPipe", PipeDirection.InOut );
                ncs.Connect( _TIMEOUT );
                // The writer and the reader are both created with leaveOpen true, so disposing
                // them leaves the stream to the finally block; AutoFlush sends the line as soon as
                // WriteLine returns.
                using( StreamWriter sw = new StreamWriter( ncs, Encoding.UTF8, ncs.InBufferSize, true ) { AutoFlush = true } )
                using( StreamReader sr = new StreamReader( ncs, Encoding.UTF8, false, ncs.OutBufferSize, true ) )
                {
                    // The path is XML-escaped so characters such as & or < in a file name keep the
                    // command well formed; for example a path containing a&b is sent as a&amp;b.
                    sw.WriteLine( "<data><command>lockeduser</command><path>" + SecurityElement.Escape( _path ) + "</path></data>" );
                    // Replies to this command are percent-encoded and are decoded before parsing.
                    // If the server closes without sending a line, ReadLine gives null and
                    // UnescapeDataString throws ArgumentNullException, which the outer catch
                    // reports.
                    string message = Uri.UnescapeDataString( sr.ReadLine() );
                    // An empty reply leaves lockeduser null and isdirectory false, so the item is
                    // then treated as an unlocked file.
                    if( !string.IsNullOrEmpty( message ) )
                    {
                        // XmlResolver is null so no external resources referenced by the reply are
                        // fetched while it loads.
                        XmlDocument doc = new XmlDocument { XmlResolver = null };
                        try
                        {
                            doc.LoadXml( message );
                        }
                        catch( Exception ex )
                        {
                            // Malformed XML replaces every control on the page with an error label
                            // and stops initialisation; the finally block still disposes the pipe
                            // and resets the cursor.
                            CreateErrorControl( "Ошибка при получении пользователя, заблокировавшего объект: неверные данные. " + ex.GetType().Name + ". " + ex.Message + " " + ex.StackTrace );
                            return;
                        }

                        // Both values are read from child elements of the reply's first node; a
                        // missing lockeduser element leaves the holder null.
                        lockeduser = doc.FirstChild.SelectSingleNode( "lockeduser" )?.InnerText;
                        // A missing directory element counts as false; text other than true or
                        // false in any letter case makes Convert.ToBoolean throw FormatException,
                        // which the outer catch reports.
                        isdirectory = Convert.ToBoolean( doc.FirstChild.SelectSingleNode( "directory" )?.InnerText ?? "false" );
                    }
                }
            }
            catch( Exception ex )
            {
                // Connection timeouts, pipe errors and the conversions above all end here: the
                // page becomes a single error label and nothing else is built.
                CreateErrorControl( "Ошибка при получении пользователя, заблокировавшего объект. " + ex.GetType().Name + ". " + ex.Message + " " + ex.StackTrace );
                return;
            }
            finally
            {
                // The stream is declared before the try so the finally block can release it on the
                // normal path and after either return in a catch.
                ncs?.Dispose();
                Cursor.Current = Cursors.Default;
            }

            // The lock box appears only for a file with a non-empty lock holder; directories never
            // get one.
            if( !isdirectory && !string.IsNullOrEmpty( lockeduser ) )
            {
                CustomGroupBox gbLocked = new CustomGroupBox
                {
                    Text = "Заблокировано",
                    Dock = DockStyle.Top,
                    Margin = new Padding( 3 ),
                    TabIndex = 1,
                    Icon = Properties.Resources.Lock,
                    Padding = new Padding( 3, 6, 3, 9 ),
                };

                TextBox tbLocked = new TextBox
                {
                    Text = lockeduser,
                    ReadOnly = true,
                    Dock = DockStyle.Fill,
                    ContextMenuStrip = ContextMenuStripHelper.GetContextMenuStrip(),
                    Margin = new Padding( 3, 3, 3, 9 ),
                    TabIndex = 0,
                };

                gbLocked.Controls.Add( tbLocked );
                // Each child created here is disposed when its group box is, and each group box
                // when the page is; the checks skip controls already disposed or being disposed,
                // since the same object can also be reached through the normal control tree.
                gbLocked.Disposed += ( s, e ) => { if( tbLocked != null && !tbLocked.Disposing && !tbLocked.IsDisposed ) tbLocked.Dispose(); };

                // The box height is the text box height plus its margins plus 19 pixels for
                // caption and border; with a 20-pixel text box and margins 3 and 9 that gives 3 +
                // 20 + 9 + 19 = 51.
                gbLocked.Height = tbLocked.Margin.Top + tbLocked.Height + tbLocked.Margin.Bottom + 19;

                Controls.Add( gbLocked );
                Disposed += ( s, e ) => { if( gbLocked != null && !gbLocked.Disposing && !gbLocked.IsDisposed ) gbLocked.Dispose(); };
            }

            // For C:\ the path is rooted and GetFileName returns an empty string, so it counts as
            // a base path; for C:\dir\a.txt it returns a.txt and does not. A rooted path ending in
            // a separator, such as C:\dir\, also counts.
            bool isBasePath = Path.IsPathRooted( _path ) && string.IsNullOrEmpty( Path.GetFileName( _path ) );
            // Only base paths get a server box, filled by a background request.
            if( isBasePath )
            {
                GroupBox gbServer = new GroupBox
                {
                    Text = "Сервер",
                    Dock = DockStyle.Top,
                    Margin = new Padding( 3 ),
                    TabIndex = 1
                };

                // Placeholder text shown until the getserver reply arrives.
                TextBox tbServer = new TextBox
                {
                    Text = "Загрузка...",
                    ReadOnly = true,
                    Dock = DockStyle.Fill,
                    ContextMenuStrip = ContextMenuStripHelper.GetContextMenuStrip(),
                    Margin = new Padding( 3 ),
                    TabIndex = 0,
                };

                gbServer.Height = tbServer.Margin.Top + tbServer.Height + tbServer.Margin.Bottom + 19;
                gbServer.Controls.Add( tbServer );
                gbServer.Disposed += ( s, e ) => { if( tbServer != null && !tbServer.Disposing && !tbServer.IsDisposed ) tbServer.Dispose(); };

                Controls.Add( gbServer );
                Disposed += ( s, e ) => { if( gbServer != null && !gbServer.Disposing && !gbServer.IsDisposed ) gbServer.Dispose(); };

                // The server name is fetched on a pool thread so initialisation goes on without
                // waiting; its reply is decoded like the lock-holder reply.
                Task<string> serverTask = Task.Factory.StartNew( () =>
                {
                    NamedPipeClientStream ncs2 = null;
                    try
                    {
                        ncs2 = new NamedPipeClientStream( ".", "lannerenPipe", PipeDirection.InOut );
                        ncs2.Connect( _TIMEOUT );
                        string message = null;
                        using( StreamWriter sw = new StreamWriter( ncs2, Encoding.UTF8, ncs2.InBufferSize, true ) { AutoFlush = true } )
                        using( StreamReader sr = new StreamReader( ncs2, Encoding.UTF8, false, ncs2.OutBufferSize, true ) )
                        {
                            sw.WriteLine( "<data><command>getserver</command><path>" + SecurityElement.Escape( _path ) + "</path></data>" );
                            message = Uri.UnescapeDataString( sr.ReadLine() );
                        }
                        return message;
                    }
                    catch( Exception ex )
                    {
                        // Goes through InvokeIfRequired because this runs on a pool thread while
                        // CreateErrorControl rebuilds the page's controls.
                        this.InvokeIfRequired( () => CreateErrorControl( "Ошибка при получении сервера. " + ex.GetType().Name + ". " + ex.Message + " " + ex.StackTrace ) );
                        return null;
                    }
                    finally
                    {
                        ncs2?.Dispose();
                    }
                } );
                serverTask.ConfigureAwait( false );

                // The continuation runs off the UI thread too, so each control update is
                // marshalled; a faulted task shows its exception message in red inside the box
                // instead of replacing the page.
                serverTask.ContinueWith( serverTask =>
                {
                    if( serverTask.IsFaulted )
                    {
                        this.InvokeIfRequired( () =>
                        {
                            tbServer.Text = "Не удалось получить сервер. " + serverTask.Exception.Message;
                            tbServer.ForeColor = Color.Red;
                        } );
                        return;
                    }

                    this.InvokeIfRequired( () => tbServer.Text = serverTask.Result );
                } );
            }

            GroupBox gb = new GroupBox
            {
                Text = "Путь объекта",
                Dock = DockStyle.Top,
                Margin = new Padding( 3 ),
                TabIndex = 0
            };

            // The path box is added last of the top-docked boxes and shows the raw selected path.
            TextBox tb = new TextBox
            {
                Text = _path,
                ReadOnly = true,
                Dock = DockStyle.Fill,
                ContextMenuStrip = ContextMenuStripHelper.GetContextMenuStrip(),
                Margin = new Padding( 3 ),
                TabIndex = 0,
            };

            // Same height formula as above: text box height, top and bottom margins, plus 19.
            gb.Height = tb.Margin.Top + tb.Height + tb.Margin.Bottom + 19;
            gb.Controls.Add( tb );
            gb.Disposed += ( s, e ) => { if( tb != null && !tb.Disposing && !tb.IsDisposed ) tb.Dispose(); };

            Controls.Add( gb );
            Disposed += ( s, e ) => { if( gb != null && !gb.Disposing && !gb.IsDisposed ) gb.Dispose(); };

            // Directories and base paths get only the attribute grid, placed straight on the page;
            // files get the attributes and versions tabs built below.
            if( isdirectory || isBasePath )
            {
                // Tab index 2 is above zero, so GetAttributes brings the grid to the front and,
                // docked Fill, it takes the space the top-docked boxes leave.
                GetAttributes( this, 2 );
                return;
            }

            // Images 0 to 17 are spinner frames cycled by the view and restore timers; 18 marks
            // the attributes tab, 19 the usable versions tab and 20 the unavailable one. Code
            // below uses these indices directly, so the order must not change.
            ImageList tabPageIcons = new ImageList();
            tabPageIcons.Images.Add( Properties.Resources.spinner01 );    // 00
            tabPageIcons.Images.Add( Properties.Resources.spinner02 );    // 01
            tabPageIcons.Images.Add( Properties.Resources.spinner03 );    // 02
            tabPageIcons.Images.Add( Properties.Resources.spinner04 );    // 03
            tabPageIcons.Images.Add( Properties.Resources.spinner05 );    // 04
            tabPageIcons.Images.Add( Properties.Resources.spinner06 );    // 05
            tabPageIcons.Images.Add( Properties.Resources.spinner07 );    // 06
            tabPageIcons.Images.Add( Properties.Resources.spinner08 );    // 07
            tabPageIcons.Images.Add( Properties.Resources.spinner09 );    // 08
            tabPageIcons.Images.Add( Properties.Resources.spinner10 );    // 09
            tabPageIcons.Images.Add( Properties.Resources.spinner11 );    // 10
            tabPageIcons.Images.Add( Properties.Resources.spinner12 );    // 11
            tabPageIcons.Images.Add( Properties.Resources.spinner13 );    // 12
            tabPageIcons.Images.Add( Properties.Resources.spinner14 );    // 13
            tabPageIcons.Images.Add( Properties.Resources.spinner15 );    // 14
            tabPageIcons.Images.Add( Properties.Resources.spinner16 );    // 15
            tabPageIcons.Images.Add( Properties.Resources.spinner17 );    // 16
            tabPageIcons.Images.Add( Properties.Resources.spinner18 );    // 17
            tabPageIcons.Images.Add( Properties.Resources.Attributes );   // 18
            tabPageIcons.Images.Add( Properties.Resources.History );      // 19
            tabPageIcons.Images.Add( Properties.Resources.HistoryLocked ); // 20

            TabControl tabControl = new TabControl
            {
                Dock = DockStyle.Fill,
                TabIndex = 2
            };
            tabControl.ImageList = tabPageIcons;

            TabPage tabPage1 = new TabPage
            {
                Text = "Атрибуты",
                ImageIndex = 18
            };

            // The placeholder must be the page's first control: GetAttributes finds it as
            // Controls[0], writes errors on it and removes it once the grid is ready.
            Label label1 = new Label
            {
                Text = "Загрузка атрибутов...",
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleCenter,
                ForeColor = Color.Gray
            };
            tabPage1.Controls.Add( label1 );

            TabPage tabPage2 = new TabPage
            {
                Text = "Версии",
                ImageIndex = 19
            };
            // The versions handler likewise finds this label as Controls[0], either to show an
            // error on it or to remove it before adding the grid.
            Label label2 = new Label
            {
                Text = "Загрузка истории...",
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleCenter,
                ForeColor = Color.Gray
            };
            tabPage2.Controls.Add( label2 );

            // Asks the server about the item with the privateproject command; the versions tab
            // stays usable only when the reply is exactly 0.
            Task<string> privateProjectTask = Task.Factory.StartNew( () =>
            {
                NamedPipeClientStream ncs2 = null;
                try
                {
                    ncs2 = new NamedPipeClientStream( ".", "lannerenPipe", PipeDirection.InOut );
                    ncs2.Connect( _TIMEOUT );
                    string message = null;
                    using( StreamWriter sw = new StreamWriter( ncs2, Encoding.UTF8, ncs2.InBufferSize, true ) { AutoFlush = true } )
                    using( StreamReader sr = new StreamReader( ncs2, Encoding.UTF8, false, ncs2.OutBufferSize, true ) )
                    {
                        sw.WriteLine( "<data><command>privateproject</command><path>" + SecurityElement.Escape( _path ) + "</path></data>" );
                        message = Uri.UnescapeDataString( sr.ReadLine() );
                    }
                    return message;
                }
                catch( Exception ex )
                {
                    this.InvokeIfRequired( () => CreateErrorControl( "Ошибка при получении сервера. " + ex.GetType().Name + ". " + ex.Message + " " + ex.StackTrace ) );
                    return null;
                }
                finally
                {
                    ncs2?.Dispose();
                }
            } );
            privateProjectTask.ConfigureAwait( false );

            // Any reply other than 0, including null after a failed request, disables the tab and
            // shows icon 20; a faulted task also shows a message box.
            privateProjectTask.ContinueWith( privateProjectTask =>
            {
                bool isVersionsAllowed = false;

                if( privateProjectTask.IsFaulted )
                {
                    this.InvokeIfRequired( () => MessageBox.Show( "Не удалось проверить доступность версий", "lanneren", MessageBoxButtons.OK, MessageBoxIcon.Exclamation ) );
                }
                else
                {
                    isVersionsAllowed = privateProjectTask.Result == "0";
                }

                this.InvokeIfRequired( () =>
                {
                    tabPage2.Enabled = isVersionsAllowed;
                    tabPage2.ImageIndex = isVersionsAllowed ? 19 : 20;
                } );
            } );

            // Disposing the tab control also disposes both pages and the image list it uses.
            tabControl.Disposed += ( s, e ) =>
            {
                if( tabPage1 != null && !tabPage1.Disposing && !tabPage1.IsDisposed ) tabPage1.Dispose();
                if( tabPage2 != null && !tabPage2.Disposing && !tabPage2.IsDisposed ) tabPage2.Dispose();
                tabPageIcons?.Dispose();
            };

            tabControl.TabPages.Add( tabPage1 );
            tabControl.TabPages.Add( tabPage2 );
            // The handler loads each tab's content on its first selection.
            tabControl.SelectedIndexChanged += TabControl_SelectedIndexChanged;

            Controls.Add( tabControl );
            Disposed += ( s, e ) => { if( tabControl != null && !tabControl.Disposing && !tabControl.IsDisposed ) tabControl.Dispose(); };

            // Bringing the Fill-docked tab control to the front makes it be laid out last, so it
            // fills only what the top-docked group boxes leave.
            tabControl.BringToFront();
            // No selection change fires at start, so the handler is called directly while index 0
            // is selected to load the attributes tab.
            TabControl_SelectedIndexChanged( tabControl, EventArgs.Empty );
        }

        #region tabControl events

        /// <summary>
        /// Loads a tab's content the first time it is selected. A page whose Tag is null has not
        /// been loaded; the Tag is set before the request starts, so switching back and forth never
        /// sends a second request. Index 0 loads attributes into the first page; index 1 fetches
        /// versions and builds the versions grid with its context menu.
        /// </summary>
        private void TabControl_SelectedIndexChanged( object sender, EventArgs e )
        {
            TabControl tabControl = sender as TabControl;
            // Pages are taken by position, so the attributes page must stay first and the versions
            // page second.
            TabPage tabPage1 = tabControl.TabPages[ 0 ];
            TabPage tabPage2 = tabControl.TabPages[ 1 ];

            switch( tabControl.SelectedIndex )
            {
                case 0: // Атрибуты
                    if( tabPage1.Tag == null )
                    {
                        tabPage1.Tag = true;
                        GetAttributes( tabPage1, 0 );
                    }
                    break;
                case 1: // История
                    if( tabPage2.Tag == null )
                    {
                        tabPage2.Tag = true;

                        // The versions request runs off the UI thread; its reply is
                        // percent-decoded XML.
                        Task<string> versionsTask = Task.Factory.StartNew( new Func<string>( () =>
                        {
                            NamedPipeClientStream ncs = null;
                            try
                            {
                                ncs = new NamedPipeClientStream( ".", "lannerenPipe", PipeDirection.InOut );
                                ncs.Connect( _TIMEOUT );
                                string message = null;
                                using( StreamWriter sw = new StreamWriter( ncs, Encoding.UTF8, ncs.InBufferSize, true ) { AutoFlush = true } )
                                using( StreamReader sr = new StreamReader( ncs, Encoding.UTF8, false, ncs.OutBufferSize, true ) )
                                {
                                    sw.WriteLine( "<data><command>getversions</command>" + "<path>" + SecurityElement.Escape( _path ) + "</path></data>" );
                                    message = Uri.UnescapeDataString( sr.ReadLine() );
                                }
                                return message;
                            }
                            catch( Exception ex )
                            {
                                this.InvokeIfRequired( () => CreateErrorControl( "Ошибка при получении версий. " + ex.GetType().Name + ". " + ex.Message + " " + ex.StackTrace ) );
                                return null;
                            }
                            finally
                            {
                                ncs?.Dispose();
                            }
                        } ) );

                        versionsTask.ConfigureAwait( false );
                        // A faulted task puts the error on the placeholder label in red; a reply
                        // that is not valid XML does the same from inside the UI callback, and the
                        // tab then gets no grid.
                        versionsTask.ContinueWith( versionsTask =>
                        {
                            if( versionsTask.IsFaulted )
                            {
                                this.InvokeIfRequired( () =>
                                {
                                    Label errorLabel = tabPage2.Controls[ 0 ] as Label;
                                    errorLabel.Text = "Не удалось загрузить версии. " + versionsTask.Exception.Message;
                                    errorLabel.ForeColor = Color.Red;
                                } );
                                return;
                            }

                            // Parsing and building the grid happen in one UI callback because the
                            // grid, its rows and the placeholder label are all controls.
                            this.InvokeIfRequired( () =>
                            {
                                Label label = tabPage2.Controls[ 0 ] as Label;
                                string versionsXml = versionsTask.Result;
                                XmlDocument versionsDoc = new XmlDocument { XmlResolver = null };
                                try
                                {
                                    versionsDoc.LoadXml( versionsXml );
                                }
                                catch( Exception ex )
                                {
                                    label.Text = "Не удалось отобразить версии: неверные данные. " + ex.Message;
                                    label.ForeColor = Color.Red;
                                    return;
                                }

                                tabPage2.Controls.Remove( label );
                                label.Dispose();

                                // Seven columns: four visible ones for creation date, user, size
                                // and comment, and three hidden ones named Guid, ParentGuid and
                                // IsActive that the context menu reads by name.
                                DataGridView dgv = new DataGridView
                                {
                                    AllowUserToAddRows = false,
                                    AllowUserToDeleteRows = false,
                                    AllowUserToOrderColumns = false,
                                    AllowUserToResizeColumns = true,
                                    AllowUserToResizeRows = false,
                                    SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                                    AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells,
                                    Dock = DockStyle.Fill,
                                    MultiSelect = false,
                                    ReadOnly = true,
                                    ShowEditingIcon = false,
                                    ColumnCount = 7,
                                    RowHeadersVisible = false,
                                    ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize,
                                    ScrollBars = ScrollBars.Both,
                                    TabIndex = 0
                                };

                                dgv.Columns[ 0 ].HeaderText = "Дата создания";
                                dgv.Columns[ 1 ].HeaderText = "Пользователь";
                                dgv.Columns[ 2 ].HeaderText = "Размер";
                                dgv.Columns[ 3 ].HeaderText = "Комментарий";
                                dgv.Columns[ 4 ].Name = "Guid";
                                dgv.Columns[ 4 ].Visible = false;
                                dgv.Columns[ 5 ].Name = "ParentGuid";
                                dgv.Columns[ 5 ].Visible = false;
                                dgv.Columns[ 6 ].Name = "IsActive";
                                dgv.Columns[ 6 ].Visible = false;

                                tabPage2.Disposed += ( s, e ) => { if( dgv != null && !dgv.Disposing && !dgv.IsDisposed ) dgv.Dispose(); };

                                // The reply needs a permissions element under its first node; a
                                // missing allowrestoring inside it counts as false.
                                _isAllowedRestoring = Convert.ToBoolean( versionsDoc.FirstChild.SelectSingleNode( "permissions" ).SelectSingleNode( "allowrestoring" )?.InnerText ?? "false" );

                                // Layout is suspended while rows are added so the grid is laid out
                                // once at the end.
                                dgv.SuspendLayout();
                                // Each child of the versions element is a candidate row.
                                foreach( XmlNode node in versionsDoc.FirstChild.SelectSingleNode( "versions" ).ChildNodes )
                                {
                                    string guid = node.SelectSingleNode( "guid" )?.InnerText;
                                    string parentGuid = node.SelectSingleNode( "parent_guid" )?.InnerText;
                                    string nodeDate = node.SelectSingleNode( "date" )?.InnerText;
                                    string nodeLength = node.SelectSingleNode( "length" )?.InnerText;
                                    string nodeUser = node.SelectSingleNode( "user" )?.InnerText;
                                    string nodeComment = node.SelectSingleNode( "comment" )?.InnerText;
                                    string nodeActive = node.SelectSingleNode( "active" )?.InnerText;
                                    // A version is shown only if guid, parent_guid, user and
                                    // active are present and non-empty, date and length parse as
                                    // 64-bit integers and active parses as a boolean; comment may
                                    // be missing. Nodes failing any test are skipped without a
                                    // message.
                                    if( !string.IsNullOrEmpty( guid ) && !string.IsNullOrEmpty( parentGuid ) && !string.IsNullOrEmpty( nodeDate ) && long.TryParse( nodeDate, out long dateTicks ) && !string.IsNullOrEmpty( nodeLength ) && long.TryParse( nodeLength, out long length ) && !string.IsNullOrEmpty( nodeUser ) && !string.IsNullOrEmpty( nodeActive ) && bool.TryParse( nodeActive, out bool isActive ) )
                                    {
                                        // The date value is DateTime ticks taken as UTC and shown
                                        // in local time.
                                        DateTime dt = new DateTime( dateTicks, DateTimeKind.Utc ).ToLocalTime();
                                        // Values follow the column order defined above; isActive
                                        // goes into the hidden IsActive cell as a bool.
                                        dgv.Rows.Add( dt.ToString( _DATETIME_FORMAT ), nodeUser, length.ToSizeString( true ), nodeComment, guid, parentGuid, isActive );
                                    }
                                }
                                dgv.ResumeLayout();

                                ContextMenuStrip cms = new ContextMenuStrip();
                                // The menu opens only when exactly one row is selected. Restore,
                                // the second item, is enabled only for a version that is not
                                // active and only when the last versions reply allowed restoring;
                                // the order in which the items are added below must match index 1
                                // used here.
                                cms.Opening += ( ss, ee ) =>
                                {
                                    if( dgv.SelectedRows.Count != 1 )
                                    {
                                        ee.Cancel = true;
                                        return;
                                    }

                                    int rowIndex = dgv.SelectedRows[ 0 ].Index;
                                    bool isActive = Convert.ToBoolean( dgv.Rows[ rowIndex ].Cells[ "IsActive" ].Value );
                                    cms.Items[ 1 ].Enabled = !isActive && _isAllowedRestoring;
                                };

                                // View spins the tab icon, locks the grid and asks the server to
                                // open the chosen version; the server answers with a status code.
                                cms.Items.Add( "Просмотр", Properties.Resources.Watch ).Click += ( ss, ee ) =>
                                {
                                    if( dgv.SelectedRows.Count != 1 )
                                        return;

                                    // The timer's Tag holds the current spinner frame, starting at
                                    // 0.
                                    Timer timer = new Timer
                                    {
                                        Interval = _TIMER_INTERVAL,
                                        Tag = 0
                                    };
                                    // Each tick advances the frame and wraps after 17, so frames
                                    // run 1, 2, …, 17, 0, 1 over the 18 spinner images; once the
                                    // sheet is closed the tick stops and disposes its own timer
                                    // instead.
                                    timer.Tick += ( sss, eee ) =>
                                    {
                                        if( _cts.IsCancellationRequested )
                                        {
                                            timer.Stop();
                                            timer.Dispose();
                                            return;
                                        }

                                        int index = (int)timer.Tag;
                                        index++;
                                        if( index > 17 )
                                            index = 0;

                                        timer.Tag = index;
                                        tabPage2.ImageIndex = index;
                                    };
                                    timer.Start();

                                    // The grid stays disabled until the reply arrives so the
                                    // selection cannot change mid-request.
                                    dgv.Enabled = false;

                                    // rowIndex1 is the selected version; rowIndex2 becomes the row
                                    // with the earliest date, found by parsing each row's
                                    // displayed date back with the same format.
                                    int rowIndex1 = dgv.SelectedRows[ 0 ].Index;
                                    int rowIndex2 = -1;
                                    DateTime mindt = DateTime.MaxValue;
                                    for( int i = 0; i < dgv.Rows.Count; i++ )
                                    {
                                        DateTime dt = DateTime.ParseExact( dgv.Rows[ i ].Cells[ 0 ].Value.ToString(), _DATETIME_FORMAT, null );
                                        // Strict less-than keeps the first of equal dates, so of
                                        // two versions made in the same second the upper row wins.
                                        if( dt.Ticks < mindt.Ticks )
                                        {
                                            mindt = dt;
                                            rowIndex2 = i;
                                        }
                                    }

                                    bool isActive = Convert.ToBoolean( dgv.Rows[ rowIndex1 ].Cells[ "IsActive" ].Value );
                                    // Example with rows A (active), B and C, C being the earliest:
                                    // selecting A sends C's guid with active and delete both true;
                                    // selecting B sends B's guid with delete false; selecting C
                                    // sends C's guid with delete true. parent_guid is read from
                                    // the selected row in every case.
                                    bool deleteIfExists = isActive || rowIndex1 == rowIndex2;
                                    var guid = isActive ? dgv.Rows[ rowIndex2 ].Cells[ "Guid" ].Value.ToString() : dgv.Rows[ rowIndex1 ].Cells[ "Guid" ].Value.ToString();
                                    string parentGuid = dgv.Rows[ rowIndex1 ].Cells[ "ParentGuid" ].Value.ToString();

                                    // The token only keeps the request from starting when the
                                    // sheet is already closed; a request that is already running
                                    // does not check it.
                                    Task<string> watchVersionTask = Task.Factory.StartNew( () =>
                                    {
                                        NamedPipeClientStream ncs = null;
                                        try
                                        {
                                            ncs = new NamedPipeClientStream( ".", "lannerenPipe", PipeDirection.InOut );
                                            ncs.Connect( _TIMEOUT );
                                            string message = null;
                                            using( StreamWriter sw = new StreamWriter( ncs, Encoding.UTF8, ncs.InBufferSize, true ) { AutoFlush = true } )
                                            using( StreamReader sr = new StreamReader( ncs, Encoding.UTF8, false, ncs.OutBufferSize, true ) )
                                            {
                                                // The two booleans are formatted by interpolation,
                                                // giving True or False.
                                                sw.WriteLine( $"<data><command>watchversion</command><path>{SecurityElement.Escape( _path )}</path><guid>{guid}</guid><parent_guid>{parentGuid}</parent_guid><active>{isActive}</active><delete>{deleteIfExists}</delete></data>" );
                                                // This reply is a bare status code and is not
                                                // percent-decoded.
                                                message = sr.ReadLine();
                                            }
                                            return message;
                                        }
                                        catch( Exception ex )
                                        {
                                            this.InvokeIfRequired( () => CreateErrorControl( "Ошибка при выполнении команды Просмотр. " + ex.GetType().Name + ". " + ex.Message + " " + ex.StackTrace ) );
                                            return null;
                                        }
                                        finally
                                        {
                                            ncs?.Dispose();
                                        }
                                    }, _cts.Token );

                                    watchVersionTask.ConfigureAwait( false );
                                    // After the sheet is closed the continuation returns at once
                                    // and the timer stops itself on its next tick. Otherwise the
                                    // spinner is stopped, the tab gets icon 19 back and the grid
                                    // is re-enabled before the result is examined.
                                    watchVersionTask.ContinueWith( watchVersionTask =>
                                    {
                                        if( !_cts.IsCancellationRequested )
                                        {
                                            this.InvokeIfRequired( () =>
                                            {
                                                timer.Stop();
                                                timer.Dispose();
                                                tabPage2.ImageIndex = 19;
                                                dgv.Enabled = true;
                                            } );
                                        }
                                        else
                                        {
                                            return;
                                        }

                                        if( watchVersionTask.IsFaulted )
                                        {
                                            this.InvokeIfRequired( () => CreateErrorControl( "Ошибка при выполнении команды Просмотр. " + watchVersionTask.Exception.Message ) );
                                            return;
                                        }

                                        string result = watchVersionTask.Result;

                                        // Status 0 means nothing more to do; 1 and 2 replace the
                                        // page with an error label; any other value, including
                                        // null after a failed request, is ignored.
                                        if( result == "0" )
                                        {
                                            return;
                                        }

                                        if( result == "1" )
                                        {
                                            this.InvokeIfRequired( () => CreateErrorControl( "Не удалось просмотреть файл, т.к. файл не найден" ) );
                                            return;
                                        }

                                        if( result == "2" )
                                        {
                                            this.InvokeIfRequired( () => CreateErrorControl( "Не удалось открыть файл на просмотр" ) );
                                            return;
                                        }
                                    } );
                                };

                                // Restore sends the selected version's guid, reports a non-zero
                                // status in a message box, then reloads the versions so the grid
                                // shows the new state; the spinner keeps running until that reload
                                // finishes.
                                cms.Items.Add( "Восстановить", Properties.Resources.Restore ).Click += ( ss, ee ) =>
                                {
                                    if( dgv.SelectedRows.Count != 1 )
                                        return;

                                    Timer timer = new Timer
                                    {
                                        Interval = _TIMER_INTERVAL,
                                        Tag = 0
                                    };
                                    timer.Tick += ( sss, eee ) =>
                                    {
                                        if( _cts.IsCancellationRequested )
                                        {
                                            timer.Stop();
                                            timer.Dispose();
                                            return;
                                        }

                                        int index = (int)timer.Tag;
                                        index++;
                                        if( index > 17 )
                                            index = 0;

                                        timer.Tag = index;
                                        tabPage2.ImageIndex = index;
                                    };
                                    timer.Start();

                                    dgv.Enabled = false;

                                    int rowIndex = dgv.SelectedRows[ 0 ].Index;

                                    // Only the selected row's guid is sent; the menu item can be
                                    // clicked only when the Opening handler enabled it for an
                                    // inactive version.
                                    string guid = dgv.Rows[ rowIndex ].Cells[ "Guid" ].Value.ToString();

                                    Task<string> restoreVersionTask = Task.Factory.StartNew( () =>
                                    {
                                        NamedPipeClientStream ncs = null;
                                        try
                                        {
                                            ncs = new NamedPipeClientStream( ".", "lannerenPipe", PipeDirection.InOut );
                                            ncs.Connect( _TIMEOUT );
                                            string message = null;
                                            using( StreamWriter sw = new StreamWriter( ncs, Encoding.UTF8, ncs.InBufferSize, true ) { AutoFlush = true } )
                                            using( StreamReader sr = new StreamReader( ncs, Encoding.UTF8, false, ncs.OutBufferSize, true ) )
                                            {
                                                sw.WriteLine( $"<data><command>restoreversion</command><path>{SecurityElement.Escape( _path )}</path><guid>{guid}</guid></data>" );
                                                message = sr.ReadLine();
                                            }
                                            return message;
                                        }
                                        catch( Exception ex )
                                        {
                                            this.InvokeIfRequired( () => CreateErrorControl( "Ошибка при выполнении команды Восстановить. " + ex.Message ) );
                                            return null;
                                        }
                                        finally
                                        {
                                            ncs?.Dispose();
                                        }
                                    }, _cts.Token );

                                    restoreVersionTask.ConfigureAwait( false );
                                    restoreVersionTask.ContinueWith( restoreVersionTask =>
                                    {
                                        // After the sheet is closed nothing more is done, not even
                                        // the reload.
                                        if( _cts.IsCancellationRequested )
                                        {
                                            return;
                                        }

                                        // A faulted request first restores the spinner, icon and
                                        // grid state, then replaces the page with an error label.
                                        if( restoreVersionTask.IsFaulted )
                                        {
                                            this.InvokeIfRequired( () =>
                                            {
                                                timer.Stop();
                                                timer.Dispose();
                                                tabPage2.ImageIndex = 19;
                                                dgv.Enabled = true;
                                                CreateErrorControl( "Ошибка при выполнении команды Восстановить. " + restoreVersionTask.Exception.Message );
                                            } );
                                            return;
                                        }

                                        string result = restoreVersionTask.Result;

                                        // Codes -5, -4, -2 and -1 are shown with their number; -3
                                        // says the item is not locked by the current user; 1, 2
                                        // and 3 say the item, the target version or the target
                                        // file was not found. Other non-zero codes show nothing,
                                        // and in every case, success included, the versions are
                                        // reloaded next.
                                        if( result != "0" )
                                        {
                                            switch( result )
                                            {
                                                case "-5":
                                                case "-4":
                                                case "-2":
                                                case "-1":
                                                    this.InvokeIfRequired( () => MessageBox.Show( "Не удалось восстановить версию файла: код ошибки " + result, "lanneren", MessageBoxButtons.OK, MessageBoxIcon.Exclamation ) );
                                                    break;

                                                case "-3":
                                                    this.InvokeIfRequired( () => MessageBox.Show( "Не удалось восстановить версию файла: объект не заблокирован текущим пользователем", "lanneren", MessageBoxButtons.OK, MessageBoxIcon.Exclamation ) );
                                                    break;

                                                case "1":
                                                    this.InvokeIfRequired( () => MessageBox.Show( "Не удалось восстановить версию файла: объект не найден", "lanneren", MessageBoxButtons.OK, MessageBoxIcon.Exclamation ) );
                                                    break;

                                                case "2":
                                                    this.InvokeIfRequired( () => MessageBox.Show( "Не удалось восстановить версию файла: целевая версия объекта не найдена", "lanneren", MessageBoxButtons.OK, MessageBoxIcon.Exclamation ) );
                                                    break;

                                                case "3":
                                                    this.InvokeIfRequired( () => MessageBox.Show( "Не удалось восстановить версию файла: целевой файл не найден", "lanneren", MessageBoxButtons.OK, MessageBoxIcon.Exclamation ) );
                                                    break;
                                            }
                                        }

                                        // The same getversions command as the first load, sent
                                        // again so the grid reflects the restore.
                                        Task<string> refreshedVersionsTask = Task.Factory.StartNew( () =>
                                        {
                                            NamedPipeClientStream ncs2 = null;
                                            try
                                            {
                                                ncs2 = new NamedPipeClientStream( ".", "lannerenPipe", PipeDirection.InOut );
                                                ncs2.Connect( _TIMEOUT );
                                                string message = null;
                                                using( StreamWriter sw = new StreamWriter( ncs2, Encoding.UTF8, ncs2.InBufferSize, true ) { AutoFlush = true } )
                                                using( StreamReader sr = new StreamReader( ncs2, Encoding.UTF8, false, ncs2.OutBufferSize, true ) )
                                                {
                                                    sw.WriteLine( "<data><command>getversions</command>" + "<path>" + SecurityElement.Escape( _path ) + "</path></data>" );
                                                    message = Uri.UnescapeDataString( sr.ReadLine() );
                                                }
                                                return message;
                                            }
                                            catch( Exception ex )
                                            {
                                                this.InvokeIfRequired( () => CreateErrorControl( "Ошибка при получении версий. " + ex.GetType().Name + ". " + ex.Message + " " + ex.StackTrace ) );
                                                return null;
                                            }
                                            finally
                                            {
                                                ncs2?.Dispose();
                                            }
                                        } );

                                        refreshedVersionsTask.ConfigureAwait( false );
                                        refreshedVersionsTask.ContinueWith( refreshedVersionsTask =>
                                        {
                                            // A failed reload restores the spinner, icon and grid
                                            // state before the error page replaces everything.
                                            if( refreshedVersionsTask.IsFaulted )
                                            {
                                                this.InvokeIfRequired( () =>
                                                {
                                                    timer.Stop();
                                                    timer.Dispose();
                                                    tabPage2.ImageIndex = 19;
                                                    dgv.Enabled = true;

                                                    CreateErrorControl( "Ошибка при получении версий. " + refreshedVersionsTask.Exception.Message );
                                                } );
                                                return;
                                            }

                                            // Rows are cleared before the reply is parsed, so if
                                            // parsing fails the grid is left empty behind the
                                            // error page.
                                            this.InvokeIfRequired( () =>
                                            {
                                                dgv.Rows.Clear();
                                            } );

                                            // This continuation runs off the UI thread, so the XML
                                            // is parsed here and only the grid update is
                                            // marshalled.
                                            string refreshedVersionsXml = refreshedVersionsTask.Result;
                                            XmlDocument refreshedVersionsDoc = new XmlDocument { XmlResolver = null };
                                            try
                                            {
                                                refreshedVersionsDoc.LoadXml( refreshedVersionsXml );
                                            }
                                            catch( Exception ex )
                                            {
                                                this.InvokeIfRequired( () =>
                                                {
                                                    timer.Stop();
                                                    timer.Dispose();
                                                    tabPage2.ImageIndex = 19;
                                                    dgv.Enabled = true;

                                                    CreateErrorControl( "Не удалось отобразить версии: неверные данные. " + ex.Message );
                                                } );
                                                return;
                                            }

                                            // The permission is refreshed from the new reply
                                            // before the rows are rebuilt, so the next menu
                                            // opening uses the current value.
                                            _isAllowedRestoring = Convert.ToBoolean( refreshedVersionsDoc.FirstChild.SelectSingleNode( "permissions" ).SelectSingleNode( "allowrestoring" )?.InnerText ?? "false" );

                                            this.InvokeIfRequired( () =>
                                            {
                                                // Rows are rebuilt with the same filter and format
                                                // as the first load; the spinner is stopped only
                                                // after every row is added.
                                                dgv.SuspendLayout();
                                                foreach( XmlNode node in refreshedVersionsDoc.FirstChild.SelectSingleNode( "versions" ).ChildNodes )
                                                {
                                                    string guid = node.SelectSingleNode( "guid" )?.InnerText;
                                                    string parentGuid = node.SelectSingleNode( "parent_guid" )?.InnerText;
                                                    string nodeDate = node.SelectSingleNode( "date" )?.InnerText;
                                                    string nodeLength = node.SelectSingleNode( "length" )?.InnerText;
                                                    string nodeUser = node.SelectSingleNode( "user" )?.InnerText;
                                                    string nodeComment = node.SelectSingleNode( "comment" )?.InnerText;
                                                    string nodeActive = node.SelectSingleNode( "active" )?.InnerText;
                                                    if( !string.IsNullOrEmpty( guid ) && !string.IsNullOrEmpty( parentGuid ) && !string.IsNullOrEmpty( nodeDate ) && long.TryParse( nodeDate, out long dateTicks ) && !string.IsNullOrEmpty( nodeLength ) && long.TryParse( nodeLength, out long length ) && !string.IsNullOrEmpty( nodeUser ) && !string.IsNullOrEmpty( nodeActive ) && bool.TryParse( nodeActive, out bool isActive ) )
                                                    {
                                                        DateTime dt = new DateTime( dateTicks, DateTimeKind.Utc ).ToLocalTime();
                                                        dgv.Rows.Add( dt.ToString( _DATETIME_FORMAT ), nodeUser, length.ToSizeString( true ), nodeComment, guid, parentGuid, isActive );
                                                    }
                                                }
                                                dgv.ResumeLayout();

                                                timer.Stop();
                                                timer.Dispose();
                                                tabPage2.ImageIndex = 19;
                                                dgv.Enabled = true;
                                            } );
                                        } );
                                    } );
                                };

                                // Right-button down selects the cell under the cursor, which with
                                // full-row selection selects its whole row, so the menu acts on
                                // the row clicked; a click outside any cell clears the selection
                                // so the menu will not open.
                                dgv.MouseDown += ( ss, ee ) =>
                                {
                                    if( ee.Button != MouseButtons.Right )
                                        return;

                                    DataGridView.HitTestInfo hit = dgv.HitTest( ee.X, ee.Y );
                                    if( hit == null || hit.RowIndex < 0 || hit.ColumnIndex < 0 )
                                    {
                                        dgv.ClearSelection();
                                        return;
                                    }

                                    dgv.Rows[ hit.RowIndex ].Cells[ hit.ColumnIndex ].Selected = true;
                                };

                                // The menu appears on right-button release over a cell, at the
                                // cursor position within the grid.
                                dgv.MouseUp += ( ss, ee ) =>
                                {
                                    if( ee.Button != MouseButtons.Right )
                                        return;

                                    DataGridView.HitTestInfo hit = dgv.HitTest( ee.X, ee.Y );
                                    if( hit == null || hit.RowIndex < 0 || hit.ColumnIndex < 0 )
                                        return;

                                    cms.Show( dgv, ee.Location );
                                };

                                tabPage2.Controls.Add( dgv );
                            } );
                        } );
                    }
                    break;
            }
        }

        /// <summary>
        /// Close, OK and Cancel each cancel the shared token before calling the base; that stops
        /// spinner timers and the view and restore continuations, while other pending requests
        /// still run to their end.
        /// </summary>
        protected override void OnPropertySheetClose()
        {
            _cts.Cancel();
            base.OnPropertySheetClose();
        }

        protected override void OnPropertySheetOK()
        {
            _cts.Cancel();
            base.OnPropertySheetOK();
        }

        protected override void OnPropertySheetCancel()
        {
            _cts.Cancel();
            base.OnPropertySheetCancel();
        }

        #endregion

        #region common methods

        /// <summary>
        /// Fetches the item's attributes and shows them in a two-column grid inside parent. When
        /// parent's first control is a Label it is taken as a placeholder: a fault is written on it
        /// and it is removed before the grid is added; otherwise a fault replaces the page. A
        /// tabIndex above zero brings the grid to the front so it fills the space left by
        /// top-docked controls.
        /// </summary>
        private void GetAttributes( Control parent, int tabIndex )
        {
            Task<string> attributesTask = Task.Factory.StartNew( () =>
            {
                NamedPipeClientStream ncs = null;
                try
                {
                    ncs = new NamedPipeClientStream( ".", "lannerenPipe", PipeDirection.InOut );
                    ncs.Connect( _TIMEOUT );
                    string message = null;
                    using( StreamWriter sw = new StreamWriter( ncs, Encoding.UTF8, ncs.InBufferSize, true ) { AutoFlush = true } )
                    using( StreamReader sr = new StreamReader( ncs, Encoding.UTF8, false, ncs.OutBufferSize, true ) )
                    {
                        // The reply to getattributes is percent-decoded like the other data
                        // replies.
                        sw.WriteLine( "<data><command>getattributes</command><path>" + SecurityElement.Escape( _path ) + "</path></data>" );
                        message = Uri.UnescapeDataString( sr.ReadLine() );
                    }
                    return message;
                }
                catch( Exception ex )
                {
                    this.InvokeIfRequired( () => CreateErrorControl( "Ошибка при получении атрибутов. " + ex.GetType().Name + ". " + ex.Message + " " + ex.StackTrace ) );
                    return null;
                }
                finally
                {
                    ncs?.Dispose();
                }
            } );
            attributesTask.ConfigureAwait( false );

            attributesTask.ContinueWith( attributesTask =>
            {
                // On a faulted task the message goes in red on the placeholder label when there is
                // one; without it the whole page is replaced.
                if( attributesTask.IsFaulted )
                {
                    this.InvokeIfRequired( () =>
                    {
                        if( parent.Controls[ 0 ] is Label label )
                        {
                            label.Text = "Не удалось загрузить атрибуты. " + attributesTask.Exception.Message;
                            label.ForeColor = Color.Red;
                        }
                        else
                        {
                            CreateErrorControl( "Не удалось загрузить атрибуты. " + attributesTask.Exception.Message );
                        }
                    } );
                    return;
                }

                // A null result means the request already replaced the page with an error label.
                if( attributesTask.Result == null )
                    return;

                this.InvokeIfRequired( () =>
                {
                    if( parent.Controls[ 0 ] is Label label )
                    {
                        parent.Controls.Remove( label );
                        label.Dispose();
                    }

                    DataGridView dgv = new DataGridView
                    {
                        AllowUserToAddRows = false,
                        AllowUserToDeleteRows = false,
                        AllowUserToOrderColumns = false,
                        AllowUserToResizeColumns = true,
                        AllowUserToResizeRows = false,
                        SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                        AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
                        Dock = DockStyle.Fill,
                        MultiSelect = false,
                        ReadOnly = true,
                        ShowEditingIcon = false,
                        ColumnCount = 2,
                        RowHeadersVisible = false,
                        ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize,
                        TabIndex = tabIndex
                    };

                    dgv.Columns[ 0 ].HeaderText = "Атрибут";
                    dgv.Columns[ 1 ].HeaderText = "Значение";

                    parent.Disposed += ( s, e ) => { if( dgv != null && !dgv.Disposing && !dgv.IsDisposed ) dgv.Dispose(); };

                    string message = attributesTask.Result;
                    char space = '\u00A0';
                    foreach( var line in message.Split( '\n' ) )
                    {
                        // Anything after a second no-break space on a line is dropped, and a line
                        // with an empty key, such as a trailing empty line, adds no row.
                        string[] items = line.Split( space );
                        string key = items.Length > 0 ? items[ 0 ] : string.Empty;
                        string value = items.Length > 1 ? items[ 1 ] : string.Empty;
                        if( !string.IsNullOrEmpty( key ) )
                            dgv.Rows.Add( key, value );
                    }

                    parent.Controls.Add( dgv );

                    // Inside a tab page the grid is the only control, so only the page-level case
                    // with index 2 needs it moved to the front.
                    if( tabIndex > 0 )
                        dgv.BringToFront();
                } );
            } );
        }

        /// <summary>
        /// Replaces everything on the page with one red, left-aligned label showing text. Each
        /// top-level control is torn down with DisposeControl, and the loop repeats until the page
        /// has no children left.
        /// </summary>
        private void CreateErrorControl( string text )
        {
            while( HasChildren )
            {
                Control parent = Controls[ 0 ];
                DisposeControl( parent );
                Controls.Remove( parent );
            }

            Label label = new Label
            {
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleLeft,
                ForeColor = Color.Red
            };
            label.Text = text;

            Controls.Add( label );
            // The label is disposed with the page unless it was already disposed.
            Disposed += ( s, e ) => { if( label != null && !label.Disposing && !label.IsDisposed ) label.Dispose(); };

            // Depth-first teardown: any child that has children of its own is emptied first, then
            // each child is removed and disposed, and parent is disposed last.
            void DisposeControl( Control parent )
            {
                while( parent.HasChildren )
                {
                    Control child = parent.Controls[ 0 ];
                    if( child.HasChildren )
                    {
                        DisposeControl( child );
                    }

                    parent.Controls.Remove( child );
                    child.Dispose();
                }

                parent.Dispose();
            }
        }

        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            // components is disposed only when set; the controls built at runtime are released
            // through the Disposed handlers registered above and the base disposal.
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code

        /// <summary>
        /// The container for the various components.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            AutoScaleDimensions = new SizeF( 6F, 13F );
            AutoScaleMode = AutoScaleMode.Font;
            Name = "AttributesPropertyPage";
            Padding = new Padding( 3 );
            ResumeLayout( false );
        }

        #endregion

        /// <summary>
        /// Signature of the logging callback the constructor takes: one message string and no
        /// result.
        /// </summary>
        public delegate void Log( string msg );
    }
}

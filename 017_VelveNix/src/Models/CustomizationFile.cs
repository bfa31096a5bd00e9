/*
 * Builds one customization model from a set of parsed configuration files. The file-list
 * constructor hands the whole list to each menu, toolbar, status bar, tool and accelerator
 * collection so each reads it itself. It then gathers the RolloverTooltips and MouseProf sections
 * across all files into quick objects and object actions. Sections and entries are matched by name
 * ignoring case, so entries of the same name from several files merge into one object. Everything
 * is exposed through read-only properties over collections created once in the parameterless
 * constructor.
 */
using VelveNix.Cfg;
using VelveNix.Models.CFG.Accelerators;
using VelveNix.Models.CFG.Menus;
using VelveNix.Models.CFG.Toolbars;
using VelveNix.Models.CFG.Tools;
using VelveNix.Models.ObjectActions;
using VelveNix.Models.QuickObjects;
using VelveNix.Models.Statusbar;
using VelveNix.Models.Tools;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace VelveNix.Models
{
    class CustomizationFile
    {
        private readonly List<ConfigurationFile> _files;
        private readonly ToolCollection _toolCollection;
        private readonly ObservableCollection<Category> _categories;
        private readonly MainMenuCollection _mainMenuCollection;
        private readonly ContextMenuCollection _contextMenuCollection;
        private readonly ToolbarCollection _toolbarCollection;
        private readonly Statusbar.Statusbar _statusbar;
        private readonly AcceleratorCollection _acceleratorCollection;
        private readonly ObservableCollection<QuickObject> _rolloverTooltips;
        private readonly ObservableCollection<QuickObject> _quickProperties;
        private readonly ObservableCollection<ObjectAction> _objectActions;
        private readonly ObservableCollection<CustomizationFile> _includes;

        /// <summary>
        /// Creates every collection empty, so the properties never return null; _files stays null
        /// here, so FileNames needs the file-list constructor.
        /// </summary>
        public CustomizationFile()
        {
            _toolCollection = new ToolCollection();
            _categories = new ObservableCollection<Category>();
            _mainMenuCollection = new MainMenuCollection();
            _contextMenuCollection = new ContextMenuCollection();
            _toolbarCollection = new ToolbarCollection();
            _statusbar = new Statusbar.Statusbar();
            _acceleratorCollection = new AcceleratorCollection();
            _rolloverTooltips = new ObservableCollection<QuickObject>();
            _quickProperties = new ObservableCollection<QuickObject>();
            _objectActions = new ObservableCollection<ObjectAction>();
            _includes = new ObservableCollection<CustomizationFile>();
        }

        /// <summary>
        /// Chains to the parameterless constructor first so the collections exist before they are
        /// filled.
        /// </summary>
        public CustomizationFile(List<ConfigurationFile> files)
            : this()
        {
            _files = files;

            // Top-level sections of all files keyed by name ignoring case; e.g. a RolloverTooltips
            // section in two files gives one key holding both sections in file order.
            var sectionsByName = files.SelectMany(x => x.Root.Children)
                                      .GroupBy(x => x.Name, System.StringComparer.OrdinalIgnoreCase)
                                      .ToDictionary(x => x.Key, x => x.ToList(), System.StringComparer.OrdinalIgnoreCase);

            // Each collection receives the full file list and does its own lookup; nothing from
            // sectionsByName is passed to them.
            _mainMenuCollection.Refresh(files);
            _contextMenuCollection.Refresh(files);
            _statusbar.Refresh(files);
            _toolbarCollection.Refresh(files);
            _toolCollection.Refresh(files);
            _acceleratorCollection.Refresh(files);

            if (sectionsByName.ContainsKey("RolloverTooltips"))
            {
                // Children of every RolloverTooltips section are grouped by name, so an entry
                // named in two files yields one QuickObject built from both copies rather than two
                // objects.
                var rolloverElements = sectionsByName["RolloverTooltips"].SelectMany(x => x.Children)
                                                                            .GroupBy(x => x.Name, System.StringComparer.OrdinalIgnoreCase)
                                                                            .ToDictionary(x => x.Key, x => x.ToList(), System.StringComparer.OrdinalIgnoreCase);

                foreach (var rl in rolloverElements)
                {
                    QuickObject quickObject = new QuickObject(rl.Value);
                    _rolloverTooltips.Add(quickObject);
                }
            }

            if (sectionsByName.ContainsKey("MouseProf"))
            {
                // Each MouseProf section must contain an ObjectActions child, as First throws
                // InvalidOperationException otherwise; those children are then grouped by name
                // like the tooltips.
                var objectActions = sectionsByName["MouseProf"].SelectMany(x => x.Children.First(y => string.Equals(y.Name, "ObjectActions", System.StringComparison.OrdinalIgnoreCase)).Children)
                                                               .GroupBy(x => x.Name, System.StringComparer.OrdinalIgnoreCase)
                                                               .ToDictionary(x => x.Key, x => x.ToList(), System.StringComparer.OrdinalIgnoreCase);

                foreach (var oa in objectActions)
                {
                    ObjectAction objectAction = new ObjectAction(oa.Value);
                    _objectActions.Add(objectAction);
                }
            }
        }

        /// <summary>
        /// Names only, without directories, in the order of the list given to the constructor.
        /// </summary>
        public List<string> FileNames
        {
            get
            {
                return _files.Select(x => Path.GetFileName(x.FileName)).ToList();
            }
        }
        public ToolCollection ToolCollection
        {
            get { return _toolCollection; }
        }
        public ObservableCollection<Category> Categories
        {
            get { return _categories; }
        }
        public MainMenuCollection MainMenuCollection
        {
            get { return _mainMenuCollection; }
        }
        public ContextMenuCollection ContextMenuCollection
        {
            get { return _contextMenuCollection; }
        }
        public ToolbarCollection ToolbarCollection
        {
            get { return _toolbarCollection; }
        }
        public Statusbar.Statusbar Statusbar
        {
            get { return _statusbar; }
        }
        public AcceleratorCollection AcceleratorCollection
        {
            get { return _acceleratorCollection; }
        }
        public ObservableCollection<QuickObject> RolloverTooltips
        {
            get { return _rolloverTooltips; }
        }
        public ObservableCollection<QuickObject> QuickProperties
        {
            get { return _quickProperties ; }
        }
        public ObservableCollection<ObjectAction> ObjectActions
        {
            get { return _objectActions ; }
        }

        [System.Obsolete]
        public ObservableCollection<CustomizationFile> Includes
        {
            get { return _includes; }
        }

        [System.Obsolete]
        public List<CustomizationFile> AllFiles
        {
            get
            {
                // The current file comes first, followed by the entries of Includes in their
                // order.
                List<CustomizationFile> files = new List<CustomizationFile> { this };
                files.AddRange(Includes);
                return files;
            }
        }
    }
}

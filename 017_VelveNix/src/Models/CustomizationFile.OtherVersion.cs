/*
 * Builds one combined customization model from several loaded configuration files. The list
 * constructor first creates every empty collection through the parameterless constructor. It then
 * gives the whole file list to the menu, toolbar, status bar, tool and accelerator collections,
 * each of which refreshes itself from it. Rollover tooltips and object actions are built here: the
 * top-level sections of all files are grouped by name, ignoring case, so that same-named entries
 * from different files merge into one model object. The results are exposed through read-only
 * properties.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using VelveNix.Cfg;
using VelveNix.Models.CFG.Accelerators;
using VelveNix.Models.CFG.Menus;
using VelveNix.Models.CFG.Toolbars;
using VelveNix.Models.CFG.Tools;
using VelveNix.Models.ObjectActions;
using VelveNix.Models.QuickObjects;
using VelveNix.Models.Tools;

namespace VelveNix.Models
{
    internal class CustomizationFile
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
        /// Chaining to this() creates every collection before the refresh calls and Add calls below
        /// use them.
        /// </summary>
        public CustomizationFile(List<ConfigurationFile> files) : this()
        {
            _files = files;
            // Top-level sections of all files are grouped by name, ignoring case, so a
            // "RolloverTooltips" section in one file and a "rollovertooltips" section in another
            // both land in the same list.
            var dictionary = files.SelectMany(x => x.Root.Children)
                .GroupBy(x => x.Name, StringComparer.OrdinalIgnoreCase)
                .ToDictionary(x => x.Key, x => x.ToList(), StringComparer.OrdinalIgnoreCase);

            // Each of these collections receives the full file list and reads its own sections
            // from it, so the grouping above is used only for tooltips and object actions.
            _mainMenuCollection.Refresh(files);
            _contextMenuCollection.Refresh(files);
            _statusbar.Refresh(files);
            _toolbarCollection.Refresh(files);
            _toolCollection.Refresh(files);
            _acceleratorCollection.Refresh(files);

            if (dictionary.ContainsKey("RolloverTooltips"))
            {
                // Children are grouped again across every RolloverTooltips section, ignoring case,
                // so "Wall" in one file and "wall" in another become one group and therefore one
                // tooltip.
                foreach (var element in dictionary["RolloverTooltips"]
                    .SelectMany(x => x.Children)
                    .GroupBy(x => x.Name, StringComparer.OrdinalIgnoreCase)
                    .ToDictionary(x => x.Key, x => x.ToList(), StringComparer.OrdinalIgnoreCase))
                {
                    // Each QuickObject receives all same-named elements from every file, not a
                    // single element.
                    var qo = new QuickObject(element.Value);
                    _rolloverTooltips.Add(qo);
                }
            }

            if (dictionary.ContainsKey("MouseProf"))
            {
                // Each MouseProf section is expected to have an ObjectActions child, because First
                // throws InvalidOperationException when none matches. That child's children are
                // then grouped by name, ignoring case, the same way as the tooltips.
                foreach (var element in dictionary["MouseProf"].SelectMany(x => x.Children.First(y => string.Equals(y.Name, "ObjectActions", StringComparison.OrdinalIgnoreCase)).Children)
                             .GroupBy(x => x.Name, StringComparer.OrdinalIgnoreCase)
                             .ToDictionary(x => x.Key, x => x.ToList(), StringComparer.OrdinalIgnoreCase))
                {
                    var oa = new ObjectAction(element.Value);
                    _objectActions.Add(oa);
                }
            }
        }

        /// <summary>
        /// Only the file name is returned, without its directory, taken from each ConfigurationFile
        /// in the order it was given.
        /// </summary>
        public List<string> FileNames => _files.Select(x => Path.GetFileName(x.FileName)).ToList();
        public ToolCollection ToolCollection => _toolCollection;
        public ObservableCollection<Category> Categories => _categories;
        public MainMenuCollection MainMenuCollection => _mainMenuCollection;
        public ContextMenuCollection ContextMenuCollection => _contextMenuCollection;
        public ToolbarCollection ToolbarCollection => _toolbarCollection;
        public Statusbar.Statusbar Statusbar => _statusbar;
        public AcceleratorCollection AcceleratorCollection => _acceleratorCollection;
        public ObservableCollection<QuickObject> RolloverTooltips => _rolloverTooltips;
        public ObservableCollection<QuickObject> QuickProperties => _quickProperties;
        public ObservableCollection<ObjectAction> ObjectActions => _objectActions;

        [Obsolete]
        public ObservableCollection<CustomizationFile> Includes => _includes;

        [Obsolete]
        public List<CustomizationFile> AllFiles
        {
            get
            {
                // This file always comes first, followed by the includes in collection order.
                var list = new List<CustomizationFile> { this };
                list.AddRange(Includes);
                return list;
            }
        }
    }
}

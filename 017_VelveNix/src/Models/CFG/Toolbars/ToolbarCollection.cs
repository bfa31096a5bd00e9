/*
 * Builds the toolbar and toolbar-position models from a set of configuration files, and keeps the
 * files' section trees in step when toolbars are added, deleted or moved between files. Refresh
 * must run first, because it stores the file list that the other methods index into and rebuilds
 * both observable lists from scratch. Sections with the same name in different files are merged,
 * ignoring case, so one toolbar can draw on sections from several files. Positions are matched to
 * toolbars by Uid. A toolbar with no stored position gets a detached one, which joins the first
 * ToolbarsPos section only when one of its values is first set.
 */
using System;
using VelveNix.Cfg;
using VelveNix.Models.Toolbars;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace VelveNix.Models.CFG.Toolbars
{
    internal class ToolbarCollection
    {
        private readonly ObservableCollection<VelveNix.Models.Toolbars.Toolbar> _toolbars;
        private readonly ObservableCollection<ToolbarPosition> _toolbarPositions;
        /// <summary>
        /// Set by Refresh and null before the first call, so the add and move methods depend on
        /// Refresh having run.
        /// </summary>
        private List<ConfigurationFile> _files;
        private const string ToolbarsKey = "Toolbars";
        private const string ToolbarsPosKey = "ToolbarsPos";

        public ToolbarCollection()
        {
            _toolbars = new ObservableCollection<VelveNix.Models.Toolbars.Toolbar>();
            _toolbarPositions = new ObservableCollection<ToolbarPosition>();
        }

        public ObservableCollection<Toolbar> Toolbars => _toolbars;

        public void Refresh(List<ConfigurationFile> files)
        {
            _files = files;
            _toolbars.Clear();
            _toolbarPositions.Clear();
            // Top-level sections of all files, grouped by name ignoring case; e.g. a "Toolbars"
            // section in file 0 and a "TOOLBARS" section in file 2 land in one list, in file
            // order.
            var sections = _files.SelectMany(x => x.Root.Children).GroupBy(x => x.Name, StringComparer.OrdinalIgnoreCase).ToDictionary(x => x.Key, x => x.ToList(), StringComparer.OrdinalIgnoreCase);
            if (sections.ContainsKey(ToolbarsPosKey))
            {
                // Each child name under the ToolbarsPos sections becomes one position built from
                // every same-named child across files; these sections already sit in the tree, so
                // isNew is false and no parent is given.
                var toolbarPositions = sections[ToolbarsPosKey].SelectMany(x => x.Children).GroupBy(x => x.Name, StringComparer.OrdinalIgnoreCase).ToDictionary(x => x.Key, x => x.ToList(), StringComparer.OrdinalIgnoreCase);
                foreach (var position in toolbarPositions)
                {
                    var posCfg = new ToolbarPosition(position.Value, false, null);
                    _toolbarPositions.Add(posCfg);
                }
            }
            if (sections.ContainsKey(ToolbarsKey))
            {
                var toolbarsSections = sections[ToolbarsKey].SelectMany(x => x.Children).GroupBy(x => x.Name, StringComparer.OrdinalIgnoreCase).ToDictionary(x => x.Key, x => x.ToList(), StringComparer.OrdinalIgnoreCase);
                foreach (var toolbar in toolbarsSections)
                {
                    var toolbarNC = new VelveNix.Models.Toolbars.Toolbar(toolbar.Value) { IsTopLevel = true };
                    _toolbars.Add(toolbarNC);
                    // Positions are loaded before toolbars so that this Uid lookup can find them;
                    // when nothing matches, the result is null.
                    toolbarNC.ToolbarPosition = _toolbarPositions.FirstOrDefault(x => string.Equals(x.Uid, toolbarNC.Uid, StringComparison.OrdinalIgnoreCase));
                    // When no file has a ToolbarsPos section at all, the toolbar keeps a null
                    // ToolbarPosition.
                    if (toolbarNC.ToolbarPosition == null && sections.ContainsKey(ToolbarsPosKey))
                    {
                        // The fallback section is named after the toolbar's Uid and stays detached
                        // (isNew true) until a setter on the position attaches it under the first
                        // ToolbarsPos section, taken from the earliest file that has one.
                        var posCfgSection = sections[ToolbarsPosKey].First();
                        var posSection = new CfgSection(toolbarNC.Uid);
                        toolbarNC.ToolbarPosition = new ToolbarPosition(new List<CfgSection> { posSection }, true, posCfgSection);
                    }
                }
            }
        }

        /// <summary>
        /// Places the new section in the first file that already has a Toolbars section, or else
        /// creates one in the first file. toolbar.ToolbarPosition must be non-null, because its
        /// first section is moved into the ToolbarsPos tree.
        /// </summary>
        public void AddToolbar(VelveNix.Models.Toolbars.Toolbar toolbar, CfgSection section)
        {
            var file = _files.FirstOrDefault(x => x.Root.Children.Any(y => string.Equals(y.Name, ToolbarsKey, StringComparison.OrdinalIgnoreCase)));
            if (file == null)
            {
                file = _files.First();
                file.Root.Children.Add(new CfgSection(ToolbarsKey) { Parent = file.Root });
            }
            var toolbarNode = file.Root[ToolbarsKey];
            toolbarNode.Children.Add(section);
            section.Parent = toolbarNode;
            // Swaps the toolbar's position for one whose section now sits under ToolbarsPos.
            var position = CreateToolbarPosition(toolbar.ToolbarPosition);
            toolbar.ToolbarPosition = position;
            _toolbarPositions.Add(position);
            _toolbars.Add(toolbar);
        }

        /// <summary>
        /// Works like the overload above but targets the file at fileIndex; the position section
        /// still goes to the first file holding ToolbarsPos (or to the first file), which need not
        /// be the same file.
        /// </summary>
        public void AddToolbar(VelveNix.Models.Toolbars.Toolbar toolbar, CfgSection section,int fileIndex)
        {
            var file = _files[fileIndex];
            var toolbarNode = file.Root.Children.FirstOrDefault(x => string.Equals(x.Name, ToolbarsKey, StringComparison.OrdinalIgnoreCase));
            if (toolbarNode == null)
            {
                toolbarNode = new CfgSection(ToolbarsKey) { Parent = file.Root };
                file.Root.Children.Add(toolbarNode);
            }
            toolbarNode.Children.Add(section);
            section.Parent = toolbarNode;
            var position = CreateToolbarPosition(toolbar.ToolbarPosition);
            toolbar.ToolbarPosition = position;
            _toolbarPositions.Add(position);
            _toolbars.Add(toolbar);
        }

        /// <summary>
        /// Hangs the first section of the given position under a ToolbarsPos node, creating that
        /// node in the first file when no file has one, and wraps that section in a new position;
        /// only the first section is carried over.
        /// </summary>
        private ToolbarPosition CreateToolbarPosition(ToolbarPosition position)
        {
            var file = _files.FirstOrDefault(x => x.Root.Children.Any(y => string.Equals(y.Name, ToolbarsPosKey, StringComparison.OrdinalIgnoreCase)));
            if (file == null)
            {
                file = _files.First();
                file.Root.Children.Add(new CfgSection(ToolbarsPosKey) { Parent = file.Root });
            }
            var posNode = file.Root[ToolbarsPosKey];
            posNode.Children.Add(position.FirstSection());
            position.FirstSection().Parent = posNode;
            // The section is already attached, so isNew is false and SetParent leaves it alone.
            return new ToolbarPosition(new List<CfgSection> { position.FirstSection() }, false, posNode);
        }

        public void DeleteToolbar(Toolbar toolbar)
        {
            // Detaches the toolbar's sections from their parents before dropping the model from
            // the list.
            toolbar.RemoveFromParents();
            _toolbars.Remove(toolbar);
        }

        public bool CanMoveToolbar(Toolbar toolbar)
        {
            // Only a toolbar defined in exactly one file can be moved; one merged from several
            // files cannot.
            return toolbar.ContainerFiles.Count == 1;
        }

        /// <summary>
        /// from and to are indexes into the file list. Only the Toolbars child named by the
        /// toolbar's Uid moves, and its ToolbarsPos entry stays in the original file.
        /// </summary>
        public void MoveToolbar(Toolbar toolbar, int from, int to)
        {
            var fileFrom = _files[from];
            var fileTo = _files[to];
            // Moving within the same file does nothing.
            if (fileFrom == fileTo)
            {
                return;
            }
            var toolbarsSectionFrom = fileFrom.Root[ToolbarsKey];
            var sectionMove = toolbarsSectionFrom[toolbar.Uid];
            toolbarsSectionFrom.Children.Remove(sectionMove);
            var toolbarsSectionTo = fileTo.Root[ToolbarsKey, true];
            // Parent is pointed at the target Toolbars node so that the moved section refers to
            // its new owner.
            sectionMove.Parent = toolbarsSectionTo;
            toolbarsSectionTo.Children.Add(sectionMove);
        }
    }

    /// <summary>
    /// Holds the dock position, row, position and initial visibility of one toolbar, read and
    /// written through Container over the given sections. For a new position, the sections join the
    /// tree only when the first setter call runs SetParent.
    /// </summary>
    internal class ToolbarPosition : SectionElement
    {
        private readonly List<CfgSection> _sections;
        private bool _isNew;
        private readonly CfgSection _parent;
        private const string DockPositionKey = "DockPosition";
        private const string RowKey = "Row";
        private const string PosKey = "Pos";
        private const string IsVisibleKey = "InitialVisible";

        public ToolbarPosition(List<CfgSection> sections, bool isNew, CfgSection parent) : base(sections)
        {
            _sections = sections;
            _isNew = isNew;
            _parent = parent;
        }

        public Toolbar.Position DockPosition
        {
            get
            {
                // A missing or unrecognized value gives Float; a numeric string such as "7" still
                // parses even when no member has that value.
                if (Enum.TryParse(Container.GetString(DockPositionKey), out Toolbar.Position position))
                {
                    return position;
                }
                return Toolbar.Position.Float;
            }
            set
            {
                Container.SetString(DockPositionKey, value.ToString());
                SetParent();
            }
        }

        public int Row
        {
            get
            {
                return Container.GetInt(RowKey);
            }
            set
            {
                Container.SetInt(RowKey, value);
                SetParent();
            }
        }

        public int Pos
        {
            get
            {
                return Container.GetInt(PosKey);
            }
            set
            {
                Container.SetInt(PosKey, value);
                SetParent();
            }
        }

        public bool IsVisible
        {
            get
            {
                // Stored as 1 or 0 under InitialVisible; any other stored value reads as false.
                return Container.GetInt(IsVisibleKey) == 1;
            }
            set
            {
                Container.SetInt(IsVisibleKey, value ? 1 : 0);
                SetParent();
            }
        }

        /// <summary>
        /// Attaches the detached sections under _parent, and does so only once.
        /// </summary>
        private void SetParent()
        {
            if (_isNew)
            {
                foreach (var section in _sections)
                {
                    _parent.Children.Add(section);
                    section.Parent = _parent;
                }
                // The flag must be cleared before the next line, because the DockPosition setter
                // calls SetParent again and would otherwise recurse without end.
                _isNew = false;
                // The self-assignment writes the current dock position explicitly, so an unset
                // value is stored as Float.
                DockPosition = DockPosition;
            }
        }
    }
}

/*
 * Builds the list of commands and controls from the ConfigMan sections of a set of configuration
 * files, and updates those files' section trees when tools are added, removed or moved between
 * files. Refresh must run first, since it stores the file list that the other methods index into
 * and clears the list before reloading it. Entries with the same name are merged across files,
 * ignoring case, into one tool. Adding places the new section in the chosen file and creates
 * ConfigMan and its Commands or Controls child when they are missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelveNix.Cfg;
using VelveNix.Models.Tools;
using System.Collections.ObjectModel;

namespace VelveNix.Models.CFG.Tools
{
    internal class ToolCollection
    {
        private readonly ObservableCollection<ToolBase> _tools;
        private List<ConfigurationFile> _files;
        private const string ConfigManKey = "ConfigMan";
        private const string CommandsKey = "Commands";
        private const string ControlsKey = "Controls";

        public ToolCollection()
        {
            _tools = new ObservableCollection<ToolBase>();
        }

        public ObservableCollection<ToolBase> Tools => _tools;

        public void Refresh(List<ConfigurationFile> files)
        {
            _files = files;
            _tools.Clear();
            // Top-level sections from every file, grouped by name ignoring case, so ConfigMan
            // sections from several files are handled together.
            var sections = files.SelectMany(x => x.Root.Children).GroupBy(x => x.Name, StringComparer.OrdinalIgnoreCase).ToDictionary(x => x.Key, x => x.ToList(), StringComparer.OrdinalIgnoreCase);
            if (sections.ContainsKey(ConfigManKey))
            {
                var toolsections = sections[ConfigManKey];
                // Children of every Commands section under ConfigMan, grouped by name; e.g. "Save"
                // in file 0 and "save" in file 1 become one Command built from both sections.
                var commands = toolsections.SelectMany(x => x.Children).Where(x => string.Equals(x.Name, CommandsKey, StringComparison.OrdinalIgnoreCase)).SelectMany(x => x.Children).GroupBy(x => x.Name, StringComparer.OrdinalIgnoreCase).ToDictionary(x => x.Key, x => x.ToList(), StringComparer.OrdinalIgnoreCase);
                foreach (var command in commands)
                {
                    var toolCommand = new Command(command.Value);
                    _tools.Add(toolCommand);
                }
                // Controls are added after all commands, so the list always holds the commands
                // first.
                var controls = toolsections.SelectMany(x => x.Children).Where(x => string.Equals(x.Name, ControlsKey, StringComparison.OrdinalIgnoreCase)).SelectMany(x => x.Children).GroupBy(x => x.Name, StringComparer.OrdinalIgnoreCase).ToDictionary(x => x.Key, x => x.ToList(), StringComparer.OrdinalIgnoreCase);
                foreach (var control in controls)
                {
                    var toolControl = new VelveNix.Models.Tools.Control(control.Value);
                    _tools.Add(toolControl);
                }
            }
        }

        /// <summary>
        /// fileIndex picks the target file. The ConfigMan and Commands nodes are reused when
        /// present, matched ignoring case, and created only when missing.
        /// </summary>
        public void AddCommand(Command command,CfgSection section,int fileIndex)
        {
            var file = _files[fileIndex];
            var configManSection = file.Root.Children.FirstOrDefault(x => string.Equals(x.Name, ConfigManKey, StringComparison.OrdinalIgnoreCase));
            if (configManSection == null)
            {
                configManSection = new CfgSection(ConfigManKey) { Parent = file.Root };
                file.Root.Children.Add(configManSection);
            }

            var commandsSection = configManSection.Children.FirstOrDefault(x => string.Equals(x.Name, CommandsKey, StringComparison.OrdinalIgnoreCase));
            if (commandsSection == null)
            {
                commandsSection = new CfgSection(CommandsKey) { Parent = configManSection };
                configManSection.Children.Add(commandsSection);
            }

            commandsSection.Children.Add(section);
            section.Parent = commandsSection;
            _tools.Add(command);
            // Commands added here are marked as user commands; controls added through AddControl
            // get no such flag.
            command.IsUserCommand = true;
        }

        /// <summary>
        /// Follows the same steps as AddCommand but under the Controls node.
        /// </summary>
        public void AddControl(VelveNix.Models.Tools.Control control, CfgSection section,int fileIndex)
        {
            var file = _files[fileIndex];
            var configManSection = file.Root.Children.FirstOrDefault(x => string.Equals(x.Name, ConfigManKey, StringComparison.OrdinalIgnoreCase));
            if (configManSection == null)
            {
                configManSection = new CfgSection(ConfigManKey) { Parent = file.Root };
                file.Root.Children.Add(configManSection);
            }

            var controlsSection = configManSection.Children.FirstOrDefault(x => string.Equals(x.Name, ControlsKey, StringComparison.OrdinalIgnoreCase));
            if (controlsSection == null)
            {
                controlsSection = new CfgSection(ControlsKey) { Parent = configManSection };
                configManSection.Children.Add(controlsSection);
            }

            controlsSection.Children.Add(section);
            section.Parent = controlsSection;
            _tools.Add(control);
        }

        public void RemoveTool(ToolBase tool)
        {
            // Detaches the tool's sections from their parents before removing the model from the
            // list.
            tool.RemoveFromParents();
            _tools.Remove(tool);
        }

        public bool CanMoveTool(ToolBase tool)
        {
            // True only for a tool whose sections come from exactly one file.
            return tool.ContainerFiles.Count == 1;
        }

        /// <summary>
        /// Moves the command's section, found by its Uid, from the Commands node of file from to
        /// that of file to; when both indexes give the same file, nothing happens.
        /// </summary>
        public void MoveCommand(Command command, int from, int to)
        {
            var fileFrom = _files[from];
            var fileTo = _files[to];
            if (fileFrom == fileTo)
            {
                return;
            }
            var toolsSectionFrom = fileFrom.Root[ConfigManKey][CommandsKey];
            var sectionMove = toolsSectionFrom[command.Uid];
            toolsSectionFrom.Children.Remove(sectionMove);
            var toolsSectionTo = fileTo.Root[ConfigManKey,true][CommandsKey,true];
            sectionMove.Parent = toolsSectionTo;
            toolsSectionTo.Children.Add(sectionMove);
        }

        /// <summary>
        /// Follows the same steps as MoveCommand but under the Controls node.
        /// </summary>
        public void MoveControl(VelveNix.Models.Tools.Control control, int from, int to)
        {
            var fileFrom = _files[from];
            var fileTo = _files[to];
            if (fileFrom == fileTo)
            {
                return;
            }
            var toolsSectionFrom = fileFrom.Root[ConfigManKey][ControlsKey];
            var sectionMove = toolsSectionFrom[control.Uid];
            toolsSectionFrom.Children.Remove(sectionMove);
            var toolsSectionTo = fileTo.Root[ConfigManKey, true][ControlsKey, true];
            sectionMove.Parent = toolsSectionTo;
            toolsSectionTo.Children.Add(sectionMove);
        }
    }
}

/*
 * Keeps an observable set of accelerators that mirrors the Accelerators sections of a list of
 * configuration files, and writes additions, deletions and moves back into those files. Refresh
 * stores the file list that all other members depend on and rebuilds the set, one entry per
 * property name across every file. The adding overloads differ in how the target section is
 * picked: by existing entries or by file index. Moving rewrites the comma-separated shortcut
 * values of one property in two files.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using VelveNix.Cfg;
using VelveNix.Models.Accelerators;

namespace VelveNix.Models.CFG.Accelerators
{
    internal class AcceleratorCollection
    {
        private readonly ObservableCollection<Accelerator> _accelerators;

        private List<ConfigurationFile> _files;

        private const string AcceleratorsKey = "Accelerators";

        public AcceleratorCollection()
        {
            _accelerators = new ObservableCollection<Accelerator>();
        }

        /// <summary>
        /// Paths come out in the file order given to Refresh; before the first Refresh the file
        /// list is null and Select throws.
        /// </summary>
        public List<string> Files => _files.Select(x => Path.GetFullPath(x.FileName)).ToList();
        public ObservableCollection<Accelerator> Accelerators => _accelerators;

        public void Refresh(List<ConfigurationFile> files)
        {
            _files = files;
            Accelerators.Clear();

            var sections = _files.SelectMany(x => x.Root.Children).GroupBy(x => x.Name, StringComparer.OrdinalIgnoreCase).ToDictionary(x => x.Key, x => x.ToList(), StringComparer.OrdinalIgnoreCase);
            if (sections.ContainsKey(AcceleratorsKey))
            {
                // Grouping is case-insensitive and keeps file order, so "Paste" in file 0 and
                // "paste" in file 1 form one Accelerator whose name and shortcut come from file 1.
                foreach (var accel in sections[AcceleratorsKey].SelectMany(x => x.Properties).GroupBy(x => x.Name, StringComparer.OrdinalIgnoreCase).ToDictionary(x => x.Key, x => x.ToList(), StringComparer.OrdinalIgnoreCase))
                {
                    var accelerator = new Accelerator(accel.Value);
                    Accelerators.Add(accelerator);
                }
            }
        }

        public void AddAccelerator(Accelerator accelerator, CfgProperty property)
        {
            var file = _files.FirstOrDefault(x => x.Root.Children.Any(y => string.Equals(y.Name, AcceleratorsKey, StringComparison.OrdinalIgnoreCase)));
            if (file == null)
            {
                // An empty file list makes First throw here.
                file = _files.First();
                file.Root.Children.Add(new CfgSection(AcceleratorsKey) { Parent = file.Root });
            }

            // A property added while others exist goes into the section of the first listed
            // accelerator's first property, which may differ from the file chosen above; the
            // accelerator argument is listed as given, separately from property.
            var accel = Accelerators.FirstOrDefault();
            if (accel != null)
            {
                accel.ParentSection.Properties.Add(property);
                property.ParentSection = accel.ParentSection;
            }
            else
            {
                var fileSection = file.Root[AcceleratorsKey];
                fileSection.Properties.Add(property);
                property.ParentSection = fileSection;
            }

            Accelerators.Add(accelerator);
        }

        /// <summary>
        /// fileIndex must be a valid index into the stored files; a missing Accelerators section is
        /// created in that file before the property is added.
        /// </summary>
        public void AddAccelerator(Accelerator accelerator, CfgProperty property, int fileIndex)
        {
            var file = _files[fileIndex];
            var accel = file.Root.Children.FirstOrDefault(x =>string.Equals(x.Name, AcceleratorsKey, StringComparison.OrdinalIgnoreCase));
            if(accel == null)
            {
                accel = new CfgSection(AcceleratorsKey) { Parent = file.Root };
                file.Root.Children.Add(accel);
            }

            accel.Properties.Add(property);
            property.ParentSection = accel;
            Accelerators.Add(accelerator);
        }

        public Accelerator? ExistingAccelerator(string intername, int fileIndex)
        {
            var file = _files[fileIndex];
            var accel = file.Root.Children.FirstOrDefault(x => string.Equals(x.Name, AcceleratorsKey, StringComparison.OrdinalIgnoreCase));

            if (accel == null)
            {
                return null;
            }

            var acceleratorProperty = accel.Properties.FirstOrDefault(x => string.Equals(x.Name, intername, StringComparison.OrdinalIgnoreCase));

            if (acceleratorProperty == null)
            {
                return null;
            }

            // Lookup compares the property object by reference, so null is also returned when no
            // listed Accelerator holds that exact instance.
            return Accelerators.FirstOrDefault(x => x.Properties.Contains(acceleratorProperty));
        }

        public void DeleteAccelerator(Accelerator accelerator)
        {
            accelerator.RemoveFromParent();
            Accelerators.Remove(accelerator);
        }

        public bool CanMoveAccelerator(Accelerator accelerator)
        {
            // Returns true only when enumerating the section of the first property yields exactly
            // one item.
            return accelerator.ParentSection.Count() == 1;
        }

        public void MoveAccelerator(Accelerator accelerator, int from, int to)
        {
            var fromFile = _files[from];
            var toFile = _files[to];

            if (fromFile == toFile)
            {
                return;
            }

            var fromSection = fromFile.Root[AcceleratorsKey];
            var fromProperty = fromSection?.Properties.FirstOrDefault(x => string.Equals(x.Name, accelerator.Intername, StringComparison.OrdinalIgnoreCase));
            if (fromProperty == null)
            {
                return;
            }

            // Removing "^C" from "^C,^Ins" leaves "^Ins"; removing the only shortcut drops the
            // property from the source section. The match is case-sensitive and removes a single
            // occurrence.
            var parts = fromProperty.Value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            parts.Remove(accelerator.Shortcut);
            if (parts.Any())
            {
                fromProperty.Value = string.Join(",", parts);
            }
            else
            {
                fromSection.Properties.Remove(accelerator.Intername);
            }

            // A missing destination property is created empty, then the shortcut is added and
            // duplicates removed case-insensitively, keeping the first spelling. The Accelerator
            // object itself is not changed; only the files are.
            var toSection = toFile.Root[AcceleratorsKey, true];
            var toProperty = toSection.Properties.FirstOrDefault(x =>string.Equals(x.Name, accelerator.Intername, StringComparison.OrdinalIgnoreCase));
            if (toProperty == null)
            {
                toProperty = new CfgProperty(accelerator.Intername, "", "s") { ParentSection = toSection };
                toSection.Properties.Add(toProperty);
            }

            var toParts = toProperty.Value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            toParts.Add(accelerator.Shortcut);
            toProperty.Value = string.Join(",", toParts.Distinct(StringComparer.OrdinalIgnoreCase));
        }
    }
}

/*
 * Builds an observable list of accelerators from a set of configuration files and edits those
 * files when accelerators are added, deleted or moved. Refresh must run first: it stores the file
 * list that every other member indexes and merges the Accelerators sections of all files into one
 * entry per property name. Additions write the new property into a chosen or found Accelerators
 * section, and moves rewrite the comma-separated shortcut values in the source and destination
 * files.
 */
using System.Collections.ObjectModel;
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
        /// Lists full paths in the order Refresh received the files; called before any Refresh, it
        /// throws because the list is still null.
        /// </summary>
        public List<string> Files => _files.Select(x => Path.GetFullPath(x.FileName)).ToList();

        public ObservableCollection<Accelerator> Accelerators => _accelerators;

        public void Refresh(List<ConfigurationFile> files)
        {
            _files = files;
            Accelerators.Clear();

            var sections = _files
                .SelectMany(x => x.Root.Children)
                .GroupBy(x => x.Name, StringComparer.OrdinalIgnoreCase)
                .ToDictionary(x => x.Key, x => x.ToList(), StringComparer.OrdinalIgnoreCase);
            if (sections.ContainsKey(AcceleratorsKey))
            {
                // Section and property names are grouped case-insensitively across files, keeping
                // file order; a name with ^C in file 0 and ^Ins in file 1 becomes one Accelerator
                // whose Shortcut reads "^Ins".
                var accelerators = sections[AcceleratorsKey]
                    .SelectMany(x => x.Properties)
                    .GroupBy(x => x.Name, StringComparer.OrdinalIgnoreCase)
                    .ToDictionary(x => x.Key, x => x.ToList(), StringComparer.OrdinalIgnoreCase);
                foreach (var accelerator in accelerators)
                {
                    var accel = new Accelerator(accelerator.Value);
                    Accelerators.Add(accel);
                }
            }
        }

        public void AddAccelerator(Accelerator accelerator, CfgProperty property)
        {
            var file = _files.FirstOrDefault(x => x.Root.Children.Any(y => string.Equals(y.Name, AcceleratorsKey, StringComparison.OrdinalIgnoreCase)));
            // Didn't find # Accelerators, so add it to the first file
            if (file == null)
            {
                // With no files at all, First throws InvalidOperationException.
                file = _files.First();
                file.Root.Children.Add(new CfgSection(AcceleratorsKey) { Parent = file.Root });
            }

            // When any accelerator is listed, the property joins the section of the first one's
            // first property, which can lie in another file than the one found above; the
            // accelerator argument is appended as given, not linked to property here.
            var existingAccelerator = Accelerators.FirstOrDefault();
            if (existingAccelerator != null)
            {
                existingAccelerator.ParentSection.Properties.Add(property);
                property.ParentSection = existingAccelerator.ParentSection;
            }
            else
            {
                var parent = file.Root[AcceleratorsKey];
                parent.Properties.Add(property);
                property.ParentSection = parent;
            }

            _accelerators.Add(accelerator);
        }

        /// <summary>
        /// fileIndex must be within the stored file list; a missing Accelerators section is created
        /// in that file.
        /// </summary>
        public void AddAccelerator(Accelerator accelerator, CfgProperty property, int fileIndex)
        {
            var file = _files[fileIndex];

            var acceleratorsSection = file.Root.Children.FirstOrDefault(x => string.Equals(x.Name, AcceleratorsKey, StringComparison.OrdinalIgnoreCase));
            if (acceleratorsSection == null)
            {
                acceleratorsSection = new CfgSection(AcceleratorsKey) { Parent = file.Root };
                file.Root.Children.Add(acceleratorsSection);
            }
            acceleratorsSection.Properties.Add(property);
            property.ParentSection = acceleratorsSection;

            _accelerators.Add(accelerator);
        }

        public Accelerator ExistingAccelerator(string intername, int fileIndex)
        {
            var file = _files[fileIndex];
            var acceleratorsSection = file.Root.Children.FirstOrDefault(x => string.Equals(x.Name, AcceleratorsKey, StringComparison.OrdinalIgnoreCase));
            if (acceleratorsSection == null)
            {
                return null;
            }

            var acceleratorProperty = acceleratorsSection.Properties.FirstOrDefault(x => string.Equals(x.Name, intername, StringComparison.OrdinalIgnoreCase));
            if (acceleratorProperty == null)
            {
                return null;
            }

            // Matching is by reference, so only a listed Accelerator holding that exact property
            // object is returned, not one that merely shares its name.
            return Accelerators.FirstOrDefault(x => x.Properties.Contains(acceleratorProperty));
        }

        public void DeleteAccelerator(Accelerator accelerator)
        {
            accelerator.RemoveFromParent();
            Accelerators.Remove(accelerator);
        }

        public bool CanMoveAccelerator(Accelerator accelerator)
        {
            // True only when the section of the accelerator's first property yields exactly one
            // item when enumerated.
            return accelerator.ParentSection.Count() == 1;
        }

        public void MoveAccelerator(Accelerator accelerator, int from, int to)
        {
            var oldFile = _files[from];
            var newFile = _files[to];
            if (oldFile == newFile)
            {
                return;
            }

            var oldAcceleratorSection = oldFile.Root[AcceleratorsKey];
            var oldProperty = oldAcceleratorSection?.Properties.FirstOrDefault(x => string.Equals(x.Name, accelerator.Intername, StringComparison.OrdinalIgnoreCase));
            if (oldProperty == null)
            {
                return;
            }

            // Example: value "^C,^Ins" with Shortcut "^C" leaves "^Ins"; if it was the only
            // shortcut, the whole property is removed from the source section. List.Remove is
            // case-sensitive and drops one occurrence.
            var values = oldProperty.Value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            values.Remove(accelerator.Shortcut);

            if (values.Any())
            {
                oldProperty.Value = string.Join(",", values);
            }
            else
            {
                oldAcceleratorSection.Properties.Remove(accelerator.Intername);
            }

            // A missing destination property is created with an empty value; the shortcut is
            // appended and duplicates dropped case-insensitively, so "^c" plus "^C" keeps only
            // "^c". The Accelerator and the list are left as they were until a Refresh rebuilds
            // them.
            var newAcceleratorSection = newFile.Root[AcceleratorsKey, true];
            var newProperty = newAcceleratorSection.Properties.FirstOrDefault(x => string.Equals(x.Name, accelerator.Intername, StringComparison.OrdinalIgnoreCase));
            if (newProperty == null)
            {
                newProperty = new CfgProperty(accelerator.Intername, "", "s") { ParentSection = newAcceleratorSection };
                newAcceleratorSection.Properties.Add(newProperty);
            }
            var newValues = newProperty.Value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            newValues.Add(accelerator.Shortcut);
            newProperty.Value = string.Join(",", newValues.Distinct(StringComparer.OrdinalIgnoreCase));
        }
    }
}

/*
 * Offers file paths for selection, wrapping each one in a display item that carries a path and a
 * visibility. With several files, the first is collapsed and selection starts at the second. With
 * one file, that file stays visible and selected, and IsEnabled is false.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using GalaSoft.MvvmLight;

namespace VelveNix.ViewModels.General
{
    internal class FileSelectorViewModel : ViewModelBase
    {
        private readonly List<string> _files;
        private int _selectedFileIndex;

        public FileSelectorViewModel(List<string> files)
        {
            _files = files;
            // Example: three paths give index 1, which is the first visible entry; one path or
            // none gives index 0.
            _selectedFileIndex = _files.Count > 1 ? 1 : 0;
        }

        public List<FileViewModel> Files
        {
            get
            {
                // The list is rebuilt on each read. The first item is replaced rather than changed
                // because FileViewModel's properties are read-only.
                List<FileViewModel> files = _files.Select(x => new FileViewModel(x, Visibility.Visible)).ToList();

                if (_files.Count > 1)
                    files[0] = new FileViewModel(files[0].Path, Visibility.Collapsed);

                return files;
            }
        }

        public int SelectedFileIndex
        {
            get => _selectedFileIndex;
            set
            {
                if (_selectedFileIndex != value)
                {
                    _selectedFileIndex = value;
                    RaisePropertyChanged(nameof(SelectedFileIndex));
                }
            }
        }

        public bool IsEnabled => Files.Count > 1;
    }

    internal class FileViewModel : ViewModelBase
    {
        private readonly string _path;
        private readonly Visibility _visibility;

        public FileViewModel(string path, Visibility visibility)
        {
            _path = path;
            _visibility = visibility;
        }

        public string Path => _path;

        public Visibility Visibility => _visibility;
    }
}

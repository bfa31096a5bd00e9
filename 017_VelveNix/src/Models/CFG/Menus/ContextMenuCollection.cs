/*
 * Builds and edits the list of context menus from a set of configuration files. Refresh stores the
 * file list, groups every top-level section of all files by name (ignoring case), and reads the
 * names listed under RbMenus sections. For each listed name that has matching root sections, it
 * builds one Menu from that group. The add, delete and move methods edit the file trees directly.
 * Each menu has its own section at a file root, plus a child entry named by its Uid under that
 * file's RbMenus section. Refresh must run before any other method, because the others read the
 * stored file list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using VelveNix.Cfg;
using VelveNix.Models.Menus;

namespace VelveNix.Models.CFG.Menus;

internal class ContextMenuCollection
{
    #region Fields

    private readonly ObservableCollection<Menu> _menus;
    /// <summary>
    /// Assigned only in Refresh; every other method dereferences it, so calling them before Refresh
    /// throws.
    /// </summary>
    private List<ConfigurationFile> _files;

    private const string RbMenusKey = "RbMenus";

    #endregion

    #region Initialize

    public ContextMenuCollection()
    {
        _menus = new ObservableCollection<Menu>();
    }

    #endregion

    #region Properties

    public ObservableCollection<Menu> Menus => _menus;

    #endregion

    #region Methods

    public void Refresh(List<ConfigurationFile> files)
    {
        _files = files;

        Menus.Clear();

        //Caso em que o c:\inula6\isv\cfg\UI_RbMenus.cfg exista é necessário que o contenha as entradas com o elemento RbMenus para que os menus possam ser editados
        var sectionsGroupedByName = _files.SelectMany(x => x.Root.Children)
                                          .GroupBy(x => x.Name, StringComparer.OrdinalIgnoreCase)
                                          .ToDictionary(x => x.Key, x => x.ToList(), StringComparer.OrdinalIgnoreCase);

        // With no RbMenus section in any file, Menus stays empty.
        if (sectionsGroupedByName.ContainsKey(RbMenusKey))
        {
            // Example: if two files each list "A" under RbMenus and each has a root section "A",
            // Distinct keeps "A" once and the Menu gets both "A" sections. Listed names with no
            // root section of that name are dropped by the Where.
            var sections = sectionsGroupedByName[RbMenusKey]
                           .SelectMany(x => x.Children)
                           .Select(x => x.Name)
                           .Distinct(StringComparer.OrdinalIgnoreCase)
                           .Where(sectionsGroupedByName.ContainsKey)
                           .Select(x => sectionsGroupedByName[x]);

            foreach (var section in sections)
            {
                var menu = new Menu(section);

                Menus.Add(menu);
            }
        }
    }

    public void AddMenu(Menu menu, CfgSection section)
    {
        //Caso em que o c:\inula6\isv\cfg\UI_RbMenus.cfg exista é necessário que o contenha as entradas com o elemento RbMenus para que os menus possam ser editados
        var file = _files.FirstOrDefault(x => x.Root.Children.Any(y => string.Equals(y.Name, RbMenusKey, StringComparison.OrdinalIgnoreCase)));
        // When no file has an RbMenus section, one is created in the first file; First throws if
        // the list is empty.
        if (file == null)
        {
            file = _files.First();

            file.Root.Children.Add(new CfgSection(RbMenusKey) { Parent = file.Root });
        }

        // The menu section goes into the same file as the RbMenus entry that references it.
        file.Root.Children.Add(section);

        section.Parent = file.Root;

        var rbContextMenusSection = file.Root[RbMenusKey];

        rbContextMenusSection.Children.Add(new CfgSection(menu.Uid)
        {
            Parent = rbContextMenusSection
        });

        Menus.Add(menu);
    }

    /// <summary>
    /// Same as the other overload, but the caller picks the file; an out-of-range index throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public void AddMenu(Menu menu, CfgSection section, int fileIndex)
    {
        var file = _files[fileIndex];

        var rbContextMenusSection = file.Root.Children.FirstOrDefault(x => string.Equals(x.Name, RbMenusKey, StringComparison.OrdinalIgnoreCase));
        if (rbContextMenusSection == null)
        {
            rbContextMenusSection = new CfgSection(RbMenusKey) { Parent = file.Root };

            file.Root.Children.Add(rbContextMenusSection);
        }

        file.Root.Children.Add(section);

        section.Parent = file.Root;

        rbContextMenusSection.Children.Add(new CfgSection(menu.Uid)
        {
            Parent = rbContextMenusSection
        });

        Menus.Add(menu);
    }

    public void DeleteMenu(Menu menu)
    {
        // Only files whose RbMenus section lists this Uid are visited, so FindIndex below searches
        // an entry the filter already found.
        var files = _files.Where(x => x.Root[RbMenusKey] != null &&
                                      x.Root[RbMenusKey][menu.Uid] != null);

        foreach (var file in files)
        {
            //Removes reference to the Menu section from RBMenus section
            var menuIndex = file.Root[RbMenusKey].Children.FindIndex(x => string.Equals(x.Name, menu.Uid, StringComparison.OrdinalIgnoreCase));
            file.Root[RbMenusKey].Children.RemoveAt(menuIndex);
        }

        // References are removed first; the menu's own sections are then detached through the Menu
        // itself.
        menu.RemoveFromParents();

        Menus.Remove(menu);
    }

    /// <summary>
    /// Moving is allowed only when the menu's sections come from exactly one file, so MoveMenu has
    /// a single source.
    /// </summary>
    public bool CanMoveMenu(Menu menu)
    {
        return menu.ContainerFiles.Count == 1;
    }

    public void MoveMenu(Menu menu, int from, int to)
    {
        var fileFrom = _files[from];
        var fileTo = _files[to];

        // Equal indices leave both files untouched.
        if (fileFrom == fileTo)
        {
            return;
        }

        var fromRbMenusSection = fileFrom.Root[RbMenusKey];

        var menuFrom = fromRbMenusSection[menu.Uid];
        var menuFromSection = fileFrom.Root[menu.Uid];

        // Both the reference and the menu section are detached from the source, and their Parent
        // values are then repointed before they are added to the target.
        fromRbMenusSection.Children.Remove(menuFrom);
        fileFrom.Root.Children.Remove(menuFromSection);

        var toRbMenusSection = fileTo.Root[RbMenusKey, true];

        menuFrom.Parent = toRbMenusSection;
        menuFromSection.Parent = fileTo.Root;

        toRbMenusSection.Children.Add(menuFrom);
        fileTo.Root.Children.Add(menuFromSection);
    }

    #endregion
}

/*
 * Keeps the list of main menus read from the Menu sections of the configuration files, and edits
 * those trees when menus are added, inserted or deleted. Refresh groups the children of every Menu
 * section across all files by name (ignoring case), so a menu defined in several files becomes one
 * Menu built from all its sections. Adding or inserting places the menu's section under a Menu
 * section. Several branches also build a section named by the menu Uid that carries a Name
 * property. That section is either sent through the MVVM Light messenger under a token or placed
 * directly in the first file's Menu section. Which route is taken depends on whether one or
 * several files are loaded. Refresh must be called first, because it stores the file list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GalaSoft.MvvmLight.Messaging;
using VelveNix.Cfg;
using VelveNix.Models.Menus;

namespace VelveNix.Models.CFG.Menus;

internal class MainMenuCollection
{
    #region Fields

    private readonly ObservableCollection<Menu> _menus;
    private List<ConfigurationFile> _files;

    private const string MenuKey = "Menu";

    #endregion

    #region Initialize

    public MainMenuCollection()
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

        var sectionsGroupedByName = _files.SelectMany(x => x.Root.Children)
                                          .GroupBy(x => x.Name, StringComparer.OrdinalIgnoreCase)
                                          .ToDictionary(x => x.Key, x => x.ToList(), StringComparer.OrdinalIgnoreCase);

        if (sectionsGroupedByName.ContainsKey(MenuKey))
        {
            // Example: if file 1 has Menu with child "M1" and file 2 has Menu with children "M1"
            // and "M2", this yields two Menus: M1 built from two sections and M2 from one.
            var menus = sectionsGroupedByName[MenuKey]
                        .SelectMany(x => x.Children)
                        .GroupBy(x => x.Name, StringComparer.OrdinalIgnoreCase)
                        .ToDictionary(x => x.Key, x => x.ToList(), StringComparer.OrdinalIgnoreCase);

            foreach (var menu in menus)
            {
                var menuTemp = new Menu(menu.Value);

                _menus.Add(menuTemp);
            }
        }
    }

    public void AddMenu(Menu menu, CfgSection section)
    {
        // The last existing menu decides where the new section goes; when there is none, the last
        // file is used.
        var last = Menus.LastOrDefault();

        if (last == null)
        {
            // Last throws if the file list is empty.
            var file = _files.Last();
            var menuSection = file.Root.Children.FirstOrDefault(x => string.Equals(x.Name, MenuKey, StringComparison.OrdinalIgnoreCase));

            if (menuSection == null)
            {
                menuSection = new CfgSection(MenuKey) { Parent = file.Root };

                file.Root.Children.Add(menuSection);
            }

            menuSection.Children.Add(section);
            section.Parent = menuSection;

            var newSectionForNewMenu = new CfgSection(menu.Uid);
            // The Name property holds DisplayName; "s" is passed through unchanged.
            newSectionForNewMenu.Properties.Add("Name", menu.DisplayName, "s", newSectionForNewMenu);

            // In this branch the class does not attach the section to any file itself; it hands
            // the section to whatever recipient is registered for this token.
            Messenger.Default.Send(newSectionForNewMenu, "AddMenuSectionToMainFile");

            // Inserted at position 0, so the naming section comes before the menu's other
            // sections.
            menu.Container.Sections.Insert(0, newSectionForNewMenu);

            Menus.Add(menu);
        }
        else
        {
            // The new section joins the same parent as the last section of the last menu; this
            // throws if that menu's container has no sections.
            var lastContainingSection = last.Container.Sections.Last().Parent;

            lastContainingSection.Children.Add(section);
            section.Parent = lastContainingSection;

            // With one file the naming section goes through the messenger; with several, it is
            // written straight into the first file's Menu section.
            if (_files.Count == 1)
            {
                var newSectionForNewMenu = new CfgSection(menu.Uid);
                newSectionForNewMenu.Properties.Add("Name", menu.DisplayName, "s", newSectionForNewMenu);

                Messenger.Default.Send(newSectionForNewMenu, "AddMenuSectionToMainFile");

                menu.Container.Sections.Insert(0, newSectionForNewMenu);
            }
            else
            {
                var firstFile = _files.First();
                var menuSection = firstFile.Root.Children.FirstOrDefault(x => string.Equals(x.Name, MenuKey, StringComparison.OrdinalIgnoreCase));

                if (menuSection == null)
                {
                    menuSection = new CfgSection(MenuKey) { Parent = firstFile.Root };

                    firstFile.Root.Children.Add(menuSection);
                }

                var nameSection = new CfgSection(menu.Uid) { Parent = menuSection };
                nameSection.Properties.Add("Name", menu.DisplayName, "s", nameSection);

                menuSection.Children.Add(nameSection);

                menu.Container.Sections.Insert(0, nameSection);
            }

            Menus.Add(menu);
        }
    }

    /// <summary>
    /// Unlike the other overload, the naming section is only sent through the messenger and is not
    /// inserted into menu.Container.
    /// </summary>
    public void AddMenu(Menu menu, CfgSection section, int fileIndex)
    {
        var file = _files[fileIndex];

        var menuCfgSection = file.Root.Children.FirstOrDefault(x => string.Equals(x.Name, MenuKey, StringComparison.OrdinalIgnoreCase));

        if (menuCfgSection == null)
        {
            menuCfgSection = new CfgSection(MenuKey) { Parent = file.Root };

            file.Root.Children.Add(menuCfgSection);
        }

        menuCfgSection.Children.Add(section);
        section.Parent = menuCfgSection;

        Menus.Add(menu);

        var newSectionForNewMenu = new CfgSection(menu.Uid);
        newSectionForNewMenu.Properties.Add("Name", menu.DisplayName, "s", newSectionForNewMenu);

        Messenger.Default.Send(newSectionForNewMenu, "AddMenuSectionToMainFile");
    }

    public void InsertMenu(Menu menu, int index, CfgSection section, Menu targetMenu)
    {
        // With one file, an existing first menu is required; if Menus is empty, nothing happens at
        // all.
        if (_files.Count == 1)
        {
            var mainMenu = Menus.FirstOrDefault();
            if (mainMenu != null)
            {
                var newSectionForNewMenu = new CfgSection(menu.Uid);

                // The Tuple carries both the new section and the target position for the
                // recipient.
                Messenger.Default.Send(new Tuple<CfgSection, int>(newSectionForNewMenu, index), "InsertMenuSectionToMainFile");

                mainMenu.InsertIntoParent(index, section);

                Menus.Insert(index, menu);
            }
        }
        else
        {
            var firstFile = _files.First();
            var menuSection = firstFile.Root.Children.FirstOrDefault(x => string.Equals(x.Name, MenuKey, StringComparison.OrdinalIgnoreCase));

            if (menuSection == null)
            {
                menuSection = new CfgSection(MenuKey) { Parent = firstFile.Root };

                firstFile.Root.Children.Add(menuSection);
            }

            var nameSection = new CfgSection(menu.Uid) { Parent = menuSection };

            // The naming section is inserted at the same index as the menu; an index greater than
            // the child count throws.
            menuSection.Children.Insert(index, nameSection);

            menu.Container.Sections.Insert(0, nameSection);

            // A null target makes this code require a second file that has a Menu section;
            // otherwise indexing fails.
            if (targetMenu == null)
            {
                // Caso target == null é o primeiro menu existente no segundo ficheiro(equipamentos)
                var secondFile = _files[1];

                secondFile.Root[MenuKey].Children.Add(section);

                section.Parent = secondFile.Root[MenuKey];
            }
            else
            {
                // Finds a file other than the first whose Menu section lists the target's Uid, so
                // the new section can be placed just before the target. If no such file exists,
                // the section is left unattached, but the menu is still inserted below.
                var file = _files.FirstOrDefault(x => x != firstFile && x.Root.Children.Any(y => string.Equals(y.Name, MenuKey, StringComparison.OrdinalIgnoreCase)) && x.Root[MenuKey].Children.Any(y => string.Equals(y.Name, targetMenu.Uid, StringComparison.OrdinalIgnoreCase)));
                if (file != null)
                {
                    var targetSection = file.Root[MenuKey][targetMenu.Uid];

                    var targetIndex = file.Root[MenuKey].Children.IndexOf(targetSection);

                    file.Root[MenuKey].Children.Insert(targetIndex, section);

                    section.Parent = file.Root[MenuKey];
                }
            }

            Menus.Insert(index, menu);
        }
    }

    public void DeleteMenu(Menu menu)
    {
        // Unlike the context-menu collection, there are no index entries to clear; removal happens
        // only through the Menu.
        menu.RemoveFromParents();

        Menus.Remove(menu);
    }

    #endregion
}

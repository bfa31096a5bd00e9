/*
 * Turns an external shortcut file into an ImportScheme that pairs each shortcut with its command.
 * The command is also paired with whatever command the shortcut already has in the current file.
 * MakeImportSheme picks a reader by file extension. The ".cfg" reader goes through
 * ConfigurationFile and CustomizationFile. The ".cuix" reader opens the file as a zip archive and
 * reads XML from one entry in it. Both readers strip an "ID_" prefix from commands and recase the
 * '+'-separated key parts with FirstCharToUpper. For each shortcut, both then ask the injected
 * lookup function for the command already bound to it.
 */
using VelveNix.Extensions;
using VelveNix.Models;
using VelveNix.Models.Accelerators;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;

namespace VelveNix.ViewModels.Import;

internal class ImportSchemeFactory
{
    /// <summary>
    /// Given a shortcut string, returns the accelerator already bound to it, or null; a null result
    /// is stored as an empty existing command.
    /// </summary>
    private readonly Func<string, Accelerator?> _checkFunc;

    #region Constructor
    public ImportSchemeFactory(Func<string, Accelerator?> checkFunc)
    {
        _checkFunc = checkFunc;
    }
    #endregion

    /// <summary>
    /// The extension is lowercased before matching, so "A.CFG" is read as ".cfg". A null or empty
    /// name throws ArgumentNullException, and any other extension throws NotImplementedException.
    /// </summary>
    public ImportScheme MakeImportSheme(string fileName)
    {
        if (string.IsNullOrEmpty(fileName))
        {
            throw new ArgumentNullException(nameof(fileName));
        }

        switch (Path.GetExtension(fileName).ToLower())
        {
            case ".cfg":
                return CfgScheme(fileName);
            case ".cuix":
                return CuixScheme(fileName);
            default:
                throw new NotImplementedException("Unknown file format.");
        }
    }

    /// <summary>
    /// Each accelerator's Shortcut may list several shortcuts separated by commas, and each one
    /// gives its own wrapper. For example, "ctrl+s,f2" gives two wrappers with the same command.
    /// </summary>
    private ImportScheme CfgScheme(string fileName)
    {
        ConfigurationFile configuration = ConfigurationFile.Load(fileName);
        CustomizationFile file = new(new List<ConfigurationFile>() { configuration });
        ImportScheme result = new();

        foreach (Accelerator accelerator in file.AcceleratorCollection.Accelerators)
        {
            foreach (string shortcut in accelerator.Shortcut.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // The lookup uses the shortcut exactly as written in the file, before its parts
                // are recased below.
                Accelerator? existingAccelerator = _checkFunc.Invoke(shortcut);
                string existingCommand = existingAccelerator is null ? string.Empty : existingAccelerator.Intername;
                string inputCommand = accelerator.Intername;
                // The prefix test ignores case, so "id_SAVE" becomes "SAVE".
                if (inputCommand.StartsWith("ID_", StringComparison.OrdinalIgnoreCase))
                {
                    inputCommand = inputCommand.Substring(3, inputCommand.Length - 3);
                }
                // Splitting on '+' drops empty parts, so "ctrl++s" yields the parts "ctrl" and
                // "s". Each part goes through FirstCharToUpper, and the parts are rejoined with
                // single '+' signs.
                AcceleratorWrapper wrapper = new(string.Join("+", shortcut.Split(new char[] { '+' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.FirstCharToUpper())), inputCommand, existingCommand);
                result.Accelerators.Add(wrapper);
            }
        }

        return result;
    }

    private ImportScheme CuixScheme(string fileName)
    {
        // If the archive has no "AcceleratorRoot.cui" entry, the empty scheme is returned. An
        // Accelerator element that lacks the macro reference, the KeyCombo, or any attribute it
        // needs is skipped without error.
        ImportScheme result = new();
        using FileStream zipFileStream = new(fileName, FileMode.Open, FileAccess.Read);
        using ZipArchive file = new(zipFileStream, ZipArchiveMode.Read);
        ZipArchiveEntry? zipEntry = file.GetEntry("AcceleratorRoot.cui");

        if (zipEntry is not null)
        {
            using Stream zipEntryFileStream = zipEntry.Open();
            XDocument xDocument = XDocument.Load(zipEntryFileStream);
            IEnumerable<XElement> elements = xDocument.XPathSelectElements("AcceleratorRoot/MenuAccelerator/Accelerator");

            foreach (XElement element in elements)
            {
                XElement? macroRef = element.XPathSelectElement("MenuItem/MacroRef");
                if (macroRef is not null)
                {
                    XAttribute? macroAttribute = macroRef.Attribute("MenuMacroID");
                    if (macroAttribute is not null)
                    {
                        XElement? keyCombo = element.Element("KeyCombo");
                        if (keyCombo is not null)
                        {
                            XAttribute? keyAttribute = keyCombo.Attribute("accKeys");
                            if (keyAttribute is not null)
                            {
                                XAttribute? virtualAttribute = keyCombo.Attribute("bUseVirtual");
                                if (virtualAttribute is not null)
                                {
                                    // The comparison is exact, so a value such as "True" selects
                                    // AccelChar rather than VirtualChar.
                                    string virtualCharName = virtualAttribute.Value == "true" ? "VirtualChar" : "AccelChar";
                                    XAttribute? virtualCharAttribute = keyCombo.Attribute(virtualCharName);
                                    if (virtualCharAttribute is not null)
                                    {
                                        string command = macroAttribute.Value;
                                        if (command.StartsWith("ID_", StringComparison.OrdinalIgnoreCase))
                                        {
                                            command = command.Substring(3, command.Length - 3);
                                        }
                                        string keyPart = string.Join("+", keyAttribute.Value.Split(new char[] { '+' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.FirstCharToUpper()));
                                        string charPart = virtualCharAttribute.Value;
                                        string inputShortcut = keyPart;
                                        // With an empty accKeys the shortcut is the character
                                        // alone, for example "F5". Otherwise it is the joined
                                        // keys, a '+', and then the character.
                                        if (inputShortcut.Length == 0)
                                        {
                                            inputShortcut = charPart;
                                        }
                                        else
                                        {
                                            inputShortcut = $"{inputShortcut}+{charPart}";
                                        }

                                        // Unlike the .cfg path, the lookup here uses the final
                                        // composed shortcut.
                                        Accelerator? existingAccelerator = _checkFunc.Invoke(inputShortcut);
                                        string existingCommand = existingAccelerator is null ? string.Empty : existingAccelerator.Intername;
                                        AcceleratorWrapper wrapper = new(inputShortcut, command, existingCommand);
                                        result.Accelerators.Add(wrapper);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        return result;
    }
}

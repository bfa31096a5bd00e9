/*
 * Reads keyboard shortcut assignments from a .cfg or .cuix file and turns each one into an
 * AcceleratorWrapper inside a new ImportScheme. MakeImportSheme picks the reader by file
 * extension. Both readers strip an "ID_" prefix from the command name, join the key parts with
 * "+", and ask the lookup function passed to the constructor which accelerator already uses that
 * shortcut. The name of that existing accelerator, or an empty string when the lookup returns
 * null, is stored in each wrapper beside the imported shortcut and command name. The factory keeps
 * no state besides the lookup, so one instance can build any number of schemes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using VelveNix.Extensions;
using VelveNix.Models;
using VelveNix.Models.Accelerators;

namespace VelveNix.ViewModels.Import
{
    internal class ImportSchemeFactory
    {
        /// <summary>
        /// Lookup from a shortcut string to the accelerator already bound to it, or null when none;
        /// it is called once for each imported shortcut.
        /// </summary>
        private readonly Func<string, Accelerator> _checkFunc;


        public ImportSchemeFactory(Func<string, Accelerator> checkFunc)
        {
            _checkFunc = checkFunc;
        }


        /// <summary>
        /// Throws ArgumentNullException for an empty name as well as for null. The extension is
        /// lower-cased, so "Menu.CUIX" goes to the .cuix reader; any other extension, or none,
        /// throws NotImplementedException.
        /// </summary>
        public ImportScheme MakeImportSheme(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentNullException(nameof(fileName));
            }

            string ext = Path.GetExtension(fileName).ToLower();
            switch (ext)
            {
                case ".cfg":
                    return CfgScheme(fileName);
                case ".cuix":
                    return CuixScheme(fileName);
                default:
                    throw new NotImplementedException("Unknown file format.");
            }
        }


        private ImportScheme CfgScheme(string fileName)
        {
            // The loaded file is wrapped in a one-element list so that CustomizationFile builds
            // the accelerator collection that is read below.
            ConfigurationFile file = ConfigurationFile.Load(fileName);
            CustomizationFile customizationFile = new CustomizationFile(new List<ConfigurationFile> { file });
            ImportScheme scheme = new ImportScheme();

            foreach (Accelerator accelerator in customizationFile.AcceleratorCollection.Accelerators)
            {
                // One accelerator may carry several shortcuts separated by commas. Empty pieces
                // are dropped and each remaining shortcut becomes its own wrapper, so "Ctrl+S,F5"
                // yields two wrappers with the same command name.
                string[] shortCuts = accelerator.Shortcut.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                foreach (string shortCut in shortCuts)
                {
                    // The lookup gets the shortcut as written in the file, before the per-part
                    // FirstCharToUpper step that is applied for the wrapper below.
                    Accelerator existsAcc = _checkFunc.Invoke(shortCut);
                    string existsName = existsAcc == null ? string.Empty : existsAcc.Intername;
                    string intername = accelerator.Intername;

                    // The check is case-insensitive, so both "ID_Save" and "id_Save" become
                    // "Save"; names without the prefix are kept as they are.
                    if (intername.StartsWith("ID_", StringComparison.OrdinalIgnoreCase))
                    {
                        intername = intername.Substring(3, intername.Length - 3);
                    }

                    AcceleratorWrapper wrapper = new AcceleratorWrapper
                    (
                        string.Join("+", shortCut.Split(new[] { '+' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.FirstCharToUpper())),
                        intername,
                        existsName
                    );
                    scheme.Accelerators.Add(wrapper);
                }
            }
            return scheme;
        }


        /// <summary>
        /// Opens the file as a zip archive and reads its XML entry AcceleratorRoot.cui; when that
        /// entry is absent, the returned scheme is empty.
        /// </summary>
        private ImportScheme CuixScheme(string fileName)
        {
            ImportScheme scheme = new ImportScheme();

            using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            using (ZipArchive zip = new ZipArchive(fs, ZipArchiveMode.Read))
            {
                ZipArchiveEntry entry = zip.GetEntry("AcceleratorRoot.cui");

                if (entry != null)
                {
                    using (Stream stream = entry.Open())
                    {
                        XDocument xdoc = XDocument.Load(stream);
                        // An Accelerator element is used only when it has a MacroRef with
                        // MenuMacroID and a KeyCombo with accKeys, bUseVirtual and the chosen key
                        // attribute. An element missing any of these is skipped without error.
                        foreach (XElement xaccel in xdoc.XPathSelectElements("AcceleratorRoot/MenuAccelerator/Accelerator"))
                        {
                            XElement xmacroRef = xaccel.XPathSelectElement("MenuItem/MacroRef");
                            if (xmacroRef != null)
                            {
                                XAttribute xmacroId = xmacroRef.Attribute("MenuMacroID");
                                if (xmacroId != null)
                                {
                                    XElement xkeyCombo = xaccel.Element("KeyCombo");
                                    if (xkeyCombo != null)
                                    {
                                        XAttribute xaccKeys = xkeyCombo.Attribute("accKeys");
                                        if (xaccKeys != null)
                                        {
                                            XAttribute xbUseVirtual = xkeyCombo.Attribute("bUseVirtual");
                                            if (xbUseVirtual != null)
                                            {
                                                // The comparison is exact, so only the lower-case
                                                // value "true" selects VirtualChar; any other value,
                                                // including "True", reads AccelChar.
                                                string accChar = xbUseVirtual.Value == "true" ? "VirtualChar" : "AccelChar";
                                                XAttribute xshortcut = xkeyCombo.Attribute(accChar);
                                                if (xshortcut != null)
                                                {
                                                    string intername = xmacroId.Value;

                                                    if (intername.StartsWith("ID_", StringComparison.OrdinalIgnoreCase))
                                                    {
                                                        intername = intername.Substring(3, intername.Length - 3);
                                                    }

                                                    string modofier = string.Join("+", xaccKeys.Value.Split(new[] { '+' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.FirstCharToUpper()));
                                                    string key = xshortcut.Value;
                                                    // With accKeys "ctrl+shift" and key "S", the two
                                                    // modifier parts are joined and "+S" is appended.
                                                    // With empty accKeys the key alone is the shortcut,
                                                    // which avoids a leading "+".
                                                    string shortcut = modofier.Length == 0 ? key : $"{modofier}+{key}";
                                                    // Unlike the .cfg path, the lookup here receives the
                                                    // shortcut after it has been joined and passed
                                                    // through FirstCharToUpper.
                                                    Accelerator accelerator = _checkFunc.Invoke(shortcut);
                                                    string existsName = accelerator == null ? string.Empty : accelerator.Intername;
                                                    AcceleratorWrapper wrapper = new AcceleratorWrapper
                                                    (
                                                        shortcut,
                                                        intername,
                                                        existsName
                                                    );
                                                    scheme.Accelerators.Add(wrapper);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return scheme;
        }
    }
}

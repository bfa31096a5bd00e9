using Pelvira.Runtime;

// Note.cs names its class with [assembly: CommandClass], and the loader then registers the commands
// of the named classes only: the other test classes are named here.
[assembly: CommandClass(typeof(SymbolsTests.Breaks))]
[assembly: CommandClass(typeof(SymbolsTests.Const))]
[assembly: CommandClass(typeof(SymbolsTests.Dim))]
[assembly: CommandClass(typeof(SymbolsTests.Hatch))]
[assembly: CommandClass(typeof(SymbolsTests.Level))]
[assembly: CommandClass(typeof(SymbolsTests.Library))]
[assembly: CommandClass(typeof(SymbolsTests.Roughness))]
[assembly: CommandClass(typeof(SymbolsTests.SPDS))]
[assembly: CommandClass(typeof(SymbolsTests.Symbols))]
[assembly: CommandClass(typeof(SymbolsTests.Table))]
[assembly: CommandClass(typeof(SymbolsTests.Utilities))]
[assembly: CommandClass(typeof(SymbolsTests.View))]
[assembly: CommandClass(typeof(SymbolsTests.Weld))]

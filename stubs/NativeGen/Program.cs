// Generator (not part of any build) of stubs/Native/032/Module1.Natives.cs and NativeHolders.cs: compiles the sources
// of 032_Pelvira/Pelvira.csproj with Roslyn and writes plain native stand-ins typed from their call sites.
// Usage: dotnet run -- <032 dir> <sources list> <references list> <out Module1.Natives.cs> "/032_Pelvira/,/026_Pelvira/"
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using System.Text;
// args: baseDir srcs.txt refs.txt out.cs skipPrefixes(comma)
var baseDir = args[0];
// Each non-empty line is a source path relative to baseDir.
var srcs = File.ReadAllLines(args[1]).Where(l => l.Length > 0).ToList();
// Each non-empty line is an assembly path loaded as a metadata reference for the compilation.
var refs = File.ReadAllLines(args[2]).Where(l => l.Length > 0).Select(r => MetadataReference.CreateFromFile(r)).ToList();
var outPath = Path.GetFullPath(args[3]);
// Path fragments such as "/032_Pelvira/". Only call sites in files whose path contains one of them
// shape signatures.
var mine = args[4].Split(',');
// These symbols make #if branches parse as a .NET Framework debug build would.
var po = new CSharpParseOptions(LanguageVersion.Preview, preprocessorSymbols: new[] { "TRACE", "DEBUG", "NETFRAMEWORK", "NET48" });
var trees = srcs.Select(s => Path.GetFullPath(Path.Combine(baseDir, s)))
    .Where(p => p != outPath)
    .Select(p => CSharpSyntaxTree.ParseText(File.ReadAllText(p), po, p)).ToList();
// Unsafe code is allowed because the sources use pointers. A library output needs no entry point.
var comp = CSharpCompilation.Create("brilelio", trees, refs, new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary, allowUnsafe: true));
// CS0117 (a type has no such member) and CS0103 (a name does not exist) are the errors an
// undefined Module1 member raises, qualified or bare.
var diags = comp.GetDiagnostics().Where(d => d.Id == "CS0117" || d.Id == "CS0103").ToList();
Console.Error.WriteLine($"diags {diags.Count}");
// Counts how often each return type is seen for each name and argument list.
var sigs = new Dictionary<string, Dictionary<string, Dictionary<string, int>>>(); // name -> params -> ret -> count
var foreignNames = new HashSet<string>();
var fmt = SymbolDisplayFormat.FullyQualifiedFormat;
// Gives the fully qualified display string, or null for a missing or error type so that callers
// can fall back to a default.
string T(ITypeSymbol t) => t == null || t.TypeKind == TypeKind.Error ? null : t.ToDisplayString(fmt);
foreach (var d in diags)
{
    var tree = d.Location.SourceTree; if (tree == null) continue;
    // On equal spans, the innermost node (the identifier itself) is taken.
    var node = tree.GetRoot().FindNode(d.Location.SourceSpan, getInnermostNodeForTie: true);
    ExpressionSyntax callee = null; string name = null;
    if (d.Id == "CS0117")
    {
        // The CS0117 message begins with the quoted type name, so only missing members of Module1
        // pass, as in Module1.Foo(x).
        if (!d.GetMessage().StartsWith("'Module1'")) continue;
        var ma = node.FirstAncestorOrSelf<MemberAccessExpressionSyntax>(); if (ma == null) continue;
        callee = ma; name = ma.Name.Identifier.Text;
    }
    else
    {
        if (node is not IdentifierNameSyntax id) continue;
        // A bare name counts only inside a type named Module1, where members are called
        // unqualified.
        var td = node.FirstAncestorOrSelf<TypeDeclarationSyntax>(); if (td == null || td.Identifier.Text != "Module1") continue;
        callee = id; name = id.Identifier.Text;
    }
    // Only calls whose callee is exactly this name pass. A method group passed as a value or a
    // member that is only read is skipped.
    if (callee.Parent is not InvocationExpressionSyntax inv || inv.Expression != callee) continue;
    bool isMine = mine.Any(m => tree.FilePath.Contains(m));
    if (!isMine) { foreignNames.Add(name); continue; }
    var model = comp.GetSemanticModel(tree);
    var ps = new List<string>();
    foreach (var a in inv.ArgumentList.Arguments)
    {
        string t;
        // An out var gives no type, so the parameter becomes object. An explicit declared type is
        // used when it resolves.
        if (a.Expression is DeclarationExpressionSyntax de) t = de.Type.IsVar ? "object" : T(model.GetTypeInfo(de.Type).Type) ?? "object";
        else t = T(model.GetTypeInfo(a.Expression).Type) ?? (a.Expression.IsKind(SyntaxKind.NullLiteralExpression) ? "void*" : "object");
        // out and ref are kept. Any other modifier gives a plain parameter.
        var mod = a.RefKindKeyword.IsKind(SyntaxKind.OutKeyword) ? "out " : a.RefKindKeyword.IsKind(SyntaxKind.RefKeyword) ? "ref " : "";
        ps.Add(mod + t);
    }
    // The return type is inferred from how the result is used at this call site.
    string ret = Expected(inv, model);
    // For example "int, out global::System.IntPtr". A call with no arguments gives the empty
    // string.
    var key = string.Join(", ", ps);
    if (!sigs.TryGetValue(name, out var byP)) sigs[name] = byP = new();
    if (!byP.TryGetValue(key, out var byR)) byP[key] = byR = new();
    byR[ret] = byR.GetValueOrDefault(ret) + 1;
}
// Infers the type the context expects from the syntax around e, with int as the fallback wherever
// nothing better is known.
string Expected(ExpressionSyntax e, SemanticModel m)
{
    var p = e.Parent;
    switch (p)
    {
        // A call used as a statement has its result discarded, so it returns void.
        case ExpressionStatementSyntax: return "void";
        // Parentheses are looked through to their own context.
        case ParenthesizedExpressionSyntax pe: return Expected(pe, m);
        // Any pointer cast target becomes void*, which the cast then converts. A cast whose type
        // does not resolve gives int.
        case CastExpressionSyntax c: { var t = T(m.GetTypeInfo(c.Type).Type); return t != null && t.EndsWith("*") ? "void*" : t ?? "int"; }
        case EqualsValueClauseSyntax ev when ev.Parent is VariableDeclaratorSyntax vd && vd.Parent is VariableDeclarationSyntax vdecl:
            // A local declared with var tells nothing, so it gives int.
            return vdecl.Type.IsVar ? "int" : T(m.GetTypeInfo(vdecl.Type).Type) ?? "int";
        case EqualsValueClauseSyntax ev2 when ev2.Parent is ParameterSyntax: return "int";
        // Only when the call is the right-hand side: the result takes the type of the assigned
        // target.
        case AssignmentExpressionSyntax a when a.Right == e: return T(m.GetTypeInfo(a.Left).Type) ?? "int";
        case ReturnStatementSyntax: case ArrowExpressionClauseSyntax:
            { var ms = m.GetEnclosingSymbol(e.SpanStart) as IMethodSymbol; return ms == null ? "int" : (ms.ReturnsVoid ? "int" : T(ms.ReturnType) ?? "int"); }
        case IfStatementSyntax: case WhileStatementSyntax: case DoStatementSyntax: return "bool";
        case PrefixUnaryExpressionSyntax pu when pu.IsKind(SyntaxKind.LogicalNotExpression): return "bool";
        // A dereferenced call returns a pointer to what the dereference is expected as. For
        // example, *Module1.P() assigned to a double local gives double*. A void or void*
        // expectation gives int*.
        case PrefixUnaryExpressionSyntax pu2 when pu2.IsKind(SyntaxKind.PointerIndirectionExpression): { var inner = Expected(pu2, m); return inner == "void" || inner == "void*" ? "int*" : inner + "*"; }
        case BinaryExpressionSyntax b when b.IsKind(SyntaxKind.LogicalAndExpression) || b.IsKind(SyntaxKind.LogicalOrExpression): return "bool";
        // For any other operator, the other operand's type is used. For example, Module1.N() ==
        // someLong gives long; an untyped or object operand gives int.
        case BinaryExpressionSyntax b2: { var other = b2.Left == e ? b2.Right : b2.Left; var t = T(m.GetTypeInfo(other).Type); return t == null || t == "object" ? "int" : t; }
        case ConditionalExpressionSyntax ce when ce.Condition == e: return "bool";
        // A branch of ?: takes the other branch's type. If that is unknown, it takes whatever the
        // whole conditional is expected as.
        case ConditionalExpressionSyntax ce2: { var other = ce2.WhenTrue == e ? ce2.WhenFalse : ce2.WhenTrue; return T(m.GetTypeInfo(other).Type) ?? Expected(ce2, m); }
        case ArgumentSyntax arg when arg.Parent?.Parent is InvocationExpressionSyntax oi:
            {
                // The bound method is used, or else the first overload candidate, because the call
                // may itself fail to bind.
                var si = m.GetSymbolInfo(oi); var cand = si.Symbol as IMethodSymbol ?? si.CandidateSymbols.OfType<IMethodSymbol>().FirstOrDefault();
                // Parameters are matched by the argument's position in the list.
                var idx = ((ArgumentListSyntax)arg.Parent).Arguments.IndexOf(arg);
                if (cand != null && idx < cand.Parameters.Length) return T(cand.Parameters[idx].Type) ?? "int";
                return "int";
            }
        // Same as above, for a constructor argument.
        case ArgumentSyntax arg2 when arg2.Parent?.Parent is ObjectCreationExpressionSyntax oc:
            {
                var si = m.GetSymbolInfo(oc); var cand = si.Symbol as IMethodSymbol ?? si.CandidateSymbols.OfType<IMethodSymbol>().FirstOrDefault();
                var idx = ((ArgumentListSyntax)arg2.Parent).Arguments.IndexOf(arg2);
                if (cand != null && idx < cand.Parameters.Length) return T(cand.Parameters[idx].Type) ?? "int";
                return "int";
            }
        default: return "int";
    }
}
var sb = new StringBuilder();
sb.AppendLine("// Stand-in for the native engine entry points (Module1.xxx) that the code of 032/026 calls and that are");
sb.AppendLine("// defined nowhere: plain, with the signatures of the call sites; they do nothing and return default.");
sb.AppendLine("// Generated from the call sites (argument types and the type each result is used as).");
// Suppresses all warnings in the generated file, such as those about unused parameters.
sb.AppendLine("#pragma warning disable");
sb.AppendLine("internal unsafe partial class Module1");
sb.AppendLine("{");
int n = 0;
// Ordinal ordering keeps the output in the same order on every run.
foreach (var (name, byP) in sigs.OrderBy(k => k.Key, StringComparer.Ordinal))
{
    // A name called from any foreign file is skipped, even when "mine" files call it too.
    if (foreignNames.Contains(name)) continue;
    foreach (var (key, byR) in byP)
    {
        // The return type with the most votes wins. On a tie, the entry the dictionary yields
        // first is taken.
        var ret = byR.OrderByDescending(r => r.Value).First().Key;
        // The key is split back into parameter types. The empty key means no parameters.
        var ps = key.Length == 0 ? new string[0] : key.Split(", ");
        // Parameters are named a0, a1, and so on.
        var decl = string.Join(", ", ps.Select((p, i) => p + " a" + i));
        // Every out parameter must be assigned before the method returns, so each one is set to
        // default.
        var outs = string.Concat(ps.Select((p, i) => p.StartsWith("out ") ? $" a{i} = default;" : ""));
        var body = ret == "void" ? $"{{{outs} }}" : $"{{{outs} return default; }}";
        // A name that is a C# keyword gets an @ prefix, so delete becomes @delete. Identifier text
        // that already starts with @ is kept as it is.
        sb.AppendLine($"    internal static {ret} {(name.StartsWith("@") ? name : (SyntaxFacts.GetKeywordKind(name) != SyntaxKind.None ? "@" + name : name))}({decl}) {body}");
        // n counts overloads written, not distinct names.
        n++;
    }
}
sb.AppendLine("}");
File.WriteAllText(outPath, sb.ToString());
// ---- second part: missing halves of partial pointer-holder classes (ctor, Release...)
var holders = new Dictionary<INamedTypeSymbol, (HashSet<string> ctors, Dictionary<string, string> methods)>(SymbolEqualityComparer.Default);
// CS1729 is a constructor call with an argument count that no constructor takes. CS0103 is again a
// missing bare name.
foreach (var d in comp.GetDiagnostics().Where(d => d.Id == "CS0103" || d.Id == "CS1729"))
{
    var tree = d.Location.SourceTree; if (tree == null || !mine.Any(mm => tree.FilePath.Contains(mm))) continue;
    var model = comp.GetSemanticModel(tree);
    var node = tree.GetRoot().FindNode(d.Location.SourceSpan, getInnermostNodeForTie: true);
    if (d.Id == "CS1729")
    {
        // Only object creations with an explicit argument list are used.
        var oc = node.FirstAncestorOrSelf<ObjectCreationExpressionSyntax>(); if (oc == null || oc.ArgumentList == null) continue;
        var t = model.GetTypeInfo(oc).Type as INamedTypeSymbol; if (t == null || t.TypeKind != TypeKind.Class) continue;
        // A constructor can only be added through a new partial half, so every declaration of the
        // class must be partial.
        if (!t.DeclaringSyntaxReferences.All(r => ((TypeDeclarationSyntax)r.GetSyntax()).Modifiers.Any(SyntaxKind.PartialKeyword))) continue;
        // Argument types only: ref kinds are not recorded for constructors. An unknown type gives
        // object.
        var ps = oc.ArgumentList.Arguments.Select(a => T(model.GetTypeInfo(a.Expression).Type) ?? "object").ToList();
        if (!holders.TryGetValue(t, out var h)) holders[t] = h = (new(), new());
        // The set merges call sites that have the same argument types.
        h.ctors.Add(string.Join(", ", ps));
    }
    else
    {
        // Here CS0103 counts only a bare name called with no arguments.
        if (node is not IdentifierNameSyntax id || id.Parent is not InvocationExpressionSyntax inv || inv.Expression != id || inv.ArgumentList.Arguments.Count != 0) continue;
        var td = node.FirstAncestorOrSelf<ClassDeclarationSyntax>(); if (td == null || td.Identifier.Text == "Module1" || !td.Modifiers.Any(SyntaxKind.PartialKeyword)) continue;
        // The output re-declares the containing type as well, so that container must be partial
        // too. Only the direct container is checked.
        var t = model.GetDeclaredSymbol(td); if (t == null || t.ContainingType != null && !t.ContainingType.DeclaringSyntaxReferences.All(r => ((TypeDeclarationSyntax)r.GetSyntax()).Modifiers.Any(SyntaxKind.PartialKeyword))) continue;
        var ms = node.FirstAncestorOrSelf<BaseMethodDeclarationSyntax>();
        bool isStatic = ms != null && ms.Modifiers.Any(SyntaxKind.StaticKeyword);
        if (!holders.TryGetValue(t, out var h)) holders[t] = h = (new(), new());
        // The last call site seen for a name sets its return type. A "static " prefix marks a
        // static member.
        h.methods[id.Identifier.Text] = (isStatic ? "static " : "") + Expected(inv, model);
    }
}
var hb = new StringBuilder();
hb.AppendLine("// Stand-in for the native halves of the COM pointer holders and wrappers of 032 (the part the native");
hb.AppendLine("// engine compiled): a holder takes the pointer it is given as its interface pointer, and Release");
hb.AppendLine("// lets go of it. Generated from the call sites.");
hb.AppendLine("#pragma warning disable");
int hn = 0;
foreach (var (t, h) in holders.OrderBy(k => k.Key.ToDisplayString()))
{
    // Lists the type and its containing types, outermost first, so the nesting can be reopened.
    var chain = new List<INamedTypeSymbol>(); for (var c = t; c != null; c = c.ContainingType) chain.Insert(0, c);
    var ns = t.ContainingNamespace.IsGlobalNamespace ? null : t.ContainingNamespace.ToDisplayString();
    var ind = "";
    if (ns != null) { hb.AppendLine($"namespace {ns}\n{{"); ind = "    "; }
    foreach (var c in chain)
    {
        var decl = (TypeDeclarationSyntax)c.DeclaringSyntaxReferences[0].GetSyntax();
        // Modifiers are copied from the first declaration. unsafe is dropped because each
        // generated member carries it instead.
        var mods = string.Join(" ", decl.Modifiers.Select(m => m.Text).Where(m => m != "unsafe"));
        hb.AppendLine($"{ind}{mods} {(c.TypeKind == TypeKind.Struct ? "struct" : "class")} {c.Name}{(c.TypeParameters.Length > 0 ? "<" + string.Join(",", c.TypeParameters.Select(tp => tp.Name)) + ">" : "")}");
        hb.AppendLine($"{ind}{{"); ind += "    ";
    }
    // The first instance pointer field. A constructor whose first argument is a pointer stores it
    // here.
    var ptrField = t.GetMembers().OfType<IFieldSymbol>().FirstOrDefault(f => !f.IsStatic && f.Type is IPointerTypeSymbol);
    // Walks every base type looking for Pelvira.McObject.
    bool isMcObject = false; for (var b = t.BaseType; b != null; b = b.BaseType) if (b.ToDisplayString() == "Pelvira.McObject") isMcObject = true;
    // For an McObject subclass that has constructor calls but no explicit parameterless
    // constructor, and none requested, an empty protected internal one is added.
    if (isMcObject && h.ctors.Count > 0 && !t.InstanceConstructors.Any(c => !c.IsImplicitlyDeclared && c.Parameters.Length == 0) && !h.ctors.Contains(""))
    { hb.AppendLine($"{ind}protected internal {t.Name}() {{ }}"); hn++; }
    foreach (var c in h.ctors)
    {
        var ps = c.Length == 0 ? new string[0] : c.Split(", ");
        // When the first argument is a pointer, it is stored in the pointer field, cast to that
        // field's type.
        var assign = ptrField != null && ps.Length > 0 && ps[0].EndsWith("*") ? $" {ptrField.Name} = ({T(ptrField.Type)})a0;" : "";
        // McObject subclasses store the pointer in m_pPtr as IMcObject*. They also store it in
        // their own pointer field when that field has another name.
        if (isMcObject && ps.Length > 0 && ps[0].EndsWith("*")) assign = $" m_pPtr = (global::IMcObject*)a0;" + (ptrField != null && ptrField.Name != "m_pPtr" ? assign : "");
        hb.AppendLine($"{ind}internal unsafe {t.Name}({string.Join(", ", ps.Select((p, i) => p + " a" + i))}) {{{assign} }}");
        hn++;
    }
    foreach (var (name, ret) in h.methods)
    {
        // Strips the static prefix. An int type, the fallback for an unknown use, is written as
        // void.
        bool st = ret.StartsWith("static "); var r = st ? ret.Substring(7) : ret; if (r == "int" ) r = "void";
        // A void method sets the pointer field to null when it has one, if its name contains
        // "Free", or if it contains "Release" on an instance member with a pointer field. Any
        // other void method is empty, and any non-void method returns default.
        var body = r == "void" ? (!st && ptrField != null && name.Contains("Release") || name.Contains("Free") ? $"{{ {ptrField?.Name ?? ""}{(ptrField != null ? " = null;" : "")} }}" : "{ }") : "{ return default; }";
        // A static method cannot reach the instance field, so its body is left empty.
        if (st && body.Contains("= null")) body = "{ }";
        hb.AppendLine($"{ind}internal {(st ? "static " : "")}unsafe {r} {name}() {body}");
        hn++;
    }
    // Closes each reopened type, taking one indent level off each time.
    for (int i = 0; i < chain.Count; i++) { ind = ind.Substring(4); hb.AppendLine($"{ind}}}"); }
    if (ns != null) hb.AppendLine("}");
}
// Written next to the Module1 output file.
File.WriteAllText(Path.Combine(Path.GetDirectoryName(outPath), "NativeHolders.cs"), hb.ToString());
Console.Error.WriteLine($"wrote {hn} holder members in {holders.Count} classes");
Console.Error.WriteLine($"wrote {n} natives ({sigs.Count} names, {foreignNames.Count} foreign)");

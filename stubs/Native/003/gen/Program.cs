// Writes plain stand-ins for the native kernel that the 003 wrappers call: the Module1.* entry points defined
// nowhere and the native structs/enums they point at, with the signatures their callers need.
// Usage: dotnet run -- <file list> <out dir> <net48 reference dir> <hints: ns:Name forces a namespace, enum:Name an enum>
// The file list is every .cs file 003_BelneNor.csproj builds except the generated *.g.cs (hand-written stand-ins included, so what they hold is not written again).
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;

/// <summary>
/// One type the generator writes. Ns and Name form its key in Types. Arity gives its generic
/// parameters, written as T0, T1 and so on. Enum makes Decl write an enum of Members instead of a
/// struct, as long as it has no nested types. Fields maps each field name read on it to that
/// field's type.
/// </summary>
class TypeStub { public string Ns = "", Name; public int Arity; public bool Enum; public SortedSet<string> Members = new(); public SortedDictionary<string, TypeStub> Nested = new(); public SortedDictionary<string, string> Fields = new(); }
/// <summary>
/// One written overload. Pars holds a type per argument, null while unknown and written as void*.
/// Mods holds the ref keyword each argument was passed with. Ret is the result type, null while
/// unknown and written as void. Weak marks a result taken only from a pointer cast or a void*
/// place, which a firmer context may replace.
/// </summary>
class Sig { public bool Weak; public string Ret; public List<string> Pars = new(); public List<string> Mods = new(); }

static class Gen
{
    /// <summary>
    /// Holds top-level stubs only. A nested stub lives in its owner's Nested and is reached through
    /// Find, so these keys must match the strings that Key and Find build.
    /// </summary>
    static readonly SortedDictionary<string, TypeStub> Types = new();   // key: ns|name
    static readonly SortedSet<string> Namespaces = new();
    /// <summary>
    /// Methods to write, keyed first by owner: "Module1", "BelneNor.ActualTypeObjFactory", the Key
    /// of a stub type for static calls, or that key plus "!" for instance calls. Then by method
    /// name, then by argument count plus 1000 times the overload variant.
    /// </summary>
    static readonly SortedDictionary<string, SortedDictionary<string, Dictionary<int, Sig>>> Owners = new(StringComparer.Ordinal);
    static SortedDictionary<string, Dictionary<int, Sig>> Fn(string o) { if (!Owners.TryGetValue(o, out var f)) Owners[o] = f = new(StringComparer.Ordinal); return f; }
    static readonly HashSet<string> Manual = new() ;                     // names left to a person: listed, not written
    /// <summary>
    /// Lines for the report file: names that were written but flagged, and calls that were left
    /// alone.
    /// </summary>
    static readonly List<string> Report = new();

    /// <summary>
    /// Each pass writes the stubs known so far and compiles the callers with them. OnDiag turns
    /// each error into a type, namespace, field or enum member, and Calls turns each call into a
    /// method signature. What one pass learns lets the next pass bind more names and surface the
    /// next layer of errors.
    /// </summary>
    static int Main(string[] a)
    {
        var files = File.ReadAllLines(a[0]).Where(f => f.Trim() != "").ToList();
        // Every DLL in the reference folder and in its Facades subfolder is referenced;
        // Directory.GetFiles throws if Facades does not exist.
        var refs = Directory.GetFiles(a[2], "*.dll").Concat(Directory.GetFiles(Path.Combine(a[2], "Facades"), "*.dll"))
            .Select(p => (MetadataReference)MetadataReference.CreateFromFile(p)).ToList();
        var po = new CSharpParseOptions(LanguageVersion.Latest);
        var trees = files.Select(f => CSharpSyntaxTree.ParseText(File.ReadAllText(f), po, f)).ToList();
        // The hints file is optional: with fewer than four arguments or no such file, Manual stays
        // empty. Lines are trimmed and then matched exactly as "ns:Name", "enum:Name" or
        // "cls:Name".
        foreach (var m in a.Length > 3 && File.Exists(a[3]) ? File.ReadAllLines(a[3]) : new string[0]) Manual.Add(m.Trim());
        var opts = new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary, allowUnsafe: true);
        int last = -1;
        // At most 12 passes. Emit is rebuilt from the current state at the start of each, so every
        // compilation sees the latest signatures.
        for (int pass = 0; pass < 12; pass++)
        {
            var stubs = Emit().Select(kv => CSharpSyntaxTree.ParseText(kv.Value, po, "gen:" + kv.Key));
            var comp = CSharpCompilation.Create("x", trees.Concat(stubs), refs, opts);
            var diags = comp.GetDiagnostics().Where(d => d.Severity == DiagnosticSeverity.Error).ToList();
            Console.Error.WriteLine($"pass {pass}: {diags.Count} errors");
            // Overwritten on each pass, so the file left behind lists the errors of the last pass
            // that ran.
            File.WriteAllLines(Path.Combine(Path.GetTempPath(), "003-gen-errors.txt"), diags.Select(d => d.Id + " " + d.Location.GetLineSpan() + " " + d.GetMessage()));
            // Record reads Pass and holds back calls with unresolved argument types while it is
            // below 3.
            int before = Count(); Pass = pass;
            foreach (var d in diags) OnDiag(comp, d);
            foreach (var t in trees) Calls(comp, t);
            // Stops only after pass 2, and only when a pass learned nothing by Count and its error
            // count equals the one noted at the previous such pass. Stalls with 40 then 38 errors
            // go on; 40 then 40 stop. Replacing one known type with another does not change Count,
            // which is why the error count is compared as well.
            if (Count() == before && pass > 1) { if (last == diags.Count) break; last = diags.Count; }
        }
        Directory.CreateDirectory(a[1]);
        // Emit runs once more here, so the written files also hold what the last pass learned
        // after its compile.
        foreach (var kv in Emit()) File.WriteAllText(Path.Combine(a[1], kv.Key), kv.Value);
        // Distinct drops repeats, since the same name or call is reported again on every pass.
        File.WriteAllLines(Path.Combine(Path.GetTempPath(), "003-gen-report.txt"), Report.Distinct());
        return 0;
    }

    /// <summary>
    /// Measures how much is known: stubs, namespaces, the members, nested types and fields of
    /// top-level stubs, overloads, and how many results and parameters have a type. Nothing is ever
    /// removed and a known type never becomes null again, so it never shrinks.
    /// </summary>
    static int Count() => Types.Count + Namespaces.Count + Types.Values.Sum(t => t.Members.Count + t.Nested.Count + t.Fields.Count)
        + Owners.Values.SelectMany(x => x.Values).Sum(v => v.Count + v.Values.Count(s => s.Ret != null) + v.Values.Sum(s => s.Pars.Count(p => p != null)));

    /// <summary>
    /// Get-or-create by namespace and name. The arity is taken only when the stub is first made,
    /// and a generic and a plain type of the same name share one stub.
    /// </summary>
    static TypeStub T(string ns, string name, int arity = 0)
    {
        var k = ns + "|" + name;
        if (!Types.TryGetValue(k, out var t)) Types[k] = t = new TypeStub { Ns = ns, Name = name, Arity = arity };
        return t;
    }

    /// <summary>
    /// Turns one compile error into knowledge: a namespace, a stub type, a nested type, an enum
    /// flag or member, or a typed field, chosen by the error code and by where the name stands.
    /// </summary>
    static void OnDiag(Compilation comp, Diagnostic d)
    {
        var tree = d.Location.SourceTree; if (tree == null) return;
        var node = tree.GetRoot().FindNode(d.Location.SourceSpan, getInnermostNodeForTie: true);
        var sm = comp.GetSemanticModel(tree);
        if (d.Id == "CS0234" && node is MemberAccessExpressionSyntax mx) node = mx.Name; else if (d.Id == "CS0234" && node is QualifiedNameSyntax qx) node = qx.Right;   // N.T reported on the whole name
        var args = d.GetMessage();
        // Only simple and generic names are learned from. Any other node leaves name null and,
        // once the cast check is past, ends at the next test.
        string name = node is GenericNameSyntax g ? g.Identifier.ValueText : node is IdentifierNameSyntax i ? i.Identifier.ValueText : null;
        int arity = node is GenericNameSyntax g2 ? g2.Arity : 0;
        // CS0030 is "cannot convert type"; the cast is found by walking up from the node the error
        // points at.
        if (d.Id == "CS0030" && node.AncestorsAndSelf().OfType<CastExpressionSyntax>().FirstOrDefault() is CastExpressionSyntax cx)
        {   // a native type cast to or from an enum or a number is an enum
            var from = sm.GetTypeInfo(cx.Expression).Type; var to = sm.GetTypeInfo(cx.Type).Type;
            bool Num(ITypeSymbol x) => x != null && (x.TypeKind == TypeKind.Enum || x.SpecialType is >= SpecialType.System_SByte and <= SpecialType.System_UInt64);
            // Both directions are tried, so (X)5 and (int)x each mark a stub X as an enum. This
            // holds only while X has no fields and no static methods recorded under its key, since
            // those need a struct.
            foreach (var (a1, b1) in new[] { (from, to), (to, from) })
                if (a1 is INamedTypeSymbol na && Find(na) is TypeStub ts1 && Num(b1) && ts1.Fields.Count == 0 && !Owners.ContainsKey(Key(na))) ts1.Enum = true;
            return;
        }
        if (name == null) return;
        // An "ns:" hint makes an unresolved name a namespace instead of a type, for CS0246 and
        // CS0400 only.
        if (Manual.Contains("ns:" + name) && (d.Id == "CS0246" || d.Id == "CS0400")) { Namespaces.Add(name); return; }
        // The "enum:" hint marks the stub but does not return, so the error is still handled by
        // the switch below.
        if (Manual.Contains("enum:" + name)) T("", name).Enum = true;
        if (Manual.Contains("cls:" + name) && (d.Id == "CS0103" || d.Id == "CS0122")) { T("", name); return; }   // another name the callers give the kernel's entry points
        switch (d.Id)
        {
            case "CS0246":
                // CS0246 is "type or namespace not found". In a using directive the name must be a
                // namespace; anywhere else it becomes a stub in the global namespace.
                if (node.Parent is UsingDirectiveSyntax) { Namespaces.Add(name); return; }
                                // Reported when the name stands in no native position (see
                                // IsNativeUse), yet the stub is still made so the compile can go
                                // on.
                                if (!IsNativeUse(node)) Report.Add($"managed-use {name} at {d.Location.GetLineSpan()}: {node.Parent.Parent}");
                T("", name, arity); EnumHint(sm, node, T("", name, arity)); return;
            // CS0400 is the same error for a name written after global::, so the stub also goes
            // into the global namespace.
            case "CS0400": { var t = T("", name, arity); EnumHint(sm, node, t); return; }
            // CS0234 is "does not exist in the namespace". The stub goes into the namespace
            // written to the left of the name, so global::A.B.C gives C in namespace A.B.
            case "CS0234":
            {
                var left = node.Parent is QualifiedNameSyntax q2 ? q2.Left : node.Parent is MemberAccessExpressionSyntax ma ? ma.Expression : null;
                if (left == null) return;
                var ns = left.ToString().Replace("global::", "");
                // A name the callers expect in BelneNor or TelvoVel is reported, then still
                // written as a stub there.
                if (ns == "BelneNor" || ns == "TelvoVel") Report.Add($"missing-in-{ns} {name} at {d.Location.GetLineSpan()}: {node.Parent.Parent}");
                if (Manual.Contains("ns:" + ns + "." + name)) { Namespaces.Add(ns + "." + name); return; }
                var t = T(ns, name, arity); EnumHint(sm, node, t); return;
            }
            // CS0426 is "does not exist in the type". The name becomes a nested stub of the type
            // on its left, but only when that type is itself a stub.
            case "CS0426":
            {
                var left = node.Parent is QualifiedNameSyntax q3 ? q3.Left : node.Parent is MemberAccessExpressionSyntax ma3 ? ma3.Expression : null;
                var sym = left == null ? null : sm.GetSymbolInfo(left).Symbol as INamedTypeSymbol;
                var owner = sym == null ? null : Find(sym);
                if (owner == null) { Report.Add($"nested-in-real {name} at {d.Location.GetLineSpan()}"); return; }
                // A nested stub keeps Ns empty; its place comes only from the owner's Nested.
                if (!owner.Nested.ContainsKey(name)) owner.Nested[name] = new TypeStub { Name = name };
                EnumHint(sm, node, owner.Nested[name]); return;
            }
            // CS0117 and CS1061 report a member a type lacks. Only the member name of an access
            // such as X.M or p->M is learned from.
            case "CS0117": case "CS1061":
            {
                if (node.Parent is not MemberAccessExpressionSyntax ma4 || ma4.Name != node) return;
                var ty = sm.GetTypeInfo(ma4.Expression).Type ?? sm.GetSymbolInfo(ma4.Expression).Symbol as ITypeSymbol;
                // For p->M the receiver is a pointer, so the member goes on the struct it points
                // at.
                if (ty is IPointerTypeSymbol pt) ty = pt.PointedAtType;
                var owner = ty is INamedTypeSymbol nt ? Find(nt) : null;
                if (owner == null) return;
                // Calls are left to Calls and Record. A call made on a value rather than on a type
                // name is also reported.
                if (node.Parent.Parent is InvocationExpressionSyntax) { if (sm.GetSymbolInfo(ma4.Expression).Symbol is not INamedTypeSymbol) Report.Add($"method-on-stub {owner.Name}.{name} at {d.Location.GetLineSpan()}"); return; }
                // T.X.f(...): X is a class nested in the stand-in, holding the entry points f
                if (sm.GetSymbolInfo(ma4.Expression).Symbol is INamedTypeSymbol && ma4.Parent is MemberAccessExpressionSyntax q5 && q5.Expression == ma4 && q5.Parent is InvocationExpressionSyntax) { if (!owner.Nested.ContainsKey(name)) owner.Nested[name] = new TypeStub { Name = name }; return; }
                // A member read on a type name, such as X.Value, makes X an enum holding that
                // member.
                if (sm.GetSymbolInfo(ma4.Expression).Symbol is INamedTypeSymbol) { owner.Enum = true; owner.Members.Add(name); return; }
                // A member read on a value becomes a field typed by the place that reads it: int n
                // = p->Count gives public int Count. When the place tells nothing, the field is
                // long.
                owner.Fields[name] = Ctx(sm, (ExpressionSyntax)node.Parent) ?? "long";
                return;
            }
        }
    }

    static bool IsNsPrefix(SyntaxNode node) => node.Parent is QualifiedNameSyntax q && q.Parent is QualifiedNameSyntax q2 && q2.Left == q && !(q.Parent.Parent is UsingDirectiveSyntax) && false;

    /// <summary>
    /// A name counts as native when it is the pointed-at type of a pointer, part of a using
    /// directive, a type argument or the operand of sizeof. Qualifiers are climbed first, so A.B*
    /// counts for B.
    /// </summary>
    static bool IsNativeUse(SyntaxNode n)
    {
        while (n.Parent is QualifiedNameSyntax || n.Parent is AliasQualifiedNameSyntax) n = n.Parent;
        return n.Parent is PointerTypeSyntax || n.Parent is UsingDirectiveSyntax || n.Parent is TypeArgumentListSyntax || n.Parent is SizeOfExpressionSyntax;
    }

    /// <summary>
    /// Maps a type symbol back to its stub, or gives null for a type the generator does not write.
    /// Nested types are found through their owner's Nested, top-level ones by namespace and name;
    /// arity is ignored.
    /// </summary>
    static TypeStub Find(INamedTypeSymbol s)
    {
        if (s.ContainingType != null) { var o = Find(s.ContainingType); return o != null && o.Nested.TryGetValue(s.Name, out var n) ? n : null; }
        var ns = s.ContainingNamespace.IsGlobalNamespace ? "" : s.ContainingNamespace.ToDisplayString();
        return Types.TryGetValue(ns + "|" + s.Name, out var t) ? t : null;
    }

    // A native type cast from an enum or an integer, or read as T.Member, is an enum.
    static void EnumHint(SemanticModel sm, SyntaxNode node, TypeStub t)
    {
        var n = node; while (n.Parent is QualifiedNameSyntax || n.Parent is AliasQualifiedNameSyntax) n = n.Parent;
        // Applies only when the name is the type a cast converts to and the converted value is an
        // enum or an integer from sbyte to ulong. Bool, char and floating types do not count.
        if (n.Parent is CastExpressionSyntax c && c.Type == n)
        {
            var st = sm.GetTypeInfo(c.Expression).Type;
            if (st != null && (st.TypeKind == TypeKind.Enum || st.SpecialType is >= SpecialType.System_SByte and <= SpecialType.System_UInt64)) t.Enum = true;
        }
    }

    static string Name(ITypeSymbol t)
    {
        // Null means unknown: an error type or a tuple gives no usable name, and the caller then
        // keeps the type open.
        if (t == null || t.TypeKind == TypeKind.Error) return null;
        if (t is INamedTypeSymbol nt && nt.IsTupleType) return null;
        if (t is IPointerTypeSymbol pt) return Name(pt.PointedAtType) is string pn ? pn + "*" : null;   // keeps global:: on the native type inside namespaces
        // The fully qualified form with global:: resolves the same way inside any namespace a stub
        // is written into. Special types come out as keywords such as int, matching the Num table.
        return t.ToDisplayString(SymbolDisplayFormat.FullyQualifiedFormat);
    }

    // The type an expression is used as, read from where it stands.
    static string Ctx(SemanticModel sm, ExpressionSyntax e)
    {
        // Parentheses and checked(...) are climbed, so (f()) and checked(f()) are read like f().
        SyntaxNode n = e;
        while (n.Parent is ParenthesizedExpressionSyntax || n.Parent is CheckedExpressionSyntax) n = n.Parent;
        var p = n.Parent;
        switch (p)
        {
            // A call standing as a statement has its value dropped, hence "void".
            case ExpressionStatementSyntax: return "void";
            case CastExpressionSyntax c: return Name(sm.GetTypeInfo(c.Type).Type);
            case ReturnStatementSyntax:
            case ArrowExpressionClauseSyntax:
            {
                // The nearest enclosing member decides. Inside a lambda or anonymous method no
                // declared result type can be read, so the answer is null.
                if (p.Ancestors().FirstOrDefault(x => x is LambdaExpressionSyntax || x is AnonymousMethodExpressionSyntax || x is LocalFunctionStatementSyntax || x is BaseMethodDeclarationSyntax || x is AccessorDeclarationSyntax || x is PropertyDeclarationSyntax || x is IndexerDeclarationSyntax) is SyntaxNode owner)
                {
                    if (owner is LambdaExpressionSyntax || owner is AnonymousMethodExpressionSyntax) return null;
                    var sym = sm.GetDeclaredSymbol(owner);
                    // A void method gives null rather than "void", so returning from it adds
                    // nothing.
                    if (sym is IMethodSymbol m) return m.ReturnsVoid ? null : Name(m.ReturnType);
                    if (sym is IPropertySymbol ps) return Name(ps.Type);
                }
                return null;
            }
            case EqualsValueClauseSyntax ev:
                if (ev.Parent is VariableDeclaratorSyntax vd && vd.Parent is VariableDeclarationSyntax decl)
                {
                    // With an explicit type, as in int n = f(), the declared type is used. With
                    // var, the first later use of the variable in its block whose own context is
                    // known decides.
                    if (!decl.Type.IsVar) return Name(sm.GetTypeInfo(decl.Type).Type);
                    // var x = f(); ... return x;  takes the type the member returns
                    // var x = f(); ... g(x) / return x;  takes the type the first use of x needs
                    var use = vd.Ancestors().OfType<BlockSyntax>().FirstOrDefault()?.DescendantNodes().OfType<IdentifierNameSyntax>().FirstOrDefault(id => id.Identifier.ValueText == vd.Identifier.ValueText && id.SpanStart > vd.Span.End && Ctx(sm, id) != null);
                    return use == null ? null : Ctx(sm, use);
                }
                // A parameter's default value takes the parameter's type.
                if (ev.Parent is ParameterSyntax ps2) return Name(sm.GetDeclaredSymbol(ps2)?.Type);
                return null;
            // Either side of an assignment takes the type of the other side.
            case AssignmentExpressionSyntax asg when asg.Right == n: return Name(sm.GetTypeInfo(asg.Left).Type);
            case AssignmentExpressionSyntax asg2 when asg2.Left == n: return Name(sm.GetTypeInfo(asg2.Right).Type);
            // The conditions of if, while and do, like the operand of !, must be bool.
            case IfStatementSyntax: case WhileStatementSyntax: case DoStatementSyntax: return "bool";
            case PrefixUnaryExpressionSyntax pu when pu.IsKind(SyntaxKind.LogicalNotExpression): return "bool";
            case PrefixUnaryExpressionSyntax pd when pd.IsKind(SyntaxKind.PointerIndirectionExpression): return Ctx(sm, pd) is string v && v != "void" ? v + "*" : null;   // *f() = x, T y = *f()
            // A branch of ?: takes the other branch's type. When that is unknown, it takes the
            // type the whole ?: is used as.
            case ConditionalExpressionSyntax ce: if (ce.Condition == n) return "bool"; return Name(sm.GetTypeInfo(ce.WhenTrue == n ? ce.WhenFalse : ce.WhenTrue).Type) ?? Ctx(sm, ce);
            case BinaryExpressionSyntax b:
                if (b.IsKind(SyntaxKind.LogicalAndExpression) || b.IsKind(SyntaxKind.LogicalOrExpression)) return "bool";
                var other = b.Left == n ? b.Right : b.Left;
                // Comparing with null makes the open side void*. Any other operand lends its own
                // type, so f() + 1 gives int.
                if (other.IsKind(SyntaxKind.NullLiteralExpression)) return "void*";
                return Name(sm.GetTypeInfo(other).Type);
            case ArgumentSyntax arg when arg.Parent is ArgumentListSyntax al && al.Parent is InvocationExpressionSyntax inv:
            {
                var si = sm.GetSymbolInfo(inv);
                // among overloads, the first one taking as many arguments as the call gives
                var m = (si.Symbol ?? si.CandidateSymbols.OfType<IMethodSymbol>().FirstOrDefault(c => c.Parameters.Length == al.Arguments.Count)) as IMethodSymbol;
                int idx = al.Arguments.IndexOf(arg);
                // The index is checked because the chosen method can have fewer parameters than
                // the call has arguments.
                if (m != null && idx < m.Parameters.Length) return Name(m.Parameters[idx].Type);
                return null;
            }
            case ArgumentSyntax arg2 when arg2.Parent is ArgumentListSyntax al2 && al2.Parent is ObjectCreationExpressionSyntax oc:
            {
                var si = sm.GetSymbolInfo(oc);
                // For example, with candidates (int) and (double), double wins at index 10 over
                // int at 5. A pointer scores 100, and a non-number scores -1.
                int idx = al2.Arguments.IndexOf(arg2);
                // among constructors taking as many arguments, one taking a pointer there, else the widest number
                var m = (si.Symbol ?? si.CandidateSymbols.OfType<IMethodSymbol>().Where(c => c.Parameters.Length == al2.Arguments.Count)
                    .OrderByDescending(c => c.Parameters[idx].Type is IPointerTypeSymbol ? 100 : Array.IndexOf(Num, Name(c.Parameters[idx].Type))).FirstOrDefault()) as IMethodSymbol;
                if (m != null && idx < m.Parameters.Length) return Name(m.Parameters[idx].Type);
                return null;
            }
        }
        return null;
    }

    // The class a call goes to when it is one whose missing members are written here: Module1, the wrapper factory, a native stub.
    static string OwnerOf(SemanticModel sm, ExpressionSyntax target, InvocationExpressionSyntax inv)
    {
        if (target is MemberAccessExpressionSyntax ma)
        {
            if (sm.GetSymbolInfo(ma.Expression).Symbol is not INamedTypeSymbol t)
            {
                // a call on a native struct reached through its pointer (p->At(i)): an instance member of the stand-in
                var it = sm.GetTypeInfo(ma.Expression).Type; if (it is IPointerTypeSymbol ip) it = ip.PointedAtType;
                // The "!" suffix keeps instance methods apart from static ones in Owners. Enums
                // get none, since they hold no methods.
                return it is INamedTypeSymbol nit && Find(nit) is TypeStub ist && !ist.Enum ? Key(nit) + "!" : null;
            }
            if (t.Name == "Module1" && t.ContainingNamespace.IsGlobalNamespace) return "Module1";
            if (t.Name == "ActualTypeObjFactory" && t.ContainingNamespace.ToDisplayString() == "BelneNor") return "BelneNor.ActualTypeObjFactory";
            var st = Find(t); if (st != null && !st.Enum) return Key(t);
            return null;
        }
        // A bare call f(...) counts only inside a class named Module1, where it reaches Module1's
        // own members.
        if (target is IdentifierNameSyntax)
            return inv.Ancestors().OfType<ClassDeclarationSyntax>().FirstOrDefault()?.Identifier.Text == "Module1" ? "Module1" : null;
        return null;
    }
    /// <summary>
    /// Must build the same string Emit hands to Decl ("ns|name", with nested names joined by "+"),
    /// or recorded methods would land in no written struct.
    /// </summary>
    static string Key(INamedTypeSymbol t) => t.ContainingType != null ? Key(t.ContainingType) + "+" + t.Name : (t.ContainingNamespace.IsGlobalNamespace ? "" : t.ContainingNamespace.ToDisplayString()) + "|" + t.Name;

    /// <summary>
    /// A call bound to a generated method may refine its signature through Bound, and an unbound
    /// call with a known owner is recorded. Anything else is left to the compile errors.
    /// </summary>
    static void Calls(Compilation comp, SyntaxTree tree)
    {
        var sm = comp.GetSemanticModel(tree);
        foreach (var inv in tree.GetRoot().DescendantNodes().OfType<InvocationExpressionSyntax>())
        {
            var si = sm.GetSymbolInfo(inv);
            if (si.Symbol != null) { Bound(sm, inv, si.Symbol); continue; }
            var owner = OwnerOf(sm, inv.Expression, inv); if (owner == null) continue;
            // OwnerOf gives an owner only for X.f(...) or f(...), so the target here is one of
            // these two shapes.
            var name = inv.Expression is MemberAccessExpressionSyntax ma ? ma.Name.Identifier.ValueText : ((IdentifierNameSyntax)inv.Expression).Identifier.ValueText;
            var args = inv.ArgumentList.Arguments;
            // a name Module1 already holds with another arity/signature that isn't one of ours: leave to a person
            if (si.CandidateSymbols.Any(m => m is IMethodSymbol cm && cm.Parameters.Length == inv.ArgumentList.Arguments.Count && !m.DeclaringSyntaxReferences.Any(r => r.SyntaxTree.FilePath.StartsWith("gen:")))) { Report.Add($"mismatch {name} at {inv.GetLocation().GetLineSpan()}"); continue; }
            Record(sm, inv, owner, name);
        }
    }

    /// <summary>
    /// Adds one call to its owner's methods. It finds or opens an overload variant whose known
    /// parameter types agree, widens each parameter with this call's argument type, and settles the
    /// result type from where the call stands.
    /// </summary>
    static void Record(SemanticModel sm, InvocationExpressionSyntax inv, string owner, string name)
    {
        {
            var args = inv.ArgumentList.Arguments;
            var funcs = Fn(owner);
            if (!funcs.TryGetValue(name, out var byN)) funcs[name] = byN = new();
            var ts = new string[args.Count];
            // in the first passes a call is written only once its arguments' native types exist, so that overloads split on them
            if (Pass < 3 && args.Any(x => x.Expression is not InvocationExpressionSyntax && Err(sm.GetTypeInfo(x.Expression).Type))) return;
            // A null literal fits any pointer, so it leaves its parameter open.
            for (int i = 0; i < args.Count; i++)
            {
                var ex = args[i].Expression;
                string t = ex.IsKind(SyntaxKind.NullLiteralExpression) ? null : Name(sm.GetTypeInfo(ex).Type);
                // &f, where f is no local, parameter or field, takes the address of a function, so
                // the parameter becomes a function pointer.
                if (ex is PrefixUnaryExpressionSyntax au && au.IsKind(SyntaxKind.AddressOfExpression) && (sm.GetSymbolInfo(au.Operand).Symbol ?? sm.GetSymbolInfo(au.Operand).CandidateSymbols.FirstOrDefault()) is not ILocalSymbol and not IParameterSymbol and not IFieldSymbol)
                {
                    t = "delegate*<void*, void>";   // a native deleter handed on by address
                    // When f itself cannot be resolved, Module1 gets f(void*) under key 1, so that
                    // &f binds on the next pass.
                    if (sm.GetSymbolInfo(au.Operand).Symbol == null && !sm.GetSymbolInfo(au.Operand).CandidateSymbols.Any())
                    {
                        var dn = au.Operand is MemberAccessExpressionSyntax dm ? dm.Name.Identifier.ValueText : au.Operand is IdentifierNameSyntax di ? di.Identifier.ValueText : null;
                        if (dn != null && !Fn("Module1").ContainsKey(dn)) Fn("Module1")[dn] = new() { [1] = new Sig { Pars = { "void*" }, Mods = { "" } } };
                    }
                }
                // out var x leaves the type open; out T x takes T.
                if (ex is DeclarationExpressionSyntax de) t = de.Type.IsVar ? null : Name(sm.GetTypeInfo(de.Type).Type);
                // A void argument type would be unusable as a parameter, so it counts as unknown.
                ts[i] = t == "void" ? null : t;
            }
            // one overload per set of pointer types: calls that hand on different native types stay apart (key: count + 1000 * variant)
            Sig sig = null;
            // Keys n, n+1000, n+2000 and so on are tried in turn. The first variant whose
            // parameters don't clash is reused; otherwise a new one opens with every type unknown
            // and this call's ref keywords. Calls f(a) with an A* and f(b) with a B* fill keys 1
            // and 1001.
            for (int k = 0; sig == null; k++)
                if (!byN.TryGetValue(args.Count + 1000 * k, out var sk)) { byN[args.Count + 1000 * k] = sig = new Sig(); foreach (var x in args) { sig.Pars.Add(null); sig.Mods.Add(x.RefKindKeyword.Text); } }
                else if (Enumerable.Range(0, args.Count).All(i => !Clash(sk.Pars[i], ts[i]))) sig = sk;
            for (int i = 0; i < args.Count; i++) sig.Pars[i] = Unify(sig.Pars[i], ts[i]);
            var r = Ctx(sm, inv);
            // a cast to a pointer takes any pointer: it settles the result type only when nothing else does
            bool weak = r != null && r.EndsWith("*") && (r.StartsWith("void*") || Outer(inv) is CastExpressionSyntax);
            // A weak result never replaces a known one. A missing or void result takes any result,
            // and a weak one gives way to a firm one. For a result read once as double and once as
            // int, int wins (index 5 over 10), since int converts implicitly to double.
            if (r == null || (weak && sig.Ret != null && sig.Ret != "void")) { }
            else if (sig.Ret == null || sig.Ret == "void" || (sig.Weak && !weak)) { sig.Ret = r; sig.Weak = weak; }
            else { int ia = Array.IndexOf(Num, sig.Ret), ib = Array.IndexOf(Num, r); sig.Ret = ia > 0 && ib > 0 && (ia >= 9) != (ib >= 9) ? Num[Math.Min(ia, ib)] : Unify(sig.Ret, r); }   // an integer widens into every floating place that reads it
        }
    }

    static int Pass;
    /// <summary>
    /// True for an error type or any pointer to one, such as X** with X unresolved.
    /// </summary>
    static bool Err(ITypeSymbol t) => t != null && (t.TypeKind == TypeKind.Error || t is IPointerTypeSymbol p && Err(p.PointedAtType));

    /// <summary>
    /// Gives the node around a call after climbing parentheses and dereferences, so (T*)*f() and
    /// (T*)(f()) are both seen as casts.
    /// </summary>
    static SyntaxNode Outer(SyntaxNode n) { while (n.Parent is ParenthesizedExpressionSyntax || n.Parent.IsKind(SyntaxKind.PointerIndirectionExpression)) n = n.Parent; return n.Parent; }

    static bool Ptr(string a) => a.EndsWith("*") || a == "global::System.IntPtr";
    /// <summary>
    /// Two known types clash when they differ, unless the held one is void*, which takes any
    /// pointer, or both are non-bool numbers, which Unify widens instead.
    /// </summary>
    static bool Clash(string a, string b) => a != null && b != null && a != b && a != "void*" && !(Array.IndexOf(Num, a) > 0 && Array.IndexOf(Num, b) > 0);

    // a call bound to a written stand-in whose result type wasn't known yet (e.g. a call nested in another): take it from where it stands
    static void Bound(SemanticModel sm, InvocationExpressionSyntax inv, ISymbol s)
    {
        // Only methods this generator wrote are refined; calls bound to other methods are left
        // alone.
        if (s is not IMethodSymbol m || !m.DeclaringSyntaxReferences.Any(r => r.SyntaxTree.FilePath.StartsWith("gen:"))) return;
        var owner = OwnerOf(sm, inv.Expression, inv); if (owner == null || !Owners.TryGetValue(owner, out var fs) || !fs.TryGetValue(m.Name, out var byN)) return;
        var ps = m.Parameters.Select(p => p.Type.ToDisplayString(SymbolDisplayFormat.FullyQualifiedFormat)).ToList();
        // The overload is found by comparing its written parameter list, with open types as void*,
        // to the bound method's. Record runs again when a parameter or the result is still open,
        // the result is weak, or the result is void while this call reads a value.
        var sig = byN.Values.FirstOrDefault(x => x.Pars.Count == ps.Count && x.Pars.Select((p, i) => p ?? "void*").SequenceEqual(ps));
        // a parameter or result written before its type was known is settled by the calls that bind to it now
        if (sig != null && (sig.Pars.Any(p => p == null) || sig.Ret == null || sig.Weak || sig.Ret == "void" && Ctx(sm, inv) is string c && c != "void")) Record(sm, inv, owner, m.Name);
    }

    /// <summary>
    /// Ordered from narrow to wide. Index 0 (bool) is kept out of every numeric test by the &gt; 0
    /// checks, and indices 9 and up are the floating types.
    /// </summary>
    static readonly string[] Num = { "bool", "sbyte", "byte", "short", "ushort", "int", "uint", "long", "ulong", "float", "double" };
    /// <summary>
    /// Merges two guesses for one type. int and long give long, int and float give float, and two
    /// different pointers give void*. A pointer wins over a non-pointer, two BelneNor classes give
    /// object, and otherwise the first guess stays.
    /// </summary>
    static string Unify(string a, string b)
    {
        if (a == null) return b; if (b == null || a == b) return a;
        if (a.EndsWith("*") && b.EndsWith("*")) return "void*";
        int ia = Array.IndexOf(Num, a), ib = Array.IndexOf(Num, b);
        if (ia > 0 && ib > 0) return Num[Math.Max(ia, ib)];
        if (a.EndsWith("*") || b.EndsWith("*")) return a.EndsWith("*") ? a : b;
        if (ia < 0 && ib < 0 && a.StartsWith("global::BelneNor.") && b.StartsWith("global::BelneNor.")) return "object";   // two wrapper classes: each caller casts
        return a;
    }

    /// <summary>
    /// Writes one stub and, recursively, its nested types. It is an enum when flagged and without
    /// nested types; otherwise it is an unsafe partial struct holding its fields, static and
    /// instance methods, and nested stubs.
    /// </summary>
    static string Decl(TypeStub t, string ind, string key)
    {
        // Shared by static and instance methods, so a name with one parameter list is written once
        // even when recorded under both keys.
        var seen = new HashSet<string>();
        var ms = (Owners.TryGetValue(key, out var fs) ? Methods(fs, ind + "    ", "public", true, seen) : "") + (Owners.TryGetValue(key + "!", out var fi) ? Methods(fi, ind + "    ", "public", false, seen) : "");
        // Arity 2 gives <T0, T1>.
        var gen = t.Arity == 0 ? "" : "<" + string.Join(", ", Enumerable.Range(0, t.Arity).Select(i => "T" + i)) + ">";
        // An enum is written with its members only; fields or methods recorded on it are dropped.
        if (t.Enum && t.Nested.Count == 0) return $"{ind}public enum {t.Name} {{ {string.Join(", ", t.Members)} }}";
        var body = string.Join(" ", t.Fields.Select(f => $"public {f.Value} {f.Key};"));
        if (t.Nested.Count == 0 && ms == "") return $"{ind}public unsafe partial struct {t.Name}{gen} {{ {body}{(body == "" ? "" : " ")}}}";
        return $"{ind}public unsafe partial struct {t.Name}{gen}\n{ind}{{\n{(body == "" ? "" : ind + "    " + body + "\n")}{ms}{string.Join("\n", t.Nested.Values.Select(x => Decl(x, ind + "    ", key + "+" + x.Name)))}{(t.Nested.Count > 0 ? "\n" : "")}{ind}}}";
    }

    /// <summary>
    /// Writes each recorded overload as a method with parameters a0, a1 and so on, whose body does
    /// nothing and returns default.
    /// </summary>
    static string Methods(SortedDictionary<string, Dictionary<int, Sig>> fs, string ind, string acc, bool isStatic = true, HashSet<string> seen = null)
    {
        var f = new System.Text.StringBuilder();
        seen ??= new HashSet<string>();
        foreach (var kv in fs)
            foreach (var s in kv.Value.Values)
            {
                if (!seen.Add(kv.Key + "(" + string.Join(",", s.Pars.Select((p, i) => s.Mods[i] + (p ?? "void*").Replace("global::", ""))) + ")")) continue;   // one member for one parameter list
                // An open result is written as void.
                var ret = s.Ret ?? "void";
                var ps = string.Join(", ", s.Pars.Select((p, i) => $"{(s.Mods[i] == "" ? "" : s.Mods[i] + " ")}{p ?? "void*"} a{i}"));
                // Out parameters must be assigned before the method returns, so each is set to
                // default.
                var outs = string.Concat(s.Mods.Select((m, i) => m == "out" ? $"a{i} = default; " : ""));
                // A name that is a C# keyword is escaped with @, as in @event.
                var name = SyntaxFacts.GetKeywordKind(kv.Key) != SyntaxKind.None ? "@" + kv.Key : kv.Key;
                var st = isStatic ? "static " : "";
                f.Append(ret == "void" ? $"{ind}{acc} {st}unsafe void {name}({ps}) {{ {outs}}}\n" : $"{ind}{acc} {st}unsafe {ret} {name}({ps}) {{ {outs}return default; }}\n");
            }
        return f.ToString();
    }

    /// <summary>
    /// Builds the three generated files, keyed by file name, from the current state. Main compiles
    /// them on each pass and writes them at the end.
    /// </summary>
    static Dictionary<string, string> Emit()
    {
        var o = new Dictionary<string, string>();
        const string head = "// Stand-in for the native geometry kernel behind 003_BelneNor (generated by stubs/Native/003/gen from the callers):\n";
        var sb = new System.Text.StringBuilder(head + "// the opaque native structs and enums the wrappers point at. Plain: no fields beyond the ones read.\n#pragma warning disable\n");
        // Grouped by namespace, with the global namespace first since "" sorts first.
        foreach (var g in Types.Values.GroupBy(t => t.Ns).OrderBy(g => g.Key))
        {
            var ind = g.Key == "" ? "" : "    ";
            if (g.Key != "") sb.Append($"namespace {g.Key}\n{{\n");
            foreach (var t in g) sb.Append(Decl(t, ind, t.Ns + "|" + t.Name)).Append('\n');
            if (g.Key != "") sb.Append("}\n");
        }
        // A namespace known only from using directives or hints gets an empty declaration so its
        // using lines resolve. One that holds or encloses a stub already has its own declaration.
        foreach (var ns in Namespaces) if (!Types.Values.Any(t => t.Ns == ns || t.Ns.StartsWith(ns + "."))) sb.Append($"namespace {ns} {{ }}\n");
        o["NativeTypes.g.cs"] = sb.ToString();
        var f = new System.Text.StringBuilder(head + "// the Module1 entry points defined nowhere. Plain: each returns default and does nothing.\n#pragma warning disable\ninternal partial class Module1\n{\n");
        f.Append(Methods(Fn("Module1"), "    ", "internal"));
        f.Append("}\n");
        o["Module1.g.cs"] = f.ToString();
        // These members are written as static, since Methods defaults isStatic to true.
        o["ActualTypeObjFactory.g.cs"] = "// Stand-in (generated by stubs/Native/003/gen from the callers) for the members of BelneNor.ActualTypeObjFactory the wrappers call:\n// the kernel's dispatch on a native object's run-time type. Plain: returns null until written over the kernel's type query.\n#pragma warning disable\nnamespace BelneNor\n{\ninternal sealed partial class ActualTypeObjFactory\n{\n" + Methods(Fn("BelneNor.ActualTypeObjFactory"), "    ", "internal") + "}\n}\n";
        return o;
    }
}

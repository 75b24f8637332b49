// Stand-in for SQL Server: speaks the subset of TDS 7.4 that this program's SqlClient calls use and
// hands the work to MariaDB. Not part of the product. (Conventions: see the header of Program.cs.)
//
// This file: the only T-SQL rewrites done before text goes to MariaDB (which runs with
// sql_mode=MSSQL, so [brackets] already quote names). String literals, quoted names and comments
// are never touched. The forms:
//   CONVERT(DATE, x, 103)            -> COALESCE(STR_TO_DATE(x,'%d/%m/%Y'), CAST(x AS DATE))
//                                       (the CAST keeps SQL Server's result when x is already a date)
//   CONVERT([N]VARCHAR(n), x, 103)   -> DATE_FORMAT(x,'%d/%m/%Y')
//   ISNULL(a, b)                     -> IFNULL(a, b)
//   GETDATE()                        -> NOW()
//   SELECT a, * FROM t [alias]       -> SELECT a, alias.* FROM t alias   (first table of the FROM)
//   @name                            -> the spelling of the supplied parameter it matches ignoring case
using System.Text;

namespace TdsStandIn;

static class TSql
{
    static readonly HashSet<string> NotAlias = new(StringComparer.OrdinalIgnoreCase)
    { "WHERE", "INNER", "LEFT", "RIGHT", "FULL", "CROSS", "OUTER", "JOIN", "ON", "ORDER", "GROUP", "HAVING",
      "UNION", "WITH", "LIMIT", "OPTION", "FOR", "EXCEPT", "INTERSECT", "STRAIGHT_JOIN", "NATURAL", "WINDOW" };

    public static string Rewrite(string sql, IReadOnlyDictionary<string, string> paramNames = null)
    {
        var o = new StringBuilder(sql.Length + 16);
        char lastSig = '\0';
        for (int i = 0; i < sql.Length;)
        {
            char c = sql[i];
            int q = SkipQuoted(sql, i);
            if (q > i) { o.Append(sql, i, q - i); if (c is '\'' or '"' or '`' or '[') lastSig = c; i = q; continue; }
            if (c == '@')
            {
                if (i + 1 < sql.Length && sql[i + 1] == '@') { int e2 = WordEnd(sql, i + 2); o.Append(sql, i, e2 - i); i = e2; lastSig = 'a'; continue; }
                int e = WordEnd(sql, i + 1);
                string name = sql.Substring(i, e - i);
                o.Append(paramNames != null && paramNames.TryGetValue(name.ToLowerInvariant(), out var canon) ? canon : name);
                i = e; lastSig = 'a'; continue;
            }
            if (char.IsLetter(c) || c == '_')
            {
                int e = WordEnd(sql, i);
                string word = sql.Substring(i, e - i).ToUpperInvariant();
                bool qualified = i > 0 && sql[i - 1] == '.';
                int open = SkipSpace(sql, e);
                bool call = !qualified && open < sql.Length && sql[open] == '(';
                lastSig = 'a';
                if (call && word == "GETDATE")
                {
                    int close = SkipSpace(sql, open + 1);
                    if (close < sql.Length && sql[close] == ')') { o.Append("NOW()"); i = close + 1; lastSig = ')'; continue; }
                }
                else if (call && word == "ISNULL") { o.Append("IFNULL"); i = e; continue; }
                else if (call && word == "CONVERT")
                {
                    int close = MatchParen(sql, open);
                    var args = close < 0 ? null : SplitArgs(sql, open + 1, close);
                    if (args is { Count: 3 } && args[2].Trim() == "103")
                    {
                        string kind = new string(args[0].Where(ch => !char.IsWhiteSpace(ch)).ToArray()).ToUpperInvariant();
                        string x = Rewrite(args[1].Trim(), paramNames);
                        string repl = kind == "DATE" ? $"COALESCE(STR_TO_DATE({x},'%d/%m/%Y'),CAST({x} AS DATE))"
                            : kind.StartsWith("VARCHAR") || kind.StartsWith("NVARCHAR") || kind.StartsWith("CHAR") || kind.StartsWith("NCHAR")
                                ? $"DATE_FORMAT({x},'%d/%m/%Y')" : null;
                        if (repl != null) { o.Append(repl); i = close + 1; lastSig = ')'; continue; }
                    }
                }
                o.Append(sql, i, e - i); i = e; continue;
            }
            if (c == '*' && lastSig == ',')
            {
                string table = FromTable(sql, i + 1);
                if (table != null) { o.Append(table).Append(".*"); i++; lastSig = '*'; continue; }
            }
            o.Append(c); i++;
            if (!char.IsWhiteSpace(c)) lastSig = c;
        }
        return o.ToString();
    }

    /// <summary>If a literal, quoted name or comment starts at i, the index just after it; else i.</summary>
    static int SkipQuoted(string s, int i)
    {
        char c = s[i];
        if (c == '-' && i + 1 < s.Length && s[i + 1] == '-') { int e = s.IndexOf('\n', i); return e < 0 ? s.Length : e; }
        if (c == '/' && i + 1 < s.Length && s[i + 1] == '*') { int e = s.IndexOf("*/", i + 2, StringComparison.Ordinal); return e < 0 ? s.Length : e + 2; }
        char end = c switch { '\'' => '\'', '"' => '"', '`' => '`', '[' => ']', _ => '\0' };
        if (end == '\0') return i;
        for (int j = i + 1; j < s.Length; j++)
            if (s[j] == end) { if (j + 1 < s.Length && s[j + 1] == end) j++; else return j + 1; }
        return s.Length;
    }

    static int WordEnd(string s, int i) { while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] is '_' or '#' or '$')) i++; return i; }
    static int SkipSpace(string s, int i) { while (i < s.Length && char.IsWhiteSpace(s[i])) i++; return i; }

    /// <summary>Index of the ')' matching the '(' at open, or -1.</summary>
    static int MatchParen(string s, int open)
    {
        int depth = 0;
        for (int i = open; i < s.Length;)
        {
            int q = SkipQuoted(s, i);
            if (q > i) { i = q; continue; }
            if (s[i] == '(') depth++;
            else if (s[i] == ')' && --depth == 0) return i;
            i++;
        }
        return -1;
    }

    static List<string> SplitArgs(string s, int from, int to)
    {
        var args = new List<string>(); int depth = 0, start = from;
        for (int i = from; i < to;)
        {
            int q = SkipQuoted(s, i);
            if (q > i) { i = q; continue; }
            if (s[i] == '(') depth++; else if (s[i] == ')') depth--;
            else if (s[i] == ',' && depth == 0) { args.Add(s[start..i]); start = i + 1; }
            i++;
        }
        args.Add(s[start..to]);
        return args;
    }

    /// <summary>For "*" in a select list: the alias (or name) of the first table of the FROM that follows at the same depth.</summary>
    static string FromTable(string s, int i)
    {
        int depth = 0;
        while (i < s.Length)
        {
            int q = SkipQuoted(s, i);
            if (q > i) { i = q; continue; }
            char c = s[i];
            if (c == '(') depth++;
            else if (c == ')' && --depth < 0) return null;
            else if (depth == 0 && char.IsLetter(c))
            {
                int e = WordEnd(s, i);
                if (string.Equals(s[i..e], "FROM", StringComparison.OrdinalIgnoreCase)) { i = e; break; }
                i = e; continue;
            }
            i++;
        }
        if (i >= s.Length) return null;
        // table reference: name parts joined by '.', or a parenthesised derived table
        int p = SkipSpace(s, i), start = p;
        if (p < s.Length && s[p] == '(') { p = MatchParen(s, p); if (p < 0) return null; p++; start = -1; }
        else
            while (p < s.Length)
            {
                int q = SkipQuoted(s, p);
                p = q > p ? q : WordEnd(s, p);
                if (p < s.Length && s[p] == '.') p++; else break;
            }
        string name = start >= 0 && p > start ? s[start..p] : null;
        int a = SkipSpace(s, p), ae = WordEnd(s, a);
        if (string.Equals(s[a..ae], "AS", StringComparison.OrdinalIgnoreCase)) { a = SkipSpace(s, ae); ae = WordEnd(s, a); }
        if (a < s.Length && s[a] is '[' or '"' or '`') return s[a..SkipQuoted(s, a)];
        string alias = s[a..ae];
        return alias.Length > 0 && char.IsLetter(alias[0]) && !NotAlias.Contains(alias) ? alias : name;
    }
}

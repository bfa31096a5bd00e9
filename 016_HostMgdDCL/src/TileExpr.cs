/*
 * Wraps a tile's action expression in a Lisp-style call that binds $key, $value, $reason, $data
 * and optionally $x and $y before the expression runs, and returns that text.
 */
using System;
using System.Text;

namespace HostMgd.DCL
{
    public static class TileExpr
    {
        // quote strings and escape embedded backslashes and quotes
        public static string Escape(string v)
        {
            // Backslashes are doubled before quotes are escaped, so the backslashes added for
            // quotes are not doubled again: a"b becomes "a\"b".
            return "\"" + v.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
        }

        public static string Evaluate(string expr, string key, string val, string reason, string data,
            string x_coord = "", string y_coord = "")
        {
            // A null or empty expression comes back unchanged, with no wrapper built.
            if (string.IsNullOrEmpty(expr))
                return expr;

            StringBuilder builder = new StringBuilder();
            var keyText = Escape(key);
            var valueText = Escape(val);
            var dataText = Escape(data);

            builder.Append("(apply '(lambda ( / $key $value $reason $data $x $y) (setq");
            builder.Append(" $key ");
            builder.Append(keyText);
            builder.Append(" $value ");
            builder.Append(valueText);
            builder.Append(" $reason ");
            // reason is inserted without quoting, so it must already be valid expression text such
            // as a number; x_coord and y_coord are inserted the same way.
            builder.Append(reason);
            builder.Append(" $data ");
            builder.Append(dataText);

            if (!string.IsNullOrEmpty(x_coord))
            {
                builder.Append(" $x ");
                builder.Append(x_coord);
            }

            if (!string.IsNullOrEmpty(y_coord))
            {
                builder.Append(" $y ");
                builder.Append(y_coord);
            }

            builder.Append(") ");
            builder.Append(expr);
            builder.Append(") nil)");
            return builder.ToString();
        }

    }
}

/*
 * Checks the expression calculator and the script parser. It covers variables, operator precedence
 * and built-in functions, custom functions answered through the CalcCustomFunction event, and the
 * reporting of syntax errors. Each parser is disposed at the end of its test.
 */
using Pelvira.Parser;
using Xunit;

namespace PelviraBase.Tests
{
    public class ParserTests
    {
        [Fact]
        public void Calculate_UsesVariablesPrecedenceAndFunctions()
        {
            using (var calc = new McParserCalculator())
            {
                calc.SetVariableValue("w", 4);
                // w*(2+1) = 12, and 2^3/4 = 2 because power binds before division. Then 12 − 2 +
                // sqrt(16) = 14, and pi − pi adds nothing.
                Assert.True(calc.Calculate("w * (2 + 1) - 2 ^ 3 / 4 + sqrt(16) + pi - pi", out double r));
                Assert.Equal(14.0, r, 9);
            }
        }

        [Fact]
        public void ExecuteScript_CallsCustomFunctionAndAssigns()
        {
            using (var parser = new McParser())
            {
                parser.SetVariableValue("w", 4.0);
                // The handler runs for every custom function call. Names other than "twice" return
                // without setting Calculatable, which is why nosuch fails at 97.
                parser.CalcCustomFunction += (s, e) =>
                {
                    if (e.FunctionName != "twice") return;
                    e.Result = new ExValue(e.Args[0].AsNumber * 2);
                    e.Calculatable = true;
                };
                // Statements are separated by semicolons: a = 4·2 + 1 = 9, and + joins the two
                // strings into "xy".
                Assert.True(parser.ExecuteScript("a = twice(w) + 1; b = \"x\" + \"y\""));
                Assert.True(parser.GetRealVariableValue("a", out double a));
                Assert.Equal(9.0, a);
                Assert.True(parser.GetStringVariableValue("b", out string b));
                Assert.Equal("xy", b);
                Assert.False(parser.ExecuteScript("c = nosuch(1)"));
            }
        }

        [Fact]
        public void Calculate_PassesCustomFunctionToHandler()
        {
            using (var calc = new McParserCalculator())
            {
                int updated = 0;
                calc.CalcCustomFunction += (s, e) =>
                {
                    // ValueUpdated fires on each assignment into Args. The single assignment at
                    // 110 therefore counts once, and the result is 3·2 + 1 = 7.
                    e.Args.ValueUpdated += (s2, e2) => updated++;
                    e.Args[0] = new ExValue(e.Args[0].AsNumber * 2);
                    e.Result = e.Args[0];
                    e.Calculatable = true;
                };
                Assert.True(calc.Calculate("twice(3) + 1", out double r));
                Assert.Equal(7.0, r);
                Assert.Equal(1, updated);
            }
        }

        [Fact]
        public void Calculate_RejectsMalformedExpression()
        {
            using (var calc = new McParserCalculator())
            {
                int position = -1;
                // The error position is 8, the length of "2 * (3 +", where the input ends before
                // the operand and the closing bracket.
                calc.SyntaxError += (s, e) => position = e.Position;
                Assert.False(calc.Calculate("2 * (3 +", out double r));
                // A failed calculation leaves the result at 0.
                Assert.Equal(0.0, r);
                Assert.Equal(8, position);
                Assert.False(calc.Calculate("", out r));
            }
        }
    }
}

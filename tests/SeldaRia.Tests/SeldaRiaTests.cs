/*
 * Exercises CheckTool and Methods against an in-memory model of three IfcItems: a storey and two
 * walls, only one of them parented to the storey. Check builds a tool and initializes it with
 * McNetModelAccess and a Callback that records progress messages. It then runs CheckModel for one
 * model file and one rule, and flattens the returned JSON blocks into JObjects: the report first,
 * then each check and its entries. Rule builds that rule JSON from a SysName and positional
 * parameter values. The last two tests call Methods directly with a report or a filter instead of
 * going through CheckTool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Pelvira.Bim;
using Xunit;

namespace SeldaRia.Tests
{
    /// <summary>
    /// Plays the host's check service: it loads the tool, hands it the model access and a progress
    /// callback, and checks a JSON model against one JSON rule.
    /// </summary>
    public class CheckToolTests
    {
        /// <summary>
        /// Keeps every progress message in order, so tests can look at the first and the last.
        /// </summary>
        class Callback : McNetCallBack
        {
            public readonly List<string> Messages = new List<string>();
            public override void OnCallback(string message) { Messages.Add(message); }
        }

        /// <summary>
        /// The storey's id, reused as the ParentId of wall W1. It is static so that Model and Item
        /// use the same value.
        /// </summary>
        static readonly Guid Storey = Guid.NewGuid();

        static IfcItem Item(string globalId, string type, double area, Guid id, Guid parent)
        {
            var item = new IfcItem { Id = id, ParentId = parent };
            item.Properties.Add(new IfcProperty(IfcItem.IfcGlobalId, globalId));
            item.Properties.Add(new IfcProperty(IfcItem.IfcPropType, type));
            // The same file name as the FilePath that Check passes to CheckModel.
            item.Properties.Add(new IfcProperty(IfcItem.IfcFileName, "house.ifc"));
            // Area is the numeric attribute that the value and formula tests read.
            item.Properties.Add(new IfcProperty("Area", area));
            return item;
        }

        /// <summary>
        /// W2's parent is Guid.Empty, the same as the storey's, so W2 sits in no container.
        /// </summary>
        static List<IfcItem> Model() => new List<IfcItem>
        {
            Item("S1", "IfcBuildingStorey", 0, Storey, Guid.Empty),
            Item("W1", "IfcWall", 12.5, Guid.NewGuid(), Storey),
            Item("W2", "IfcWall", 30, Guid.NewGuid(), Guid.Empty),
        };

        static string Rule(string sysName, params string[] parameters) =>
            "{ \"rules\": [ { \"SysName\": \"" + sysName + "\", \"Name\": \"Rule 1\", \"ObjectTypesLeft\": [], \"ObjectTypesRight\": [], \"Parameters\": ["
            + string.Join(",", parameters.Select(p => "{ \"Value\": \"" + p + "\" }")) + "] } ] }";

        /// <summary>Runs the rule and returns the report parts: the report, then each check and its entries.</summary>
        static List<JObject> Check(string rulesJson, Callback callback)
        {
            using (var tool = new CheckTool())
            {
                // Initialize and CheckModel must return true even for an invalid rule. The
                // unknown-check tests show that such errors arrive inside the report instead.
                Assert.True(tool.Initialize(new McNetModelAccess(Model()), callback));
                Assert.True(tool.CheckModel("{ \"models\": [ { \"FilePath\": \"house.ifc\" } ] }", rulesJson, out var blocks));
                // Each block deserializes to a list of strings, and each string is itself a JSON
                // object, so every part is parsed twice.
                return blocks.SelectMany(b => JsonConvert.DeserializeObject<List<string>>(b)).Select(JObject.Parse).ToList();
            }
        }

        [Fact]
        public void RelContainedInReportsEachObjectWithItsContainer()
        {
            var callback = new Callback();
            var parts = Check(Rule("RelContainedIn", "false", "false", ""), callback);

            // parts[0] is the report, so parts[1] is the first check.
            Assert.Equal("RelContainedIn", (string)parts[1]["SysName"]);
            // Picks the single entry whose left and right id arrays are exactly the given ids. The
            // ?. skips parts that have no ObjectIdsLeft, such as the report and the check.
            Func<string, string, bool> contained = (left, right) => (bool)parts.Single(p =>
                p["ObjectIdsLeft"]?.ToObject<string[]>().SequenceEqual(new[] { left }) == true
                && p["ObjectIdsRight"].ToObject<string[]>().SequenceEqual(new[] { right }))["IsOutputPositive"];
            // Entry ids are global ids with a G in front, as in GW1 for W1. W1 sits in storey S1,
            // so that entry is positive.
            Assert.True(contained("GW1", "GS1"));
            // An entry also exists for W1 against W2, and it is negative.
            Assert.False(contained("GW1", "GW2"));
            // The first message carries the rule name, and the last one marks the end of the run.
            Assert.Equal(new[] { "[title]Rule 1", "[done]" }, new[] { callback.Messages.First(), callback.Messages.Last() });
        }

        [Fact]
        public void NumericAttributeCheckAddsItsBlock()
        {
            // Objects reach the value checks only with a solid; the kernel stand-in builds none, so the
            // check stands in the report without entries and without an error.
            var parts = Check(Rule("ValueOfNumericAttribute", "Area", "GreaterStrictly", "20", "", "", "false", ""), new Callback());

            // A null CheckError on the report means the check ran without error.
            Assert.Null(parts[0]["CheckError"]);
            Assert.Equal("ValueOfNumericAttribute", (string)Assert.Single(parts.Skip(1))["SysName"]);
        }

        [Fact]
        public void MinDistanceCheckRunsToTheKernel()
        {
            var parts = Check(Rule("MinDistance", "100", "", "false", ""), new Callback());

            Assert.Null(parts[0]["CheckError"]);
            Assert.Equal("MinDistance", (string)Assert.Single(parts.Skip(1))["SysName"]);
        }

        [Fact]
        public void UnknownCheckTypeGetsTheErrorReport()
        {
            var callback = new Callback();
            var parts = Check(Rule("NoSuchCheck"), callback);

            // An unknown SysName gives the report alone and sends no progress messages, not even
            // the title.
            Assert.Equal("Error", (string)Assert.Single(parts)["CheckError"]);
            Assert.Empty(callback.Messages);
        }

        [Fact]
        public void UnknownCompareModeEndsTheCheckWithTheErrorReport()
        {
            var callback = new Callback();
            var parts = Check(Rule("ValueOfNumericAttribute", "Area", "Sideways", "20", "", "", "false", ""), callback);

            // A compare mode that does not parse leaves only the report. Unlike an unknown type,
            // progress still ends with [done].
            Assert.Equal("Check parameter error", (string)Assert.Single(parts)["CheckError"]);
            Assert.Equal("[done]", callback.Messages.Last());
        }

        [Fact]
        public void ConditionRuleWithTooFewParametersGetsTheErrorReport()
        {
            var callback = new Callback();
            // Condition gets only three parameters here.
            var parts = Check(Rule("Condition", "Area", "GreaterStrictly", "20"), callback);

            Assert.Equal("Check parameter error", (string)Assert.Single(parts)["CheckError"]);
            Assert.Equal("[done]", callback.Messages.Last());
        }

        [Fact]
        public void RegexIgnoringCaseKeepsItsUppercaseClasses()
        {
            var wall = Item("W1", "IfcWall", 12.5, Guid.NewGuid(), Storey);
            wall.Properties.Add(new IfcProperty("Mark", "AB12"));
            var report = new ReportClasses.JsReport();
            // The true argument asks to ignore case. If the pattern were lowercased, \D would
            // become \d and "AB12" would no longer match.
            Methods.CheckValueOfStringAttribute(report, "ValueOfStringAttribute", "Rule 1", "", new List<ModelItem> { new ModelItem(wall, null) },
                "Mark", (int)Globals.StringCompareMode.Regex, @"^\D+\d+$", true, callback: new Callback());

            // Exactly one check with one entry, and that entry is positive.
            Assert.True(Assert.Single(Assert.Single(report.Checks).Entries).IsOutputPositive);
        }

        [Fact]
        public void FormulaGivingNeitherOneNorZeroIsAFormulaErrorAfterAnAcceptedObject()
        {
            var rule = new RuleClasses.JsRuleQuery { IsSingleObjectList = true };
            var filter = new FilterClasses.Filter();
            // The formula halves Area: 1 for the area-2 wall and 2 for the area-4 wall.
            filter.FilterConditions.Add(new FilterClasses.FilterCondition { Comparator = "Formula", Value = "Object1.\"Area\"/2" });
            rule.FilterSetLeft.Filters.Add(filter);
            // Items are keyed by ObjectId. The first wall's formula gives 1 and it is accepted;
            // the second gives 2, which is neither 1 nor 0.
            var items = new[] { 2.0, 4.0 }.Select(area => new ModelItem(Item("W" + area, "IfcWall", area, Guid.NewGuid(), Storey), null))
                .ToDictionary(item => item.ObjectId);

            // The value 2 makes FilterByFormulas return false.
            Assert.False(Methods.FilterByFormulas(items, new Dictionary<string, ModelItem>(), new Dictionary<string, ModelItem>(),
                new Dictionary<string, ModelItem>(), rule, out _));
        }
    }
}

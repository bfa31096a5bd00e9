/*
 * Represents a command whose fields are mostly stored in the inherited Container under fixed keys,
 * each property reading or writing its key on every access. Caps, StartWeight and BitmapIdInt are
 * plain auto-properties held only in memory. Weight is the one derived value: it accepts either a
 * single number or a comma-separated list and then takes the second entry.
 */
using System.Collections.Generic;
using VelveNix.Cfg;

namespace VelveNix.Models.Tools
{
    internal class Command : ToolBase
    {
        /// <summary>
        /// Stored in the Container as an int; Type casts it back without a range check, so a stored
        /// 5 yields an undefined CommandType rather than an error.
        /// </summary>
        public enum CommandType
        {
            Application = 0,
            Document = 1
        }
        
        private const string CmdTypeKey = "cmdtype";
        private const string WeightKey = "weight";
        /// <summary>
        /// The key "DispName" differs from the "Name" key that toolbar items use for their display
        /// names.
        /// </summary>
        private const string DisplayNameKey = "DispName";
        private const string TooltipTextKey = "TooltipText";
        private const string StatusTextKey = "StatusText";
        private const string BitmapDllKey = "BitmapDll";
        private const string IconKey = "Icon";
        private const string IconNameKey = "IconName";
        private const string BitmapIdKey = "BitmapId";
        private const string RealCommandNameKey = "RealCommandName";
        private const string KeywordKey = "Keyword";
        private const string IsUserCommandKey = "IsUserCommand";

        public Command(List<CfgSection> sections) : base(sections)
        {
        }

        public bool IsUserCommand
        {
            get => Container.GetBool(IsUserCommandKey);
            set => Container.SetBool(IsUserCommandKey, value);
        }

        public CommandType Type
        {
            get => (CommandType)Container.GetInt(CmdTypeKey);
            set => Container.SetInt(CmdTypeKey, (int)value);
        }

        public string Caps { get; set; }

        public int Weight
        {
            get
            {
                string weightString = Container.GetString(WeightKey);

                // Examples: "10" gives 10, "3,7" gives 7, "1,2,3" gives 2, and "3,x" or "abc"
                // gives 0.
                if (weightString.Contains(","))
                {
                    // Index 1 is read only when RemoveEmptyEntries leaves at least two entries,
                    // so ",5" gives 0.
                    string[] parts = weightString.Split(new[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length > 1 && int.TryParse(parts[1], out int w))
                    {
                        return w;
                    }

                }
                else
                {
                    if (int.TryParse(weightString, out int w))
                    {
                        return w;
                    }
                }

                return 0;


            }
            // The setter goes through SetInt, so it stores a single number and never the comma
            // form.
            set => Container.SetInt(WeightKey, value);
        }

        /// <summary>
        /// Like Caps and BitmapIdInt, this is held only in memory and is not read from the
        /// sections.
        /// </summary>
        public int StartWeight { get; set; }

        public string DisplayName
        {
            get => Container.GetString(DisplayNameKey);
            set => Container.SetString(DisplayNameKey, value);
        }

        public string TooltipText
        {
            get => Container.GetString(TooltipTextKey);
            set => Container.SetString(TooltipTextKey, value);
        }

        public string StatusText
        {
            get => Container.GetString(StatusTextKey);
            set => Container.SetString(StatusTextKey, value);
        }

        public string BitmapDll
        {
            get => Container.GetString(BitmapDllKey);
            set => Container.SetString(BitmapDllKey, value);
        }

        public string Icon
        {
            get => Container.GetString(IconKey);
            set => Container.SetString(IconKey, value);
        }

        public string IconName
        {
            get => Container.GetString(IconNameKey);
            set => Container.SetString(IconNameKey, value);
        }

        public string BitmapId
        {
            get => Container.GetString(BitmapIdKey);
            set => Container.SetString(BitmapIdKey, value);
        }

        public int BitmapIdInt { get; set; }

        public string RealCommandName
        {
            get => Container.GetString(RealCommandNameKey);
            set => Container.SetString(RealCommandNameKey, value);
        }

        public string Keyword
        {
            get => Container.GetString(KeywordKey);
            set => Container.SetString(KeywordKey, value);
        }
    }
}

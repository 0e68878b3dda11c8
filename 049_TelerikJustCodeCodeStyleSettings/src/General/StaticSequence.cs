/*
 * Keeps the static-versus-non-static order as a two-item sequence, with a built-in default and an
 * optional configured instance. Default always holds Static then Non-Static. Current returns the
 * configured instance once Configure has run, and Default before that.
 */
using System.Collections.Generic;
using System.Linq;

namespace Telerik.JustCode.CodeStyleSettings.General
{
    public class StaticSequence : Sequence
    {
        private static StaticSequence @default = new StaticSequence();
        private static StaticSequence current;

        public static StaticSequence Default
        {
            get { return @default; }
        }

        private StaticSequence(IEnumerable<string> items)
            : base(items)
        {
        }

        private StaticSequence()
        {
            GetDefaultItems().ToList().ForEach(x => items.Add(x));
        }

        public static StaticSequence Current
        {
            get
            {
                if (current != null)
                {
                    return current;
                }

                return @default;
            }
        }

        /// <summary>
        /// The first call creates the configured instance. Later calls swap its items list in
        /// place, so a reference obtained from Current after the first call sees the new order.
        /// </summary>
        public static void Configure(List<string> settingValue)
        {
            if (current == null)
            {
                current = new StaticSequence(settingValue);
            }
            else
            {
                current.items = settingValue;
            }
        }

        public const string StaticName = "Static";
        public const string NonStaticName = "Non-Static";

        public static IEnumerable<string> GetDefaultItems()
        {
            var list = new List<string>
            {
                StaticName,
                NonStaticName
            };

            return list; 
        }
    }
}

/*
 * Reads battle information from the page the browser holds, and keeps the stock buffer that the
 * command menu appends to, shows and clears.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Gecko;

namespace geckoFXbrowser
{
    public class BattleLogic
    {
        /// <summary>
        /// The word on the page that names each army type.
        /// </summary>
        private static readonly Dictionary<armytype, string> armyWords = new Dictionary<armytype, string>
        {
            { armytype.horse, "騎馬" }, { armytype.fire, "鉄砲" }, { armytype.solider, "足軽" }
        };

        private GeckoWebBrowser web;

        /// <summary>
        /// The stock buffer.
        /// </summary>
        public string infos = "";

        public BattleLogic(GeckoWebBrowser browser)
        {
            web = browser;
        }

        private string bodyText()
        {
            var body = web.Document.Body;
            return body == null ? "" : body.TextContent;
        }

        /// <summary>
        /// The army type whose word occurs most often in the page text, by name; "" when none
        /// occurs. On a tie the type declared first wins.
        /// </summary>
        public string getkind()
        {
            var text = bodyText();
            var kind = "";
            var most = 0;
            foreach (armytype type in Enum.GetValues(typeof(armytype)))
            {
                var count = Regex.Matches(text, armyWords[type]).Count;
                if (count > most)
                {
                    most = count;
                    kind = type.ToString();
                }
            }
            return kind;
        }

        /// <summary>
        /// The first number after 兵力 in the page text, as written (兵力：1,234/2,000 gives
        /// 1,234); "" when there is none.
        /// </summary>
        public string getNumberOfMilitary()
        {
            var match = Regex.Match(bodyText(), @"兵力\D*?(\d[\d,]*)");
            return match.Success ? match.Groups[1].Value : "";
        }
    }
}

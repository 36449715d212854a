/*
 * Wildcard URL filters for catalog entries. A pattern is escaped, then each * becomes .*, and the
 * resulting regex is unanchored, so it can match anywhere in the URL. Accept returns true only
 * when the URL does not match, so each filter rejects matching entries. FromString builds one
 * filter per space-separated piece.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Telviren.SDK.Recorder.Interfaces;

namespace Telviren.Recorder.Frontend.Core.Utilities
{
    public class UriFilter : ICatalogEntryFilter
    {
        private Regex _regex;

        public static List<UriFilter> FromString(string input)
        {
            List<UriFilter> filters = new List<UriFilter>();
            Regex regex = new Regex(" +");
            // Runs of spaces split as one, so "a  b" gives ["a","b"]. An empty piece, such as one
            // from a leading space, gives an empty pattern, which matches any input.
            string[] splitInput = regex.Split(input);
            foreach (string filter in splitInput)
            {
                filters.Add(new UriFilter(filter));
            }
            return filters;
        } 

        public UriFilter(string filterUrl)
        {
            // Escape turns * into \*, which is then replaced with .*; for example, "cam*.avi"
            // becomes "cam.*\.avi", which also matches "x/cam01.avi?y".
            string finalString = Regex.Escape(filterUrl).Replace("\\*", ".*");
            this._regex = new Regex(finalString, RegexOptions.Compiled);
        }

        public bool Filter(string input)
        {
            bool res;
            try
            {
                // Any exception, such as one from a null input, counts as no match, so the entry
                // is accepted.
                res = !_regex.IsMatch(input);
            }
            catch (Exception)
            {
                res = true;
            }
            return res;
        }

        public bool Accept(ICatalogEntry entry)
        {
            return Filter(entry.Url);
        }
    }

}

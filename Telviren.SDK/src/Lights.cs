/*
 * Declares two internal classes, each holding a static string-to-int dictionary that starts as
 * null.
 */
using System.Collections.Generic;

internal class LookupTableA
{
    internal static Dictionary<string, int> Entries = null;
}

internal class LookupTableB
{
    internal static Dictionary<string, int> Entries = null;
}

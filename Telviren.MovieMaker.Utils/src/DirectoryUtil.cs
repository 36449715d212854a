/*
 * Inspects a directory's immediate files to decide whether it holds a recording, and offers
 * helpers that find the shared folder of several paths, order names that contain numbers, and turn
 * an object into bytes. The string overloads wrap the path in a DirectoryInfo and call the
 * DirectoryInfo overloads; subdirectories are never searched.
 */
using Telviren.SDK;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Telviren.MovieMaker.Utils
{
    public static class DirectoryUtil
    {

        public static Boolean ContainsRecording(String dir)
        {
            return ContainsRecording(new DirectoryInfo(dir));
        }
        /// <summary>
        /// Returns true as soon as a name ends in .hrs, .mp4, .avi, .mpg or .pgr
        /// (case-insensitively), or once both a .dat and an .idx file have been seen in either
        /// order; any exception while listing, such as a missing directory, yields false.
        /// </summary>
        public static Boolean ContainsRecording(DirectoryInfo dinfo)
        {
            try
            {
                FileInfo[] files = dinfo.GetFiles();
                Boolean hasDat = false;
                Boolean hasIdx = false;
                for (int i = 0; i < files.Length; i++)
                {
                    String f = files[i].Name.ToLower();
                    if (f.EndsWith(".dat")) hasDat = true;
                    if (f.EndsWith(".idx")) hasIdx = true;

                    //check if standard file (.hrs):
                    if (f.EndsWith(".hrs")) return true;
                    if (f.EndsWith(".mp4")) return true;
                    if (f.EndsWith(".avi")) return true;
                    if (f.EndsWith(".mpg")) return true;

                    if (hasDat && hasIdx)
                        return true;


                    //check if old file (.pgr):
                    if (f.EndsWith(".pgr")) return true;
                }
            }
            catch (Exception e)
            {

            }
            return false;
        }
        public static Boolean ContainsPgr(String dir)
        {
            return ContainsPgr(new DirectoryInfo(dir));
        }
        /// <summary>
        /// Same scan as ContainsRecording, but only .pgr files count; errors also yield false.
        /// </summary>
        public static Boolean ContainsPgr(DirectoryInfo dinfo)
        {
            try
            {
                FileInfo[] files = dinfo.GetFiles();
                for (int i = 0; i < files.Length; i++)
                {
                    String f = files[i].Name.ToLower();

                    //check if old file (.pgr):
                    if (f.EndsWith(".pgr")) return true;
                }
            }
            catch (Exception e)
            {

            }
            return false;
        }
        /// <summary>
        /// Expects at least one string. k shrinks to the shortest length and then to the first
        /// mismatch, and the prefix is cut back to its last backslash, so the result ends in '\' or
        /// is empty. Example: C:\rec\a1.dat and C:\rec\a2.dat share C:\rec\a, which becomes
        /// C:\rec\.
        /// </summary>
        public static string GetLongestCommonPrefix(string[] s)
        {
            int k = s[0].Length;
            for (int i = 1; i < s.Length; i++)
            {
                k = Math.Min(k, s[i].Length);
                for (int j = 0; j < k; j++)
                    if (s[i][j] != s[0][j])
                    {
                        k = j;
                        break;
                    }
            }
            var p = s[0].Substring(0, k);

            var lastBackslashIndex = p.LastIndexOf('\\');
            return p.Substring(0, lastBackslashIndex + 1);
        }


        /// <summary>
        /// Expects a non-empty list. Each run of digits is left-padded with spaces, and each other
        /// run with char.MaxValue, to the longest string's length. With maxLen 3, a2 gives '  2'
        /// and a10 gives ' 10', so a2 sorts first; the original strings are returned in key order.
        /// </summary>
        public static IEnumerable<String> NaturalSort(IEnumerable<String> list)
        {
            int maxLen = list.Select(s => s.Length).Max();
            Func<string, char> PaddingChar = s => char.IsDigit(s[0]) ? ' ' : char.MaxValue;
            return list.Select(s => new { OrgStr = s, SortStr = System.Text.RegularExpressions.Regex.Replace(s, @"(\d+)|(\D+)", m => m.Value.PadLeft(maxLen, PaddingChar(m.Value))) })
                .OrderBy(x => x.SortStr)
                .Select(x => x.OrgStr);
        }


    
        /// <summary>
        /// BinaryFormatter needs obj and everything it references to be serializable, or Serialize
        /// throws.
        /// </summary>
        public static byte[] ObjectToByteArray(object obj)
        {
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            using (var ms = new MemoryStream())
            {
                bf.Serialize(ms, obj);
                return ms.ToArray();
            }
        }


    }
}

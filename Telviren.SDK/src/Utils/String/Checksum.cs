/*
 * Appends a checksum to strings that start with '$'. TryCreate XORs the characters after the '$',
 * and TryAppend adds the result as two hex digits after a '*'; any other string comes back
 * unchanged.
 */
using System;
using System.Text.RegularExpressions;

namespace Telviren.SDK.Utils.String
{
    public static class Checksum
    {
        public static string TryAppend(string sentence)
        {
            int checksum;
            if (TryCreate(sentence, out checksum))
            {
                // Example: "$AB" gives 'A' (0x41) XOR 'B' (0x42) = 0x03, so the result is
                // "$AB*03".
                sentence += "*" + checksum.ToString("X2");

            }
            return sentence;
        }

        public static bool TryCreate(string sentence, out int checksum)
        {
            Regex sentenceRegex = new Regex("^\\$([A-Za-z0-9]|,|\\.|-)");
            // The leftmost match starts right after the leading '$', so a '*', a space or any
            // other character outside the set ends the checksummed part.
            Regex innerSentenceRegex = new Regex("[^\\$]([A-Za-z0-9]|,|-|\\.)*");
            checksum = 0;
            //Check sentence
            if (sentenceRegex.Match(sentence).Success)
            {
                //Get the inner sentece
                var innerSentence = innerSentenceRegex.Match(sentence).Value;
                try
                {
                    innerSentence.ToCharArray();
                    char cs = '\0';
                    foreach (char c in innerSentence)
                    {
                        cs = (char)(cs ^ c);
                    }
                    checksum = cs;
                }
                catch (Exception e)
                {
                    return false;
                }
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}

/*
 * Holds shared statistics slots and text helpers: StrInt gives 0 for unparsable text, jRepIC swaps
 * each apostrophe for U+2019 and null for "", and Encrypt2Text lowers every character by one code
 * unit.
 */
using System;

namespace ncSystem
{
    public class Gen
    {
        #region Instance Variables

        static public string[] mystats = new string[30];

        #endregion

        #region Methods
        static public int StrInt(string lText)
        {
            int jresult;
            int.TryParse(lText, out jresult);
            return jresult;
        }
        static public string jRepIC(string lText)
        {
            if (lText == null) return "";
            return lText.Replace("'", "\u2019");
        }
        static public string Encrypt2Text(string lStored)
        {
            string jresult = "";
            // For example "b1" becomes "a0".
            for (int i = 0; i < lStored.Length; i++) jresult += (char)(lStored[i] - 1);
            return jresult;
        }
        #endregion
    }
}

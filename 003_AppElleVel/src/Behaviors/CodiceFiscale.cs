using System.Text.RegularExpressions;

namespace App_ElleVel
{
    /// <summary>
    /// Formal check of an Italian tax code (codice fiscale).
    /// </summary>
    public static class CodiceFiscale
    {
        /// <summary>
        /// Surname and name (6 letters), year, month letter, day, birthplace (a letter and 3
        /// digits), check letter. Digits may be replaced by the letters LMNPQRSTUV, as in codes
        /// changed to tell two people apart.
        /// </summary>
        private const string pattern = "^[A-Z]{6}[0-9LMNPQRSTUV]{2}[ABCDEHLMPRST][0-9LMNPQRSTUV]{2}[A-Z][0-9LMNPQRSTUV]{3}[A-Z]$";

        /// <summary>
        /// Value of each character 0-9, A-Z in an odd position (1st, 3rd, ... 15th).
        /// </summary>
        private static readonly int[] oddValues =
        {
            1, 0, 5, 7, 9, 13, 15, 17, 19, 21,
            1, 0, 5, 7, 9, 13, 15, 17, 19, 21, 2, 4, 18, 20, 11, 3, 6, 8, 12, 14, 16, 10, 22, 25, 24, 23
        };

        /// <summary>
        /// True when the code, in upper or lower case, has the official form and the right check
        /// letter: the sum of the first 15 characters' values, modulo 26, as a letter.
        /// </summary>
        public static bool ControlloFormaleOK(string cf)
        {
            if (cf == null)
                return false;

            cf = cf.ToUpperInvariant();
            if (!Regex.IsMatch(cf, pattern))
                return false;

            int sum = 0;
            for (int i = 0; i < 15; i++)
            {
                // Index into 0-9, A-Z; in even positions a digit counts as itself, a letter as 0-25.
                int index = char.IsDigit(cf[i]) ? cf[i] - '0' : cf[i] - 'A' + 10;
                sum += i % 2 == 0 ? oddValues[index] : (index < 10 ? index : index - 10);
            }

            return cf[15] == (char)('A' + sum % 26);
        }
    }
}

using System;

namespace mInventory.Tools
{
    public static class RandomWordGenerator
    {
        /// <summary>
        /// A length of zero gives an empty string; a negative length makes Substring throw.
        /// </summary>
        public static string GetMeaninglessRandomString(int requestedLength)
        {
            Random rnd = new Random();

            //Arrays containing vowels and consonants
            string[] consonants = { "b", "c", "d", "f", "g", "h", "j", "k", "l",
                                "m", "n", "p", "q", "r", "s", "t", "v", "w",
                                "x", "y", "z" };

            string[] vowels = { "a", "e", "i", "o", "u" };

            //String to hold output value
            string output = "";

            // A single letter is always a vowel.
            if (requestedLength == 1)
            {
                output += GetRandomLetter(rnd, vowels);
            }
            else
            {
                // Each pass adds a consonant-vowel pair, so odd lengths overshoot: 5 yields 6
                // letters, which are cut back below.
                for (int i = 0; i < requestedLength; i += 2)
                {
                    output += GetRandomLetter(rnd, consonants) +
                        GetRandomLetter(rnd, vowels);
                }

                //That said, let's replace any "q"s with an appended "u" as opposed to
                //just replacing them outright.
                //This way we can gain 2 letters from that instance, and since
                //we are reviewing the *end* result, also keep our potential
                //requestedLength+1 issue from arising.
                output = output.Replace("q", "qu");

                //The final output is always going to be greater than the requestedLength
                //at this point.  Simple fix is to just use SubString to truncate
                //the end so we exactly match the request.
                output = output.Substring(0, requestedLength);
            }

            return output;
        }

        static string GetRandomLetter(Random rnd, string[] letters)
        {
            // Next excludes its upper bound, so the index stays within the array.
            return letters[rnd.Next(0, letters.Length)];
        }
    }
}

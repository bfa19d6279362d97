/*
 * Holds a manual check of a date pattern. test prints, for each of eight sample strings, whether
 * the pattern finds a date and what it matched, then waits for Enter.
 */
using System;

namespace EndorsementTableUpdater
{
    class RegexTest
    {
        private static void test()
        {
            // The samples cover every mix of one- and two-digit month and day with both - and /
            // separators, all with a two-digit year. The label Test String x belongs to this first
            // sample, testy.
            string testy = "this is a sring(with a 01-02-91) date";
            string test1 = "this is a sring(with a 01-2-91) date";
            string test2 = "this is a sring(with a 1-02-91) date";
            string test25 = "this is a sring(with a 1-2-91) date";
            string test3 = "this is a sring(with a 01/02/91) date";
            string test4 = "this is a sring(with a 01/2/91) date";
            string test5 = "this is a sring(with a 1/02/91) date";
            string test6 = "this is a sring(with a 1/2/91) date";

            // Unlike the pattern in FileReader.PullDate, this one also has a four-digit year
            // alternative. Alternation tries the single digit first and backtracks, so 01-02-91
            // still matches whole: the first group takes 0, fails on the following 1, then retries
            // with 01.
            System.Text.RegularExpressions.Regex myregex = new System.Text.RegularExpressions.Regex("([0-9]|[0-9][0-9])(-|/)([0-9]|[0-9][0-9])(-|/)([0-9][0-9]|[0-9][0-9][0-9][0-9])");
            System.Text.RegularExpressions.Match matchResult = myregex.Match(testy);
            // Each block reuses the same Regex and prints a label, the match or No match, and a
            // blank line.
            Console.WriteLine($"Test String x");
            if (matchResult.Success)
            {
                Console.WriteLine("Found Match for {0}", matchResult);
            }
            else
            {
                Console.WriteLine("No match");
            }
            Console.WriteLine();

            System.Text.RegularExpressions.Match matchResult1 = myregex.Match(test1);
            Console.WriteLine($"Test String 1");
            if (matchResult1.Success)
            {
                Console.WriteLine("Found Match for {0}", matchResult1);
            }
            else
            {
                Console.WriteLine("No match");
            }
            Console.WriteLine();

            System.Text.RegularExpressions.Match matchResult2 = myregex.Match(test2);
            Console.WriteLine($"Test String 2");
            if (matchResult2.Success)
            {
                Console.WriteLine("Found Match for {0}", matchResult2);
            }
            else
            {
                Console.WriteLine("No match");
            }
            Console.WriteLine();

            System.Text.RegularExpressions.Match matchResult25 = myregex.Match(test25);
            Console.WriteLine($"Test String 25");
            if (matchResult25.Success)
            {
                Console.WriteLine("Found Match for {0}", matchResult25);
            }
            else
            {
                Console.WriteLine("No match");
            }
            Console.WriteLine();

            System.Text.RegularExpressions.Match matchResult3 = myregex.Match(test3);
            Console.WriteLine($"Test String 3");
            if (matchResult3.Success)
            {
                Console.WriteLine("Found Match for {0}", matchResult3);
            }
            else
            {
                Console.WriteLine("No match");
            }
            Console.WriteLine();

            System.Text.RegularExpressions.Match matchResult4 = myregex.Match(test4);
            Console.WriteLine($"Test String 4");
            if (matchResult4.Success)
            {
                Console.WriteLine("Found Match for {0}", matchResult4);
            }
            else
            {
                Console.WriteLine("No match");
            }
            Console.WriteLine();

            System.Text.RegularExpressions.Match matchResult5 = myregex.Match(test5);
            Console.WriteLine($"Test String 5");
            if (matchResult5.Success)
            {
                Console.WriteLine("Found Match for {0}", matchResult5);
            }
            else
            {
                Console.WriteLine("No match");
            }
            Console.WriteLine();

            System.Text.RegularExpressions.Match matchResult6 = myregex.Match(test6);
            Console.WriteLine($"Test String 6");
            if (matchResult6.Success)
            {
                Console.WriteLine("Found Match for {0}", matchResult6);
            }
            else
            {
                Console.WriteLine("No match");
            }
            Console.WriteLine();
            // Keeps the console open until Enter is pressed.
            Console.ReadLine();
        }


    }
}

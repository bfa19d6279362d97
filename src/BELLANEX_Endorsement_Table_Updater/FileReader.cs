/*
 * Builds the values for a new endorsement lookup row from its End_ name and from a matching VAR_
 * document on the server. The lookup code and code come from the name alone. The revised date,
 * short description and description come from scanning the document's VAR lines; they are returned
 * as one '|'-joined string that PullDocumentInformation splits back into three fields. When no
 * document matches, each of those three fields is Missing Document.
 */
using System;
using System.IO;
using SoftPro.Documents.Client;
using System.Globalization;

namespace EndorsementTableUpdater
{
    class FileReader
    {
        public static Data.LookupTableDocumentInfo PullDocumentInformation(IDocumentManager DocumentManager, string endorsementTitle)
        {
            Console.WriteLine(" - - Pulling Endorsement Document Information:" + endorsementTitle);
            Data.LookupTableDocumentInfo documentInfoStruct = new Data.LookupTableDocumentInfo();
            //Multiple values that need to be pulled
            documentInfoStruct.lookupCode = LookUpCode(endorsementTitle);
            documentInfoStruct.code = Code(endorsementTitle);
            documentInfoStruct.readyBlock_SP = endorsementTitle;
            //Multiple values we need to pull
            string revShortDescDes = AddDocumentInfo(DocumentManager, documentInfoStruct, endorsementTitle);

            // Part 0 is the date, part 1 the header text and part 2 the footer text, matching the
            // order in which DescRevDateShortDesc joins them.
            documentInfoStruct.revisedDate = revShortDescDes.Split('|')[0];
            documentInfoStruct.shortDes = revShortDescDes.Split('|')[1];
            documentInfoStruct.description = revShortDescDes.Split('|')[2];

            return documentInfoStruct;
        }

        /// <summary>
        /// Returns the data from the first document whose title is VAR_ plus the endorsement name;
        /// for example, End_X_1 is read from VAR_End_X_1. The title comparison is exact.
        /// </summary>
        private static string AddDocumentInfo(IDocumentManager DocumentManager, Data.LookupTableDocumentInfo documentInfoStruct, string endorsementTitle)
        {

            foreach(var document in DocumentManager.Documents)
            {
                string varString = "VAR_" + endorsementTitle;
                if (document.Title == varString)
                {
                    Console.WriteLine(" - - Working: Var_" + endorsementTitle);
                    return DescRevDateShortDesc(document, documentInfoStruct);
                }

            }

            return "Missing Document" + '|' + "Missing Document" + '|' + "Missing Document";
        }

        /// <summary>
        /// Finds the first date-like text in variableContent and returns the earlier of it and
        /// revBackUp, both as MM/dd/yy. The pattern takes a one- or two-digit month and day, a - or
        /// / separator and a two-digit year. When nothing matches, revBackUp is returned unchanged.
        /// When the match is not a valid date, such as 13/40/21, the result is empty text, which
        /// drops any earlier date held in revBackUp.
        /// </summary>
        private static string PullDate(string revBackUp, string variableContent)
        {
            System.Text.RegularExpressions.Regex myregex = new System.Text.RegularExpressions.Regex("([0-9]|[0-9][0-9])(-|/)([0-9]|[0-9][0-9])(-|/)([0-9][0-9])");
            System.Text.RegularExpressions.Match matchResult = myregex.Match(variableContent);
            if (matchResult.Success)
            {
                try
                {
                    string pattern = matchResult.ToString();
                    pattern = pattern.Replace("-", "/");
                    string[] patternArray = pattern.Split('/');
                    string zeroPattern = "";

                    // Pads each part to two digits: 1-2-91 becomes 1/2/91, then 01/02/91/ after
                    // the loop, and the next step cuts the trailing slash.
                    foreach (string pat in patternArray)
                    {

                        if (pat.Length < 2)
                        {
                            zeroPattern += "0" + pat;
                        }
                        else
                            zeroPattern += pat;
                        zeroPattern += "/";
                    }

                    zeroPattern = zeroPattern.Substring(0, zeroPattern.Length - 1);

                    DateTimeFormatInfo enUSDateTimeFormat = new DateTimeFormatInfo();

                    DateTime date1 = DateTime.ParseExact(zeroPattern, "MM/dd/yy", enUSDateTimeFormat);

                    if (revBackUp == "")
                    {
                        return date1.ToString("MM/dd/yy");
                    }
                    else
                    {

                        DateTime date2 = DateTime.ParseExact(revBackUp, "MM/dd/yy", enUSDateTimeFormat);
                        // A negative result means date2, the value carried from earlier lines, is
                        // the older date, so the oldest date is kept across calls.
                        int result = DateTime.Compare(date2, date1);
                        if (result < 0)
                            return date2.ToString("MM/dd/yy");
                        else
                            return date1.ToString("MM/dd/yy");

                    }


                }
                catch (Exception)
                {
                    return "";
                }
            }

            return revBackUp;
        }

        /// <summary>
        /// Reads the document line by line and treats any line containing VAR as a variable. The
        /// name is the text after the first VAR up to '(', trimmed; the content is the text between
        /// the first pair of double quotes. For VAR $Title1("Main text") the name is $Title1 and
        /// the content is Main text. Header names add content to the short description and footer
        /// names add it to the description, each followed by a space.
        /// </summary>
        public static string DescRevDateShortDesc(IDocumentInfo doc, Data.LookupTableDocumentInfo documentInfoStruct)
        {
            Stream dataStream = doc.GetStream();

            using (var sr = new StreamReader(dataStream))
            {


                string shortDescription = "";
                string description = "";
                string revDate = "";
                string revEmailDate = "";
                while (sr.EndOfStream == false)
                {
                    string currentLine = sr.ReadLine();
                    string[] headerMessageArray = currentLine.Split(new[] { "VAR" }, StringSplitOptions.None);
                    if (headerMessageArray.Length > 1)
                    {
                        string varTitle = headerMessageArray[1].Split('(')[0].Trim();
                        string varContent = "";
                        // A line with no double quote leaves varContent empty instead of stopping
                        // the scan.
                        try
                        {
                            varContent = headerMessageArray[1].Split('"')[1].Trim();

                        }
                        catch (Exception)
                        {

                        }

                        foreach (string varHead in Data.headerTitles)
                        {
                            if (varTitle == varHead.Trim())
                            {


                                shortDescription = shortDescription + varContent + " ";

                                break;
                            }
                        }
                        foreach (string varfoot in Data.footerTitles)
                        {
                            if (varTitle == varfoot.Trim())
                            {

                                description = description + varContent + " ";
                                break;
                            }
                        }

                        // $RevDate content is kept exactly as written, and the last such line
                        // wins.
                        if (varTitle.Trim() == "$RevDate")
                        {
                            revDate = varContent;
                        }

                        // Every VAR line is also searched for a date, so revEmailDate tracks the
                        // earliest date found across all lines. It is used only when $RevDate is
                        // absent or empty.
                        revEmailDate = PullDate(revEmailDate, varContent);


                    }
                }

                if (revDate == "")
                {
                    revDate = revEmailDate;
                }

                return revDate + "|" + shortDescription + "|" + description;

            }
        }

        /// <summary>
        /// Removes every End_ from the name, so End_X_9_06 gives X_9_06.
        /// </summary>
        private static string LookUpCode(string documentName)
        {
            return documentName.Replace("End_", "");

        }

        /// <summary>
        /// Returns true when every character is 0-9; an empty string also returns true.
        /// </summary>
        private static bool IsDigitsOnly(string value)
        {
            for (int i = 0; i < value.Length; i++)
            {
                char c = value[i];
                if (c < '0' || c > '9')
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Joins the first part, a space and the second part, then the third part with '.' if it is
        /// all digits or '_' otherwise; parts after the third are dropped. For example, End_X_9_06
        /// gives X 9.06, End_X_9_A gives X 9_A, End_X_9_06_B gives X 9.06, and End_X_9_ gives X 9.
        /// because an empty part counts as digits.
        /// </summary>
        private static string Code(string documentName)
        {
            string code = documentName.Replace("End_", "");
            string[] codeArray = code.Split('_');

            string formattedCode = "";

            for (int i = 0; i < codeArray.Length; i++)
            {
                if (i == 0)
                {
                    formattedCode += codeArray[0];
                }
                if (i == 1)
                {
                    formattedCode += " " + codeArray[1];
                }
                if (i == 2)
                {
                    if (IsDigitsOnly(codeArray[2]))
                    {
                        formattedCode += "." + codeArray[2];
                    }
                    else
                    {
                        formattedCode += "_" + codeArray[2];
                    }

                }
                if (i > 2)
                {
                    break;
                }


            }
            return formattedCode;


        }
    }
}

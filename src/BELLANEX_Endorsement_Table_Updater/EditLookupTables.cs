/*
 * For each state code, loads that state's endorsement lookup table and finds which End_
 * endorsement names from the state's bundles have no row whose ReadyBloc_SP# column holds that
 * name. It then inserts a row for each one. Manager drives the three steps in order, and they
 * communicate only through the shared Data object: PullEndorsementTable sets currentTable,
 * currentTableName and readyBlockIndex, IdentifyMissingEndorsements fills missingEndorsements, and
 * CreateTableRows reads both. Row contents come from FileReader, and every insert attempt,
 * successful or not, is written to the CSV report.
 */
using System;
using SoftPro.OrderTracking.Client.Lookups;
using SoftPro.Select.Client;
using System.Globalization;
using SoftPro.Documents.Client;

namespace EndorsementTableUpdater
{
    class EditLookupTables
    {

        /// <summary>
        /// Loads the Endorsement (XX) table for a code and records where its ReadyBloc_SP# column
        /// is. Two-letter codes are upper-cased, so az queries Endorsement (AZ); longer names pass
        /// through unchanged.
        /// </summary>
        private static void PullEndorsementTable(SelectServer ss, Data data, string tableCode)
        {
            string tableCodeChanged = tableCode;

            if (tableCode.Length == 2)
            {
                tableCodeChanged = tableCode.ToUpper();
            }


            string tableName = "Endorsement (" + tableCodeChanged + ")";
            Console.WriteLine();
            Console.WriteLine(" - Working Table: " + tableName);
            ILookups lookups = ss.GetService<ILookups>();
            var spec = new LookupQuerySpec();
            spec.Table = tableName;
            // Only the first 5000 rows are fetched. An endorsement held in a row beyond that cap
            // is not seen by IdentifyMissingEndorsements.
            spec.MaxRows = 5000;
            ILookupTable table = lookups.QueryTable(spec);

            data.currentTableName = tableName;
            data.currentTable = table;
            // Reset before counting because the same Data object is reused for every table. The
            // loop stops on the matching column, so with columns LookupCode, Code, ReadyBloc_SP#
            // the index ends at 2.
            data.readyBlockIndex = 0;
            foreach (var column in table.Columns)
            {
                if (column.Name == "ReadyBloc_SP#")
                {
                    break;
                }
                data.readyBlockIndex++;
            }
        }

        /// <summary>
        /// Rebuilds missingEndorsements for one state. For every endorsement name collected for
        /// tableCode, it scans all loaded rows and compares the name with the row's ReadyBloc_SP#
        /// value as a string. The comparison is exact, so a row holding the name in different
        /// casing still counts as missing. Only the first state entry with a matching code is used.
        /// </summary>
        static void IdentifyMissingEndorsements(string tableCode, Data data)
        {
            Console.WriteLine(" - - Identifying Missing Endorsemnts");
            data.missingEndorsements.Clear();
            data.foundEndorsement = false;
            data.foundTable = false;
            foreach (Data.StateEndorsements state in data.AllStateEndorsements)
            {
                if (state.State == tableCode)
                {
                    foreach (string endorsementTitle in state.Endorsements)
                    {
                        foreach (ILookupRow row in data.currentTable.Rows)
                        {
                            if (endorsementTitle == row[data.readyBlockIndex].ToString())
                            {
                                data.foundEndorsement = true;
                                break;
                            }
                        }
                        if (!data.foundEndorsement)
                            data.missingEndorsements.Add(endorsementTitle);
                        // Reset for each name so that finding one endorsement does not mark the
                        // next as found.
                        data.foundEndorsement = false;
                    }
                    data.foundTable = true;
                    break;
                }
            }

            // Reached only when no StateEndorsements entry has this code; the note is written to
            // the CSV as a line of its own.
            if (!data.foundTable)
            {
                Data.AddCSVLine("Missing Table Code: " + tableCode);
            }
        }

        /// <summary>
        /// Inserts one row per name in missingEndorsements into currentTableName. Each row is built
        /// in an empty, schema-only copy of the table fetched for that name, so ApplyChanges sends
        /// only the new row. Invoice and BillCode get the fixed values 1 and END. IssuedDate and
        /// EffectiveDate get values created with the first argument true, whose text refers to the
        /// parent title product's dates.
        /// </summary>
        public static void CreateTableRows(SelectServer ss, Data data)
        {
            IDocumentManager DocumentManager = ss.GetService<IDocumentManager>();
            foreach (string endorsementTitle in data.missingEndorsements)
            {
                ILookups lookups = ss.GetService<ILookups>();
                Data.LookupTableDocumentInfo documentInfoStruct = FileReader.PullDocumentInformation(DocumentManager, endorsementTitle);
                LookupQuerySpec spec = new LookupQuerySpec();
                spec.Table = data.currentTableName;
                spec.SchemaOnly = true;
                ILookupTable schema = lookups.QueryTable(spec);

                ILookupRow newRow = schema.NewRow();  // NewRow does not add row per documentation
                schema.Rows.Add(newRow);

                ILookupValue lookupCodeVal = newRow.NewValue(false, documentInfoStruct.lookupCode);
                ILookupValue codeVal = newRow.NewValue(false, documentInfoStruct.code);
                ILookupValue descriptionVal = newRow.NewValue(false, documentInfoStruct.description);
                ILookupValue InvoiceVal = newRow.NewValue(false, "1");
                ILookupValue BillCodeVal = newRow.NewValue(false, "END");
                ILookupValue readyBlockVal = newRow.NewValue(false, endorsementTitle);
                ILookupValue shortdesVal = newRow.NewValue(false, documentInfoStruct.shortDes);
                ILookupValue IssuedDateVal = newRow.NewValue(true, "Value = {{.Parent{TitleProduct}.IssuedDate}}");
                ILookupValue EffectiveDateVal = newRow.NewValue(true, "Value = {{.Parent{TitleProduct}.EffectiveDate}}");


                newRow["LookupCode"] = lookupCodeVal;
                newRow["Code"] = codeVal;
                newRow["Description"] = descriptionVal;
                newRow["Invoice"] = InvoiceVal;
                newRow["BillCode"] = BillCodeVal;
                newRow["ReadyBloc_SP#"] = readyBlockVal;
                newRow["ShortDescription_SP#"] = shortdesVal;
                newRow["IssuedDate"] = IssuedDateVal;
                newRow["EffectiveDate"] = EffectiveDateVal;

                // RevisedDate_SP# is set only when FileReader produced a date; the Missing
                // Document marker and empty text leave it unset. Text that does not match MM/dd/yy
                // makes ParseExact throw. The exception is printed and the row is still saved
                // without the date.
                if (documentInfoStruct.revisedDate != "Missing Document" && documentInfoStruct.revisedDate != "")
                {
                    try
                    {
                        DateTimeFormatInfo enUSDateTimeFormat = new DateTimeFormatInfo();
                        DateTime revisedDate = DateTime.ParseExact(documentInfoStruct.revisedDate, "MM/dd/yy", enUSDateTimeFormat);
                        ILookupValue revisedDateVal = newRow.NewValue(false, revisedDate);
                        newRow["RevisedDate_SP#"] = revisedDateVal;
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e);
                    }

                }

                try
                {
                    lookups.ApplyChanges(schema);
                    // Commas are stripped from every field so each value stays in its own CSV
                    // column. The trailing comma leaves Error Details empty on success.
                    string outputString = data.currentTableName.Replace(",", "") + "," + endorsementTitle.Replace(",", "") + ",true," + documentInfoStruct.lookupCode.Replace(",", "") + "," + documentInfoStruct.code.Replace(",", "")
                    + "," + documentInfoStruct.description.Replace(",", "") + "," + documentInfoStruct.revisedDate.Replace(",", "") + "," + documentInfoStruct.shortDes.Replace(",", "") + ",";
                    Data.AddCSVLine(outputString);
                    Console.WriteLine(" - - - - Success");
                }
                catch (Exception issue)
                {
                    // On failure the exception text goes in the last column. Commas, newlines,
                    // carriage returns and tabs are removed so the whole record stays on one line.
                    string outputString = data.currentTableName.Replace(",", "") + "," + endorsementTitle.Replace(",", "") + ",false," + documentInfoStruct.lookupCode.Replace(",", "") + "," + documentInfoStruct.code.Replace(",", "")
                    + "," + documentInfoStruct.description.Replace(",", "") + "," + documentInfoStruct.revisedDate.Replace(",", "") + "," + documentInfoStruct.shortDes.Replace(",", "") + ","
                    + issue.ToString().Replace(",", "").Replace("\n", string.Empty).Replace("\r", string.Empty).Replace("\t", string.Empty);
                    Data.AddCSVLine(outputString);
                    Console.WriteLine(" - - - - Failed");
                }
            }
        }
        /// <summary>
        /// Runs the three steps for each code in endorsementTablesStateCodes order. The order
        /// inside the loop is required because each step reads what the previous one stored in
        /// data.
        /// </summary>
        public static void Manager(SelectServer ss, Data data)
        {
            Console.WriteLine("Pulling Endorsement Tables");
            foreach (string tableStateCode in data.endorsementTablesStateCodes)
            {
                PullEndorsementTable(ss, data, tableStateCode);
                IdentifyMissingEndorsements(tableStateCode, data);
                CreateTableRows(ss, data);
            }
        }
    }
}

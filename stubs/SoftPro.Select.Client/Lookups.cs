// Stand-in for SoftPro Select's client library: lookup tables, read from lookups/<table name>.tsv
// (first line the column names, then one row a line, tab-separated); applied rows are appended to the file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace SoftPro.OrderTracking.Client.Lookups
{
    public class LookupQuerySpec
    {
        public string Table { get; set; }

        public int MaxRows { get; set; }

        public bool SchemaOnly { get; set; }
    }

    public interface ILookupColumn
    {
        string Name { get; }
    }

    public interface ILookupValue
    {
    }

    public interface ILookupRow
    {
        ILookupValue this[int index] { get; }

        ILookupValue this[string column] { set; }

        ILookupValue NewValue(bool isExpression, object value);
    }

    public interface ILookupTable
    {
        IList<ILookupColumn> Columns { get; }

        IList<ILookupRow> Rows { get; }

        ILookupRow NewRow();
    }

    public interface ILookups
    {
        ILookupTable QueryTable(LookupQuerySpec spec);

        void ApplyChanges(ILookupTable table);
    }

    internal class LookupColumn : ILookupColumn
    {
        public LookupColumn(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    internal class LookupValue : ILookupValue
    {
        private readonly object value;

        public LookupValue(object value)
        {
            this.value = value;
        }

        public override string ToString() =>
            value is DateTime date ? date.ToString("yyyy-MM-dd") : Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    internal class LookupRow : ILookupRow
    {
        private readonly ILookupTable table;
        private readonly ILookupValue[] values;

        public LookupRow(ILookupTable table, string[] texts)
        {
            this.table = table;
            values = texts.Select(text => (ILookupValue)new LookupValue(text)).ToArray();
        }

        public ILookupValue this[int index] => values[index];

        public ILookupValue this[string column]
        {
            set
            {
                int index = table.Columns.Select(c => c.Name).ToList().IndexOf(column);
                if (index < 0)
                    throw new ArgumentException("No column " + column);
                values[index] = value;
            }
        }

        public ILookupValue NewValue(bool isExpression, object value) => new LookupValue(value);
    }

    internal class LookupTable : ILookupTable
    {
        public LookupTable(string file, LookupQuerySpec spec)
        {
            File = file;
            string[] lines = System.IO.File.ReadAllLines(file).Where(line => line != "").ToArray();
            Columns = lines[0].Split('\t').Select(name => (ILookupColumn)new LookupColumn(name)).ToList();
            Rows = lines.Skip(1).Take(spec.SchemaOnly ? 0 : spec.MaxRows)
                .Select(line => (ILookupRow)new LookupRow(this, line.Split('\t'))).ToList();
            Applied = Rows.Count;
        }

        public string File { get; }

        public int Applied { get; set; }

        public IList<ILookupColumn> Columns { get; }

        public IList<ILookupRow> Rows { get; }

        public ILookupRow NewRow() => new LookupRow(this, new string[Columns.Count]);
    }

    internal class Lookups : ILookups
    {
        private readonly string folder;

        public Lookups(string folder)
        {
            this.folder = folder;
        }

        public ILookupTable QueryTable(LookupQuerySpec spec)
        {
            string file = Path.Combine(folder, spec.Table + ".tsv");
            if (!File.Exists(file))
                throw new ArgumentException("No lookup table " + spec.Table);
            return new LookupTable(file, spec);
        }

        public void ApplyChanges(ILookupTable table)
        {
            var lookupTable = (LookupTable)table;
            File.AppendAllLines(lookupTable.File, lookupTable.Rows.Skip(lookupTable.Applied)
                .Select(row => string.Join("\t", lookupTable.Columns.Select((column, index) => row[index].ToString()))));
            lookupTable.Applied = lookupTable.Rows.Count;
        }
    }
}

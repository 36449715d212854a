/*
 * Turns a delimited text file into a DataTable of strings. CreateMatrix drives CsvReader line by
 * line: Read advances to the next line, and CurrentRecord splits that line with a regular
 * expression. The rows it collects become a rectangular grid. ReadMetadada then copies the grid
 * into the table column by column, taking the first row as column names when hasHeader is set.
 * MetadataFile must be set before reading, because the file is opened on each call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Telviren.Interfaces;

namespace Telviren.Import.Video.Generic
{
    class CSVMetadataReader : IMetadataReader
    {
        public string MetadataFile { get; set; }

        /// <summary>
        /// Rows are created during the first column's pass and filled in by later columns. With a
        /// header, grid row i lands in table row i - 1, so a three-line file yields two rows. An
        /// empty file gives a table with no columns.
        /// </summary>
        public DataTable ReadMetadada(bool hasHeader, string delimiter = ",")
        {

            DataTable dt = new DataTable();

            // Create a 2-dim matrix out of the file contents
            string[,] matrix = CreateMatrix(delimiter);

            // Treat first row as data or as column names?
            for (int j = 0; j < matrix.GetLength(1); j++)
            {
                DataColumn dc = dt.Columns.Add();

                if (hasHeader)
                {
                    string columnName = matrix[0, j];
                    // A blank header cell falls back to its index, so column 2 becomes "2". A
                    // repeated name makes DataColumnCollection throw DuplicateNameException.
                    dc.ColumnName = string.IsNullOrEmpty(columnName) ? j.ToString() : columnName;

                }
                else
                {
                    dc.ColumnName = j.ToString();
                }


                for (int i = (hasHeader ? 1 : 0); i < matrix.GetLength(0); i++)
                {
                    // Add more rows to Datatableifneccesary

                    if ((hasHeader ? i - 1 : i) >= dt.Rows.Count)
                    {
                        DataRow drNew = dt.NewRow();
                        dt.Rows.Add(drNew);
                    }

                    dt.Rows[hasHeader ? i - 1 : i][dc] = matrix[i, j];
                }
            }
            return dt;
        }

        /// <summary>
        /// The grid is as wide as the longest line, and cells past the end of a shorter line stay
        /// null. The delimiter is a regular expression pattern, so characters such as "." or "|"
        /// are not taken literally.
        /// </summary>
        private string[,] CreateMatrix(string delimiter)
        {
            var data = new List<string[]>();

            using (TextReader textReader = new StreamReader(MetadataFile))
            {
                var csvReader = new CsvReader(textReader) { Delimiter = new System.Text.RegularExpressions.Regex(delimiter) };

                while (csvReader.Read())
                {
                    var currentRecord = csvReader.CurrentRecord;
                    data.Add(currentRecord);
                }
            }
            var matrix = new string[data.Count, data.Select(x => x.Length).DefaultIfEmpty(0).Max()];
            for (int i = 0; i < data.Count; i++)
            {
                for (int j = 0; j < data[i].Length; j++)
                {
                    matrix[i, j] = data[i][j];
                }
            }
            return matrix;
        }
    }

    class CsvReader
    {
        private readonly TextReader _textReader;

        public System.Text.RegularExpressions.Regex Delimiter { get; set; }

        public CsvReader(TextReader textReader)
        {
            Delimiter = new System.Text.RegularExpressions.Regex(",");
            _textReader = textReader;
        }

        private string _line;

        public string[] CurrentRecord
        {
            get
            {
                // Before the first Read, and after Read has returned false, there is no line, so
                // the record is empty; a blank line instead splits into one empty string.
                if (_line == null) return new string[0];
                return Delimiter.Split(_line);
            }
        }

        internal bool Read()
        {
            if((_line = _textReader.ReadLine()) == null)
            {
                return false;
            }
            return true;
        }
    }
}

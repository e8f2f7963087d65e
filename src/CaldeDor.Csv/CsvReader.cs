/*
 * Reads comma-delimited text whose first record is a header, and maps each later row to a T
 * through a function supplied by the caller. The constructor reads the header at once, so column
 * names are fixed before any record is read. ReadNext and ReadAll then pull one parsed row at a
 * time from the shared TextFieldParser. Dispose closes the reader and the parser.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.VisualBasic.FileIO;

namespace CaldeDor.Csv
{
    public class CsvReader<T> : IDisposable
    {
        private StreamReader reader;
        private readonly string[] columnNames;
        private readonly Func<Dictionary<string,string>,T> fromCsv;
        private TextFieldParser parser;

        private String[] ReadLine()
        {
            return this.parser.ReadFields();
        }

        public bool EndOfStream
        {
            get{
                return this.parser.EndOfData;
            }
        }

        public IEnumerable<String> ColumnNames
        {
            get{
                return this.columnNames;
            }
        }

        protected CsvReader(StreamReader stReader, Func<Dictionary<string,string>,T> fromCsv)
        {
            this.reader = stReader;
            this.parser = new TextFieldParser(stReader);
            parser.TextFieldType = FieldType.Delimited;
            this.parser.SetDelimiters(",");
            // The first record becomes the column names. Every later row is keyed by them.
            this.columnNames = ReadLine();
            this.fromCsv = fromCsv;
        }

        public CsvReader(Stream stream, Func<Dictionary<string,string>,T> fromCsv)
            :this(new StreamReader(stream),fromCsv)
        {
        }

        public CsvReader(String filename, Func<Dictionary<string,string>,T> fromCsv)
            : this(new StreamReader(filename), fromCsv)
        {
        }

        public T ReadNext()
        {
            var values = ReadLine();
            var fields = new Dictionary<string,string>();
            for(int i=0;i<this.columnNames.Length;i++)
            {
                // A short row gets null for its missing columns: with header a,b,c and row 1,2,
                // column c maps to null. Values past the header's length are dropped, and a
                // duplicate header name makes Add throw.
                fields.Add(this.columnNames[i],i<values.Length?values[i]:null);
            }
            return fromCsv(fields);
        }

        public IEnumerable<T> ReadAll()
        {
            // The loop is lazy: EndOfData is checked before each row, so rows are read only as the
            // caller enumerates.
            while(!this.EndOfStream)
            {
                yield return this.ReadNext();
            }
        }

        public void Dispose()
        {
            if(reader!=null)
            {
                this.reader.Close();
                this.reader=null;
            }
            if(parser!=null)
            {
                this.parser.Dispose();
                this.parser=null;
            }
        }
    }
}

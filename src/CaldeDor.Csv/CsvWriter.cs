/*
 * Writes records of T as CSV lines to files chosen per record, through a dataflow block that
 * handles one record at a time. On first use of a filename, the block opens a StreamWriter and
 * writes the header only if the file is empty. Each writer is cached in a dictionary shared with a
 * continuation that disposes them all when the block completes. Dispose completes the block and
 * waits for the queue and that cleanup.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;

namespace CaldeDor.Csv
{
    public class CsvWriter<T>:IDisposable
    {
        private readonly ActionBlock<T> writerBlock;
        private Task disposeWriters;

        private CsvConverter csvConverter;

        public void Write(T p)
        {
            // Post is tried first. If it is declined, SendAsync is waited on, and a false result
            // means the block accepts no more input. The thrown error then carries the block's
            // fault, if there is one.
            if(!this.writerBlock.Post(p) && !DataflowBlock.SendAsync(this.writerBlock,p).Result)
            {
                throw new InvalidOperationException("The record was not written.", this.writerBlock.Completion.Exception);
            }
        }

        public CsvWriter(Func<T,string> getFilename,Func<T,object[]> toCsv,string[] header,bool append)
        {
            csvConverter = new CsvConverter();
            var writers = new ConcurrentDictionary<string,StreamWriter>();
            writerBlock = new ActionBlock<T>(p=>
            {
                var filename = getFilename(p);

                var writer = writers.GetOrAdd(filename,x=>{var sw = new StreamWriter(filename,append);
                                                            sw.AutoFlush = true;
                                                            // Checking the length means a file appended to after
                                                            // earlier runs does not get a second header.
                                                            if (sw.BaseStream.Length == 0)
                                                                sw.WriteLine(csvConverter.ToCsvString(header));
                                                            return sw;
                                                        });
                var fields = toCsv(p);
                writer.WriteLine(csvConverter.ToCsvString(fields));
            },new ExecutionDataflowBlockOptions{MaxDegreeOfParallelism = 1});

            disposeWriters = this.writerBlock.Completion.ContinueWith(t=>{
                                                                        foreach(var w in writers)
                                                                        {
                                                                            w.Value.Dispose();
                                                                        }
                                                    });
        }

        public void Dispose()
        {
            if(this.writerBlock != null)
            {
                this.writerBlock.Complete();
                this.writerBlock.Completion.Wait();
                this.disposeWriters.Wait();
            }
        }
    }
}

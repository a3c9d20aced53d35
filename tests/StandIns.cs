using System;
using System.IO;
using System.Net;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace StockHelper.Tests
{
    // each test on a fresh database from the schema; quotes through the stand-in as WebClient's proxy
    public abstract class StandIns
    {
        static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));

        static StandIns()
        {
            var quotes = new Stubs.QuoteServer(0, Path.Combine(Root, "stubs/data"));
            quotes.Start();
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", quotes.Port);
        }

        protected StandIns()
        {
            Stubs.SqlServer.Create("test.db", Path.Combine(Root, "sql/StockHelper.sql"));
        }
    }
}

// Starts the stand-ins from the repo root: the database file stock.db, made from sql/StockHelper.sql
// where it is missing, and the quote server on 127.0.0.1:8123 until it is stopped.
using System.IO;
using System.Threading;

namespace Stubs
{
    class Program
    {
        static void Main()
        {
            if (!File.Exists("stock.db"))
                SqlServer.Create("stock.db", "sql/StockHelper.sql");
            new QuoteServer(8123, "stubs/data").Start();
            Thread.Sleep(Timeout.Infinite);
        }
    }
}

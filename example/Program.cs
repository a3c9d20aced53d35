/*
 * Adds an ad from the title and URL arguments, prints every stored ad, then prints the given
 * stock's price, price with change, the trading-open switch and the server date.
 */
using System;
using StockHelper.BLL;
using StockHelper.BLL.tcm;

namespace Example
{
    class Program
    {
        // Example <stock code> <ad title> <ad url>
        static void Main(string[] args)
        {
            // Needs three arguments; with fewer, the args lookups throw IndexOutOfRangeException.
            Ad ad = new Ad();
            ad.Add(new StockHelper.Model.Ad { Title = args[1], Url = args[2] });
            foreach (StockHelper.Model.Ad model in ad.GetModelList(""))
                Console.WriteLine("{0} {1} {2}", model.ID, model.Title, model.Url);
            Console.WriteLine("{0} price: {1}, price~change: {2}", args[0], TCMFunction.Price(args[0]), TCMFunction.PriceAndRiseFall(args[0]));
            Console.WriteLine("trading open: " + TCMFunction.IsBusiness());
            Console.WriteLine("server date: " + TCMFunction.getdate());
        }
    }
}

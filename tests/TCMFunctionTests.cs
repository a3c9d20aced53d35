using System;
using System.IO;
using System.Linq;
using cpl;
using Xunit;
using StockHelper.BLL.tcm;

namespace StockHelper.Tests
{
    public class TCMFunctionTests : StandIns
    {
        [Fact]
        public void GetPassWord()
        {
            // MD5("123456") = e10adc3949ba59abbe56e057f20f883e
            Assert.Equal("c317a496bbbacbaae3fc6a4bda0", TCMFunction.GetPassWord("123456"));
        }

        [Fact]
        public void TradingSwitches()
        {
            // With no StubSwitch rows, every switch function reads 0 and all three are false; the
            // inserted rows then set each switch separately.
            Assert.False(TCMFunction.IsBusiness() || TCMFunction.IsSell() || TCMFunction.IsGetMoney());
            Veldavio.ExecuteSql("insert into StubSwitch values ('GuPiao_IsBusiness',1),('GuPiao_IsSell',0),('GuPiao_IsGetMoney',1)");
            Assert.True(TCMFunction.IsBusiness());
            Assert.False(TCMFunction.IsSell());
            Assert.True(TCMFunction.IsGetMoney());
        }

        [Fact]
        public void ServerDateAndLoginCode()
        {
            Assert.InRange(DateTime.Parse(TCMFunction.getdate()), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            Assert.Matches("^[0-9]{7}$", TCMFunction.LoginCode());
        }

        static void Close(int stock, string day, string rise)
        {
            // Content holds 34 tilde-separated fields, with the rise at index 32; a null rise is
            // stored as NULL through MakeParam.
            string content = rise == null ? null : string.Join("~", Enumerable.Repeat("0", 32)) + "~" + rise + "~0";
            Veldavio.ExecuteSql("insert into TCMGP_StockClosedDataRecord (GP_StockInforID,TCMGP_StockTypeID,Content,[Time]) values (@s,1,@c,@t)",
                Veldavio.MakeParam("@s", stock), Veldavio.MakeParam("@c", content), Veldavio.MakeParam("@t", day));
        }

        [Fact]
        public void StockYesterdayRiseFall()
        {
            Veldavio.ExecuteSql("insert into TCMGP_StockType (Number) values ('sh');insert into TCMGP_StockInfor (Number) values ('600000'),('600001')");
            Close(1, "2026-12-09", "9.99");
            Close(1, "2026-12-11", "1.25");
            Close(1, "2026-12-10", "-0.50");
            Close(2, "2026-12-11", null);
            // The days are inserted out of date order; the expected 0.75 equals 1.25 + -0.50 from
            // the two latest days, and an unknown market type gives 0.
            Assert.Equal(0.75m, TCMFunction.StockYesterdayRiseFall("sh", "600000"));
            Assert.Equal(100000m, TCMFunction.StockYesterdayRiseFall("sh", "600001"));
            Assert.Equal(0m, TCMFunction.StockYesterdayRiseFall("sz", "600000"));
        }

        [Fact]
        public void WriteLogFile()
        {
            string desc = Guid.NewGuid().ToString();
            TCMFunction.WriteLogFile(7, "user", "method", desc);
            string log = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/T+0/Client/Log/LogFile.txt";
            // The fields of an entry are separated by a line feed followed by a carriage return,
            // in that order.
            Assert.Contains(" ID:7\n\r method\n\r " + desc, File.ReadAllText(log));
        }

        [Fact]
        public void WriteLogFilePathMovesAFullLogAside()
        {
            string dir = "\\T+0\\Test" + Guid.NewGuid().ToString("N"), path = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + dir.Replace('\\', '/');
            try
            {
                // Writes until the log passes 2048 bytes; the next write must move the full log to
                // a single *-LogFile.txt and start LogFile.txt afresh with only the new entry.
                do
                    TCMFunction.WriteLogFilePath(1, "user", "method", "old", dir);
                while (new FileInfo(path + "/LogFile.txt").Length <= 2048);
                TCMFunction.WriteLogFilePath(1, "user", "method", "new", dir);
                Assert.Single(Directory.GetFiles(path, "*-LogFile.txt"));
                string log = File.ReadAllText(path + "/LogFile.txt");
                Assert.Contains(" new", log);
                Assert.DoesNotContain(" old", log);
            }
            finally
            {
                Directory.Delete(path, true);
            }
        }

        [Fact]
        public void StockData()
        {
            string[] f = TCMFunction.StockData("sh600000").Split('~');
            // Fields 1, 3 and 4 come from the stub's data file for sh600000; an unknown code gives
            // an empty string.
            Assert.Equal(new[] { "浦发银行", "10.50", "10.00" }, new[] { f[1], f[3], f[4] });
            Assert.Equal("", TCMFunction.StockData("sh999999"));
            Assert.Equal("51~平安银行~000001~12.00~-0.50~-4.00", TCMFunction.StockDataShort("sz000001"));
        }

        [Fact]
        public void StockMinuteData()
        {
            // Each line of daily data becomes one entry ending in ~; minute data with no file gets
            // a 404 from the stub, which gives null.
            Assert.Equal("261209 9.80 9.90 10.00 9.75 101000~261210 9.90 10.00 10.10 9.85 99000~261211 10.05 10.50 10.60 9.90 123456~",
                TCMFunction.StockMinuteData("sh600000", "daily"));
            Assert.StartsWith("0930 10.05 1000~0931", TCMFunction.StockMinuteData("sh600000", "min"));
            Assert.Null(TCMFunction.StockMinuteData("sz000001", "min"));
        }

        [Fact]
        public void Price()
        {
            // An upper-case market prefix still gives the price; an unknown code gives "0".
            Assert.Equal("10.50", TCMFunction.Price("SH600000"));
            Assert.Equal("0", TCMFunction.Price("sh999999"));
            Assert.Equal("12.00", TCMFunction.Price_buy("sz000001"));
            Assert.Equal("10.50~0.50", TCMFunction.PriceAndRiseFall("sh600000"));
        }

        [Fact]
        public void StockNowRiseFall()
        {
            Assert.Equal("0.06~-0.01", TCMFunction.StockNowRiseFall("sh600000"));
            Assert.Equal("1000~1000", TCMFunction.StockNowRiseFall("sh999999"));
        }

        [Fact]
        public void PriceAndSellGain()
        {
            Assert.Equal("10.50~100.00", TCMFunction.PriceAndSellGain("sh600000", "多", 2, 10.00m));
            // Only the direction argument changes, and the gain flips sign between the two
            // directions.
            Assert.Equal("10.50~-100.00", TCMFunction.PriceAndSellGain("sh600000", "空", 2, 10.00m));
        }
    }
}

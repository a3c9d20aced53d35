/*
 * Static helpers that run SQL scalar functions and queries through cpl.Veldavio, fetch quote text
 * over HTTP with WebClient and parse it, and append entries to size-limited text logs under the
 * user's Personal folder. The quote readers share one pattern: download the body, compare it with
 * the exact no-match marker, keep the text between the first and last double quote, and split it
 * on '~' to pick fields by index. The WebException handlers in StockData and StockMinuteData
 * report through WriteLogFile. The class has no fields, so calls share no state beyond the files
 * and the database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.IO;
using System.Timers;
using System.Net;

namespace StockHelper.BLL.tcm
{
    public class TCMFunction
    {
        #region MyRegion

        /// <summary>
        /// Takes 27 characters starting at index 5 of the hash string, so that string must be at
        /// least 32 characters long or Substring throws.
        /// </summary>
        public static string GetPassWord(string strText)
        {
            return cpl.Veldavio.StringToMD5Hash(strText).Substring(5, 27);
        }

        public static bool IsBusiness()
        {
            object obj = cpl.Veldavio.GetSqlObject("select  dbo.[GuPiao_IsBusiness] ()");
            // Convert.ToBoolean turns the scalar result into a bool, and a null object gives
            // false.
            return Convert.ToBoolean(obj);
        }

        public static bool IsSell()
        {
            object obj = cpl.Veldavio.GetSqlObject("select  dbo.[GuPiao_IsSell] ()");
            return Convert.ToBoolean(obj);
        }

        public static bool IsGetMoney()
        {
            object obj = cpl.Veldavio.GetSqlObject("select  dbo.[GuPiao_IsGetMoney] ()");
            return Convert.ToBoolean(obj);
        }

        // log function
        public static void WriteLogFile(object NumberID, object Number, object Mothord, object Desc)
        {
            // The log folder is created on first use, so later directory reads never run against a
            // missing path.
            string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\T+0\\Client\\Log";
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            DirectoryInfo di = new DirectoryInfo(path);

            string[] FileArr = Directory.GetFiles(path + "\\", "*.txt");
            Dictionary<string, DateTime> dc = new Dictionary<string, DateTime>();
            // Sums the sizes of all files in the folder and records a creation time for each,
            // keyed by the entry at the same position in FileArr.
            long dirsize = 0;
            int i = 0;
            foreach (var fi in di.GetFiles())
            {
                dirsize += fi.Length;
                dc[FileArr[i]] = fi.CreationTime;
                i++;
            }
            // Sorting by creation time, oldest first, makes the loop below delete the oldest files
            // until the total drops to 100 MB (104,857,600 bytes) or less. Files after that point
            // are kept.
            dc = dc.OrderBy(f => f.Value).ToDictionary(f => f.Key, f => f.Value);
            foreach (var f in dc)
            {
                if (dirsize > 1024 * 1024 * 100)
                {
                    dirsize -= new FileInfo(f.Key).Length;
                    File.Delete(f.Key);
                }
            }

            string logmsg = path + "\\LogFile.txt";
            FileInfo fileinfo = new FileInfo(logmsg);

            FileStream fsopen;
            // A missing LogFile.txt is created empty and re-read, so the length check below sees 0
            // instead of throwing.
            if (!fileinfo.Exists)
            {
                fsopen = File.Create(logmsg);
                fsopen.Close();
                fileinfo = new FileInfo(logmsg);
            }
            // Past 2,048 bytes the current log is renamed with a second-resolution timestamp.
            // fileinfo still names LogFile.txt, so OpenWrite below starts a fresh file there.
            if (fileinfo.Length > (1024 * 2))
            {
                string fileName = path + "\\" + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss") + "-LogFile.txt";
                File.Move(path + "\\LogFile.txt", fileName);
            }

            fsopen = fileinfo.OpenWrite();
            using (StreamWriter sw = new StreamWriter(fsopen))
            {
                // OpenWrite neither truncates nor appends, so seeking to the end is what makes
                // each entry append instead of overwriting earlier text.
                sw.BaseStream.Seek(0, SeekOrigin.End);
                sw.Write("\n\rLog Entry : ");
                sw.Write("{0} {1} \n\r", DateTime.Now.ToLongTimeString(), DateTime.Now.ToLongDateString());
                sw.Write(" User:" + Number + "\n\r");
                sw.Write(" ID:" + NumberID + "\n\r");
                sw.Write(" " + Mothord + "\n\r");
                sw.Write(" " + Desc + "\n\r");
                sw.Write("------------------------------------\n\r");
                sw.Flush();
                sw.Close();
            }
        }

        // log function
        public static void WriteLogFilePath(object NumberID, object Number, object Mothord, object Desc, string path)
        {
            // The path argument is appended directly to the Personal folder path, so it should
            // begin with a separator, for example "\\Logs". The cleanup, rotation and entry format
            // then follow WriteLogFile.
            path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + path;
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            DirectoryInfo di = new DirectoryInfo(path);

            string[] FileArr = Directory.GetFiles(path + "\\", "*.txt");
            Dictionary<string, DateTime> dc = new Dictionary<string, DateTime>();
            long dirsize = 0;
            int i = 0;
            foreach (var fi in di.GetFiles())
            {
                dirsize += fi.Length;
                dc[FileArr[i]] = fi.CreationTime;
                i++;
            }
            dc = dc.OrderBy(f => f.Value).ToDictionary(f => f.Key, f => f.Value);
            foreach (var f in dc)
            {
                if (dirsize > 1024 * 1024 * 100)
                {
                    dirsize -= new FileInfo(f.Key).Length;
                    File.Delete(f.Key);
                }
            }

            string logmsg = path + "\\LogFile.txt";
            FileInfo fileinfo = new FileInfo(logmsg);

            FileStream fsopen;
            if (!fileinfo.Exists)
            {
                fsopen = File.Create(logmsg);
                fsopen.Close();
                fileinfo = new FileInfo(logmsg);
            }
            if (fileinfo.Length > (1024 * 2))
            {
                string fileName = path + "\\" + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss") + "-LogFile.txt";
                File.Move(path + "\\LogFile.txt", fileName);
            }

            fsopen = fileinfo.OpenWrite();
            using (StreamWriter sw = new StreamWriter(fsopen))
            {
                sw.BaseStream.Seek(0, SeekOrigin.End);
                sw.Write("\n\rLog Entry : ");
                sw.Write("{0} {1} \n\r", DateTime.Now.ToLongTimeString(), DateTime.Now.ToLongDateString());
                sw.Write(" User:" + Number + "\n\r");
                sw.Write(" ID:" + NumberID + "\n\r");
                sw.Write(" " + Mothord + "\n\r");
                sw.Write(" " + Desc + "\n\r");
                sw.Write("------------------------------------\n\r");
                sw.Flush();
                sw.Close();
            }
        }

        //根据股票类型编号与股票编号获取四档数据
        public static string StockData(String typestocknumber)
        {
            try
            {
                WebClient wc = new WebClient();
                // Returns "" when the body equals the no-match marker exactly. Otherwise it keeps
                // only the quoted part, so a body such as x="a~b~c"; becomes a~b~c.
                string str = wc.DownloadString("http://qt.gtimg.cn/q=" + typestocknumber);
                if (str == "pv_none_match=1;")//代码有误
                    return "";
                str = str.Substring(str.IndexOf("\"") + 1, str.LastIndexOf("\"") - str.IndexOf("\"") - 1);
                return str;
            }
            catch (System.Net.WebException ex)
            {
                // The logged method name is the caller's, taken from frame 1 of the stack and
                // appended to the class prefix with no separator. Only WebException is caught here
                // and yields null; other exceptions reach the caller.
                TCMFunction.WriteLogFile(-1, "Client_login", "BLL.tcm.TCMFunction" + new System.Diagnostics.StackTrace(true).GetFrame(1).GetMethod().Name, ex.Message);
                return null;
            }
        }
        //根据股票类型编号与股票编号获取当天分时及K线数据
        public static string StockMinuteData(String typestocknumber, string ktype)
        {
            try
            {
                string path = null;
                // Each of the four ktype values selects a base URL. For any other value path stays
                // null, and the request address is just the stock code plus ".js".
                switch (ktype)
                {
                    case "daily":
                        path = "http://data.gtimg.cn/flashdata/hushen/daily/16/";
                        break;
                    case "weekly":
                        path = "http://data.gtimg.cn/flashdata/hushen/weekly/";
                        break;
                    case "monthly":
                        path = "http://data.gtimg.cn/flashdata/hushen/monthly/";
                        break;
                    case "min":
                        path = "http://data.gtimg.cn/flashdata/hushen/minute/";
                        break;
                }
                WebClient wc = new WebClient();
                string str = wc.DownloadString(string.Format("{0}{1}.js", path, typestocknumber));
                if (str == null)
                    return "";
                str = str.Substring(str.IndexOf("\"") + 1, str.LastIndexOf("\"") - str.IndexOf("\"") - 1);
                // Each literal backslash-n-backslash followed by a real newline is replaced by
                // '~', so the records come back as one '~'-joined string.
                str = str.Replace("\\n\\\n", "~");
                return str;
            }
            catch (System.Net.WebException ex)
            {
                TCMFunction.WriteLogFile(-1, "Client_login", "BLL.tcm.TCMFunction" + new System.Diagnostics.StackTrace(true).GetFrame(1).GetMethod().Name, ex.Message);
                return null;
            }
        }

        //根据股票类型编号与股票编号获取最简洁数据
        public static string StockDataShort(String typestocknumber)
        {
            // Same parsing as StockData with an "s_" prefix on the code, but with no exception
            // handling, so download errors propagate.
            WebClient wc = new WebClient();
            string str = wc.DownloadString("http://qt.gtimg.cn/q=s_" + typestocknumber);
            if (str == "pv_none_match=1;")//代码有误
                return "";
            str = str.Substring(str.IndexOf("\"") + 1, str.LastIndexOf("\"") - str.IndexOf("\"") - 1);
            return str;
        }

        //拿到股票的类型/股票编号得到股票的现价
        public static String Price(String typenum)
        {
            String pric = "0";
            WebClient wc = new WebClient();
            // The code is lower-cased before the request. Field 3 of the '~'-split payload is
            // returned, or "0" when there is no match.
            String str = wc.DownloadString("http://qt.gtimg.cn/q=" + typenum.ToLower());
            if (str != "pv_none_match=1;")
            {
                str = str.Substring(str.IndexOf("\"") + 1, str.LastIndexOf("\"") - str.IndexOf("\"") - 1);
                pric = str.Split('~')[3];
            }
            return pric;
        }

        public static String Price_buy(String typenum)
        {
            String pric = "0";
            WebClient wc = new WebClient();
            // Same as Price except that the code is sent without lower-casing.
            String str = wc.DownloadString("http://qt.gtimg.cn/q=" + typenum);
            if (str != "pv_none_match=1;")
            {
                str = str.Substring(str.IndexOf("\"") + 1, str.LastIndexOf("\"") - str.IndexOf("\"") - 1);
                pric = str.Split('~')[3];
            }
            return pric;
        }

        public static String StockNowRiseFall(String typestocknumber)//根据股票类型编号与股票编号股票实时涨跌幅
        {
            WebClient wc = new WebClient();
            // "1000~1000" is returned both on a no-match body and when anything in the try block
            // throws, since the catch is empty.
            string riseFall = "1000~1000";
            try
            {
                string str = wc.DownloadString("http://qt.gtimg.cn/q=" + typestocknumber);
                if (str == "pv_none_match=1;")//代码有误
                {
                    return riseFall;
                }
                else
                {
                    str = str.Substring(str.IndexOf("\"") + 1, str.LastIndexOf("\"") - str.IndexOf("\"") - 1);
                    string[] arr = str.Split('~');
                    // Each ratio is the change from field 4, relative to field 4. For example,
                    // arr[33]=11 and arr[4]=10 give (11-10)/10 = 0.1. A field 4 of 0 throws and
                    // falls to the default.
                    decimal zdf = (Convert.ToDecimal(arr[33]) - Convert.ToDecimal(arr[4])) / Convert.ToDecimal(arr[4]);
                    decimal zdf1 = (Convert.ToDecimal(arr[34]) - Convert.ToDecimal(arr[4])) / Convert.ToDecimal(arr[4]);
                    riseFall = zdf + "~" + zdf1;
                }
            }
            catch
            {
            }
            return riseFall;
        }

        //主要为了平仓时计算出实际的盈亏,它与服务端计算盈亏未必一样（所以计算只做参考）以服务端计算为准 m
        public static string PriceAndSellGain(String typenum, string dk, int handnum, decimal buypric)
        {
            // The result is "price~gain", and "0~0" when there is no match.
            string pric = "0~0";
            WebClient wc = new WebClient();
            String str = wc.DownloadString("http://qt.gtimg.cn/q=" + typenum);
            if (str != "pv_none_match=1;")
            {
                str = str.Substring(str.IndexOf("\"") + 1, str.LastIndexOf("\"") - str.IndexOf("\"") - 1);
                //计算实际的交易员所得!=理论所得
                if (dk == "多")
                    pric = str.Split('~')[3] + "~" + ((Convert.ToDecimal(str.Split('~')[3]) - buypric) * handnum * 100).ToString();
                else
                    pric = str.Split('~')[3] + "~" + ((Convert.ToDecimal(str.Split('~')[3]) - buypric) * handnum * 100 * -1).ToString();
            }
            return pric;
        }

        public static String PriceAndRiseFall(String typenum)
        {
            string priceRiseFall = "0~0";
            WebClient wc = new WebClient();
            String str = wc.DownloadString("http://qt.gtimg.cn/q=" + typenum);
            if (str != "pv_none_match=1;")
            {
                str = str.Substring(str.IndexOf("\"") + 1, str.LastIndexOf("\"") - str.IndexOf("\"") - 1);
                // Returns fields 3 and 31 joined by '~', and "0~0" when there is no match.
                priceRiseFall = str.Split('~')[3] + "~" + str.Split('~')[31];
            }
            return priceRiseFall;
        }

        public static String LoginCode()
        {
            // The "fffffff" format gives only the seven fractional-second digits, so
            // 12:00:00.1234567 yields "1234567". Calls within the same clock tick return the same
            // code.
            return DateTime.Now.ToString("fffffff");
        }

        public static decimal StockYesterdayRiseFall(string type, string stocknumber)//股票昨天一个交易日以来涨跌幅
        {
            try
            {
                string str = "";
                string[] arr = null;
                decimal ma5 = 0.00M;
                // Both codes pass through SqlQuote before being concatenated into the query. The
                // query reads the two most recent records by Time, and isnull turns a null Content
                // into "".
                System.Data.DataSet ds = cpl.Veldavio.GetDataSetSql(" select top 2 isnull(cr.Content,'') from TCMGP_StockClosedDataRecord  cr\r\n        left join TCMGP_StockInfor si on si.ID=cr.GP_StockInforID\r\n        left join TCMGP_StockType  st on st.ID=cr.TCMGP_StockTypeID\r\n        where st.Number='" + SqlQuote(type) + "' and si.Number='" + SqlQuote(stocknumber) + "' order by cr.[Time] desc");
                if (ds != null)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                        {
                            str = ds.Tables[0].Rows[i][0].ToString();
                            // An empty Content or the no-match marker in either row stops the loop
                            // and returns the 100000 sentinel at once.
                            if (string.IsNullOrEmpty(str) || str == "pv_none_match=1;")
                            {
                                return 100000;
                            }
                            else
                            {
                                arr = str.Split('~');
                                // Adds field 32 of each row, so stored values of 1.5 and -0.7 give
                                // 0.8. With no rows, or a null DataSet, the result is 0.
                                ma5 = ma5 + Convert.ToDecimal(arr[32]);
                            }
                        }
                    }
                }
                return ma5;
            }
            catch
            {
                // Any exception, including a short field array or a non-numeric field, also gives
                // 100000.
                return 100000;
            }
        }

        private static string SqlQuote(string value)
        {
            // Doubles each apostrophe so it stays inside the quoted SQL literal, turning O'Neil
            // into O''Neil. A null input stays null, which concatenates as an empty string.
            return value == null ? null : value.Replace("'", "''");
        }

        public static string getdate()
        {
            string date = "";
            try
            {
                // Any exception leaves date as "", so the caller gets an empty string instead of
                // an error.
                date = cpl.Veldavio.GetSqlObject("select getdate()").ToString();
                return date;
            }
            catch (Exception)
            {
                return date;
            }
        }
        #endregion
    }

    public delegate void TimeoutCaller(object userdata);
}

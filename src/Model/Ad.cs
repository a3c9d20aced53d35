namespace StockHelper.Model
{
	/// <summary>
	/// 广告表
	/// </summary>
	public class Ad
	{
		/// <summary>
		/// 编号
		/// </summary>
		public int ID { get; set; }
		/// <summary>
		/// 标题
		/// </summary>
		public string Title { get; set; }
		/// <summary>
		/// 链接
		/// </summary>
		public string Url { get; set; }
	}
}

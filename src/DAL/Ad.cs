/*
 * Reads and writes the Ad table through Veldavio, with one parameterized statement per method, and
 * turns the scalar or rows returned into an int, a bool or Model.Ad objects through
 * DataRowToModel. The strWhere and order arguments are SQL fragments that Clause appends to the
 * statement only when they are not blank.
 */
using System;
using System.Data;
using System.Data.Common;
using cpl;
namespace StockHelper.DAL
{
	/// <summary>
	/// 数据访问类:Ad
	/// </summary>
	public class Ad
	{
		/// <summary>
		/// 得到最大ID
		/// </summary>
		public int GetMaxId()
		{
			// isnull makes an empty table give 0 rather than null.
			return Convert.ToInt32(Veldavio.GetSqlObject("select isnull(max(ID),0) from Ad"));
		}

		/// <summary>
		/// 是否存在该记录
		/// </summary>
		public bool Exists(int ID)
		{
			return Convert.ToInt32(Veldavio.GetSqlObject("select count(1) from Ad where ID=@ID", Veldavio.MakeParam("@ID", ID))) > 0;
		}

		/// <summary>
		/// 增加一条数据
		/// </summary>
		public int Add(StockHelper.Model.Ad model)
		{
			// The insert and the select of @@IDENTITY run as one batch on one connection, so the
			// new row's ID comes back; a null result gives 0.
			object obj = Veldavio.GetSqlObject("insert into Ad(Title,Url) values (@Title,@Url);select @@IDENTITY",
				Veldavio.MakeParam("@Title", model.Title), Veldavio.MakeParam("@Url", model.Url));
			return obj == null ? 0 : Convert.ToInt32(obj);
		}

		/// <summary>
		/// 更新一条数据
		/// </summary>
		public bool Update(StockHelper.Model.Ad model)
		{
			return Veldavio.ExecuteSql("update Ad set Title=@Title,Url=@Url where ID=@ID",
				Veldavio.MakeParam("@Title", model.Title), Veldavio.MakeParam("@Url", model.Url), Veldavio.MakeParam("@ID", model.ID)) > 0;
		}

		/// <summary>
		/// 删除一条数据
		/// </summary>
		public bool Delete(int ID)
		{
			return Veldavio.ExecuteSql("delete from Ad where ID=@ID", Veldavio.MakeParam("@ID", ID)) > 0;
		}

		/// <summary>
		/// 批量删除数据
		/// </summary>
		public bool DeleteList(string IDlist)
		{
			// Each comma-separated ID becomes its own parameter: "5,7" gives @ID0=5 and @ID1=7,
			// and the statement ends in (@ID0,@ID1); an empty or non-numeric entry makes int.Parse
			// throw before anything is deleted.
			string[] ids = IDlist.Split(',');
			DbParameter[] parameters = new DbParameter[ids.Length];
			for (int i = 0; i < ids.Length; i++)
			{
				parameters[i] = Veldavio.MakeParam("@ID" + i, int.Parse(ids[i]));
				ids[i] = "@ID" + i;
			}
			// True only if some listed row was deleted, so repeating the same list gives false.
			return Veldavio.ExecuteSql("delete from Ad where ID in (" + string.Join(",", ids) + ")", parameters) > 0;
		}

		/// <summary>
		/// 得到一个对象实体
		/// </summary>
		public StockHelper.Model.Ad GetModel()
		{
			DataSet ds = Veldavio.GetDataSetSql("select top 1 ID,Title,Url from Ad");
			return ds.Tables[0].Rows.Count > 0 ? DataRowToModel(ds.Tables[0].Rows[0]) : null;
		}

		/// <summary>
		/// 得到一个对象实体
		/// </summary>
		public StockHelper.Model.Ad DataRowToModel(DataRow row)
		{
			// A NULL Title or Url comes back as an empty string, since Convert.ToString gives that
			// for DBNull.
			return new StockHelper.Model.Ad { ID = Convert.ToInt32(row["ID"]), Title = Convert.ToString(row["Title"]), Url = Convert.ToString(row["Url"]) };
		}

		/// <summary>
		/// 获得数据列表
		/// </summary>
		public DataSet GetList(string strWhere)
		{
			return Veldavio.GetDataSetSql("select ID,Title,Url FROM Ad" + Clause(" where ", strWhere));
		}

		/// <summary>
		/// 获得前几行数据
		/// </summary>
		public DataSet GetList(int Top, string strWhere, string filedOrder)
		{
			return Veldavio.GetDataSetSql("select top (@Top) ID,Title,Url FROM Ad" + Clause(" where ", strWhere) + Clause(" order by ", filedOrder),
				Veldavio.MakeParam("@Top", Top));
		}

		/// <summary>
		/// 获取记录总数
		/// </summary>
		public int GetRecordCount(string strWhere)
		{
			return Convert.ToInt32(Veldavio.GetSqlObject("select count(1) FROM Ad" + Clause(" where ", strWhere)));
		}

		/// <summary>
		/// 分页获取数据列表
		/// </summary>
		public DataSet GetListByPage(string strWhere, string orderby, int startIndex, int endIndex)
		{
			string order = string.IsNullOrWhiteSpace(orderby) ? "T.ID desc" : orderby;
			// ROW_NUMBER counts from 1 in the chosen order, and both indexes are inclusive: with
			// IDs 1, 2 and 3 and the default T.ID desc, startIndex 1 and endIndex 2 return IDs 3
			// and 2.
			return Veldavio.GetDataSetSql("SELECT * FROM ( SELECT ROW_NUMBER() OVER (order by " + order + ") AS Row, T.* from Ad T" + Clause(" WHERE ", strWhere)
				+ " ) TT WHERE TT.Row between @startIndex and @endIndex order by TT.Row",
				Veldavio.MakeParam("@startIndex", startIndex), Veldavio.MakeParam("@endIndex", endIndex));
		}

		/// <summary>
		/// 调用方写的条件或排序,空的不加
		/// </summary>
		private static string Clause(string word, string text)
		{
			return string.IsNullOrWhiteSpace(text) ? "" : word + text;
		}
	}
}

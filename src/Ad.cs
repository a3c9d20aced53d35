/*
 * Business-layer wrapper for ad records. Most methods hand their arguments to the one
 * StockHelper.DAL.Ad instance in dal and return its result unchanged. GetModelList and
 * DataTableToList add work of their own: they turn the first table of a DataSet into a list of
 * StockHelper.Model.Ad objects, one per usable row.
 */
using System.Data;
using System.Collections.Generic;
using StockHelper.Model;
namespace StockHelper.BLL
{
	/// <summary>
	/// 广告表
	/// </summary>
	public class Ad
	{
		/// <summary>
		/// Each Ad instance creates its own data-access object, and every call on that instance
		/// goes through it.
		/// </summary>
		private readonly StockHelper.DAL.Ad dal=new StockHelper.DAL.Ad();
		public Ad()
		{}
		#region  BasicMethod

		/// <summary>
		/// 得到最大ID
		/// </summary>
		public int GetMaxId()
		{
		return dal.GetMaxId();
		}

		/// <summary>
		/// 是否存在该记录
		/// </summary>
		public bool Exists(int ID)
		{
			return dal.Exists(ID);
		}

		/// <summary>
		/// 增加一条数据
		/// </summary>
		public int Add(StockHelper.Model.Ad model)
		{
			return dal.Add(model);
		}
		/// <summary>
		/// 更新一条数据
		/// </summary>
		public bool Update(StockHelper.Model.Ad model)
		{
			return dal.Update(model);
		}

		/// <summary>
		/// 删除一条数据
		/// </summary>
		public bool Delete(int ID)
		{
			
			return dal.Delete(ID);
		}
		/// <summary>
		/// 批量删除数据
		/// </summary>
		public bool DeleteList(string IDlist )
		{
			return dal.DeleteList(IDlist );
		}

		/// <summary>
		/// 得到一个对象实体
		/// </summary>
		public StockHelper.Model.Ad GetModel()
		{
			return dal.GetModel();
		}

		/// <summary>
		/// 获得数据列表
		/// </summary>
		public DataSet GetList(string strWhere)
		{
			return dal.GetList(strWhere);
		}
		/// <summary>
		/// 获得前几行数据
		/// </summary>
		public DataSet GetList(int Top,string strWhere,string filedOrder)
		{
			return dal.GetList(Top,strWhere,filedOrder);
		}
		/// <summary>
		/// 获得数据列表
		/// </summary>
		public List<StockHelper.Model.Ad> GetModelList(string strWhere)
		{
			DataSet ds = dal.GetList(strWhere);
			// Only the first table of the returned DataSet is converted, and ds.Tables[0] throws
			// if the set holds no tables.
			return DataTableToList(ds.Tables[0]);
		}

		/// <summary>
		/// Rows are converted in order by dal.DataRowToModel, and any row for which it returns null
		/// is skipped, so the list can be shorter than dt.Rows.Count. An empty table yields an
		/// empty list, not null.
		/// </summary>
		public List<StockHelper.Model.Ad> DataTableToList(DataTable dt)
		{
			List<StockHelper.Model.Ad> modelList = new List<StockHelper.Model.Ad>();
			int rowsCount = dt.Rows.Count;
			if (rowsCount > 0)
			{
				StockHelper.Model.Ad model;
				for (int n = 0; n < rowsCount; n++)
				{
					model = dal.DataRowToModel(dt.Rows[n]);
					if (model != null)
					{
						modelList.Add(model);
					}
				}
			}
			return modelList;
		}

		/// <summary>
		/// 获得数据列表
		/// </summary>
		public DataSet GetAllList()
		{
			// Passes an empty filter string to GetList(string), so this method adds no condition
			// of its own.
			return GetList("");
		}

		/// <summary>
		/// 获取记录总数
		/// </summary>
		public int GetRecordCount(string strWhere)
		{
			return dal.GetRecordCount(strWhere);
		}
		/// <summary>
		/// 分页获取数据列表
		/// </summary>
		public DataSet GetListByPage(string strWhere, string orderby, int startIndex, int endIndex)
		{
			return dal.GetListByPage(strWhere, orderby, startIndex, endIndex);
		}

		#endregion  BasicMethod
	}
}

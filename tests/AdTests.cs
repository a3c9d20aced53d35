/*
 * Exercises Ad on a fresh database for each test, so the table starts empty. Each test adds rows
 * through the Add helper and checks the values, counts and ID orders that come back.
 */
using System.Linq;
using Xunit;
using StockHelper.BLL;

namespace StockHelper.Tests
{
    public class AdTests : StandIns
    {
        readonly Ad ad = new Ad();

        int Add(string title)
        {
            return ad.Add(new Model.Ad { Title = title, Url = "http://" + title });
        }

        [Fact]
        public void AddAndReadBack()
        {
            // A fresh table has no row, so GetModel gives null and GetMaxId gives 0.
            Assert.Null(ad.GetModel());
            Assert.Equal(0, ad.GetMaxId());
            int id = Add("a");
            Model.Ad model = ad.GetModel();
            Assert.Equal(new object[] { id, "a", "http://a" }, new object[] { model.ID, model.Title, model.Url });
            Assert.True(ad.Exists(id));
            Assert.False(ad.Exists(id + 1));
            Assert.Equal(id, ad.GetMaxId());
        }

        [Fact]
        public void Update()
        {
            int id = Add("a");
            Assert.True(ad.Update(new Model.Ad { ID = id, Title = "b", Url = "u" }));
            Assert.Equal("b", ad.GetModel().Title);
            // No row has id + 1, so the update changes nothing and returns false.
            Assert.False(ad.Update(new Model.Ad { ID = id + 1, Title = "c" }));
        }

        [Fact]
        public void Delete()
        {
            int a = Add("a"), b = Add("b"), c = Add("c");
            Assert.True(ad.Delete(a));
            Assert.False(ad.Delete(a));
            Assert.True(ad.DeleteList(b + "," + c));
            Assert.False(ad.DeleteList(b + "," + c));
            Assert.Equal(0, ad.GetRecordCount(""));
        }

        [Fact]
        public void List()
        {
            int a = Add("a"), b = Add("b1"), c = Add("b2");
            Assert.Equal(new[] { b, c }, ad.GetModelList("Title like 'b%'").Select(m => m.ID));
            // TOP 2 ordered by ID desc gives the last two rows, newest first; the stub sends TOP
            // to SQLite as a LIMIT.
            Assert.Equal(new[] { c, b }, ad.DataTableToList(ad.GetList(2, "", "ID desc").Tables[0]).Select(m => m.ID));
            Assert.Equal(new[] { b }, ad.DataTableToList(ad.GetList(1, "ID>" + a, null).Tables[0]).Select(m => m.ID));
            Assert.Equal(3, ad.GetAllList().Tables[0].Rows.Count);
        }

        [Fact]
        public void CountAndPage()
        {
            int a = Add("a"), b = Add("b"), c = Add("c");
            Assert.Equal(3, ad.GetRecordCount(null));
            Assert.Equal(2, ad.GetRecordCount("ID>" + a));
            // A blank order falls back to T.ID desc, so rows 1 to 2 are c, b; ordered by ID, rows
            // 2 to 3 are b, c; after a is filtered out, an end index past the count still returns
            // c.
            Assert.Equal(new[] { c, b }, ad.DataTableToList(ad.GetListByPage("", "", 1, 2).Tables[0]).Select(m => m.ID));
            Assert.Equal(new[] { b, c }, ad.DataTableToList(ad.GetListByPage("", "ID", 2, 3).Tables[0]).Select(m => m.ID));
            Assert.Equal(new[] { c }, ad.DataTableToList(ad.GetListByPage("ID>" + a, "ID", 2, 9).Tables[0]).Select(m => m.ID));
        }
    }
}

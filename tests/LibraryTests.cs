/*
 * Checks the plug-in calls that void blank invoices, apply pending commodity category updates and
 * add products. Results are read back from Client's Stock, PendingCategoryUpdates and Products.
 * Products are built by a helper that fixes every field except the parent, code, name and rate.
 * Failures are checked both as return codes with messages and as thrown exceptions carrying the
 * client's text.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using QuasaLor.Stubs.Client;
using Xunit;

namespace QuasaLor.Tests
{
    public class LibraryTests
    {
        [Fact]
        public void CancelBlankInvoiceVoidsTheNextUnusedOne()
        {
            var session = ClientSession.Start(categoryCodes: false);
            string message;
            // The number may be given without leading zeros. Voiding 1001, the next unused number
            // of kind 0, moves Next to 1002 and leaves 49 remaining.
            Assert.Equal(0, session.Plugin.CancelBlankInvoice(0, "3200194130", "1001", out message));
            Assert.Equal(1002, Client.Stock[0].Next);
            Assert.Equal(49, Client.Stock[0].Remaining);

            Assert.Equal(0, session.Plugin.CancelBlankInvoice(1, "032001900104", "00005001", out message));
            // Kind 1 with this code is the volume held in Stock[2]. Its number is accepted with
            // leading zeros as well.
            Assert.Equal(5002, Client.Stock[2].Next);

            // 1500 is not the next unused number, so it is refused and Next stays at 1002.
            Assert.Equal(80479202, session.Plugin.CancelBlankInvoice(0, "3200194130", "1500", out message));
            ClientSession.WaitForModalsToClose();
            Assert.Equal(1002, Client.Stock[0].Next);
            Assert.Equal(80479202, session.Plugin.CancelBlankInvoice(1, "032001900104", "00009999", out message));
            ClientSession.WaitForModalsToClose();
            // Kind 2 is refused before the empty code and number matter.
            Assert.Equal(80479245, session.Plugin.CancelBlankInvoice(2, "", "", out message));
        }

        [Fact]
        public void UpdateCommodityCategoryCodesAppliesWhatIsPending()
        {
            var session = ClientSession.Start();
            string message;
            // All three pending updates are applied in one call. Afterwards nothing is pending,
            // and a second call is refused with the not-needed message.
            Client.PendingCategoryUpdates = 3;
            Assert.Equal(0, session.Plugin.UpdateCommodityCategoryCodes(out message));
            Assert.Equal(0, Client.PendingCategoryUpdates);
            Assert.Equal(80479313, session.Plugin.UpdateCommodityCategoryCodes(out message));
            Assert.Equal("商品和服务税收分类编码不需要更新。", message);

            session = ClientSession.Start(categoryCodes: false);
            // A session started without category codes refuses the update with a code of its own.
            Assert.Equal(80479236, session.Plugin.UpdateCommodityCategoryCodes(out message));
        }

        /// <summary>
        /// Spec A4, unit 包, category 1060201 and price 25 are fixed so that the stored product can
        /// be compared field by field.
        /// </summary>
        static ICommodityInfo Product(ClientSession session, string parent, string code, string name, string rate)
        {
            var product = session.Plugin.NewCommodityInfo();
            product.SetSjbm(parent);
            product.SetSpbm(code);
            product.SetSpmc(name);
            product.SetGgxh("A4");
            product.SetDw("包");
            product.SetSpflbm("1060201");
            product.SetSlv(rate);
            product.SetDj("25");
            return product;
        }

        [Fact]
        public void AddCommodityAddsUnderItsParent()
        {
            var session = ClientSession.Start();
            Client.Products.Add(new Product { BM = "01", MC = "文具" });
            string code, message;
            var paper = Product(session, "01", "", "复印纸", "13%");
            paper.SetHsbz(true);
            // With an empty code the client assigns one under parent 01, here 0101, and returns it
            // through code.
            Assert.Equal(0, session.Plugin.AddCommodity(paper, out code, out message));
            Assert.Equal("0101", code);
            var added = Client.Products.Single(p => p.BM == "0101");
            // SetHsbz(true) is stored as HSJBZ true. YHZC stays false because SetXsyhbz was not
            // called.
            Assert.Equal(new object[] { "复印纸", "A4", "包", "1060201", "13%", true, false, "25" },
                new object[] { added.MC, added.GGXH, added.JLDW, added.SPFL, added.SLV, added.HSJBZ, added.YHZC, added.DJ });

            // A given code, a tax-free product with its policy, and the reduced rate.
            ClientSession.WaitForModalsToClose();
            var book = Product(session, "01", "0150", "图书", "0%");
            book.SetXsyhbz(true);
            book.SetYhsm("免税");
            Assert.Equal(0, session.Plugin.AddCommodity(book, out code, out message));
            Assert.Equal("0150", code);
            // With SetXsyhbz and SetYhsm, the 0% rate is stored as the policy text in both SLV and
            // YHZCMC.
            Assert.Equal(new[] { "免税", "免税" }, new[] { Client.Products.Last().SLV, Client.Products.Last().YHZCMC });
            ClientSession.WaitForModalsToClose();
            Assert.Equal(0, session.Plugin.AddCommodity(Product(session, "", "", "旧车", "1.5%"), out code, out message));
            // An empty parent is accepted, and 1.5% is stored as the reduced-rate text instead of
            // the plain rate.
            Assert.Equal("减按1.5%计算", Client.Products.Single(p => p.BM == code).SLV);
        }

        [Fact]
        public void AddCommodityRefusals()
        {
            var session = ClientSession.Start();
            Client.Products.Add(new Product { BM = "01", MC = "文具", GGXH = "A4" });
            string code, message;
            // An unknown parent throws an Exception with the client's text instead of returning a
            // code.
            Assert.Equal("未找到上级编码。", Assert.Throws<Exception>(() => session.Plugin.AddCommodity(Product(session, "99", "", "纸", "13%"), out code, out message)).Message);
            ClientSession.WaitForModalsToClose();
            Assert.Equal(80479277, session.Plugin.AddCommodity(Product(session, "01", "", "纸", "17%"), out code, out message));
            session = ClientSession.Start();
            Client.Products.Add(new Product { BM = "01", MC = "文具", GGXH = "A4" });
            // A fresh session is used, so the duplicate check meets only the preset product 01.
            Assert.NotEqual(0, session.Plugin.AddCommodity(Product(session, "", "01", "纸", "13%"), out code, out message));
            Assert.Equal("商品编码[01]已存在！", message);

            // When 增加 opens no edit window, the failure is reported; the last call's closed
            // window is not filled again.
            ClientSession.WaitForModalsToClose();
            // Finds the 增加 button on the open BMSP window's tool strip and disables it on the UI
            // thread.
            var add = ((ToolStrip)Application.OpenForms["BMSP"].Controls.Find("toolStrip1", true)[0]).Items.Cast<ToolStripItem>().Single(i => i.Text == "增加");
            UiThread.Run(() => add.Enabled = false);
            var result = 0;
            // The call runs on a background thread joined with a 15 s limit, so a hang fails the
            // assertion instead of blocking the run. IsBackground keeps a stuck thread from
            // holding the process open.
            var call = new Thread(() => result = session.Plugin.AddCommodity(Product(session, "", "", "纸", "13%"), out code, out message)) { IsBackground = true };
            call.Start();
            Assert.True(call.Join(15000), "the add call hung");
            Assert.Equal(80479297, result);
        }
    }
}

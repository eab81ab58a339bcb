using System.IO;
using System.Linq;
using System.Windows.Forms;
using QuasaLor.Stubs.Client;
using Xunit;
using static QuasaLor.Tests.InvoiceTests;

namespace QuasaLor.Tests
{
    public class FillBranchTests
    {
        static IInvoiceInfo Invoice(ClientSession session, int kind = 0)
        {
            var invoice = session.Plugin.NewInvoiceInfo();
            invoice.SetFplx(kind);
            return invoice;
        }

        /// <summary>
        /// Appends a discount row covering the given number of rows above it; callers fill either
        /// the amount or the percent and leave the other empty.
        /// </summary>
        static ICommodityItem Discount(IInvoiceInfo invoice, int rows, string amount, string percent)
        {
            var item = invoice.GetCommoditys().Add();
            item.SetIsZK(true);
            item.SetZKHS(rows);
            item.SetZKJE(amount);
            item.SetZKLV(percent);
            return item;
        }

        /// <summary>
        /// Reads one column of DataGrid1 top to bottom, one cell per grid row, so a test can
        /// compare the whole column at once.
        /// </summary>
        static string[] Column(Form form, string column)
        {
            var grid = (DataGridView)form.Controls.Find("DataGrid1", true)[0];
            return Enumerable.Range(0, grid.Rows.Count).Select(r => Cell(form, r, column)).ToArray();
        }

        [Fact]
        public void DiscountsByAmountAndByRateFollowTheirRows()
        {
            var session = ClientSession.Start(categoryCodes: false);
            var form = session.Open(0);
            var invoice = Invoice(session);
            Line(invoice, "甲", "", "", "100", "13%", 3);
            Discount(invoice, 1, "10", "");
            Line(invoice, "乙", "", "", "200", "13%", 3);
            Line(invoice, "丙", "", "", "300", "6%", 3);
            Discount(invoice, 2, "", "10");
            string message;
            Assert.Equal(0, session.Plugin.FillInvoiceInfo(invoice, false, out message));
            // By amount, 10 off 甲's 100 at 13% gives -10.00 and tax -1.30; by rate, 10% of 乙's 200
            // and 丙's 300 gives -20.00 and -30.00, each taxed at its own row's rate, so -2.60 and
            // -1.80.
            Assert.Equal(new[] { "100", "-10.00", "200", "300", "-20.00", "-30.00" }, Column(form, "JE"));
            Assert.Equal(new[] { "13.00", "-1.30", "26.00", "18.00", "-2.60", "-1.80" }, Column(form, "SE"));
            // Amounts sum to 540 and taxes to 51.30, so the total with tax is 591.30.
            Assert.Equal("￥591.30", Field(form, "lab_hj_jshj"));

            // A discount larger than its row: the client's message box text comes back.
            invoice.GetCommoditys().Clear();
            Line(invoice, "甲", "", "", "100", "13%", 3);
            Discount(invoice, 1, "150", "");
            // The discount of 150 exceeds the 100 it covers, so the fill fails and the client's
            // own message text is returned.
            Assert.NotEqual(0, session.Plugin.FillInvoiceInfo(invoice, false, out message));
            Assert.Equal("折扣金额必须大于零且不能大于被折扣商品行的金额合计！", message);
        }

        [Fact]
        public void BalanceLevyTaxesTheAmountLessTheDeduction()
        {
            var session = ClientSession.Start(categoryCodes: false);
            var form = session.Open(0);
            var invoice = Invoice(session);
            invoice.SetZsfs(1);
            Line(invoice, "代理服务", "", "", "200", "6%", 3).SetKCE("50");
            string message;
            Assert.Equal(0, session.Plugin.FillInvoiceInfo(invoice, false, out message));
            Assert.Equal(new[] { "200" }, Column(form, "JE"));
            // The amount stays 200 while the tax is 6% of 200 less the deduction of 50, that is
            // 9.00.
            Assert.Equal(new[] { "9.00" }, Column(form, "SE"));

            // Refused before the form is touched.
            invoice.SetQdbz(true);
            // Under balance levy a list invoice, a second row and an empty deduction are each
            // refused with a distinct code, and a deduction of 0 is refused like an empty one.
            Assert.Equal(80479371, session.Plugin.FillInvoiceInfo(invoice, false, out message));
            invoice.SetQdbz(false);
            Line(invoice, "其他", "", "", "10", "6%", 3);
            Assert.Equal(80479279, session.Plugin.FillInvoiceInfo(invoice, false, out message));
            invoice.GetCommoditys().Delete(1);
            invoice.GetCommoditys().GetItem(0).SetKCE("");
            Assert.Equal(80479244, session.Plugin.FillInvoiceInfo(invoice, false, out message));

            invoice.GetCommoditys().GetItem(0).SetKCE("0");
            Assert.Equal(80479244, session.Plugin.FillInvoiceInfo(invoice, false, out message));
        }

        [Fact]
        public void RollInvoicesLeaveSpecRateAndCheckerToTheClientAndHaveNoBalanceLevy()
        {
            var session = ClientSession.Start(categoryCodes: false);
            var form = session.OpenByMenu("增值税普通发票(卷票)填开");
            // Opening from the menu makes the plug-in report form type 5, the roll kind the data
            // object then uses.
            Assert.Equal(5, session.Plugin.GetInvoiceFormType());
            var invoice = Invoice(session, 5);
            invoice.SetFhr("复核人");
            Line(invoice, "茶叶", "10", "2", "", "13%", 0);
            string message;
            Assert.Equal(0, session.Plugin.FillInvoiceInfo(invoice, false, out message));
            // Spec and unit stay empty and the rate is the form's 3% though the row asks for 13%;
            // 10 × 2 = 20 at 3% gives 0.60.
            Assert.Equal(new[] { "", "", "3%", "0.60" }, new[] { "GGXH", "JLDW", "SLV", "SE" }.Select(c => Cell(form, 0, c)));
            Assert.Equal("", Field(form, "com_fhr"));

            invoice.SetZsfs(1);
            invoice.GetCommoditys().GetItem(0).SetKCE("5");
            // A deduction on a roll invoice is refused.
            Assert.Equal(80479242, session.Plugin.FillInvoiceInfo(invoice, false, out message));
        }

        [Fact]
        public void ReducedLevyTakesOnlyTheOneAndAHalfPercentRate()
        {
            var session = ClientSession.Start(categoryCodes: false);
            var form = session.Open(0);
            var invoice = Invoice(session);
            invoice.SetZsfs(2);
            Line(invoice, "二手车", "", "", "1000", "1.5%", 3);
            string message;
            Assert.Equal(0, session.Plugin.FillInvoiceInfo(invoice, false, out message));
            // The 1.5% rate appears as the rate list's reduced entry, and 1000 × 1.5% gives 15.00
            // tax.
            Assert.Equal(new[] { "减按1.5%计算", "15.00" }, new[] { "SLV", "SE" }.Select(c => Cell(form, 0, c)));

            invoice.GetCommoditys().GetItem(0).SetSLV("3%");
            Assert.Equal(80479296, session.Plugin.FillInvoiceInfo(invoice, false, out message));

            // A rate list without the reduced entry is refused, not left on its last entry.
            invoice.GetCommoditys().GetItem(0).SetSLV("1.5%");
            var rates = (ComboBox)form.Controls.Find("SLCB", true)[0];
            // Removing the reduced entry from SLCB on the UI thread makes the fill fail with its
            // own code instead of falling back to another rate.
            UiThread.Run(() => rates.Items.Remove("减按1.5%计算"));
            Assert.Equal(80479299, session.Plugin.FillInvoiceInfo(invoice, false, out message));
        }

        [Fact]
        public void ListItemsGoIntoTheListAndTheInvoiceShowsItsTotal()
        {
            var session = ClientSession.Start(categoryCodes: false);
            var form = session.Open(0);
            var invoice = Invoice(session);
            invoice.SetQdbz(true);
            Line(invoice, "甲", "2", "50", "", "13%", 0);
            Line(invoice, "乙", "", "", "100", "13%", 3);
            string message;
            Assert.Equal(0, session.Plugin.FillInvoiceInfo(invoice, false, out message));
            // With the list flag the grid shows one summary row: 甲's 2 × 50 = 100 plus 乙's 100
            // gives 200.00, and 13% of that is 26.00.
            Assert.Equal(new[] { "(详见销货清单)", "200.00", "26.00" }, new[] { "SPMC", "JE", "SE" }.Select(c => Cell(form, 0, c)));
            Assert.Equal(0, session.Plugin.MakeInvoice(true, false, out message));
            // The issued invoice still holds each item row, in order.
            Assert.Equal(new[] { "甲", "乙" }, Client.Issued.Single().Rows.Select(r => r[0]));
        }

        [Fact]
        public void ProductCodesAreTakenThroughTheSelector()
        {
            var session = ClientSession.Start();
            Client.Products.Add(new Product { BM = "01", MC = "钢笔", GGXH = "", JLDW = "支", SPFL = "1060201" });
            Client.Products.Add(new Product { BM = "02", MC = "图书", SPFL = "1060501", YHZC = true, YHZCMC = "免税" });
            var form = session.Open(0);
            var invoice = Invoice(session);
            Line(invoice, "钢笔", "10", "3", "", "13%", 0).SetFLBM("1060201");
            var book = Line(invoice, "图书", "", "", "80", "0%", 3);
            book.SetFLBM("1060501");
            book.SetXSYH("1");
            book.SetYHSM("免税");
            string message;
            Assert.Equal(0, session.Plugin.FillInvoiceInfo(invoice, false, out message));
            Assert.Equal(new[] { "钢笔", "图书" }, Column(form, "SPMC"));
            // The preference row shows 免税 in the rate column in place of 0%.
            Assert.Equal(new[] { "13%", "免税" }, Column(form, "SLV"));

            invoice.GetCommoditys().Delete(1);
            invoice.GetCommoditys().GetItem(0).SetFLBM("1060202");
            Assert.NotEqual(0, session.Plugin.FillInvoiceInfo(invoice, false, out message));
            // The message names the row, the category code given and the library product's code.
            Assert.Equal("[钢笔]税收分类编码不一致：1060202/1060201。", message);
            // Waits for any client box left by this refusal to close, since the other windows stay
            // disabled while one is open.
            ClientSession.WaitForModalsToClose();

            invoice.GetCommoditys().GetItem(0).SetSPMC("铅笔");
            Assert.NotEqual(0, session.Plugin.FillInvoiceInfo(invoice, false, out message));
            Assert.Equal("未查询到商品[铅笔]!", message);
        }

        [Fact]
        public void TextImportLoadsTheDocumentAndCorrectsTheRows()
        {
            var session = ClientSession.Start(categoryCodes: false);
            var form = session.Open(0);
            // The import document has an empty buyer line, then two items, the second giving an
            // amount in place of price and quantity.
            File.WriteAllLines(Client.ImportFile, new[] { "|", "钢笔|A1|支|10|3||13%", "纸|B2|包|||50|13%" });
            var invoice = Invoice(session);
            invoice.SetHsjbz(true);
            Line(invoice, "钢笔", "11.3", "3", "", "13%", 0);
            Discount(invoice, 1, "3.39", "");
            Line(invoice, "纸", "", "", "56.5", "13%", 3);
            string message;
            Assert.Equal(0, session.Plugin.FillInvoiceInfo(invoice, true, out message));
            Assert.Equal("", Field(form, "com_gfmc"));
            Assert.Equal("", Field(form, "com_gfsbh"));
            // The rows follow the data object rather than the document: with tax included 11.3 × 3
            // = 33.90, then the discount -3.39, then 纸's 56.5.
            Assert.Equal(new[] { "33.90", "-3.39", "56.5" }, Column(form, "JE"));
            // 87.01 is 33.90 - 3.39 + 56.5, the sum of the amounts.
            Assert.Equal(0, session.Plugin.VerifyInvoiceData(1, 0, 0, 87.01, out message));
        }
    }
}

/*
 * Drives the invoice-filling window through the plug-in and checks the results against the
 * window's grid and text fields, Client's issued-invoice list and stock, and the events sent to
 * the host. Each test starts its own ClientSession and opens a form of one kind. It fills the form
 * through an IInvoiceInfo built row by row with Line, then reads back what the window shows
 * through Cell and Field. Line, Cell and Field are internal static so RedTests can import them.
 * Several refused calls are followed by ClientSession.WaitForModalsToClose before the same session
 * is used again.
 */
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using QuasaLor.Stubs.Client;
using Xunit;

namespace QuasaLor.Tests
{
    public class InvoiceTests
    {
        /// <summary>
        /// Appends a new row to the invoice's commodity collection and sets each given value, with
        /// the fixed strings 规格 and 个 passed to SetGGXH and SetJLDW. Empty strings are passed
        /// through unchanged, and the tests expect the client to fill the gap according to jsfs: 0
        /// from price and quantity, 1 from quantity and amount, 2 from price and amount, 3 from
        /// amount alone. The row is returned so callers can also call SetKCE on it.
        /// </summary>
        internal static ICommodityItem Line(IInvoiceInfo invoice, string name, string price, string quantity, string amount, string rate, int jsfs)
        {
            var item = invoice.GetCommoditys().Add();
            item.SetSPMC(name);
            item.SetGGXH("规格");
            item.SetJLDW("个");
            item.SetDJ(price);
            item.SetSL(quantity);
            item.SetJE(amount);
            item.SetSLV(rate);
            item.SetJSFS(jsfs);
            return item;
        }

        /// <summary>
        /// Searches the whole control tree for the first control named DataGrid1. Find returns an
        /// empty array when there is none, so indexing [0] then throws. Convert.ToString turns a
        /// null cell value into an empty string.
        /// </summary>
        internal static string Cell(Form form, int row, string column)
        {
            var grid = (DataGridView)form.Controls.Find("DataGrid1", true)[0];
            return System.Convert.ToString(grid.Rows[row].Cells[column].Value);
        }

        /// <summary>
        /// Same recursive search as Cell, returning the Text of the first control with the given
        /// name.
        /// </summary>
        internal static string Field(Form form, string name)
        {
            return form.Controls.Find(name, true)[0].Text;
        }

        [Fact]
        public void OpenInvoiceFormConfirmsTheNumberAndReportsTheForm()
        {
            var session = ClientSession.Start();
            var plugin = session.Plugin;
            string code = "", number = "", message;
            // Before any form is open, the reported form type is -1.
            Assert.Equal(-1, plugin.GetInvoiceFormType());

            // With kind 0 and null volume arguments the client picks the volume and writes its
            // code and first unused number back through the ref parameters, which start empty.
            Assert.Equal(0, plugin.OpenInvoiceForm(0, null, null, false, ref code, ref number, out message));
            Assert.Equal("3200194130", code);
            Assert.Equal("00001001", number);
            Assert.Equal(0, plugin.GetInvoiceFormType());
            // The host event carries the handle from GetInvoiceForm and the kind after a bar.
            Assert.True(session.HasEvent("108:" + plugin.GetInvoiceForm() + "|0"));
            string shownCode, shownNumber;
            plugin.GetCurrentInvoiceCode(out shownCode, out shownNumber);
            Assert.Equal(new[] { code, number }, new[] { shownCode, shownNumber });
            plugin.CloseInvoiceForm();
            // The window goes away after CloseInvoiceForm returns, as the close test's polling
            // shows, so this pause lets it close before the next open.
            Thread.Sleep(300);

            // Ordinary invoices: the volume ending at 5010 (5001 + 10 - 1), not the first one.
            code = "032001900104";
            number = "00005001";
            Assert.Equal(0, plugin.OpenInvoiceForm(1, "032001900104", "5010", true, ref code, ref number, out message));
            Assert.Equal(1, plugin.GetInvoiceFormType());
            plugin.CloseInvoiceForm();
            Thread.Sleep(300);
        }

        [Fact]
        public void OpenInvoiceFormRefusals()
        {
            var plugin = ClientSession.Start().Plugin;
            string code = "3200194130", number = "00000001", message;
            // Asking for number 00000001 is refused, yet number is still overwritten with
            // 00001001, the number the client chose in the test above.
            Assert.Equal(80479202, plugin.OpenInvoiceForm(0, null, null, true, ref code, ref number, out message));
            Assert.Equal("00001001", number);
            ClientSession.WaitForModalsToClose();
            // After the refusal, no form is open.
            Assert.Equal(-1, plugin.GetInvoiceFormType());

            // An end number of 9999 is refused where 5010 was accepted.
            Assert.Equal(80479317, plugin.OpenInvoiceForm(1, "032001900104", "9999", false, ref code, ref number, out message));
            ClientSession.WaitForModalsToClose();
            // Kind 3 is refused, with the same code that FillInvoiceInfo and CancelBlankInvoice
            // return for kinds they do not take.
            Assert.Equal(80479245, plugin.OpenInvoiceForm(3, null, null, false, ref code, ref number, out message));
        }

        [Fact]
        public void FillInvoiceInfoWritesHeaderAndRowsInEveryMode()
        {
            var session = ClientSession.Start(categoryCodes: false);
            var plugin = session.Plugin;
            var form = session.Open(0);
            string code, number, message;
            // Besides writing the buyer fields, the letterhead call reports the open form's
            // current number, 00001001 for a fresh kind 0 form.
            Assert.Equal(0, plugin.FillCompanyLetterhead("91320100MA1XXXXX0A", "买方有限公司", "南京市 025-1234", "银行 6222", out code, out number, out message));
            Assert.Equal("00001001", number);
            Assert.Equal("南京市 025-1234", Field(form, "com_gfdzdh"));

            var invoice = plugin.NewInvoiceInfo();
            invoice.SetFplx(0);
            invoice.SetGfmc("买方有限公司");
            invoice.SetGfsh("91320100MA1XXXXX0A");
            invoice.SetBz("合同 A-1");
            invoice.SetSkr("收款人");
            invoice.SetFhr("复核人");
            // Each row uses a different jsfs so that each derivation is checked: 10 × 3 = 30, 300
            // / 10 = 30 and 100 / 25 = 4 fill the gaps, and the tax is amount × rate, for example
            // 300 × 9% = 27.00.
            Line(invoice, "钢笔", "10", "3", "", "13%", 0);
            Line(invoice, "纸", "", "10", "300", "9%", 1);
            Line(invoice, "墨水", "25", "", "100", "6%", 2);
            Line(invoice, "服务", "", "", "50", "3%", 3);
            Line(invoice, "运输", "", "", "100", "3%", 3);
            Assert.Equal(0, plugin.FillInvoiceInfo(invoice, false, out message));

            // Computed amounts and taxes come back with two decimals (30.00, 3.90), while values
            // given in the row keep the form they were given in (10, 3, 300).
            Assert.Equal(new[] { "钢笔", "10", "3", "30.00", "13%", "3.90" }, new[] { "SPMC", "DJ", "SL", "JE", "SLV", "SE" }.Select(c => Cell(form, 0, c)));
            Assert.Equal(new[] { "30", "10", "300", "27.00" }, new[] { "DJ", "SL", "JE", "SE" }.Select(c => Cell(form, 1, c)));
            Assert.Equal(new[] { "25", "4", "100", "6.00" }, new[] { "DJ", "SL", "JE", "SE" }.Select(c => Cell(form, 2, c)));
            Assert.Equal(new[] { "50", "1.50" }, new[] { "JE", "SE" }.Select(c => Cell(form, 3, c)));
            // A row at the rate of the row before takes it too.
            Assert.Equal(new[] { "100", "3%", "3.00" }, new[] { "JE", "SLV", "SE" }.Select(c => Cell(form, 4, c)));
            Assert.Equal("合同 A-1", Field(form, "txt_bz"));
            Assert.Equal("复核人", Field(form, "com_fhr"));
            // Amounts 30 + 300 + 100 + 50 + 100 = 580, plus taxes 3.90 + 27 + 6 + 1.50 + 3 =
            // 41.40, give the total of 621.40.
            Assert.Equal("￥621.40", Field(form, "lab_hj_jshj"));

            // Tax-inclusive prices: the toggle follows Hsjbz and the tax is split out.
            invoice.GetCommoditys().Clear();
            // Clearing and refilling the same invoice object reuses its header, so only the rows
            // and the price mode change.
            invoice.SetHsjbz(true);
            Line(invoice, "钢笔", "11.3", "10", "", "13%", 0);
            Assert.Equal(0, plugin.FillInvoiceInfo(invoice, false, out message));
            // 11.3 × 10 = 113 includes the tax, so the amount is 113 / 1.13 = 100 and the tax is
            // 13.00.
            Assert.Equal("13.00", Cell(form, 0, "SE"));
            // In mode 1 only the total is compared and amount and tax may be 0; in mode 0 amount
            // and tax are compared and the total may be 0. A one-cent difference in either fails
            // with the same code.
            Assert.Equal(0, plugin.VerifyInvoiceData(1, 0, 0, 113, out message));
            Assert.Equal(0, plugin.VerifyInvoiceData(0, 100, 13, 0, out message));
            Assert.Equal(80479207, plugin.VerifyInvoiceData(0, 100, 12.99, 113, out message));
            Assert.Equal(80479207, plugin.VerifyInvoiceData(1, 100, 13, 112, out message));
        }

        [Fact]
        public void FillInvoiceInfoRefusesRatesAndKindsItCannotEnter()
        {
            var session = ClientSession.Start(categoryCodes: false);
            session.Open(0);
            string message;
            var invoice = session.Plugin.NewInvoiceInfo();
            Line(invoice, "钢笔", "10", "3", "", "17%", 0);
            // 17% is refused, and the message quotes the rate.
            Assert.Equal(80479277, session.Plugin.FillInvoiceInfo(invoice, false, out message));
            Assert.Equal("税率[17%]不支持。", message);

            invoice.GetCommoditys().GetItem(0).SetSLV("1.5%");
            // 1.5% is a rate AddCommodity accepts, but filling an invoice refuses it with a
            // different code.
            Assert.Equal(80479298, session.Plugin.FillInvoiceInfo(invoice, false, out message));

            invoice.SetFplx(2);
            // Kind 2 is refused with the same code as the other kinds the plug-in does not take.
            Assert.Equal(80479245, session.Plugin.FillInvoiceInfo(invoice, false, out message));
        }

        /// <summary>
        /// Fills the open form with a buyer name and a single row of 10 × 3 at 13%, which is amount
        /// 30 and tax 3.90, and asserts that the fill succeeded.
        /// </summary>
        static void Fill(ClientSession session, int kind)
        {
            string message;
            var invoice = session.Plugin.NewInvoiceInfo();
            invoice.SetFplx(kind);
            invoice.SetGfmc("买方");
            Line(invoice, "钢笔", "10", "3", "", "13%", 0);
            Assert.Equal(0, session.Plugin.FillInvoiceInfo(invoice, false, out message));
        }

        [Fact]
        public void MakeInvoiceIssuesIntoTheStoreAndMovesToTheNextNumber()
        {
            var session = ClientSession.Start(categoryCodes: false);
            var plugin = session.Plugin;
            string message, code, number;
            var form = session.Open(0);
            // Issuing an empty form fails, and the message begins with the empty-items text; the
            // wait clears the modal window the failure leaves.
            Assert.Equal(80479004, plugin.MakeInvoice(true, false, out message));
            Assert.StartsWith("发票明细不能为空", message);
            ClientSession.WaitForModalsToClose();

            Fill(session, 0);
            Assert.Equal(0, plugin.MakeInvoice(true, true, out message));
            var issued = Client.Issued.Single();
            // 30 + 3.9 = 33.9. The first issue takes the form's current number, 00001001.
            Assert.Equal(new object[] { 0, "3200194130", "00001001", "买方", 30.0, 3.9, 33.9, true },
                new object[] { issued.Kind, issued.Code, issued.Number, issued.BuyerName, issued.Amount, issued.Tax, issued.Total, issued.Printed });
            Assert.True(session.HasEvent("202:0|3200194130|00001001"));
            plugin.GetCurrentInvoiceCode(out code, out number);
            // A successful issue moves the form on to 00001002 and empties the grid, which the
            // next line checks.
            Assert.Equal("00001002", number);
            Assert.Equal(0, ((DataGridView)form.Controls.Find("DataGrid1", true)[0]).Rows.Count);

            // Without confirming the next number, and without printing.
            Fill(session, 0);
            Assert.Equal(0, plugin.MakeInvoice(false, false, out message));
            Assert.False(Client.Issued[1].Printed);
            // The second issue takes 00001002, the number the form moved to after the first.
            Assert.Equal("00001002", Client.Issued[1].Number);
        }

        [Fact]
        public void MakeInvoiceOfAnElectronicInvoiceClosesItsView()
        {
            var session = ClientSession.Start(categoryCodes: false);
            // This test opens the window through the main menu instead of Open; the type reported
            // for it is 4.
            session.OpenByMenu("电子增值税普通发票填开");
            Assert.Equal(4, session.Plugin.GetInvoiceFormType());
            Fill(session, 4);
            string message;
            Assert.Equal(0, session.Plugin.MakeInvoice(true, false, out message));
            Assert.Equal("00003001", Client.Issued.Single().Number);
            // The electronic volume is Stock[3]; issuing 00003001 moves its next number to 3002.
            Assert.Equal(3002, Client.Stock[3].Next);
        }

        [Fact]
        public void CloseInvoiceFormAnswersTheEditingPromptAndTellsTheHost()
        {
            var session = ClientSession.Start(categoryCodes: false);
            var form = session.Open(1);
            Fill(session, 1);
            session.Plugin.CloseInvoiceForm();
            // Polls for up to 40 × 50 ms = 2 s, because the window closes after CloseInvoiceForm
            // has returned.
            for (int i = 0; i < 40 && !form.IsDisposed; i++)
                Thread.Sleep(50);
            Assert.True(form.IsDisposed);
            // Closing sends the host an event starting with 109: and resets the reported type to
            // -1.
            Assert.True(session.HasEvent("109:"));
            Assert.Equal(-1, session.Plugin.GetInvoiceFormType());
        }
    }
}

/*
 * Tests red invoices. A blue invoice is first issued through the plug-in. It is then either loaded
 * as the source of a red one with SetBlueInvoiceInfo, completed with FillInvoiceInfo and issued
 * with MakeInvoice, or passed to AddRedInvoiceRequest to fill the client's red request window.
 * Line, Cell and Field come from InvoiceTests through the static import. Between cases the request
 * window is found among the open forms by type name, and its selection window is closed.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using QuasaLor.Stubs.Client;
using Xunit;
using static QuasaLor.Tests.InvoiceTests;

namespace QuasaLor.Tests
{
    public class RedTests
    {
        /// <summary>
        /// A 16-digit notice number; the three-character one in RedWizardRefusals is refused.
        /// </summary>
        const string Notice = "1234567890123456";

        /// <summary>Issues a blue invoice of the kind through the plug-in and returns it.</summary>
        static IssuedInvoice IssueBlue(ClientSession session, int kind, string deduction = null)
        {
            string message;
            var invoice = session.Plugin.NewInvoiceInfo();
            invoice.SetFplx(kind);
            invoice.SetGfmc("买方");
            invoice.SetGfsh("91320100MA1XXXXX0A");
            // A deduction switches the levy mode to 1 and is set on the row; without one, SetKCE
            // receives null.
            if (deduction != null)
                invoice.SetZsfs(1);
            var item = Line(invoice, "钢笔", "10", "3", "", "13%", 0);
            item.SetKCE(deduction);
            Assert.Equal(0, session.Plugin.FillInvoiceInfo(invoice, false, out message));
            Assert.Equal(0, session.Plugin.MakeInvoice(true, false, out message));
            // The newest entry in Client.Issued is the invoice just made.
            return Client.Issued.Last();
        }

        /// <summary>
        /// Builds a red header with no rows. Filling with it keeps the rows already loaded from the
        /// blue invoice, and its remark 退货 ends the red remark.
        /// </summary>
        static IInvoiceInfo RedInfo(ClientSession session, int kind, int levy = 0)
        {
            var invoice = session.Plugin.NewInvoiceInfo();
            invoice.SetFplx(kind);
            invoice.SetIsRed(true);
            invoice.SetZsfs(levy);
            invoice.SetBz("退货");
            return invoice;
        }

        [Fact]
        public void SpecialRedInvoiceReversesAnIssuedOne()
        {
            var session = ClientSession.Start(categoryCodes: false);
            var form = session.Open(0);
            var blue = IssueBlue(session, 0);
            string message;
            Assert.Equal(0, session.Plugin.SetBlueInvoiceInfo(0, Notice, blue.Code, blue.Number, false, out message));
            // Loading the blue invoice fills the grid with its row negated: quantity -3, amount
            // -30.00, tax -3.90.
            Assert.Equal(new[] { "钢笔", "-3", "-30.00", "-3.90" }, new[] { "SPMC", "SL", "JE", "SE" }.Select(c => Cell(form, 0, c)));

            Assert.Equal(0, session.Plugin.FillInvoiceInfo(RedInfo(session, 0), false, out message));
            // The remark joins three parts with CRLF: the notice text with its number, the blue
            // code and number, and the remark from RedInfo.
            Assert.Equal("开具红字增值税专用发票信息表编号" + Notice + "\r\n对应正数发票代码:3200194130号码:00001001\r\n退货", Field(form, "txt_bz"));
            Assert.Equal(0, session.Plugin.MakeInvoice(true, false, out message));
            var red = Client.Issued.Last();
            // The red record points at the very same blue object, and issuing the red invoice
            // marks the blue one reversed.
            Assert.Same(blue, red.Blue);
            Assert.Equal(new[] { -30.0, -3.9 }, new[] { red.Amount, red.Tax });
            Assert.True(blue.Reversed);

            // A reversed invoice cannot be reversed again.
            Assert.Equal(80479314, session.Plugin.SetBlueInvoiceInfo(0, Notice, blue.Code, blue.Number, false, out message));
            Assert.Equal("该发票已开具过红字发票！", message);
        }

        [Fact]
        public void RedWizardRefusals()
        {
            var session = ClientSession.Start(categoryCodes: false);
            session.Open(0);
            var blue = IssueBlue(session, 0);
            string message;
            // The three-character notice and the two-character code are each refused with their
            // own code.
            Assert.Equal(80479318, session.Plugin.SetBlueInvoiceInfo(0, "123", blue.Code, blue.Number, false, out message));
            ClientSession.WaitForModalsToClose();
            Assert.Equal(80479319, session.Plugin.SetBlueInvoiceInfo(0, Notice, "12", blue.Number, false, out message));
            ClientSession.WaitForModalsToClose();
            // A well-formed number the client does not hold is refused with the not-found message.
            Assert.Equal(80479314, session.Plugin.SetBlueInvoiceInfo(0, Notice, blue.Code, "00009999", false, out message));
            Assert.Equal("未找到对应的蓝字发票！", message);
            ClientSession.WaitForModalsToClose();

            // Issued elsewhere: its rows are unknown, which only a batch issue accepts.
            Client.Issued.Add(new IssuedInvoice { Kind = 0, Code = "3200194130", Number = "00000900" });
            Assert.Equal(80479211, session.Plugin.SetBlueInvoiceInfo(0, Notice, "3200194130", "00000900", false, out message));
            ClientSession.WaitForModalsToClose();
            Assert.Equal(0, session.Plugin.SetBlueInvoiceInfo(0, Notice, "3200194130", "00000900", true, out message));
        }

        [Fact]
        public void OrdinaryRedInvoiceAndLevyMismatches()
        {
            var session = ClientSession.Start(categoryCodes: false);
            var form = session.Open(1);
            var blue = IssueBlue(session, 1);
            // levied carries deduction 5, so its tax is (30 - 5) × 13% = 3.25.
            var levied = IssueBlue(session, 1, "5");
            string message;
            Assert.Equal(0, session.Plugin.SetBlueInvoiceInfo(1, null, blue.Code, blue.Number, false, out message));
            Assert.Equal("-30.00", Cell(form, 0, "JE"));
            var levy = RedInfo(session, 1, 1);
            // A levy-1 red invoice against the blue invoice issued without a deduction is refused.
            Line(levy, "钢笔", "10", "-3", "", "13%", 0).SetKCE("5");
            Assert.Equal(80479315, session.Plugin.FillInvoiceInfo(levy, false, out message));

            Assert.Equal(0, session.Plugin.SetBlueInvoiceInfo(1, null, levied.Code, levied.Number, false, out message));
            Assert.Equal("-3.25", Cell(form, 0, "SE"));
            // With levied loaded, a red header with levy 0 is refused with the other mismatch
            // code.
            Assert.Equal(80479316, session.Plugin.FillInvoiceInfo(RedInfo(session, 1), false, out message));
            // Under balance levy with no items, the red invoice keeps the rows it was given.
            Assert.Equal(0, session.Plugin.FillInvoiceInfo(RedInfo(session, 1, 1), false, out message));
            Assert.Equal(0, session.Plugin.MakeInvoice(false, false, out message));
            var red = Client.Issued.Last();
            Assert.Same(levied, red.Blue);
            // The red invoice takes the negated amount and tax but keeps the deduction positive at
            // 5.
            Assert.Equal(new double?[] { -30, -3.25, 5 }, new[] { red.Amount, red.Tax, red.Deduction });
        }

        static Form OpenRequest()
        {
            // Single throws unless exactly one SqdTianKai window is open.
            return Application.OpenForms.Cast<Form>().Single(f => f.GetType().Name == "SqdTianKai");
        }

        static void CloseRequest()
        {
            // Closes the single SqdInfoSelect window on the UI thread, then waits for modal
            // windows to go before the next call.
            var select = Application.OpenForms.Cast<Form>().Single(f => f.GetType().Name == "SqdInfoSelect");
            UiThread.Run(select.Close);
            ClientSession.WaitForModalsToClose();
        }

        [Fact]
        public void SellerRequestIsFilledFromTheBlueInvoice()
        {
            var session = ClientSession.Start(categoryCodes: false);
            session.Open(0);
            var blue = IssueBlue(session, 0);
            var reason = session.Plugin.NewRedRequestReason();
            reason.SetIsSellerReq(true);
            reason.SetSellerReqReason(1);
            var info = RedInfo(session, 0, 1);
            info.SetBlueFPDM(blue.Code);
            info.SetBlueFPHM(blue.Number);
            info.SetGfmc("买方");
            info.SetGfsh("91320100MA1XXXXX0A");
            info.SetHsjbz(true);
            // The tax-inclusive amount -113 with deduction 13 gives a tax of (113 - 13) / 1.13 ×
            // 13% ≈ 11.50, shown as -11.50, while JE keeps -113.
            Line(info, "钢笔", "", "", "-113", "13%", 3).SetKCE("13");
            var result = session.Plugin.AddRedInvoiceRequest(1, blue.Code, blue.Number, reason, info);
            // The call returns a prompt to complete the request on its window rather than
            // finishing it.
            Assert.Equal("请在红字增值税专用发票信息表填开界面填写信息表。", result);

            var request = OpenRequest();
            var grid = (ItemGrid)request.Controls.Find("customStyleDataGrid1", true)[0];
            // The deduction is confirmed on the plug-in's own thread, after the call returns.
            for (int i = 0; i < 40 && grid.Deduction == null; i++)
                System.Threading.Thread.Sleep(50);
            Assert.Equal("买方", Field(request, "com_gfmc"));
            Assert.Equal(new[] { "钢笔", "-113", "13%", "-11.50" }, new[] { "MC", "JE", "SLV", "SE" }.Select(c => grid.Cell(0, c)));
            Assert.Equal(13, grid.Deduction);
            CloseRequest();

            // The client refuses an invoice it does not hold.
            info.SetBlueFPHM("00009999");
            // A blue number the client does not hold throws with the not-found text.
            var refused = Assert.Throws<Exception>(() => session.Plugin.AddRedInvoiceRequest(1, blue.Code, "00009999", reason, info));
            Assert.Equal("未找到对应的蓝字发票！", refused.Message);
            ClientSession.WaitForModalsToClose();
            // This call refuses kind 0 with an unsupported-kind message.
            Assert.Equal("不支持的发票类型！", Assert.Throws<Exception>(() => session.Plugin.AddRedInvoiceRequest(0, "", "", reason, info)).Message);
        }

        [Fact]
        public void BuyerRequestsChooseTheirReasons()
        {
            var session = ClientSession.Start(categoryCodes: false);
            var reason = session.Plugin.NewRedRequestReason();
            reason.SetIsCounteracted(true);
            var info = RedInfo(session, 0);
            info.SetXfmc("销方");
            info.SetXfsh("91320100MA1YYYYY0B");
            // SetHzfw(true) is shown as the rad_hzfw_y option being checked.
            info.SetHzfw(true);
            Line(info, "钢笔", "10", "-3", "", "9%", 0);
            Line(info, "纸", "", "", "-100", "6%", 3);
            session.Plugin.AddRedInvoiceRequest(1, "", "", reason, info);
            var request = OpenRequest();
            var grid = (ItemGrid)request.Controls.Find("customStyleDataGrid1", true)[0];
            Assert.Equal("销方", Field(request, "com_xfmc"));
            Assert.True(((RadioButton)request.Controls.Find("rad_hzfw_y", true)[0]).Checked);
            // Row 0 is 10 × -3 = -30.00, which at 9% gives -2.70. Row 1 keeps its given -100, and
            // 6% of it gives -6.00.
            Assert.Equal(new[] { "-30.00", "-2.70", "-100", "-6.00" }, new[] { 0, 1 }.SelectMany(r => new[] { grid.Cell(r, "JE"), grid.Cell(r, "SE") }));
            CloseRequest();

            // Not deducted: reason 3 needs no blue invoice; an unknown rate is refused.
            reason.SetIsCounteracted(false);
            reason.SetUnCounteractedReason(3);
            info.GetCommoditys().GetItem(1).SetSLV("17%");
            // ThrowsAny together with the InnerException fallback accepts the message whether it
            // is thrown directly or wrapped.
            var refused = Assert.ThrowsAny<Exception>(() => session.Plugin.AddRedInvoiceRequest(1, "", "", reason, info));
            Assert.Equal("税率17%非法！", (refused.InnerException ?? refused).Message);
            // After the refusal the selection window stays open with the option for reason 3
            // checked.
            Assert.True(((RadioButton)Application.OpenForms.Cast<Form>().Single(f => f.GetType().Name == "SqdInfoSelect").Controls.Find("Radio_BuyerSQ_Wdk_3", true)[0]).Checked);
        }
    }
}

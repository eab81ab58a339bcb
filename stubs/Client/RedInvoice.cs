/*
 * Stand-in client's red invoices (see Client.cs): the wizards HZFPTK (special invoices, from the
 * form's tool_zjkj item) and HZFPTK_PP (ordinary invoices, from 红字) look the blue invoice up in
 * the store; the last Next fills the invoice form as its red counterpart.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using QuasaLor.Stubs.Client;

namespace QuasaLor.Stubs.Client
{
    public partial class InvoiceFormBase
    {
        static readonly string[] BuyerFields = { "com_gfmc", "com_gfsbh", "com_gfdzdh", "com_gfzh" };
        /// <summary>The blue invoice this form reverses, else null.</summary>
        IssuedInvoice Red;

        void OnRed(object sender, EventArgs e)
        {
            OpenRedWizard(new Alritec.Fwkp.Fptk.Form.HZFPTK_PP());
        }

        /// <summary>The wizard is not disposed: the plug-in may still post it a close.</summary>
        protected void OpenRedWizard(RedWizard wizard)
        {
            if (Ask(wizard))
                MakeRed(wizard.Blue, wizard.NoticeNo);
        }

        /// <summary>The blue invoice's rows negated, its levy and buyer, remarks naming it.</summary>
        void MakeRed(IssuedInvoice blue, string noticeNo)
        {
            Reset();
            Red = blue;
            PriceButton.Checked = blue.TaxIncluded;
            BalanceButton.Checked = blue.Deduction.HasValue;
            BalanceButton.Enabled = false;
            Grid.SetDeduction(blue.Deduction);
            Header.Controls["com_gfmc"].Text = blue.BuyerName;
            Header.Controls["com_gfsbh"].Text = blue.BuyerTaxId;
            foreach (var name in BuyerFields)
                Header.Controls[name].Enabled = false;
            Header.Controls["txt_bz"].Text = (noticeNo == null ? "" : "开具红字增值税专用发票信息表编号" + noticeNo + "\r\n")
                + "对应正数发票代码:" + blue.Code + "号码:" + blue.Number;
            foreach (var cells in blue.Rows ?? new System.Collections.Generic.List<string[]>())
            {
                Grid.AddRow();
                int row = Grid.Rows.Count - 1;
                foreach (var column in new[] { "SPMC", "GGXH", "JLDW", "SLV", "DJ" })
                    Grid.Set(row, column, cells[Array.IndexOf(ItemGrid.Columns, column)]);
                var quantity = ItemGrid.Number(cells[4]);
                if (quantity.HasValue)
                    Grid.Set(row, "SL", (-quantity.Value).ToString(System.Globalization.CultureInfo.InvariantCulture));
                else
                    Grid.Set(row, "JE", ItemGrid.Money(-(ItemGrid.Number(cells[5]) ?? 0)));
            }
        }
    }

    /// <summary>
    /// "xmlComponentLoader1" holds "tabControl1" and but_xyb (Next). tabPage1: txt_tzdh, txt_tzdh_1
    /// (notice number); tabPage2: txt_fpdm, txt_fphm; tabPage3: label7, txt_bz, btnDetail.
    /// </summary>
    public class RedWizard : ClientForm
    {
        public IssuedInvoice Blue;
        public string NoticeNo;
        readonly int kind;
        readonly TabControl tabs = new TabControl { Name = "tabControl1" };
        readonly Button next;
        readonly TextBox notice, code, number, remarks;
        readonly Label result;
        readonly Button detail;

        protected RedWizard(int kind)
        {
            this.kind = kind;
            var loader = Nest(this, "xmlComponentLoader1");
            loader.Controls.Add(tabs);
            var page1 = Page("tabPage1");
            Add<TextBox>(page1, "txt_tzdh");
            notice = Add<TextBox>(page1, "txt_tzdh_1");
            notice.KeyUp += (s, e) => next.Enabled = Regex.IsMatch(notice.Text, "^[0-9]{16}$");
            var page2 = Page("tabPage2");
            code = Add<TextBox>(page2, "txt_fpdm");
            number = Add<TextBox>(page2, "txt_fphm");
            number.KeyUp += (s, e) => next.Enabled = Regex.IsMatch(code.Text, "^([0-9]{10}|[0-9]{12})$") && Regex.IsMatch(number.Text, "^[0-9]{8}$");
            var page3 = Page("tabPage3");
            result = Add<Label>(page3, "label7");
            remarks = Add<TextBox>(page3, "txt_bz");
            detail = Add<Button>(page3, "btnDetail", "明细");
            next = Add<Button>(loader, "but_xyb", "下一步");
            next.Enabled = false;
            next.Click += (s, e) => Next();
            tabs.SelectedIndex = kind == 0 ? 0 : 1;
        }

        protected Control Page(string name)
        {
            var page = new TabPage { Name = name };
            tabs.TabPages.Add(page);
            return page;
        }

        void Next()
        {
            if (tabs.SelectedIndex == 0)
                NoticeNo = notice.Text;
            else if (tabs.SelectedIndex == 1)
            {
                Blue = Client.Issued.FirstOrDefault(i => i.Code == code.Text && i.Number == number.Text && i.Blue == null);
                result.Text = Blue == null || Blue.Kind != kind ? "未找到对应的蓝字发票！"
                    : Blue.Reversed ? "该发票已开具过红字发票！" : "本张发票可以开红字发票！";
                detail.Enabled = Blue != null && Blue.Rows != null;
                next.Enabled = result.Text == "本张发票可以开红字发票！";
            }
            else
            {
                DialogResult = DialogResult.OK;
                return;
            }
            tabs.SelectedIndex++;
            if (tabs.SelectedIndex == 1)
                next.Enabled = false;
        }
    }
}

namespace Alritec.Fwkp.Fptk.Form
{
    public class HZFPTK : RedWizard
    {
        public HZFPTK() : base(0) { }
    }

    /// <summary>Also has text_fpdm2 and text_fphm2 on tabPage2.</summary>
    public class HZFPTK_PP : RedWizard
    {
        public HZFPTK_PP() : base(1)
        {
            var page2 = Controls.Find("tabPage2", true)[0];
            Add<TextBox>(page2, "text_fpdm2");
            Add<TextBox>(page2, "text_fphm2");
        }
    }
}

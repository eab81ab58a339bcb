/*
 * Stand-in client's red-letter information request (see Client.cs): SqdInfoSelect, from the
 * 红字增值税专用发票信息表填开 menu item, takes who asks and why and, where the reason needs it, the
 * blue invoice; OK opens the request form SqdTianKai for the parties, levy and item rows.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using QuasaLor.Stubs.Client;

namespace Alritec.Fwkp.Hzfp.Form
{
    /// <summary>
    /// Seller requests (reasons Radio_SellerSQ_1, _2) and buyer requests for an invoice not yet
    /// deducted for reasons Radio_BuyerSQ_Wdk_1 or _2 name the blue invoice (txt_fpdm, txt_fphm;
    /// but_next looks it up); a deducted one (Radio_BuyerSQ_Ydk) or other reasons do not. lblInfo
    /// tells why but_ok is disabled, or the result.
    /// </summary>
    public class SqdInfoSelect : ClientForm
    {
        readonly RadioButton seller, buyer, seller1, seller2, undeducted, deducted;
        readonly RadioButton[] reasons = new RadioButton[4];
        readonly TextBox code, number;
        readonly Button ok, next;
        readonly Label info;

        public SqdInfoSelect()
        {
            var panel = Nest(this, "xmlComponentLoader1");
            seller = Radio(Nest(panel, "groupWho"), "Radio_SellerSQ", "销售方申请");
            buyer = Radio(panel.Controls["groupWho"], "Radio_BuyerSQ", "购买方申请");
            var sellerReasons = Nest(panel, "groupSeller");
            seller1 = Radio(sellerReasons, "Radio_SellerSQ_1", "因开票有误购买方拒收的");
            seller2 = Radio(sellerReasons, "Radio_SellerSQ_2", "因开票有误等原因尚未交付的");
            var buyerReasons = Nest(panel, "groupBuyer");
            deducted = Radio(buyerReasons, "Radio_BuyerSQ_Ydk", "已抵扣");
            undeducted = Radio(buyerReasons, "Radio_BuyerSQ_Wdk", "未抵扣");
            var wdk = Nest(buyerReasons, "groupWdk");
            for (int i = 0; i < 4; i++)
                reasons[i] = Radio(wdk, "Radio_BuyerSQ_Wdk_" + (i + 1), "原因" + (i + 1));
            code = Add<UiTextBox>(panel, "txt_fpdm");
            number = Add<UiTextBox>(panel, "txt_fphm");
            ok = Add<Button>(panel, "but_ok", "确定");
            Add<Button>(panel, "but_close", "取消").Click += (s, e) => Close();
            next = Add<Button>(panel, "but_next", "下一步");
            info = Add<Label>(panel, "lblInfo");
            next.Click += (s, e) => LookUp();
            ok.Click += (s, e) =>
            {
                info.Text = "请在红字增值税专用发票信息表填开界面填写信息表。";
                new SqdTianKai().Show(this);
            };
            Update(null, EventArgs.Empty);
        }

        RadioButton Radio(Control parent, string name, string text)
        {
            var radio = Add<RadioButton>(parent, name, text);
            radio.CheckedChanged += Update;
            return radio;
        }

        bool NeedsBlue
        {
            get { return seller.Checked || (buyer.Checked && undeducted.Checked && (reasons[0].Checked || reasons[1].Checked)); }
        }

        /// <summary>The plug-in clicks the reasons from a worker thread: the states follow at once.</summary>
        void Update(object sender, EventArgs e)
        {
            OnUiNow(this, () =>
            {
                code.Enabled = number.Enabled = next.Enabled = NeedsBlue;
                ok.Enabled = !NeedsBlue && (seller.Checked || deducted.Checked || (undeducted.Checked && reasons.Any(r => r.Checked)));
                info.Text = ok.Enabled ? string.Empty : NeedsBlue ? "请填写对应蓝字发票代码号码。" : "请选择申请原因。";
            });
        }

        void LookUp()
        {
            var blue = Client.Issued.FirstOrDefault(i => i.Kind == 0 && i.Blue == null && i.Code == code.Text && i.Number == number.Text);
            ok.Enabled = blue != null && !blue.Reversed;
            info.Text = blue == null ? "未找到对应的蓝字发票！" : blue.Reversed ? "该发票已开具过红字发票！" : string.Empty;
        }
    }

    /// <summary>
    /// The request: lab_No, lab_date, parties (com_xfsbh, com_xfmc, com_gfsbh, com_gfmc),
    /// rad_hzfw_y/n, the item grid customStyleDataGrid1 (MC, GGXH, DW, DJ, SL, JE, SE, SLV) with
    /// SPMCBT and the rate list SLVLIST, and toolStrip2.
    /// </summary>
    public class SqdTianKai : ClientForm
    {
        static int lastNo;
        public readonly ItemGrid Grid;

        public SqdTianKai()
        {
            var panel = Nest(this, "xmlComponentLoader1");
            Add<Label>(panel, "lab_No", "6601" + DateTime.Today.ToString("yyMMdd") + (++lastNo).ToString("D6"));
            Add<Label>(panel, "lab_date", DateTime.Today.ToString("yyyy-MM-dd"));
            foreach (var name in new[] { "com_xfsbh", "com_xfmc", "com_gfsbh", "com_gfmc" })
                Add<UiTextBox>(panel, name);
            Add<RadioButton>(panel, "rad_hzfw_y", "是");
            Add<RadioButton>(panel, "rad_hzfw_n", "否");
            var price = new ToolStripButton("含税") { Name = "tool_hanshuiqiehuan", CheckOnClick = true };
            Grid = new ItemGrid("customStyleDataGrid1", () => price.Checked, "13%", new[] { "MC", "GGXH", "DW", "DJ", "SL", "JE", "SE", "SLV" });
            Grid.AddRow();
            panel.Controls.Add(Grid);
            Grid.NameEditor.Controls.Add(new Alritec.Framework.Plugin.Core.Controls.AlritecPIC());
            Grid.NameEditor.DoubleClick += (s, e) => Grid.SelectProduct();
            var rates = new ListBox { Name = "SLVLIST" };
            rates.Items.AddRange(new object[] { "13%", "9%", "6%", "5%", "3%", "0%" });
            rates.SelectedIndexChanged += (s, e) => Grid.TakeRate(rates.SelectedItem);
            Grid.ShowRateOnEntry(rates, rates.Items);
            Grid.Controls.Add(rates);
            var balance = new ToolStripButton("差额") { Name = "tool_chae" };
            balance.Click += (s, e) => OnUi(() =>
            {
                if (balance.Checked)
                {
                    balance.Checked = false;
                    Grid.SetDeduction(null);
                    return;
                }
                using (var deduction = new Alritec.Fwkp.Fptk.Common.Forms.ChaE_Tax())
                    if (Ask(deduction))
                    {
                        balance.Checked = true;
                        Grid.SetDeduction(deduction.Deduction);
                    }
            });
            price.CheckedChanged += (s, e) => OnUi(Grid.ConvertPrices);
            var tools = new ToolStrip { Name = "toolStrip2" };
            tools.Items.Add(new ToolStripButton("退出", null, (s, e) => Close()) { Name = "tool_tuichu" });
            tools.Items.Add(new ToolStripButton("打印") { Name = "tool_daying" });
            tools.Items.Add(price);
            tools.Items.Add(new ToolStripButton("增行", null, (s, e) => Grid.AddRow()) { Name = "tool_addRow" });
            tools.Items.Add(new ToolStripButton("减行", null, (s, e) => Grid.DeleteRow()) { Name = "tool_DeleteRow" });
            tools.Items.Add(balance);
            panel.Controls.Add(tools);
        }
    }
}

namespace Alritec.Framework.Plugin.Core.Controls
{
    /// <summary>The picture button inside the request form's name editor.</summary>
    public class AlritecPIC : PictureBox
    {
    }
}

/*
 * Stand-in client's windows for voiding blank invoices, the category-code update and the product
 * library (see Client.cs).
 */
using System;
using System.Linq;
using System.Windows.Forms;
using QuasaLor.Stubs.Client;

namespace QuasaLor.Stubs.Client
{
    /// <summary>A combo box the plug-in may set from a worker thread.</summary>
    public class UiComboBox : ComboBox
    {
        /// <summary>
        /// Unlike a plain Windows Forms ComboBox, whose SelectedIndex and Text setters assign on
        /// the calling thread, these setters pass the assignment to ClientForm.OnUiNow; the getters
        /// read the base value directly.
        /// </summary>
        public override int SelectedIndex
        {
            get { return base.SelectedIndex; }
            set { ClientForm.OnUiNow(this, () => base.SelectedIndex = value); }
        }

        public override string Text
        {
            get { return base.Text; }
            set { ClientForm.OnUiNow(this, () => base.Text = value); }
        }
    }

    public static partial class Client
    {
        /// <summary>How many category-code updates wait to be applied.</summary>
        public static int PendingCategoryUpdates;
    }
}

namespace Alritec.Fwkp.Fpkj.Form.FPZF
{
    /// <summary>
    /// "xmlComponentLoader1" holds "groupBox1" (lab_fpdm, lab_fpStartNum, txt_zuofeiNum) and
    /// but_queding, but_quxiao. Like the client, it shows twice before it is ready.
    /// </summary>
    public class FaPiaoZuoFei_WeiKai : ClientForm
    {
        readonly Volume volume;
        readonly Label code, start;

        public FaPiaoZuoFei_WeiKai(Volume volume)
        {
            this.volume = volume;
            var loader = Nest(this, "xmlComponentLoader1");
            var group = new GroupBox { Name = "groupBox1" };
            loader.Controls.Add(group);
            code = Add<Label>(group, "lab_fpdm");
            start = Add<Label>(group, "lab_fpStartNum");
            var count = Add<UiTextBox>(group, "txt_zuofeiNum");
            Add<Button>(loader, "but_queding", "确定").Click += (s, e) =>
            {
                int n;
                if (!int.TryParse(count.Text, out n) || n < 1 || n > volume.Remaining)
                {
                    MessageBox.Show("作废份数不正确！", "提示");
                    return;
                }
                volume.Use(n);
                DialogResult = DialogResult.OK;
            };
            Add<Button>(loader, "but_quxiao", "取消").DialogResult = DialogResult.Cancel;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            code.Text = volume.Code;
            start.Text = volume.NextNumber;
            Client.RaiseShown(this);
        }
    }
}

namespace Alritec.Fwkp.Bmgl.Forms
{
    /// <summary>"panel1""splitContainer1"[1]"toolStrip1" 更新 applies the pending updates.</summary>
    public class BMSPFL : ClientForm
    {
        public BMSPFL()
        {
            var split = new SplitContainer { Name = "splitContainer1" };
            Nest(this, "panel1").Controls.Add(split);
            var tools = new ToolStrip { Name = "toolStrip1" };
            tools.Items.Add("更新", null, (s, e) =>
            {
                var text = Client.PendingCategoryUpdates > 0 ? "商品和服务税收分类编码更新成功，请及时维护商品和服务税收分类编码库。" : "没有需要同步的商品和服务税收分类编码信息。";
                Client.PendingCategoryUpdates = 0;
                Client.ShowMessage("提示", text, this);
            });
            split.Controls[1].Controls.Add(tools);
        }
    }

    /// <summary>
    /// Name "BMSP": "panel1""splitContainer1"[1] holds "alritecDataGrid1""customStyleDataGrid1"
    /// (column BM, one row per product) and "toolStrip1" (textBoxWaitKey, 增加). 增加 opens the
    /// edit window, proposing a code under the selected row.
    /// </summary>
    public class BMSP : ClientForm
    {
        readonly DataGridView grid = new DataGridView { Name = "customStyleDataGrid1", AllowUserToAddRows = false, ReadOnly = true };

        public BMSP()
        {
            Name = "BMSP";
            var split = new SplitContainer { Name = "splitContainer1" };
            Nest(this, "panel1").Controls.Add(split);
            grid.Columns.Add("BM", "BM");
            grid.Columns.Add("MC", "MC");
            // On Windows Controls[1] is the right-hand panel; under Mono it is Panel1.
            var right = split.Controls[1];
            Nest(right, "alritecDataGrid1").Controls.Add(grid);
            var tools = new ToolStrip { Name = "toolStrip1" };
            var key = new ToolStripTextBox { Name = "textBoxWaitKey" };
            GC.SuppressFinalize(key); // see BMSPSelect
            tools.Items.Add(key);
            // Does nothing while disabled, as on Windows: Mono's PerformClick clicks a disabled item.
            tools.Items.Add("增加", null, (s, e) => { if (((ToolStripItem)s).Enabled) AddProduct(); });
            right.Controls.Add(tools);
            ShowProducts();
        }

        void ShowProducts()
        {
            grid.Rows.Clear();
            foreach (var p in Client.Products)
                grid.Rows.Add(p.BM, p.MC);
        }

        void AddProduct()
        {
            var parent = grid.SelectedRows.Count > 0 ? Convert.ToString(grid.SelectedRows[0].Cells["BM"].Value) : "";
            int n = 1;
            while (Client.Products.Any(p => p.BM == parent + n.ToString("D2")))
                n++;
            using (var edit = new BMSP_Edit(parent + n.ToString("D2")))
                if (Ask(edit))
                    ShowProducts();
        }
    }

    /// <summary>
    /// The product's fields as direct children, and toolStrip1 保存, which adds it to the library
    /// or says in a message box what is wrong.
    /// </summary>
    public class BMSP_Edit : ClientForm
    {
        public BMSP_Edit(string proposedCode)
        {
            var code = Add<UiTextBox>(this, "textBoxBM", proposedCode);
            var name = Add<UiTextBox>(this, "textBoxWaitMC");
            var spsm = Add<UiComboBox>(this, "comBoxSPSM");
            var jm = Add<UiTextBox>(this, "textBoxJM");
            var spec = Add<UiTextBox>(this, "textBoxGGXH");
            var unit = Add<UiTextBox>(this, "textBoxJLDW");
            var category = Add<UiComboBox>(this, "comBoxSPFL");
            category.Visible = Client.HasCategoryCodes;
            var preference = Choice("comboBoxYHZC", "是", "否");
            var policy = Choice("comboBoxYHZCMC", "免税", "不征税", "先征后退", "即征即退100%");
            var rate = Choice("comboBoxSLV", ItemGrid.Rates.Where(r => r != "0%").ToArray());
            var taxIncluded = Choice("comboBoxHSJBZ", "是", "否");
            var price = Add<UiTextBox>(this, "textBoxDJ");
            preference.SelectedIndex = 1;
            taxIncluded.SelectedIndex = 1;
            policy.Enabled = false;
            preference.SelectedIndexChanged += (s, e) =>
            {
                policy.Enabled = preference.Text == "是";
                if (!policy.Enabled)
                    policy.SelectedIndex = -1;
            };
            var tools = new ToolStrip { Name = "toolStrip1" };
            tools.Items.Add("保存", null, (s, e) =>
            {
                string refused = code.Text == "" || name.Text == "" ? "商品编码和名称不能为空！"
                    : Client.Products.Any(p => p.BM == code.Text) ? "商品编码[" + code.Text + "]已存在！"
                    : Client.Products.Any(p => p.MC == name.Text && p.GGXH == spec.Text) ? "商品[" + name.Text + "]已存在！" : null;
                if (refused != null)
                {
                    MessageBox.Show(refused, "提示");
                    return;
                }
                Client.Products.Add(new Product
                {
                    BM = code.Text, MC = name.Text, SPSM = spsm.Text, JM = jm.Text, GGXH = spec.Text, JLDW = unit.Text, SPFL = category.Text,
                    YHZC = preference.Text == "是", YHZCMC = policy.Text, SLV = rate.Text, HSJBZ = taxIncluded.Text == "是", DJ = price.Text
                });
                DialogResult = DialogResult.OK;
                Client.ShowMessage("成功提示", "商品编码添加成功！", this);
            });
            Controls.Add(tools);
        }

        ComboBox Choice(string name, params string[] items)
        {
            var box = Add<UiComboBox>(this, name);
            box.DropDownStyle = ComboBoxStyle.DropDownList;
            box.Items.AddRange(items);
            return box;
        }
    }
}

/*
 * Stand-in client's windows that FillInvoiceInfo's branches open (see Client.cs): discount,
 * deduction, list, manual import and the product selector.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using QuasaLor.Stubs.Client;

namespace Alritec.Fwkp.Fptk.Common.Forms
{
    /// <summary>
    /// "xmlComponentLoader1" holds txt_zkhs (rows covered, ending at the current row), txt_zkje
    /// (amount), txt_zkLv (rate %) and button2, enabled on usable input, which adds the discount.
    /// </summary>
    public class ZheKou : ClientForm
    {
        public ZheKou(ItemGrid grid)
        {
            var loader = Nest(this, "xmlComponentLoader1");
            var count = Add<TextBox>(loader, "txt_zkhs");
            var amount = Add<TextBox>(loader, "txt_zkje");
            var percent = Add<TextBox>(loader, "txt_zkLv");
            var save = Add<Button>(loader, "button2", "保存");
            save.Enabled = false;
            EventHandler check = (s, e) =>
            {
                int n;
                save.Enabled = int.TryParse(count.Text, out n) && n >= 1 && n <= grid.CurrentRow.Index + 1
                    && (ItemGrid.Number(amount.Text).HasValue || ItemGrid.Number(percent.Text).HasValue);
            };
            count.TextChanged += check;
            amount.TextChanged += check;
            percent.TextChanged += check;
            save.Click += (s, e) =>
            {
                var refused = grid.AddDiscount(int.Parse(count.Text), ItemGrid.Number(amount.Text), ItemGrid.Number(percent.Text));
                if (refused != null)
                    MessageBox.Show(refused, "提示");
                else
                    DialogResult = DialogResult.OK;
            };
        }
    }

    /// <summary>"groupBox1" holds tb_Kce, btn_Confirm and btn_Cencel.</summary>
    public class ChaE_Tax : ClientForm
    {
        public double Deduction;

        public ChaE_Tax()
        {
            var group = new GroupBox { Name = "groupBox1" };
            Controls.Add(group);
            var kce = Add<UiTextBox>(group, "tb_Kce");
            Add<Button>(group, "btn_Confirm", "确认").Click += (s, e) => OnUi(() =>
            {
                var value = ItemGrid.Number(kce.Text);
                if (value.HasValue && value > 0)
                {
                    Deduction = value.Value;
                    DialogResult = DialogResult.OK;
                }
                else
                    MessageBox.Show("扣除额必须是大于零的数字！", "提示");
            });
            Add<Button>(group, "btn_Cencel", "取消").DialogResult = DialogResult.Cancel;
        }
    }
}

namespace Alritec.Fwkp.Fptk.Form
{
    /// <summary>[0]"toolStrip1" (增行, 减行, 折扣, 完成) and [0]"panel1""dataGridView1".</summary>
    public class QingDanTianKai : ClientForm
    {
        public readonly ItemGrid Grid;

        public QingDanTianKai(InvoiceFormBase invoice, Func<bool> taxIncluded)
        {
            var loader = Nest(this, "xmlComponentLoader1");
            var tools = new ToolStrip { Name = "toolStrip1" };
            loader.Controls.Add(tools);
            Grid = new ItemGrid("dataGridView1", taxIncluded, "13%");
            Nest(loader, "panel1").Controls.Add(Grid);
            tools.Items.Add("增行", null, (s, e) => Grid.AddRow());
            tools.Items.Add("减行", null, (s, e) => Grid.DeleteRow());
            tools.Items.Add("折扣", null, (s, e) => invoice.Discount(Grid));
            tools.Items.Add("完成", null, (s, e) => DialogResult = DialogResult.OK);
        }
    }

    /// <summary>[0]"toolStrip1" 选择 takes the import document (Client.ImportFile).</summary>
    public class ManualImport : ClientForm
    {
        public ManualImport()
        {
            var tools = new ToolStrip { Name = "toolStrip1" };
            tools.Items.Add(new ToolStripButton("选择", null, (s, e) => DialogResult = DialogResult.OK));
            Nest(this, "xmlComponentLoader1").Controls.Add(tools);
        }
    }
}

namespace Alritec.Fwkp.Bmgl.Forms
{
    /// <summary>
    /// Lists the library's products whose name holds the key typed into textBoxWaitKey;
    /// double-clicking one puts its name into the calling grid's current row.
    /// </summary>
    public class BMSPSelect : ClientForm
    {
        public BMSPSelect(DataGridView caller)
        {
            var grid = new DataGridView { Name = "customStyleDataGrid1", AllowUserToAddRows = false, ReadOnly = true };
            foreach (var column in new[] { "MC", "GGXH", "JLDW", "SPFL", "YHZC", "YHZCMC" })
                grid.Columns.Add(column, column);
            var key = new ToolStripTextBox { Name = "textBoxWaitKey" };
            // Under Mono the finalizer of a ToolStripTextBox lays out a tool strip that is gone
            // and throws on the finalizer thread; the window's disposal is enough.
            GC.SuppressFinalize(key);
            var total = Add<Label>(this, "lblTotal");
            key.TextChanged += (s, e) =>
            {
                grid.Rows.Clear();
                foreach (var p in Client.Products.Where(p => p.MC.Contains(key.Text)))
                    grid.Rows.Add(p.MC, p.GGXH ?? "", p.JLDW ?? "", p.SPFL ?? "", p.YHZC ? "是" : "否", p.YHZCMC ?? "");
                total.Text = grid.Rows.Count.ToString();
            };
            var tools = new ToolStrip { Name = "toolStrip1" };
            tools.Items.Add(key);
            Controls.Add(tools);
            Controls.Add(grid);
            Add<Label>(this, "lblPageSize", "每页");
            var pageSize = Add<ComboBox>(this, "cbPageSize");
            pageSize.Items.AddRange(new object[] { "20", "50", "200" });
            Add<Label>(this, "lblTotalPage", "1");
            Add<Button>(this, "btnPrePage", "上一页");
            Add<Button>(this, "btnNextPage", "下一页");
            grid.CellDoubleClick += (s, e) =>
            {
                if (e.RowIndex < 0)
                    return;
                caller.CurrentRow.Cells[0].Value = grid.Rows[e.RowIndex].Cells["MC"].Value;
                DialogResult = DialogResult.OK;
            };
        }
    }
}

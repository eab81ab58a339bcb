/*
 * Stand-in client's windows around the invoice form (see Client.cs): the invoice forms by kind,
 * the volume selector, the number confirm, the print window and the electronic invoice view.
 */
using System.Windows.Forms;
using QuasaLor.Stubs.Client;

namespace Alritec.Fwkp.Fptk.Form
{
    /// <summary>
    /// Kind 0 (Name 开具增值税专用发票) and kind 1 (开具增值税普通发票). On special invoices the
    /// private tool_zjkj item of the 红字 menu opens the red wizard HZFPTK.
    /// </summary>
    public class InvoiceForm_ZZS : InvoiceFormBase
    {
        private ToolStripMenuItem tool_zjkj;

        public InvoiceForm_ZZS(int kind, Volume volume) : base(kind, volume)
        {
            Name = kind == 0 ? "开具增值税专用发票" : "开具增值税普通发票";
            if (kind != 0)
                return;
            tool_zjkj = new ToolStripMenuItem("直接开具", null, (s, e) => OpenRedWizard(new HZFPTK()));
            var menu = new ToolStripDropDownButton("红字发票");
            menu.DropDownItems.Add(tool_zjkj);
            Tools.Items.Add(menu);
        }
    }

    public class InvoiceForm_DZ : InvoiceFormBase
    {
        public InvoiceForm_DZ(Volume volume) : base(4, volume)
        {
            Name = "开具电子增值税普通发票";
        }
    }

    public class InvoiceForm_JS : InvoiceFormBase
    {
        public InvoiceForm_JS(Volume volume) : base(5, volume)
        {
            Name = "开具增值税普通发票(卷票)";
        }
    }

    /// <summary>
    /// Lists the ordinary volumes in FPJ (LBDM, QSHM, FPZS); 选择 takes the selected one.
    /// </summary>
    public class JSFPJSelect : ClientForm
    {
        public Volume Chosen;

        public JSFPJSelect(int kind)
        {
            var loader = Nest(this, "xmlComponentLoader1");
            var grid = new DataGridView { Name = "FPJ", AllowUserToAddRows = false };
            foreach (var column in new[] { "LBDM", "QSHM", "FPZS" })
                grid.Columns.Add(column, column);
            Nest(loader, "panel1").Controls.Add(grid);
            foreach (var volume in Client.Stock)
                if (volume.Kind == kind && volume.Remaining > 0)
                    grid.Rows[grid.Rows.Add(volume.Code, volume.NextNumber, volume.Remaining.ToString())].Tag = volume;
            var tools = new ToolStrip { Name = "toolStrip1" };
            tools.Items.Add(new UiToolStripButton("选择", (s, e) =>
            {
                if (grid.CurrentRow == null)
                    return;
                Chosen = (Volume)grid.CurrentRow.Tag;
                DialogResult = DialogResult.OK;
            }));
            loader.Controls.Add(tools);
        }
    }

    /// <summary>Shows the code (lab_dm) and number (lab_hm) of the next unused invoice.</summary>
    public class StartConfirmForm : ClientForm
    {
        public StartConfirmForm(Volume volume)
        {
            var box = Nest(this, "xmlComponentLoader1");
            var group = new GroupBox { Name = "groupBox1" };
            box.Controls.Add(group);
            Add<Label>(group, "lab_dm", volume.Code);
            Add<Label>(group, "lab_hm", volume.NextNumber);
            Add<Button>(box, "btnOK", "确定").DialogResult = DialogResult.OK;
            Add<Button>(box, "btnCancel", "取消").DialogResult = DialogResult.Cancel;
        }
    }

    /// <summary>The electronic invoice just issued; 退出 closes it.</summary>
    public class InvoiceShowForm_DZ : ClientForm
    {
        public InvoiceShowForm_DZ()
        {
            var tools = new ToolStrip { Name = "toolStrip3" };
            tools.Items.Add("退出", null, (s, e) => Close());
            Nest(this, "xmlComponentLoader").Controls.Add(tools);
        }
    }
}

namespace Alritec.Fwkp.Print
{
    /// <summary>but_print prints the issued invoice, but_close closes without printing.</summary>
    public class PrintSetUp : ClientForm
    {
        public PrintSetUp()
        {
            Add<Button>(this, "but_print", "打印").DialogResult = DialogResult.OK;
            Add<Button>(this, "but_close", "关闭").DialogResult = DialogResult.Cancel;
        }
    }
}

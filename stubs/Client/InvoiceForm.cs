/*
 * Stand-in client's invoice form (see Client.cs). Controls[0] is the loader "xmlComponentLoader"
 * with toolStrip3 and panel2 → panel1, which holds the header fields, the totals and the item grid
 * DataGrid1 (ItemGrid.cs). Issuing stores the invoice and opens the print window (the electronic
 * invoice view for kind 4), then asks for the next number.
 */
using System;
using System.Windows.Forms;

namespace QuasaLor.Stubs.Client
{
    /// <summary>A text box the plug-in may write from a worker thread.</summary>
    public class UiTextBox : TextBox
    {
        public override string Text
        {
            get { return base.Text; }
            // Unlike the TextBox of Windows Forms, whose Text setter runs on the calling thread,
            // this setter marshals the assignment onto the thread that owns the handle with
            // Control.Invoke and waits for it to finish before returning, so a worker thread can
            // set the text; reading Text still runs on the caller's thread.
            set { ClientForm.OnUiNow(this, () => base.Text = value); }
        }
    }

    /// <summary>
    /// A tool button the plug-in may click from a worker thread: the click runs on the UI thread,
    /// as Mono's click walks the tool strip's items, which the UI thread may be laying out.
    /// </summary>
    public class UiToolStripButton : ToolStripButton
    {
        public UiToolStripButton(string text, EventHandler click) : base(text, null, click) { }

        protected override void OnClick(EventArgs e)
        {
            // A plain ToolStripButton raises Click on whichever thread calls OnClick; here the
            // base call is sent to the thread of the owning tool strip and the caller blocks until
            // the Click handlers have run there.
            ClientForm.OnUiNow(Owner, () => base.OnClick(e));
        }
    }

    /// <summary>The form's loader control; GetControlByName gives the manual import item.</summary>
    public class XmlComponentLoader : Panel
    {
        internal ToolStripItem ManualImport;

        public object GetControlByName(string name)
        {
            return name == "tool_manualImport" ? ManualImport : null;
        }
    }

    public partial class InvoiceFormBase : ClientForm
    {
        public readonly int Kind;
        protected Volume Volume;
        protected readonly XmlComponentLoader Loader = new XmlComponentLoader { Name = "xmlComponentLoader", Dock = DockStyle.Fill };
        protected readonly ToolStrip Tools = new ToolStrip { Name = "toolStrip3" };
        protected readonly Panel Header;
        public readonly ItemGrid Grid;
        protected readonly ToolStripButton PriceButton, BalanceButton;
        protected readonly Label CodeLabel, NumberLabel, TotalLabel, TaxLabel;
        /// <summary>The list's rows when the items are in a list, else null.</summary>
        System.Collections.Generic.List<string[]> list;

        protected InvoiceFormBase(int kind, Volume volume)
        {
            Kind = kind;
            Volume = volume;
            Controls.Add(Loader);
            Loader.Controls.Add(Tools);
            Header = (Panel)Nest(Loader, "panel2", "panel1");
            CodeLabel = Add<Label>(Header, "lab_fpdm");
            NumberLabel = Add<Label>(Header, "lab_fphm");
            foreach (var name in new[] { "com_gfmc", "com_gfsbh", "com_gfdzdh", "com_gfzh", "com_xfzh", "txt_bz", "com_skr", "com_fhr", "lab_xfdzdh" })
                Add<UiTextBox>(Header, name);
            TotalLabel = Add<Label>(Header, "lab_hj_jshj");
            TaxLabel = Add<Label>(Header, "lab_hj_se");
            PriceButton = new ToolStripButton("价格") { CheckOnClick = true };
            Grid = new ItemGrid("DataGrid1", () => PriceButton.Checked, kind == 5 ? "3%" : "13%");
            Grid.TotalsChanged += ShowTotals;
            Header.Controls.Add(Grid);

            BalanceButton = new ToolStripButton("差额", null, OnBalance) { Visible = kind != 5 };
            PriceButton.CheckedChanged += (s, e) => Grid.ConvertPrices();
            Tools.Items.Add(BalanceButton);
            Tools.Items.Add(PriceButton);
            Tool("清单", OnList);
            Tool("增行", (s, e) => OnAddRow());
            Tool("减行", (s, e) => Grid.DeleteRow());
            Tool("折扣", (s, e) => Discount(Grid));
            Tool("红字", OnRed);
            Tool("打印", (s, e) => Issue()).Name = "tool_print";
            Loader.ManualImport = new ToolStripMenuItem("导入", null, OnManualImport) { Name = "tool_manualImport" };
            ShowNumber();
            ShowTotals();
            FormClosing += OnClosingForm;
        }

        protected ToolStripItem Tool(string text, EventHandler click)
        {
            var item = new ToolStripButton(text, null, click);
            Tools.Items.Add(item);
            return item;
        }

        /// <summary>Opens the form for the kind through the number confirm; call on the UI thread.</summary>
        internal static void Open(int kind, Volume volume, IWin32Window owner)
        {
            if (!StartConfirm(volume, owner))
                return;
            InvoiceFormBase form;
            if (kind == 4)
                form = new Alritec.Fwkp.Fptk.Form.InvoiceForm_DZ(volume);
            else if (kind == 5)
                form = new Alritec.Fwkp.Fptk.Form.InvoiceForm_JS(volume);
            else
                form = new Alritec.Fwkp.Fptk.Form.InvoiceForm_ZZS(kind, volume);
            form.Show();
        }

        static bool StartConfirm(Volume volume, IWin32Window owner)
        {
            using (var confirm = new Alritec.Fwkp.Fptk.Form.StartConfirmForm(volume))
                return confirm.ShowDialog(owner) == DialogResult.OK;
        }

        void ShowNumber()
        {
            CodeLabel.Text = Volume.Code;
            NumberLabel.Text = Volume.NextNumber;
        }

        void ShowTotals()
        {
            double amount, tax;
            Grid.Totals(out amount, out tax);
            TotalLabel.Text = "￥" + ItemGrid.Money(amount + tax);
            TaxLabel.Text = "￥" + ItemGrid.Money(tax);
        }

        /// <summary>Under balance levy a row comes through the deduction window.</summary>
        void OnAddRow()
        {
            if (BalanceButton.Checked && !BalanceButton.Enabled)
                OpenDeduction();
            else
                Grid.AddRow();
        }

        /// <summary>差额 on: asks for the deduction and leaves one row for the item. Off: normal levy.</summary>
        void OnBalance(object sender, EventArgs e)
        {
            if (!BalanceButton.Checked)
            {
                OpenDeduction();
                return;
            }
            BalanceButton.Checked = false;
            Grid.SetDeduction(null);
            Grid.Rows.Clear();
        }

        void OpenDeduction()
        {
            using (var deduction = new Alritec.Fwkp.Fptk.Common.Forms.ChaE_Tax())
            {
                if (!Ask(deduction))
                    return;
                BalanceButton.Checked = true;
                Grid.SetDeduction(deduction.Deduction);
                Grid.Rows.Clear();
                Grid.AddRow();
            }
        }

        internal void Discount(ItemGrid grid)
        {
            if (grid.CurrentRow == null)
                return;
            using (var discount = new Alritec.Fwkp.Fptk.Common.Forms.ZheKou(grid))
                discount.ShowDialog(this);
        }

        void OnList(object sender, EventArgs e)
        {
            using (var window = new Alritec.Fwkp.Fptk.Form.QingDanTianKai(this, () => PriceButton.Checked))
            {
                if (!Ask(window))
                    return;
                list = window.Grid.RowValues();
                Grid.ShowList(window.Grid);
            }
        }

        /// <summary>Loads Client.ImportFile (see Client.cs) and turns 价格 off.</summary>
        void OnManualImport(object sender, EventArgs e)
        {
            using (var import = new Alritec.Fwkp.Fptk.Form.ManualImport())
            {
                if (!Ask(import))
                    return;
                PriceButton.Checked = false;
                var lines = System.IO.File.ReadAllLines(Client.ImportFile);
                var buyer = (lines[0] + "|").Split('|');
                Header.Controls["com_gfmc"].Text = buyer[0] == "" ? "_" : buyer[0];
                Header.Controls["com_gfsbh"].Text = buyer[1] == "" ? "10000000000000000" : buyer[1];
                Grid.Rows.Clear();
                for (int i = 1; i < lines.Length; i++)
                {
                    var f = (lines[i] + "||||||").Split('|');
                    Grid.AddRow();
                    int row = Grid.Rows.Count - 1;
                    for (int c = 0; c < 7; c++)
                        if (f[c] != "")
                            Grid.Set(row, ItemGrid.Columns[c], f[c]);
                }
            }
        }

        /// <summary>Issues the invoice into the store, then the print window, then the next number.</summary>
        void Issue()
        {
            if (Grid.Rows.Count == 0)
            {
                Client.ShowMessage("错误", "发票明细不能为空，不能开具发票！", this);
                return;
            }
            var invoice = new IssuedInvoice { Kind = Kind, Code = CodeLabel.Text, Number = NumberLabel.Text, BuyerName = Header.Controls["com_gfmc"].Text, BuyerTaxId = Header.Controls["com_gfsbh"].Text, Remarks = Header.Controls["txt_bz"].Text, Deduction = Grid.Deduction };
            invoice.Rows = list ?? Grid.RowValues();
            Grid.Totals(out invoice.Amount, out invoice.Tax);
            invoice.Total = Math.Round(invoice.Amount + invoice.Tax, 2);
            invoice.TaxIncluded = PriceButton.Checked;
            if (Red != null)
            {
                invoice.Blue = Red;
                Red.Reversed = true;
            }
            Client.Issued.Add(invoice);
            Volume.Use();
            if (Kind == 4)
            {
                using (var show = new Alritec.Fwkp.Fptk.Form.InvoiceShowForm_DZ())
                    show.ShowDialog(this);
            }
            else
            {
                using (var print = new Alritec.Fwkp.Print.PrintSetUp())
                    invoice.Printed = print.ShowDialog(this) == DialogResult.OK;
            }
            if (!IsDisposed && Volume.Remaining > 0 && StartConfirm(Volume, this))
                Reset();
        }

        /// <summary>Empties the form for the volume's next number.</summary>
        protected void Reset()
        {
            Grid.Rows.Clear();
            list = null;
            foreach (Control field in Header.Controls)
                if (field is TextBox)
                    field.Text = string.Empty;
            PriceButton.Checked = false;
            BalanceButton.Checked = false;
            Grid.SetDeduction(null);
            Red = null;
            BalanceButton.Enabled = true;
            foreach (var name in BuyerFields)
                Header.Controls[name].Enabled = true;
            ShowNumber();
            ShowTotals();
        }

        void OnClosingForm(object sender, FormClosingEventArgs e)
        {
            if (Grid.Rows.Count > 0 && Client.ShowMessage("提示", "发票数据正在编辑，您确定要退出吗？", this) != DialogResult.Yes)
                e.Cancel = true;
        }
    }
}

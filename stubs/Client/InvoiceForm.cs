/*
 * Stand-in client's invoice form (see Client.cs). Controls[0] is the loader "xmlComponentLoader"
 * with toolStrip3 and panel2 → panel1, which holds the header fields, the totals and DataGrid1.
 * Each row's amount and tax and the totals are computed from what is typed: amount = price ×
 * quantity (or the amount typed, from which a missing price or quantity follows), tax = amount ×
 * rate; with 价格 on, typed figures include tax and the tax is split out of them.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

namespace QuasaLor.Stubs.Client
{
    /// <summary>A text box the plug-in may write from a worker thread.</summary>
    public class UiTextBox : TextBox
    {
        public override string Text
        {
            get { return base.Text; }
            set
            {
                if (InvokeRequired)
                    Invoke((MethodInvoker)delegate { base.Text = value; });
                else
                    base.Text = value;
            }
        }
    }

    /// <summary>
    /// A grid cell without an editing control: the plug-in sets Value between BeginEdit and
    /// EndEdit, and under Mono an editing control would write its old text back over it.
    /// </summary>
    public class PlainCell : DataGridViewTextBoxCell
    {
        public override Type EditType
        {
            get { return null; }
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
        public static readonly string[] Rates = { "13%", "9%", "6%", "5%", "3%", "1%", "0%", "免税", "不征税", "减按1.5%计算" };
        internal static readonly string[] Columns = { "SPMC", "GGXH", "JLDW", "DJ", "SL", "JE", "SLV", "SE" };

        public readonly int Kind;
        protected Volume Volume;
        protected readonly XmlComponentLoader Loader = new XmlComponentLoader { Name = "xmlComponentLoader", Dock = DockStyle.Fill };
        protected readonly ToolStrip Tools = new ToolStrip { Name = "toolStrip3" };
        protected readonly Panel Header;
        protected readonly DataGridView Grid;
        protected readonly ComboBox RateList = new ComboBox { Name = "SLCB", DropDownStyle = ComboBoxStyle.DropDownList };
        protected readonly ComboBox NameEditor = new ComboBox { Name = "SPMCBT" };
        protected readonly ToolStripButton PriceButton, BalanceButton;
        protected readonly Label CodeLabel, NumberLabel, TotalLabel, TaxLabel;
        bool computing;

        protected InvoiceFormBase(int kind, Volume volume)
        {
            Kind = kind;
            Volume = volume;
            Controls.Add(Loader);
            Loader.Controls.Add(Tools);
            Header = (Panel)Nest(Loader, "panel2", "panel1");
            CodeLabel = Add<Label>(Header, "lab_fpdm");
            NumberLabel = Add<Label>(Header, "lab_fphm");
            foreach (var name in new[] { "com_gfmc", "com_gfsbh", "com_gfdzdh", "com_gfzh", "com_xfzh", "txt_bz", "com_skr", "com_fhr" })
                Add<UiTextBox>(Header, name);
            Add<UiTextBox>(Header, "lab_xfdzdh");
            TotalLabel = Add<Label>(Header, "lab_hj_jshj");
            TaxLabel = Add<Label>(Header, "lab_hj_se");
            Grid = new DataGridView { Name = "DataGrid1", AllowUserToAddRows = false };
            foreach (var column in Columns)
                Grid.Columns.Add(new DataGridViewColumn(new PlainCell()) { Name = column, HeaderText = column });
            Header.Controls.Add(Grid);
            RateList.Items.AddRange(Rates);
            RateList.SelectedIndexChanged += (s, e) =>
            {
                if (Grid.CurrentCell != null && Grid.CurrentCell.OwningColumn.Name == "SLV" && RateList.SelectedItem != null)
                    Grid.CurrentCell.Value = RateList.SelectedItem.ToString();
            };
            Grid.Controls.Add(RateList);
            Grid.Controls.Add(NameEditor);
            Grid.CellValueChanged += (s, e) => { if (e.RowIndex >= 0) Compute(e.RowIndex, Grid.Columns[e.ColumnIndex].Name); };
            Grid.RowsRemoved += (s, e) => ShowTotals();

            BalanceButton = new ToolStripButton("差额");
            BalanceButton.Click += OnBalance;
            PriceButton = new ToolStripButton("价格") { CheckOnClick = true };
            PriceButton.CheckedChanged += (s, e) => ConvertPrices();
            Tools.Items.Add(BalanceButton);
            Tools.Items.Add(PriceButton);
            Tool("清单", OnList);
            Tool("增行", (s, e) => AddRow());
            Tool("减行", (s, e) => DeleteRow());
            Tool("折扣", OnDiscount);
            Tools.Items.Add(new ToolStripButton("红字", null, OnRed));
            Tool("打印", (s, e) => Issue()).Name = "tool_print";
            Loader.ManualImport = new ToolStripMenuItem("导入", null, OnManualImport) { Name = "tool_manualImport" };
            ShowNumber();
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

        protected string Cell(int row, string column)
        {
            return Convert.ToString(Grid.Rows[row].Cells[column].Value);
        }

        protected static double? Number(string text)
        {
            double value;
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : (double?)null;
        }

        protected static string Money(double value)
        {
            return Math.Round(value, 2, MidpointRounding.AwayFromZero).ToString("0.00", CultureInfo.InvariantCulture);
        }

        internal static double RateOf(string text)
        {
            if (text == "减按1.5%计算")
                return 0.015;
            return (Number((text ?? string.Empty).TrimEnd('%')) ?? 0) / 100;
        }

        protected void Set(int row, string column, object value)
        {
            Grid.Rows[row].Cells[column].Value = value;
        }

        /// <summary>Works out the row after a typed change, then the totals.</summary>
        void Compute(int row, string changed)
        {
            if (computing)
                return;
            computing = true;
            try
            {
                double? price = Number(Cell(row, "DJ")), quantity = Number(Cell(row, "SL")), amount = Number(Cell(row, "JE"));
                if ((changed == "DJ" || changed == "SL") && price.HasValue && quantity.HasValue)
                {
                    amount = price * quantity;
                    Set(row, "JE", Money(amount.Value));
                }
                else if (changed == "JE" && amount.HasValue)
                {
                    if (price.HasValue && !quantity.HasValue && price != 0)
                        Set(row, "SL", (amount / price).Value.ToString("0.########", CultureInfo.InvariantCulture));
                    else if (quantity.HasValue && !price.HasValue && quantity != 0)
                        Set(row, "DJ", (amount / quantity).Value.ToString("0.########", CultureInfo.InvariantCulture));
                }
                SetTax(row);
            }
            finally
            {
                computing = false;
            }
            ShowTotals();
        }

        protected virtual void SetTax(int row)
        {
            var amount = Number(Cell(row, "JE"));
            var rate = RateOf(Cell(row, "SLV"));
            if (amount.HasValue)
                Set(row, "SE", Money(PriceButton.Checked ? amount.Value * rate / (1 + rate) : amount.Value * rate));
        }

        /// <summary>Turning 价格 on or off restates every row with or without its tax.</summary>
        void ConvertPrices()
        {
            computing = true;
            try
            {
                for (int row = 0; row < Grid.Rows.Count; row++)
                {
                    double? amount = Number(Cell(row, "JE")), tax = Number(Cell(row, "SE")), quantity = Number(Cell(row, "SL"));
                    if (!amount.HasValue || !tax.HasValue)
                        continue;
                    amount = PriceButton.Checked ? amount + tax : amount - tax;
                    Set(row, "JE", Money(amount.Value));
                    if (quantity.HasValue && quantity != 0)
                        Set(row, "DJ", (amount / quantity).Value.ToString("0.########", CultureInfo.InvariantCulture));
                    SetTax(row);
                }
            }
            finally
            {
                computing = false;
            }
            ShowTotals();
        }

        /// <summary>Amount without tax and tax of the whole invoice.</summary>
        public void Totals(out double amount, out double tax)
        {
            amount = 0;
            tax = 0;
            for (int row = 0; row < Grid.Rows.Count; row++)
            {
                amount += Number(Cell(row, "JE")) ?? 0;
                tax += Number(Cell(row, "SE")) ?? 0;
            }
            if (PriceButton.Checked)
                amount -= tax;
        }

        protected void ShowTotals()
        {
            double amount, tax;
            Totals(out amount, out tax);
            TotalLabel.Text = "￥" + Money(amount + tax);
            TaxLabel.Text = "￥" + Money(tax);
        }

        protected virtual void AddRow()
        {
            Grid.Rows.Add();
            Grid.Rows[Grid.Rows.Count - 1].Cells["SLV"].Value = Kind == 5 ? "3%" : "13%";
        }

        protected virtual void DeleteRow()
        {
            if (Grid.CurrentRow != null)
                Grid.Rows.RemoveAt(Grid.CurrentRow.Index);
        }

        /// <summary>Issues the invoice into the store, then the print window, then the next number.</summary>
        void Issue()
        {
            if (Grid.Rows.Count == 0)
            {
                Client.ShowMessage("错误", "发票明细不能为空，不能开具发票！", this);
                return;
            }
            var invoice = new IssuedInvoice { Kind = Kind, Code = CodeLabel.Text, Number = NumberLabel.Text, BuyerName = Header.Controls["com_gfmc"].Text, BuyerTaxId = Header.Controls["com_gfsbh"].Text, Remarks = Header.Controls["txt_bz"].Text };
            for (int row = 0; row < Grid.Rows.Count; row++)
                invoice.Rows.Add(Array.ConvertAll(Columns, column => Cell(row, column)));
            Totals(out invoice.Amount, out invoice.Tax);
            invoice.Total = Math.Round(invoice.Amount + invoice.Tax, 2);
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
            if (Volume.Remaining > 0 && StartConfirm(Volume, this))
                Reset();
        }

        /// <summary>Empties the form for the volume's next number.</summary>
        protected void Reset()
        {
            Grid.Rows.Clear();
            foreach (Control field in Header.Controls)
                if (field is TextBox)
                    field.Text = string.Empty;
            if (PriceButton.Checked)
                PriceButton.Checked = false;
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

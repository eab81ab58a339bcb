/*
 * Stand-in client's item grid (see Client.cs), used by the invoice form (DataGrid1) and the list
 * window (dataGridView1): columns SPMC, GGXH, JLDW, DJ, SL, JE, SLV, SE, the rate list SLCB and
 * the name editor SPMCBT, whose double-click opens the product selector. Each row's amount and
 * tax and the totals are computed from what is typed: amount = price × quantity (or the amount
 * typed, from which the price, or else the quantity, follows), tax = amount × rate; with prices
 * including tax the tax is split out of the figures, and under balance levy it is due on the
 * amount less the deduction. A discount adds one row per covered row, right after them.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace QuasaLor.Stubs.Client
{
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

    public class ItemGrid : DataGridView
    {
        public static readonly string[] Rates = { "13%", "9%", "6%", "5%", "3%", "1%", "0%", "免税", "不征税", "减按1.5%计算" };
        internal static readonly string[] Columns = { "SPMC", "GGXH", "JLDW", "DJ", "SL", "JE", "SLV", "SE" };
        const string ListRow = "list";

        readonly Func<bool> taxIncluded;
        readonly string defaultRate;
        /// <summary>The deduction under balance levy, else null.</summary>
        public double? Deduction { get; private set; }
        public event Action TotalsChanged;
        bool computing;
        /// <summary>The name editor; a double-click opens the product selector.</summary>
        public readonly ComboBox NameEditor = new ComboBox { Name = "SPMCBT" };

        public ItemGrid(string name, Func<bool> taxIncluded, string defaultRate, string[] columns = null)
        {
            Name = name;
            this.taxIncluded = taxIncluded;
            this.defaultRate = defaultRate;
            AllowUserToAddRows = false;
            foreach (var column in columns ?? Columns)
                base.Columns.Add(new DataGridViewColumn(new PlainCell()) { Name = column, HeaderText = column });
            var rateList = new ComboBox { Name = "SLCB", DropDownStyle = ComboBoxStyle.DropDownList };
            rateList.Items.AddRange(Rates);
            rateList.SelectedIndexChanged += (s, e) => TakeRate(rateList.SelectedItem);
            ShowRateOnEntry(rateList, rateList.Items);
            NameEditor.MouseDoubleClick += (s, e) => SelectProduct();
            NameEditor.TextChanged += (s, e) =>
            {
                if (CurrentCell != null && CurrentCell.ColumnIndex == 0)
                    CurrentCell.Value = NameEditor.Text;
            };
            Controls.Add(rateList);
            Controls.Add(NameEditor);
            CellValueChanged += (s, e) => { if (e.RowIndex >= 0) Compute(e.RowIndex, base.Columns[e.ColumnIndex].Name); };
            RowsRemoved += (s, e) => ShowTotals();
        }

        /// <summary>A rate chosen from a rate list becomes the current SLV cell.</summary>
        internal void TakeRate(object rate)
        {
            if (CurrentCell != null && CurrentCell.OwningColumn.Name == "SLV" && rate != null)
                CurrentCell.Value = rate.ToString();
        }

        /// <summary>
        /// As a client's in-cell rate editor, the rate list shows the rate of the SLV cell entered,
        /// so any rate picked, the cell's own or another, goes into that cell.
        /// </summary>
        internal void ShowRateOnEntry(ListControl list, System.Collections.IList rates)
        {
            CurrentCellChanged += (s, e) =>
            {
                if (CurrentCell != null && CurrentCell.OwningColumn.Name == "SLV")
                    list.SelectedIndex = rates.IndexOf(CurrentCell.Value);
            };
        }

        internal void SelectProduct()
        {
            using (var select = new Alritec.Fwkp.Bmgl.Forms.BMSPSelect(this))
                select.ShowDialog(FindForm());
        }

        /// <summary>Balance levy with this deduction (null: normal levy); the taxes follow.</summary>
        public void SetDeduction(double? deduction)
        {
            Deduction = deduction;
            for (int row = 0; row < Rows.Count; row++)
                SetTax(row);
            ShowTotals();
        }

        public string Cell(int row, string column)
        {
            return Convert.ToString(Rows[row].Cells[column].Value);
        }

        /// <summary>The cells of every row, in column order.</summary>
        public System.Collections.Generic.List<string[]> RowValues()
        {
            var names = base.Columns.Cast<DataGridViewColumn>().Select(c => c.Name).ToArray();
            return Enumerable.Range(0, Rows.Count).Select(row => Array.ConvertAll(names, column => Cell(row, column))).ToList();
        }

        public void Set(int row, string column, object value)
        {
            Rows[row].Cells[column].Value = value;
        }

        internal static double? Number(string text)
        {
            double value;
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : (double?)null;
        }

        internal static string Money(double value)
        {
            return Math.Round(value, 2, MidpointRounding.AwayFromZero).ToString("0.00", CultureInfo.InvariantCulture);
        }

        static string Figure(double value)
        {
            return value.ToString("0.########", CultureInfo.InvariantCulture);
        }

        internal static double RateOf(string text)
        {
            if (text == "减按1.5%计算")
                return 0.015;
            return (Number((text ?? string.Empty).TrimEnd('%')) ?? 0) / 100;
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
                    Set(row, "JE", Money(price.Value * quantity.Value));
                else if (changed == "JE" && amount.HasValue && quantity.HasValue && quantity != 0)
                    Set(row, "DJ", Figure(amount.Value / quantity.Value));
                else if (changed == "JE" && amount.HasValue && price.HasValue && price != 0)
                    Set(row, "SL", Figure(amount.Value / price.Value));
                SetTax(row);
            }
            finally
            {
                computing = false;
            }
            ShowTotals();
        }

        void SetTax(int row)
        {
            var amount = Number(Cell(row, "JE"));
            if (!amount.HasValue || ListRow.Equals(Rows[row].Tag))
                return;
            var rate = RateOf(Cell(row, "SLV"));
            // A red (negative) amount is reduced towards zero by the deduction too.
            var taxable = amount.Value - (Rows[row].Tag == null ? Math.Sign(amount.Value) * Math.Abs(Deduction ?? 0) : 0);
            Set(row, "SE", Money(taxIncluded() ? taxable * rate / (1 + rate) : taxable * rate));
        }

        /// <summary>Prices turned to or from including tax: every row is restated.</summary>
        public void ConvertPrices()
        {
            computing = true;
            try
            {
                for (int row = 0; row < Rows.Count; row++)
                {
                    double? amount = Number(Cell(row, "JE")), tax = Number(Cell(row, "SE")), quantity = Number(Cell(row, "SL"));
                    if (!amount.HasValue || !tax.HasValue || ListRow.Equals(Rows[row].Tag))
                        continue;
                    amount = taxIncluded() ? amount + tax : amount - tax;
                    Set(row, "JE", Money(amount.Value));
                    if (quantity.HasValue && quantity != 0)
                        Set(row, "DJ", Figure(amount.Value / quantity.Value));
                    SetTax(row);
                }
            }
            finally
            {
                computing = false;
            }
            ShowTotals();
        }

        /// <summary>Amount without tax and tax of all rows.</summary>
        public void Totals(out double amount, out double tax)
        {
            amount = 0;
            tax = 0;
            for (int row = 0; row < Rows.Count; row++)
            {
                amount += Number(Cell(row, "JE")) ?? 0;
                tax += Number(Cell(row, "SE")) ?? 0;
            }
            if (taxIncluded())
                amount -= tax;
        }

        public void ShowTotals()
        {
            TotalsChanged?.Invoke();
        }

        public void AddRow()
        {
            Set(Rows.Add(), "SLV", defaultRate);
        }

        /// <summary>Deletes the current row, asking first when a discount or a list goes with it.</summary>
        public void DeleteRow()
        {
            var row = CurrentRow;
            if (row == null)
                return;
            var discounts = Rows.Cast<DataGridViewRow>().Where(r => r.Tag == row).ToList();
            string question = discounts.Count > 0 ? "您将要删除的商品行有折扣行，删除此行也可能将删除折扣行。您要继续吗？"
                : ListRow.Equals(row.Tag) ? "您将要删除的商品行为销货清单行，删除此行也将删除销货清单。您要继续吗？" : null;
            if (question != null && Client.ShowMessage("提示", question, FindForm()) != DialogResult.Yes)
                return;
            foreach (var discount in discounts)
                Rows.Remove(discount);
            Rows.Remove(row);
        }

        /// <summary>
        /// A discount of the count rows ending at the current row: one discount row after them for
        /// each, sharing the discount by amount. Returns the refusal, or null.
        /// </summary>
        internal string AddDiscount(int count, double? amount, double? percent)
        {
            int last = CurrentRow.Index, first = last - count + 1;
            var covered = Enumerable.Range(first, count).Select(i => Rows[i]).ToList();
            double sum = covered.Sum(r => Number(Convert.ToString(r.Cells["JE"].Value)) ?? 0);
            double discount = amount ?? Math.Round(sum * percent.Value / 100, 2);
            if (discount <= 0 || discount > sum)
                return "折扣金额必须大于零且不能大于被折扣商品行的金额合计！";
            double given = 0;
            for (int i = 0; i < count; i++)
            {
                double share = i < count - 1 ? Math.Round(discount * (Number(Convert.ToString(covered[i].Cells["JE"].Value)) ?? 0) / sum, 2) : Math.Round(discount - given, 2);
                given += share;
                int row = last + 1 + i;
                Rows.Insert(row, 1);
                Rows[row].Tag = covered[i];
                Set(row, "SPMC", "折扣行数" + count + "(" + Figure(Math.Round(discount / sum * 100, 3)) + "%)");
                Set(row, "SLV", Convert.ToString(covered[i].Cells["SLV"].Value));
                Set(row, "JE", Money(-share));
            }
            return null;
        }

        /// <summary>Replaces the rows by one that stands for the list's rows.</summary>
        internal void ShowList(ItemGrid list)
        {
            double amount, tax;
            list.Totals(out amount, out tax);
            Rows.Clear();
            int row = Rows.Add();
            Rows[row].Tag = ListRow;
            var rates = list.Rows.Cast<DataGridViewRow>().Select(r => Convert.ToString(r.Cells["SLV"].Value)).Distinct().ToList();
            Set(row, "SE", Money(tax));
            Set(row, "SLV", rates.Count == 1 ? rates[0] : string.Empty);
            Set(row, "JE", Money(taxIncluded() ? amount + tax : amount));
            Set(row, "SPMC", "(详见销货清单)");
        }
    }
}

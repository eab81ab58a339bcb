/*
 * Stand-in for the invoicing client's login window and main window (see Client.cs).
 */
using System;
using System.Windows.Forms;
using QuasaLor.Stubs.Client;

namespace Alritec.Framework.Login
{
    /// <summary>
    /// Controls[0][0][0]"pnlLoginBody" holds cmbName, txtPwd, txtCertPassword and btnOK.
    /// </summary>
    public class LoginForm : ClientForm
    {
        readonly ComboBox cmbName;
        readonly TextBox txtPwd, txtCertPassword;
        int certTriesLeft = 5;

        /// <summary>A drop-down list: a name that is not an operator leaves it unchanged.</summary>
        class OperatorList : ComboBox
        {
            public override string Text
            {
                get { return base.Text; }
                set
                {
                    int index = Items.IndexOf(value);
                    if (index >= 0)
                        OnUiNow(this, () => SelectedIndex = index);
                }
            }
        }

        public LoginForm()
        {
            Name = "LoginForm";
            Text = "系统登录";
            var body = Nest(this, "pnlLogin", "pnlLoginMain", "pnlLoginCenter", "pnlLoginBody");
            cmbName = new OperatorList { Name = "cmbName", DropDownStyle = ComboBoxStyle.DropDownList };
            foreach (var name in Client.Operators.Keys)
                cmbName.Items.Add(name);
            body.Controls.Add(cmbName);
            txtPwd = Add<TextBox>(body, "txtPwd");
            txtCertPassword = Add<TextBox>(body, "txtCertPassword");
            Add<Button>(body, "btnOK", "登录").Click += (s, e) => OnUi(LogIn);
        }

        void ShowError(Form box)
        {
            using (box)
                box.ShowDialog(this);
        }

        void LogIn()
        {
            Operator op;
            if (!Client.Operators.TryGetValue(cmbName.Text, out op) || op.Password != txtPwd.Text)
            {
                ShowError(new Alritec.Framework.Plugin.Core.MessageDlg.SysMessageBox("错误", "操作员口令错误，请重新输入！"));
                return;
            }
            if (op.CertPassword != txtCertPassword.Text)
            {
                ShowError(new Alritec.Framework.Plugin.Core.CertLogin(--certTriesLeft));
                return;
            }
            Close();
            new Alritec.Framework.MainForm.MDIMainForm().Show();
        }
    }
}

namespace Alritec.Framework.MainForm
{
    /// <summary>
    /// The main window, Name "MDIMainForm", with the client's menu tree. Items whose windows the
    /// stand-in lacks do nothing.
    /// </summary>
    public partial class MDIMainForm : ClientForm
    {
        readonly MenuStrip menu = new MenuStrip { Name = "menuStrip1" };

        public MDIMainForm()
        {
            Name = "MDIMainForm";
            Text = "开票软件";
            Controls.Add(menu);
            var codes = Item(menu.Items, "编码管理");
            if (Client.HasCategoryCodes)
                Item(codes.DropDownItems, "商品和服务税收分类编码", OpenCategoryCodes);
            Item(codes.DropDownItems, "商品管理", OpenProducts);
            var invoices = Item(menu.Items, "发票管理");
            var fill = Item(invoices.DropDownItems, "发票填开");
            Item(fill.DropDownItems, "增值税专用发票填开", (s, e) => OpenInvoice(0));
            Item(fill.DropDownItems, "增值税普通发票填开", (s, e) => OpenInvoice(1));
            Item(fill.DropDownItems, "电子增值税普通发票填开", (s, e) => OpenInvoice(4));
            Item(fill.DropDownItems, "增值税普通发票(卷票)填开", (s, e) => OpenInvoice(5));
            var cancel = Item(invoices.DropDownItems, "未开发票作废");
            Item(cancel.DropDownItems, "增值税专用发票作废", (s, e) => CancelBlank(0));
            Item(cancel.DropDownItems, "增值税普通发票作废", (s, e) => CancelBlank(1));
            var red = Item(menu.Items, "红字发票信息表");
            Item(red.DropDownItems, "红字增值税专用发票信息表填开", OpenRedRequest);
            Item(red.DropDownItems, "红字增值税专用发票信息表查询导出");
        }

        /// <summary>
        /// Ordinary invoices choose their volume in the selector (null when it is closed); other
        /// kinds take their first volume with invoices left.
        /// </summary>
        Volume ChooseVolume(int kind)
        {
            if (kind != 1)
                return Client.Stock.Find(v => v.Kind == kind && v.Remaining > 0);
            using (var select = new Alritec.Fwkp.Fptk.Form.JSFPJSelect(kind))
                return Ask(select) ? select.Chosen : null;
        }

        /// <summary>Opens the invoice form from the number to start from.</summary>
        void OpenInvoice(int kind)
        {
            var volume = ChooseVolume(kind);
            if (volume != null)
                InvoiceFormBase.Open(kind, volume, this);
            else if (kind != 1)
                Client.ShowMessage("错误", "没有可用的发票，请先领购发票！", this);
        }

        // Under Mono a window coming back from the task bar changes no size, so SizeChanged, which
        // tells a restore on Windows, is raised here when it is activated again.
        FormWindowState lastState;

        protected override void OnSizeChanged(EventArgs e)
        {
            lastState = WindowState;
            base.OnSizeChanged(e);
        }

        protected override void OnActivated(EventArgs e)
        {
            if (lastState == FormWindowState.Minimized && WindowState != FormWindowState.Minimized)
                OnSizeChanged(e);
            base.OnActivated(e);
        }

        void CancelBlank(int kind)
        {
            var volume = ChooseVolume(kind);
            if (volume != null)
                using (var cancel = new Alritec.Fwkp.Fpkj.Form.FPZF.FaPiaoZuoFei_WeiKai(volume))
                    cancel.ShowDialog(this);
        }

        void OpenCategoryCodes(object sender, EventArgs e)
        {
            new Alritec.Fwkp.Bmgl.Forms.BMSPFL().Show();
        }

        void OpenProducts(object sender, EventArgs e)
        {
            new Alritec.Fwkp.Bmgl.Forms.BMSP().Show();
        }

        void OpenRedRequest(object sender, EventArgs e)
        {
            using (var select = new Alritec.Fwkp.Hzfp.Form.SqdInfoSelect())
                select.ShowDialog(this);
        }

        static ToolStripMenuItem Item(ToolStripItemCollection items, string text, EventHandler click = null)
        {
            var item = new ToolStripMenuItem(text);
            if (click != null)
                item.Click += click;
            items.Add(item);
            return item;
        }
    }
}

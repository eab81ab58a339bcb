/*
 * Stand-in for the invoicing client's own message windows (see Client.cs): SysMessageBox,
 * CusMessageBox and CertLogin, with the control paths the plug-in reads.
 */
using System.Windows.Forms;
using QuasaLor.Stubs.Client;

namespace Alritec.Framework.Plugin.Core.MessageDlg
{
    /// <summary>
    /// pnlForm → TitleArea → TitleClient → pnlTitle → lblTitle, and
    /// pnlForm → BodyBounds → BodyClient → pnlMid → lblMsg.
    /// </summary>
    public class SysMessageBox : ClientForm
    {
        public SysMessageBox(string title, string text)
        {
            Text = title;
            var pnlForm = Nest(this, "pnlForm");
            Add<Label>(Nest(pnlForm, "TitleArea", "TitleClient", "pnlTitle"), "lblTitle", title);
            Add<Label>(Nest(pnlForm, "BodyBounds", "BodyClient", "pnlMid"), "lblMsg", text);
            AcceptButton = Add<Button>(pnlForm, "btnOK", "确定");
            ((Button)AcceptButton).DialogResult = DialogResult.OK;
        }
    }

    /// <summary>pnlForm → BodyBounds → BodyClient → pnlMid → rtbDescript.</summary>
    public class CusMessageBox : ClientForm
    {
        public CusMessageBox(string text)
        {
            Add<RichTextBox>(Nest(this, "pnlForm", "BodyBounds", "BodyClient", "pnlMid"), "rtbDescript", text);
        }
    }
}

namespace Alritec.Framework.Plugin.Core
{
    /// <summary>
    /// Shown when the certificate password is wrong: pnlForm → BodyBounds → BodyClient → panel2
    /// holds label4, lblMsg, label3 and label2, which together tell the operator what failed.
    /// </summary>
    public class CertLogin : ClientForm
    {
        public CertLogin(int triesLeft)
        {
            var panel2 = Nest(this, "pnlForm", "BodyBounds", "BodyClient", "panel2");
            Add<Label>(panel2, "label4", "证书口令验证失败：");
            Add<Label>(panel2, "lblMsg", "证书口令错误，");
            Add<Label>(panel2, "label3", string.Format("还可以尝试{0}次，", triesLeft));
            Add<Label>(panel2, "label2", "请重新输入。");
        }
    }
}

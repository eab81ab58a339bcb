namespace Alritec.Framework.MainForm
{
    public partial class MDIMainForm
    {
        void OpenCategoryCodes(object sender, System.EventArgs e) { }
        void OpenProducts(object sender, System.EventArgs e) { }
        void OpenInvoice(int kind) { }
        void CancelBlank(int kind) { }
        void OpenRedRequest(object sender, System.EventArgs e) { }
    }
}

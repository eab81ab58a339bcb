namespace Alritec.Framework.MainForm
{
    public partial class MDIMainForm
    {
        void OpenCategoryCodes(object sender, System.EventArgs e) { }
        void OpenProducts(object sender, System.EventArgs e) { }
        void CancelBlank(int kind) { }
        void OpenRedRequest(object sender, System.EventArgs e) { }
    }
}
namespace QuasaLor.Stubs.Client
{
    public partial class InvoiceFormBase
    {
        void OnRed(object sender, System.EventArgs e) { }
    }
}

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
        void OnBalance(object sender, System.EventArgs e) { }
        void OnList(object sender, System.EventArgs e) { }
        void OnDiscount(object sender, System.EventArgs e) { }
        void OnRed(object sender, System.EventArgs e) { }
        void OnManualImport(object sender, System.EventArgs e) { }
    }
}

namespace Alritec.Framework.MainForm
{
    public partial class MDIMainForm
    {
        void OpenCategoryCodes(object sender, System.EventArgs e) { }
        void OpenProducts(object sender, System.EventArgs e) { }
        void CancelBlank(int kind) { }
    }
}

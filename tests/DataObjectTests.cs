/*
 * Builds an invoice data object through the plug-in without starting the client, then checks that
 * header values read back as set and that deleting or clearing rows keeps each row's own settings.
 */
using Xunit;

namespace QuasaLor.Tests
{
    public class DataObjectTests
    {
        [Fact]
        public void InvoiceInfoKeepsHeaderAndRowsAsFillInvoiceInfoReadsThem()
        {
            IQuasaLor plugin = new QuasaLor();
            var invoice = plugin.NewInvoiceInfo();
            invoice.SetFplx(1);
            invoice.SetGfmc("买方公司");
            invoice.SetHsjbz(true);
            invoice.SetHjje(200.5);
            var rows = invoice.GetCommoditys();
            foreach (var name in new[] { "甲", "乙", "丙" })
            {
                var item = rows.Add();
                item.SetSPMC(name);
                item.SetJSFS(2);
            }
            // Flags the third row, 丙, so that once Delete(0) shifts it to index 1 its discount
            // flag and JSFS value can be seen to have moved with it.
            rows.GetItem(2).SetIsZK(true);

            Assert.Same(rows, invoice.GetCommoditys());
            Assert.Equal(1, invoice.GetFplx());
            Assert.Equal("买方公司", invoice.GetGfmc());
            Assert.True(invoice.GetHsjbz());
            Assert.Equal(200.5, invoice.GetHjje());
            Assert.Equal(3, rows.GetCount());

            rows.Delete(0);
            Assert.Equal(2, rows.GetCount());
            Assert.Equal("乙", rows.GetItem(0).GetSPMC());
            Assert.True(rows.GetItem(1).GetIsZK());
            Assert.Equal(2, rows.GetItem(1).GetJSFS());

            rows.Clear();
            Assert.Equal(0, invoice.GetCommoditys().GetCount());
        }
    }
}

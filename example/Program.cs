/*
 * The host's part, as the real invoicing client does it: starts the client stand-in on the UI
 * thread, creates QuasaLor, initialises it with a notify callback that prints each event, reports
 * every client window to WindowShow, and from a worker thread calls the plug-in with the input on
 * the command line, printing each result.
 *
 *   mono Example.exe USER PASSWORD CERT_PASSWORD [KIND BUYER TAX_ID AMOUNT TAX LINE...]
 *
 * With KIND (0 special, 1 ordinary) it also opens an invoice form, fills the buyer and the lines,
 * verifies the amount and tax given, issues the invoice and closes the form. A LINE is
 * name|spec|unit|price|quantity|amount|rate with empty fields left out, e.g. "钢笔|A1|支|10|3||13%".
 * The client knows one operator: 管理员, password 123456, certificate password 88888888, and has
 * one volume of each kind.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using QuasaLor.Stubs;
using QuasaLor.Stubs.Client;

static class Program
{
    [STAThread]
    static int Main(string[] args)
    {
        if (args.Length < 3)
        {
            Console.Error.WriteLine("usage: Example.exe USER PASSWORD CERT_PASSWORD");
            return 2;
        }
        Win32StandIn.Install();
        Client.Operators["管理员"] = new Operator { Password = "123456", CertPassword = "88888888" };
        Client.HasCategoryCodes = false;
        Client.Stock.Add(new Volume { Kind = 0, Code = "3200194130", Next = 1001, Remaining = 50 });
        Client.Stock.Add(new Volume { Kind = 1, Code = "032001900104", Next = 2001, Remaining = 100 });

        var plugin = new QuasaLor.QuasaLor();
        var root = Path.GetDirectoryName(typeof(Program).Assembly.Location);
        plugin.Initialize(root, Win32StandIn.NotifyAddress((id, text) =>
        {
            Console.WriteLine("event {0}: {1}", id, text);
            return 0;
        }));
        Client.WindowShown += form => plugin.WindowShow(form.Handle);
        plugin.SetIsInvoking(true);

        Client.ShowLogin();
        new Thread(() =>
        {
            int status = 0;
            try
            {
                Run(plugin, args);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + (e.InnerException ?? e).Message);
                status = 1;
            }
            // Ends the client with the process, whatever window it is in.
            Environment.Exit(status);
        }).Start();
        Application.Run();
        return 0;
    }

    static void Run(QuasaLor.IQuasaLor plugin, string[] args)
    {
        Console.WriteLine("GetMainForm before login: {0}", plugin.GetMainForm());
        plugin.Login(args[0], args[1], "", args[2]);
        Console.WriteLine("Login: done");
        Console.WriteLine("IsLogined: {0}", plugin.IsLogined());
        Console.WriteLine("GetMainForm: {0}", plugin.GetMainForm());
        var kinds = plugin.GetSupportInvoiceKinds();
        Console.WriteLine("GetSupportInvoiceKinds: special {0}, ordinary {1}, electronic {2}, freight {3}, vehicle {4}",
            kinds.GetSupportZYFP(), kinds.GetSupportPTFP(), kinds.GetSupportPTDZFP(), kinds.GetSupportHYFP(), kinds.GetSupportJDCFP());
        if (args.Length > 3)
            Issue(plugin, args);
    }

    static void Issue(QuasaLor.IQuasaLor plugin, string[] args)
    {
        int kind = int.Parse(args[3]);
        var volume = Client.Stock.Find(v => v.Kind == kind) ?? Client.Stock[0];
        string code = "", number = "", message;
        int result = plugin.OpenInvoiceForm(kind, volume.Code, (volume.Next + volume.Remaining - 1).ToString(), false, ref code, ref number, out message);
        Console.WriteLine("OpenInvoiceForm: {0} {1} code {2} number {3}, form type {4}", result, message, code, number, plugin.GetInvoiceFormType());
        if (result != 0)
            return;
        result = plugin.FillCompanyLetterhead(args[5], args[4], "", "", out code, out number, out message);
        Console.WriteLine("FillCompanyLetterhead: {0} {1} code {2} number {3}", result, message, code, number);
        var invoice = plugin.NewInvoiceInfo();
        invoice.SetFplx(kind);
        invoice.SetGfmc(args[4]);
        invoice.SetGfsh(args[5]);
        for (int i = 8; i < args.Length; i++)
        {
            var f = (args[i] + "||||||").Split('|');
            var item = invoice.GetCommoditys().Add();
            item.SetSPMC(f[0]);
            item.SetGGXH(f[1]);
            item.SetJLDW(f[2]);
            item.SetDJ(f[3]);
            item.SetSL(f[4]);
            item.SetJE(f[5]);
            item.SetSLV(f[6]);
            item.SetJSFS(f[5] == "" ? 0 : f[3] == "" && f[4] != "" ? 1 : f[3] != "" ? 2 : 3);
        }
        result = plugin.FillInvoiceInfo(invoice, false, out message);
        Console.WriteLine("FillInvoiceInfo: {0} {1}", result, message);
        if (result != 0)
            return;
        double amount = double.Parse(args[6]), tax = double.Parse(args[7]);
        result = plugin.VerifyInvoiceData(0, amount, tax, amount + tax, out message);
        Console.WriteLine("VerifyInvoiceData: {0} {1}", result, message);
        if (result != 0)
            return;
        result = plugin.MakeInvoice(true, true, out message);
        Console.WriteLine("MakeInvoice: {0} {1}", result, message);
        foreach (var issued in Client.Issued)
            Console.WriteLine("issued: kind {0} code {1} number {2} buyer {3} amount {4:0.00} tax {5:0.00} total {6:0.00}, {7} rows",
                issued.Kind, issued.Code, issued.Number, issued.BuyerName, issued.Amount, issued.Tax, issued.Total, issued.Rows.Count);
        plugin.GetCurrentInvoiceCode(out code, out number);
        Console.WriteLine("GetCurrentInvoiceCode: {0} {1}", code, number);
        plugin.CloseInvoiceForm();
        System.Threading.Thread.Sleep(500);
        Console.WriteLine("GetInvoiceFormType after close: {0}", plugin.GetInvoiceFormType());
    }
}

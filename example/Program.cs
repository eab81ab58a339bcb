/*
 * The host's part, as the real invoicing client does it: starts the client stand-in on the UI
 * thread, creates QuasaLor, initialises it with a notify callback that prints each event, reports
 * every client window to WindowShow, and from a worker thread calls the plug-in with the input on
 * the command line, printing each result. See README.md for the commands.
 *
 *   mono Example.exe USER PASSWORD CERT_PASSWORD [COMMAND ARGUMENTS...]...
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using QuasaLor.Stubs;
using QuasaLor.Stubs.Client;

static class Program
{
    /// <summary>
    /// Run starts a new command at each of these words. Because of that, an argument equal to one
    /// of them, such as a product named "wait", can never be passed as data to the command before
    /// it.
    /// </summary>
    static readonly string[] Commands = { "invoice", "red", "request", "void", "update-codes", "add-product", "wait" };

    /// <summary>
    /// The client's forms are created and pumped on this thread, which Windows Forms expects to be
    /// a single-threaded apartment.
    /// </summary>
    [STAThread]
    static int Main(string[] args)
    {
        // User, password and certificate password are required. Exit code 2 marks a usage error,
        // apart from the 1 that a failing command returns.
        if (args.Length < 3)
        {
            Console.Error.WriteLine("usage: Example.exe USER PASSWORD CERT_PASSWORD [COMMAND ARGUMENTS...]...");
            return 2;
        }
        Win32StandIn.Install();
        // The client's data: one operator, a volume of each kind, a small product library.
        Client.Operators["管理员"] = new Operator { Password = "123456", CertPassword = "88888888" };
        // Next is the volume's first number and Remaining its count. For kind 0, Open passes 1001
        // + 50 - 1 = 1050 as the last number.
        Client.Stock.Add(new Volume { Kind = 0, Code = "3200194130", Next = 1001, Remaining = 50 });
        Client.Stock.Add(new Volume { Kind = 1, Code = "032001900104", Next = 2001, Remaining = 100 });
        Client.Stock.Add(new Volume { Kind = 4, Code = "032001900211", Next = 3001, Remaining = 100 });
        Client.Stock.Add(new Volume { Kind = 5, Code = "032001900305", Next = 4001, Remaining = 100 });
        Client.Products.Add(new Product { BM = "01", MC = "文具", SPFL = "1060201" });
        Client.Products.Add(new Product { BM = "0101", MC = "钢笔", GGXH = "A1", JLDW = "支", SPFL = "1060201" });
        Client.Products.Add(new Product { BM = "0102", MC = "纸", GGXH = "B2", JLDW = "包", SPFL = "1060201" });
        Client.Products.Add(new Product { BM = "02", MC = "咨询服务", SPFL = "3040301" });
        Client.PendingCategoryUpdates = 2;

        // Created on the UI thread before any client window exists.
        var plugin = new QuasaLor.QuasaLor();
        // The directory holding Example.exe, passed to Initialize as the plug-in's root.
        var root = Path.GetDirectoryName(typeof(Program).Assembly.Location);
        // The callback prints the event and returns 0 for every event id.
        plugin.Initialize(root, Win32StandIn.NotifyAddress((id, text) =>
        {
            Console.WriteLine("event {0}: {1}", id, text);
            return 0;
        }));
        // Subscribed before ShowLogin, so the login window is reported by handle along with every
        // later form.
        Client.WindowShown += form => plugin.WindowShow(form.Handle);
        plugin.SetIsInvoking(true);

        // Shown before the worker starts. It appears once Application.Run begins pumping messages.
        Client.ShowLogin();
        // The plug-in is driven off the UI thread because Open and Close poll with Thread.Sleep
        // for the UI to change; polling on the UI thread would stall the very message loop they
        // wait on.
        new Thread(() =>
        {
            int status = 0;
            try
            {
                Run(plugin, args);
            }
            catch (Exception e)
            {
                // Prints the inner exception's message when there is one, so a wrapped failure
                // shows its cause.
                Console.WriteLine("error: " + (e.InnerException ?? e).Message);
                status = 1;
            }
            // Ends the client with the process, whatever window it is in.
            Environment.Exit(status);
        }).Start();
        // Runs with no main form until the worker calls Environment.Exit, so the return below is
        // reached only if the loop ends some other way.
        Application.Run();
        return 0;
    }

    static void Run(QuasaLor.IQuasaLor plugin, string[] args)
    {
        // Queried before Login so the printout shows its value on both sides of the login.
        Console.WriteLine("GetMainForm before login: {0}", plugin.GetMainForm());
        // The third argument is passed as an empty string.
        plugin.Login(args[0], args[1], "", args[2]);
        Console.WriteLine("Login: done");
        Console.WriteLine("IsLogined: {0}", plugin.IsLogined());
        Console.WriteLine("GetMainForm: {0}", plugin.GetMainForm());
        var kinds = plugin.GetSupportInvoiceKinds();
        Console.WriteLine("GetSupportInvoiceKinds: special {0}, ordinary {1}, electronic {2}, freight {3}, vehicle {4}",
            kinds.GetSupportZYFP(), kinds.GetSupportPTFP(), kinds.GetSupportPTDZFP(), kinds.GetSupportHYFP(), kinds.GetSupportJDCFP());
        // Splits the trailing arguments into command groups. For "u p c invoice 0 A B wait 5":
        // i=3, end stops at "wait" (7), and Do gets "invoice" with ["0","A","B"]. Then i=7, end=9,
        // and Do gets "wait" with ["5"]. The word at i is not checked, so an unknown word still
        // becomes its own group.
        for (int i = 3; i < args.Length;)
        {
            int end = i + 1;
            while (end < args.Length && !Commands.Contains(args[end]))
                end++;
            Do(plugin, args[i], args.Skip(i + 1).Take(end - i - 1).ToArray());
            i = end;
        }
    }

    static void Do(QuasaLor.IQuasaLor plugin, string command, string[] a)
    {
        string message, code;
        // A command with no matching case does nothing and prints nothing.
        switch (command)
        {
            case "invoice":
                Invoice(plugin, a);
                break;
            case "red":
                // a[0] is the kind. The optional a[1] is the notice number, else null.
                Red(plugin, int.Parse(a[0]), a.Length > 1 ? a[1] : null);
                break;
            case "request":
                Request(plugin);
                break;
            case "void":
                // Find returns null when no volume has that kind, and the next line then throws.
                // The worker catches it, prints the error and exits with status 1.
                var volume = Client.Stock.Find(v => v.Kind == int.Parse(a[0]));
                // C# evaluates volume.NextNumber before CancelBlankInvoice runs, so this line
                // shows the number before the call and the next line shows it after.
                Console.WriteLine("CancelBlankInvoice {0} {1}: {2} {3}", volume.Code, volume.NextNumber, plugin.CancelBlankInvoice(volume.Kind, volume.Code, volume.NextNumber, out message), message);
                Console.WriteLine("stock: next {0}, {1} left", volume.NextNumber, volume.Remaining);
                break;
            case "update-codes":
                Console.WriteLine("UpdateCommodityCategoryCodes: {0} {1}", plugin.UpdateCommodityCategoryCodes(out message), message);
                break;
            case "add-product":
                // Arguments are a[0], a[1] and a[2]. The classification is fixed to "1060201", the
                // same as every entry in the client's product library.
                var product = plugin.NewCommodityInfo();
                product.SetSjbm(a[0]);
                product.SetSpmc(a[1]);
                product.SetSpflbm("1060201");
                product.SetSlv(a[2]);
                Console.WriteLine("AddCommodity: {0} {1} code {2}", plugin.AddCommodity(product, out code, out message), message, code);
                break;
            case "wait":
                Console.WriteLine("waiting {0} s: focus, minimise and restore the main window", a[0]);
                // A[0] is in seconds. The UI thread keeps pumping meanwhile, so the main window
                // can be handled by hand.
                Thread.Sleep(int.Parse(a[0]) * 1000);
                break;
        }
    }

    /// <summary>
    /// KIND BUYER TAX_ID AMOUNT TAX [list] [inclusive] [reduced] [levy=DEDUCTION] LINE...: opens
    /// the form (kinds 0 and 1 through the plug-in, others from the menu), fills, verifies,
    /// issues and closes it.
    /// </summary>
    static void Invoice(QuasaLor.IQuasaLor plugin, string[] a)
    {
        // A[0] is the kind, a[1] the buyer, a[2] the tax id, a[3] the amount and a[4] the tax.
        // Flags and line words start at a[5].
        int kind = int.Parse(a[0]);
        string code = "", number = "", message;
        // If opening fails, nothing more is done, not even Close.
        if (!Open(plugin, kind))
            return;
        // The tax id (a[2]) is passed before the buyer name (a[1]).
        int result = plugin.FillCompanyLetterhead(a[2], a[1], "", "", out code, out number, out message);
        Console.WriteLine("FillCompanyLetterhead: {0} {1} code {2} number {3}", result, message, code, number);
        var invoice = plugin.NewInvoiceInfo();
        invoice.SetFplx(kind);
        invoice.SetGfmc(a[1]);
        invoice.SetGfsh(a[2]);
        // Every word from a[5] on is either a flag or a row description.
        foreach (var word in a.Skip(5))
        {
            // Six padding bars make Split yield at least seven fields, so f[0]..f[6] exist even
            // for a bare name. "钢笔|A1|支" becomes nine fields: the three given and six empty
            // strings.
            var f = (word + "||||||").Split('|');
            // Flags are tested first. "reduced" and "levy=..." both set Zsfs, so whichever comes
            // later wins.
            if (word == "list")
                invoice.SetQdbz(true);
            else if (word == "inclusive")
                invoice.SetHsjbz(true);
            else if (word == "reduced")
                invoice.SetZsfs(2);
            else if (word.StartsWith("levy="))
                invoice.SetZsfs(1);
            else if (f[0] == "折扣")
            {
                // Word form "折扣|rows|amount|rate". An empty or non-numeric rows field makes
                // int.Parse throw FormatException.
                var discount = invoice.GetCommoditys().Add();
                discount.SetIsZK(true);
                discount.SetZKHS(int.Parse(f[1]));
                discount.SetZKJE(f[2]);
                discount.SetZKLV(f[3]);
            }
            else
            {
                // Word form "name|spec|unit|price|qty|amount|rate". Missing fields stay empty
                // strings.
                var item = invoice.GetCommoditys().Add();
                item.SetSPMC(f[0]);
                item.SetGGXH(f[1]);
                item.SetJLDW(f[2]);
                item.SetDJ(f[3]);
                item.SetSL(f[4]);
                item.SetJE(f[5]);
                item.SetSLV(f[6]);
                // Each item row gets the value of the first "levy=" word anywhere in the
                // arguments, or null when there is none.
                item.SetKCE(a.Where(w => w.StartsWith("levy=")).Select(w => w.Substring(5)).FirstOrDefault());
                // 0 when the amount is empty. Else 1 when only the quantity is given. Else 2 when
                // a price is given. Else 3. For example, "纸|B2|包|10|2|20|0.13" gives 2, and
                // "咨询服务|||||1000|0.06" gives 3.
                item.SetJSFS(f[5] == "" ? 0 : f[3] == "" && f[4] != "" ? 1 : f[3] != "" ? 2 : 3);
            }
        }
        result = plugin.FillInvoiceInfo(invoice, false, out message);
        Console.WriteLine("FillInvoiceInfo: {0} {1}", result, message);
        // Parsed only after the form is filled. A bad number throws here and skips Close. With 100
        // and 13 the total passed is 113.
        double amount = double.Parse(a[3]), tax = double.Parse(a[4]);
        if (result == 0)
        {
            // Runs only if filling succeeded. Result carries the first failure forward.
            result = plugin.VerifyInvoiceData(0, amount, tax, amount + tax, out message);
            Console.WriteLine("VerifyInvoiceData: {0} {1}", result, message);
        }
        if (result == 0)
            Issue(plugin);
        // Reached whenever Open succeeded and nothing threw, even after a failed fill or verify.
        Close(plugin);
    }

    static bool Open(QuasaLor.IQuasaLor plugin, int kind)
    {
        // Volume stays null for a kind not in stock. Kinds 0 and 1 then throw on volume.Code; the
        // menu path never reads it.
        var volume = Client.Stock.Find(v => v.Kind == kind);
        string code = "", number = "", message;
        int result;
        // Any kind above 1 goes through the menu. Kind 4 picks one menu text, and every other kind
        // picks the second.
        if (kind > 1)
        {
            // The plug-in opens kinds 0 and 1; the others are opened from the menu as a user does.
            var main = Application.OpenForms["MDIMainForm"];
            // Searches the main form's first control as a MenuStrip, nested items included. First
            // throws if no item has the text.
            var item = ((MenuStrip)main.Controls[0]).Items.Cast<ToolStripMenuItem>().SelectMany(Flatten)
                .First(i => i.Text == (kind == 4 ? "电子增值税普通发票填开" : "增值税普通发票(卷票)填开"));
            // BeginInvoke posts the click without waiting for its handler. The worker stays free
            // to find and answer the confirm window the click brings up.
            main.BeginInvoke((MethodInvoker)item.PerformClick);
            Form confirm = null;
            // Polls every 50 ms with no time limit until the confirm window is open.
            while (confirm == null)
            {
                Thread.Sleep(50);
                confirm = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "StartConfirmForm");
            }
            // Set on the confirm window's own thread. Setting DialogResult closes the window so
            // the menu's handler can go on.
            confirm.Invoke((MethodInvoker)(() => confirm.DialogResult = DialogResult.OK));
            // The menu path yields no result code, so it waits, without a time limit, until the
            // plug-in reports a form of the requested kind.
            while (plugin.GetInvoiceFormType() != kind)
                Thread.Sleep(50);
            result = 0;
        }
        else
            result = plugin.OpenInvoiceForm(kind, volume.Code, (volume.Next + volume.Remaining - 1).ToString(), false, ref code, ref number, out message);
        // Read for both paths, replacing whatever OpenInvoiceForm returned through its ref
        // arguments.
        plugin.GetCurrentInvoiceCode(out code, out number);
        Console.WriteLine("OpenInvoiceForm: {0} code {1} number {2}, form type {3}", result, code, number, plugin.GetInvoiceFormType());
        return result == 0;
    }

    /// <summary>
    /// Depth-first, each item before its children. Only ToolStripMenuItem entries are followed, so
    /// separators are skipped.
    /// </summary>
    static IEnumerable<ToolStripMenuItem> Flatten(ToolStripMenuItem item)
    {
        return new[] { item }.Concat(item.DropDownItems.OfType<ToolStripMenuItem>().SelectMany(Flatten));
    }

    static void Issue(QuasaLor.IQuasaLor plugin)
    {
        string message, code, number;
        Console.WriteLine("MakeInvoice: {0} {1}", plugin.MakeInvoice(true, true, out message), message);
        // Reads the last entry in Client.Issued. With an empty list, Last throws
        // InvalidOperationException.
        var issued = Client.Issued.Last();
        // A non-null Blue marks a red invoice and adds the number it reverses.
        Console.WriteLine("issued: kind {0} code {1} number {2} buyer {3} amount {4:0.00} tax {5:0.00} total {6:0.00}, {7} rows{8}",
            issued.Kind, issued.Code, issued.Number, issued.BuyerName, issued.Amount, issued.Tax, issued.Total, issued.Rows.Count,
            issued.Blue == null ? "" : ", red for " + issued.Blue.Number);
        // Read again after issuing, to show where the form now stands.
        plugin.GetCurrentInvoiceCode(out code, out number);
        Console.WriteLine("GetCurrentInvoiceCode: {0} {1}", code, number);
    }

    static void Close(QuasaLor.IQuasaLor plugin)
    {
        plugin.CloseInvoiceForm();
        // Waits at most 40 × 50 ms = 2 s for the form type to become -1, then prints whatever it
        // is.
        for (int i = 0; i < 40 && plugin.GetInvoiceFormType() != -1; i++)
            Thread.Sleep(50);
        Console.WriteLine("GetInvoiceFormType after close: {0}", plugin.GetInvoiceFormType());
    }

    /// <summary>KIND [NOTICE_NO]: reverses the last invoice issued of that kind.</summary>
    static void Red(QuasaLor.IQuasaLor plugin, int kind, string notice)
    {
        // Takes the latest invoice of that kind that is not itself red. If there is none, Last
        // throws before any form is opened.
        var blue = Client.Issued.Last(i => i.Kind == kind && i.Blue == null);
        string message;
        if (!Open(plugin, kind))
            return;
        // Notice may be null when the command gave only the kind.
        int result = plugin.SetBlueInvoiceInfo(kind, notice, blue.Code, blue.Number, false, out message);
        Console.WriteLine("SetBlueInvoiceInfo {0} {1}: {2} {3}", blue.Code, blue.Number, result, message);
        if (result == 0)
        {
            var invoice = plugin.NewInvoiceInfo();
            invoice.SetFplx(kind);
            invoice.SetIsRed(true);
            // Zsfs is 1 when the blue invoice had a deduction, else 0, so the red copy matches it.
            invoice.SetZsfs(blue.Deduction.HasValue ? 1 : 0);
            invoice.SetBz("退货");
            // Only the flags and remark are set; no item rows are added here.
            result = plugin.FillInvoiceInfo(invoice, false, out message);
            Console.WriteLine("FillInvoiceInfo: {0} {1}", result, message);
        }
        if (result == 0)
            Issue(plugin);
        Close(plugin);
    }

    /// <summary>A seller's request, for goods refused, for the last special invoice issued.</summary>
    static void Request(QuasaLor.IQuasaLor plugin)
    {
        // Looks only at kind 0, and only at invoices that are not red.
        var blue = Client.Issued.Last(i => i.Kind == 0 && i.Blue == null);
        var reason = plugin.NewRedRequestReason();
        reason.SetIsSellerReq(true);
        reason.SetSellerReqReason(1);
        var invoice = plugin.NewInvoiceInfo();
        invoice.SetBlueFPDM(blue.Code);
        invoice.SetBlueFPHM(blue.Number);
        invoice.SetGfmc(blue.BuyerName);
        invoice.SetGfsh(blue.BuyerTaxId);
        // Each row holds name, spec and unit at 0..2, amount at 5 and rate at 6, the same order
        // Invoice's row words use. Discount rows are skipped by their name prefix.
        foreach (var row in blue.Rows.Where(r => !r[0].StartsWith("折扣")))
        {
            var item = invoice.GetCommoditys().Add();
            item.SetSPMC(row[0]);
            item.SetGGXH(row[1]);
            item.SetJLDW(row[2]);
            // The amount is negated by prefixing "-", so "20" becomes "-20".
            item.SetJE("-" + row[5]);
            item.SetSLV(row[6]);
            // 3 is what Invoice assigns to rows with an amount and no price or quantity.
            item.SetJSFS(3);
        }
        Console.WriteLine("AddRedInvoiceRequest: {0}", plugin.AddRedInvoiceRequest(1, blue.Code, blue.Number, reason, invoice));
        // Single throws unless exactly one request window is open.
        var request = Application.OpenForms.Cast<Form>().Single(f => f.GetType().Name == "SqdTianKai");
        var grid = (ItemGrid)request.Controls.Find("customStyleDataGrid1", true)[0];
        // Prints the request number, the buyer, and every grid row with fields joined by spaces
        // and rows by "; ".
        Console.WriteLine("request {0}: buyer {1}, {2}", request.Controls.Find("lab_No", true)[0].Text, request.Controls.Find("com_gfmc", true)[0].Text,
            string.Join("; ", grid.RowValues().Select(r => string.Join(" ", r))));
    }
}

/*
 * The host's part, as the real invoicing client does it: starts the client stand-in on the UI
 * thread, creates QuasaLor, initialises it with a notify callback that prints each event, reports
 * every client window to WindowShow, and from a worker thread calls the plug-in with the input on
 * the command line, printing each result.
 *
 *   mono Example.exe USER PASSWORD CERT_PASSWORD
 *
 * The client knows one operator: 管理员, password 123456, certificate password 88888888.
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
                Console.WriteLine("error: " + e.Message);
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
    }
}

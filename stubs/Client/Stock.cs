/*
 * Stand-in client's invoice data (see Client.cs): the invoice stock and the store of issued
 * invoices, kept in memory and set up by the tests or the example.
 */
using System.Collections.Generic;

namespace QuasaLor.Stubs.Client
{
    /// <summary>A volume of blank invoices: kind (0 special, 1 ordinary, 4 electronic, 5 roll),
    /// code (LBDM), next unused number (QSHM) and how many are left (FPZS).</summary>
    public class Volume
    {
        public int Kind;
        public string Code;
        public int Next;
        public int Remaining;

        public string NextNumber { get { return Next.ToString("D8"); } }

        /// <summary>Takes the next number, as issuing or voiding does.</summary>
        internal void Use(int count = 1)
        {
            Next += count;
            Remaining -= count;
        }
    }

    public class IssuedInvoice
    {
        public int Kind;
        public string Code, Number;
        public string BuyerName, BuyerTaxId, Remarks;
        /// <summary>Cells SPMC, GGXH, JLDW, DJ, SL, JE, SLV, SE of each row.</summary>
        public List<string[]> Rows;
        public double Amount, Tax, Total;
        /// <summary>The deduction when issued under balance levy, else null.</summary>
        public double? Deduction;
        public bool Printed, TaxIncluded;
        /// <summary>For a red invoice, the blue one it reverses.</summary>
        public IssuedInvoice Blue;
        /// <summary>Whether a red invoice has reversed this one.</summary>
        public bool Reversed;
    }

    /// <summary>A product of the library (BM code, MC name, SPFL category code, YHZC preference
    /// flag, YHZCMC policy name).</summary>
    public class Product
    {
        public string BM, MC, JM, SPSM, GGXH, JLDW, SPFL, YHZCMC, SLV, DJ;
        public bool YHZC, HSJBZ;
    }

    public static partial class Client
    {
        public static readonly List<Product> Products = new List<Product>();
        /// <summary>
        /// The document the manual import window loads: a first line "buyer name|buyer tax id"
        /// (either may be empty), then one line per item "name|spec|unit|price|quantity|amount|rate".
        /// </summary>
        public static string ImportFile = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "quasalor-import.txt");
        public static readonly List<Volume> Stock = new List<Volume>();
        public static readonly List<IssuedInvoice> Issued = new List<IssuedInvoice>();
    }
}

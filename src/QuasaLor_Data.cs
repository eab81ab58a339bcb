/*
 * The data objects behind the interfaces in QuasaLor_Intf.cs. A COM client gets them from
 * IQuasaLor's New methods, GetCommoditys and GetSupportInvoiceKinds, fills them through the Get/Set
 * pairs and hands them back; each pair only stores and returns its value.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace QuasaLor
{
    /// <summary>
    /// Created by NewInvoiceInfo. Its item rows live in one Commoditys collection that GetCommoditys
    /// returns every time.
    /// </summary>
    [ComVisible(true)]
    public class InvoiceInfo : IInvoiceInfo
    {
        /// <summary>
        /// Program sets this to the kind it opened (0, 1, 4 or 5 in its stock). No range is
        /// checked, so any int is kept.
        /// </summary>
        private int FFplx;
        /// <summary>
        /// Program sets 2 for "reduced", and 1 for "levy=" or for a red copy of an invoice with a
        /// deduction. Otherwise it stays 0.
        /// </summary>
        private int FZsfs;
        /// <summary>
        /// String fields start null until set. An empty string stays distinct from null.
        /// </summary>
        private string FFPDM;
        private string FFPHM;
        private string FVolTypeCode;
        private string FVolEndCode;
        private string FRedNum;
        /// <summary>
        /// Request fills this and FBlueFPHM with the code and number of the invoice being reversed.
        /// </summary>
        private string FBlueFPDM;
        private string FBlueFPHM;
        /// <summary>
        /// Program sets this true for the "inclusive" flag.
        /// </summary>
        private bool FHsjbz;
        private string FFhr;
        private string FSkr;
        /// <summary>
        /// Red sets this remark on every red invoice it fills.
        /// </summary>
        private string FBz;
        private bool FHzfw;
        /// <summary>
        /// Program sets this true for the "list" flag.
        /// </summary>
        private bool FQdbz;
        /// <summary>
        /// Program puts the buyer's tax id here and the buyer's name in FGfmc.
        /// </summary>
        private string FGfsh;
        private string FGfmc;
        private string FGfyhzh;
        private string FGfdzdh;
        private string FXfsh;
        private string FXfmc;
        private string FXfyhzh;
        private string FXfdzdh;
        /// <summary>
        /// Red sets this true. It stays false for the invoices Invoice builds.
        /// </summary>
        private bool FIsRed;
        /// <summary>
        /// These totals default to 0.0. Nothing here derives them from the rows or checks them
        /// against the rows.
        /// </summary>
        private double FHjje;
        private double FHjse;
        private double FHjjehs;
        private double FHjjebhs;
        private int FJyfs;
        private string FSpsmbm;
        private string FBmbbbh;
        /// <summary>
        /// Readonly and created with the object, so one InvoiceInfo always owns one row list. Clear
        /// empties it but never replaces it.
        /// </summary>
        private readonly Commoditys FCommoditys = new Commoditys();

        public int GetFplx()
        {
            return FFplx;
        }

        /// <summary>
        /// Stores the value as given, negative numbers included.
        /// </summary>
        public void SetFplx(int value)
        {
            FFplx = value;
        }

        public int GetZsfs()
        {
            return FZsfs;
        }

        public void SetZsfs(int value)
        {
            FZsfs = value;
        }

        public string GetFPDM()
        {
            return FFPDM;
        }

        public void SetFPDM(string value)
        {
            FFPDM = value;
        }

        public string GetFPHM()
        {
            return FFPHM;
        }

        public void SetFPHM(string value)
        {
            FFPHM = value;
        }

        public string GetVolTypeCode()
        {
            return FVolTypeCode;
        }

        public void SetVolTypeCode(string value)
        {
            FVolTypeCode = value;
        }

        public string GetVolEndCode()
        {
            return FVolEndCode;
        }

        public void SetVolEndCode(string value)
        {
            FVolEndCode = value;
        }

        public string GetRedNum()
        {
            return FRedNum;
        }

        public void SetRedNum(string value)
        {
            FRedNum = value;
        }

        public string GetBlueFPDM()
        {
            return FBlueFPDM;
        }

        public void SetBlueFPDM(string value)
        {
            FBlueFPDM = value;
        }

        public string GetBlueFPHM()
        {
            return FBlueFPHM;
        }

        public void SetBlueFPHM(string value)
        {
            FBlueFPHM = value;
        }

        public bool GetHsjbz()
        {
            return FHsjbz;
        }

        public void SetHsjbz(bool value)
        {
            FHsjbz = value;
        }

        public string GetFhr()
        {
            return FFhr;
        }

        public void SetFhr(string value)
        {
            FFhr = value;
        }

        public string GetSkr()
        {
            return FSkr;
        }

        public void SetSkr(string value)
        {
            FSkr = value;
        }

        public string GetBz()
        {
            return FBz;
        }

        public void SetBz(string value)
        {
            FBz = value;
        }

        public bool GetHzfw()
        {
            return FHzfw;
        }

        public void SetHzfw(bool value)
        {
            FHzfw = value;
        }

        public bool GetQdbz()
        {
            return FQdbz;
        }

        public void SetQdbz(bool value)
        {
            FQdbz = value;
        }

        public string GetGfsh()
        {
            return FGfsh;
        }

        public void SetGfsh(string value)
        {
            FGfsh = value;
        }

        public string GetGfmc()
        {
            return FGfmc;
        }

        public void SetGfmc(string value)
        {
            FGfmc = value;
        }

        public string GetGfyhzh()
        {
            return FGfyhzh;
        }

        public void SetGfyhzh(string value)
        {
            FGfyhzh = value;
        }

        public string GetGfdzdh()
        {
            return FGfdzdh;
        }

        public void SetGfdzdh(string value)
        {
            FGfdzdh = value;
        }

        public string GetXfsh()
        {
            return FXfsh;
        }

        public void SetXfsh(string value)
        {
            FXfsh = value;
        }

        public string GetXfmc()
        {
            return FXfmc;
        }

        public void SetXfmc(string value)
        {
            FXfmc = value;
        }

        public string GetXfyhzh()
        {
            return FXfyhzh;
        }

        public void SetXfyhzh(string value)
        {
            FXfyhzh = value;
        }

        public string GetXfdzdh()
        {
            return FXfdzdh;
        }

        public void SetXfdzdh(string value)
        {
            FXfdzdh = value;
        }

        public bool GetIsRed()
        {
            return FIsRed;
        }

        public void SetIsRed(bool value)
        {
            FIsRed = value;
        }

        public double GetHjje()
        {
            return FHjje;
        }

        public void SetHjje(double value)
        {
            FHjje = value;
        }

        public double GetHjse()
        {
            return FHjse;
        }

        public void SetHjse(double value)
        {
            FHjse = value;
        }

        public double GetHjjehs()
        {
            return FHjjehs;
        }

        public void SetHjjehs(double value)
        {
            FHjjehs = value;
        }

        public double GetHjjebhs()
        {
            return FHjjebhs;
        }

        public void SetHjjebhs(double value)
        {
            FHjjebhs = value;
        }

        public int GetJyfs()
        {
            return FJyfs;
        }

        public void SetJyfs(int value)
        {
            FJyfs = value;
        }

        public string GetSpsmbm()
        {
            return FSpsmbm;
        }

        public void SetSpsmbm(string value)
        {
            FSpsmbm = value;
        }

        public string GetBmbbbh()
        {
            return FBmbbbh;
        }

        public void SetBmbbbh(string value)
        {
            FBmbbbh = value;
        }

        /// <summary>
        /// Returns the same instance every time. Program's repeated GetCommoditys().Add() calls
        /// therefore all land in one list.
        /// </summary>
        public ICommoditys GetCommoditys()
        {
            return FCommoditys;
        }
    }

    /// <summary>
    /// The item rows of an InvoiceInfo, in the order they were added.
    /// </summary>
    [ComVisible(true)]
    public class Commoditys : ICommoditys
    {
        /// <summary>
        /// Insertion order is kept, and indexes run from 0 to GetCount() - 1.
        /// </summary>
        private readonly List<ICommodityItem> Items = new List<ICommodityItem>();

        public Int32 GetCount()
        {
            return Items.Count;
        }

        /// <summary>
        /// An index below 0 or at or past the count throws ArgumentOutOfRangeException, as the List
        /// indexer does.
        /// </summary>
        public ICommodityItem GetItem(Int32 Index)
        {
            return Items[Index];
        }

        /// <summary>
        /// Appends an empty row and returns it for the caller to fill.
        /// </summary>
        public ICommodityItem Add()
        {
            // The new row has every string null, every int 0 and every bool false until the caller
            // fills it.
            var item = new CommodityItem();
            Items.Add(item);
            return item;
        }

        /// <summary>
        /// Later rows shift down by one, so indexes held for them move. An out-of-range index
        /// throws.
        /// </summary>
        public void Delete(Int32 Index)
        {
            Items.RemoveAt(Index);
        }

        /// <summary>
        /// Empties the list in place; the collection object stays the same.
        /// </summary>
        public void Clear()
        {
            Items.Clear();
        }
    }

    /// <summary>
    /// One item row, made by Commoditys.Add.
    /// </summary>
    [ComVisible(true)]
    public class CommodityItem : ICommodityItem
    {
        /// <summary>
        /// Program sets this true only on rows built from 折扣 words, together with FZKHS, FZKJE and
        /// FZKLV.
        /// </summary>
        private bool FIsZK;
        private String FSPMC;
        private String FGGXH;
        private String FJLDW;
        private String FSLV;
        private bool FHsjbz;
        /// <summary>
        /// Quantity, price and amount are held as text and never parsed here. "10" stays "10".
        /// </summary>
        private String FSL;
        private String FDJ;
        private String FJE;
        private String FSE;
        /// <summary>
        /// Ints default to 0. Add never sets them, so FHh stays 0 unless a caller sets it.
        /// </summary>
        private Int32 FZKKSHH;
        /// <summary>
        /// Program fills this from int.Parse of the word's second field.
        /// </summary>
        private Int32 FZKHS;
        private String FZKLV;
        private String FZKJE;
        private Int32 FHh;
        private String FSpsmbm;
        private Int32 FFphxz;
        private String FBHSDJ;
        private String FFLBM;
        private String FXSYH;
        private String FYHSM;
        private String FLSLVBS;
        private String FSPBH;
        /// <summary>
        /// Holds the text after "levy=", or null when the command had no such word.
        /// </summary>
        private String FKCE;
        private String FSLVDesp;
        /// <summary>
        /// Program stores 0 to 3 here, chosen from which of price, quantity and amount are present.
        /// Any int is accepted.
        /// </summary>
        private Int32 FJSFS;

        public bool GetIsZK()
        {
            return FIsZK;
        }

        public void SetIsZK(bool value)
        {
            FIsZK = value;
        }

        public String GetSPMC()
        {
            return FSPMC;
        }

        public void SetSPMC(String value)
        {
            FSPMC = value;
        }

        public String GetGGXH()
        {
            return FGGXH;
        }

        public void SetGGXH(String value)
        {
            FGGXH = value;
        }

        public String GetJLDW()
        {
            return FJLDW;
        }

        public void SetJLDW(String value)
        {
            FJLDW = value;
        }

        public String GetSLV()
        {
            return FSLV;
        }

        public void SetSLV(String value)
        {
            FSLV = value;
        }

        public bool GetHsjbz()
        {
            return FHsjbz;
        }

        public void SetHsjbz(bool value)
        {
            FHsjbz = value;
        }

        public String GetSL()
        {
            return FSL;
        }

        public void SetSL(String value)
        {
            FSL = value;
        }

        public String GetDJ()
        {
            return FDJ;
        }

        public void SetDJ(String value)
        {
            FDJ = value;
        }

        public String GetJE()
        {
            return FJE;
        }

        public void SetJE(String value)
        {
            FJE = value;
        }

        public String GetSE()
        {
            return FSE;
        }

        public void SetSE(String value)
        {
            FSE = value;
        }

        public Int32 GetZKKSHH()
        {
            return FZKKSHH;
        }

        public void SetZKKSHH(Int32 value)
        {
            FZKKSHH = value;
        }

        public Int32 GetZKHS()
        {
            return FZKHS;
        }

        public void SetZKHS(Int32 value)
        {
            FZKHS = value;
        }

        public String GetZKLV()
        {
            return FZKLV;
        }

        public void SetZKLV(String value)
        {
            FZKLV = value;
        }

        public String GetZKJE()
        {
            return FZKJE;
        }

        public void SetZKJE(String value)
        {
            FZKJE = value;
        }

        public Int32 GetHh()
        {
            return FHh;
        }

        public void SetHh(Int32 value)
        {
            FHh = value;
        }

        public String GetSpsmbm()
        {
            return FSpsmbm;
        }

        public void SetSpsmbm(String value)
        {
            FSpsmbm = value;
        }

        public Int32 GetFphxz()
        {
            return FFphxz;
        }

        public void SetFphxz(Int32 value)
        {
            FFphxz = value;
        }

        public String GetBHSDJ()
        {
            return FBHSDJ;
        }

        public void SetBHSDJ(String value)
        {
            FBHSDJ = value;
        }

        public String GetFLBM()
        {
            return FFLBM;
        }

        public void SetFLBM(String value)
        {
            FFLBM = value;
        }

        public String GetXSYH()
        {
            return FXSYH;
        }

        public void SetXSYH(String value)
        {
            FXSYH = value;
        }

        public String GetYHSM()
        {
            return FYHSM;
        }

        public void SetYHSM(String value)
        {
            FYHSM = value;
        }

        public String GetLSLVBS()
        {
            return FLSLVBS;
        }

        public void SetLSLVBS(String value)
        {
            FLSLVBS = value;
        }

        public String GetSPBH()
        {
            return FSPBH;
        }

        public void SetSPBH(String value)
        {
            FSPBH = value;
        }

        public String GetKCE()
        {
            return FKCE;
        }

        public void SetKCE(String value)
        {
            FKCE = value;
        }

        public String GetSLVDesp()
        {
            return FSLVDesp;
        }

        public void SetSLVDesp(String value)
        {
            FSLVDesp = value;
        }

        public Int32 GetJSFS()
        {
            return FJSFS;
        }

        /// <summary>
        /// Stores any int, with no check against the four values Program uses.
        /// </summary>
        public void SetJSFS(Int32 value)
        {
            FJSFS = value;
        }
    }

    /// <summary>
    /// Created by NewCommodityInfo and passed to AddCommodity.
    /// </summary>
    [ComVisible(true)]
    public class CommodityInfo : ICommodityInfo
    {
        /// <summary>
        /// add-product's first argument is stored here.
        /// </summary>
        private string FSjbm;
        private string FSpbm;
        /// <summary>
        /// add-product's second argument is stored here.
        /// </summary>
        private string FSpmc;
        private string FSpsmbm;
        private string FKjm;
        private string FGgxh;
        private string FDw;
        /// <summary>
        /// add-product always stores "1060201".
        /// </summary>
        private string FSpflbm;
        /// <summary>
        /// Bools default to false, and add-product leaves both at that default.
        /// </summary>
        private bool FXsyhbz;
        private string FYhsm;
        private string FYhslvbz;
        /// <summary>
        /// add-product's third argument, kept as text.
        /// </summary>
        private string FSlv;
        private bool FHsbz;
        /// <summary>
        /// add-product never sets this, so it stays null.
        /// </summary>
        private string FDj;

        public string GetSjbm()
        {
            return FSjbm;
        }

        public void SetSjbm(string value)
        {
            FSjbm = value;
        }

        public string GetSpbm()
        {
            return FSpbm;
        }

        public void SetSpbm(string value)
        {
            FSpbm = value;
        }

        public string GetSpmc()
        {
            return FSpmc;
        }

        public void SetSpmc(string value)
        {
            FSpmc = value;
        }

        public string GetSpsmbm()
        {
            return FSpsmbm;
        }

        public void SetSpsmbm(string value)
        {
            FSpsmbm = value;
        }

        public string GetKjm()
        {
            return FKjm;
        }

        public void SetKjm(string value)
        {
            FKjm = value;
        }

        public string GetGgxh()
        {
            return FGgxh;
        }

        public void SetGgxh(string value)
        {
            FGgxh = value;
        }

        public string GetDw()
        {
            return FDw;
        }

        public void SetDw(string value)
        {
            FDw = value;
        }

        public string GetSpflbm()
        {
            return FSpflbm;
        }

        public void SetSpflbm(string value)
        {
            FSpflbm = value;
        }

        public bool GetXsyhbz()
        {
            return FXsyhbz;
        }

        public void SetXsyhbz(bool value)
        {
            FXsyhbz = value;
        }

        public string GetYhsm()
        {
            return FYhsm;
        }

        public void SetYhsm(string value)
        {
            FYhsm = value;
        }

        public string GetYhslvbz()
        {
            return FYhslvbz;
        }

        public void SetYhslvbz(string value)
        {
            FYhslvbz = value;
        }

        public string GetSlv()
        {
            return FSlv;
        }

        public void SetSlv(string value)
        {
            FSlv = value;
        }

        public bool GetHsbz()
        {
            return FHsbz;
        }

        public void SetHsbz(bool value)
        {
            FHsbz = value;
        }

        public string GetDj()
        {
            return FDj;
        }

        public void SetDj(string value)
        {
            // Stores the text as given; no price format is checked.
            FDj = value;
        }
    }

    /// <summary>
    /// Created by NewRedRequestReason and passed to AddRedInvoiceRequest.
    /// </summary>
    [ComVisible(true)]
    public class RedRequestReason : IRedRequestReason
    {
        /// <summary>
        /// Request sets this true and FSellerReqReason to 1, leaving the other two fields at false
        /// and 0.
        /// </summary>
        private bool FIsSellerReq;
        private bool FIsCounteracted;
        private int FUnCounteractedReason;
        private int FSellerReqReason;

        public bool GetIsSellerReq()
        {
            return FIsSellerReq;
        }

        public void SetIsSellerReq(bool value)
        {
            FIsSellerReq = value;
        }

        public bool GetIsCounteracted()
        {
            return FIsCounteracted;
        }

        /// <summary>
        /// Stores the flag only; nothing here ties it to FUnCounteractedReason.
        /// </summary>
        public void SetIsCounteracted(bool value)
        {
            FIsCounteracted = value;
        }

        public int GetUnCounteractedReason()
        {
            return FUnCounteractedReason;
        }

        public void SetUnCounteractedReason(int value)
        {
            FUnCounteractedReason = value;
        }

        public int GetSellerReqReason()
        {
            return FSellerReqReason;
        }

        public void SetSellerReqReason(int value)
        {
            // Stores any int, with no check against a set of reason codes.
            FSellerReqReason = value;
        }
    }

    /// <summary>
    /// Filled and returned by GetSupportInvoiceKinds.
    /// </summary>
    [ComVisible(true)]
    public class SupportInvoiceKinds : ISupportInvoiceKinds
    {
        /// <summary>
        /// Every flag reads false until its setter is called.
        /// </summary>
        private bool FSupportPTFP;
        private bool FSupportZYFP;
        private bool FSupportHYFP;
        private bool FSupportJDCFP;
        private bool FSupportPTDZFP;

        public bool GetSupportPTFP()
        {
            // Program prints this flag as "ordinary".
            return FSupportPTFP;
        }

        public void SetSupportPTFP(bool value)
        {
            FSupportPTFP = value;
        }

        public bool GetSupportZYFP()
        {
            // Program prints this flag as "special".
            return FSupportZYFP;
        }

        public void SetSupportZYFP(bool value)
        {
            FSupportZYFP = value;
        }

        public bool GetSupportHYFP()
        {
            // Program prints this flag as "freight".
            return FSupportHYFP;
        }

        public void SetSupportHYFP(bool value)
        {
            FSupportHYFP = value;
        }

        public bool GetSupportJDCFP()
        {
            // Program prints this flag as "vehicle".
            return FSupportJDCFP;
        }

        public void SetSupportJDCFP(bool value)
        {
            FSupportJDCFP = value;
        }

        public bool GetSupportPTDZFP()
        {
            // Program prints this flag as "electronic".
            return FSupportPTDZFP;
        }

        public void SetSupportPTDZFP(bool value)
        {
            // Stores the flag as given, like the four setters above.
            FSupportPTDZFP = value;
        }
    }
}

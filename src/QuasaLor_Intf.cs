/*
 * Declares the COM contract through which an outside program drives the invoicing client. It has
 * one root interface, IQuasaLor, plus the data objects passed in and out of it. Those objects are
 * reached only through interfaces, so a COM client gets them from IQuasaLor's New methods or from
 * GetCommoditys, fills them through Get/Set pairs, and hands them back to FillInvoiceInfo,
 * AddRedInvoiceRequest or AddCommodity. The string that AddRedInvoiceRequest returns is the key
 * that DeleteRedInvoiceRequest and UploadReqRequestBill take and that IReqBillUploadState reports
 * back.
 */
using System;
using System.Runtime.InteropServices;

namespace QuasaLor
{
    /// <summary>
    /// The Guid is the interface identity COM clients bind to. Changing it, or adding, removing or
    /// reordering the members below, changes the method layout those clients were built against and
    /// breaks them.
    /// </summary>
    [Guid("EC45218D-A6EA-4199-AFF7-099615B429E7")]
    [ComVisible(true)]
    public interface IQuasaLor
    {
        /// <summary>
        /// Returns only a bool, with no message, so a caller learns success or failure and nothing
        /// more.
        /// </summary>
        bool Initialize(String RootPath, int NotifyAddr);
        bool GetIsInvoking();
        /// <summary>
        /// The flag has a setter as well as a getter, so the COM client can change it as well as
        /// read it.
        /// </summary>
        void SetIsInvoking(bool value);
        uint GetMainForm();
        uint GetInvoiceForm();
        int GetInvoiceFormType();

        /// <summary>
        /// Returns nothing itself; both values come back through out parameters.
        /// </summary>
        void GetCurrentInvoiceCode(out string InvoiceCode, out string InvoiceNo);

        /// <summary>
        /// Returns nothing and reports no message, so a caller has to check the outcome separately,
        /// for instance with IsLogined.
        /// </summary>
        void Login(string UserID, string Pwd, string diskPwd, string caPwd);

        /// <summary>
        /// Returns an int status with the text in ReturnMessage, the pattern most operations here
        /// share. InvTypeCode and InvNum are ref, so the caller's values go in and may be
        /// overwritten on return.
        /// </summary>
        int OpenInvoiceForm(int InvType, string InvVolTypeCode, string InvVolEndNum, bool VerifyInvCodeTypeAndNum, ref string InvTypeCode, ref string InvNum, out string ReturnMessage);

        void CloseInvoiceForm();

        int SetBlueInvoiceInfo(int InvType, string NoticeNo, string BlueInvTypeCode, string BlueInvNum, bool IsBatchIssue, out string ReturnMessage);

        /// <summary>
        /// Besides the status and message, hands back InvoiceCode and InvoiceNo through out
        /// parameters.
        /// </summary>
        int FillCompanyLetterhead(string TaxID, string CompanyName, string AddressAndPhoneNo, string BankAndAccountNo, out string InvoiceCode, out string InvoiceNo, out string ReturnMessage);

        int FillInvoiceInfo(IInvoiceInfo InvoiceInfo, bool UseTextIntf, out string ReturnMessage);

        /// <summary>
        /// The three totals are passed as doubles, matching the double totals in IInvoiceInfo.
        /// </summary>
        int VerifyInvoiceData(int VerifyAmountMode, double TotalAmount, double TotalTax, double TotalTaxedAmount, out string ReturnMessage);

        int MakeInvoice(bool WaitConfirmForm, bool Print, out string ReturnMessage);

        int CancelBlankInvoice(int InvType, string InvTypeCode, string InvNum, out string ReturnMessage);

        /// <summary>
        /// Unlike the int-returning operations, returns a string and has no ReturnMessage. That
        /// string is the RequestID the delete and upload methods accept.
        /// </summary>
        string AddRedInvoiceRequest(int InvType, string BlueInvTypeCode, string BlueInvNum, IRedRequestReason RedRequestReason, IInvoiceInfo InvoiceInfo);

        void DeleteRedInvoiceRequest(string RequestID);

        IReqBillUploadState UploadReqRequestBill(string RequestID);

        /// <summary>
        /// Returns a read-only list that the caller walks with GetCount and GetItem.
        /// </summary>
        IReqBillUploadStateList GetReqBillUploadState(string TKRQKS, string TKRQJS);

        int UpdateCommodityCategoryCodes(out string ReturnMessage);

        ISupportInvoiceKinds GetSupportInvoiceKinds();

        int AddCommodity(ICommodityInfo CommodityInfo, out string CommodityNo, out string ReturnMessage);

        /// <summary>
        /// IntPtr is pointer-sized, so it matches the process bitness on either side of the COM
        /// boundary.
        /// </summary>
        void WindowShow(IntPtr Handle);

        /// <summary>
        /// Interfaces cannot be instantiated by a COM client, so these methods supply the data
        /// objects to fill and pass back.
        /// </summary>
        IInvoiceInfo NewInvoiceInfo();
        IRedRequestReason NewRedRequestReason();
        ICommodityInfo NewCommodityInfo();
        bool IsLogined();
    }

    /// <summary>
    /// Every value is a Get/Set method pair rather than a property. Totals here are doubles, while
    /// line-item values in ICommodityItem are strings.
    /// </summary>
    [Guid("83BD18C0-79CE-482E-BE7C-EC9BD98F9C54")]
    [ComVisible(true)]
    public interface IInvoiceInfo
    {
        int GetFplx();
        void SetFplx(int value);
        int GetZsfs();
        void SetZsfs(int value);
        string GetFPDM();
        void SetFPDM(String value);
        string GetFPHM();
        void SetFPHM(String value);
        string GetVolTypeCode();
        void SetVolTypeCode(String value);
        string GetVolEndCode();
        void SetVolEndCode(String value);
        string GetRedNum();
        void SetRedNum(String value);
        string GetBlueFPDM();
        void SetBlueFPDM(String value);
        string GetBlueFPHM();
        void SetBlueFPHM(String value);
        bool GetHsjbz();
        void SetHsjbz(bool value);
        string GetFhr();
        void SetFhr(String value);
        string GetSkr();
        void SetSkr(String value);
        string GetBz();
        void SetBz(String value);
        bool GetHzfw();
        void SetHzfw(bool value);
        bool GetQdbz();
        void SetQdbz(bool value);
        string GetGfsh();
        void SetGfsh(String value);
        string GetGfmc();
        void SetGfmc(String value);
        string GetGfyhzh();
        void SetGfyhzh(String value);
        string GetGfdzdh();
        void SetGfdzdh(String value);
        string GetXfsh();
        void SetXfsh(String value);
        string GetXfmc();
        void SetXfmc(String value);
        string GetXfyhzh();
        void SetXfyhzh(String value);
        string GetXfdzdh();
        void SetXfdzdh(String value);
        bool GetIsRed();
        void SetIsRed(bool value);
        double GetHjje();
        void SetHjje(double value);
        double GetHjse();
        void SetHjse(double value);
        double GetHjjehs();
        void SetHjjehs(double value);
        double GetHjjebhs();
        void SetHjjebhs(double value);
        int GetJyfs();
        void SetJyfs(int value);
        string GetSpsmbm();
        void SetSpsmbm(String value);
        string GetBmbbbh();
        void SetBmbbbh(String value);
        /// <summary>
        /// Has no setter, so the line collection cannot be replaced through this interface. Items
        /// are added, deleted or cleared through the returned ICommoditys.
        /// </summary>
        ICommoditys GetCommoditys();
    }


    /// <summary>
    /// Filled by the caller after NewCommodityInfo and passed to AddCommodity, which reports its
    /// result through CommodityNo and ReturnMessage.
    /// </summary>
    [Guid("5658C92E-A559-4621-804F-8F25E795C0BC")]
    [ComVisible(true)]
    public interface ICommodityInfo
    {
        string GetSjbm();
        void SetSjbm(String value);
        string GetSpbm();
        void SetSpbm(String value);
        string GetSpmc();
        void SetSpmc(String value);
        string GetSpsmbm();
        void SetSpsmbm(String value);
        string GetKjm();
        void SetKjm(String value);
        string GetGgxh();
        void SetGgxh(String value);
        string GetDw();
        void SetDw(String value);
        string GetSpflbm();
        void SetSpflbm(String value);
        bool GetXsyhbz();
        void SetXsyhbz(bool value);
        string GetYhsm();
        void SetYhsm(String value);
        string GetYhslvbz();
        void SetYhslvbz(String value);
        string GetSlv();
        void SetSlv(String value);
        bool GetHsbz();
        void SetHsbz(bool value);
        string GetDj();
        void SetDj(String value);
    };


    /// <summary>
    /// Add takes no argument and returns the item for the caller to fill. That is why IQuasaLor has
    /// no factory for ICommodityItem.
    /// </summary>
    [Guid("43F1849F-872C-4B5F-A318-AF9D7BE4817F")]
    [ComVisible(true)]
    public interface ICommoditys
    {
        Int32 GetCount();
        ICommodityItem GetItem(Int32 Index);
        ICommodityItem Add();
        void Delete(Int32 Index);
        void Clear();
    }

    /// <summary>
    /// Most values are strings and a few are Int32 or bool, so any numeric text is formatted by the
    /// caller before it is set.
    /// </summary>
    [Guid("772F9F7D-34B2-474D-B2EA-218769436D0A")]
    [ComVisible(true)]
    public interface ICommodityItem
    {
        bool GetIsZK();
        void SetIsZK(bool value);
        String GetSPMC();
        void SetSPMC(String value);
        String GetGGXH();
        void SetGGXH(String value);
        String GetJLDW();
        void SetJLDW(String value);
        String GetSLV();
        void SetSLV(String value);
        bool GetHsjbz();
        void SetHsjbz(bool value);
        String GetSL();
        void SetSL(String value);
        String GetDJ();
        void SetDJ(String value);
        String GetJE();
        void SetJE(String value);
        String GetSE();
        void SetSE(String value);
        Int32 GetZKKSHH();
        void SetZKKSHH(Int32 value);
        Int32 GetZKHS();
        void SetZKHS(Int32 value);
        String GetZKLV();
        void SetZKLV(String value);
        String GetZKJE();
        void SetZKJE(String value);
        Int32 GetHh();
        void SetHh(Int32 value);
        String GetSpsmbm();
        void SetSpsmbm(String value);
        Int32 GetFphxz();
        void SetFphxz(Int32 value);
        String GetBHSDJ();
        void SetBHSDJ(String value);
        String GetFLBM();
        void SetFLBM(String value);
        String GetXSYH();
        void SetXSYH(String value);
        String GetYHSM();
        void SetYHSM(String value);
        String GetLSLVBS();
        void SetLSLVBS(String value);
        String GetSPBH();
        void SetSPBH(String value);
        String GetKCE();
        void SetKCE(String value);
        String GetSLVDesp();
        void SetSLVDesp(String value);
        Int32 GetJSFS();
        void SetJSFS(Int32 value);
    }

    /// <summary>
    /// Two bool flags and two int codes, filled after NewRedRequestReason and passed to
    /// AddRedInvoiceRequest.
    /// </summary>
    [Guid("B7F519F0-39DD-4BED-BAF6-977C9DCE7AB7")]
    [ComVisible(true)]
    public interface IRedRequestReason
    {
        bool GetIsSellerReq();
        void SetIsSellerReq(bool value);
        bool GetIsCounteracted();
        void SetIsCounteracted(bool value);
        int GetUnCounteractedReason();
        void SetUnCounteractedReason(int value);
        int GetSellerReqReason();
        void SetSellerReqReason(int value);
    }

    /// <summary>
    /// Getters only, so a client can inspect an upload state but not change it. It comes from
    /// UploadReqRequestBill or from IReqBillUploadStateList.GetItem.
    /// </summary>
    [Guid("31211D74-1C41-45A1-A9F2-A91083262ECA")]
    [ComVisible(true)]
    public interface IReqBillUploadState
    {
        string GetRequestID();
        bool GetIsUploaded();
        string GetXXBBH();
        string GetXXBZT();
        string GetXXBMS();
    }

    /// <summary>
    /// Offers a count and indexed reads but no way to add or remove entries.
    /// </summary>
    [Guid("8862D867-2D01-4C33-A205-A4B18D0567F2")]
    [ComVisible(true)]
    public interface IReqBillUploadStateList
    {
        int GetCount();
        IReqBillUploadState GetItem(int Index);
    }

    /// <summary>
    /// Five bool flags, each with a setter, returned as a whole by GetSupportInvoiceKinds.
    /// </summary>
    [Guid("5A94B5F1-244E-40CC-A1D7-DE9C0976FB7B")]
    [ComVisible(true)]
    public interface ISupportInvoiceKinds
    {
        bool GetSupportPTFP();
        void SetSupportPTFP(bool value);
        bool GetSupportZYFP();
        void SetSupportZYFP(bool value);
        bool GetSupportHYFP();
        void SetSupportHYFP(bool value);
        bool GetSupportJDCFP();
        void SetSupportJDCFP(bool value);
        bool GetSupportPTDZFP();
        void SetSupportPTDZFP(bool value);
    }

    /// <summary>
    /// Declared without public or ComVisible, so it stays internal to the assembly and outside the
    /// COM contract. Its members can change without affecting COM clients.
    /// </summary>
    interface IUseMessageBoxMonitor
    {
        void UseMessageBox(IntPtr hWnd, String Text, Boolean CloseBox);
    }
}

/*
 * Declares the COM-visible contract of the QuasaLor component: an entry interface, IQuasaLor, plus
 * the data and collection interfaces its methods take and return. Each public interface carries a
 * fixed Guid and ComVisible(true) so COM clients can bind to it, and exposes state through Get/Set
 * method pairs rather than C# properties. COM callers cannot construct these data objects
 * themselves, so IQuasaLor's New… factory methods create the objects that FillInvoiceInfo,
 * AddRedInvoiceRequest and AddCommodity then consume. Most operations report an int result
 * together with an out ReturnMessage string.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace QuasaLor
{
    /// <summary>
    /// The Guid is the interface identity COM clients compile against, and interop lays out the
    /// vtable in declaration order, so changing the Guid or reordering, inserting or removing
    /// members breaks existing callers.
    /// </summary>
    [Guid("EC45218D-A6EA-4199-AFF7-099615B429E7"), ComVisible(true)]
    public interface IQuasaLor
    {
        /// <summary>
        /// The accessor pair stands in for a bool property; callers read and write the flag only
        /// through these two methods.
        /// </summary>
        bool GetIsInvoking();
        void SetIsInvoking(bool value);
        void Login(string UserID, string Pwd, string diskPwd, string caPwd);
        /// <summary>
        /// InvTypeCode and InvNum are ref, so the caller passes in values and may receive changed
        /// ones back, while ReturnMessage is out and always comes back assigned.
        /// </summary>
        int OpenInvoiceForm(int InvType, string InvVolTypeCode, string InvVolEndNum, bool VerifyInvCodeTypeAndNum, ref string InvTypeCode, ref string InvNum, out string ReturnMessage);
        void CloseInvoiceForm();
        int SetBlueInvoiceInfo(int InvType, string NoticeNo, string BlueInvTypeCode, string BlueInvNum, bool IsBatchIssue, out string ReturnMessage);
        /// <summary>
        /// Any IInvoiceInfo implementation is accepted, including one from NewInvoiceInfo; because
        /// InvoiceCode and InvoiceNo are out parameters, every implementation must assign them
        /// before returning, whatever ReturnInvoiceCodeAndNo is.
        /// </summary>
        int FillInvoiceInfo(IInvoiceInfo InvoiceInfo, bool ReturnInvoiceCodeAndNo, out string InvoiceCode, out string InvoiceNo, out string ReturnMessage);
        /// <summary>
        /// The three amounts are doubles, so callers passing totals should expect binary
        /// floating-point rounding rather than exact decimal values.
        /// </summary>
        int MakeInvoice(int VerifyAmountMode, double TotalAmount, double TotalTax, double TotalTaxedAmount, bool Print, bool WaitConfirmForm, out string ReturnMessage);
        int CancelBlankInvoice(int InvType, string InvTypeCode, string InvNum, out string ReturnMessage);
        /// <summary>
        /// Unlike the neighbouring methods, this returns a string and has no out ReturnMessage or
        /// int result, so failures cannot surface through a status code here.
        /// </summary>
        string AddRedInvoiceRequest(int InvType, string BlueInvTypeCode, string BlueInvNum, IRedRequestReason RedRequestReason, IInvoiceInfo InvoiceInfo);
        void DeleteRedInvoiceRequest(string RequestID);
        /// <summary>
        /// The RequestID string is the key shared with DeleteRedInvoiceRequest, and each
        /// IReqBillUploadState reports the RequestID it describes.
        /// </summary>
        IReqBillUploadState UploadReqRequestBill(string RequestID);
        IReqBillUploadStateList GetReqBillUploadState(string TKRQKS, string TKRQJS);
        int UpdateCommodityCategoryCodes(out string ReturnMessage);
        ISupportInvoiceKinds GetSupportInvoiceKinds();
        int AddCommodity(ICommodityInfo CommodityInfo, out string CommodityNo, out string ReturnMessage);
        /// <summary>
        /// IntPtr carries a native handle across interop; it is pointer-sized, so it is 4 bytes in
        /// a 32-bit process and 8 in a 64-bit one.
        /// </summary>
        void WindowShow(IntPtr Handle);
        /// <summary>
        /// These factories are the only way this contract offers to obtain data objects, since COM
        /// clients cannot call constructors of the implementing classes.
        /// </summary>
        IInvoiceInfo NewInvoiceInfo();
        IRedRequestReason NewRedRequestReason();
        ICommodityInfo NewCommodityInfo();
    }
    /// <summary>
    /// Passed to AddCommodity; all members are paired accessors, with two bool fields and the rest
    /// strings.
    /// </summary>
    [Guid("5658C92E-A559-4621-804F-8F25E795C0BC"), ComVisible(true)]
    public interface ICommodityInfo
    {
        String GetSjbm();
        void SetSjbm(String value);
        String GetSpbm();
        void SetSpbm(String value);
        String GetSpmc();
        void SetSpmc(String value);
        String GetSpsmbm();
        void SetSpsmbm(String value);
        String GetKjm();
        void SetKjm(String value);
        String GetGgxh();
        void SetGgxh(String value);
        String GetDw();
        void SetDw(String value);
        String GetSpflbm();
        void SetSpflbm(String value);
        Boolean GetXsyhbz();
        void SetXsyhbz(Boolean value);
        String GetYhsm();
        void SetYhsm(String value);
        String GetYhslvbz();
        void SetYhslvbz(String value);
        String GetSlv();
        void SetSlv(String value);
        Boolean GetHsbz();
        void SetHsbz(Boolean value);
        String GetDj();
        void SetDj(String value);
    }
    /// <summary>
    /// Element type of ICommoditys, obtained only through its GetItem or Add; the int accessors
    /// hold integer fields while amounts and rates are kept as strings.
    /// </summary>
    [Guid("772F9F7D-34B2-474D-B2EA-218769436D0A"), ComVisible(true)]
    public interface ICommodityItem
    {
        Boolean GetIsZK();
        void SetIsZK(Boolean value);
        String GetSPMC();
        void SetSPMC(String value);
        String GetGGXH();
        void SetGGXH(String value);
        String GetJLDW();
        void SetJLDW(String value);
        String GetSLV();
        void SetSLV(String value);
        Boolean GetHsjbz();
        void SetHsjbz(Boolean value);
        String GetSL();
        void SetSL(String value);
        String GetDJ();
        void SetDJ(String value);
        String GetJE();
        void SetJE(String value);
        String GetSE();
        void SetSE(String value);
        int GetZKKSHH();
        void SetZKKSHH(int value);
        int GetZKHS();
        void SetZKHS(int value);
        String GetZKLV();
        void SetZKLV(String value);
        String GetZKJE();
        void SetZKJE(String value);
        int GetHh();
        void SetHh(int value);
        String GetSpsmbm();
        void SetSpsmbm(String value);
        int GetFphxz();
        void SetFphxz(int value);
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
        int GetJSFS();
        void SetJSFS(int value);
    }
    /// <summary>
    /// Index-based collection: Add creates and returns a new item rather than accepting one, so
    /// callers fill in the returned ICommodityItem after adding it.
    /// </summary>
    [Guid("43F1849F-872C-4B5F-A318-AF9D7BE4817F"), ComVisible(true)]
    public interface ICommoditys
    {
        int GetCount();
        ICommodityItem GetItem(int Index);
        ICommodityItem Add();
        void Delete(int Index);
        void Clear();
    }
    /// <summary>
    /// Invoice data object; totals are doubles, while codes and names are strings.
    /// </summary>
    [Guid("83BD18C0-79CE-482E-BE7C-EC9BD98F9C54"), ComVisible(true)]
    public interface IInvoiceInfo
    {
        int GetFplx();
        void SetFplx(int value);
        int GetZsfs();
        void SetZsfs(int value);
        String GetFPDM();
        void SetFPDM(String value);
        String GetFPHM();
        void SetFPHM(String value);
        String GetVolTypeCode();
        void SetVolTypeCode(String value);
        String GetVolEndCode();
        void SetVolEndCode(String value);
        String GetRedNum();
        void SetRedNum(String value);
        String GetBlueFPDM();
        void SetBlueFPDM(String value);
        String GetBlueFPHM();
        void SetBlueFPHM(String value);
        Boolean GetHsjbz();
        void SetHsjbz(Boolean value);
        String GetFhr();
        void SetFhr(String value);
        String GetSkr();
        void SetSkr(String value);
        String GetBz();
        void SetBz(String value);
        Boolean GetHzfw();
        void SetHzfw(Boolean value);
        Boolean GetQdbz();
        void SetQdbz(Boolean value);
        String GetGfsh();
        void SetGfsh(String value);
        String GetGfmc();
        void SetGfmc(String value);
        String GetGfyhzh();
        void SetGfyhzh(String value);
        String GetGfdzdh();
        void SetGfdzdh(String value);
        String GetXfsh();
        void SetXfsh(String value);
        String GetXfmc();
        void SetXfmc(String value);
        String GetXfyhzh();
        void SetXfyhzh(String value);
        String GetXfdzdh();
        void SetXfdzdh(String value);
        Boolean GetIsRed();
        void SetIsRed(Boolean value);
        Double GetHjje();
        void SetHjje(Double value);
        Double GetHjse();
        void SetHjse(Double value);
        Double GetHjjehs();
        void SetHjjehs(Double value);
        Double GetHjjebhs();
        void SetHjjebhs(Double value);
        int GetJyfs();
        void SetJyfs(int value);
        String GetSpsmbm();
        void SetSpsmbm(String value);
        String GetBmbbbh();
        void SetBmbbbh(String value);
        /// <summary>
        /// The collection has a getter but no setter, so callers change line items through the
        /// returned ICommoditys instead of replacing the whole collection.
        /// </summary>
        ICommoditys GetCommoditys();
    }
    [Guid("B7F519F0-39DD-4BED-BAF6-977C9DCE7AB7"), ComVisible(true)]
    public interface IRedRequestReason
    {
        /// <summary>
        /// Two flags and two int codes; the int codes are plain integers with no enum, so valid
        /// values are not limited by this declaration.
        /// </summary>
        Boolean GetIsSellerReq();
        void SetIsSellerReq(Boolean value);
        Boolean GetIsCounteracted();
        void SetIsCounteracted(Boolean value);
        int GetUnCounteractedReason();
        void SetUnCounteractedReason(int value);
        int GetSellerReqReason();
        void SetSellerReqReason(int value);
    }
    /// <summary>
    /// Getters only: callers read upload results, but nothing in this contract lets them set these
    /// values.
    /// </summary>
    [Guid("31211D74-1C41-45A1-A9F2-A91083262ECA"), ComVisible(true)]
    public interface IReqBillUploadState
    {
        String GetRequestID();
        Boolean GetIsUploaded();
        String GetXXBBH();
        String GetXXBZT();
        String GetXXBMS();
    }
    /// <summary>
    /// Read-only list returned by GetReqBillUploadState; valid indexes for GetItem are bounded by
    /// GetCount.
    /// </summary>
    [Guid("8862D867-2D01-4C33-A205-A4B18D0567F2"), ComVisible(true)]
    public interface IReqBillUploadStateList
    {
        int GetCount();
        IReqBillUploadState GetItem(int Index);
    }
    /// <summary>
    /// Although GetSupportInvoiceKinds returns this object, it also declares setters, so callers
    /// can change the flags on the copy they receive.
    /// </summary>
    [Guid("5A94B5F1-244E-40CC-A1D7-DE9C0976FB7B"), ComVisible(true)]
    public interface ISupportInvoiceKinds
    {
        Boolean GetSupportPTFP();
        void SetSupportPTFP(Boolean value);
        Boolean GetSupportZYFP();
        void SetSupportZYFP(Boolean value);
        Boolean GetSupportHYFP();
        void SetSupportHYFP(Boolean value);
        Boolean GetSupportJDCFP();
        void SetSupportJDCFP(Boolean value);
        Boolean GetSupportPTDZFP();
        void SetSupportPTDZFP(Boolean value);
    }
    /// <summary>
    /// Lacking an access modifier, this namespace-level interface is internal, and it has no Guid
    /// or ComVisible attribute, so it is not part of the COM-visible surface declared here.
    /// </summary>
    interface IUseMessageBoxMonitor
    {
        void UseMessageBox(IntPtr hWnd, String Text, Boolean CloseBox);
    }
}

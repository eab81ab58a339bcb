/*
 * Holds paired integer codes and Chinese message texts reported when issuing, checking or printing
 * invoices fails, plus SuccessCode for the success case. Every member is a compile-time constant,
 * so values are copied into callers at build time and no instance is needed. Messages containing
 * {0} are composite-format templates that a caller fills with string.Format, for example with an
 * invoice kind, an operator or a tax rate.
 */
namespace QuasaLor
{
    class ErrorDefinition
    {
        /// <summary>
        /// The constructor does nothing. Every member is a const and is reached through the type
        /// name, so creating an instance has no effect.
        /// </summary>
        public ErrorDefinition() { }

        /// <summary>
        /// Zero marks success. Every error code below is a distinct non-zero value, so a caller can
        /// test result != SuccessCode.
        /// </summary>
        public const int SuccessCode = 0;

        /// <summary>
        /// No message constant is paired with this code.
        /// </summary>
        public const int ErrorCode_Undefined = 80479004;

        /// <summary>
        /// 打印发票失败。
        /// </summary>
        public const int ErrorCode_PrintFailed = 80479110;
        /// <summary>
        /// Each ErrorCode_X has an ErrorMessage_X with the same suffix, except where noted. The
        /// pairing is by name only; nothing in this type links them.
        /// </summary>
        public const string ErrorMessage_PrintFailed = "打印发票失败。";


        /// <summary>
        /// 发票代码号码不一致。
        /// </summary>
        public const int ErrorCode_InvoiceCodeOrNoIsDifferent = 80479202;
        public const string ErrorMessage_InvoiceCodeOrNoIsDifferent = "发票代码号码不一致。";

        /// <summary>
        /// 开票金额不一致。
        /// </summary>
        public const int ErrorCode_AmountIsDifferent = 80479207;
        public const string ErrorMessage_AmountIsDifferent = "开票金额不一致。";

        /// <summary>
        /// 没有找到相应蓝字发票信息，不能整单冲红。
        /// </summary>
        public const int ErrorCode_NoBlueInvoiceInfo = 80479211;
        public const string ErrorMessage_NoBlueInvoiceInfo = "没有找到相应蓝字发票信息，不能整单冲红。";

        /// <summary>
        /// 开票软件不支持商品和服务税收分类编码。
        /// </summary>
        public const int ErrorCode_TaxCategoryCodesIsNotSupported = 80479236;
        public const string ErrorMessage_TaxCategoryCodesIsNotSupported = "开票软件不支持商品和服务税收分类编码。";

        /// <summary>
        /// 开票软件不支持差额征税。
        /// </summary>
        public const int ErrorCode_BalanceLevyIsNotSupported = 80479242;
        public const string ErrorMessage_BalanceLevyIsNotSupported = "开票软件不支持差额征税。";

        /// <summary>
        /// 扣除额必须大于0。
        /// </summary>
        public const int ErrorCode_BalanceMustGreaterThanZero = 80479244;
        public const string ErrorMessage_BalanceMustGreaterThanZero = "扣除额必须大于0。";

        /// <summary>
        /// 发票种类不支持。
        /// </summary>
        public const int ErrorCode_InvoiceKindIsNotSupported = 80479245;
        /// <summary>
        /// Template with one placeholder. Passing it to string.Format without an argument throws
        /// FormatException.
        /// </summary>
        public const string ErrorMessage_InvoiceKindIsNotSupported = "发票种类[{0}]不支持。";

        /// <summary>
        /// 非法的操作员
        /// </summary>
        public const int ErrorCode_InvalidUserID = 80479261;
        /// <summary>
        /// {0} takes the operator value that was rejected.
        /// </summary>
        public const string ErrorMessage_InvalidUserID = "非法的操作员[{0}]。";

        /// <summary>
        /// 税率不支持。
        /// </summary>
        public const int ErrorCode_TaxRateIsNotSupported = 80479277;
        /// <summary>
        /// {0} takes the rejected tax rate.
        /// </summary>
        public const string ErrorMessage_TaxRateIsNotSupported = "税率[{0}]不支持。";

        /// <summary>
        /// 差额征税不支持多笔明细。
        /// </summary>
        public const int ErrorCode_BalanceLevyNotAllowMultiDetails = 80479279;
        public const string ErrorMessage_BalanceLevyNotAllowMultiDetails = "差额征税不支持多笔明细。";

        /// <summary>
        /// This code and the next four have no summary; their meaning is carried only by the
        /// message text.
        /// </summary>
        public const int ErrorCode_ReductionTaxRateError = 80479296;
        public const string ErrorMessage_ReductionTaxRateError = "减按征税税率非0.015。";

        public const int ErrorCode_OpenWindowFailed = 80479297;
        /// <summary>
        /// {0} takes the name of the window that failed to open.
        /// </summary>
        public const string ErrorMessage_OpenWindowFailed = "打开{0}失败。";

        public const int ErrorCode_NotReductionSupport15PercentTaxRate = 80479298;
        public const string ErrorMessage_NotReductionSupport15PercentTaxRate = "非减按征税不支持1.5%税率。";

        public const int ErrorCode_CommodityNotSupportReduction = 80479299;
        /// <summary>
        /// {0} names the item that cannot use the reduced calculation stated in the text.
        /// </summary>
        public const string ErrorMessage_CommodityNotSupportReduction = "{0}不支持减按1.5%计算。";

        public const int ErrorCode_TaxCategoryCodesNotNeedToUpdate = 80479313;
        public const string ErrorMessage_TaxCategoryCodesNotNeedToUpdate = "商品和服务税收分类编码不需要更新。";

        /// <summary>
        /// 不能开具红字发票
        /// </summary>
        public const int ErrorCode_CanNotIssueRedInvoice = 80479314;
        public const string ErrorMessage_CanNotIssueRedInvoice = "不能开具红字发票。";

        /// <summary>
        /// 征税方式不一致,相应蓝字发票为非差额征税。
        /// </summary>
        public const int ErrorCode_BlueInvoiceIsNotBalanceLevy = 80479315;
        public const string ErrorMessage_BlueInvoiceIsNotBalanceLevy = "征税方式不一致，相应蓝字发票为非差额征税。";

        /// <summary>
        /// 征税方式不一致,相应蓝字发票为差额征税。
        /// </summary>
        public const int ErrorCode_BlueInvoiceIsBalanceLevy = 80479316;
        public const string ErrorMessage_BlueInvoiceIsBalanceLevy = "征税方式不一致，相应蓝字发票为差额征税。";

        /// <summary>
        /// 指定发票卷不存在。
        /// </summary>
        public const int ErrorCode_InvoiceVolumeIsNotExisted = 80479317;
        public const string ErrorMessage_InvoiceVolumeIsNotExisted = "指定发票卷不存在。";

        /// <summary>
        /// 信息表编号错误。
        /// </summary>
        public const int ErrorCode_RedInvoiceNoticeNoIsError = 80479318;
        public const string ErrorMessage_RedInvoiceNoticeNoIsError = "信息表编号错误。";

        /// <summary>
        /// 蓝字发票代码号码错误。
        /// </summary>
        public const int ErrorCode_BlueInvoiceCodeOrNoIsError = 80479319;
        public const string ErrorMessage_BlueInvoiceCodeOrNoIsError = "蓝字发票代码号码错误。";

        /// <summary>
        /// 差额征税不支持清单。
        /// </summary>
        public const int ErrorCode_InvoiceService_NotAllowQingdan = 80479371;
        public const string ErrorMessage_InvoiceService_NotQingdan = "差额征税不支持清单。";

        /// <summary>
        /// 开票软件不支持开具{0}。
        /// </summary>
        public const int ErrorCode_InvoiceKindMenuIsInvisible = 80479384;
        /// <summary>
        /// {0} takes the invoice kind whose issuing option is unavailable.
        /// </summary>
        public const string ErrorMessage_InvoiceKindMenuIsInvisible = "开票软件不支持开具{0}。";
    }
}

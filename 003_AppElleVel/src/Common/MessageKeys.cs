/*
 * String constants whose value equals their own name, kept in one static class so every user
 * refers to the same text; renaming a constant does not change the string it holds.
 */
namespace App_ElleVel.Common
{
    public static class MessageKeys
    {
        public const string PageTitleSetted = "PageTitleSetted";
        public const string GasBindCtxChange = "GasBindCtxChange";
        public const string EneBindCtxChange = "EneBindCtxChange";
        public const string TeleBindCtxChange = "TeleBindCtxChange";
        public const string AmountBindCtxChange = "AmountBindCtxChange";
        public const string SuppliesPopulated = "SuppliesPopulated";
        public const string UpdateAutoRead = "UpdateAutoRead";
        public const string UpdateBillPaid = "UpdateBillPaid";
        public const string ShowConsumptionInfo = "ShowConsumptionInfo";
    }
}

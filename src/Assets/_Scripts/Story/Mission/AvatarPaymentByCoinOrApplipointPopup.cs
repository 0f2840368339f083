namespace Dalsanix.Story
{
    /// <summary>
    /// アバターをダイヤ(コイン)かペロ(アプリポイント)で購入するときの定義値
    /// </summary>
    public static class AvatarPaymentByCoinOrApplipointPopup
    {
        /// <summary>
        /// payment_type 0:コイン 1:アプリポイント 2:どちらでも
        /// </summary>
        public enum PaymentType
        {
            exchange_coin = 0,
            appli_point = 1,
            both = 2,
        }

        /// <summary>
        /// exchange_execute_status 0:正常に交換 1:交換ポイントが足りない 2:購入の必要なし 3:クローゼットもしくはインテリア倉庫不足
        /// </summary>
        public enum ExchangeExecuteStatus
        {
            SUCCESS = 0,
            LACK_POINT = 1,
            SKIP_PAYMENT = 2,
            STOCK_FULL = 3,
        }
    }
}

/// <summary>
/// 送信専用通信機(DataTranceiverSendOnly)の送受信状態
/// </summary>
public enum TranceiveStatus
{
	Init,		// 未送信
	During,		// 送受信中
	Success,	// 送信完了
	Error,		// 通信エラー
	TimeOut		// タイムアウト
}

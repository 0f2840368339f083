namespace Town
{
	/// <summary>
	/// 農場の定数定義(端末DBの送信待ちキャッシュのカラム名など)
	/// </summary>
	public class FarmConfig
	{
		/// <summary>
		/// 収穫時にキャッシュする農場エリアの送信データのカラム
		/// </summary>
		public enum AREA_SEND_DATA_COLUMN
		{
			area_id,
			farm_item_id,
			grow_date,
			grow_level,
			get_appli_point,
			get_farm_point,
			get_special_farm_point
		}

		/// <summary>
		/// 送信待ちキャッシュテーブル(u_request)のカラム
		/// </summary>
		public enum CACHE_TABLE_COLUMN
		{
			u_request_id,
			hash_value,
			request_key,
			request_flag,
			timestamp
		}

		/// <summary>
		/// 支払いタイプ
		/// </summary>
		public enum PaymentType
		{
			appli_point,
			exchange_coin
		}
	}
}

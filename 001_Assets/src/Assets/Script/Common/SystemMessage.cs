public static class systemMessage
{
	public enum ELabels
	{
		RARITY_MARK = 0,
		OK = 1,
		YES = 2,									//はい
		NO = 3,										//いいえ
		CLOSE = 4,									//閉じる
		LEVEL_MAX = 5,								//レベル最大
		MONEY_UNIT = 6,								//金の単位
		LVUP_TITLE = 7,								//レベルアップタイトル
		ITEM_GET_TITLE = 8,							//アイテム入手タイトル
		ITEM_GET_TITLE_2 = 9,						//アイテム入手タイトル
		SEND = 10,									//送信
		SEND_SUCCESS = 11,							//送信成功
		SEND_FAILED = 12,							//送信失敗
		NET_NOT_CONNECTED = 13,						//送信失敗
		CHARA_OVER = 14,							//500文字ーーオーバー
		APP_NAME = 15,								//ミヨウサコレ
		APP_URL_AppStore = 16,						//iPhone・iPad版URL
		APP_URL_GooglePlay = 17, 					//アンドロイド版URL
		Twitter = 18,								//ツイッター
		Facebook = 19,								//フェイスブック
		MAX = 20,
	};
};

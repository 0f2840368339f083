/// <summary>
/// タイトル・素材DL（TopPopupManager / TopDownload）が読み込む共通定義の名前空間
/// </summary>
namespace CommonDefine
{
}

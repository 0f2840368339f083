/// <summary>
/// Ten fixed Japanese user message lines, held in a shared static readonly string array.
/// </summary>
public static class MessageList
{
    public static readonly string[] UserMessageList =
    {
        "よろしくお願いします", 
        "仲間になってくれてありがとう！", 
        "いらっしゃい", 
        "ゆっくりしていってね！", 
        "遊びに来てくれてありがとう！",
        "のんびりしていってね",
        "いつでも遊びにきてね！",
        "私のお部屋ステキでしょ！",
        "ルームシェア楽しいね！",
        "ペットかわいい！"
    };
}

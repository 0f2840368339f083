/*
 * Builds scripted tutorial dialogue as nested dictionaries keyed by one-based sequence strings.
 * Each public method fills an ordered set of lines, each holding a character id, body text and
 * animation number, and hands it to CreateTutorialCommentList. That routine turns every entry into
 * an output record holding the character id, a screen side (id 0 on the right, any other id on the
 * left), the body, a route id, and an avatar id. The avatar id comes from UserData for that
 * character or from a fixed default, and the records are renumbered from 1. Nothing is kept
 * between calls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Used only through its static methods; the constructor sets no state.
/// </summary>
public class TutorialCommentData
{
    /// <summary>
    /// Keys for input lines and output records; the position, route and avatar keys are added only
    /// by CreateTutorialCommentList.
    /// </summary>
    private const string ColumnCharaId = "chara_id";
    private const string ColumnCharaPosition = "chara_position";
    private const string ColumnCharaAnimation = "chara_animation";
    private const string ColumnBody = "body";
    private const string ColumnRouteId = "m_route_id";
    private const string ColumnCharaAvatarId = "chara_avatar_id";

    /// <summary>
    /// Stored as plain ints through a cast: right is 1, left is 2.
    /// </summary>
    private enum ECharaPositionType
    {
        right = 1,
        left = 2
    }

    public TutorialCommentData()
    {

    }

    //コメント：インテリア設置チュートリアル
    public static IDictionary GetTutorialInteriorMissionComment()
    {
        // Every non-player line in this sequence uses this id; with 4, CreateTutorialCommentList
        // assigns route id 5 and the avatar from UserData.CharaClothesSy or its default.
        int charaID = 4; //１つめのコメントの主キャラ
        // Keys "1" to "5" are added in speaking order; Add throws ArgumentException on a repeated
        // key, so each key must be new.
        IDictionary bodyList = new Dictionary<string, object>();

        //キャラ：ゆー 表示位置:left アニメーション：通常
        IDictionary body1 = new Dictionary<string, object>();
        body1.Add(ColumnCharaId, charaID);

        // The {0} placeholder passes through CreateTutorialCommentList unchanged; nothing in this
        // class fills it.
        body1.Add(ColumnBody, "{0}ちゃん、ここが小鳥邸のリビングだよ！");
        body1.Add(ColumnCharaAnimation, 1);
        // CreateTutorialCommentList reads only chara_id and body from each stored line.
        bodyList.Add("1", body1);

        //キャラ：主人公　表示位置:right アニメーション：通常
        body1 = new Dictionary<string, object>();
        // Id 0 becomes a right-side line with route id 0 and an empty avatar id.
        body1.Add(ColumnCharaId, 0); //メインキャラ
        body1.Add(ColumnBody, "わぁ、ステキですね");
        body1.Add(ColumnCharaAnimation, 1);
        bodyList.Add("2", body1);

        //キャラ：ゆー 表示位置:left アニメーション：通常
        body1 = new Dictionary<string, object>();
        body1.Add(ColumnCharaId, charaID);
        body1.Add(ColumnBody, "{0}ちゃんも小鳥邸の一員になったわけだし、これからはリビングや中庭にインテリアを飾ったり、好きなようにしてね！");
        body1.Add(ColumnCharaAnimation, 1);
        bodyList.Add("3", body1);

        //キャラ：主人公　表示位置:right アニメーション：通常
        body1 = new Dictionary<string, object>();
        body1.Add(ColumnCharaId, 0); //メインキャラ
        body1.Add(ColumnBody, "いいんですか、ありがとうございます！");
        body1.Add(ColumnCharaAnimation, 1);
        bodyList.Add("4", body1);

        //キャラ：ゆー 表示位置:left アニメーション：通常
        body1 = new Dictionary<string, object>();
        body1.Add(ColumnCharaId, charaID);
        body1.Add(ColumnBody, "うん！インテリアはショップで買えるんだけど……まずは試しに１つ置いてみよう！");
        body1.Add(ColumnCharaAnimation, 1);
        bodyList.Add("5", body1);

        // Results are renumbered from 1 by CreateTutorialCommentList, not copied from these key
        // strings.
        return CreateTutorialCommentList(bodyList);
    }

    //コメント：お家ランクアップチュートリアル（ゆーのお家）
    public static IDictionary GetTutorialHouseLevelUpComment()
    {
        // With id 1 the output route id is 2, and the avatar comes from UserData.CharaClothesKs or
        // its default.
        int charaID = 1; //１つめのコメントの主キャラ
        IDictionary bodyList = new Dictionary<string, object>();

        //キャラ：超絶イケメン清 表示位置:left アニメーション：レベルアップ
        IDictionary body1 = new Dictionary<string, object>();
        body1.Add(ColumnCharaId, charaID);

        body1.Add(ColumnBody, "お！【おうちレベル】が上がったみたいだな");
        // Only this first line uses a different animation value; every later line in the sequence
        // uses 1.
        body1.Add(ColumnCharaAnimation, 6);
        bodyList.Add("1", body1);

        //キャラ：超絶イケメン清 表示位置:left アニメーション：通常
        body1 = new Dictionary<string, object>();
        body1.Add(ColumnCharaId, charaID);

        body1.Add(ColumnBody, "インテリアをたくさん掃除すると【おうち経験値】がたまって【おうちレベル】があがるんだ");
        body1.Add(ColumnCharaAnimation, 1);
        bodyList.Add("2", body1);

        //キャラ：主人公　表示位置:right アニメーション：通常
        body1 = new Dictionary<string, object>();
        body1.Add(ColumnCharaId, 0); //メインキャラ
        body1.Add(ColumnBody, "おうちレベル？");
        body1.Add(ColumnCharaAnimation, 1);
        bodyList.Add("3", body1);

        //キャラ：超絶イケメン清 表示位置:left アニメーション：通常
        body1 = new Dictionary<string, object>();
        body1.Add(ColumnCharaId, charaID);

        body1.Add(ColumnBody, "ああ、【おうちレベル】が上がるとショップで買えるインテリアが増えてもっといろんなインテリアを飾れるようになんだよ");
        body1.Add(ColumnCharaAnimation, 1);
        bodyList.Add("4", body1);

        //キャラ：主人公　表示位置:right アニメーション：通常
        body1 = new Dictionary<string, object>();
        body1.Add(ColumnCharaId, 0); //メインキャラ
        body1.Add(ColumnBody, "へー");
        body1.Add(ColumnCharaAnimation, 1);
        bodyList.Add("5", body1);

        //キャラ：超絶イケメン清 表示位置:left アニメーション：通常
        body1 = new Dictionary<string, object>();
        body1.Add(ColumnCharaId, charaID);

        body1.Add(ColumnBody, "こまめに掃除しとおけば【おうち経験値】もすぐ貯まるし、インテリアのグレードアップができるようになるからちゃんと綺麗にしとけよ？");
        body1.Add(ColumnCharaAnimation, 1);
        bodyList.Add("6", body1);

        return CreateTutorialCommentList(bodyList);
    }

    //コメント：陣地に移動して作物収穫チュートリアル（仲間から２つ目のコバンを譲ってもらった時）
    public static IDictionary GetTutorialTownFarmComment()
    {
        // Id 6 gives route id 0 and the avatar from UserData.CharaClothesHk or its default.
        int charaID = 6; //１つめのコメントの主キャラ
        IDictionary bodyList = new Dictionary<string, object>();

        //キャラ：クール筆頭カズ 表示位置:left アニメーション：通常
        IDictionary body1 = new Dictionary<string, object>();
        body1.Add(ColumnCharaId, charaID);

        body1.Add(ColumnBody, "ここはみんなで作物を育てている畑なんだ");
        body1.Add(ColumnCharaAnimation, 1);
        bodyList.Add("1", body1);

        //キャラ：主人公　表示位置:right アニメーション：通常
        body1 = new Dictionary<string, object>();
        body1.Add(ColumnCharaId, 0); //メインキャラ
        body1.Add(ColumnBody, "へえー何だか楽しそう！");
        body1.Add(ColumnCharaAnimation, 1);
        bodyList.Add("2", body1);

        //キャラ：クール筆頭カズ 表示位置:left アニメーション：通常
        body1 = new Dictionary<string, object>();
        body1.Add(ColumnCharaId, charaID);

        body1.Add(ColumnBody, "ここの作物は収穫するとペロになるんだぞ");
        body1.Add(ColumnCharaAnimation, 1);
        bodyList.Add("3", body1);

        //キャラ：主人公　表示位置:right アニメーション：通常
        body1 = new Dictionary<string, object>();
        body1.Add(ColumnCharaId, 0); //メインキャラ
        body1.Add(ColumnBody, "え！じゃあ……");
        body1.Add(ColumnCharaAnimation, 1);
        bodyList.Add("4", body1);

        //キャラ：クール筆頭カズ 表示位置:left アニメーション：通常
        body1 = new Dictionary<string, object>();
        body1.Add(ColumnCharaId, charaID);

        body1.Add(ColumnBody, "そう。たくさん収穫してペロを貯めれば、インテリアも買える。試しに収穫してみるか？");
        body1.Add(ColumnCharaAnimation, 1);
        bodyList.Add("5", body1);

        // Five lines, alternating between id 6 and id 0.
        return CreateTutorialCommentList(bodyList);
    }

    //コメント：作物収穫二回目チュートリアル
    public static IDictionary GetTutorialFarmHarvestComment()
    {
        // Same speaker id as the farm introduction, so the output route id and avatar source match
        // that sequence.
        int charaID = 6; //１つめのコメントの主キャラ
        IDictionary bodyList = new Dictionary<string, object>();

        //キャラ：クール筆頭カズ 表示位置:left アニメーション：通常
        IDictionary body1 = new Dictionary<string, object>();
        body1.Add(ColumnCharaId, charaID);

        body1.Add(ColumnBody, "そうそう！上手じゃないか！その調子でこれからも収穫してくれ");
        body1.Add(ColumnCharaAnimation, 1);
        bodyList.Add("1", body1);

        //キャラ：主人公　表示位置:right アニメーション：通常
        body1 = new Dictionary<string, object>();
        body1.Add(ColumnCharaId, 0); //メインキャラ
        body1.Add(ColumnBody, "はい！…でも、次の作物はどうやって…？");
        body1.Add(ColumnCharaAnimation, 1);
        bodyList.Add("2", body1);

        //キャラ：クール筆頭カズ 表示位置:left アニメーション：通常
        body1 = new Dictionary<string, object>();
        body1.Add(ColumnCharaId, charaID);

        body1.Add(ColumnBody, "いま作物を収穫した畑には時間が経つとまた作物が収穫できるようになるから、安心してくれ");
        body1.Add(ColumnCharaAnimation, 1);
        bodyList.Add("3", body1);

        // Only three lines; CreateTutorialCommentList works on any number of entries.
        return CreateTutorialCommentList(bodyList);
    }

    //コメント：マイルームに移動してお手伝いＴＰ
    public static IDictionary GetTutorialMateRoomComment()
    {
        // Id 5 gives route id 0 and the avatar from UserData.CharaClothesAd or its default.
        int charaID = 5; //１つめのコメントの主キャラ
        IDictionary bodyList = new Dictionary<string, object>();

        //キャラ：可愛いよ采加 表示位置:left アニメーション：通常
        IDictionary body1 = new Dictionary<string, object>();
        body1.Add(ColumnCharaId, charaID);

        // The saved last_name is read when this method runs and joined into the text, so later
        // changes to it do not reach the returned data.
        body1.Add(ColumnBody, "ここが" + PlayerPrefs.GetString("last_name") + "さんの仲間のおうちですね");
        body1.Add(ColumnCharaAnimation, 1);
        bodyList.Add("1", body1);

        //キャラ：主人公　表示位置:right アニメーション：通常
        body1 = new Dictionary<string, object>();
        body1.Add(ColumnCharaId, 0); //メインキャラ
        body1.Add(ColumnBody, "そうなの！");
        body1.Add(ColumnCharaAnimation, 1);
        bodyList.Add("2", body1);

        //キャラ：可愛いよ采加 表示位置:left アニメーション：通常
        body1 = new Dictionary<string, object>();
        body1.Add(ColumnCharaId, charaID);

        body1.Add(ColumnBody, "仲間のおうちには、１日に１回、最大３つのインテリアをお手伝いできるんです");
        body1.Add(ColumnCharaAnimation, 1);
        bodyList.Add("3", body1);

        //キャラ：主人公　表示位置:right アニメーション：通常
        body1 = new Dictionary<string, object>();
        body1.Add(ColumnCharaId, 0); //メインキャラ
        body1.Add(ColumnBody, "へえ〜");
        body1.Add(ColumnCharaAnimation, 1);
        bodyList.Add("4", body1);

        //キャラ：可愛いよ采加 表示位置:left アニメーション：通常
        body1 = new Dictionary<string, object>();
        body1.Add(ColumnCharaId, charaID);

        body1.Add(ColumnBody, "お手伝いすれば、自分にもお友達にも良いことがあるんで、おうちに遊びに行ったついでにお手伝いしたら、仲間の人も喜ぶと思いますよ");
        body1.Add(ColumnCharaAnimation, 1);
        bodyList.Add("5", body1);

        return CreateTutorialCommentList(bodyList);
    }

    //コメント：マイルームに移動して仲間のお手伝いTP（仲間のお手伝い完了後の初回のみ）
    public static IDictionary GetTutorialMateAssistDoneComment()
    {
        // Same speaker id as the room visit sequence, with six lines alternating with id 0.
        int charaID = 5; //１つめのコメントの主キャラ
        IDictionary bodyList = new Dictionary<string, object>();

        //キャラ：可愛いよ采加 表示位置:left アニメーション：通常
        IDictionary body1 = new Dictionary<string, object>();
        body1.Add(ColumnCharaId, charaID);

        body1.Add(ColumnBody, "仲間お手伝いでペロがもらえたみたいですね");
        body1.Add(ColumnCharaAnimation, 1);
        bodyList.Add("1", body1);

        //キャラ：主人公　表示位置:right アニメーション：通常
        body1 = new Dictionary<string, object>();
        body1.Add(ColumnCharaId, 0); //メインキャラ
        body1.Add(ColumnBody, "うん");
        body1.Add(ColumnCharaAnimation, 1);
        bodyList.Add("2", body1);

        //キャラ：可愛いよ采加 表示位置:left アニメーション：通常
        body1 = new Dictionary<string, object>();
        body1.Add(ColumnCharaId, charaID);

        body1.Add(ColumnBody, "そうだ。言い忘れてたことがありました");
        body1.Add(ColumnCharaAnimation, 1);
        bodyList.Add("3", body1);

        //キャラ：主人公　表示位置:right アニメーション：通常
        body1 = new Dictionary<string, object>();
        body1.Add(ColumnCharaId, 0); //メインキャラ
        body1.Add(ColumnBody, "なに？");
        body1.Add(ColumnCharaAnimation, 1);
        bodyList.Add("4", body1);

        //キャラ：可愛いよ采加 表示位置:left アニメーション：通常
        body1 = new Dictionary<string, object>();
        body1.Add(ColumnCharaId, charaID);

        body1.Add(ColumnBody, "お手伝いを完了してしまうと次の日までその仲間にお手伝いできなくなるので注意してくださいね");
        body1.Add(ColumnCharaAnimation, 1);
        bodyList.Add("5", body1);

        //キャラ：主人公　表示位置:right アニメーション：通常
        body1 = new Dictionary<string, object>();
        body1.Add(ColumnCharaId, 0); //メインキャラ
        body1.Add(ColumnBody, "うん、わかった♪");
        body1.Add(ColumnCharaAnimation, 1);
        bodyList.Add("6", body1);

        return CreateTutorialCommentList(bodyList);
    }

    //チュートリアルコメント受け取り
    private static IDictionary CreateTutorialCommentList(IDictionary bodyList)
    {
        // A new result is built on each call; an empty bodyList returns it empty.
        IDictionary commentList = new Dictionary<string, object>();

        int charaId = 0;
        int routeId = 0;
        string avatarId = string.Empty;

        // Output keys start at 1 and rise by one per entry.
        int commentCount = 1;

        // The anonymous delegate captures charaId, routeId, avatarId and commentCount, so the
        // increment at its end carries over to the next key.
        AotSafe.ForEach(bodyList.Keys, delegate(string key)
        {
            IDictionary commentBody = new Dictionary<string, object>();
            // Every value must be an IDictionary, or the cast throws InvalidCastException.
            IDictionary body = (IDictionary)bodyList[key];

            //charaIdをShortに（ランキングaddコメントパターンなので、Int16にしか変換できない。あとInt32で受診するとビルドだけ成功し、実行時に失敗する。）
            charaId = System.Convert.ToInt16(body[ColumnCharaId]);

            // Ids 1 to 4 map to route ids 2 to 5, and ids 5, 6, 11 and 14 map to 0. Each named id
            // takes its stored outfit id from UserData, or a fixed default when that is null or
            // empty. Any other id, 0 included, gets route 0 and an empty avatar id. Every branch
            // sets both values, so nothing carries over from the previous key.
            switch (charaId)
            {
                case 1:
                    routeId = 2;
                    // IsNullOrEmpty treats null and an empty string alike, so either falls back to
                    // the default.
                    avatarId = !string.IsNullOrEmpty(UserData.CharaClothesKs) ? UserData.CharaClothesKs : "kiyo001";
                    break;

                case 2:
                    routeId = 3;
                    avatarId = !string.IsNullOrEmpty(UserData.CharaClothesKb) ? UserData.CharaClothesKb : "bunta001";
                    break;

                case 3:
                    routeId = 4;
                    avatarId = !string.IsNullOrEmpty(UserData.CharaClothesKc) ? UserData.CharaClothesKc : "chi001";
                    break;

                case 4:
                    routeId = 5;
                    avatarId = !string.IsNullOrEmpty(UserData.CharaClothesSy) ? UserData.CharaClothesSy : "you001";
                    break;

                case 5:
                    routeId = 0;
                    avatarId = !string.IsNullOrEmpty(UserData.CharaClothesAd) ? UserData.CharaClothesAd : "asahi001";
                    break;

                case 6:
                    routeId = 0;
                    avatarId = !string.IsNullOrEmpty(UserData.CharaClothesHk) ? UserData.CharaClothesHk : "kazu001";
                    break;

                case 11:
                    routeId = 0;
                    avatarId = !string.IsNullOrEmpty(UserData.CharaClothesSt) ? UserData.CharaClothesSt : "suna001";
                    break;

                case 14:
                    routeId = 0;
                    avatarId = !string.IsNullOrEmpty(UserData.CharaClothesKm) ? UserData.CharaClothesKm : "mao001";
                    break;

                default:
                    routeId = 0;
                    avatarId = string.Empty;
                    break;
            }

            // charaId is an int, so the short from ToInt16 is stored widened to int whatever type
            // the input held.
            commentBody.Add(ColumnCharaId, charaId);
            // Any non-zero id is placed left (2) and only id 0 is placed right (1); the second
            // interior line, id 0, gets position 1, route 0 and an empty avatar id.
            if (charaId != 0)
            {
                commentBody.Add(ColumnCharaPosition, (int)ECharaPositionType.left);
            }
            else
            {
                commentBody.Add(ColumnCharaPosition, (int)ECharaPositionType.right);
            }
            // A non-string body throws on this cast; a null body is stored as null.
            commentBody.Add(ColumnBody, (string)body[ColumnBody]);
            commentBody.Add(ColumnRouteId, routeId);
            commentBody.Add(ColumnCharaAvatarId, avatarId);

            // The key comes from commentCount, not the input key, so output keys follow the order
            // in which keys are enumerated.
            commentList.Add(commentCount.ToString(), commentBody);
            commentCount++;
        }
        );

        // Each record holds exactly five keys: chara_id, chara_position, body, m_route_id and
        // chara_avatar_id.
        return commentList;
    }

}

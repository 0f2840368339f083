/*
 * Validates user-entered text through one lazily created shared TextFormatCheck instance. The
 * checks are emptiness, length bounds, forbidden half-width symbols, emoji, and regex matches
 * against NG words or a given word. checkSpecialChar runs checkSymbol and then checkEmoji, and
 * stops at the first failure; the other checks are independent and callers combine them. Mind the
 * polarity: checkNullOrEmpty, checkNGWordsListContaining and checkWordContaining return true when
 * the problem is found, while the length, symbol, emoji and special-character checks return true
 * when the text passes. Only checkNullOrEmpty accepts null; the others throw on a null target, so
 * it belongs first.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Collections;

///<summary>
/// 文字列形チェッククラス
///</summary>
public class TextFormatCheck
{
    /// <summary>
    /// Character class of forbidden half-width symbols: backslash, space, ^ . $ * ? | ( ) [ ] { } +
    /// - , : ; _ @ &amp; # ' and ". One occurrence anywhere makes checkSymbol fail.
    /// </summary>
    private const string PATTERN_SYMBOL = @"[\\ \^\.\$\*\?\|\(\)\[\]\{\}\+\-,:;_\@\&\#\'\""]";

    // 絵文字判定用合字記号正規表現
    private const string PATTERN_COMBINING = @"\u20E3";
    // 絵文字判定用国旗記号正規表現 (区間：U+1F1E6 ～ U+1F1FF)
    private const string PATTERN_HIGHT_REGIONAL_INDICATOR = @"[\uD83C-\uDDE6]";
    /// <summary>
    /// Used only on the second code unit of a multi-unit text element, and only after the first
    /// unit matched the high pattern above.
    /// </summary>
    private const string PATTERN_LOW_REGIONAL_INDICATOR = @"[\uD83C-\uDDFF]";
    // 絵文字判定用サロゲートペア正規表現 (区間：U+10000 ～ U+13FFF)
    private const string PATTERN_HIGHT_SURROGATE = @"[\uD800-\uDBFF]|[\uDC00-\uDFFF]";
    /// <summary>
    /// Identical to the high pattern: each alternates the high and the low surrogate ranges, so it
    /// matches any single surrogate code unit in either position.
    /// </summary>
    private const string PATTERN_LOW_SURROGATE = @"[\uD800-\uDBFF]|[\uDC00-\uDFFF]";
    // 絵文字判定用docomo絵文字正規表現
    private const string PATTERN_DOCOMO = @"[\uE63E-\uE6A5]|[\uE6AC-\uE6AE]|[\uE6B1-\uE6BA]|[\uE6CE-\uE757]";
    // 絵文字判定用au絵文字正規表現
    private const string PATTERN_AU = @"[\uE468-\uE5DF]|[\uEA80-\uEB88]";
    // 絵文字判定用softbank絵文字正規表現
    private const string PATTERN_SOFTBANK = @"[\uE001-\uE05A]|[\uE101-\uE15A]|[\uE201-\uE253]|[\uE301-\uE34D]|[\uE401-\uE44C]|[\uE501-\uE537]";
    // 絵文字判定用EMOBILE絵文字正規表現
    private const string PATTERN_EMOBILE = @"[\uE63E-\uE6A5]|[\uE6AC-\uE6AE]|[\uE6B1-\uE6BA]|[\uE6CE-\uE757]|[\uE600-\uE619]";
    // 絵文字判定用WILLCOM絵文字正規表現
    private const string PATTERN_WILLCOM = @"[\uF040-\uF0D7]|\uF0D9|\uF0DB|\uF0E0|\uF0E3|\uF0E7|\uF0E9|\uF0F0|\uF0FC|\uF140|\uF148|\uF14D|\uF150|[\uF89F-\uF8FC]|[\uF940-\uF949]|[\uF940-\uF949]|[\uF972-\uF97E]|[\uF980-\uF990]|\uF9B0|[\uF991-\uF9AF]|[\uF950-\uF952]|[\uF955-\uF957]|[\uF95B-\uF95E]|[\uF9B1-\uF9FC]";
    // 絵文字判定用unicode絵文字列挙
    private const string PATTERN_UNICODE = @"(?:\u00A9|\u00AE|\u2002|\u2003|\u2005|\u203C|\u2049|\u2122|\u2139|[\u2194-\u2199]|\u21A9|\u21AA|\u231A|\u231B|\u23E9|\u23EA|\u23EB|\u23EC|\u23F0|\u23F3|\u24C2|\u25AA|\u25AB|\u25B6|\u25C0|\u25FB|\u25FC|\u25FD|\u25FE|\u2600|\u2601|\u260E|\u2611|\u2614|\u2615|\u261D|\u263A|\u2648|\u2649|\u264A|\u264B|\u264C|\u264D|\u264E|\u264F|\u2650|\u2651|\u2652|\u2653|\u2660|\u2663|\u2665|\u2666|\u2668|\u267B|\u267F|\u2693|\u26A0|\u26A1|\u26AA|\u26AB|\u26BD|\u26BE|\u26C4|\u26C5|\u26CE|\u26D4|\u26EA|\u26F2|\u26F3|\u26F5|\u26FA|\u26FD|\u2702|\u2705|\u2708|\u2709|\u270A|\u270B|\u270C|\u270F|\u2712|\u2714|\u2716|\u2728|\u2733|\u2734|\u2744|\u2747|\u274C|\u274E|\u2753|\u2754|\u2755|\u2757|\u2764|\u2795|\u2796|\u2797|\u27A1|\u27B0|\u27BF|\u2934|\u2935|\u2B05|\u2B06|\u2B07|\u2B1B|\u2B1C|\u2B50|\u2B55|\u3030|\u303D|\u3297|\u3299)";
   
    /// <summary>
    /// Created by GetInstance on first call and reused after that; the class keeps no other state,
    /// so the instance only gives access to the check methods.
    /// </summary>
    private static TextFormatCheck _instance;

    /// <summary>
    /// Private, so instances come only from GetInstance.
    /// </summary>
    private TextFormatCheck()
    {
    }

    ///<summary>
    /// TextFormatCheckクラスインスタンスを取得する
    ///</summary>
    public static TextFormatCheck GetInstance()
    {
        Debug.Log("TextFormatCheck GetInstance strart");

        if (_instance == null)
        {
            _instance = new TextFormatCheck();
        }

        Debug.Log("TextFormatCheck GetInstance end");
        return _instance;
    }

    ///<summary>
    /// 指定した文字列がからか判定する
    ///</summary>
    ///<param name="target">チェック文字列</param>
    ///<return>空ならtrue</return>
    public bool checkNullOrEmpty(string target)
    {
        Debug.Log("TextFormatCheck checkEmpty strart");
        // rv is never set to true, so true comes only from the early return: null and "" give
        // true, and any other string, including whitespace only, gives false.
        bool rv = false;

        if (string.IsNullOrEmpty(target))
        {
            Debug.Log("TextFormatCheck target is null or empty charactor string!!");
            return true;
        }
        Debug.Log("TextFormatCheck checkEmpty end");
        return rv;
    }

    ///<summary>
    /// 指定した文字列が文字数範囲内であるかチェック
    ///</summary>
    ///<param name="target">チェック文字列</param>
    ///<param name="fromAndOver">文字数範囲(下限,判定に含む)</param>
    ///<param name="toUnder">文字数範囲(上限,判定に含まない)</param>
    ///<return>範囲外だったらfalse</return>
    public bool checkLengthRange(string target, int fromAndOver, int toUnder)
    {
        Debug.Log("TextFormatCheck checkLengthRange strart");
        bool result = true;
        // Passes only when fromAndOver < Length <= toUnder. With fromAndOver 2 and toUnder 5,
        // lengths 3, 4 and 5 pass, while 2 and 6 fail. Length counts UTF-16 code units, so a
        // surrogate-pair character counts as 2. A null target throws NullReferenceException here.
        if(target.Length <= fromAndOver || target.Length > toUnder)
        {
            Debug.Log("TextFormatCheck target length is outside this range!! Range = [" + fromAndOver + "] and Over [" + toUnder + "] under.");
            result = false;
        }
        Debug.Log("TextFormatCheck checkLengthRange end");
        return result;
    }

    ///<summary>
    /// 半角記号と絵文字を禁則文字とした特殊文字判定
    ///</summary>
    ///<param name="target">チェック文字列</param>
    ///<since1.0></since1.0>
    ///<return>特殊文字ならfalse</return>
    public bool checkSpecialChar(string target)
    {
        Debug.Log("TextFormatCheck checkSpecialChar strart");

        // Symbols are tested first, and the emoji scan runs only if that passes; true comes back
        // only when both pass.
        if (!checkSymbol(target))
        {
            Debug.Log("TextFormatCheck checkSpecialChar end");
            return false;
        }
        if (!checkEmoji(target))
        {
            Debug.Log("TextFormatCheck checkSpecialChar end");
            return false;
        }

        Debug.Log("TextFormatCheck checkSpecialChar end");
        return true;
    }
    
    ///<summary>
    /// 半角記号を禁則文字とした半角記号判定
    ///</summary>
    ///<param name="target">チェック文字列</param>
    ///<since1.0></since1.0>
    ///<return>半角記号含むならfalse</return>
    public bool checkSymbol(string target)
    {
        Debug.Log("TextFormatCheck checkSymbol strart");

        bool rv = true;

        // IsMatch is unanchored, so one forbidden symbol anywhere in target is enough to fail; an
        // empty string passes.
        if (Regex.IsMatch(target, PATTERN_SYMBOL))
        {
            Debug.Log("TextFormatCheck target is containing symbol.");
            rv = false;
        }

        Debug.Log("TextFormatCheck checkSymbol end");
        return rv;
    }

    ///<summary>
    /// 絵文字判定
    ///</summary>
    ///<param name="target">チェック文字列</param>
    ///<since1.0></since1.0>
    ///<return>絵文字含むならfalse</return>
    public bool checkEmoji(string target)
    {
        Debug.Log("TextFormatCheck checkEmoji strart");
        bool rv = true;

        // Walks text elements rather than chars, so a surrogate pair, or a base character with
        // combining marks, arrives as one multi-unit element. An empty target yields no elements
        // and the method returns true.
        TextElementEnumerator charEnumerator = StringInfo.GetTextElementEnumerator(target);
        charEnumerator.Reset();
        while (charEnumerator.MoveNext())
        {
            String currentChar = charEnumerator.GetTextElement();
            char[] CharArray = currentChar.ToCharArray();
            // Only the first two code units of a multi-unit element are examined. An element that
            // matches none of the three branches below is accepted, for example a letter followed
            // by a combining accent.
            if (1 < currentChar.Length)
            {
                Debug.Log("TextFormatCheck checkEmoji " + currentChar + " is surrogate!! [" + Convert.ToString(Convert.ToInt32(CharArray[0]), 16) + "][" + Convert.ToString(Convert.ToInt32(CharArray[1]), 16) + "]");
                // Rejects the element when its second unit is the combining character in
                // PATTERN_COMBINING, whatever the first unit is.
                if (Regex.IsMatch(CharArray[1].ToString(), PATTERN_COMBINING))
                {
                    Debug.Log("TextFormatCheck checkEmoji this charctor is containing unicode combining charactor emoji!! check target = [" + Convert.ToString(Convert.ToInt32(CharArray[0]), 16) + "][" + Convert.ToString(Convert.ToInt32(CharArray[1]), 16) + "]");
                    rv = false;
                    break;
                }
                else if (Regex.IsMatch(CharArray[0].ToString(), PATTERN_HIGHT_REGIONAL_INDICATOR) && Regex.IsMatch(CharArray[1].ToString(), PATTERN_LOW_REGIONAL_INDICATOR))
                {
                    Debug.Log("TextFormatCheck checkEmoji this charctor is containing unicode regional indicatior emoji!! check target = [" + Convert.ToString(Convert.ToInt32(CharArray[0]), 16) + "][" + Convert.ToString(Convert.ToInt32(CharArray[1]), 16) + "]");
                    rv = false;
                    break;
                }
                else if (Regex.IsMatch(CharArray[0].ToString(), PATTERN_HIGHT_SURROGATE) && Regex.IsMatch(CharArray[1].ToString(), PATTERN_LOW_SURROGATE))
                {
                    Debug.Log("TextFormatCheck checkEmoji this charctor is containing unicode surrogate emoji!! check target = [" + Convert.ToString(Convert.ToInt32(CharArray[0]), 16) + "][" + Convert.ToString(Convert.ToInt32(CharArray[1]), 16) + "]");
                    rv = false;
                    break;
                }
            }
            else
            {
                Debug.Log("TextFormatCheck checkEmoji " + currentChar + " is not surrogate!! [" + Convert.ToString(Convert.ToInt32(CharArray[0]), 16) + "]");
                
                // Single-unit elements go through the carrier lists in order and then the Unicode
                // list; the first match sets rv to false and break ends the scan. Every match
                // gives the same result, so the order only decides which log line appears.
                if (Regex.IsMatch(currentChar, PATTERN_DOCOMO))
                {
                    Debug.Log("TextFormatCheck checkEmoji this charctor is containing docomo emoji!! check target = " + currentChar);
                    rv = false;
                    break;
                }
                else if (Regex.IsMatch(currentChar, PATTERN_AU))
                {
                    Debug.Log("TextFormatCheck checkEmoji this charctor is containing au emoji!! check target = " + currentChar);
                    rv = false;
                    break;
                }
                else if (Regex.IsMatch(currentChar, PATTERN_SOFTBANK))
                {
                    Debug.Log("TextFormatCheck checkEmoji this charctor is containing softbank emoji!! check target = " + currentChar);
                    rv = false;
                    break;
                }
                else if (Regex.IsMatch(currentChar, PATTERN_EMOBILE))
                {
                    Debug.Log("TextFormatCheck checkEmoji this charctor is containing emobile emoji!! check target = " + currentChar);
                    rv = false;
                    break;
                }
                else if (Regex.IsMatch(currentChar, PATTERN_WILLCOM))
                {
                    Debug.Log("NameInputController checkEmoji this charctor is containing willcom emoji!! check target = " + currentChar);
                    rv = false;
                    break;
                }
                else if (Regex.IsMatch(currentChar, PATTERN_UNICODE))
                {
                    Debug.Log("TextFormatCheck checkEmoji this charctor is containing unicode emoji!! check target = " + currentChar);
                    rv = false;
                    break;
                }
            }
        }

        Debug.Log("TextFormatCheck checkEmoji end");
        return rv;
    }

    ///<summary>
    /// NGワード一覧をArrayListで取得し検査対象が含むかを判定する
    ///</summary>
    ///<param name="target">チェック文字列</param>
    ///<param name="ngWordCsvList">NGワード一覧ArrayList</param>
    ///<since1.0></since1.0>
    ///<return>NGワードならtrue</return>
    public bool checkNGWordsListContaining(string target, ArrayList ngWordCsvList)
    {
        Debug.Log("TextFormatCheck checkWordListContaining start");
        bool rv = false;

        // Each row is a string[], and only its first column is used, as a regex pattern. Once rv
        // is true the guard skips further matching, so the result is true as soon as any pattern
        // matches; an empty list leaves it false.
        AotSafe.ForEach<string[]>(ngWordCsvList, new Action<string[]>(ngWord =>
        {
            if (!rv)
            {
                // Regex.IsMatch is unanchored and treats the NG word as a pattern: the entry "ab"
                // matches "xaby", and metacharacters in an entry act as regex syntax, not as
                // literals.
                if (Regex.IsMatch(target, ngWord[0]))
                {
                    Debug.Log("TextFormatCheck checkWordListContaining [ " + target + " ] is containing NG word!! NG word :[ " + ngWord[0] + "] ");
                    rv = true;
                }
            }
        }));
        Debug.Log("TextFormatCheck checkWordListContaining end");
        return rv;
    }

    ///<summary>
    /// 指定した文字が含むかをチェック
    ///</summary>
    ///<param name="target">チェック文字列</param>
    ///<param name="word">文字列</param>
    ///<since1.0></since1.0>
    ///<return>指定した文字列を含むならtrue</return>
    public bool checkWordContaining(string target, string word)
    {
        Debug.Log("TextFormatCheck checkWordContaining start");
        bool rv = false;

        // word is a regex pattern, not a literal: "a.c" matches "abc", and an unbalanced pattern
        // such as "(" makes Regex.IsMatch throw an ArgumentException.
        if (Regex.IsMatch(target, word))
        {
            Debug.Log("TextFormatCheck checkWordContaining [ " + target + " ] is containing [ " + word + "] ");
            rv = true;
        }

        Debug.Log("TextFormatCheck checkWordContaining end");
        return rv;
    }

}

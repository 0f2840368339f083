/*
 * Maps short sound keys to audio file names. Constructing an AudioConfig rebuilds both static
 * dictionaries, so they are null until the first instance exists, and each later instance replaces
 * them. The getters return those shared static dictionaries, not per-instance copies.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/** BGM,FXのクロスフェード時のフェードアウトスピード */
public class AudioConfig
{
	/** フェードアウトの際の値 */
	public static float DecayRate = 0.3f;

	/** BGM配列 */
	public static IDictionary<string,string> BGM_LIST;
	public static IDictionary<string,string> SE_LIST;

	// Use this for initialization
	public AudioConfig()
	{
		_setBGMList();
		_setSEList();
	}

	/** 配列の取得 */
	public IDictionary<string,string> getBgmList () {
		return BGM_LIST;
	}

	/** 配列の取得 */
	public IDictionary<string,string> getSeList () {
		return SE_LIST;
	}

	/** 配列をセットする BGMタイプ追加の場合は、ここに */
	private void _setBGMList()
	{
		BGM_LIST = new Dictionary<string, string>();
		// Each BGM key maps to the same name plus .mp3; bgm07 has no entry.
		BGM_LIST["bgm01"] = "bgm01.mp3";
		BGM_LIST["bgm02"] = "bgm02.mp3";
		BGM_LIST["bgm03"] = "bgm03.mp3";
		BGM_LIST["bgm04"] = "bgm04.mp3";
		BGM_LIST["bgm05"] = "bgm05.mp3";
		BGM_LIST["bgm06"] = "bgm06.mp3";
		BGM_LIST["bgm08"] = "bgm08.mp3";
		BGM_LIST["bgm09"] = "bgm09.mp3";
		BGM_LIST["bgm10"] = "bgm10.mp3";
	}

	/** 配列をセットする SEタイプ追加の場合は、ここに BGM追加に伴い、引き継ぎはSE01に */
	private void _setSEList()
	{
		SE_LIST = new Dictionary<string, string>();
		// SE keys seNN map to se.uNN.mp3 for se01 through se25; for example, se05 maps to
		// se.u05.mp3.
		SE_LIST["se01"] = "se.u01.mp3";
		SE_LIST["se02"] = "se.u02.mp3";
		SE_LIST["se03"] = "se.u03.mp3";
		SE_LIST["se04"] = "se.u04.mp3";
		SE_LIST["se05"] = "se.u05.mp3";
		SE_LIST["se06"] = "se.u06.mp3";
		SE_LIST["se07"] = "se.u07.mp3";
		SE_LIST["se08"] = "se.u08.mp3";
		SE_LIST["se09"] = "se.u09.mp3";
		SE_LIST["se10"] = "se.u10.mp3";
		SE_LIST["se11"] = "se.u11.mp3";
		SE_LIST["se12"] = "se.u12.mp3";
		SE_LIST["se13"] = "se.u13.mp3";
		SE_LIST["se14"] = "se.u14.mp3";
		SE_LIST["se15"] = "se.u15.mp3";
		SE_LIST["se16"] = "se.u16.mp3";
		SE_LIST["se17"] = "se.u17.mp3";
		SE_LIST["se18"] = "se.u18.mp3";
		SE_LIST["se19"] = "se.u19.mp3";
		SE_LIST["se20"] = "se.u20.mp3";
		SE_LIST["se21"] = "se.u21.mp3";
		SE_LIST["se22"] = "se.u22.mp3";
		SE_LIST["se23"] = "se.u23.mp3";
		SE_LIST["se24"] = "se.u24.mp3";
		SE_LIST["se25"] = "se.u25.mp3";
	}
}

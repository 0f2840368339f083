/*
 * Draws an on-screen test panel for the interior table. Buttons change interiorCount and itemNum,
 * and ReCreate clears the children of "InteriorTable" and makes interiorCount new interiors, each
 * showing an image for the current itemNum. Update keeps interiorCount from staying below zero.
 * itemNum has no such limit, and the "reposition" button only re-lays out the table.
 */
using UnityEngine;

public class TownMateMainController : MonoBehaviour
{

    /// <summary>
    /// Number of interiors that ReCreate builds; shown in the panel and changed by the 1/10 Up/Down
    /// buttons.
    /// </summary>
    int interiorCount;
    /// <summary>
    /// Item number used to build each interior's image address; starts at 1 and the item buttons
    /// move it by one.
    /// </summary>
    int itemNum;

    //----------------------------インテリアをリサイクルして使う------------------------------//
    void Start()
    {
        interiorCount = 0;
        itemNum = 1;
    }


    void Update()
    {
        //インテリアの数は0以下にならない
        if (interiorCount < 0)
        {
            // "10Down" can set the count to, say, -7 during OnGUI; the next Update clamps it back
            // to 0.
            interiorCount = 0;
        }
    }

    void OnGUI()
    {

        GUI.Box(new Rect(610, 5, 230f, 250f), string.Empty);
        GUI.Label(new Rect(700, 30, 100f, 100f), interiorCount.ToString());
        GUI.Label(new Rect(730, 30, 100f, 100f), itemNum.ToString());


        if (GUI.Button(new Rect(615, 100, 50f, 60f), "1Up"))
        {
            interiorCount++;
        }
        if (GUI.Button(new Rect(615, 10, 50f, 60f), "10Up"))
        {
            interiorCount = interiorCount + 10;
        }
        if (GUI.Button(new Rect(680, 100, 80f, 60f), "ReCreate"))
        {
            // The panel holds no state of its own; ReCreate rebuilds the table from the two
            // counters each time.
            CreateInterior();
        }
        if (GUI.Button(new Rect(785, 100, 50f, 60f), "1Down"))
        {
            interiorCount--;
        }
        if (GUI.Button(new Rect(785, 10, 50f, 60f), "10Down"))
        {
            interiorCount = interiorCount - 10;
        }
        if (GUI.Button(new Rect(630, 200, 50f, 50f), "item++"))
        {
            itemNum++;
        }
        if (GUI.Button(new Rect(720, 200, 50f, 50f), "item--"))
        {
            itemNum--;
        }


        if (GUI.Button(new Rect(780, 200, 50f, 50f), "reposition"))
        {
            GameObject InteriorTable = GameObject.Find("InteriorTable");
            // Only re-lays out the existing children; it creates nothing and removes nothing.
            InteriorTable.gameObject.GetComponent<UITable>().Reposition();
        }






    }




    void CreateInterior()
    {

        //----------「InteriorTable」を取得----------
        GameObject InteriorTable = GameObject.Find("InteriorTable");

        //----------参照用のローカル変数宣言----------
        GameObject Interior;






        //----------「InteriorTable」の子供のオブジェクトの削除(インテリアの再利用)----------
        for (int charObj = 0; charObj < InteriorTable.transform.childCount; charObj++)
        {

            //----------子供のグラフィックのオブジェクトを削除----------
            Destroy(InteriorTable.transform.GetChild(charObj).gameObject);

        }

        //使ってないアセットを解放しメモリを開ける
        Resources.UnloadUnusedAssets();

        //----------インテリアの作成----------
        for (int num = 1; num <= interiorCount; num++)
        {

            //----------インテリアオブジェクトの生成(Prefab)----------
            Interior = (GameObject)Instantiate(Resources.Load("Town/Interior"), Vector3.zero, Quaternion.identity);
            // Every copy gets the same name, so the table children cannot be told apart by name.
            Interior.name = "Interior";

            //----------インテリアオブジェクトの親子関係----------
            Interior.transform.parent = InteriorTable.transform;
            // The prefab is scaled to 100×100 in the table's local space; z stays 1.
            Interior.transform.localScale = new Vector3(100, 100, 1);


            // The image address embeds itemNum, so all interiors from one ReCreate show the same
            // item. The image is set by a coroutine started on this component.
            StartCoroutine(NGUIImageSetter.ImgSetUrl("http://images.example/public_api/house_item_image/" + itemNum + "_normal.png", Interior, Vector3.zero, Vector3.zero));
        }

    
      // Lays the new children out in the table after all of them are created.
      InteriorTable.gameObject.GetComponent<UITable>().Reposition();

    }
}

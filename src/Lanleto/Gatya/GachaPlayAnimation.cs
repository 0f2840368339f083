/*
 * Plays the gacha animation from its serialized file paths, and loads the result movie scene when
 * the animation raises its done event.
 */
using UnityEngine;
using LWF;

public class GachaPlayAnimation : LWFObject {
    [SerializeField] private string bytefilePath;
    [SerializeField] private string textureDirPath;

    void Start()
    {
        // The handler is registered before Load so that the done event is caught.
        SetEventHandler("done", new System.Action<Movie, Button>(load_callback));
        Load(bytefilePath, textureDirPath);
    }

    private void load_callback(Movie movie, Button button) {
		int nextScene = (int) Lanleto.Constant.EnumSceneNumber.GT_RESULT_MOVIE;

        Application.LoadLevel(nextScene);
    }
}

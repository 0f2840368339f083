// Stand-in for the LWF runtime for Unity (LWF.Movie, LWF.Button, LWFObject and the project's NGUI UILWFObject): a movie
// "loads" from its path and plays for Movie.Length seconds of game time; nothing is drawn. At its last frame it raises
// its end event, "done", to the handler set for it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LWF
{
	public class Movie
	{
		/// <summary>
		/// Fixed here, whereas a real LWF movie's length comes from its data.
		/// </summary>
		public const float Length = 1f;

		public string name;
		public float time;

		public Movie(string name)
		{
			this.name = name;
		}
	}

	public class Button
	{
	}
}

public class LWFObject : MonoBehaviour
{
	public const string EndEvent = "done";

	LWF.Movie movie;
	bool autoUpdate;
	Dictionary<string, Action<LWF.Movie, LWF.Button>> handlers = new Dictionary<string, Action<LWF.Movie, LWF.Button>>();

	public bool Load(string path, string texturePrefix = "", string fontPrefix = "", float zOffset = 0, float zRate = 1, int renderQueueOffset = 0, Camera camera = null, bool autoUpdate = true)
	{
		// Unlike LWF, any non-empty path loads here.
		if (string.IsNullOrEmpty(path))
			return false;
		movie = new LWF.Movie(path);
		this.autoUpdate = autoUpdate;
		return true;
	}

	public void SetEventHandler(string eventName, Action<LWF.Movie, LWF.Button> eventHandler)
	{
		handlers[eventName] = eventHandler;
	}

	void Update()
	{
		if (movie == null || !autoUpdate)
			return;
		movie.time += Time.deltaTime;
		if (movie.time < LWF.Movie.Length)
			return;
		LWF.Movie ended = movie;
		movie = null;
		Action<LWF.Movie, LWF.Button> h;
		if (handlers.TryGetValue(EndEvent, out h) && h != null)
			h(ended, null);
	}
}

/// <summary>The project's UILWFObject: OnStart sets path and calls InitLWF; the movie's replace hooks and its end call the subclass.</summary>
public abstract class UILWFObject : LWFObject
{
	public string path;

	void Start()
	{
		OnStart();
	}

	protected virtual void OnStart()
	{
		InitLWF();
	}

	protected void InitLWF()
	{
		SetEventHandler(EndEvent, (movie, button) =>
		{
			sendReplace(movie, button);
			LoadCallback(movie, button);
		});
		if (Load(path))
			startReplace();
	}

	protected abstract void LoadCallback(LWF.Movie movie, LWF.Button button);

	protected abstract void sendReplace(LWF.Movie movie, LWF.Button button);

	protected abstract void startReplace();
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Stubs;
using UnityEngine;
using System.Linq;
using Xunit;

// The engine stand-in is one world per process: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A player on a copy of example/ (with some replies replaced or removed) and a new device folder.
/// </summary>
public sealed class Play : IDisposable
{
	public readonly Player Player;
	public readonly string Data, Device;
	/// <summary>What the game and the stand-ins logged (stderr) while this player ran.</summary>
	public readonly StringWriter Log = new StringWriter();
	/// <summary>
	/// This is captured when the type initializes, before any Play replaces stderr, so Dispose
	/// always puts back the process's own stream.
	/// </summary>
	static readonly TextWriter StandardError = Console.Error;

	/// <param name="replies">file name → its new text; null removes the file</param>
	static Play()
	{
		// The working directory becomes the folder above tests/, taken from this file's
		// compile-time path, so relative paths resolve from the project root. Moving this file
		// moves that root.
		Directory.SetCurrentDirectory(Path.GetDirectoryName(Path.GetDirectoryName(Here())));
	}

	/// <summary>The text of a reply in example/.</summary>
	public static string Example(string file)
	{
		return File.ReadAllText(Path.Combine(Player.Root, "example", file));
	}

	/// <summary>A new launch of the app starts with the app's session data (AppData, UserData) fresh, as a new process would.</summary>
	static void FreshSession()
	{
		// Each launch starts from fresh static state: constant fields are skipped because they
		// cannot be set, value types go back to their default and references to null. The static
		// constructor is then run again so that field initializers take effect over the cleared
		// values.
		foreach (Type type in new[] { typeof(AppData), typeof(UserData) })
		{
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (!field.IsLiteral) field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
			if (type.TypeInitializer != null) type.TypeInitializer.Invoke(null, null);
		}
	}

	public Play(IDictionary<string, string> replies = null, string device = null)
	{
		FreshSession();
		// Each player gets its own copy of the replies, so tests can rewrite files under Data
		// between commands without touching example/.
		Data = Directory.CreateTempSubdirectory("data-").FullName;
		foreach (string file in Directory.GetFiles(Path.Combine(Player.Root, "example")))
			File.Copy(file, Path.Combine(Data, Path.GetFileName(file)));
		if (replies != null)
			foreach (var reply in replies)
				if (reply.Value == null) File.Delete(Path.Combine(Data, reply.Key));
				else File.WriteAllText(Path.Combine(Data, reply.Key), reply.Value);
		// A folder the caller passes in is used as it is, so a prepared PlayerPrefs.json or
		// StreamingAssets is there before the player starts.
		Device = device ?? Directory.CreateTempSubdirectory("device-").FullName;
		// The synchronized wrapper keeps writes from more than one thread from interleaving inside
		// the StringWriter.
		Console.SetError(TextWriter.Synchronized(Log));
		// The Player is made last, after the data copy and the stderr swap, so its start-up log
		// lands in Log.
		Player = new Player(Data, Device);
	}

	/// <summary>Plays the commands one after another; the screen after the last.</summary>
	public string Run(params string[] commands)
	{
		string screen = null;
		// With no commands this returns null.
		foreach (string command in commands) screen = Player.Run(command);
		return screen;
	}

	/// <summary>The requests the game sent to the API (or file) of that name, oldest first.</summary>
	public Stubs.GameServer.Request[] Sent(string api)
	{
		// This matches on the path ending in "/" plus the name, so files such as images and .dat
		// files are found as well as APIs.
		return Player.Server.Requests.Where(r => r.Path.EndsWith("/" + api)).ToArray();
	}

	/// <summary>Clicks the active button that calls the method (a popup's yes button, wherever the popup keeps it).</summary>
	public string ClickCalling(string method)
	{
		// Inactive buttons are searched too, but the first active one is taken. First throws when
		// there is none.
		UIButtonMessage button = Host.Roots.SelectMany(g => g.GetComponentsInChildren<UIButtonMessage>(true))
			.First(b => b.functionName == method && b.gameObject.activeInHierarchy);
		string path = button.name;
		// Builds the slash-joined path from the root down, which is the form the click command
		// takes.
		for (Transform t = button.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
		return Run("click " + path);
	}

	static string Here([CallerFilePath] string path = null)
	{
		return path;
	}

	public void Dispose()
	{
		// The player is disposed before stderr is restored, so its shutdown output still goes to
		// Log.
		Player.Dispose();
		Console.SetError(StandardError);
	}
}

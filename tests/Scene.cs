/*
 * Gives each test a freshly built level and short ways to drive it and read it back. Start clears
 * the saved game, builds a Host with the given number of grenades, lets the test write saved
 * values, then runs the first frame. Do feeds host commands in order, and the readers look up
 * transforms, texts, sounds and saved ints by path or key. Start must run before anything that
 * uses host.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in keeps static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The level as example/ builds it, with a fresh saved game, played by the host's commands.
public abstract class Scene
{
	protected const string Ammo = "GUICanvas/AmmoView/Text";
	protected Host host;

	/// <summary>
	/// Because DeleteAll runs first, nothing saved by an earlier test carries over; saved runs
	/// after the Host exists and before Level.Frame is played.
	/// </summary>
	protected void Start(int grenades = 2, Action saved = null)
	{
		EncryptedPlayerPrefs.DeleteAll();
		host = new Host(grenades);
		saved?.Invoke();
		Host.Run(Level.Frame);
	}

	protected string Do(params string[] commands)
	{
		string said = null;
		// Only the last command's reply is returned; with no commands the result is null.
		foreach (string command in commands) said = host.Do(command);
		return said;
	}

	/// <summary>
	/// Blank lines and lines starting with '#' are skipped.
	/// </summary>
	protected void Play(string file) => Do(File.ReadAllLines(file).Where(l => l.Length > 0 && l[0] != '#').ToArray());
	/// <summary>
	/// Walks from the game's root transform one child name at a time.
	/// </summary>
	protected Transform Find(string path) => path.Split('/').Aggregate(host.game.transform, (t, name) => t.FindChild(name));
	protected string Text(string path) => Find(path).GetComponent<Text>().text;
	protected bool Shown(string path) => Find(path).gameObject.activeSelf;
	protected string Played() => string.Join(" ", host.game.audioSources[0].played.Select(c => c.name));
	protected static PlayerController Hunter => GameObject.Find("Hunter").GetComponent<PlayerController>();
	protected static int Saved(string key) => EncryptedPlayerPrefs.GetInt(key);
	protected EnemyController Enemy(int i) => host.game.enemies[i].GetComponent<EnemyController>();
	protected static GunController Prefab(Constants.Gun gun) => ((GameObject)Resources.Load(Constants.GUN_PATH[(int)gun].ToString())).GetComponent<GunController>();

	// A hit as a bullet or a blast sends it.
	protected void Hit(int enemy, string bodyPart, int damage = 100, float angle = 180f)
		=> host.game.enemies[enemy].SendMessage("On_Hit_Bullet", new Hashtable { { "bodyPart", bodyPart }, { "damage", damage }, { "collisionAngle", angle } });
}

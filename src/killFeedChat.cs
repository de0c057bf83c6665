/*
 * Each RPC builds one localized line, and AddLine stamps it with an expiry of showTime seconds
 * from now. OnGUI first drops expired lines, then draws the rest top-down at the right edge.
 */
using UnityEngine;
using System.Collections.Generic;

// Kill feed of the battle: lines sent by RPC, each shown for a few seconds.
public class killFeedChat : MonoBehaviour
{
	public static killFeedChat Instance { get; private set; }

	public float showTime = 5f;
	List<string> lines = new List<string>();
	/// <summary>
	/// until[i] is the expiry of lines[i], so both lists are added to and removed from together to
	/// keep their indices paired.
	/// </summary>
	List<float> until = new List<float>();

	void Awake()
	{
		Instance = this;
	}

	[PunRPC]
	public void addFeed(string killer, string victim)
	{
		if (Lang.Selected == Language.RU)
		{
			AddLine(killer + Lang.KilledRU + victim);
		}
		else
		{
			AddLine(killer + " killed " + victim);
		}
	}

	[PunRPC]
	public void promo(string playerName, string rankName)
	{
		if (Lang.Selected == Language.RU)
		{
			AddLine(playerName + Lang.PromotedToRU + rankName);
		}
		else
		{
			AddLine(playerName + " promoted to " + rankName);
		}
	}

	void AddLine(string line)
	{
		Debug.Log(line);
		lines.Add(line);
		until.Add(Time.time + showTime);
	}

	void OnGUI()
	{
		// Walking backward lets RemoveAt run without skipping the next entry.
		for (int i = lines.Count - 1; i >= 0; i--)
		{
			if (until[i] < Time.time)
			{
				lines.RemoveAt(i);
				until.RemoveAt(i);
			}
		}
		// Rows start at y 10 and are 25 px apart, in a 400 px box that ends 10 px from the right
		// edge.
		for (int i = 0; i < lines.Count; i++)
			GUI.Label(new Rect(Screen.width - 410, 10 + i * 25, 400, 25), lines[i], "Label");
	}
}

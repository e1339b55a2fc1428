/*
 * Groups ScoreSource components by their Identity string, so a call naming one identity reaches
 * every source in that group. ScoresIdentity and Scores are parallel lists: ScoresIdentity[i]
 * names the group in Scores[i], and Add, RemoveAt and Clear change both lists together to keep the
 * indexes aligned. A group is created on the first Add for its identity, and calls naming an
 * unknown identity do nothing.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Transform))]
public class ScoreManager : MonoBehaviour
{
	List<List<ScoreSource>> Scores = new List<List<ScoreSource>>();
	List<string> ScoresIdentity = new List<string>();

	public int IndexOf(string identity)
	{
		return ScoresIdentity.IndexOf(identity);
	}

	/// <summary>
	/// Returns the source's position within its own group, not the group's index, or -1 when either
	/// is missing.
	/// </summary>
	public int IndexOf(ScoreSource source)
	{
		int indexOf = ScoresIdentity.IndexOf(source.Identity);
		if (indexOf != -1)
			return Scores[indexOf].IndexOf(source);
		return -1;
	}

	public void Fill(string identity, float percent, int score, float time, bool instant)
	{
		int i = ScoresIdentity.IndexOf(identity);
		if (i != -1)
			for (int j = 0; j < Scores[i].Count; j++)
				if (instant) Scores[i][j].FillNow(percent, score, time);
				else Scores[i][j].Fill(percent, score, time);
	}

	public void Reset(string identity)
	{
		int i = ScoresIdentity.IndexOf(identity);
		if (i != -1)
			for (int j = 0; j < Scores[i].Count; j++)
				Scores[i][j].Reset();
	}

	public void Reset()
	{
		for (int i = 0; i < Scores.Count; i++)
			for (int j = 0; j < Scores[i].Count; j++)
				Scores[i][j].Reset();
	}

	public void Copy(string toIdentity, string fromIdentity)
	{
		int toIndexOf = ScoresIdentity.IndexOf(toIdentity);
		if (toIndexOf != -1)
		{
			int fromIndexOf = ScoresIdentity.IndexOf(fromIdentity);
			if (fromIndexOf != -1)
			{
				// Pairs sources by position up to the shorter group: with 3 targets and 2 sources,
				// only the first two are copied.
				int count = Mathf.Min(Scores[toIndexOf].Count, Scores[fromIndexOf].Count);
				for (int i = 0; i < count; i++)
					Scores[toIndexOf][i].Copy(Scores[fromIndexOf][i]);
			}
		}
	}

	public void Add(ScoreSource source)
	{
		string identity = source.Identity;
		int i = ScoresIdentity.IndexOf(identity);
		if (i != -1)
			Scores[i].Add(source);
		else
		{
			ScoresIdentity.Add(identity);
			Scores.Add(new List<ScoreSource>());
			Scores[ScoresIdentity.Count - 1].Add(source);
		}
	}

	public void RemoveAt(string identity)
	{
		int i = ScoresIdentity.IndexOf(identity);
		if (i != -1)
		{
			ScoresIdentity.RemoveAt(i);
			Scores.RemoveAt(i);
		}
	}

	/// <summary>
	/// Removes only the first matching entry and leaves the group and its identity in place, even
	/// when the group empties.
	/// </summary>
	public void Remove(ScoreSource source)
	{
		int i = ScoresIdentity.IndexOf(source.Identity);
		if (i != -1)
		{
			int j = Scores[i].IndexOf(source);
			if (j != -1)
				Scores[i].RemoveAt(j);
		}
	}

	public void Clear()
	{
		Scores.Clear();
		ScoresIdentity.Clear();
	}
}

/*
 * Shows one score as a row of filled Images with optional amount and time labels, keeping running
 * totals of percent, score and time. Fill adds to the totals and animates them with coroutines:
 * the images fill one after another while each image's parent pulses in scale, and the labels
 * count up from the old totals. FillNow applies an addition at once, and Copy resets and replays
 * another source's totals. The component registers with its ScoreManager under Identity, so group
 * calls reach it.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class ScoreSource : MonoBehaviour
{
	public enum FillDirection
	{
		UpToDown,
		DownToUp,
		RightToLeft,
		LeftToRight
	}

	public string Identity;
	[SerializeField]
	ScoreManager ScoreManager;
	[SerializeField]
	Image[] ScoreTargets;
	[SerializeField]
	Text ScoreAmountLabel;
	[SerializeField]
	string ScoreAmountPreffix;
	[SerializeField]
	Text ScoreTimeLabel;
	[SerializeField]
	string ScoreTimePreffix;
	[SerializeField]
	FillDirection ScoreFillDirection;
	[SerializeField]
	float FillDuration;
	[SerializeField]
	float ScaleRate;
	[SerializeField]
	float ScaleDuration;
	[SerializeField]
	float ScalePause;

	/// <summary>
	/// Parents of the images and their starting local scales, cached in Awake; the pulse animates
	/// the parent, and Reset restores these scales.
	/// </summary>
	RectTransform[] _scoreTargetsParent;
	Vector2[] _scoreTargetsSize;

	int _score = 0;
	float _time = 0.0f;
	float _percent = 0.0f;

	/// <summary>
	/// Formats seconds as MM:SS, or HH:MM:SS once there is a whole hour: 125 gives 02:05, and 3725
	/// gives 01:02:05.
	/// </summary>
	static string HumanizeTimeLapse(float sec)
	{
		var t = TimeSpan.FromSeconds(sec);
		if (t.Hours > 0)
			return string.Format("{0:D2}:{1:D2}:{2:D2}", t.Hours, t.Minutes, t.Seconds);
		return string.Format("{0:D2}:{1:D2}", t.Minutes, t.Seconds);
	}

	IEnumerator StartScoreTime(float duration, float time)
	{
		float elapsed = 0.0f;
		float startTime = _time;
		float endTime = startTime + time;
		while (elapsed < duration)
		{
			elapsed += Time.deltaTime;
			if (elapsed > duration) elapsed = duration;
			ScoreTimeLabel.text = ScoreTimePreffix + HumanizeTimeLapse(Mathf.Lerp(startTime, endTime, elapsed / duration));
			yield return new WaitForEndOfFrame();
		}
	}

	IEnumerator StartScoreAmount(float duration, int score)
	{
		float elapsed = 0.0f;
		int startScore = _score;
		int endScore = startScore + score;
		while (elapsed < duration)
		{
			elapsed += Time.deltaTime;
			if (elapsed > duration) elapsed = duration;
			ScoreAmountLabel.text = ScoreAmountPreffix + Mathf.RoundToInt(Mathf.Lerp(startScore, endScore, elapsed / duration)).ToString();
			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// Grows the parent to ScaleRate times its cached scale over half of ScaleDuration, holds
	/// through ScalePause, then shrinks back: with a duration of 0.4 and a pause of 0.2, it grows
	/// until 0.2 s, holds until 0.4 s and is back to its start scale at 0.6 s.
	/// </summary>
	IEnumerator StartScaling(int index)
	{
		float elapsed = 0.0f;
		float halfDuration = ScaleDuration / 2.0f;
		float totalDuration = ScaleDuration + ScalePause;
		Vector2 startSize = _scoreTargetsSize[index];
		Vector2 endSize = _scoreTargetsSize[index] * ScaleRate;
		while (elapsed < totalDuration)
		{
			elapsed += Time.deltaTime;
			if (elapsed > totalDuration) elapsed = totalDuration;
			if (elapsed < halfDuration)
				_scoreTargetsParent[index].localScale = Vector2.Lerp(startSize, endSize, elapsed / halfDuration);
			else if (elapsed >= halfDuration + ScalePause)
				_scoreTargetsParent[index].localScale = Vector2.Lerp(endSize, startSize, (elapsed - halfDuration - ScalePause) / halfDuration);
			yield return new WaitForEndOfFrame();
		}
	}

	IEnumerator StartFilling()
	{
		int index = 0;
		float scoreElapsed = 0.0f;
		float scoreDuration = FillDuration / ScoreTargets.Length;
		// Each image gets FillDuration divided by the image count, and total is the number of
		// images' worth to fill: 4 images at 62.5 percent give 2.5, so images 0 and 1 fill, image
		// 2 fills to half, image 3 stays empty, and only the first three pulse.
		float total = ScoreTargets.Length * _percent / 100.0f;
		if (total > 0.0f)
			StartCoroutine(StartScaling(index));
		while (index < ScoreTargets.Length)
		{
			scoreElapsed += Time.deltaTime;
			if (scoreElapsed > scoreDuration) scoreElapsed = scoreDuration;
			float delta = scoreElapsed / scoreDuration;
			float amount = total * delta;
			// Fills only ever rise here, so a lower percent does not shrink an image; Image clamps
			// fillAmount to 0..1, so an amount above 1 just fills that image sooner.
			if (ScoreTargets[index].fillAmount < amount)
				ScoreTargets[index].fillAmount = amount;
			if (scoreElapsed >= scoreDuration)
			{
				scoreElapsed = 0.0f;
				total -= Mathf.Min(total, 1.0f);
				index++;
				if (total > 0.0f)
					StartCoroutine(StartScaling(index));
			}
			yield return new WaitForEndOfFrame();
		}
	}

	public void FillNow(float percent, int score, float time)
	{
		_score += score;
		if (ScoreAmountLabel) ScoreAmountLabel.text = ScoreAmountPreffix + _score.ToString();
		_time += time;
		if (ScoreTimeLabel) ScoreTimeLabel.text = ScoreTimePreffix + HumanizeTimeLapse(_time);
		_percent += percent;
		// Spreads the unclamped total across the images at once: 3 images at 50 percent give fills
		// of 1, 0.5 and 0.
		float total = ScoreTargets.Length * _percent / 100.0f;
		for (int i = 0; i < ScoreTargets.Length; i++)
		{
			ScoreTargets[i].fillAmount = total;
			total -= Mathf.Min(total, 1.0f);
		}
	}

	public void Fill(float percent, int score, float time)
	{
		_percent += percent;
		if (_percent > 100.0f)
			_percent = 100.0f;
		else if (_percent < 0.0f)
			_percent = 0.0f;
		StartCoroutine(StartFilling());
		// The label animations last the share of FillDuration that this percent represents: 2 s at
		// 25 percent gives 0.5 s. A zero or negative percent gives a non-positive result and falls
		// back to FillDuration.
		var scoreDuration = FillDuration / (100.0f / percent);
		if (scoreDuration <= 0.0f) scoreDuration = FillDuration;
		// Each coroutine runs up to its first yield inside StartCoroutine and reads the old total
		// there, so a total may only be added after its coroutine has started.
		if (ScoreAmountLabel)
			StartCoroutine(StartScoreAmount(scoreDuration, score));
		_score += score;
		if (ScoreTimeLabel)
			StartCoroutine(StartScoreTime(scoreDuration, time));
		_time += time;
	}

	public void Reset()
	{
		// Stops running animations first, so none of them writes to a label or a scale after it
		// has been cleared.
		StopAllCoroutines();
		if (ScoreAmountLabel) ScoreAmountLabel.text = "0";
		_score = 0;
		if (ScoreTimeLabel) ScoreTimeLabel.text = "0";
		_time = 0.0f;
		for (int i = 0; i < ScoreTargets.Length; i++)
		{
			ScoreTargets[i].fillAmount = 0.0f;
			_scoreTargetsParent[i].localScale = _scoreTargetsSize[i];
		}
		_percent = 0.0f;
	}

	public void Add()
	{
		this.ScoreManager.Add(this);
	}

	public void Remove()
	{
		this.ScoreManager.Remove(this);
	}

	public void Copy(ScoreSource source)
	{
		// The copy is immediate, not animated, and uses the source's totals as they are at the
		// time of the call.
		Reset();
		FillNow(source._percent, source._score, source._time);
	}

	public void SetIdentityTo(string identity)
	{
		Reset();
		// The source must leave its old group before Identity changes, because Remove finds the
		// group by Identity.
		if (Index() != -1)
			Remove();
		Identity = identity;
		Add();
	}

	public float GetFillPercent()
	{
		return _percent;
	}

	public int GetScoreValue()
	{
		return _score;
	}

	public int Index()
	{
		return this.ScoreManager.IndexOf(this);
	}

	void Awake()
    {
		_scoreTargetsSize = new Vector2[ScoreTargets.Length];
		_scoreTargetsParent = new RectTransform[ScoreTargets.Length];
		for (int i = 0; i != ScoreTargets.Length; i++)
		{
			_scoreTargetsParent[i] = (RectTransform)ScoreTargets[i].transform.parent;
			_scoreTargetsSize[i] = _scoreTargetsParent[i].localScale;
			if (ScoreFillDirection == FillDirection.UpToDown)
			{
				ScoreTargets[i].type = Image.Type.Filled;
				ScoreTargets[i].fillMethod = Image.FillMethod.Vertical;
				ScoreTargets[i].fillOrigin = (int)Image.OriginVertical.Top;
			}
			else if (ScoreFillDirection == FillDirection.DownToUp)
			{
				ScoreTargets[i].type = Image.Type.Filled;
				ScoreTargets[i].fillMethod = Image.FillMethod.Vertical;
				ScoreTargets[i].fillOrigin = (int)Image.OriginVertical.Bottom;
			}
			else if (ScoreFillDirection == FillDirection.RightToLeft)
			{
				ScoreTargets[i].type = Image.Type.Filled;
				ScoreTargets[i].fillMethod = Image.FillMethod.Horizontal;
				ScoreTargets[i].fillOrigin = (int)Image.OriginHorizontal.Right;
			}
			else if (ScoreFillDirection == FillDirection.LeftToRight)
			{
				ScoreTargets[i].type = Image.Type.Filled;
				ScoreTargets[i].fillMethod = Image.FillMethod.Horizontal;
				ScoreTargets[i].fillOrigin = (int)Image.OriginHorizontal.Left;
			}
		}
		Reset();
		// A source whose Identity is "script" is not registered here and stays out of every group
		// until Add or SetIdentityTo is called.
		if (Identity != "script")
			Add();
	}
}

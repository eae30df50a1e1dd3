// Small working replacement for the NGUI classes the scripts call: labels, sprites, the grid,
// the scale and position tweens and NGUITools. Not NGUI itself; written from its callers here.
using System.Collections.Generic;
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = string.Empty;
}

public class UISprite : MonoBehaviour
{
	public string spriteName = string.Empty;
}

/// <summary>Lays the active children out in cells, sorted by name, maxPerLine to a row.</summary>
public class UIGrid : MonoBehaviour
{
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	public void Reposition()
	{
		var cells = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
			if (transform.GetChild(i).gameObject.activeSelf) cells.Add(transform.GetChild(i));
		cells.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		for (int i = 0; i < cells.Count; i++)
		{
			int x = maxPerLine > 0 ? i % maxPerLine : i;
			int y = maxPerLine > 0 ? i / maxPerLine : 0;
			cells[i].localPosition = new Vector3(x * cellWidth, -y * cellHeight, 0);
		}
	}
}

/// <summary>Moves its value from 'from' to 'to' over 'duration' seconds once played forward.</summary>
public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	private float factor;
	private bool playing;

	protected abstract void Apply(float value);

	public void ResetToBeginning()
	{
		factor = 0;
		playing = false;
		Apply(0);
	}

	public void PlayForward() { playing = true; }

	void Update()
	{
		if (!playing) return;
		factor = duration > 0 ? Mathf.Clamp01(factor + Time.deltaTime / duration) : 1;
		Apply(factor);
		if (factor >= 1) playing = false;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void Apply(float value) { transform.localScale = Vector3.Lerp(from, to, value); }
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void Apply(float value) { transform.localPosition = Vector3.Lerp(from, to, value); }
}

public static class NGUITools
{
	/// <summary>Both ends are included.</summary>
	public static int RandomRange(int min, int max) { return Random.Range(min, max + 1); }
}

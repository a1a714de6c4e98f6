// Stand-in for 2D Toolkit (tk2d), the sprite, text and animation kit the scripts are built on.
// Plain: it keeps the state the scripts set and read and draws nothing; the sprite animator
// advances its clip's frames with time and fires AnimationEventTriggered on frames that carry an event.
using System;
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteDefinition
{
	public string name;
}

public class tk2dBaseSprite : MonoBehaviour
{
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
	public string spriteName = string.Empty;

	public tk2dSpriteDefinition CurrentSprite { get { return new tk2dSpriteDefinition { name = spriteName }; } }

	/// <summary>
	/// This only stores the name; tk2d looks the name up in the sprite's collection and shows that
	/// sprite.
	/// </summary>
	public void SetSprite(string name) { spriteName = name; }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dTextMesh : MonoBehaviour
{
	public string text = string.Empty;
	public Color color = Color.white;

	/// <summary>
	/// Empty in this stub; in tk2d, Commit rebuilds the text mesh after its text or colour changes.
	/// </summary>
	public void Commit() { }
}

public class tk2dCamera : MonoBehaviour
{
	public float ZoomFactor = 1;
}

public class tk2dButton : MonoBehaviour
{
	public string buttonUpSprite, buttonDownSprite, buttonPressedSprite;

	public void UpdateSpriteIds() { }
}

public class tk2dUIScrollableArea : MonoBehaviour
{
	public GameObject contentContainer;
	public float ContentLength;
	public float Value;

	/// <summary>The height spanned by the content's children, from the top one to the lowest one.</summary>
	public float MeasureContentLength()
	{
		if (contentContainer == null || contentContainer.transform.childCount == 0) return 0;
		float top = float.MinValue, bottom = float.MaxValue;
		for (int i = 0; i < contentContainer.transform.childCount; i++)
		{
			Transform child = contentContainer.transform.GetChild(i);
			top = Math.Max(top, child.position.y);
			bottom = Math.Min(bottom, child.position.y);
		}
		return top - bottom;
	}

	public void SetScrollPercentWithoutEvent(float percent) { Value = Mathf.Clamp01(percent); }
}

public class tk2dSpriteAnimationFrame
{
	public string eventInfo = string.Empty;
	public bool triggerEvent;
}

public class tk2dSpriteAnimationClip
{
	public enum WrapMode { Loop, Once }

	public string name;
	public float fps = 30;
	public WrapMode wrapMode = WrapMode.Loop;
	public tk2dSpriteAnimationFrame[] frames = { new tk2dSpriteAnimationFrame() };

	public tk2dSpriteAnimationFrame GetFrame(int index) { return frames[index]; }
}

public class tk2dSpriteAnimation
{
	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

	public tk2dSpriteAnimationClip GetClipByName(string name)
	{
		return Array.Find(clips, c => c.name == name);
	}
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	public tk2dSpriteAnimation Library = new tk2dSpriteAnimation();
	public tk2dSpriteAnimationClip DefaultClip;
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> AnimationEventTriggered;

	static readonly Dictionary<string, tk2dSpriteAnimationClip> blankClips = new Dictionary<string, tk2dSpriteAnimationClip>();
	tk2dSpriteAnimationClip current;
	float clipTime;
	int frame;
	bool playing;

	public tk2dSpriteAnimationClip CurrentClip { get { return current; } }
	public bool Playing { get { return playing; } }

	public void Play() { Play(DefaultClip ?? current ?? Blank(string.Empty)); }

	/// <summary>A clip the library lacks plays as a blank one-frame clip.</summary>
	public void Play(string name) { Play(Library.GetClipByName(name) ?? Blank(name)); }

	public void Play(tk2dSpriteAnimationClip clip)
	{
		if (playing && current == clip) return;
		current = clip;
		clipTime = 0;
		frame = -1;
		playing = true;
		Advance();
	}

	public void Stop() { playing = false; }

	public bool IsPlaying(string name) { return playing && current != null && current.name == name; }

	void Update()
	{
		if (!playing) return;
		clipTime += Time.deltaTime;
		Advance();
	}

	void Advance()
	{
		tk2dSpriteAnimationClip clip = current;
		int count = clip.frames.Length;
		int target = (int)(clipTime * clip.fps);
		if (clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Once && target >= count) target = count - 1;
		while (frame < target && playing && current == clip)
		{
			frame++;
			int index = frame % count;
			if (clip.frames[index].triggerEvent && AnimationEventTriggered != null) AnimationEventTriggered(this, clip, index);
		}
		if (clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Once && current == clip && clipTime * clip.fps >= count) playing = false;
	}

	static tk2dSpriteAnimationClip Blank(string name)
	{
		tk2dSpriteAnimationClip clip;
		if (!blankClips.TryGetValue(name, out clip)) blankClips[name] = clip = new tk2dSpriteAnimationClip { name = name };
		return clip;
	}
}

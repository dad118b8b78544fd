// Stands in for the editor's art and the object shapes that scenes and prefabs repeat: blank
// placeholder sprites and sounds, and helpers for an object, a child with a Text, a button with an
// Image. Canvas objects use world units too (one unit is one screen pixel).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Make
{
	static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();
	static readonly Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

	public static void Clear()
	{
		sprites.Clear();
		clips.Clear();
	}

	// A blank sprite of w by h pixels; bounds are w / ppu by h / ppu world units.
	public static Sprite Spr(string name, int w = 100, int h = 100, float ppu = 1f)
	{
		string key = name + ":" + w + "x" + h + "@" + ppu;
		if (!sprites.TryGetValue(key, out Sprite sprite)) {
			Texture2D texture = new Texture2D(w, h) { name = name };
			sprite = Sprite.Create(texture, new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f), ppu);
			sprite.name = name;
			sprites[key] = sprite;
		}
		return sprite;
	}

	// A tenth of a second of silence.
	public static AudioClip Clip(string name)
	{
		if (!clips.TryGetValue(name, out AudioClip clip)) {
			clip = AudioClip.Create(name, 4410, 1, 44100, false);
			clips[name] = clip;
		}
		return clip;
	}

	public static AudioClip[] Clips(string name) { return new[] { Clip(name) }; }

	public static GameObject Go(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
	{
		GameObject go = new GameObject(name);
		if (parent != null) { go.transform.SetParent(parent, false); }
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	// Creates the objects of a '/' path that do not exist yet under parent; returns the last.
	public static Transform Path(Transform parent, string path)
	{
		foreach (string part in path.Split('/')) {
			Transform next = parent.Find(part);
			parent = next != null ? next : Go(part, parent).transform;
		}
		return parent;
	}

	public static SpriteRenderer Art(Transform parent, string name, int w, int h, float x = 0, float y = 0, float z = 0)
	{
		SpriteRenderer renderer = Go(name, parent, x, y, z).AddComponent<SpriteRenderer>();
		renderer.sprite = Spr(name, w, h);
		return renderer;
	}

	public static Text Txt(Transform parent, string name, float x, float y, string text = "", int size = 40)
	{
		Text label = Go(name, parent, x, y).AddComponent<Text>();
		label.text = text;
		label.fontSize = size;
		return label;
	}

	public static Image Img(Transform parent, string name, float x = 0, float y = 0, int w = 100, int h = 100)
	{
		Image image = Go(name, parent, x, y).AddComponent<Image>();
		image.sprite = Spr(name, w, h);
		return image;
	}

	// A button with an Image (the shape the UI code greys out) and, when given, a child "Text".
	public static Button Btn(Transform parent, string name, float x, float y, UnityAction onClick = null, string label = null)
	{
		GameObject go = Go(name, parent, x, y);
		go.AddComponent<Image>().sprite = Spr(name, 200, 80);
		Button button = go.AddComponent<Button>();
		if (label != null) { Txt(go.transform, "Text", 0, 0, label, 30); }
		if (onClick != null) { button.onClick.AddListener(onClick); }
		return button;
	}

	public static BoxCollider2D Box(GameObject go, float w, float h, bool trigger = false)
	{
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(w, h);
		box.isTrigger = trigger;
		return box;
	}

	public static CircleCollider2D Circle(GameObject go, float radius, bool trigger = false)
	{
		CircleCollider2D circle = go.AddComponent<CircleCollider2D>();
		circle.radius = radius;
		circle.isTrigger = trigger;
		return circle;
	}

	public static CalculationValue Value(float start, float increment, float multiplier)
	{
		return new CalculationValue { BASE_VALUE = start, BASE_INCREMENT = increment, BASE_MULTIPLIER = multiplier };
	}
}

/*
 * Stand-in for NGUI, the UI kit the scenes are made of. Nothing is drawn: a label prints its new
 * text, a progress bar its new value to two decimals. A button runs its onClick when it gets the
 * OnClick message while enabled; an input runs its onChange when its value changes; a tween moves
 * its factor from 0 to 1 (or back) over its duration in real time, then stops and runs its
 * onFinished.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class EventDelegate {
	public delegate void Callback();

	readonly Callback callback;

	EventDelegate(Callback callback) {
		this.callback = callback;
	}

	public static void Add(List<EventDelegate> list, Callback callback) {
		list.Add(new EventDelegate(callback));
	}

	internal static void Execute(List<EventDelegate> list) {
		foreach (EventDelegate d in list.ToArray()) {
			d.callback();
		}
	}
}

public class UIRect : MonoBehaviour {
	public class AnchorPoint {
		public Transform target;
		public float relative;
		public float absolute;

		public void Set(float relative, float absolute) {
			this.relative = relative;
			this.absolute = absolute;
		}
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint();
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint();

	// Places the rectangle from its anchors; nothing here draws it.
	public void ResetAnchors() {
	}
}

public class UIWidget : UIRect {
	public Color color = Color.white;
}

public class UISprite : UIWidget {
}

public class UILabel : UIWidget {
	string shown;

	internal static string Path(Component c) {
		return (c.transform.parent ? c.transform.parent.name + "/" : "") + c.name;
	}

	public string text {
		get { return shown; }
		set {
			if (shown != value) {
				System.Console.WriteLine("[label " + Path(this) + "] " + value);
			}
			shown = value;
		}
	}
}

public class UIButton : MonoBehaviour {
	bool clickable = true;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	public bool isEnabled {
		get { return enabled && clickable; }
		set { clickable = value; }
	}

	public void OnClick() {
		if (isEnabled) {
			EventDelegate.Execute(onClick);
		}
	}
}

public class UIInput : MonoBehaviour {
	string current = "";
	bool changing;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	public string value {
		get { return current; }
		set {
			if (current == value) {
				return;
			}
			current = value;
			if (!changing) {
				changing = true;
				EventDelegate.Execute(onChange);
				changing = false;
			}
		}
	}
}

public class UIProgressBar : MonoBehaviour {
	float shown;

	public float value {
		get { return shown; }
		set {
			string two = value.ToString("0.00", CultureInfo.InvariantCulture);
			if (two != shown.ToString("0.00", CultureInfo.InvariantCulture)) {
				System.Console.WriteLine("[bar " + UILabel.Path(this) + "] " + two);
			}
			shown = value;
		}
	}
}

public abstract class UITweener : MonoBehaviour {
	float factor;
	float direction = 1;

	public float duration = 1;
	public int tweenGroup;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	public void PlayForward() {
		Play(1);
	}

	public void PlayReverse() {
		Play(-1);
	}

	void Play(float direction) {
		System.Console.WriteLine("[tween " + UILabel.Path(this) + "] " + (direction > 0 ? "forward" : "reverse"));
		this.direction = direction;
		enabled = true;
	}

	// Back to the start of the last direction played.
	public void ResetToBeginning() {
		factor = direction > 0 ? 0 : 1;
	}

	internal override void Tick() {
		factor += direction * (duration > 0 ? Time.deltaTime / duration : 1);
		if (factor >= 1 || factor <= 0) {
			factor = factor >= 1 ? 1 : 0;
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
	}
}

// A tween of a widget's alpha: the kind the host puts in its scenes.
public class TweenAlpha : UITweener {
}

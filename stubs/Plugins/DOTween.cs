// Replacement for the DOTween tweening plug-in (DG.Tweening): tweens, sequences and eases that run over the engine's frames (Host.FrameTick).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening.CustomPlugins {
	// The game imports this namespace but uses none of its types; a namespace needs one public type to exist.
	public static class CustomPluginsNamespace { }
}

namespace DG.Tweening {
	public enum Ease { Linear, OutQuad, InBack, OutBack, InOutBack, OutQuart, InExpo, InOutExpo }
	public enum LoopType { Restart, Yoyo }
	public enum RotateMode { Fast, FastBeyond360 }
	public delegate void TweenCallback();

	/// <summary>Anything that plays over time: a Tweener or a Sequence.</summary>
	public abstract class Tween {
		internal UnityEngine.Object target;     // null when the tween has no target (sequences, intervals)
		internal float delay;
		internal int loops = 1;                 // -1: forever
		internal LoopType loopType = LoopType.Restart;
		internal Ease ease = Ease.OutQuad;      // the plug-in's default ease
		internal TweenCallback onComplete;
		internal bool paused, started, completeFired, killed;
		internal float elapsed;                 // time played when run on its own
		internal float lastTime;                // last time it was set to (for sequences)
		internal int loop;                      // the loop it was last set in

		internal abstract float Duration { get; }
		internal abstract void Startup();               // takes the start value
		internal abstract void Render(float fraction);  // 0 = start, 1 = end of one loop

		internal bool HasTarget => (object)target != null;
		internal virtual bool Alive => !killed && (!HasTarget || target != null);
		internal float FullDuration => loops < 0 ? float.PositiveInfinity : delay + Duration * Math.Max(loops, 1);

		/// <summary>
		/// Sets the tween to a time (delay and loops included); returns true once it has reached its end.
		/// A zero-length tween is at its end as soon as its delay is over.
		/// </summary>
		internal bool Goto(float time) {
			float t = time - delay, d = Duration;
			if (t < 0 || (t == 0 && d > 0)) {
				if (started) Render(0);
				return false;
			}
			if (!started) { started = true; Startup(); }
			int count = Math.Max(loops, 1);
			bool done = loops >= 0 && (d <= 0 || t >= d * count);
			int loop; float fraction;
			if (d <= 0) { loop = loops < 0 ? 0 : count - 1; fraction = 1; }
			else if (done) { loop = count - 1; fraction = 1; }
			else { loop = (int)Math.Floor(t / d); fraction = (t - loop * d) / d; }
			if (loopType == LoopType.Yoyo && loop % 2 == 1) fraction = 1 - fraction;
			this.loop = loop;
			Render(fraction);
			return done;
		}

		internal void FireComplete() {
			if (completeFired) return;
			completeFired = true;
			if (onComplete == null) return;
			try { onComplete(); }
			catch (Exception e) { Debug.LogException(e); }   // reported as the engine reports a script's error
		}
	}

	/// <summary>A tween of one value of one target, from the value it has when it starts to an end value.</summary>
	public class Tweener : Tween {
		readonly float duration;
		readonly Action startup;
		readonly Action<float> render;

		internal Tweener(UnityEngine.Object target, float duration, Action startup, Action<float> render) {
			this.target = target; this.duration = duration; this.startup = startup; this.render = render;
		}

		internal override float Duration => duration;
		internal override void Startup() { startup(); }
		internal override void Render(float fraction) { render(Eases.Evaluate(ease, fraction)); }

		/// <summary>Creates and starts a tween; it takes its start value on the next update (a zero-length one its end value).</summary>
		internal static Tweener Start(UnityEngine.Object target, float duration, Action startup, Action<float> render) {
			var t = new Tweener(target, duration, startup, render);
			TweenRunner.Add(t);
			return t;
		}
	}

	/// <summary>Tweens placed on a timeline: Append puts one after the others, Join alongside the last one.</summary>
	public class Sequence : Tween {
		class Item { public float at; public Tween tween; }
		readonly List<Item> items = new List<Item>();
		float end, lastAppendAt;
		int playedLoop;

		internal Sequence() { ease = Ease.Linear; }

		internal override float Duration => end;
		internal override bool Alive {
			get {
				if (killed) return false;
				bool anyTargeted = false;
				foreach (var i in items) {
					if (i.tween.HasTarget) { anyTargeted = true; if (i.tween.Alive) return true; }
				}
				return !anyTargeted;
			}
		}

		public Sequence Append(Tween t) { return Insert(end, t, true); }
		public Sequence Join(Tween t) { return Insert(lastAppendAt, t, false); }
		public Sequence AppendInterval(float interval) { lastAppendAt = end; end += Math.Max(0, interval); return this; }

		Sequence Insert(float at, Tween t, bool isAppend) {
			TweenRunner.Remove(t);
			items.Add(new Item { at = at, tween = t });
			if (isAppend) lastAppendAt = at;
			end = Math.Max(end, at + t.FullDuration);
			return this;
		}

		internal override void Startup() { }

		internal override void Render(float fraction) {
			float p = fraction * end;
			// A new loop plays the zero-length children again.
			if (loop != playedLoop) {
				playedLoop = loop;
				foreach (var i in items) {
					if (i.tween.FullDuration <= 0) i.tween.completeFired = false;
				}
			}
			// Children going back (a restarted loop) rewind last-first, so the first one's start value wins;
			// then children going forward play in order. Children whose time does not change are left alone,
			// but a zero-length child completes once the sequence reaches its place.
			for (int n = items.Count - 1; n >= 0; n--) {
				var i = items[n];
				float time = Clamp(p - i.at, i.tween.FullDuration);
				if (time < i.tween.lastTime && i.tween.Alive) {
					i.tween.lastTime = time;
					i.tween.Goto(time);
					i.tween.completeFired = false;
				}
			}
			foreach (var i in items.ToArray()) {
				float time = Clamp(p - i.at, i.tween.FullDuration);
				bool reached = p >= i.at && i.tween.FullDuration <= 0 && !i.tween.completeFired;
				if ((time > i.tween.lastTime || reached) && i.tween.Alive) {
					i.tween.lastTime = time;
					if (i.tween.Goto(time)) i.tween.FireComplete();
				}
			}
		}

		static float Clamp(float v, float max) { return v < 0 ? 0 : v > max ? max : v; }
	}

	/// <summary>Runs every live tween each frame; drops the ones whose target has been destroyed.</summary>
	internal static class TweenRunner {
		static readonly List<Tween> active = new List<Tween>();

		static TweenRunner() {
			Host.FrameTick += Update;
			Host.Resetting += Clear;
		}

		internal static void Add(Tween t) { active.Add(t); }

		internal static void Remove(Tween t) { active.Remove(t); }
		internal static IEnumerable<Tween> Active => active;

		static void Clear() {
			foreach (var t in active) t.killed = true;
			active.Clear();
			Shake.Random = new System.Random(Shake.Seed);
		}

		static void Update(float dt) {
			foreach (var t in active.ToArray()) {
				if (!t.Alive) { active.Remove(t); continue; }
				if (t.paused) continue;
				t.elapsed += dt;
				bool done;
				try { done = t.Goto(t.elapsed); }
				catch (Exception e) {
					// A tween that fails is dropped and reported; the other tweens go on.
					Debug.LogException(e);
					active.Remove(t); t.killed = true;
					continue;
				}
				if (done) {
					active.Remove(t);
					t.FireComplete();
				}
			}
		}
	}

	/// <summary>The ease curves the game uses: time fraction 0..1 to progress (the Back eases overshoot).</summary>
	internal static class Eases {
		const float Overshoot = 1.70158f;

		internal static float Evaluate(Ease ease, float t) {
			if (t <= 0) return 0;
			if (t >= 1) return 1;
			switch (ease) {
				case Ease.Linear: return t;
				case Ease.OutQuad: return t * (2 - t);
				case Ease.InBack: return t * t * ((Overshoot + 1) * t - Overshoot);
				case Ease.OutBack: { float u = t - 1; return u * u * ((Overshoot + 1) * u + Overshoot) + 1; }
				case Ease.InOutBack: {
					float s = Overshoot * 1.525f, u = t * 2;
					if (u < 1) return 0.5f * (u * u * ((s + 1) * u - s));
					u -= 2;
					return 0.5f * (u * u * ((s + 1) * u + s) + 2);
				}
				case Ease.OutQuart: { float u = 1 - t; return 1 - u * u * u * u; }
				case Ease.InExpo: return (float)Math.Pow(2, 10 * (t - 1));
				case Ease.InOutExpo:
					return t < 0.5f ? 0.5f * (float)Math.Pow(2, 20 * t - 10) : 1 - 0.5f * (float)Math.Pow(2, -20 * t + 10);
				default: return t;
			}
		}
	}

	public static class DOTween {
		public static Sequence Sequence() {
			var s = new Sequence();
			TweenRunner.Add(s);
			return s;
		}
	}

	/// <summary>Settings chained on a tween as it is created.</summary>
	public static class TweenSettingsExtensions {
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
		public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
		public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween {
			t.loops = loops; t.loopType = loopType; return t;
		}
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
	}

	/// <summary>Controls on a tween once it is made.</summary>
	public static class TweenExtensions {
		/// <summary>Stops the tween where it is; it never plays or completes again.</summary>
		public static void Kill(this Tween t) { t.killed = true; TweenRunner.Remove(t); }
	}

	/// <summary>The DO... shortcuts on the engine's components.</summary>
	public static class ShortcutExtensions {
		// Values are interpolated unclamped (LerpUnclamped): the Back eases overshoot.
		static Color WithAlpha(Color c, float a) { return new Color(c.r, c.g, c.b, a); }

		// Transform
		public static Tweener DOMove(this Transform t, Vector3 endValue, float duration) {
			Vector3 from = default;
			return Tweener.Start(t, duration, () => from = t.position, e => t.position = Vector3.LerpUnclamped(from, endValue, e));
		}
		public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration) {
			Vector3 from = default;
			return Tweener.Start(t, duration, () => from = t.localPosition, e => t.localPosition = Vector3.LerpUnclamped(from, endValue, e));
		}
		public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) {
			Vector3 from = default;
			return Tweener.Start(t, duration, () => from = t.localScale, e => t.localScale = Vector3.LerpUnclamped(from, endValue, e));
		}
		public static Tweener DOScale(this Transform t, float endValue, float duration) {
			return t.DOScale(new Vector3(endValue, endValue, endValue), duration);
		}
		/// <summary>Fast takes the short way round each axis; FastBeyond360 goes to the end angles as given (360 = a full turn).</summary>
		public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) {
			Vector3 from = default, to = endValue;
			return Tweener.Start(t, duration, () => {
				from = t.eulerAngles;
				if (mode == RotateMode.Fast) {
					to = new Vector3(from.x + ShortDelta(from.x, endValue.x), from.y + ShortDelta(from.y, endValue.y), from.z + ShortDelta(from.z, endValue.z));
				}
			}, e => t.eulerAngles = Vector3.LerpUnclamped(from, to, e));
		}
		static float ShortDelta(float from, float to) {
			float d = (to - from) % 360f;
			if (d > 180f) d -= 360f;
			if (d <= -180f) d += 360f;
			return d;
		}
		/// <summary>Shakes the scale about its start value, vibrato shakes a second, fading out, and ends at the start scale.</summary>
		public static Tweener DOShakeScale(this Transform t, float duration, float strength, int vibrato, float randomness) {
			Vector3 from = default;
			Vector3[] points = null;
			var tw = Tweener.Start(t, duration, () => {
				from = t.localScale;
				int n = Math.Max(2, (int)Math.Round(vibrato * duration));
				points = new Vector3[n + 1];
				float angle = (float)(Shake.Random.NextDouble() * 360);
				for (int i = 0; i < n; i++) {
					float size = strength * (1f - (float)i / n);
					double rad = angle * Math.PI / 180;
					points[i] = new Vector3((float)Math.Cos(rad) * size, (float)Math.Sin(rad) * size, 0);
					angle += 180f + (float)((Shake.Random.NextDouble() * 2 - 1) * randomness);
				}
				points[n] = Vector3.zero;
			}, e => {
				// n + 1 legs: from rest to points[0], on from point to point, and from points[n - 1] back to rest (points[n]).
				float pos = e * points.Length;
				int i = Math.Min((int)pos, points.Length - 1);
				Vector3 prev = i == 0 ? Vector3.zero : points[i - 1];
				Vector3 off = Vector3.LerpUnclamped(prev, points[i], pos - i);
				t.localScale = new Vector3(from.x + off.x, from.y + off.y, from.z + off.z);
			});
			return tw.SetEase(Ease.Linear);
		}

		// RectTransform
		public static Tweener DOAnchorPos(this RectTransform t, Vector2 endValue, float duration) {
			Vector2 from = default;
			return Tweener.Start(t, duration, () => from = t.anchoredPosition, e => t.anchoredPosition = Vector2.LerpUnclamped(from, endValue, e));
		}
		public static Tweener DOAnchorPosX(this RectTransform t, float endValue, float duration) {
			float from = 0;
			return Tweener.Start(t, duration, () => from = t.anchoredPosition.x,
				e => t.anchoredPosition = new Vector2(Mathf.LerpUnclamped(from, endValue, e), t.anchoredPosition.y));
		}
		public static Tweener DOAnchorPosY(this RectTransform t, float endValue, float duration) {
			float from = 0;
			return Tweener.Start(t, duration, () => from = t.anchoredPosition.y,
				e => t.anchoredPosition = new Vector2(t.anchoredPosition.x, Mathf.LerpUnclamped(from, endValue, e)));
		}

		// SpriteRenderer
		public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration) {
			float from = 0;
			return Tweener.Start(r, duration, () => from = r.color.a, e => r.color = WithAlpha(r.color, Mathf.LerpUnclamped(from, endValue, e)));
		}
		public static Tweener DOColor(this SpriteRenderer r, Color endValue, float duration) {
			Color from = default;
			return Tweener.Start(r, duration, () => from = r.color, e => r.color = Color.LerpUnclamped(from, endValue, e));
		}
		/// <summary>Pauses every tween of this renderer; returns how many.</summary>
		public static int DOPause(this SpriteRenderer r) {
			int n = 0;
			foreach (var t in TweenRunner.Active) {
				if (!t.paused && ReferenceEquals(t.target, r)) { t.paused = true; n++; }
			}
			return n;
		}

		// UI (Image, Text)
		public static Tweener DOFade(this Graphic g, float endValue, float duration) {
			float from = 0;
			return Tweener.Start(g, duration, () => from = g.color.a, e => g.color = WithAlpha(g.color, Mathf.LerpUnclamped(from, endValue, e)));
		}
		/// <summary>Types the new text in, letter by letter, over the duration.</summary>
		public static Tweener DOText(this Text g, string endValue, float duration) {
			string text = endValue ?? string.Empty;
			return Tweener.Start(g, duration, () => { }, e => g.text = text.Substring(0, (int)Math.Round(text.Length * Math.Max(0f, Math.Min(1f, e)))))
				.SetEase(Ease.Linear);
		}
	}

	internal static class Shake {
		// Its own generator, so shakes never move the game's random sequence.
		internal const int Seed = 7;
		internal static System.Random Random = new System.Random(Seed);
	}
}

// Replacement for the Fie.Utility.Wiggler shake helper: wiggles a transform about its rest position, then puts it back.
using System;
using UnityEngine;

namespace Fie.Utility {
	public class Wiggler {
		readonly Transform transform;
		Vector3 rest, range;
		float totalTime, time;
		int count;
		bool wiggling;

		public Wiggler(Transform transform) { this.transform = transform; }

		/// <summary>Starts a wiggle of count swings within range over totalTime; (0, 0, zero) stops it at the rest position.</summary>
		public void Initialize(float totalTime, int count, Vector3 range) {
			if (!wiggling) rest = transform.localPosition;
			this.totalTime = totalTime; this.count = count; this.range = range;
			time = 0;
			wiggling = true;
			if (totalTime <= 0 || count <= 0) Stop();
		}

		/// <summary>Moves the wiggle on by dt: the offset swings count times, shrinking to nothing at the end.</summary>
		public void UpdateWiggler(float dt) {
			if (!wiggling) return;
			if (transform == null) { wiggling = false; return; }
			time += dt;
			if (time >= totalTime) { Stop(); return; }
			float p = time / totalTime;
			double phase = 2 * Math.PI * count * p;
			float fade = 1f - p;
			float sx = (float)Math.Sin(phase), sy = (float)Math.Sin(2 * phase);
			transform.localPosition = new Vector3(rest.x + range.x * sx * fade, rest.y + range.y * sy * fade, rest.z + range.z * sx * fade);
		}

		void Stop() {
			wiggling = false;
			if (transform != null) transform.localPosition = rest;
		}
	}
}

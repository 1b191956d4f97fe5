using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sits on a Text showing a number. GetNext counts the shown number to the new value over a few
/// frames, ending exactly on it. While the object is inactive the count waits.
/// </summary>
public class ShowCountCycle : MonoBehaviour {

	private const int COUNT_FRAMES = 20;

	private Text text;
	private int from;
	private int to;
	private int frame = COUNT_FRAMES;

	void Awake() {
		text = GetComponent<Text>();
	}

	/// <summary>
	/// A new value while counting starts again from the number shown now.
	/// </summary>
	public void GetNext(int next) {
		from = _shown();
		to = next;
		frame = 0;
	}

	void Update() {
		if (frame >= COUNT_FRAMES) {
			return;
		}
		frame++;
		text.text = _shown().ToString();
	}

	private int _shown() {
		return (int)(from + (long)(to - from) * frame / COUNT_FRAMES);
	}
}

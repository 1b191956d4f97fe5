/*
 * Builds and animates one modal dialog from a DialogManager.Param: title and message text, plus
 * one button per name cloned from a template child. Awake caches the child transforms, and render
 * fills in the dialog and shows it. A button press passes that button's label to the callback,
 * then scales the dialog away and destroys it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DialogUI : MonoBehaviour {
	Transform _container;
	Transform _title;
	Transform _message;
	Transform _button;

	void Awake() {
		_container = transform.FindChild("Container");
		_title = _container.FindChild("TitleText");
		_message = _container.FindChild("MessageText");
		_button = _container.FindChild("Button");
	}

	public void render(DialogManager.Param param) {
		// A null title or message hides its text object instead of keeping the template's text.
		if (param.title != null) {
			_title.GetComponent<Text>().text = param.title;
		} else {
			_title.gameObject.SetActive(false);
		}

		if (param.message != null) {
			_message.GetComponent<Text>().text = param.message;
		} else {
			_message.gameObject.SetActive(false);
		}

		for (int i = 0; i < param.buttonNames.Length; i++) {
			var name = param.buttonNames[i];
			// Clones are made while the template is still active, and the template is hidden after
			// the loop, so only the clones show.
			var button = this._createButton();
			button.GetComponentInChildren<Text>().text = name;
			// The button at cancel_index is red and the rest are blue. If cancel_index matches no
			// index, every button is blue.
			if (i == param.cancel_index) {
				button.GetComponentInChildren<Text>().color = Pallete.WHITE;
				button.GetComponent<Image>().color = Pallete.RED;
			} else {
				button.GetComponentInChildren<Text>().color = Pallete.WHITE;
				button.GetComponent<Image>().color = Pallete.BLUE;
			}

			// name and button are declared inside the loop body, so each listener captures its own
			// label and button.
			button.GetComponent<Button>().onClick.AddListener(() => {
				// Disabling the pressed button keeps repeat taps from firing the callback again
				// during the close animation.
				button.GetComponent<Button>().enabled = false;
				if (param.callback != null) {
					param.callback(name);
				}
				this._hide();
			});
			// With worldPositionStays false, the clone keeps its local layout values under the
			// container.
			button.SetParent(_container, false);
		}
		_button.gameObject.SetActive(false);

		this._show();
	}

	void _show() {
		RectTransform rTransform = this._container.GetComponent<RectTransform>();

		rTransform.localScale = Vector3.zero;
		rTransform.DOScale(Vector3.one, 0.2f).SetEase(Ease.Linear);
	}

	void _hide() {
		RectTransform rTransform = this._container.GetComponent<RectTransform>();

		// After a 0.3 s InBack shrink, the whole dialog GameObject is destroyed, not just the
		// container.
		rTransform.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack).OnComplete(() => {
			Destroy(this.gameObject);
		});
	}

	Transform _createButton() {
		var obj = Instantiate(this._button.gameObject) as GameObject;
		return obj.transform;
	}
}

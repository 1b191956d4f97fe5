/*
 * Cycles the "TestBlock/Icon" sprite through every panel listed by the master data, one icon every
 * half second, so each icon image can be checked by eye.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sick;

namespace Sick {
	public class DebugTest : MonoBehaviour {
		CommonClasses common;

		void Start() {
			common = GameObject.Find("CommonClasses").transform.GetComponent<CommonClasses>();
			iconCheck();
		}

		void iconCheck() {
			StartCoroutine(_iconCheck(common.master.panel.getAllList()));
		}

		IEnumerator _iconCheck(List<PanelMaster> pl) {
			SpriteRenderer s = GameObject.Find("TestBlock/Icon").transform.GetComponent<SpriteRenderer>();

			foreach (PanelMaster p in pl) {
				yield return new WaitForSeconds(0.5f);
				// The path is Define.GAMEICONS_PATH plus the panel's img. Resources.Load returns
				// null for a missing path, which blanks the sprite for that entry.
				s.sprite = Resources.Load<Sprite>(Define.GAMEICONS_PATH + p.img);
			}
		}

	}
}

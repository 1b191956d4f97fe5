/*
 * Fades a loading image found by the object name "Loading": it is hidden instantly on Awake, shown
 * over 0.3 seconds by start and hidden over one second by stop.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


namespace Sick {
    public class Indicator : MonoBehaviour {

        private Image loading;

        void Awake () {
            this.loading = GameObject.Find("Loading").transform.GetComponent<Image>();
            this.loading.DOFade(0, 0);
        }

        public void start() {
            this.loading.DOFade(1, 0.3f);
        }

        public void stop() {
            this.loading.DOFade(0, 1f);
        }
    }
}

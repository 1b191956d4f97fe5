/*
 * Plays an animation on this object and then destroys the object when the first layer's current
 * state has run through once, unless AUTO_DESTROY is cleared; it can also shake the transform.
 * Start finds the Animator here or in a child and starts a per-frame poll. Shake makes one Wiggler
 * on first use, and LateUpdate advances it each frame only after that.
 */
using UnityEngine;
using System.Collections;
using Fie.Utility;

public class Animation : MonoBehaviour {

    bool isAnimationEnd;
    Animator animator;
    public bool AUTO_DESTROY = true;

    Wiggler wiggler;
    bool isWigglerInited;
    public float shakeTotalTime = 0.5f;
    public int shakeTotalWiggleCount = 10;
    public Vector3 shakeWiggleRange = new Vector3(0.1f,0.1f,0.0f);

    void Start() {
        animator = GetComponent<Animator>();
        if( animator == null ) {
            animator = GetComponentInChildren<Animator>();
        }

        StartCoroutine(CheckAnimationEnd());
    }

    void LateUpdate() {

        if (isWigglerInited)
        {
            wiggler.UpdateWiggler(Time.deltaTime);
        }
    }

    public bool IsAnimationEnd() {
        return isAnimationEnd;
    }

    private void DestroyObject() {
        Destroy(gameObject);
    }

    /// <summary>
    /// Checks normalizedTime once per frame, which reaches 1.0 at the end of the state's first
    /// pass; the loop then stops, and nothing clears isAnimationEnd afterwards.
    /// </summary>
    private IEnumerator CheckAnimationEnd() {
        while (true) {
            var t = animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
            if (t >= 1.0f) {
                isAnimationEnd = true;
                if( AUTO_DESTROY ) {
                    DestroyObject();
                }
                break;
            }
            yield return null;
        }
    }

    private void PlaySe( string fileName ) {
        AudioManager.Instance.PlaySe( fileName );
    }

    /// <summary>
    /// Reads the three shake fields at call time, so a setter only affects shakes started after it
    /// runs.
    /// </summary>
    private void Shake()
    {
        if (!isWigglerInited)
        {
            wiggler = new Wiggler(transform);
            isWigglerInited = true;
        }
        wiggler.Initialize(shakeTotalTime, shakeTotalWiggleCount, shakeWiggleRange);
    }

    private void SetShakeTotalTime(float t)
    {
        shakeTotalTime = t;
    }

    private void SetShakeTotalWiggleCount(int c)
    {
        shakeTotalWiggleCount = c;
    }

    private void SetShakeWiggleRange(float r)
    {
        shakeWiggleRange = new Vector3(r,r,0.0f);
    }

    private void ShakeStop()
    {
        wiggler.Initialize(0, 0, Vector3.zero);
    }

    public void SetAnimationIndex(int num)
    {
        animator.SetInteger("index",num);
    }

}

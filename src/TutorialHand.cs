/*
 * Shows a looping tutorial hand that fades in, slides from one of four spots to another, fades out
 * and repeats until delete is called. set places the hand at the start spot, chooses the left or
 * right sprite, and then builds the loop. delete kills the loop, fades the hand out over 0.3
 * seconds and destroys the object when that fade finishes.
 */
using DG.Tweening;
using UnityEngine;

public class TutorialHand : MonoBehaviour {
    public enum POSITION
    {
          LEFT_TOP
        , RIGHT_TOP
        , LEFT_DOWN
        , RIGHT_DOWN
    }

    Sequence sequence;

    public void set(POSITION from_pos, POSITION to_pos, bool is_horizontal = true, bool is_flip = false)
    {
        transform.position = _convertPosToVec(from_pos, is_horizontal);
        _setImage(is_flip);
        _setMove(_convertPosToVec(to_pos, is_horizontal));
    }

    void _setImage(bool is_flip)
    {
        if(is_flip == false)
        {
            transform.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprite/tutorial/tutorial_hand_left");
        }
        else
        {
            transform.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprite/tutorial/tutorial_hand_right");
        }

        transform.GetComponent<SpriteRenderer>().DOFade(1f, 0.3f);
    }

    void _setMove(Vector3 to_vec)
    {
        // SetLoops(-1) repeats forever. Each pass is a 0.3 s fade in, a 1 s linear move, a 0.3 s
        // fade out and a 0.5 s pause, 2.1 s in total.
        sequence = DOTween.Sequence().SetLoops(-1);
        sequence.Append(transform.GetComponent<SpriteRenderer>().DOFade(1f, 0.3f));
        sequence.Append(transform.DOLocalMove(to_vec, 1f).SetEase(Ease.Linear));
        sequence.Append(transform.GetComponent<SpriteRenderer>().DOFade(0f, 0.3f));
        sequence.AppendInterval(0.5f);
    }

    public void delete()
    {
        sequence.Kill();
        transform.GetComponent<SpriteRenderer>().DOFade(0f, 0.3f).OnComplete(() =>
        {
            Destroy(gameObject);
        });
    }

    /// <summary>
    /// Maps a corner to fixed coordinates for one of two layouts. For example, set(LEFT_TOP,
    /// RIGHT_TOP) in the horizontal layout goes from (-1.14, -0.82) to (1.1, -0.82), a 2.24-unit
    /// sideways swipe. A value outside the four cases leaves (0, 0, 0).
    /// </summary>
    Vector3 _convertPosToVec(POSITION pos, bool is_horizontal)
    {
        Vector3 vec = new Vector3(0, 0, 0);

        if (is_horizontal)
        {
            switch (pos)
            {
                case POSITION.LEFT_TOP:
                    vec = new Vector3(-1.14f, -0.82f, 0);
                    break;

                case POSITION.RIGHT_TOP:
                    vec = new Vector3(1.1f, -0.82f, 0);
                    break;

                case POSITION.LEFT_DOWN:
                    vec = new Vector3(-1.14f, -3.4f, 0);
                    break;

                case POSITION.RIGHT_DOWN:
                    vec = new Vector3(1.1f, -3.4f, 0);
                    break;
            }
        }
        else
        {
            switch (pos)
            {
                case POSITION.LEFT_TOP:
                    vec = new Vector3(0f, 0.4f, 0);
                    break;

                case POSITION.RIGHT_TOP:
                    vec = new Vector3(2.2f, 0.4f, 0);
                    break;

                case POSITION.LEFT_DOWN:
                    vec = new Vector3(0f, -2.3f, 0);
                    break;

                case POSITION.RIGHT_DOWN:
                    vec = new Vector3(2.2f, -2.3f, 0);
                    break;
            }
        }

        return vec;
    }
}

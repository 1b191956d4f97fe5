/*
 * Sends a particle on a short flight to the score position, then removes it. Awake records the
 * target and start points and calls _spread. Each tween's OnComplete starts the next step: _move,
 * then _fade, which destroys the object.
 */
using UnityEngine;
using DG.Tweening;

public class YellowParticle : MonoBehaviour {

    protected Vector3 EndPosition;
    protected Vector3 StartPosition;
    protected Vector3 TempPosition;

    void Awake() {
        EndPosition = GameObject.Find("EndPositions/ScorePosition").transform.position;
        StartPosition = transform.position;

        _spread();
    }

    protected void _spread()
    {
        float range_x = 0.3f;
        float range_y = 0.7f;

        // Scatters within ±0.3 x and ±0.7 y of the start, with z forced to 0; from (1, 2), it
        // lands somewhere in x 0.7 to 1.3 and y 1.3 to 2.7.
        TempPosition = new Vector3(Random.Range(StartPosition.x - range_x, StartPosition.x + range_x), Random.Range(StartPosition.y - range_y, StartPosition.y + range_y), 0);

        transform.DOMove(TempPosition, 0.05f).SetEase (Ease.InExpo).OnComplete(_move);
    }

    protected void _move()
    {
        float range_x = 0.3f;

        float temp_x = Random.Range(EndPosition.x - range_x, EndPosition.x + range_x);

        transform.DOMove(new Vector3(temp_x, EndPosition.y, 0), 0.2f).SetEase (Ease.InExpo).SetDelay(0.2f).OnComplete(_fade);
    }

    protected void _fade()
    {
        transform.GetComponent<SpriteRenderer>().DOFade(0, 0.1f).OnComplete (() => {
            Destroy(this.gameObject);
        });
    }
}

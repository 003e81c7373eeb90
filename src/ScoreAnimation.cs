/*
 * Counts a text label up from _from to _to, one number per wait. The waits grow linearly from zero
 * at the start to timeDelay at the end, so the count slows as it finishes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ScoreAnimation : MonoBehaviour
{
    [SerializeField]
    private Text scoreText;

    [SerializeField]
    private Animation anim;

    private float minDelay = 0.03f;
    private float timeDelay = 0.05f;
    private float timeDist;

    void Awake()
    {
        timeDist = timeDelay - minDelay;
    }

    public void IncreaseScore(int _from, int _to)
    {
        // Equal or decreasing ranges are ignored, and a new call stops any count already in
        // progress.
        if(_from < _to){
            StopAllCoroutines();
            StartCoroutine(StartIncreaseAnimation(_from, _to));
        }
    }

    private IEnumerator StartIncreaseAnimation(int _from, int _to)
    {
        float currentTime = minDelay;
        float difference = _to - _from;
        for(int i = _from; i <= _to; i++){
            // With delays 0.05 and 0.03, counting 0 to 10: i=0 waits 0, i=5 waits 0.025, i=10
            // waits 0.05 seconds.
            currentTime = timeDelay - ((_to - i)/difference)*(timeDist+minDelay);
			scoreText.text = i.ToString();
			yield return new WaitForSeconds(currentTime);
        }
    }
}

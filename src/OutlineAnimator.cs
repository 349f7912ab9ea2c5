using UnityEngine;
using System.Collections;
using UnityEngine.UI.Extensions;

public class OutlineAnimator : MonoBehaviour
{

    NicerOutline outline;
    float frequency = 3;
    float period = 2;

    void Start()
    {
        outline = GetComponent<NicerOutline>();
        StartCoroutine("AnimateOutline");
    }


    /// <summary>
    /// Fades the outline alpha from 0 up to 1 and back each period seconds, stepping every 0.07
    /// s in real time so it still runs while timeScale is 0. Example: with period 2, t=0.5 gives
    /// alpha 0.5 and t=1.5 gives 0.5 on the way down.
    /// </summary>
    IEnumerator AnimateOutline()
    {
        float time = 0;
        float r = outline.effectColor.r;
        float g = outline.effectColor.g;
        float b = outline.effectColor.b;

        while (time>=0)
        {
            float repeatedTime = Mathf.Repeat(time, period);
           
                float alpha = (repeatedTime >= period / 2) ? 2 - repeatedTime * 2/ period : repeatedTime * 2 / period;
                outline.effectColor = new Color(r, g, b, alpha);

                yield return new WaitForSecondsRealtime(0.07f);
            
            time += 0.07f;
        }

    }
}

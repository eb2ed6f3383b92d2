/*
 * Draws a bar of dot children named "Dot0", "Dot1" and so on under "Dots", each with "On" and
 * "Off" children. Init runs lazily from the first public call, caching the dots and measuring the
 * first dot's width. SetBar shows On for the first activeNum dots and Off for the first maxActive,
 * and can animate the newest On dot. ModifyDotsNumber grows the bar by rescaling the existing dots
 * and cloning the last one, so that more dots fit in the original width.
 */
using UnityEngine;

public class UIDotsBar : MonoBehaviour 
{
    protected Transform dotsParent;
    /// <summary>
    /// totalDots starts equal to startTotalDots and can grow past it through ModifyDotsNumber.
    /// </summary>
    protected int totalDots;
    protected Transform[] dots;

    protected int startTotalDots;
    protected float totalBarWidth;
    protected float barStartX;
    protected float dotStartWidth;

    private bool initialized;

    public static int GetBehaviourID()
    {
        return  -764357521;
    }

    void Init()
    {
        initialized = true;
        dotsParent = transform.Find("Dots");
        startTotalDots = totalDots = dotsParent.childCount;
        dots = new Transform[totalDots];

        for (int i = 0; i < totalDots; ++i)
        {
            dots[i] = dotsParent.Find("Dot" + i);
        }

        Transform aux = dotsParent.Find("Dot0/On");
        // The width is the On sprite's world-bounds width multiplied by its local scale; the full
        // bar width is that times the dot count.
        dotStartWidth = aux.GetComponent<SpriteRenderer>().bounds.size.x * aux.localScale.x;

        totalBarWidth = totalDots * dotStartWidth;
        barStartX = aux.parent.localPosition.x;
    }

    public void SetBar(int activeNum, int maxActive, bool bShowDotsAnim = false)
    {
        if (!initialized)
            Init();

		for (int i = 0; i < totalDots; ++i)
		{
			// For example, activeNum 3 and maxActive 5 show On on dots 0 to 2, Off on dots 0 to 4,
			// and neither on the remaining dots.
			dots[i].Find("On").gameObject.SetActive(i < activeNum);
			dots[i].Find("Off").gameObject.SetActive(i < maxActive);

			// Only dot activeNum - 1 animates, so an activeNum of 0 animates nothing.
			if (i == activeNum - 1 && bShowDotsAnim)
			{
				dots[i].Find("On").GetComponent<Animation>().Play();
			}
    	}
    }

    public void SkipAnim()
    {
        if (!initialized)
            Init();

        for (int i = 0; i < totalDots; ++i)
        {            
            Animation anim = dots[i].Find("On").GetComponent<Animation>();
            // Each On animation is set to its clip's length and sampled, so every dot shows its
            // final frame.
            anim[anim.clip.name].time = anim[anim.clip.name].length;
            anim.Sample();
            anim.Play();
        }
    }

    public void ModifyDotsNumber(int newDotsNumber)
    {

        if (!initialized)
            Init();

        // Counts at or below the starting count return early, leaving totalDots unchanged, so the
        // bar never shrinks.
        if (newDotsNumber <= startTotalDots)
            return;

        //New Dots
        if (totalDots < newDotsNumber)
        {
            // If an earlier call already made enough dots, no clones are made and only totalDots
            // is updated below.
            int cloneNums = newDotsNumber - totalDots;

            Transform lastDot = dots[totalDots - 1];

            // When no width was measured, it is taken from "Dot15/On" using the sprite's own
            // bounds.
            if (totalBarWidth <= 0)
            {
                Transform aux = dotsParent.Find("Dot15/On");
                dotStartWidth = aux.GetComponent<SpriteRenderer>().sprite.bounds.size.x * aux.localScale.x;
                totalBarWidth = totalDots * dotStartWidth;
            }

            // This reduces to lastDot's x scale times totalDots / newDotsNumber; for example, 10
            // dots at scale 1 grown to 20 gives a scale of 0.5.
            float scale = (totalBarWidth / (newDotsNumber) * lastDot.localScale.x) / (totalBarWidth / totalDots);

            for (int i = 0; i < dots.Length; ++i)
            {
                dots[i].localScale = new Vector3(scale, dots[i].localScale.y, dots[i].localScale.z);
                // Every dot is laid out from barStartX at a step of scale * dotStartWidth, sharing
                // the last dot's y and z.
                dots[i].localPosition = new Vector3(barStartX + i * (scale * dotStartWidth), lastDot.localPosition.y, lastDot.localPosition.z);
            }

            for (int i = 0; i < cloneNums; ++i)
            {
                Transform aux = (Transform)GameObject.Instantiate(lastDot);
                aux.name = "Dot" + (totalDots + i);
                // lastDot has already been moved by the loop above, so each clone continues the
                // row one step further.
                float x = lastDot.localPosition.x + ((i + 1) * (scale * dotStartWidth));
                aux.parent = dotsParent;
                aux.localScale = lastDot.localScale;
                aux.localPosition = new Vector3(x, lastDot.localPosition.y, lastDot.localPosition.z);

                // The array grows by one slot for each clone.
                System.Array.Resize(ref dots, totalDots + i + 1);
                dots[totalDots + i] = aux;
            }
        }

        totalDots = newDotsNumber;
    }
}

/*
 * Fills one daily-quest row from a QuestStep. m_bAnimationShown records whether the check tick has
 * already animated for a completed step. The tick animation and a delayed sound therefore play
 * only on the first Setup that sees the step completed. Later Setup calls, and re-enabling the
 * row, show the tick at its final frame. An incomplete step clears the flag, so a later completion
 * animates again.
 */
using System.Collections;
using UnityEngine;

public class UIDailyQuestItem : MonoBehaviour 
{
    bool m_bAnimationShown = false;

    public static int GetBehaviourID()
	{
		return  -644168149;
	}

    public void Setup(QuestStep pStep)
    {
        transform.Find("Title/tfTitle").GetComponent<UITextField>().text = pStep.StepName;
        transform.Find("tfDescription").GetComponent<UITextField>().text = pStep.StepDescription;

        if (pStep.IsCompleted)
        {
            if (m_bAnimationShown == false)
            {
                m_bAnimationShown = true;

                transform.Find("Check").gameObject.SetActive(false);
                transform.Find("Check").gameObject.SetActive(true);

                StartCoroutine(OnCheckSoundDelayed());

                transform.Find("Check").gameObject.GetComponent<Animation>().Play();
            }

            SetCompleted();
        }
        else
        {
            // Clearing the flag here lets the tick animate again if this row is later set up with
            // a completed step.
            m_bAnimationShown = false;

            transform.Find("tfStatus").gameObject.SetActive(true);
            transform.Find("tfStatus").GetComponent<UITextField>().text = pStep.GetStatusStripped();
            transform.Find("Check").gameObject.SetActive(false);
        }
    }

    private IEnumerator OnCheckSoundDelayed()
    {
        // WaitForSeconds uses scaled time, so the sound is delayed 0.55 s of game time after the
        // tick starts.
        yield return new WaitForSeconds(0.55f);
        GameAudioManager.Instance.PlaySound("Interface/get_xp");
    }

    void OnEnable()
    {
        Animation anim = transform.Find("Check").gameObject.GetComponent<Animation>();
        if (m_bAnimationShown)
        {
            // The clip jumps to its end and is sampled, so re-enabling the row shows the finished
            // tick instead of replaying it.
            anim["DailyQuestTick@"].time = anim["DailyQuestTick@"].length;
            anim.Sample();
            anim.Play();
        }
    }

    void OnDisable()
    {
        if (WorldGame.Instance != null)
        {
            // Disabling this row turns the HUD run button back on whenever a world game exists.
            WorldGame.Instance.HUD.RunButton.gameObject.SetActive(true);
        }
    }

    public void SetCompleted()
    {
        transform.Find("Check").gameObject.SetActive(true);
        transform.Find("tfStatus").gameObject.SetActive(false);
    }
}

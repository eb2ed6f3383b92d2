/*
 * Help notice that, once its condition holds, counts time during open-world play with camera input
 * enabled and shows itself after Timeout.
 */
using UnityEngine;

public sealed class MasterCartographerHelpNotice : HelpNotice
{
	public Quest ShowInQuest;
    public float Timeout;
    /// <summary>
    /// Zero means idle and polling; a positive value means the countdown has started and is
    /// accumulating elapsed time.
    /// </summary>
    private float m_fStartTime;
    private float m_fCheckTime;

    public override bool Condition()
    {
        bool showNotice = false && QuestManager.Instance.IsActive(this.ShowInQuest);
        if (!showNotice)
        {
            this.m_fStartTime = 0.0f;
        }
        else
        {
            // The countdown starts at 1, so with Timeout 5 the notice appears after about 4 more
            // seconds.
            this.m_fStartTime = 1.0f;
        }
        
		return showNotice;
    }

    // Update is called once per frame
    private void Update()
    {
        if (GameplaysManager.Instance.currentGameplayType != GameplaysManager.GameplayTypes.OpenWorld)
        {
            return;
        }
        if (!WorldGame.Instance.Cam.InputEnabled)
        {
            return;
        }
        if (this.m_fStartTime <= 0.0f)
        {
            this.m_fCheckTime += TimeManager.deltaTime;
            // The condition is re-checked about once per second rather than every frame.
            if (this.m_fCheckTime >= 1.0f)
            {
                this.m_fCheckTime = 0.0f;
                this.Condition();
                return;
            }
        }
        else
        {
            this.m_fStartTime += TimeManager.deltaTime;
            if (this.m_fStartTime >= this.Timeout)
            {
                this.ShowNotice();
            }
        }
    }
}

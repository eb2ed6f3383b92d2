/*
 * Runs the buttons for the platforms minigame. Each switch press plays a sound from the "mech"
 * range, disables all four buttons and forwards the hit to the minigame. EnableButtons turns the
 * buttons back on unless the minigame reports it is complete. Exit re-enables the buttons and then
 * ends the minigame with false.
 */
using UnityEngine;

public class UIEposMinigamePlatformsHUD : MonoBehaviour
{
    public UIButton SwitchButton_1;
    public UIButton SwitchButton_2;
    public UIButton SwitchButton_3;
    public UIButton ExitButton;

    public EposMinigame_Platforms EposMinigame;



    public static int GetBehaviourID()
    {
        return 535412873;
    }

    void DisableButtons()
    {
        SwitchButton_1.State = UIButton.StateType.Disabled;
        SwitchButton_2.State = UIButton.StateType.Disabled;
        SwitchButton_3.State = UIButton.StateType.Disabled;

        ExitButton.State = UIButton.StateType.Disabled;
    }

    void EnableButtons()
    {
        // Once the minigame is complete, the buttons stay disabled.
        if (EposMinigame.CheckIfComplete() == true)
        {
            return;
        }

        SwitchButton_1.State = UIButton.StateType.Idle;
        SwitchButton_2.State = UIButton.StateType.Idle;
        SwitchButton_3.State = UIButton.StateType.Idle;

        ExitButton.State = UIButton.StateType.Idle;
    }

    void OnExitClick(UIButton pButton)
    {
        EnableButtons();
        EposMinigame.EndMinigame(false);
    }


    void OnSwitchClick_1(UIButton pButton)
    {
        GameAudioManager.Instance.PlaySoundRange("mech", 3);
        
        // The buttons are disabled before the hit is forwarded, blocking further presses until
        // EnableButtons runs; in this class EnableButtons is called only from OnExitClick.
        DisableButtons();
        EposMinigame.OnSwitchHit_1();
    }

    void OnSwitchClick_2(UIButton pButton)
    {
        GameAudioManager.Instance.PlaySoundRange("mech", 3);
        
        DisableButtons();
        EposMinigame.OnSwitchHit_2();
    }

    void OnSwitchClick_3(UIButton pButton)
    {
        GameAudioManager.Instance.PlaySoundRange("mech", 3);
        
        DisableButtons();
        EposMinigame.OnSwitchHit_3();
    }
}

/*
 * Passes animation events to the player controller. Each public method takes no arguments and
 * calls the PlayerController_CS method of the same name with "Event" added. This lets animation
 * clips, which call methods by name, reach the controller without knowing it. Start and Update are
 * empty.
 */
using UnityEngine;

/// <summary>
///  The PlayerAnimationEvent_CS class fires player events after an animation has been done. 
/// </summary>
public class PlayerAnimationEvent_CS : MonoBehaviour {
    /// <summary>
    /// Must be assigned in the Inspector, because every forwarding method uses it without a null
    /// check.
    /// </summary>
    public PlayerController_CS playerController;

    void Start () {
		
	}
	
	void Update () {
		
	}

    /// <summary>
    /// The method names here must match the function names typed into the animation events, or the
    /// events find no receiver.
    /// </summary>
    public void BurpEnd()
    {
        playerController.BurpEndEvent();
    }

    public void AttackEnd()
    {
        playerController.AttackEndEvent();
    }

    public void SwitchEnd()
    {
        playerController.SwitchEndEvent();
    }

    public void SwitchSkinStartStart()
    {
        playerController.SwitchSkinStartStartEvent();
    }

    public void SwitchSkinStartEnd()
    {
        playerController.SwitchSkinStartEndEvent();
    }

    public void SwitchSkinEndStart()
    {
        playerController.SwitchSkinEndStartEvent();
    }

    public void SwitchSkinEndEnd()
    {
        playerController.SwitchSkinEndEndEvent();
    }

    public void DeathStart()
    {
        playerController.DeathStartEvent();
    }

    public void DeathWaterStart()
    {
        playerController.DeathWaterStartEvent();
    }

    public void DeathEnd()
    {
        playerController.DeathEndEvent();
    }

    public void StunnedStart()
    {
        playerController.StunnedStartEvent();
    }

    public void StunnedEnd()
    {
        playerController.StunnedEndEvent();
    }

    public void PetrifyAnimationEnd()
    {
        playerController.PetrifyAnimationEndEvent();
    }

    public void PetrifyDustAnimationStart()
    {
        playerController.PetrifyDustAnimationStartEvent();
    }

    public void PetrifyDustAnimationEnd()
    {
        playerController.PetrifyDustAnimationEndEvent();
    }

    public void PetrifyAnimationEndEnd()
    {
        playerController.PetrifyAnimationEndEndEvent();
    }
}

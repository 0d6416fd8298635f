/*
 * Drives the player's look through four Animators that get the same parameters: color,
 * black-and-white, and the left and right W2 variants. State is read back only from the color
 * animator. Most actions come as a Start/Stop pair guarded by GetKey, so a caller can call them
 * every frame while a sound event goes to SoundManager_CS only when the key changes. Skin and
 * facing are applied by turning sprites on or off and flipping them, using the stored
 * directionRight and selectedSkin. Update runs a hit-flash loop that swaps a flash material in and
 * out with timed Invoke calls while the flashing flag is set.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
///  The PlayerAnimator_CS class manage the character animation set through key flags,
///  it also manage the character FX.
/// </summary>
public class PlayerAnimator_CS : MonoBehaviour {
    public Animator playerAnimatorColor;
    public Animator playerAnimatorBw;
    public Animator player_W2_L_Animator;
    public Animator player_W2_R_Animator;
    public SpriteRenderer playerSpriteColor;
    public SpriteRenderer playerSpriteBw;
    public SpriteRenderer playerSprite_W2_L_Color;
    public SpriteRenderer playerSprite_W2_R_Color;
    public SpriteRenderer dustSprite;
    public SpriteRenderer petrifyDustSprite;
    public Animator petrifyDustAnimator;
    private bool isColor = true;
    private bool directionRight = true;
    public Material playerFlashMaterial;
    /// <summary>
    /// Captured from the color sprite in Start, and used both to restore all four renderers and to
    /// tell whether the flash material is showing.
    /// </summary>
    Material playerDefaultMaterial;

    /// <summary>
    /// 1 or 2; when it is 2, direction changes swap the W2 sprites instead of flipping.
    /// </summary>
    private int selectedSkin = 1;

    private bool flashing = false;
    /// <summary>
    /// canFlash blocks a new white frame until ResetCanFlash runs, which spaces the flashes apart.
    /// </summary>
    bool canFlash = true;
    float flashingCounter = 0f;
    float flashingCounterWithe = 0f;

    private string soundJumpEnd = "Player_movement_jump_end";
    private string soundJump = "Player_movement_jump";
    private string soundIdle = "Player_movement_idle";
    private string soundWalk = "Player_movement_walk";
    private string soundRun = "Player_movement_run";
    private string soundLadder = "Player_movement_ladder";
    private string soundLadderStop = "Player_movement_ladder_stop";
    private string soundFalling = "Player_movement_falling";
    private string soundBurp = "Player_movement_burp";
    private string soundBurpArea = "Player_movement_burp_area";
    private string soundSwitchSkin = "Player_movement_switch_skin";
    private string soundSwitchDimension = "Player_movement_switch_dimension";
    private string soundPush = "Player_movement_push";
    private string soundPushStop = "Player_movement_push_stop";
    private string soundFallGround = "Player_movement_fall_ground";
    private string soundDeath = "Player_movement_death";
    private string soundDeathWater = "Player_movement_death_water";
    private string soundAttackSword = "Player_movement_attack_sword";
    private string soundPetrify = "Player_movement_petrify";
    private string soundStunned = "Player_movement_stunned";
    private string soundPetrifyFallGround = "Player_movement_petrify_fall_ground";
    private string soundLowOxygen = "Player_movement_low_oxygen";
    private string soundEndVortex = "Play_fx_end_vortex_take";
    private string soundSlipperOnIceStart = "Player_slipper_on_ice_start";
    private string soundSlipperOnIceEnd = "Player_slipper_on_ice_end";

	void Start () {
        playerDefaultMaterial = playerSpriteColor.material;

        SoundManager_CS.Instance.PostEvent(soundIdle, gameObject);
    }
	
	void Update () {
        // One flash cycle is 0.1 s white, then at least 0.2 s default before canFlash is set
        // again, so about one flash every 0.3 s. When flashing is off, SetSpriteDefault runs every
        // frame but does nothing once the default material is back.
        if (flashing)
        {
            if (canFlash)
            {
                SetSpriteWhite();
            }
        }
        else
        {
            SetSpriteDefault();
        }
    }

    public void SetSkin(int skinIndex)
    {
        // Any index other than 2 falls back to skin 1.
        switch (skinIndex)
        {
            case 1:
                SetSkin_1();
                break;
            case 2:
                SetSkin_2();
                break;
            default:
                SetSkin_1();
                break;
        }
    }

    /// <summary>
    /// Changes the player sprite to the SP sprite.
    /// </summary>
    private void SetSkin_1()
    {
        selectedSkin = 1;
        // Hides both W2 sprites, shows the color sprite and reapplies the stored facing through
        // flipX.
        playerSprite_W2_L_Color.enabled = false;
        playerSprite_W2_R_Color.enabled = false;
        playerSpriteColor.enabled = true;

        if (directionRight)
        {
            playerSpriteColor.flipX = false;
            playerSpriteBw.flipX = false;
        }
        else
        {
            playerSpriteColor.flipX = true;
            playerSpriteBw.flipX = true;
        }
    }

    /// <summary>
    /// Changes the player sprite to the W2 sprites.
    /// </summary>
    private void SetSkin_2()
    {
        selectedSkin = 2;
        // The W2 skin uses separate left and right sprites instead of flipping, so the color
        // sprite is hidden and its flip is cleared.
        playerSpriteColor.enabled = false;
        playerSpriteColor.flipX = false;

        if (directionRight)
        {
            playerSprite_W2_L_Color.enabled = false;
            playerSprite_W2_R_Color.enabled = true;
        }
        else
        {
            playerSprite_W2_L_Color.enabled = true;
            playerSprite_W2_R_Color.enabled = false;
        }
    }

    private void SetSpriteWhite()
    {
        // The IsInvoking check stops a second restore from being scheduled while one is pending.
        if (playerSpriteColor.sharedMaterial != playerFlashMaterial && !IsInvoking("SetSpriteDefault"))
        {
            canFlash = false;
            playerSpriteColor.material = playerFlashMaterial;
            playerSpriteBw.material = playerFlashMaterial;
            playerSprite_W2_L_Color.material = playerFlashMaterial;
            playerSprite_W2_R_Color.material = playerFlashMaterial;
            Invoke("SetSpriteDefault", 0.1f);
        }
    }

    private void SetSpriteDefault()
    {
        // Schedules ResetCanFlash only when it actually swaps the material back, so each white
        // frame earns exactly one re-arm.
        if (playerSpriteColor.sharedMaterial != playerDefaultMaterial)
        {
            playerSpriteColor.material = playerDefaultMaterial;
            playerSpriteBw.material = playerDefaultMaterial;
            playerSprite_W2_L_Color.material = playerDefaultMaterial;
            playerSprite_W2_R_Color.material = playerDefaultMaterial;
            Invoke("ResetCanFlash", 0.2f);
        }
    }

    private void ResetCanFlash()
    {
        canFlash = true;
    }

    public void SetStart()
    {
        // Clears checkpoint on the color animator only.
        playerAnimatorColor.SetBool("checkpoint", false);
    }

    /// <summary>
    /// Set the false of all animation keys.
    /// </summary>
    public void StopAll()
    {
        // Clears only these four keys, each posting the idle sound if it was set; push, burp,
        // attack and the other keys are left as they are.
        JumpStop();
        RunStop();
        FallStop();
        WalkStop();
    }

    /// <summary>
    /// Change to ladder animation key.
    /// </summary>
    public void SetLadder()
    {
        if (!GetKey("ladder"))
        {
            // Movement keys are cleared first so they don't compete with the ladder state in the
            // animators.
            StopAll();
            SetKey("ladder", true);
        }
    }

    /// <summary>
    /// Change the speed of the ladder animation.
    /// </summary>
    /// <param name="isMoving">If true then increase the animation speed.</param>
    public void SetLadderMove(bool isMoving)
    {
        // Unlike the key setters, this has no change guard, so every call posts a sound event.
        if (isMoving)
        {
            SetKeyFloat("ladderSpeed", 1f);
            SoundManager_CS.Instance.PostEvent(soundLadder, gameObject);
        } 
        else
        {
            SetKeyFloat("ladderSpeed", 0f);
            SoundManager_CS.Instance.PostEvent(soundLadderStop, gameObject);
        }
    }

    /// <summary>
    /// Change to idle animation key.
    /// </summary>
    public void SetLadderStop()
    {
        if (GetKey("ladder"))
        {
            SetKey("ladder", false);
            SoundManager_CS.Instance.PostEvent(soundIdle, gameObject);
        }
    }

    private void SetKeyFloat(string aKey, float aValue)
    {
        // Float parameters go to all four animators, like the bools in SetKey.
        playerAnimatorColor.SetFloat(aKey, aValue);
        playerAnimatorBw.SetFloat(aKey, aValue);
        player_W2_L_Animator.SetFloat(aKey, aValue);
        player_W2_R_Animator.SetFloat(aKey, aValue);
    }

    /// <summary>
    /// Change to left direction FX key.
    /// </summary>
    public void DirectionLeft()
    {
        // The dust sprite is flipped with the body so the walk dust trails on the correct side.
        playerSpriteColor.flipX = true;
        playerSpriteBw.flipX = true;
        dustSprite.flipX = true;
        // Stored so a later SetSkin call can apply the current facing.
        directionRight = false;

        // W2 sprites are never flipped; facing is shown by turning on the left or the right
        // sprite.
        if(selectedSkin == 2)
        {
            playerSprite_W2_L_Color.enabled = true;
            playerSprite_W2_R_Color.enabled = false;
        }
    }

    /// <summary>
    /// Change to right direction FX key.
    /// </summary>
    public void DirectionRight()
    {
        playerSpriteColor.flipX = false;
        playerSpriteBw.flipX = false;
        dustSprite.flipX = false;
        directionRight = true;

        if (selectedSkin == 2)
        {
            playerSprite_W2_L_Color.enabled = false;
            playerSprite_W2_R_Color.enabled = true;
        }
    }

    /// <summary>
    /// Change to jump animation key.
    /// </summary>
    public void Jump()
    {
        // The guard makes repeated calls a no-op, so the jump sound plays once per takeoff.
        if (!GetKey("jump"))
        {
            SetKey("jump", true);
            SoundManager_CS.Instance.PostEvent(soundJump, gameObject);
        }
    }

    /// <summary>
    /// Change to idle animation key.
    /// </summary>
    public void JumpStop()
    {
        if (GetKey("jump"))
        {
            SetKey("jump", false);
            SoundManager_CS.Instance.PostEvent(soundIdle, gameObject);
        }
    }

    /// <summary>
    /// Play low oxygen sound event.
    /// </summary>
    public void LowAir()
    {
        SoundManager_CS.Instance.PostEvent(soundLowOxygen, gameObject);
    }

    /// <summary>
    /// Change to walk animation key.
    /// </summary>
    public void Walk()
    {
        if (!GetKey("walk"))
        {
            SetKey("walk", true);
            // The dust fades in and out together with the walk key.
            WalkDustOn();

            SoundManager_CS.Instance.PostEvent(soundWalk, gameObject); 
        }
    }

    /// <summary>
    /// Change to idle animation key.
    /// </summary>
    public void WalkStop()
    {
        if (GetKey("walk"))
        {
            SetKey("walk", false);
            WalkDustOff();

            SoundManager_CS.Instance.PostEvent(soundIdle, gameObject);
        }
    }

    /// <summary>
    /// Change to walk dust animation key.
    /// </summary>
    public void WalkDustOn()
    {
        // The fade takes 0.2 s either way, so quick walk/stop changes blend instead of popping.
        dustSprite.DOFade(1f, 0.2f);
    }

    /// <summary>
    /// Remove walk dust animation key.
    /// </summary>
    public void WalkDustOff()
    {
        dustSprite.DOFade(0f, 0.2f);
    }

    /// <summary>
    /// Change to push animation key.
    /// </summary>
    public void Push()
    {
        if (!GetKey("push"))
        {
            SetKey("push", true);

            SoundManager_CS.Instance.PostEvent(soundPush, gameObject);
        }
    }

    /// <summary>
    /// Change to idle animation key.
    /// </summary>
    public void PushStop()
    {
        if (GetKey("push"))
        {
            SetKey("push", false);

            SoundManager_CS.Instance.PostEvent(soundIdle, gameObject);
        }
    }

    /// <summary>
    /// Change to run animation key.
    /// </summary>
    public void Run()
    {
        if (!GetKey("run"))
        {
            SetKey("run", true);
            
            SoundManager_CS.Instance.PostEvent(soundRun, gameObject);
        }
    }

    /// <summary>
    /// Change to idle animation key.
    /// </summary>
    public void RunStop()
    {
        if (GetKey("run"))
        {
            SetKey("run", false);
            
            SoundManager_CS.Instance.PostEvent(soundIdle, gameObject);
        }
    }

    /// <summary>
    /// Change to fall animation key.
    /// </summary>
    public void Fall()
    {
        if (!GetKey("fall"))
        {
            SetKey("fall", true);

            SoundManager_CS.Instance.PostEvent(soundFalling, gameObject);
        }
    }

    /// <summary>
    /// Play fall ground sound event.
    /// </summary>
    public void FallGround()
    {
        // Accepts fallGround already being set, so repeated calls while it is on post the landing
        // sound again; fall is cleared first so the two don't overlap.
        if(GetKey("fall") || GetKey("fallGround"))
        {
            SetKey("fall", false);
            SetKey("fallGround", true);

            SoundManager_CS.Instance.PostEvent(soundFallGround, gameObject);
        }
    }

    /// <summary>
    /// Play fall ground sound event.
    /// </summary>
    public void Grounded()
    {
        // Posts the landing sound without touching any animator key.
        SoundManager_CS.Instance.PostEvent(soundFallGround, gameObject);
    }

    /// <summary>
    /// Change to idle animation key.
    /// </summary>
    public void FallStop()
    {
        if (GetKey("fall"))
        {
            SetKey("fall", false);

            SoundManager_CS.Instance.PostEvent(soundIdle, gameObject);
        }
    }

    /// <summary>
    /// Change to switchSkinStart animation key.
    /// </summary>
    public void SwitchSkinStart()
    {
        if (!GetKey("switchSkinStart"))
        {
            SetKey("switchSkinStart", true);

            SoundManager_CS.Instance.PostEvent(soundSwitchSkin, gameObject);
        }
    }

    /// <summary>
    /// Remove switchSkinStart idle animation key.
    /// </summary>
    public void SwitchSkinStartStop()
    {
        if (GetKey("switchSkinStart"))
        {
            SetKey("switchSkinStart", false);

            SoundManager_CS.Instance.PostEvent(soundIdle, gameObject);
        }
    }

    /// <summary>
    /// Change to switchSkinEnd animation key.
    /// </summary>
    public void SwitchSkinEnd()
    {
        if (!GetKey("switchSkinEnd"))
        {
            // Unlike SwitchSkinStart, this posts no sound.
            SetKey("switchSkinEnd", true);
        }
    }

    /// <summary>
    /// Remove switchSkinEnd animation key.
    /// </summary>
    public void SwitchSkinEndStop()
    {
        if (GetKey("switchSkinEnd"))
        {
            SetKey("switchSkinEnd", false);

            SoundManager_CS.Instance.PostEvent(soundIdle, gameObject);
        }
    }
    
    /// <summary>
    /// Change to death animation key.
    /// </summary>
    public void Death()
    {
        if (!GetKey("death"))
        {
            // Movement keys are cleared first so the death state is not mixed with running or
            // jumping.
            StopAll();

            SetKey("death", true);

            SoundManager_CS.Instance.PostEvent(soundDeath, gameObject);
        }
    }
    
    /// <summary>
    /// Change to deathWater animation key.
    /// </summary>
    public void DeathWater()
    {
        if (!GetKey("deathWater"))
        {
            StopAll();

            SetKey("deathWater", true);

            SoundManager_CS.Instance.PostEvent(soundDeathWater, gameObject);
        }
    }
    
    /// <summary>
    /// Remove death animation key.
    /// </summary>
    public void DeathReset()
    {
        if (GetKey("death"))
        {
            // Clears the key without an idle sound, unlike the other stop methods.
            SetKey("death", false);
        }
    }
    
    /// <summary>
    /// Remove deathWater animation key.
    /// </summary>
    public void DeathWaterReset()
    {
        if (GetKey("deathWater"))
        {
            SetKey("deathWater", false);
        }
    }

    /// <summary>
    /// Change to burp animation key.
    /// </summary>
    public void Burp()
    {
        if (!GetKey("burp"))
        {
            SetKey("burp", true);

            SoundManager_CS.Instance.PostEvent(soundBurp, gameObject);
        }
    }

    /// <summary>
    /// Change to burp area animation key.
    /// </summary>
    public void BurpArea()
    {
        // Shares the burp key with Burp and differs only in its sound, so StopBurp ends either
        // one.
        if (!GetKey("burp"))
        {
            SetKey("burp", true);

            SoundManager_CS.Instance.PostEvent(soundBurpArea, gameObject);
        }
    }

    /// <summary>
    /// Change to idle animation key.
    /// </summary>
    public void StopBurp()
    {
        if (GetKey("burp"))
        {
            SetKey("burp", false);

            SoundManager_CS.Instance.PostEvent(soundIdle, gameObject);
        }
    }

    /// <summary>
    /// Change to attack animation key.
    /// </summary>
    public void Attack()
    {
        if (!GetKey("attack"))
        {
            SetKey("attack", true);

            SoundManager_CS.Instance.PostEvent(soundAttackSword, gameObject);
        }
    }

    /// <summary>
    /// Change to idle animation key.
    /// </summary>
    public void StopAttack()
    {
        if (GetKey("attack"))
        {
            SetKey("attack", false);

            SoundManager_CS.Instance.PostEvent(soundIdle, gameObject);
        }
    }

    /// <summary>
    /// Change to petrify animation key.
    /// </summary>
    public void Petrify()
    {
        if (!GetKey("petrify"))
        {
            // Movement keys are cleared before the petrify state, as in Death.
            StopAll();

            SetKey("petrify", true);

            SoundManager_CS.Instance.PostEvent(soundPetrify, gameObject);
        }
    }

    /// <summary>
    /// Play petrifyFall sound event.
    /// </summary>
    public void PetrifyFallGround()
    {
        // Same sound as PetrifyDust, without changing the dust animator.
        SoundManager_CS.Instance.PostEvent(soundPetrifyFallGround, gameObject);
    }

    /// <summary>
    /// Change to idle animation key.
    /// </summary>
    public void StopPetrify()
    {
        if (GetKey("petrify"))
        {
            SetKey("petrify", false);

            SoundManager_CS.Instance.PostEvent(soundIdle, gameObject);
        }
    }

    /// <summary>
    /// Change to stunned animation key.
    /// </summary>
    public void StartStunned()
    {
        if (!GetKey("stunned"))
        {
            SetKey("stunned", true);

            SoundManager_CS.Instance.PostEvent(soundStunned, gameObject);
        }
    }

    /// <summary>
    /// Change to idle animation key.
    /// </summary>
    public void StopStunned()
    {
        if (GetKey("stunned"))
        {
            SetKey("stunned", false);

            SoundManager_CS.Instance.PostEvent(soundIdle, gameObject);
        }
    }

    private void SetKey(string aKey, bool aValue)
    {
		// Every bool key is written to all four animators so any visible skin shows the same
		// state.
		playerAnimatorColor.SetBool(aKey, aValue);
        playerAnimatorBw.SetBool(aKey, aValue);

        player_W2_L_Animator.SetBool(aKey, aValue);
        player_W2_R_Animator.SetBool(aKey, aValue);
	}

    private bool GetKey(string aKey)
    {
        // Reads only the color animator, so a key set directly on one of the other animators is
        // not seen by the guards.
        return playerAnimatorColor.GetBool(aKey);
    }

    public void SetColor()
    {
        isColor = true;
    }

    public void SetBw()
    {
        isColor = false;
    }

    public void SwitchColor()
    {
        if (!playerAnimatorColor.GetBool("switchColor"))
        {
            // The dimension-switch keys go only to the color and black-and-white animators, not to
            // the W2 ones.
            playerAnimatorColor.SetBool("switchColor", true);

            playerAnimatorBw.SetBool("switchColor", true);
            
            SoundManager_CS.Instance.PostEvent(soundSwitchDimension, gameObject);
        }
    }

    public void SwitchBw()
    {
        if (!playerAnimatorColor.GetBool("switchBw"))
        {
            playerAnimatorColor.SetBool("switchBw", true);

            playerAnimatorBw.SetBool("switchBw", true);

            SoundManager_CS.Instance.PostEvent(soundSwitchDimension, gameObject);
        }
    }

    public void SwitchEnd()
    {
        // Clears both switch keys on both animators, whichever one started the switch.
        if (playerAnimatorColor.GetBool("switchColor") || playerAnimatorColor.GetBool("switchBw"))
        {
            playerAnimatorColor.SetBool("switchColor", false);

            playerAnimatorBw.SetBool("switchColor", false);

            playerAnimatorColor.SetBool("switchBw", false);

            playerAnimatorBw.SetBool("switchBw", false);

            SoundManager_CS.Instance.PostEvent(soundIdle, gameObject);
        }
    }

    /// <summary>
    /// Change to the walkTired animation key.
    /// </summary>
    public void WalkTired()
    {
        if (!playerAnimatorColor.GetBool("walkTired"))
        {
            // Set on the color animator only; there is no start sound, but WalkTiredStop posts the
            // idle sound.
            playerAnimatorColor.SetBool("walkTired", true);
        }
    }

    /// <summary>
    /// Remove the walkTired animation key. 
    /// </summary>
    public void WalkTiredStop()
    {
        if (playerAnimatorColor.GetBool("walkTired"))
        {
            playerAnimatorColor.SetBool("walkTired", false);
            SoundManager_CS.Instance.PostEvent(soundIdle, gameObject);
        }
    }
    
    /// <summary>
    /// Change to the petrifyDust animation key.
    /// </summary>
    public void PetrifyDust()
    {
        if (!petrifyDustAnimator.GetBool("petrified"))
        {
            // A 0.01 s fade shows the dust almost at once, and the separate petrifyDustAnimator
            // holds its own petrified key.
            petrifyDustSprite.DOFade(1f, 0.01f);

            petrifyDustAnimator.SetBool("petrified", true);

            SoundManager_CS.Instance.PostEvent(soundPetrifyFallGround, gameObject);
        }
    }

    /// <summary>
    /// Remove the petrifyDust animation key. 
    /// </summary>
    public void PetrifyDustEnd()
    {
        if (petrifyDustAnimator.GetBool("petrified"))
        {
            petrifyDustSprite.DOFade(0f, 0.01f);

            petrifyDustAnimator.SetBool("petrified", false);

            SoundManager_CS.Instance.PostEvent(soundIdle, gameObject);
        }
    }

    public void SlipperOnIceStart()
    {
        SoundManager_CS.Instance.PostEvent(soundSlipperOnIceStart, gameObject);
    }

    public void SlipperOnIceEnd()
    {
        SoundManager_CS.Instance.PostEvent(soundSlipperOnIceEnd, gameObject);
    }

    public bool IsIdle()
    {
        bool isIdle = false;

        // Walking, running, pushing and the other keys still count as idle here; only jump, fall
        // or death on the color animator make this false.
        if (playerAnimatorColor.GetBool("jump") || playerAnimatorColor.GetBool("fall") || playerAnimatorColor.GetBool("death"))
        {
            isIdle = false;
        }
        else
        {
            isIdle = true;
        }

        return isIdle;
    }

    public void DamageArea(bool inDamageArea)
    {
        // DamageArea, Immortality and StopFlash all write the same flag, so the last call wins;
        // leaving a damage area stops the flash even while immortality is on.
        flashing = inDamageArea;
    }

    public void Immortality(bool immortality)
    {
        flashing = immortality;
    }

    public void StopFlash()
    {
        flashing = false;
    }
}

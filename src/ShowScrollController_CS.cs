/*
 * Runs a wrapping carousel of shows. Each item sits on the targets slot given by its index minus
 * the selected index, wrapped into 0..items.Length-1, so slot 0 always holds the selected show.
 * Horizontal input from a Rewired player rotates the carousel one step per push and, while held,
 * repeats first after a long delay and then at a faster rate. Each step tweens the items with
 * DOTween, crossfades the preview, text and title through Fader, and updates homeControl and
 * player. Jump opens the shop for the last item or the episode list for any other, and Power1 or
 * Start backs out or loads the start scene.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Rewired;

public class ShowScrollController_CS : MonoBehaviour
{
	/// <summary>
	/// An item's index is what selectedShow refers to, and the last index is treated as the shop.
	/// </summary>
	public ShowItem_CS[] items;
	/// <summary>
	/// previews, texts and titles are indexed by show number alongside items and are faded
	/// together.
	/// </summary>
	public GameObject[] previews;
	public GameObject shopParent;
	public GameObject[] texts;
	public GameObject[] titles;
	public HomeController_CS homeControl;
	public EpisodeScrollController_CS episodeController;
	public ShopController_CS shop;
	public HomePlayer_CS player;
	/// <summary>
	/// Index into items of the show in slot 0; the wrap checks after every step keep it in
	/// 0..items.Length-1.
	/// </summary>
	private int selectedShow;
	public GameObject arrows;
	/// <summary>
	/// Idle time that gates both a fresh step and Jump. It resets when a step starts and only grows
	/// while no push is being held as a step.
	/// </summary>
	private float timeSinceLastInput;
	/// <summary>
	/// How long the stick has been held since the last step, compared against the long delay and
	/// then the short delay.
	/// </summary>
	private float timeElapsed;
	/// <summary>
	/// Set when a push makes its first step and cleared only when the stick returns inside the dead
	/// zone, so one push gives one immediate step.
	/// </summary>
	private bool buttonPressed;
	/// <summary>
	/// False until the first auto-repeat fires; from then on, repeats wait shortTimeLapseMove
	/// instead of timeLapseMove.
	/// </summary>
	private bool isShortMove;
	/// <summary>
	/// True while a show is entered; this blocks rotation and Jump until back input clears it.
	/// </summary>
	private bool selected;
	/// <summary>
	/// Set only by PlayerWalkVortex and cleared nowhere in this class; once set, Jump and back
	/// input are ignored.
	/// </summary>
	private bool enteringLevel;
    /// <summary>
    /// Indexed by slot. The last and second-to-last entries also serve as the wrap-around and
    /// set-aside positions.
    /// </summary>
    public RectTransform[] targets;
    private Player input;
    private Vector3 moveVector;
    public int playerId;

    /// <summary>
    /// Every threshold is scaled by 1.05, so the default 1.4 makes the first repeat wait 1.47 s of
    /// holding.
    /// </summary>
    public float timeLapseMove = 1.4f;
    /// <summary>
    /// With the default 0.2, a held stick steps every 0.21 s after the first repeat, repeat tweens
    /// last 0.2 s and fades last 0.18 s.
    /// </summary>
    public float shortTimeLapseMove = 0.2f;
    /// <summary>
    /// Sets the tween time of a fresh step and the idle time needed before the next step or Jump:
    /// 0.315 s at the default.
    /// </summary>
    public float stopInputTime = 0.3f;

    string soundSelect = "Play_fx_home_select";
    string soundConfirm = "Play_fx_home_confirm";
    string soundBack = "Play_fx_home_back";
    string soundLogo = "Play_fx_home_logo";
    private bool logoPlayFlag;
	// Use this for initialization
    void Awake() {
        // Get the Rewired Player object for this player
        input = ReInput.players.GetPlayer(playerId);
    }
	void Start ()
	{
		// The carousel opens on the show played last.
		int lastSelected = GameController_CS.Instance.getLastPlayedShow();
        // Starts just below the 1.05-scaled threshold, so input is accepted after about 0.015 s
        // more.
        timeSinceLastInput = stopInputTime;
        selectedShow = lastSelected;
        // The last item triggers walkForwardDoc and every other item WalkBackwardsDoc; each step
        // makes the same choice again.
        if (selectedShow == items.Length - 1)
        {
            player.walkForwardDoc();
        }
        else
        {
            player.WalkBackwardsDoc();
        }

        homeControl.setSelectedShow(selectedShow);
        for (int i = 0; i < items.Length; i++)
		{
			// With four items and lastSelected 1, items 0..3 land on slots 3, 0, 1, 2. The two
			// checks are enough because i - lastSelected stays within -(n-1)..n-1.
			int p = i - lastSelected;
			if (p < 0)
			{
				p += items.Length;
			}

			if (p > (items.Length - 1))
			{
				p -= items.Length;
			}

			items[i].GetComponent<RectTransform>().anchoredPosition = targets[p].GetComponent<RectTransform>().anchoredPosition;

			if (i != selectedShow)
			{
				items[i].setSelected (false);
			}
			else
			{
				items[i].setSelected (true);
			}
		}

		// Only the selected show's preview, text and title are made opaque here, with the title in
		// red 235,33,46.
		previews [selectedShow].GetComponent<Image> ().color = new Color32 (255,255,255,255);
		texts [selectedShow].GetComponent<Text> ().color = new Color32 (255,255,255,255);
		titles [selectedShow].GetComponent<Text> ().color = new Color32 (235,33,46,255);
	}
	
	// Update is called once per frame
	void Update ()
	{
        // A value beyond ±0.2 counts as a push; anything inside that band counts as released.
        moveVector.x = input.GetAxis("Move Horizontal");

        // Jump enters the selected show only after enough idle time, when no show is entered and
        // no level is being entered. Every other item is moved aside first.
        if ( input.GetButtonDown("Jump") && !enteringLevel && timeSinceLastInput >= (stopInputTime * 1.05f) && !selected)
        { //enterLevel
            selected = true;
            for (int i = 0; i < items.Length; i++)
            {
                if (i != selectedShow)
                {
                    showsDeactivate(i);
                }
            }
            // The last item opens the shop. Any other show is saved under a per-user key and
            // handed to the episode list.
            if (selectedShow == (items.Length - 1))
            {
                player.WalkForwardPlayer();
                shop.activateShop();
            }
            else
            {
                SaveData_CS.Instance.SetInt("lastPlayedShow" + GameController_CS.Instance.getUserCode(), selectedShow);    //save user last show
                GameController_CS.Instance.setLastPlayedShow(selectedShow);
                // The entered show's description fades out; back input fades it in again.
                texts[selectedShow].GetComponent<Text>().DOFade(0, shortTimeLapseMove * 0.9f).SetEase(Ease.InQuad);
                episodeController.activateEpisodes();
              
            }
            // This compares against previews.Length rather than items.Length, so it separately
            // decides whether the shop panel appears and the last preview fades.
            if (selectedShow == (previews.Length - 1))
            {	
                shopParent.SetActive(true);
				previews [previews.Length - 1].GetComponent<Image> ().DOFade (0, shortTimeLapseMove * 0.9f).SetEase (Ease.InQuad);
            }
            arrows.SetActive(false);
            SoundManager_CS.Instance.UiSoundEvent(soundConfirm);
		}
        // Ignored while the shop is confirming or a level is being entered. If a show is entered,
        // the carousel is restored; otherwise the start scene loads. The back sound plays in both
        // cases.
        if (input.GetButtonDown("Power1") || input.GetButtonDown("Start"))
        { //Exit episode or exit game
            if (!shop.getConfirming() && !enteringLevel)
            {
                if (selected)
                {
                    selected = false;
                    for (int i = 0; i < items.Length; i++)
                    {
                        // Uses the same slot formula as Start, so each item goes back to the slot
                        // it held before the show was entered.
                        int p = i - selectedShow;
                        if (p < 0)
                        {
                            p += items.Length;
                        }

                        if (p > (items.Length - 1))
                        {
                            p -= items.Length;
                        }
                        showsActivate(i, p);
                    }
                    if (selectedShow == (items.Length - 1))
                    {
                        player.WalkBackwardsPlayer();
                        shop.deactivateEpisodes();
                    }
                    else
                    {
                        texts[selectedShow].GetComponent<Text>().DOFade(1, shortTimeLapseMove * 0.9f).SetEase(Ease.InQuad);
                        episodeController.deactivateEpisodes();
                    }
                    if (selectedShow == (previews.Length - 1))
                    {
                        shopParent.SetActive(false);
						previews [previews.Length - 1].GetComponent<Image> ().DOFade (1, shortTimeLapseMove * 0.9f).SetEase (Ease.InQuad);
                    }
                    arrows.SetActive(true);
                }
                else
                {
                    Application.LoadLevel("StartScene");
                }
                SoundManager_CS.Instance.UiSoundEvent(soundBack);
            }
		}
		// Left step: with p = i - selectedShow + 1, every item moves one slot up and the previous
		// item becomes selected. With four items and selectedShow 0, item 3 gets p 0 and item 0
		// moves to slot 1.
		if (moveVector.x < -0.2f && !selected)
		{
			if (!buttonPressed && timeSinceLastInput >= (stopInputTime * 1.05f))
			{
                timeSinceLastInput = 0f;
				buttonPressed = true;

				for (int i = 0; i < items.Length; i++)
				{
					int p = i - selectedShow + 1;
					if (p < 0)
					{
						p += items.Length;
					}

					if (p > (items.Length - 1))
					{
						p -= items.Length;
					}

					// The item arriving in slot 0 was in slot items.Length-1. It is snapped to the
					// last target first and then tweened in, so it does not slide across the other
					// items.
					bool isWrappingItem = false;
					if (p == 0)
					{
						isWrappingItem = true;
					}

					if (isWrappingItem)
					{
						items[i].GetComponent<RectTransform>().anchoredPosition = targets[targets.Length - 1].GetComponent<RectTransform>().anchoredPosition;
					}

					items[i].GetComponent<RectTransform>().DOAnchorPos(targets[p].anchoredPosition, stopInputTime).SetEase(Ease.InQuad);

					// Marks the item that selectedShow will point to after the decrement below.
					// Adding items.Length keeps the modulo non-negative when selectedShow is 0.
					if (i != ((selectedShow - 1 + items.Length) % items.Length))
					{
						items[i].setSelected(false);
					}
					else
					{
						items[i].setSelected(true);
					}
				}


				selectedShow = (selectedShow - 1);
				if (selectedShow < 0)
				{
					selectedShow = items.Length - 1;
				}

                SoundManager_CS.Instance.UiSoundEvent(soundSelect);
                homeControl.setSelectedShow(selectedShow);
                if (selectedShow == (items.Length - 1))
                {
                    player.walkForwardDoc();
                }
                else
                {
                    player.WalkBackwardsDoc();
                }

                // Crossfades to the newly selected show's preview, text and title.
                Fader(selectedShow);
			}
			else if (buttonPressed)
			{

                // While the stick stays held after a step, the same left step repeats once
                // timeElapsed passes the current delay.
                timeElapsed += Time.deltaTime;

                // Repeats after the first one use the short interval.
                if (isShortMove)
                {

                    if (timeElapsed >= (shortTimeLapseMove * 1.05f))
                    {
                        timeElapsed = 0;
                        
                        for (int i = 0; i < items.Length; i++)
                        {
                            int p = i - selectedShow + 1;
                            if (p < 0)
                            {
                                p += items.Length;
                            }

                            if (p > (items.Length - 1))
                            {
                                p -= items.Length;
                            }

                            bool isWrappingItem = false;
                            if (p == 0)
                            {
                                isWrappingItem = true;
                            }

                            if (isWrappingItem)
                            {
                                items[i].GetComponent<RectTransform>().anchoredPosition = targets[targets.Length - 1].GetComponent<RectTransform>().anchoredPosition;
                            }

                            items[i].GetComponent<RectTransform>().DOAnchorPos(targets[p].anchoredPosition, shortTimeLapseMove).SetEase(Ease.InQuad);

                            if (i != ((selectedShow - 1 + items.Length) % items.Length))
                            {
                                items[i].setSelected(false);
                            }
                            else
                            {
                                items[i].setSelected(true);
                            }
                        }

                        selectedShow = (selectedShow - 1);
                        if (selectedShow < 0)
                        {
                            selectedShow = items.Length - 1;
                        }


                        homeControl.setSelectedShow(selectedShow);
                        SoundManager_CS.Instance.UiSoundEvent(soundSelect);

                        if (selectedShow == (items.Length - 1))
                        {
                            player.walkForwardDoc();
                        }
                        else
                        {
                            player.WalkBackwardsDoc();
                        }

                        Fader(selectedShow);



                        Debug.Log("selected index" + selectedShow);
                    
					}
                }
                else
                {

                    // The first repeat waits the long delay, then switches to short mode; its
                    // tween already uses the short duration.
                    if (timeElapsed > (timeLapseMove * 1.05f))
                    {

                        isShortMove = true;
						timeElapsed = 0;

						for (int i = 0; i < items.Length; i++)
						{
							int p = i - selectedShow + 1;
							if (p < 0)
							{
								p += items.Length;
							}

							if (p > (items.Length - 1))
							{
								p -= items.Length;
							}

							bool isWrappingItem = false;
							if (p == 0)
							{
								isWrappingItem = true;
							}

							if (isWrappingItem)
							{
								items[i].GetComponent<RectTransform>().anchoredPosition = targets[targets.Length - 1].GetComponent<RectTransform>().anchoredPosition;
							}

							items[i].GetComponent<RectTransform>().DOAnchorPos(targets[p].anchoredPosition, shortTimeLapseMove).SetEase(Ease.InQuad);

							if (i != ((selectedShow - 1 + items.Length) % items.Length))
							{
								items[i].setSelected(false);
							}
							else
							{
								items[i].setSelected(true);
							}
						}

						selectedShow = (selectedShow - 1);
						if (selectedShow < 0)
						{
							selectedShow = items.Length - 1;
						}


                        SoundManager_CS.Instance.UiSoundEvent(soundSelect);
                        homeControl.setSelectedShow(selectedShow);

                        if (selectedShow == (items.Length - 1))
                        {
                            player.walkForwardDoc();
                        }
                        else
                        {
                            player.WalkBackwardsDoc();
                        }

						Fader(selectedShow);


						Debug.Log("selected index" + selectedShow);
					}
                }
			}
			else if(!buttonPressed)
			{
				// The stick is held but the idle gate is not met yet, so counting continues until
				// the step can fire.
				timeSinceLastInput += Time.deltaTime;
			}
		}
		else if (moveVector.x > 0.2f && !selected)
        {
			// Right step: with p = i - selectedShow - 1, every item moves one slot down and the
			// next item becomes selected. With four items and selectedShow 0, item 1 gets p 0 and
			// item 0 gets -1, wrapped to 3.
			if (!buttonPressed && timeSinceLastInput >= (stopInputTime * 1.05f))
			{
				timeSinceLastInput = 0f;
				buttonPressed = true;


				for (int i = 0; i < items.Length; i++)
				{
					int p = i - selectedShow - 1;
					if (p < 0)
					{
						p += items.Length;
					}

					if (p > (items.Length - 1))
					{
						p -= items.Length;
					}

					// The item leaving slot 0 wraps to the end: it tweens to the last target, and
					// its OnComplete calls EndRightMove to reposition it. Only one item has p
					// equal to items.Length-1, so there is one callback per step.
					bool isWrappingItem = false;
					if (p == (items.Length - 1))
					{
						isWrappingItem = true;
					}

					if (isWrappingItem)
					{
						items[i].GetComponent<RectTransform>().DOAnchorPos(targets[targets.Length - 1].anchoredPosition, stopInputTime).SetEase(Ease.InQuad).OnComplete(EndRightMove);
					}
					else
					{
						items[i].GetComponent<RectTransform>().DOAnchorPos(targets[p].anchoredPosition, stopInputTime).SetEase(Ease.InQuad);
						
					}

					// Marks the next item with wrap-around; for selectedShow 3 of 4, item 0 is
					// marked.
					if (i != ((selectedShow + 1) % items.Length))
					{
						items[i].setSelected(false);
					}
					else
					{
						items[i].setSelected(true);
					}
				}

				selectedShow = (selectedShow + 1);
				if (selectedShow >= items.Length)
				{
					selectedShow = 0;
				}

                SoundManager_CS.Instance.UiSoundEvent(soundSelect);
                homeControl.setSelectedShow(selectedShow);
                if (selectedShow == (items.Length - 1))
                {
                    player.walkForwardDoc();
                }
                else
                {
                    player.WalkBackwardsDoc();
                }

                Fader(selectedShow);
			}
			else if (buttonPressed)
			{
				// Held right uses the same two-stage repeat as the left branch, with the
				// right-step slot formula.
				timeElapsed += Time.deltaTime;
                
                if (isShortMove)
                {

                    if (timeElapsed >= (shortTimeLapseMove * 1.05f))
                    {
                        timeElapsed = 0;

                        for (int i = 0; i < items.Length; i++)
                        {
                            int p = i - selectedShow - 1;
                            if (p < 0)
                            {
                                p += items.Length;
                            }

                            if (p > (items.Length - 1))
                            {
                                p -= items.Length;
                            }

                            bool isWrappingItem = false;
                            if (p == (items.Length - 1))
                            {
                                isWrappingItem = true;
                            }

                            if (isWrappingItem)
                            {
                                items[i].GetComponent<RectTransform>().DOAnchorPos(targets[targets.Length - 1].anchoredPosition, shortTimeLapseMove).SetEase(Ease.InQuad).OnComplete(EndRightMove);
                            }
                            else
                            {
                                items[i].GetComponent<RectTransform>().DOAnchorPos(targets[p].anchoredPosition, shortTimeLapseMove).SetEase(Ease.InQuad);

                            }

                            if (i != ((selectedShow + 1) % items.Length))
                            {
                                items[i].setSelected(false);
                            }
                            else
                            {
                                items[i].setSelected(true);
                            }

                            Debug.Log("idx " + i + " going to " + p + " first = " + isWrappingItem);
                        }

                        selectedShow = (selectedShow + 1);
                        if (selectedShow >= items.Length)
                        {
                            selectedShow = 0;
                        }

                        SoundManager_CS.Instance.UiSoundEvent(soundSelect);
                        homeControl.setSelectedShow(selectedShow);

                        if (selectedShow == (items.Length - 1))
                        {
                            player.walkForwardDoc();
                        }
                        else
                        {
                            player.WalkBackwardsDoc();
                        }

                        Fader(selectedShow);
                    }
                }
                else
                {
                    if (timeElapsed > (timeLapseMove * 1.05f))
                    {
                        isShortMove = true;
                        timeElapsed = 0;

                        for (int i = 0; i < items.Length; i++)
                        {
                            int p = i - selectedShow - 1;
                            if (p < 0)
                            {
                                p += items.Length;
                            }

                            if (p > (items.Length - 1))
                            {
                                p -= items.Length;
                            }

                            bool isWrappingItem = false;
                            if (p == (items.Length - 1))
                            {
                                isWrappingItem = true;
                            }

                            if (isWrappingItem)
                            {
                                items[i].GetComponent<RectTransform>().DOAnchorPos(targets[targets.Length - 1].anchoredPosition, shortTimeLapseMove).SetEase(Ease.InQuad).OnComplete(EndRightMove);
                            }
                            else
                            {
                                items[i].GetComponent<RectTransform>().DOAnchorPos(targets[p].anchoredPosition, shortTimeLapseMove).SetEase(Ease.InQuad);

                            }

                            if (i != ((selectedShow + 1) % items.Length))
                            {
                                items[i].setSelected(false);
                            }
                            else
                            {
                                items[i].setSelected(true);
                            }

                            Debug.Log("idx " + i + " going to " + p);
                        }

                        selectedShow = (selectedShow + 1);
                        if (selectedShow >= items.Length)
                        {
                            selectedShow = 0;
                        }

                        SoundManager_CS.Instance.UiSoundEvent(soundSelect);
                        homeControl.setSelectedShow(selectedShow);

                        if (selectedShow == (items.Length - 1))
                        {
                            player.walkForwardDoc();
                        }
                        else
                        {
                            player.WalkBackwardsDoc();
                        }

                        Fader(selectedShow);
                    }
                }
			}
            else if (!buttonPressed)
            {
                timeSinceLastInput += Time.deltaTime;
            }
		}
		else
		{
			// Stick released: a fresh push can step again, the next hold starts with the long
			// delay, and idle time keeps counting.
			buttonPressed = false;
            isShortMove = false;
            timeSinceLastInput += Time.deltaTime;
		    timeElapsed = 0;
		}
	}

	/// <summary>
	/// Runs when a right step's wrapping tween ends. selectedShow has already advanced, so the item
	/// at relative slot items.Length-1 is the one that wrapped, and it is snapped to
	/// targets[targets.Length - 2].
	/// </summary>
	public void EndRightMove()
	{
		for (int i = 0; i < items.Length; i++)
		{
			int p = i - selectedShow;
			if (p < 0)
			{
				p += items.Length;
			}

			if (p > (items.Length - 1))
			{
				p -= items.Length;
			}

			bool isWrappingItem = false;
			if (p == (items.Length - 1))
			{
				isWrappingItem = true;
			}

			if (isWrappingItem)
			{
				items[i].GetComponent<RectTransform>().anchoredPosition = targets[targets.Length - 2].GetComponent<RectTransform>().anchoredPosition;
			}
		}   
	}

	public int getSelectedShow()
	{
		return selectedShow;
	}

	/// <summary>
	/// Starts fading out every preview whose alpha is non-zero, together with its text and title,
	/// then starts fading in show i. Every fade lasts 0.9 of shortTimeLapseMove.
	/// </summary>
	private void Fader(int i)
	{
		for(int ii = 0; ii < previews.Length; ii++)
		{
			if(previews[ii].GetComponent<Image>().color.a != 0)
			{
				previews[ii].GetComponent<Image>().DOFade(0, shortTimeLapseMove * 0.9f).SetEase(Ease.InQuad);
				texts[ii].GetComponent<Text>().DOFade(0, shortTimeLapseMove * 0.9f).SetEase(Ease.InQuad);
				titles[ii].GetComponent<Text>().DOFade(0, shortTimeLapseMove * 0.9f).SetEase(Ease.InQuad);
			}
		}

		previews[i].GetComponent<Image>().DOFade(1, shortTimeLapseMove * 0.9f).SetEase(Ease.InQuad);
		texts[i].GetComponent<Text>().DOFade(1, shortTimeLapseMove * 0.9f).SetEase(Ease.InQuad);
		titles[i].GetComponent<Text>().DOFade(1, shortTimeLapseMove * 0.9f).SetEase(Ease.InQuad);
    }

	/// <summary>
	/// While a show is entered, this sends an unselected item to the second-to-last target.
	/// </summary>
	private void showsDeactivate(int i)
	{
		items[i].GetComponent<RectTransform>().DOAnchorPos(targets[targets.Length - 2].anchoredPosition, shortTimeLapseMove).SetEase(Ease.InQuad);
	}

	/// <summary>
	/// When a show is exited, this returns item i to slot pos.
	/// </summary>
	private void showsActivate(int i, int pos)
	{
		items[i].GetComponent<RectTransform>().DOAnchorPos(targets[pos].anchoredPosition, shortTimeLapseMove).SetEase(Ease.InQuad);
	}

	public bool getEnteringLevel()
	{
		return enteringLevel;
	}

	/// <summary>
	/// Only the first call starts the player's walk, because enteringLevel stays set after it.
	/// </summary>
	public void PlayerWalkVortex()
	{
		if (!enteringLevel)
		{
			enteringLevel = true;
			player.PlayerWalkVortex ();
		}
	}
}

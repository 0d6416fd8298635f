/*
 * Runs the title menu of three entries (start, options, exit), driven by a Rewired player's
 * vertical axis and "Jump" button. Awake fetches the player before Start plays the opening sounds
 * and labels the middle entry according to demo mode. Update moves the selection with a repeat
 * delay, restyles the three texts and acts on confirm.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartController_CS : MonoBehaviour 
{
	int selectedOption;
	public Text start;
	public Text options;
	public Text exit;
	public Font boldFont;
	public Font normalFont;
	public int playerId = 0;
	Rewired.Player player;
	Vector3 moveVector;
	float moveTimeout = 0.15f;
	/// <summary>
	/// This starts equal to moveTimeout, so the first stick push moves the selection at once.
	/// </summary>
	float timeElapsed = 0.15f;
	Color selectedColor;
	bool logoSoundStarted;

	string soundLogo = "Play_fx_start_logo";
	string soundLogoGiappo = "Play_vox_landflix";
	string soundSelect = "Play_fx_start_select";
	string soundConfirm = "Play_fx_start_confirm";

	void Awake()
	{
		player = Rewired.ReInput.players.GetPlayer(playerId);
	}

	// Use this for initialization
	void Start () 
	{
		// The start entry's colour at launch becomes the highlight for whichever entry is
		// selected. selectedOption begins at 0, which is the start entry.
		selectedColor = start.color;
		SoundManager_CS.Instance.UiSoundEvent ("Kickstarter_Scene");
		SoundManager_CS.Instance.UiSoundEvent (soundLogo);
		SoundManager_CS.Instance.UiSoundEvent (soundLogoGiappo);

		if (GameController_CS.Instance.IsPublisherDemo ()) {
			options.text = "OPTIONS";
		} else {
			options.text = "KICKSTARTER";
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		timeElapsed += Time.deltaTime;

			moveVector.y = player.GetAxis ("Move Vertical");

			// Up (axis above 0.1) moves to the previous entry and down (below -0.1) moves to the
			// next, wrapping between 0 and 2, so up from 0 goes to 2. A move counts only when 0.15
			// s have passed since the last one, so a held stick steps about every 0.15 s instead
			// of every frame.
			if (moveVector.y > 0.1f && timeElapsed >= moveTimeout) {
				timeElapsed = 0f;
				selectedOption--;

				SoundManager_CS.Instance.UiSoundEvent (soundSelect);
				
				if (selectedOption < 0) {
					selectedOption = 2;
				}
				// Each case highlights one text in selectedColor with the bold font and resets the
				// other two to white with the normal font.
				switch (selectedOption) {
				case 0:
					start.color = selectedColor;
					start.font = boldFont;
					options.color = Color.white;
					options.font = normalFont;
					exit.color = Color.white;
					exit.font = normalFont;
					break;

				case 1:
					options.color = selectedColor;
					options.font = boldFont;
					start.color = Color.white;
					start.font = normalFont;
					exit.color = Color.white;
					exit.font = normalFont;
					break;

				case 2:
					exit.color = selectedColor;
					exit.font = boldFont;
					options.color = Color.white;
					options.font = normalFont;
					start.color = Color.white;
					start.font = normalFont;
					break;
				}
			} else if (moveVector.y < -0.1f && timeElapsed >= moveTimeout) {
				timeElapsed = 0f;
				selectedOption++;

				SoundManager_CS.Instance.UiSoundEvent (soundSelect);

				if (selectedOption > 2) {
					selectedOption = 0;
				}
				switch (selectedOption) {
				case 0:
					start.color = selectedColor;
					start.font = boldFont;
					options.color = Color.white;
					options.font = normalFont;
					exit.color = Color.white;
					exit.font = normalFont;
					break;

				case 1:
					options.color = selectedColor;
					options.font = boldFont;
					start.color = Color.white;
					start.font = normalFont;
					exit.color = Color.white;
					exit.font = normalFont;
					break;

				case 2:
					exit.color = selectedColor;
					exit.font = boldFont;
					options.color = Color.white;
					options.font = normalFont;
					start.color = Color.white;
					start.font = normalFont;
					break;
				}
		}
	
			// Confirm on entry 0 loads "Home", and on entry 2 it quits. On entry 1 it opens an
			// external web page, except in the publisher demo, where it does nothing.
			if (player.GetButtonDown ("Jump")) {
				switch (selectedOption) {
				case 0:
					SoundManager_CS.Instance.UiSoundEvent (soundConfirm);
					Application.LoadLevel ("Home");
					break;
				case 1:
					if (!GameController_CS.Instance.IsPublisherDemo ()) {
						Application.OpenURL ("https://www.kickstarter.com/projects/examplestudio/0000000000?ref=000000&token=TOKEN_PLACEHOLDER");
					}
					break;
				case 2:
					Application.Quit ();
					break;
				}
			}
	}
}

/*
 * Drives the hippo character that slides in on the HUD, either in its plain pose when moves run
 * low or in a booster pose that speaks localized dialogue lines. Both Activate overloads pick the
 * pose, set Initiated and lerp the transform to the destination's local position, and the booster
 * path then shows the next balloon line. Deactivate and DeactivateCoroutine lerp it back to the
 * position captured in Awake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HudCharacter : MonoBehaviour {
	[SerializeField]
	private Transform destination;
	[SerializeField]
	private Panel characterBalloon;
	[SerializeField]
	private UILabel balloonText;
	[SerializeField]
	private UITexture boosterHippo;
	[SerializeField]
	private UITexture hippoHead;
	[SerializeField]
	private UITexture hippoBody;
	[SerializeField, LocalizationKeyAttribute]
	private string multicolorSelectKey;
	[LocalizationKeyAttribute, SerializeField]
	private string paperkiteSelectKey;
	[SerializeField] [LocalizationKeyAttribute]
	private string paperkiteActivateKey;
    private bool initiated;
	private Vector3 initialPosition;
	private Animation characterClip;
	private MiniGamePrizeType boosterType;
	private int dialogueMarker;
	private Dictionary<MiniGamePrizeType, string[]> dialogues;

	public bool Initiated {
		get { return initiated; }
		set { initiated = value; }
	}

	/// <summary>
	/// Captures the resting position before any move and maps each booster type to its ordered
	/// dialogue keys: the paper kite has two lines and the multicolor bomb has one.
	/// </summary>
	void Awake() {
        initialPosition = transform.localPosition;
        characterClip = transform.parent.gameObject.GetComponent<Animation>();
        dialogues = new Dictionary<MiniGamePrizeType, string[]>();
        dialogues.Add(MiniGamePrizeType.MultiColorBomb, new string[] { multicolorSelectKey});
        dialogues.Add(MiniGamePrizeType.PaperKiteBooster, new string[] { paperkiteSelectKey, paperkiteActivateKey});
	}

	/// <summary>
	/// Returns at once on levels 1 to 5, so the plain character never appears there, while the
	/// booster overload has no such gate.
	/// </summary>
	public void Activate() {
		if (CheckActivate()) {
			return;
		}
		initiated = true;
		SetCharacter(false);
		StartCoroutine(ToggleCharacterMoves(destination.localPosition));
	}

    public void Activate(MiniGamePrizeType boosterType) {
		this.boosterType = boosterType;
		SetCharacter(true);
        initiated = true;
        StartCoroutine(ToggleBoosterAnimation(destination.localPosition));
    }

	public IEnumerator Animate() {
		if (CheckActivate()) {
			yield break;
		}
		yield return new WaitForSeconds(0.5f);
		characterClip.Play();
	}

	private bool CheckActivate() {
		return Singleton<GamePlay>.Instance.CurrentLevel <= 5;
	}

	public void Deactivate() {
		if (initiated) {
			initiated = false;
			StartCoroutine(ToggleCharacter(initialPosition));
		}	
	}

	/// <summary>
	/// Unlike Deactivate, this hides the balloon and waits a quarter second before moving back. It
	/// disables the booster texture only after the move ends and resets the dialogue index, so the
	/// next booster starts from its first line.
	/// </summary>
	public IEnumerator DeactivateCoroutine() {
		if (initiated) {
			initiated = false;
			characterBalloon.Hide();
			yield return new WaitForSeconds(0.25f);
			yield return StartCoroutine(ToggleCharacter(initialPosition));
			boosterHippo.enabled = false;
			dialogueMarker = 0;
		}
	}

	void SetCharacter(bool booster = false) {
		if (booster) {
			boosterHippo.enabled = true;
			hippoHead.enabled = hippoBody.enabled = false;
		}
		else {
			hippoHead.enabled = hippoBody.enabled = true;
			boosterHippo.enabled = false;
		}
	}

	public void SetDialogue(){
		string[] localizationKeys;
		// dialogueMarker walks the key array one entry per call. For the paper kite the first call
		// shows the select line, the second the activate line, and a third does nothing; a booster
		// type without an entry also does nothing.
		if (dialogues.TryGetValue(boosterType, out localizationKeys) && dialogueMarker <= localizationKeys.Length - 1) {
			balloonText.text = Localization.Get(localizationKeys[dialogueMarker]);
			dialogueMarker++;
			characterBalloon.Show();
		}
	}

	private IEnumerator ToggleBoosterAnimation(Vector3 position) {
		yield return StartCoroutine(ToggleCharacter(position));
        SetDialogue ();
    }

	private IEnumerator ToggleCharacter(Vector3 position) {
		yield return StartCoroutine(ActualMapElement.MoveLerp(transform, position, 1f, 10f));
	}

	private IEnumerator ToggleCharacterMoves(Vector3 position){
		yield return StartCoroutine(ToggleCharacter(position));
		StartCoroutine(Animate());
	}
}

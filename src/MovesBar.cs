/*
 * Drives the HUD counter of moves left, or of seconds left on time-limit levels, with its progress
 * bar, label, low-count alarm and warning character. Initialize runs once, from Start or the first
 * Update, and reads the level's starting limit; each frame UpdateMoves redraws only if
 * MovesRemaining changed. In time mode RunLevelTimer counts down once a second between OnAfterShow
 * and OnBeforeHide, and in both modes a low count starts the pulsing Alarm.
 */
using UnityEngine;
using System.Collections;
using System;

public class MovesBar : MonoBehaviour
{
	int movesRemaining;
	int startingValue;

	[SerializeField]
	private HudCharacter movesCharacter;
	[SerializeField]
	private UILabel movesHeaderLabel;
	[SerializeField][LocalizationKeyAttribute]
	private string movesKey;
	[SerializeField][LocalizationKeyAttribute]
	private string timeKey;
	private Animation movesHeaderLabelAnimation;
	[SerializeField]
	private UILabel movesLabel;
	[SerializeField]
	private UISprite background;
	private UIProgressBar movesBar;
	[SerializeField]
	private UIButton addMovesButton;

	public int MovesRemaining {
		get { return movesRemaining; }
		set {
			// Negative values are clamped, so the count never drops below zero.
			value = Math.Max(0, value);
			movesRemaining = value;
		}
	}

	private GamePlay gameplay;

    private bool initialized;
	private bool ongoingAlarm, ongoingTimer;
    private UISprite buttonSprite;
    private Color foregroundInitialColor;
    public bool AlarmDisabled { get; set; }
	/// <summary>
	/// Starts at int.MaxValue so the first UpdateMoves always differs and draws the starting value.
	/// </summary>
	private int lastMovesRemaining = int.MaxValue;

    private IEnumerator alarmEnumerator;
    private IEnumerator timerEnumerator;

	/// <summary>
	/// Pulses the add-moves button and bar color until ongoingAlarm is cleared. deltaTime climbs by
	/// four times the frame time and, once past 1, falls back the same way, pausing 0.2 seconds at
	/// the bottom; at the peak the button is 0.2 larger and tinted (0.95, 0.6, 0.6). Only the scale
	/// is restored at the end, and UpdateMoves resets the colors when the count recovers.
	/// </summary>
	private IEnumerator Alarm() {
		if (Singleton<GamePlay>.Instance.CurrentLevel <= 5) {
			yield break;
		}
		int multiplier = 1;
		float deltaTime = 0f;

		Transform buttonTransform = addMovesButton.transform;
		Vector3 scale = buttonTransform.localScale;
        buttonSprite = addMovesButton.GetComponent<UISprite>();
        Color defaultColor = Color.white;
		do {
			deltaTime += Time.deltaTime * multiplier * 4f;
			float increment = 0.2f * deltaTime;		
			buttonTransform.localScale = new Vector3(scale.x + increment, scale.y + increment, 1f);
			
            Color color = new Color(defaultColor.r - deltaTime * 0.05f, defaultColor.g - deltaTime * 0.4f, defaultColor.b - deltaTime * 0.4f, defaultColor.a);
			buttonSprite.color = color;
			movesBar.foregroundWidget.color = color;

			if (deltaTime > 1f) {
                multiplier = -1;
			}
			else if (deltaTime < 0f){
                if (multiplier != 1) {
                    yield return new WaitForSeconds(0.2f);
                }
                multiplier = 1;
			}
			
			yield return null;
		} while (ongoingAlarm);
		buttonTransform.localScale = scale;
    }

	private void Initialize()
	{
        if (initialized)
        {
            return;
        } 

        initialized = true;

	    movesBar = GetComponent<UIProgressBar>();
	    // Time-limit levels label the counter with timeKey and count seconds, and every other mode
	    // counts moves.
	    string header = GamePlay.CurrentLevelData.Mode == GameMode.TimeLimit ? timeKey : movesKey;
		movesHeaderLabel.text = Localization.Get(header).ToUpper();
		movesHeaderLabelAnimation = movesHeaderLabel.GetComponent<Animation>();

        foregroundInitialColor = movesBar.foregroundWidget.color;

        int startingLimit = GamePlay.CurrentLevelData.StartingLimit;

        startingValue = startingLimit;
		MovesRemaining = startingLimit;

		gameplay = Singleton<MainSceneController>.Instance.Gameplay;
        // Created once and kept, so StopTimer followed by StartTimer resumes the same countdown
        // instead of restarting it.
        alarmEnumerator = Alarm();
        timerEnumerator = RunLevelTimer();
    }

    public void OnAfterShow()
    {
        if (ShouldRunTimer())
		{
			StartTimer();
		}
    }

    public void OnBeforeHide()
    {
        StopTimer();
    }

    /// <summary>
    /// At zero the timer waits for blocked input to clear before checking objectives. The check
    /// runs on gameplay, so it does not depend on this bar staying active.
    /// </summary>
    private IEnumerator RunLevelTimer()
	{		
		while (MovesRemaining > 0) 
		{
			yield return new WaitForSeconds(1f);
			MovesRemaining--;
		}
		while (InputFlags.BlockedInput)
		{
			yield return null;
		}
		gameplay.StartCoroutine(gameplay.CheckObjectives());
	}

	public void SetColor(Color color) {
		movesHeaderLabel.color = color;
		movesLabel.color = color;
		movesBar.foregroundWidget.color = color;
		background.color = color;
	}

	private bool ShouldRunTimer()
	{
        return GamePlay.CurrentLevelData.Mode == GameMode.TimeLimit && !gameplay.IngameTutorial.Activated;
	}

	void Start()
	{
	    Initialize();
	}

	public void StartTimer()
	{				
		if (!ongoingTimer)
		{
			ongoingTimer = true;
            if (timerEnumerator == null)
            {
                timerEnumerator = RunLevelTimer();
            }
		    StartCoroutine(timerEnumerator);
		}
	}

	public void StartAlarm()
	{
		if (!ongoingAlarm)
		{
			ongoingAlarm = true;
            if (alarmEnumerator == null)
            {
                alarmEnumerator = Alarm();
            }
		    StartCoroutine(alarmEnumerator);
		}
	}

	public void StopAlarm()
	{		
		// The alarm's loop ends on its next step and puts the button back to its scale.
		ongoingAlarm = false;
        // Dropping the enumerator makes the next StartAlarm build a fresh pulse from its start.
        alarmEnumerator = null;
	}

	public void StopTimer()
	{		
		ongoingTimer = false;
        if (timerEnumerator != null)
        {
            StopCoroutine(timerEnumerator);
        }
    }

	void Update()
	{
	    UpdateMoves();
	}

	private void UpdateMoves()
	{
	    Initialize();

	    if (!gameObject.activeInHierarchy)
	    {
	        return;
	    }

	    if (MovesRemaining == lastMovesRemaining)
	    {
	        return;
	    }

	    // The fill is the share of the starting limit left, so 5 of 20 gives 0.25.
	    movesBar.value = Mathf.InverseLerp(0, startingValue, MovesRemaining);

	    if (GamePlay.CurrentLevelData.Mode == GameMode.TimeLimit)
	    {
	        // For example, 75 seconds gives minutes 1, seconds 15 and the text 1:15.
	        int minutes = Mathf.FloorToInt(Mathf.Clamp(MovesRemaining/60f, 0, float.PositiveInfinity));
	        int seconds = Mathf.FloorToInt(Mathf.Clamp((MovesRemaining - (minutes*60)), 0, float.PositiveInfinity));

	        string time = string.Format("{0:0}:{1:00}", minutes, seconds);

	        movesLabel.text = time;

            // The time alarm sound plays on each tick from 10 seconds down, while the moves alarm
            // sound plays once, when the pulse starts.
            if (MovesRemaining <= 10 && !AlarmDisabled)
            {
                Singleton<SoundManager>.Instance.Play(AudioType.TimeLeftAlarm);
                if (!ongoingAlarm)
                {
                    Singleton<SoundManager>.Instance.Play(AudioType.MovesLeftAlarm);
                    StartAlarm();
                }
            }

	        addMovesButton.gameObject.SetActive(false);
	    }
	    else
	    {
	        movesLabel.text = MovesRemaining.ToString();

            if (MovesRemaining <= 5 && !AlarmDisabled)
            {
                // The character slides in only on the step from above 5 to exactly 5, which also
                // happens on the first update of a level that starts with 5. Later low counts
                // replay its animation instead.
                if (MovesRemaining == 5 && lastMovesRemaining > 5)
                {
                    movesCharacter.Activate();
                }
                else
                {
                    StartCoroutine(movesCharacter.Animate());
                }

                if (!GamePlay.CurrentLevelData.ContainsMission(MissionType.Score))
                {
                    Singleton<SoundManager>.Instance.Play(AudioType.MovesLeftAlarm);
                }
                // The header animation is skipped on levels 1 to 5.
                if (GamePlay.CurrentLevelData.LevelNumber > 5)
                {
                    movesHeaderLabelAnimation.Play();
                }

                StartAlarm();
	        }
	        else if (movesCharacter.Initiated)
	        {
	            StopAlarm();       
	            movesCharacter.Deactivate();
	            buttonSprite.color = Color.white;
                movesBar.foregroundWidget.color = foregroundInitialColor;
            }
	    }

	    lastMovesRemaining = MovesRemaining;
	}
}

/*
 * Runs a one-shot windmill prize minigame. Launch starts Begin, which waits, slides the windmill
 * in and spins it through SpinWindmill; TapToStop, or two seconds passing, makes the spin slow
 * down. Below a speed of 400, ShowChameleonAnimation takes over: Decelerate settles the blade on a
 * random angle, the blade is coloured by that angle, and SetPrize awards a random booster. The
 * bonus panel then calls back StopWindmill, whose StopSequence resets the shared flags, moves
 * everything back to the positions saved in OnEnable and replays HUD animations.
 */
using System.Collections;
using UnityEngine;

public class WindMill : MiniGame
{
    [SerializeField]
    private Transform prize;
    [SerializeField]
    private Transform blade;
    [SerializeField]
    private Transform chameleon;
    [SerializeField]
    private UISprite tongue;
    [SerializeField]
    private UISprite happyBlink;
    [SerializeField]
    private UISprite happyFace;
    [SerializeField]
    private UISprite chameleonSprite;
    [SerializeField]
    private UISprite bladeSprite;
    [SerializeField]
    private Color[] colors;
    [SerializeField]
    private float[] rotations;
    [SerializeField]
    private GameObject prizeParticlePrefab;
    [SerializeField]
    private BoxCollider tapButtonCollider;

    private Vector3 windmillInitialPosition;
    private Vector3 chameleonInitialPosition;

    /// <summary>
    /// Added to the speed once per frame, not per second. Braking subtracts 1.5 times this value
    /// (22.5) per frame.
    /// </summary>
    private float acceleration = 15f;
    /// <summary>
    /// Upper clamp on the speed, in degrees per second, because Rotate multiplies it by deltaTime.
    /// </summary>
    private float maxSpeed = 500f;
    private bool stopWindmill;
    private int index;

    private MiniGamePrize miniGamePrize;
    private BonusPrizePanel bonusPrizePanel;
    /// <summary>
    /// True only from the end of the slide-in until the first tap, so TapToStop has effect at most
    /// once per run.
    /// </summary>
    private bool canStopWindmill;
    private BoosterManager boosterManager;
    private BoosterPanel boosterPanel;
    private GamePlay gameplay;
    [SerializeField]
    private Sprite[] textures;
    private string[] boosterSpriteNames;
    private IngameObjectivePanel ingameObjectivePanel;

    IEnumerator Begin()
    {
        InitBoosterSprites();
        var destination = new Vector3(0f, 0f, 0f);

        yield return new WaitForSeconds(2f);

        var moveWindmill = StartCoroutine(Move(transform.parent, destination, 5f));
        StartCoroutine(SpinWindmill());

        // SpinWindmill is already running at this point. Taps only count once the one-second slide
        // has finished.
        yield return moveWindmill;

        canStopWindmill = true;

        var sceneController = MainSceneController.Instance;
        ingameObjectivePanel = sceneController.IngameObjectivePanel;
    }

    public void TapToStop()
    {
        if(!stopWindmill && canStopWindmill)
        {
            // Also set by Decelerate, so once the chameleon sequence starts a later tap cannot
            // start a second stop.
            stopWindmill = true;
            canStopWindmill = false;
        }
    }

    void OnEnable()
    {
        // These world positions are the targets StopSequence returns to. The windmill and
        // chameleon therefore need to be in their resting pose when this object is enabled.
        windmillInitialPosition = transform.position;
        chameleonInitialPosition = chameleon.position;
    }

    IEnumerator Decelerate()
    {
        
        // Random.Range with int bounds excludes 6, so this picks one of rotations[0..5] and the
        // array needs at least six entries.
        var destination = new Vector3(0, 0, rotations[Random.Range(0, 6)]);
        float time = 0;
        var finalDestination = Vector3.zero;
        float diff = 0f;
        bool block = false;

        var smooth = 8f;
        var increment = new Vector3(0, 0, 60);

        if(stopWindmill)
        {
            
        }
        else
        {
            stopWindmill = true;
        }

        while (time < 2f)
        {
            diff = Mathf.Abs(transform.localEulerAngles.z) - destination.z;
            time += Time.deltaTime;

            // After half a second, once the current angle is up to 60 degrees below the target,
            // the target is locked in. For example, with a target of 120 and an angle of 80, diff
            // is -40 and the blade locks onto 120. With an angle of 130, diff is 10 and the blade
            // keeps chasing 60 degrees ahead.
            if (time > 0.5f && diff < 0f && diff >= -60)
            {
                finalDestination = destination;
                block = true;
            }
            else if (!block)
            {
                finalDestination = transform.localEulerAngles + increment;
            }

            // Each frame covers deltaTime*8 of the remaining angle. The blade approaches the
            // target over the two-second loop rather than snapping to it.
            transform.rotation = Quaternion.Lerp(Quaternion.Euler(transform.localEulerAngles), Quaternion.Euler(finalDestination), Time.deltaTime * smooth);
            yield return null;
        }
    }


    void Scale(GameObject obj, Vector3 size)
    {
        iTween.ScaleTo(obj, iTween.Hash(
            "scale", size,
            "time", 0.5f,
            "easeType", iTween.EaseType.linear
            ));
    }

    void InitBoosterSprites()
    {
        // The names are filled in the same order as textures, so a name's position matches its
        // sprite's position.
        boosterSpriteNames = new string[textures.Length];
        for(int i = 0; i < boosterSpriteNames.Length; i++)
        {
            boosterSpriteNames[i] = textures[i].name;
        }
    }
    
    protected override void Initialize()
    {
        if(Initialized)
            return;
    
        // The flag is set before base.Initialize, so a nested call returns early. StopSequence
        // clears it, so the next run caches the singletons again.
        Initialized = true;

        base.Initialize();
        var sceneController = MainSceneController.Instance;
        bonusPrizePanel = sceneController.BonusPrizePanel;
        boosterPanel = sceneController.BoosterPanel;

        boosterManager = BoosterManager.Instance;
        gameplay = GamePlay.Instance;
    }

    public override bool Launch()
    {
        if(base.Launch())
        {
            StartCoroutine(Begin());
        }
        // Returns false whether or not the base launch succeeded. The minigame then runs only
        // through the coroutine.
        return false;
    }

    IEnumerator Move(Transform transform, Vector3 position, float smooth, bool worldSpace = true)
    {
        float time = 0;
        // Always runs for about one second, whatever smooth is. Each frame moves a
        // deltaTime*smooth share of the remaining distance, so low smooth values can stop short of
        // the target.
        while(time < 1f)
        {
            time += Time.deltaTime;
            if(worldSpace)
            {
                transform.position = Vector3.Lerp(transform.position, position, Time.deltaTime * smooth);
            }
            else
            {
                transform.localPosition = Vector3.Lerp(transform.localPosition, position, Time.deltaTime * smooth);
            }
            yield return null;
        }
    }

    void PlayShowTransition(GameObject obj)
    {
        obj.SetActive(true);
        iTween.ScaleFrom(obj, iTween.Hash(
            "scale", new Vector3(0.1f, 0.1f),
            "time", 0.1f,
            "easeType", iTween.EaseType.easeOutBack
            ));
    }

    void SetBladeColor()
    {
        // Casting to int floors the angle. A color is applied only within 4 whole degrees of a
        // multiple of 60.
        var flooredAngle = (int)Mathf.Abs(transform.localEulerAngles.z);

        index = 6;

        // The loop walks from 360 down to 0, with index going from 6 down to 0, so colors needs
        // seven entries. For example, an angle of 122 matches i=120 at index 2. If no step
        // matches, the color is left unchanged.
        for (int i = 360; i >= 0; i -= 60)
        {
            if (flooredAngle < i + 5 && flooredAngle > i - 5)
            {
                // Builds a new color from r, g and b only, so alpha is forced to 1.
                bladeSprite.color = new Color(colors[index].r, colors[index].g, colors[index].b);
                break;
            }
            index--;
        }
    }

    void SetParent()
    {
        prize.gameObject.SetActive(false);
        blade.gameObject.SetActive(false);
    }

    float GetDimensions()
    {
        return chameleonSprite.width;
    }

    IEnumerator ShowChameleonAnimation()
    {
        // Decelerate runs alongside this sequence rather than being awaited. The chameleon starts
        // moving half a second into the blade settling.
        StartCoroutine(Decelerate());
        yield return new WaitForSeconds(0.5f);
        yield return StartCoroutine(Move(chameleon, Vector3.zero, 4, false));

        SoundManager.Instance.Play(AudioType.MinigamePrizeReveal);

        yield return StartCoroutine(ShowPrizeAnimation());
        yield return new WaitForSeconds(1.5f);

        // StopWindmill is handed over as the callback, so the reset runs only when the bonus panel
        // invokes it.
        bonusPrizePanel.Show(StopWindmill);
    }

    IEnumerator ShowPrizeAnimation()
    {
        happyFace.gameObject.SetActive(true);
        tongue.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.25f);
        yield return StartCoroutine(ShowPrize());
        tongue.gameObject.SetActive(false);
        happyFace.gameObject.SetActive(false);
        yield return new WaitForSeconds(0.5f);
        happyBlink.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.5f);
    }
    
    IEnumerator ShowParticleEffect()
    {
        yield return StartCoroutine(ActivateParticle(PrizeSprite.gameObject, bladeSprite.color));
    }

    IEnumerator ActivateParticle(GameObject parent, Color color)
    {
        var fx = NGUITools.AddChild(parent, prizeParticlePrefab);
        var particleScripts = fx.GetComponents<RandomParticleColor>();
        foreach (var particleScript in particleScripts)
        {
            particleScript.SetColors(new Color32[]{color});
        }
        // The prefab root must carry a ParticleSystem. The spawned effect is destroyed after that
        // system's duration.
        Destroy(fx, fx.GetComponent<ParticleSystem>().duration);
        yield return null;
    }

    void SetPrize()
    {
        var miniGamePrizeType = GamePlay.CurrentLevelData.GetRandomPrize();
        miniGamePrize = GetPrize(miniGamePrizeType);

        var textureIndex = System.Array.IndexOf(boosterSpriteNames, miniGamePrize.SpriteName);
        PrizeSprite.spriteName = miniGamePrize.SpriteName;
        PrizeSprite.MakePixelPerfect();
        bonusPrizePanel.SetPrize(miniGamePrizeType);

        PlayShowTransition(prize.gameObject);
        // The prize is saved and the booster awarded here, during the reveal animation, before the
        // bonus panel is shown.
        SavePlayedMinigame();
        var booster = boosterManager.GetBooster(miniGamePrize.PrizeType);
        booster.Award();
        boosterPanel.Unlock(booster);
    }

    IEnumerator ShowPrize()
    {
        SetBladeColor();
        // The blade is tinted by SetBladeColor before it is shown. The particles in
        // ShowParticleEffect read this same color.
        PlayShowTransition(blade.gameObject);
        StartCoroutine(ShowParticleEffect());
        yield return new WaitForSeconds(0.25f);
        SetPrize();
    }

    IEnumerator SpinWindmill()
    {
        SetParent();

        var time = 0f;

        var speed = 0f;

        var showChameleon = true;

		SoundManager.Instance.Play(AudioType.MinigameSpin);

        MinigameRoot.SetLocalZ(MinigameRoot.localPosition.z - 20);
        while (time < 3)
        {
            // Hand-over happens once the speed is below 400 and braking applies. Braking from 500
            // after a tap gives 477.5, 455, 432.5, 410, 387.5, so the chameleon starts on the
            // sixth frame.
            if ((time > 2 && speed < 400) || (speed < 400 && stopWindmill))
            {
                if (showChameleon)
                {
                    showChameleon = false;
                    StartCoroutine(ShowChameleonAnimation());
                    // Ending here stops all further rotation from this loop. Decelerate then takes
                    // over the spinning.
                    yield break;
                }
            }

            if (stopWindmill || time > 2)
            {
                speed -= acceleration * 1.5f;
            }
            else
            {
                speed += acceleration;
            }

            time += Time.deltaTime;

            speed = Mathf.Clamp(speed, 0, maxSpeed);

            transform.Rotate(Vector3.forward * Time.deltaTime * speed);

            yield return null;
        }
    }

    IEnumerator StopSequence()
    {
        // The popup buttons stay off until ProcessBonusHUDAnimations finishes, about three seconds
        // later.
        MainSceneController.Instance.IngameObjectivePanel.PopupButtonsOnShow = false;
        Initialized = false;
        
        yield return new WaitForSeconds(0.5f);
        // Cleared here so the next run begins with taps possible again once the slide-in ends.
        stopWindmill = false;
        SetParent();

        // World-space moves back to the OnEnable positions. They undo both the slide-in and the
        // chameleon's local move to its origin.
        StartCoroutine(Move(transform.parent, windmillInitialPosition, 3));
        StartCoroutine(Move(chameleon, chameleonInitialPosition, 4));

        PanelManager.FadeOut();
        gameplay.ScreenFaded = false;

        Stop();

        if (!gameplay.IsLevelComplete())
        {
            ingameObjectivePanel.LockedInterfaceLock = false;
            ingameObjectivePanel.SetLockedInterface(false, true);
        }
        else
        {
            // the level completes: Stop opened input, which stays closed while the moves left turn into bombs
            InputFlags.BlockedInput = true;
        }
        
        // Only on level 14, and only when tutorials are enabled, does the in-game tutorial start
        // after the minigame.
        if ((Settings.Instance.LaunchTutorials() && GamePlay.CurrentLevelData.LevelNumber == 14))
        {
            gameplay.IngameTutorial.Activate();
        }

        StartCoroutine(ProcessBonusHUDAnimations());
    }

    IEnumerator ProcessBonusHUDAnimations()
    {
        yield return new WaitForSeconds(1f);
        
        // Runs twice, one second apart. Confetti prizes pulse the score label and booster-type
        // prizes pulse the booster button. Other prize types only pulse the secondary objective
        // label.
        for (var counter = 0; counter < 2; counter++)
        {
            switch (miniGamePrize.PrizeType)
            {
                case MiniGamePrizeType.X1000Confettis:
                case MiniGamePrizeType.X3000Confettis:
                case MiniGamePrizeType.X5000Confettis:
                    gameplay.ScoreLabel.GetComponent<Animation>().Play();
                    break;
                case MiniGamePrizeType.PaperKiteBooster:
                case MiniGamePrizeType.MultiColorBomb:
                case MiniGamePrizeType.X5ExtraMoves:
                case MiniGamePrizeType.Heart:
                    IngameObjectivesPanel.BoosterButton.GetComponent<Animation>().Play();
                    break;
            }

            IngameObjectivesPanel.SecondaryObjectiveWidget.PlayLabelAnimation();
            yield return new WaitForSeconds(1f);
        }

        MainSceneController.Instance.IngameObjectivePanel.PopupButtonsOnShow = true;
    }

    public void StopWindmill()
    {
        StartCoroutine(StopSequence());
    }
}

/*
 * Shows the number of the current user's notifications on a mail icon and shakes the icon while
 * any are unread. Awake fills missing references from named children, Start registers for user
 * changes and fills in the count, and each change event recounts through UpdateMail. The shake is
 * an iTween punch rotation whose completion names AnimateMail again, so it repeats while the count
 * stays above zero.
 */
using System.Collections;
using UnityEngine;

public class MailButton : MonoBehaviour
{
    [SerializeField] private UISprite mailIcon;
    [SerializeField] private UISprite newMessagesIcon;
    [SerializeField] private UILabel newMessagesLabel;

    private UserManager userManager;

    public int NewMessages { get; private set; }

    void Awake()
    {
        if (!mailIcon)
        {
            mailIcon = GetComponent<UISprite>();
        }

        if (!newMessagesIcon)
        {
            // These lookups depend on the exact child names New Messages Icon and, beneath it, New
            // Messages Label.
            newMessagesIcon = transform.FindChild("New Messages Icon").GetComponent<UISprite>();
        }
        
        if (!newMessagesLabel)
        {
            newMessagesLabel = newMessagesIcon.transform.FindChild("New Messages Label").GetComponent<UILabel>();
        }
    }

    private void Initialize()
    {        
        userManager = Singleton<GlobalController>.Instance.UserManager;
        
        userManager.RegisterCurrentUserChangedListener(this.OnCurrentUserChanged);
        userManager.CurrentUser.RegisterUserChangedListener(this.OnUserDataChanged);

        UpdateMail();
    }

    void OnDisable()
    {
        StopAllCoroutines();  
    }

    void OnEnable()
    {
        StartCoroutine(AnimateMail());
    }

    /// <summary>
    /// A callback that reaches a destroyed component fails the this == null test and unregisters
    /// itself. Otherwise the new user is counted at once and subscribed for later changes.
    /// </summary>
    private void OnCurrentUserChanged(object sender, UserDataChangedArgs args)
    {
        if (this == null)
        {
            userManager.UnregisterCurrentUserChangedListener(OnCurrentUserChanged);
            return;
        }

        OnUserDataChanged(sender, args);

        args.User.RegisterUserChangedListener(OnUserDataChanged);
    }
    
    private void OnUserDataChanged(object sender, UserDataChangedArgs args)
    {
        if (this == null)
        {
            args.User.UnregisterUserChangedListener(OnUserDataChanged);
            return;
        }

        UpdateMail();
    }

    void Start()
    {
        Initialize();
        // The shake is started again here because OnEnable runs before Start, when NewMessages is
        // still zero and the first shake is skipped.
        StartCoroutine(AnimateMail());
    }

    void UpdateMail()
    {
        NewMessages = userManager.CurrentUser.UserNotifications.Count;

        if (NewMessages > 0)
        {
            newMessagesIcon.gameObject.SetActive(true);
            newMessagesLabel.text = NewMessages.ToString();
        }
        else
        {      
            // Sets the icon upright when no messages remain.
            mailIcon.transform.rotation = Quaternion.identity;
            newMessagesIcon.gameObject.SetActive(false);
        }
    }

    IEnumerator AnimateMail()
    {     
        if (NewMessages > 0)
        {
            iTween.PunchRotation(mailIcon.gameObject, iTween.Hash("name", "MailShake",
                                                                    "z", 15f,
                                                                    "time", 2f,
                                                                    "easetype", iTween.EaseType.easeInOutSine,
                                                                    "oncomplete", "AnimateMail",
                                                                    "oncompletetarget", this.gameObject));
            yield return null;
        }
    }
}

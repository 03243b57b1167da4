/*
 * One friend row in a level intro list, showing name, picture, score on the current level and
 * either a heart-gift or an invite button. Initialize must run before SetUser, which stores the
 * user, listens for changes to its data and fills the row. Each change refills the row through
 * UpdateUser. Pressing the heart disables the button and plays its animation, then sends a
 * heart-gift notification and a push to that user.
 */
using System.Collections;
using UnityEngine;

public class LevelIntroItem : MonoBehaviour
{
    [SerializeField]
    private UILabel name;

    [SerializeField]
    private UITexture picture;

    [SerializeField]
    private UILabel score;

    [SerializeField]
    private UIButton heartButton;

    [SerializeField]
    private UIButton inviteButton;

    private UserManager userManager;

    private GlobalController globalController;

    public UserData User
    {
        get;
        private set;
    }

    public LevelIntroItem()
    {
    }

    public void Initialize(UserManager userManager)
    {
        this.userManager = userManager;
        this.globalController = Singleton<GlobalController>.Instance;
    }

    public void OnPressHeart()
    {
        this.heartButton.enabled = false;
        base.StartCoroutine(this.OnPressHeartCoroutine());
    }

    private IEnumerator OnPressHeartCoroutine()
    {
        this.heartButton.GetComponent<Animation>().Play();
        // The notification and push are sent only after the animation clip's length has elapsed.
        yield return new WaitForSeconds(this.heartButton.GetComponent<Animation>().clip.length);
        this.userManager.SendNotification(new string[] { this.User.Id }, UserNotificationType.HeartGift, UserNotificationType.HeartGift.GetLocalizedDescription());
        this.globalController.NotificationManager.SendPush(PushType.SendHeart, this.User);
    }

    public void OnPressInvite()
    {
        this.userManager.InviteFriends(new UserData[] { this.User }, null, string.Empty);
    }

    private void OnUserDataChanged(object sender, UserDataChangedArgs args)
    {
        // Unity's overloaded equality makes this true once the component is destroyed; the
        // listener then unregisters itself instead of writing to destroyed labels.
        if (this == null)
        {
            args.User.UnregisterUserChangedListener(this.OnUserDataChanged);
            return;
        }
        this.UpdateUser(args.User);
    }

    private void ResetButton()
    {
        Animation animation = this.heartButton.GetComponent<Animation>();
        if (animation != null)
        {
            animation.Stop();
        }
        this.heartButton.enabled = true;
        this.heartButton.transform.localPosition = Vector3.zero;
        UISprite sprite = this.heartButton.GetComponent<UISprite>();
        Color color = sprite.color;
        color.a = 1f;
        sprite.color = color;
    }

    public void SetUser(UserData user)
    {
        this.User = user;
        user.RegisterUserChangedListener(this.OnUserDataChanged);
        this.UpdateUser(user);
    }

    private void UpdateUser(UserData user)
    {
        this.name.text = user.FirstName.ToUpper();
        this.score.text = user.GetLevelData(this.globalController.CurrentLevel).Score.ToString();
        this.picture.mainTexture = this.User.Picture;
        // ResetButton stops the press animation, re-enables the heart button and restores its
        // position and full opacity.
        this.ResetButton();
        bool giftable = this.userManager.IsGiftable(user);
        UISprite sprite = this.heartButton.GetComponent<UISprite>();
        Color color = sprite.color;
        color.a = 1f;
        sprite.color = color;
        // The player's own row hides both buttons and shows the score.
        if (user.IsCurrentUser)
        {
            this.heartButton.gameObject.SetActive(false);
            this.inviteButton.gameObject.SetActive(false);
            this.score.gameObject.SetActive(true);
            return;
        }
        // Invitable friends get only the invite button; others show their score, plus a heart
        // button when they are giftable.
        this.heartButton.gameObject.SetActive(giftable && !user.Invitable);
        this.inviteButton.gameObject.SetActive(user.Invitable);
        this.score.gameObject.SetActive(!user.Invitable);
    }
}

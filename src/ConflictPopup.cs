/*
 * Shows a popup that makes the player choose between local and cloud save data when they conflict.
 * Awake builds the button grid, the two choice buttons and the image and message objects. The base
 * class's OnActivate then attaches the title and text label, and Init fills them in, resizes the
 * popup and loads each side's snapshot cover image. Init reads _title and _textLabel, so it must
 * run after OnActivate has attached them. Each choice button passes its side to
 * SnapshotWrapper.ResolveConflict and then closes the popup.
 */
using UnityEngine;

public class ConflictPopup : BasePopup
{
    private UIPopupTitle _title;
    private UILabel _textLabel;
    protected UIGridLayout _buttons;

    public GameObject LocalImage, CloudImage, extraMsg;
    private UITexture localTexture, cloudTexture;
    private UIMainButton _localButton, _cloudButton;

    public static new ConflictPopup Open()
    {
        return NUIWindow.Open<ConflictPopup>();
    }

    void Awake()
    {
        // The grid starts 1000 wide; SetSize later resets the width to the popup width minus 100.
        _buttons = new GameObject("Buttons").AddComponent<UIGridLayout>();
        Util.SetParentAndReset(_buttons.transform, this.transform);
        _buttons.Width = 1000;
               
        SetZOrder(_buttons, -1);

        // The three-argument AddButton passes close as true, so Close is subscribed ahead of this
        // delegate and runs first. The delegate then reports the choice, false for local and true
        // for cloud.
        _localButton = AddButton("Local Data", UIMainButton.Style.Normal, delegate() {
            SnapshotWrapper.Instance.ResolveConflict(false);
            this.Close();
        });
        _cloudButton = AddButton("Cloud Data", UIMainButton.Style.Normal, delegate() {
            SnapshotWrapper.Instance.ResolveConflict(true);
            this.Close();
        });
        // This must run after both buttons exist, because the message label copies _localButton's
        // font and is placed relative to its y position.
        CreateImageObjects();
    }

    /// <summary>
    /// Builds two 750x500 textured quads at x -400 and x 400, matching the x positions Init later
    /// gives the local and cloud buttons. A z of -10 keeps them in front of the popup, and both use
    /// the popup's layer so the same UI camera renders them.
    /// </summary>
    private void CreateImageObjects()
    {
        LocalImage = new GameObject("LocalImage");
        CloudImage = new GameObject("CloudImage");
        LocalImage.transform.parent = this.transform;
        CloudImage.transform.parent = this.transform;

        Util.SetScale(LocalImage.transform, 750, 500, 1);
        Util.SetScale(CloudImage.transform, 750, 500, 1);    
    

        LocalImage.transform.localPosition = new Vector3(-400, 100, -10);
        CloudImage.transform.localPosition = new Vector3(400, 100, -10);

        Util.SetLayer(LocalImage, this.gameObject.layer);
        Util.SetLayer(CloudImage, this.gameObject.layer);

        localTexture = LocalImage.AddComponent<UITexture>();
        cloudTexture = CloudImage.AddComponent<UITexture>();

        // Each texture gets its own alpha-blended material, so the two images can show different
        // textures.
        localTexture.material = new Material(Shader.Find("Particles/Alpha Blended"));
        cloudTexture.material = new Material(Shader.Find("Particles/Alpha Blended"));

        extraMsg = new GameObject();
        extraMsg.name = "ConflictMessage";
        extraMsg.transform.parent = this.transform;
        // The y is read here in Awake, so the message sits 200 units below the local button's
        // position at creation, not the y of 0 that Init gives it later.
        extraMsg.transform.localPosition = new Vector3(0, _localButton.transform.localPosition.y - 200, 0);
        Util.SetLayer(extraMsg, this.gameObject.layer);

        Util.SetScale(extraMsg.transform, 1.0f, 1.0f, 1);
        UILabel textLabel = extraMsg.AddComponent<UILabel>();
        textLabel.font = _localButton.label2.font;
        textLabel.text = AJavaTools.UI.GetString("which_Save_Data_To_Use");
        Util.SetScale(extraMsg.transform, 35, 35, 1);
    }

    protected override void OnActivate()
    {
        Debug.Log("KRV --> ACTIVATE");
        base.OnActivate();
        _title = AttachElement<UIPopupTitle>("PopupTitle", transform);
        SetZOrder(_title, -1);
        LayoutAbsolute(_title, UIAnchorCustom.Side.Top, 0, -60, _background);
        _textLabel = AttachLabel(34, 900);
        SetZOrder(_textLabel, -1);
        LayoutAbsolute(_textLabel, UIAnchorCustom.Side.Center, 0, 45, _background);
        LayoutAbsolute(_buttons, UIAnchorCustom.Side.Bottom, 0, 123, _background);
        // The effect is played and disposed only when the sound manager returns one, so a missing
        // "notification" sound is silently skipped.
        Zenmetor.SoundManager.ISoundEffect notificationSound = Zenmetor.SoundManager.SoundManager.Instance.GetEffect("notification");
        if (notificationSound != null)
        {
            notificationSound.Play();
            notificationSound.Dispose();
        }
        _buttons.Clear();
    }

    /// <summary>
    /// localData and cloudData become the button captions. With testing true the snapshot service
    /// is not queried, and the local texture is simply cleared.
    /// </summary>
    public virtual void Init(string title, string text, string localData = null, string cloudData = null, bool testing = false)
    {
        Debug.Log("KRV --> INIT");

        // SetText must come before SetSize, because SetText recomputes height from the text. For
        // example, text 100 units tall gives a height of 600, and SetSize then doubles it to 1200.
        SetText(text);
        SetTitle(title.ToUpper());
        
        SetSize(width * 1.5f, height * 2.0f);
        _localButton.SetText(localData);
        _cloudButton.SetText(cloudData);

        // The buttons are placed under their images at x -400 and x 400 and made 25% larger.
        _localButton.gameObject.transform.localPosition = new Vector3(-400, 0, 0);
        _localButton.SetSize(_localButton.width * 1.25f, _localButton.height * 1.25f);

        _cloudButton.gameObject.transform.localPosition = new Vector3(400, 0, 0);
        _cloudButton.SetSize(_cloudButton.width * 1.25f, _cloudButton.height * 1.25f);

        closeButtonEnabled = false;
        if (!testing)
        {
            Debug.Log("KRV --> Pre snapshot call");
            Texture2D image = SnapshotWrapper.Instance.GetSnapshotImage(false);
            Debug.Log("KRV --> post snapshot call");
            // With no cover image, the texture component is destroyed and a "No Image!" label is
            // laid out at the matching x offset, -400 here and 400 for the cloud side.
            if (image == null)
            {
                DestroyImmediate(localTexture);
                UILabel MissingSnapshot = LocalImage.AddComponent<UILabel>();
                MissingSnapshot = AttachLabel(34, 900);
                MissingSnapshot.text = "No Image!";
                SetZOrder(MissingSnapshot, -5);
                LayoutAbsolute(MissingSnapshot, UIAnchorCustom.Side.Center, -400, 45, _background);
            }
            else
            {
                Debug.Log("KRV --> grabbed local snapshot");
                localTexture.mainTexture = image;
                Debug.Log("KRV --> set local snapshot");
            }
            
            image = SnapshotWrapper.Instance.GetSnapshotImage(true);
            if (image == null)
            {
                DestroyImmediate(cloudTexture);
                UILabel MissingSnapshot = CloudImage.AddComponent<UILabel>();
                MissingSnapshot = AttachLabel(34, 900);
                MissingSnapshot.text = "No Image!";
                SetZOrder(MissingSnapshot, -5);
                LayoutAbsolute(MissingSnapshot, UIAnchorCustom.Side.Center, 400, 45, _background);
            }
            else
            {
                Debug.Log("KRV --> grabbed cloud snapshot");
                cloudTexture.mainTexture = image;
                Debug.Log("KRV --> set cloud snapshot");
            }
        }
        else localTexture.mainTexture = null;

        // Turning the object off and on again makes Unity run OnDisable and then OnEnable on its
        // components after the new content is set.
        gameObject.SetActive(false);
        gameObject.SetActive(true);

    }

    public void SetText(string text)
    {
        _textLabel.text = text;
        // The popup height is the measured text height plus 500 units of room for the title,
        // images and buttons.
        height = UIUtil.GetTextSize(_textLabel).y + 500;
    }

    /// <summary>
    /// Keeps the button grid 100 units narrower than the popup and relays it out at once.
    /// </summary>
    public override void SetSize(float width, float height)
    {
        base.SetSize(width, height);
        _buttons.Width = width - 100;
        _buttons.UpdateLayout();
    }
    public void SetHeight(float height)
    {
        this.height = height;
        _buttons.Height = height;
        _buttons.UpdateLayout();
	}

	public void SetTitle(string text)
	{
        _title.label.text = text;
        if (_title != null)
            _title.SetAlpha(text == string.Empty ? 0 : 1);
    }

    public UIMainButton AddButton(string text)
    {
        return AddButton(text, UIMainButton.Style.Normal);
    }
    public UIMainButton AddButton(string text, UIMainButton.Style style)
    {
        return AddButton(text, style, null);
    }
    public UIMainButton AddButton(string text, UIMainButton.Style style, System.Action action)
    {
        return AddButton(text, style, action, true);
    }

    /// <summary>
    /// Clears any existing click handlers before subscribing. Close is added before action, so it
    /// is invoked first. The appear animation is delayed 0.2 s per current grid column, so with 2
    /// columns the delay is 0.4 s. With AddToCol false the button goes into a row, and Col selects
    /// the index.
    /// </summary>
    public UIMainButton AddButton(string text, UIMainButton.Style style, System.Action action, bool close, int Col = 0,  bool AddToCol = false)
    {
        UIMainButton button = AttachPrefab<UIMainButton>("MainButton", transform);
        button.SetText(text);
        button.onClick = null;
        button.SetStyle(style);
        button.FitSizeToText();
        if (close)
        {
            button.onClick += Close;
        }
        if (action != null)
        {
            button.onClick += action;
        }
        button.PlayAppearAnimation(_buttons.colCount * 0.2f);
        button.pressSound = "generic_button_tap";
        if(AddToCol)
            _buttons.AddItemInCol(button.gameObject, Col);
        else _buttons.AddItemInRow(button.gameObject, Col);
        return button;
    }

    public void SetTitleActive(bool value)
    {
        _title.gameObject.SetActive(value);
    }
    public void SetLabelActive(bool value)
    {
        _textLabel.gameObject.SetActive(value);
    }
    public void CenterButtons()
    {
        LayoutAbsolute(_buttons, UIAnchorCustom.Side.Center, 0, 0, _background);
    }
    public void BottomButtons()
    {
        LayoutAbsolute(_buttons, UIAnchorCustom.Side.Bottom, 0, 123, _background);
    }
}

/*
 * Shows a dialog that lets the user choose between local and cloud app-state data, with a snapshot
 * slot above each choice and a message under them. Awake builds the button grid and the two choice
 * buttons, then the image slots and message, which read the local button's position and font, so
 * that order matters. OnActivate attaches the title and body label and anchors them and the grid
 * to _background. Init then fills those, so it relies on OnActivate having run first. Each choice
 * passes its flag to Singleton.cloudStorage.SetAppStateValues and closes the popup.
 */
using UnityEngine;

public class AppStateConflictPopup : BasePopup {
    private UIPopupTitle _title;
    private UILabel _textLabel;
    protected UIGridLayout _buttons;

    /// <summary>
    /// Images and message for the conflict dialog
    /// </summary>
    public GameObject LocalImage; //image to the left
    public GameObject CloudImage; //image to the right
    public GameObject extraMsg; // A text label for user to inform them of their options.

    private UITexture localTexture;
    private UITexture cloudTexture;

    private UIMainButton _localButton;
    private UIMainButton _cloudButton;

    public static AppStateConflictPopup Open() {
        return NUIWindow.Open<AppStateConflictPopup>( null );
    }

    /// <summary>
    /// Creates the buttons and images for the conflict popup
    /// </summary>
    void Awake() {
	// The grid starts 1000 units wide until SetSize narrows it to the popup width minus 100.
	_buttons = new GameObject( "Buttons" ).AddComponent<UIGridLayout>();
	Util.SetParentAndReset( _buttons.transform, transform );
	_buttons.Width = 1000f;
	SetZOrder(_buttons,-1);

        //Create the buttons
        _localButton = AddButton("Local Data", UIMainButton.Style.Normal, ()=>{
        // The three-argument AddButton overload passes close as true, so Close is already
        // subscribed on the button before this handler.
        Singleton.cloudStorage.SetAppStateValues(false); //Get Local
        Close();
        });

        _cloudButton = AddButton("Cloud Data", UIMainButton.Style.Normal, ()=>{
        Singleton.cloudStorage.SetAppStateValues(true); //Get Cloud
        Close();
        });

        // Runs only after both buttons exist, because the message label is placed from
        // _localButton and borrows its label font.
        CreateImageObjects();

    }

    /// <summary>
    /// Creates the image objects to show a snapshot of each app state
    /// </summary>
    void CreateImageObjects(){
        LocalImage = new GameObject("LocalImage");
        CloudImage = new GameObject("CloudImage");
        LocalImage.transform.parent = this.transform;
        CloudImage.transform.parent = this.transform;

        // Both slots are 750 by 500, set 400 units left and right of centre, 100 up, at z -10, and
        // put on the popup's layer.
        Util.SetScale(LocalImage.transform,750,500,1);
        Util.SetScale(CloudImage.transform,750,500,1);

        LocalImage.transform.localPosition = new Vector3(-400,100,-10);
        CloudImage.transform.localPosition = new Vector3(400,100,-10);

        Util.SetLayer(LocalImage, this.gameObject.layer);
        Util.SetLayer(CloudImage, this.gameObject.layer);

        localTexture = LocalImage.AddComponent<UITexture>();  //UITexture Class
        cloudTexture = CloudImage.AddComponent<UITexture>();

        // Each slot gets its own material built from the alpha-blended particle shader, so any
        // texture assigned later blends by its alpha.
        localTexture.material = new Material(Shader.Find("Particles/Alpha Blended"));
        cloudTexture.material = new Material(Shader.Find("Particles/Alpha Blended"));

        extraMsg = new GameObject(); //GameObject to hold the text label
        extraMsg.name = "ConflictMessage";
        extraMsg.transform.parent = transform;
        // The message sits 200 units below the local button's y at the moment of creation.
        extraMsg.transform.localPosition = new Vector3(0,_localButton.transform.localPosition.y - 200,0);
        Util.SetLayer(extraMsg, this.gameObject.layer);
        Util.SetScale(extraMsg.transform, 1, 1, 1);

        UILabel textLabel = extraMsg.AddComponent<UILabel>();
        textLabel.font = _localButton.label2.font;
        textLabel.text = AJavaTools.UI.GetString("which_Save_Data_To_Use");
        Util.SetScale(extraMsg.transform,35,35,1);
    }

    protected override void OnActivate() {
        Debug.Log("DBG --> ACTIVATE");
        base.OnActivate();

        // The title is anchored 60 units below the background's top, the body label 45 above its
        // centre and the grid 123 above its bottom, and all three get z-order -1.
        _title = AttachElement<UIPopupTitle>( "PopupTitle", transform );
        SetZOrder(_title,-1);
        LayoutAbsolute( _title, UIAnchorCustom.Side.Top, 0, -60, _background );

        _textLabel = AttachLabel( 34 , 900);
	SetZOrder(_textLabel,-1);
        LayoutAbsolute( _textLabel, UIAnchorCustom.Side.Center, 0, 45, _background );

        LayoutAbsolute( _buttons, UIAnchorCustom.Side.Bottom, 0, 123, _background );

        Zenmetor.SoundManager.ISoundEffect notificationSound = Zenmetor.SoundManager.SoundManager.Instance.GetEffect("notification");
        if (notificationSound != null)
        {
            notificationSound.Play();
            notificationSound.Dispose();
        }
        _buttons.Clear();

    }

    /// <summary>
    /// SetText sets height to the text height plus 500, and SetSize then takes 1.5 times the width
    /// and twice that height. For example, a 100-unit text block gives a height of 600, which
    /// becomes 1200. localData and cloudData become the button captions, and the buttons move to x
    /// -400 and 400 at 1.25 times their size.
    /// </summary>
    public virtual void Init( string title, string text, string localData = null, string cloudData = null, bool testing = false ) {
        Debug.Log("DBG --> INIT");
	SetText( text );  //Set the label
	SetTitle( title.ToUpper() );
	SetSize(width * 1.5f,height * 2f);

        //sets button labels
        _localButton.SetText(localData);
        _cloudButton.SetText(cloudData);

        _localButton.transform.localPosition = new Vector3(-400,0,0);
        _localButton.SetSize(_localButton.width * 1.25f, _localButton.height * 1.25f);

        _cloudButton.transform.localPosition = new Vector3(400, 0,0);
        _cloudButton.SetSize(_cloudButton.width * 1.25f, _cloudButton.height * 1.25f);

	closeButtonEnabled = false;

        // With testing set, the local slot's texture is cleared. Otherwise a slot with no texture
        // loses its UITexture and gets a "No Image!" label laid out at that slot's x offset.
        if( testing ) {
            localTexture.mainTexture = null;
        }else{
            
            Debug.Log("DBG --> Pre snapshot call");
            Texture2D localTex = null;
            Debug.Log("DBG --> post snapshot call");
            if( localTex == null ) {
                DestroyImmediate(localTexture);
                UILabel localImageNotification = LocalImage.AddComponent<UILabel>();
                localImageNotification = AttachLabel(34, 900);
                localImageNotification.text = "No Image!";
                SetZOrder(localImageNotification,-5);
                LayoutAbsolute( localImageNotification, UIAnchorCustom.Side.Center, -400, 45, _background );
            }else{
                Debug.Log("DBG --> grabbed local snapshot");
                localTexture.mainTexture = localTex;
                Debug.Log("DBG --> set local snapshot");
            }

            Texture2D cloudTex = null;
            if( cloudTex == null) {
                DestroyImmediate(cloudTexture);
                UILabel cloudImageNotification = CloudImage.AddComponent<UILabel>();
                cloudImageNotification = AttachLabel(34, 900);
                cloudImageNotification.text = "No Image!";
                SetZOrder(cloudImageNotification,-5);
                LayoutAbsolute( cloudImageNotification, UIAnchorCustom.Side.Center, 400, 45, _background );
            }else{
                Debug.Log("DBG --> grabbed cloud snapshot");
                cloudTexture.mainTexture =  cloudTex;
                Debug.Log("DBG --> set cloud snapshot");
            }
        }
        // Switching the object off and on again makes Unity run OnDisable and OnEnable on it and
        // its children.
        gameObject.SetActive(false);
        gameObject.SetActive(true);

    }

    public void SetText( string text ) {
        _textLabel.text = text;
        height = UIUtil.GetTextSize( _textLabel ).y + 500;
    }

    public override void SetSize( float width, float height ) {
        base.SetSize( width, height );
        // Keeps the grid 100 units narrower than the popup, so a width of 1200 gives 1100, then
        // lays the buttons out again.
        _buttons.Width = width - 100;
        _buttons.UpdateLayout();
    }

    public void SetHeight( float height ) {
        this.height = height;

        _buttons.Height = height;
        _buttons.UpdateLayout();
    }

    public void SetTitle( string text ) {
        _title.label.text = text;
        if( _title != null ) {
            // An empty title is hidden with alpha 0; any other text shows it at alpha 1.
            _title.SetAlpha( text != string.Empty ? 1 : 0 );
        }
    }

    public UIMainButton AddButton( string text ) {
        return AddButton( text, UIMainButton.Style.Normal );
    }

    public UIMainButton AddButton( string text, UIMainButton.Style style ) {
        return AddButton(text, style, null);
    }
    public UIMainButton AddButton(string text, UIMainButton.Style style, System.Action action) {
        return AddButton(text, style, action, true);
    }
    /// <summary>
    /// Creates a MainButton prefab child, sets onClick to null, styles the button and fits it to
    /// its text. When close is true, Close is subscribed before action. The appear delay is 0.2
    /// times the grid's current column count. With AddToCol the button goes into column Col;
    /// otherwise it goes into row Col.
    /// </summary>
    public UIMainButton AddButton( string text, UIMainButton.Style style, System.Action action, bool close, int Col = 0, bool AddToCol = false) {
	UIMainButton button = AttachPrefab<UIMainButton>( "MainButton", transform );
	button.SetText(text);
	button.onClick = null;
	button.SetStyle( style );
	button.FitSizeToText();

        if(close)
	    button.onClick += Close;
	if(action != null)
	    button.onClick += action;
	    // The appear animation and press sound are set on every button, whatever close and action
	    // are.
	    button.PlayAppearAnimation(_buttons.colCount*.2f);
	    button.pressSound = "generic_button_tap";
	if(AddToCol) {
	    _buttons.AddItemInCol(button.gameObject, Col);
	}else{
	    _buttons.AddItemInRow(button.gameObject, Col);
	}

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

    /// <summary>
    /// Centers the buttons in the popup
    /// </summary>
    public void CenterButtons(){
        // BottomButtons restores the 123-unit bottom anchoring that OnActivate sets.
        LayoutAbsolute(_buttons, UIAnchorCustom.Side.Center, 0,0,_background);
    }

    public void BottomButtons(){
        LayoutAbsolute(_buttons, UIAnchorCustom.Side.Bottom, 0, 123, _background);
    }
}

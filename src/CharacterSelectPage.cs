/*
 * Builds a horizontally scrolling carousel of player skins and shows Play, buy or VIP controls for
 * the skin that is centred. The user moves between skins by touch swipes or arrow buttons. Create
 * instantiates one UICharacter per skin, sorted and optionally limited to owned skins, and Init
 * then computes the container x position for each slot from that list, so Create must run first.
 * Swap runs every frame from Update: it lerps the container toward characterPositions[nextIndex]
 * and refreshes labels and buttons once when it arrives. Purchase and restore handlers lock the
 * buy button or swiping while the store or network answers.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class CharacterSelectPage : AbstractMenuPage {
	#region private var
	/// <summary>
	/// Together with iapTimer this blocks the buy button after a press, and Update re-enables the
	/// button once Time.time reaches iapTimer.
	/// </summary>
	private bool purchased = false;
	private float iapTimer;
	#endregion

	#region public var

	public RectTransform characterContainer;
	public float swipeSpeed = 10F;
	public float moveTreshHold = 0.5F;

	public float holdSpeed = 100F;
	public float charWidth = 220F;
	public float animSpeed = 60F;
	
	/// <summary>
	/// Distance in local x from the target slot within which Swap counts the container as arrived
	/// and refreshes the UI; Lerp only closes part of the gap each frame, so a positive tolerance
	/// is needed.
	/// </summary>
	public float switchDistance = 0.05F;

    /// <summary>
    /// Remembers the chosen filter so that Show rebuilds either every skin or only owned ones.
    /// </summary>
    private bool allFilter = true;
	#endregion
	
	#region private non visible references

	private Vector2 holdPressPos;
	private Vector2 firstPressPos;
	private Vector2 secondPressPos;
	private Vector2 currentSwipe;

	private List<UICharacter> characters = new List<UICharacter> ();
	
	private Vector3 startCharContainerPos;
	private Vector3 endCharContainerPos;
	
	/// <summary>
	/// Container local x for each slot, index-aligned with characters and skins.
	/// </summary>
	private List<float> characterPositions;
	private HorizontalLayoutGroup hGroup;
	
	/// <summary>
	/// True while a UI refresh is owed; Swap clears it after refreshing once, so the labels and
	/// buttons are not rebuilt on every frame at rest.
	/// </summary>
	private bool swipeStart;
	/// <summary>
	/// currentIndex is the slot whose skin is active and labelled; nextIndex is the slot the
	/// container is moving toward.
	/// </summary>
	private int currentIndex;
	private int nextIndex;
	#endregion
	
	#region protected visible references
    [SerializeField]
    Sprite lockImage;
    [SerializeField]
    Sprite lockOFFImage;
    [SerializeField]
    Sprite allImage;
    [SerializeField]
    Sprite allOFFImage;
    [SerializeField]
    Image lockImageGO;
    [SerializeField]
    Image allImageGO;

	[SerializeField]
	Text starsAmount;
	[SerializeField]
	Text characterName;
	[SerializeField]
	Text characterIndexText;
	[SerializeField]
	GameObject animGo;
	[SerializeField]
	Image animBall;
	[SerializeField]
	UICharacter charPref;
    [SerializeField]
	IAPButton iapBtn;
    [SerializeField]
    Button iapRealBtn;

    [SerializeField]
    Button playBtn;
	[SerializeField]
	GameObject vipBtn;
	[SerializeField]
	Animator ballsAnimator;
    [SerializeField]
    GameObject restoreButton;
    [SerializeField]
    GameObject removeAdsLabel;

    /// <summary>
    /// After Create this holds only the displayed skins in carousel order, matching characters by
    /// index; playerSkins.IndexOf maps an entry back to the global index that userData.characters
    /// stores.
    /// </summary>
    private List<PlayerSkin> skins;
    bool canSwipe;

	public float secondsIAPButtonUnavailable = 1F; // how much to wait after iap button pressed

    /// <summary>
    /// Set between starting a restore and its result, so a TimeOutRestore that arrives after a
    /// result changes nothing.
    /// </summary>
    bool startRestoring = false;

	#endregion
	
	#region standard methods

	private void Start () {
        restoreButton.SetActive(false);
        Create();
        Init ();
        EventBridge.EventManagerBridge.Instance.onStoreInitialized += OnStoreInit;
	}

    void OnStoreInit()
    {
    }

	/// <summary>
	/// Sorts a copy of playerSkins by OrderID ascending and destroys the previous UI objects before
	/// rebuilding. When _all is false it skips skins the user does not own. Example: playerSkins
	/// [A(order 2), B(order 1)] with only index 0 owned sorts to [B, A], and filtering keeps [A].
	/// </summary>
	private void Create (bool _all = true) {
        List<PlayerSkin> newList = new List<PlayerSkin>();

        skins = new List<PlayerSkin>(GameManager.Instance.playerManager.playerSkins);
        skins.Sort((PlayerSkin s1, PlayerSkin s2) => s1.OrderID.CompareTo(s2.OrderID));
        

        //Destroy previous objects;
        if(characters.Count > 0)
        {
            foreach (UICharacter o in characters)
            {
                Destroy(o.gameObject);
            }
        }    
        //Clear vector
        characters.Clear();

        //Instatiate UI prefabs to display player skins
        for (int i =0; i < skins.Count; i++)
        {
            if (_all == false)
            {
                // Ownership is keyed by position in the unsorted playerSkins list, so the sorted
                // skin is translated back with IndexOf.
                if (!GameManager.Instance.userData.characters.Contains(GameManager.Instance.playerManager.playerSkins.IndexOf(skins[i])))
                    continue;
            }

            newList.Add(skins[i]);
            UICharacter uiChar = Instantiate<UICharacter>(charPref);
            uiChar.Init(skins[i].skinId, skins[i].ballSkin, skins[i].ballBackground);
            uiChar.gameObject.transform.SetParent(characterContainer.gameObject.transform,false);
            uiChar.gameObject.transform.SetAsLastSibling();
            characters.Add(uiChar);
        }
         
        // Replacing skins with the filtered list keeps its indices matching characters and
        // characterPositions.
        skins = newList;
	}

	private void Init () {
		currentIndex = 0;
		nextIndex = 0;
		
		// The first slot sits at -charWidth/2, and the far limit is that value minus (container
		// width - charWidth); with charWidth 220 and width 1000, start is -110 and end is -890.
		float x = charWidth * 0.5F * -1;
		float deltaSum = x - (characterContainer.rect.width - charWidth);
		
		startCharContainerPos = new Vector3(x, characterContainer.localPosition.y, characterContainer.localPosition.z);
		endCharContainerPos = new Vector3(deltaSum, characterContainer.localPosition.y, characterContainer.localPosition.z);
		
		characterPositions = new List<float> ();
		characterPositions.Clear ();
		
		hGroup = characterContainer.gameObject.GetComponent<HorizontalLayoutGroup> ();
	
		int containerKids = characters.Count;
		float prev = x;

		characterPositions.Add (prev);
		ballsAnimator.Play("SelectCharacterAnim");
		// Each later slot lies spacing + charWidth further left; with spacing 20 the slots are
		// -110, -350, -590 and so on.
		for (int j = 1; j < containerKids; j++) {
			float deltaPos = prev - (hGroup.spacing + charWidth);
			characterPositions.Add (deltaPos);
			prev = deltaPos;
		}

		// Both indices end at 0 and swipeStart is set, so the next Swap moves back to the first
		// slot and refreshes its labels.
		currentIndex = nextIndex;
		swipeStart = true;
	}
	
	public override void Show () {
		base.Show ();
		
		starsAmount.text = GameManager.Instance.TotalCoins.ToString ();
        
		// This activates and swaps on the current list before the rebuild below, which then resets
		// the selection to the first slot.
		characters[currentIndex].ActivateSkin ();
		canSwipe = true;
		swipeStart = true;
		Swap ();

        if (allFilter) {
			Create ();
			Init ();
		} else {
			Create (false);
			Init ();
		}
	}
	
	private void Update () {
		if (purchased && Time.time >= iapTimer)
        {
            iapRealBtn.interactable = true;
            purchased = false;
        }

		// Input and movement run only while the page is visible and swiping has not been locked by
		// a popup or a restore.
		if (container.activeInHierarchy && canSwipe) {
			Swipe ();
			Swap ();
		}
	}
	#endregion

	#region public methods
	/// <summary>
	/// Places the container on the slot at once and sets both indices, so no lerp follows;
	/// swipeStart is left unchanged.
	/// </summary>
	public void GotoCharacter (int _charIndex) {
		characterContainer.localPosition = new Vector3(characterPositions[_charIndex], characterContainer.localPosition.y, 0F);
		nextIndex = _charIndex;
        currentIndex = _charIndex;
	}
	
	private void Swap () {
		// An out-of-range target leaves swipeStart set, so the refresh still happens once a valid
		// index is chosen.
		if (characterPositions.Count <= nextIndex || nextIndex < 0) {
			swipeStart = true;
			return;
		}
		Vector3 targetPos = new Vector3(characterPositions[nextIndex], characterContainer.localPosition.y, 0F);

		if (Mathf.Abs(characterContainer.localPosition.x - targetPos.x) <= switchDistance && swipeStart) {
			characters[currentIndex].DeactivateSkin();

			currentIndex = nextIndex;
			characters[currentIndex].ActivateSkin();
			ballsAnimator.Play("SelectCharacterAnim");
			// The counter is one-based, for example "2/5" for index 1 of five slots.
			characterIndexText.text = (currentIndex +1) + "/" + characterPositions.Count;
			characterName.text = skins[currentIndex].name;

			swipeStart = false;
            
			// The three cases are: an owned skin shows Play, the VIP skin shows the VIP button,
			// and any other skin shows the buy button with productId set to its storeId.
			if (GameManager.Instance.userData.characters.Contains(GameManager.Instance.playerManager.playerSkins.IndexOf(skins[currentIndex]))) {
				iapBtn.gameObject.SetActive(false);
				playBtn.gameObject.SetActive(true);
                removeAdsLabel.SetActive(false);

                vipBtn.gameObject.SetActive(false);
			} else if (GameManager.Instance.playerManager.VipCharacterID == skins[currentIndex].skinId) {
				iapBtn.gameObject.SetActive(false);
				playBtn.gameObject.SetActive(false);

				vipBtn.gameObject.SetActive(true);
			} else {
				vipBtn.gameObject.SetActive(false);
                iapBtn.gameObject.SetActive(true);


                // The buy button is visible for every unowned non-VIP skin but can be pressed only
                // when the character is availableToBuy.
                if(characters[currentIndex].availableToBuy)
                {
                    iapRealBtn.interactable = true;
                    removeAdsLabel.SetActive(true);
                }
                else
                {
                    iapRealBtn.interactable = false;
                    removeAdsLabel.SetActive(false);
                }

				playBtn.gameObject.SetActive(false);

				iapBtn.productId = skins[currentIndex].storeId;
			}
			
			animBall.sprite = skins[currentIndex].ballSkin;
		}
        //Lerp (target char)
        characterContainer.localPosition = Vector3.Lerp (characterContainer.localPosition, targetPos, swipeSpeed * Time.deltaTime);
	}
	#endregion
	
	#region private methods
	/// <summary>
	/// Clamps the container x between startCharContainerPos (first slot) and endCharContainerPos.
	/// </summary>
	private void CheckLimits () {
		if (characterContainer.localPosition.x > startCharContainerPos.x) {
			characterContainer.localPosition = startCharContainerPos;
		}
		
		if (characterContainer.localPosition.x < endCharContainerPos.x) {
			characterContainer.localPosition = endCharContainerPos;
		}
	}
	#endregion

	#region BUTTONS
	public void OnPlayBtn () {
		GameManager.Instance.audioManager.PlayButtonSound ();
		// The carousel index is converted to the global playerSkins index before the skin is
		// saved.
		GameManager.Instance.SetPlayerSkin (GameManager.Instance.playerManager.playerSkins.IndexOf (skins[currentIndex]));
		UIManager.Instance.ChangePage (Page.Home);
	}

	public void OnIapBtnPressed () {
		GameManager.Instance.audioManager.PlayButtonSound ();
		GameManager.Instance.network.PingService (null, delegate () {
			UIManager.Instance.CloseInformationPopup ();
		});

		// The button stays disabled for secondsIAPButtonUnavailable seconds, and Update re-enables
		// it once purchased is set and that time has passed.
		iapTimer = Time.time + secondsIAPButtonUnavailable;
		purchased = true;
        iapRealBtn.interactable = false;
    }

	public void OnIapBtnFailed (Product _prod, PurchaseFailureReason _reason)
    {
		purchased = false;
		Swap ();
		GameManager.Instance.network.CancelPing ();
    }

	public void OnTransactionSuccess (Product _prod) {
		// The paid product unlocks its skin before the refresh, so Swap offers Play for it.
		GameManager.Instance.UnlockCharacter (GameManager.Instance.playerManager.GetSkinIdByStoreId (_prod.definition.id));
		// Setting swipeStart makes Swap rerun the button refresh, which happens only when the
		// container is already within switchDistance of its slot.
		swipeStart = true;
		purchased = false;
		Swap ();
		GameManager.Instance.network.CancelPing ();
	}

	public void UnlockAllChars () {
		// add all saved skins
		for (int i = 0; i < GameManager.Instance.playerManager.playerSkins.Count; i++) {
			// Unlocks by global playerSkins index, which ignores the current filter and sort.
			GameManager.Instance.UnlockCharacter (i);
		}
	}

	public void OnHomePage()
    {
		GameManager.Instance.audioManager.PlayButtonSound ();
		UIManager.Instance.BackPage ();
	}

	public void OnVIPButton () {
		GameManager.Instance.audioManager.PlayButtonSound ();
		UIManager.Instance.OpenVIPPopup ();
        canSwipe = false;
	}
    public void OnSwitchChar(int _sign)
    {
		GameManager.Instance.audioManager.PlayButtonSound ();

        // Adds _sign to the target and clamps it to the slots; at index 4 of five, +1 gives 5,
        // which is clamped back to 4.
        nextIndex = nextIndex + _sign;
        if (_sign < 0)
            nextIndex = Mathf.Max(0, nextIndex);
        else
            nextIndex = Mathf.Min(characterPositions.Count-1, nextIndex);
        swipeStart = true;
	}


	/// <summary>
	/// Reads only the first touch. Began and Stationary both reset the start point, so after a
	/// pause only the final movement counts. On release the normalised delta counts as horizontal
	/// when |y| &lt; moveTreshHold. Example: (-300, 100) normalises to (-0.95, 0.32), which moves
	/// to the next slot, while (-100, 100) gives y 0.71 and is ignored.
	/// </summary>
	private void Swipe () {
		if (Input.touches.Length > 0)
        {
            Touch touch = Input.GetTouch (0);                     
                     
            if (touch.phase == TouchPhase.Began)
            {
                firstPressPos = new Vector2(touch.position.x, touch.position.y);
            }
            
            if (touch.phase == TouchPhase.Stationary)
            {
                firstPressPos = new Vector2(touch.position.x, touch.position.y);
            }
                     
            //change character
            if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
				secondPressPos = new Vector2 (touch.position.x, touch.position.y);
                currentSwipe = new Vector2(secondPressPos.x - firstPressPos.x, secondPressPos.y - firstPressPos.y);
                
                float swipeLength = currentSwipe.x;
                currentSwipe.Normalize();
                
                //LEFT
                if (currentSwipe.x < 0 && currentSwipe.y > -moveTreshHold && currentSwipe.y < moveTreshHold)
                {
                    // A leftward finger movement advances to the next (higher) index, clamped to
                    // the last slot.
                    nextIndex++;
                    nextIndex = Mathf.Min(characterPositions.Count-1, nextIndex);
					swipeStart = true;
                }
                
                //RIGHT
                if (currentSwipe.x > 0 && currentSwipe.y > -moveTreshHold && currentSwipe.y < moveTreshHold)
                {
                    nextIndex--;
                    nextIndex = Mathf.Max(0, nextIndex);
					swipeStart = true;
                }
            }
        }
	}

	public void OnRestoreBtn () {
        canSwipe = false;
        // RestoreWithNet and OnOkBtn are the two callbacks handed to PingService.
        GameManager.Instance.network.PingService(RestoreWithNet, OnOkBtn);
    }

    private void RestoreWithNet()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
        canSwipe = false;
        startRestoring = true;
        // The result handlers are subscribed before the store can start, so a fast result is not
        // missed.
        EventBridge.EventManagerBridge.Instance.onRestoreSuccessfull += OnRestoreCompleted;
        EventBridge.EventManagerBridge.Instance.onRestoreFail += OnRestoreFailed;
        UIManager.Instance.OpenInformationPopup("Please Wait", "Restoring purchases", "Loading", OnOkBtn);
        UIManager.Instance.StartInformationPopupAnimation();

        if (!GameManager.Instance.social.iapStoreInitialized)
        {
            GameManager.Instance.social.TryInitIap();
        }

        // Invoke calls TimeOutRestore by name after 10 seconds unless a result has already cleared
        // startRestoring.
        Invoke("TimeOutRestore", 10f);
    }

	public void OnOkBtn () {
		GameManager.Instance.audioManager.PlayButtonSound ();
		canSwipe = true;
		UIManager.Instance.CloseInformationPopup ();
    }

    public void StopSwipe()
    {
        canSwipe = false;
    }

    public void StartSwipe()
    {
        canSwipe = true;
    }

    private void TimeOutRestore()
    {
        if (startRestoring)
        {
            UIManager.Instance.ChangeInformationButtonText("Ok", "No internet connection");
            startRestoring = false;
            // Unsubscribing here keeps a late store result from replacing the timeout message.
            EventBridge.EventManagerBridge.Instance.onRestoreSuccessfull -= OnRestoreCompleted;
            EventBridge.EventManagerBridge.Instance.onRestoreFail -= OnRestoreFailed;
            
        }
    }

    private void OnRestoreCompleted()
    {
        startRestoring = false;
        // Both handlers are removed so the other result cannot also fire for this restore.
        EventBridge.EventManagerBridge.Instance.onRestoreSuccessfull -= OnRestoreCompleted;
        EventBridge.EventManagerBridge.Instance.onRestoreFail -= OnRestoreFailed;
        UIManager.Instance.ChangeInformationButtonText("Ok", "Restore complete");
    }

    private void OnRestoreFailed()
    {
        startRestoring = false;
        EventBridge.EventManagerBridge.Instance.onRestoreSuccessfull -= OnRestoreCompleted;
        EventBridge.EventManagerBridge.Instance.onRestoreFail -= OnRestoreFailed;
        UIManager.Instance.ChangeInformationButtonText("Ok", "Restore purchase error");
    }

	/// <summary>
	/// Adds 100 free stars and refreshes the balance label right away.
	/// </summary>
	public void DebugAddCoins () {
		GameManager.Instance.AddFreeStars (100);
		starsAmount.text = GameManager.Instance.TotalCoins.ToString ();
	}


    public void OnLockButton()
    {
        lockImageGO.sprite = lockImage;
        allImageGO.sprite = allOFFImage;
        allFilter = false;
        // Rebuilding with only owned skins and re-running Init resets the carousel to its first
        // slot.
        Create(false);
        Init();
    }
    public void OnAllButton()
    {
        lockImageGO.sprite = lockOFFImage;
        allImageGO.sprite = allImage;
        allFilter = true;
        Create();
        Init();
    }

    public void OnInfoIapButton()
    {
        UIManager.Instance.buyCharInfoPopup.Open();
    }

	#endregion
}

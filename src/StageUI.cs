/*
 * Holds the inspector-assigned references to the stage screen's texts, buttons, effect objects and
 * per-player widgets. The headers only group these fields in the inspector. Its only work is
 * registering itself: Awake stores this instance in the static GM._stageUi. The popup close
 * helpers and the long-press trigger reach freeBtn and autoTouch through that static, so this
 * Awake must run before they use it. A reference left empty in the inspector only fails when some
 * reader dereferences it.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Advertisements;

public class StageUI : MonoBehaviour {
	
	// profile
	[Header("Profile")]
	public TMP_Text coinTxt;
	public Text lvTxt;
	public Text nameTxt;
	public Image profileImg;
	public Image lvGauge;
	public Text myReward;
	public Text myRank;
	public Sprite playersDPic;

	// Reward
	[Space(10)]
	[Header("Slot Reward")]
	public Text totalReward;
	public GameObject rewardResult;
	public GameObject mpResult;
	public Text totalMonoPoly;
	public TMP_Text totalMonoPolyResult;

	// Jack pot
	[Space(10)]
	[Header("Slot JackPot")]
	public Text jackPotText;
	public TMP_Text jackPotEffectText;

	// Main UI
	[Space(10)]
	[Header("Slot Text")]
	public Text totalBetText;
	public Text winText;
	public TMP_Text normalWinText;
	public TMP_Text effectWinText;
	public GameObject addCoin;
	public Text freeCountText;
	public TMP_Text freeSpinResultText;

	// Control button
	[Space(10)]
	[Header("Slot Buttons")]
	public GameObject spinBtn;
	public GameObject freeBtn;
	public GameObject stopBtn;
	public GameObject autoStopBtn;
	public GameObject spinExtraBtn;
	public Button plusBtn;
	public Button minusBtn;
	public Button maxBtn;
	public GameObject buyBtn;

	[Space(10)]
	[Header("Slot Effects")]
	public Camera effectCamera;
	public GameObject normalWin;
	public Button bigWinSkipBtn;
	public Button megaWinSkipBtn;
	public Button epicWinSkipBtn;
	public GameObject freeSpinResult;
	public GameObject bigWinParticle;
	public GameObject megaWinParticle;
	public GameObject epicWinParticle;
	public GameObject jackPotParticle;
	public GameObject freeSpinEffect;
	public GameObject fiveofakind;
	public GameObject coinDrop;
	public GameObject autoTouch;

	// background
	[Space(10)]
	[Header("Slot BackGround")]
	public GameObject winBg;
	
	// 이미지 교체. 동영상이 아닐경우
	[Space(10)]
	[Header("Video Raw Images")]
	public RawImage bigWinRawImg;
	public RawImage megaWinRawImg;
	public RawImage epicWinRawImg;
	
	[Space(10)]
	[Header("Back To Lobby")]
	public GameObject backToLobby;

	// Rules
	[Space(10)]
	[Header("Game Rules")]
	public GameObject rule;
	public GameObject payTablePanel;
	public Image payTableImage;
	public Sprite[] payTableSprite;
	
	// Speical Offer
	[Space(10)]
	[Header("Special Offer Time")]
	public TMP_Text specialTimeText;

	// Player
	[Space(10)]
	[Header("Players")]
	public Text[] playersName = new Text[4];
	public Text[] playersRank = new Text[4];
	public Text[] playersReward = new Text[4];
	public GameObject[] playersWin = new GameObject[4];
	/// <summary>
	/// Serialized arrays take their lengths from the inspector, so these initial sizes are
	/// replaced. The groups also differ here: playersWinEffect starts with 5 slots, against 4 for
	/// the names.
	/// </summary>
	public GameObject[] playersWinEffect = new GameObject[5];
	public GameObject[] playersLike = new GameObject[4];
	public Image[] playersPic = new Image[4];
	
	// Player Time from Played Last Time
	[Space(10)]
	[Header("Slot Time")]
	public Text[] gameTime = new Text[4];
	public GameObject[] playersResult = new GameObject[5];

	// Monopoly Game
	[Space(10)]
	[Header("Slot MonoPoly")]
	public GameObject[] playersWheel = new GameObject[5];
	public GameObject[] playersPanel = new GameObject[5];
 	public GameObject[] chasingEffect = new GameObject[3];

	/// <summary>
	/// Awake runs before any Start in the scene, so readers that first touch GM._stageUi in Start
	/// or later find this instance. If a second StageUI appears, the one that wakes last replaces
	/// it.
	/// </summary>
	private void Awake ()
	{
		GM._stageUi = this;
	}
}

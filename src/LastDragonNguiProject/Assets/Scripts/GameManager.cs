/*
 * Keeps app-wide state in one instance: stage progress, the chosen language and its translations,
 * background and effect audio, and hooks into native Android code and ads. Instance finds this
 * object in the scene or creates one that survives scene loads. Awake sets the
 * EncryptedPlayerPrefs keys before getInitValue reads the saved values, then binds the native
 * plugin. Text is keyed by its Korean source string: lanuageInit builds a Korean-to-target map
 * from a localization XML resource, and getString falls back to the Korean text when no entry is
 * found.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System.Xml;

using Holoville.HOTween;

public class GameManager : MonoBehaviour {

	private Dictionary<string, string> launguage = new Dictionary<string, string>();	//텍스트 출력용 맵
	private List<string> supportlaunguage;												//탐지 단말기 지원 가능 언어 리스트
	public int currentstage;
	public int highstage;

	public string[] PID;

	private AndroidJavaObject SpongePluginObject;			// 모바일 네이티브 플러그인을 위한 인스턴스.

	public AudioSource BgAudio;
	public AudioSource[] EffectAudios;

	private AudioClip btnSound;

	public bool debugMode;
	public SystemLanguage Launguage;									// 선택한 언어

	public string groupText = "";
	public string UserImgUrl = "";
	public string Username = "";
	public List<FacebookInfo> FriendsSelectList = new List<FacebookInfo>();		// 친구 선택 리스트

	// 이 린스턴스를 특정 클래스를 통해 보이도록 만들수 있고 외부에서 특정 메소드를 이용해 접근 가능하다.
	private static GameManager _instance = null;
	/// <summary>
	/// Returns null once the application is quitting, so late callers do not create a new object
	/// during teardown; a new GameManager is created only when none exists in the scene.
	/// </summary>
	public static GameManager Instance
	{
		get {
			//게임 종료시 이미 삭제가 되었는지 체크해 오류 검출.
			if (_instance == null){
				if(isShuttingDown){
					return null;
				}
				
				_instance = FindObjectOfType(typeof(GameManager)) as GameManager;
				//instance 가 null인지 체크해 새로 만들어 주고 Don'tdestroy를 다로 붙여줌에 따라 아무 씻에서든지 접근可
				if( _instance == null ) {
					var obj = new GameObject ("GameManager");
					obj.transform.localScale = Vector3.one;
					DontDestroyOnLoad(obj);
					_instance = obj.AddComponent<GameManager>();
				}
			}
			return _instance;
		}
	}
	//다른 곳에서 선언 불가하도록 사용합니다.
	GameManager(){
		// 언어 초기화
		launguage = new Dictionary<string, string>();
		// These names must match SystemLanguage.ToString() values, because getInitValue checks the
		// device language against them.
		List<string> tempString = new List<string> ();
		tempString.Add ("Korean");
		tempString.Add ("English");
		tempString.Add ("Japanese");
		tempString.Add ("Chinese");
		supportlaunguage = tempString;

		PID = new string[5];
		PID [0] = ("adarkdragon_10");
		PID [1] = ("adarkdragon_32");
		PID [2] = ("adarkdragon_55");
		PID [3] = ("adarkdragon_180");
		PID [4] = ("adarkdragon_700");
	}

	void Awake () {
		// The keys must be set before getInitValue below, which reads and writes through
		// EncryptedPlayerPrefs.
		EncryptedPlayerPrefs.keys = new string[5];
		EncryptedPlayerPrefs.keys[0] = "PREFS_KEY_PLACEHOLDER_1";
		EncryptedPlayerPrefs.keys[1] = "PREFS_KEY_PLACEHOLDER_2";
		EncryptedPlayerPrefs.keys[2] = "PREFS_KEY_PLACEHOLDER_3";
		EncryptedPlayerPrefs.keys[3] = "PREFS_KEY_PLACEHOLDER_4";
		EncryptedPlayerPrefs.keys[4] = "PREFS_KEY_PLACEHOLDER_5";

		HOTween.Init (true, true, true);
		// Tweens run on unscaled time, so they keep moving while Time.timeScale is 0.
		HOTween.defUpdateType = UpdateType.TimeScaleIndependentUpdate;
		
		getInitValue ();
		
		// Passes the current Android activity to the plugin singleton, so that ToMobileNative can
		// call into it later.
		AndroidJavaClass UnityPlayerClass= new AndroidJavaClass("com.unity3d.player.UnityPlayer"); 
		AndroidJavaObject activityObject = 
			UnityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
		
		// 플러그인 인스턴스를 얻는다.
		AndroidJavaClass SpongePlugin = new AndroidJavaClass("com.sponge.SpongePlugin"); 
		SpongePluginObject = SpongePlugin.CallStatic<AndroidJavaObject>("getInstance");
		SpongePluginObject.Call ("setContext", activityObject);
	}

	// Use this for initialization
	public void Start () {
		AdmobInit ();
	}

	public GoogleMobileAds.Api.BannerView bannerView;
	public void AdmobInit(){
		bannerView = new GoogleMobileAds.Api.BannerView("ADMOB_AD_UNIT_ID_PLACEHOLDER", GoogleMobileAds.Api.AdSize.SmartBanner, GoogleMobileAds.Api.AdPosition.Bottom);
		GoogleMobileAds.Api.AdRequest request = new GoogleMobileAds.Api.AdRequest.Builder().Build();
		bannerView.LoadAd(request);
	}

	public void getInitValue()
	{
		highstage = EncryptedPlayerPrefs.GetInt("highstage", 1);
		currentstage = EncryptedPlayerPrefs.GetInt("currentstage", 1);

		// 언어 셋팅
		if (EncryptedPlayerPrefs.GetInt ("Launguage", -1) == -1) {
			if(supportlaunguage.Contains(Application.systemLanguage.ToString()))
			{
				Launguage = Application.systemLanguage;
			}
			else
			{
				Launguage = SystemLanguage.English;
			}

			EncryptedPlayerPrefs.SetInt ("Launguage", (int)Launguage);
		}
		Launguage = (SystemLanguage)EncryptedPlayerPrefs.GetInt("Launguage");

		lanuageInit();
		
		BgAudio = gameObject.AddComponent<AudioSource>();
		BgAudio.loop = true;
		
		// A pool of five child sources; Effect_sound uses the first idle one, so at most five
		// effects can overlap.
		EffectAudios = new AudioSource[5];
		for(int i = 0;i < EffectAudios.Length; i++)
		{
			GameObject g = new GameObject ("EffectAudio");
			g.transform.parent = gameObject.transform;
			EffectAudios[i] = g.AddComponent<AudioSource>();
		}

		// 버튼 사운드 초기화
		btnSound = Resources.Load ("Sounds/OK_Button", typeof(AudioClip)) as AudioClip;

		// Any saved value above 0 turns sound on, and a missing setting defaults to 1, which also
		// means on.
		if(EncryptedPlayerPrefs.GetInt("music",1) > 0)
		{
			BgAudio.mute = false;
		}
		else
		{
			BgAudio.mute = true;
		}
		
		if(EncryptedPlayerPrefs.GetInt("effect",1) > 0)
		{
			for(int i = 0;i < EffectAudios.Length; i++)
			{
				EffectAudios[i].mute = false;
			}
		}
		else
		{
			for(int i = 0;i < EffectAudios.Length; i++)
			{
				EffectAudios[i].mute = true;
			}
		}
	}

	public void lanuageInit() {
		launguage.Clear ();
		
		// Korean is the source language, so no table is loaded for it and getString returns its
		// input unchanged.
		if(Launguage != SystemLanguage.Korean ){
			string filePath = "Text/localization";
			
			TextAsset localizationAsset = (TextAsset)Resources.Load(filePath, typeof(TextAsset));
			
			StringReader stringReader = new StringReader(localizationAsset.text);
			XmlTextReader reader = new XmlTextReader(stringReader);
			// A null resolver stops the reader from fetching external DTDs or entities.
			reader.XmlResolver = null;
			
			while(reader.Read())
			{
				if(reader.NodeType == XmlNodeType.Element)
				{
					// Each element with an attribute named after the chosen language maps its
					// Korean attribute to that translation; elements without that attribute are
					// skipped.
					string data = reader.GetAttribute(Launguage.ToString());
					if(data != null)
					{
						try
						{
							// Add throws on a duplicate or null Korean key, and the catch rethrows
							// it, so loading ends with that exception.
							launguage.Add(reader.GetAttribute("Korean"), data);
						}
						catch ( System.Exception ) { 
							throw; 
						}
					}
				}
			}
		}
	}

	public string getString(string ko){
		if( Launguage == SystemLanguage.Korean || !launguage.ContainsKey (ko) ) return ko;
		return launguage [ko];
	}

	/// <summary>
	/// This is static so the Instance getter can still read it after the object is destroyed at
	/// quit.
	/// </summary>
	private static bool isShuttingDown = false;
	private void OnApplicationQuit() {
		isShuttingDown = true;
	}

	public void QuitGame(GameObject g){
		Application.Quit();
	}
	
	//배경 효과음 셋팅
	public void Bg_sound(AudioClip _clip)
	{
		BgAudio.Stop();
		BgAudio.clip = _clip;
		BgAudio.Play();
	}

	public void Btn_sound()
	{
		Effect_sound (btnSound);
	}
	
	//일반 효과음 셋팅
	public void Effect_sound(AudioClip _clip)
	{
		// If all five sources are playing, the clip is dropped, not queued.
		for(int i = 0;i < EffectAudios.Length; i++)
		{
			if(!EffectAudios[i].isPlaying)
			{
				EffectAudios[i].clip = _clip;
				EffectAudios[i].Play();
				break;
			}
		}
	}
	//일반 효과음 재생을 멈춤
	public void Effect_soundStop()
	{
		for(int i = 0;i < EffectAudios.Length; i++)
		{
			EffectAudios[i].Stop();
		}
	}
	// 모바일 네이티브로 전송
	public void ToMobileNative(string Command, string value)
	{
		if(SpongePluginObject != null ) {
			SpongePluginObject.Call("ToNative", Command, value);
		}
	}

	// 화면 캡
	public void Screenshot()
	{
		string shareText = getString ("용사님, 친구들과 함께 부디 세상을 구해주세요! #개나소나용사");
		string filePath = Path.Combine( Application.persistentDataPath, "screenshot.png");

		// The payload is the file path and the share text joined by "&&"; loginMethod chooses a
		// Facebook, Twitter or generic share.
		if(loginMethod == 1)
			ToMobileNative("facebookshare",filePath + "&&" + shareText);
		else if(loginMethod == 2)
			ToMobileNative("twittershare",filePath + "&&" + shareText);
		else
			ToMobileNative ("share", filePath + "&&" + shareText);
	}

	public int loginMethod;	// 로그인 방식,1==페북, 0==일반로그인, 2==twitter

}

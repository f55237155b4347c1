/*
 * Sets up one round of a Unity game scene, runs the battle and shows the result. Awake builds the
 * skill, job, special-devil and chat lists from XML resources and the saved unlocks in
 * EncryptedPlayerPrefs, and starts loading a rewarded video ad. Start fills the four portrait
 * slots and their random stats. Slot 0 is the opponent and slots 1–3 are allies. BtnClick starts
 * the battle, first through a video popup when a special devil appeared. FightOver then moves to
 * the result panel, rolls rewards, saves new unlocks and counts the attempt.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Holoville.HOTween;
	
using System.IO;
using System.Xml; 
using System.Collections.Generic;

using GoogleMobileAds.Api;


public class GameScene : MonoBehaviour
{
	public Transform EffectLayer;//fx 소환될곳 

	/// <summary>
	/// -1 means no special devil this round. Otherwise Start sets it to an index into
	/// special_devil_List and devilsImage.
	/// </summary>
	public int specialDevil = -1;

	/// <summary>
	/// Read with the same index as special_devil_List, so both must list the devils in the same
	/// order.
	/// </summary>
	public Sprite[] devilsImage;

	// player profile info
	public UI2DSprite user;// player profile
	/// <summary>
	/// Start fills four slots. Slot 0 is the round's opponent, and battleStart and FightOver copy
	/// its sprite to the enemy. Slots 1–3 become the player's allies.
	/// </summary>
	public UI2DSprite[] friends;// 끌려온 친구들

	public Sprite[] weaponImages;

	public UILabel userName;

	// 모집단체 이름
	public UILabel groupText;// 그룹명
	// 친구 이름 라벨들
	public UILabel[] friendsName;
	// 친구 직업 
	public UILabel[] friendsJob;
	//친구생명력이 라벨로 나온다.
	public UILabel[] friendsHp;
	//친구공격력이 라벨로 나온다.
	public UILabel[] friendsAttack;
	//친구스킬이 라벨로 나온다.
	public UILabel[] friendsSkill;
	//친구파워가 라벨로 나온다.
	public UILabel[] friendsPower;
	//친구방어력이 라벨로 나온다.
	public UILabel[] friendsDefense;
	//채팅 내용물
	public UILabel order;

	public UILabel chat;
	//현상금
	public UILabel ransom;
	public UILabel devilText; 
	
	// 전투시 필요한 정보
	public CharStatus[] ourside;
	/// <summary>
	/// battleStart resets its stats each round. FightOver reads its dead flag to choose between the
	/// win and loss screens.
	/// </summary>
	public CharStatus enemy;

	// 결과창 정보
	public UI2DSprite resultenemy;
	public UI2DSprite[] resultourside;

	/// <summary>
	/// FightOver hides this panel and Battle and shows Result.
	/// </summary>
	public GameObject UI;
	public GameObject Battle;
	public GameObject Result;


	/// <summary>
	/// Set by FightOver on its first call, so later calls during the same scene do nothing.
	/// </summary>
	public bool fightOver = false;
	// 나오는 대사들
	private List<string> chatlist;
	
	// 직업들
	private List<string> job_1_list;
	private List<string> job_2_list;
	
	// 스킬들
	private List<string> skill_1_list;
	private List<string> skill_2_list;

	// 스페셜 마족
	private List<string> special_devil_List;

	/// <summary>
	/// These saved lists hold what the player has won, stored as JSON arrays in
	/// EncryptedPlayerPrefs. FightOver appends to them and saves again only when an entry is new.
	/// </summary>
	private List<string> saved_skill_List;
	private List<string> saved_job_List;
	/// <summary>
	/// These are the pools Start draws ally jobs and skills from: every open-0 entry plus each
	/// tier-1 or tier-2 entry already found in the saved lists.
	/// </summary>
	private List<string> avail_skill_List;
	private List<string> avail_job_List;
	private List<string> saved_special_devil_List;



	private RewardBasedVideoAd rewardBasedVideo;

	/// <summary>
	/// Set by watchVideo as soon as the ad is requested or shown, so the next Start press goes
	/// straight to battleStart.
	/// </summary>
	public bool videoAllow = false;
	/// <summary>
	/// Set when the rating popup has been shown in this scene, so the next Main press leaves the
	/// scene.
	/// </summary>
	public bool showrating = false;
	/// <summary>
	/// The ad load starts here, before Start, to give it time to finish before the player presses
	/// Start. readFileInfo must run first because Start indexes the lists it builds.
	/// </summary>
	void Awake()
	{
		rewardBasedVideo = RewardBasedVideoAd.Instance;
		RequestRewardBasedVideo();
		 
		readFileInfo();
	}
	private void RequestRewardBasedVideo()
	{
		rewardBasedVideo.LoadAd(new AdRequest.Builder()
			.Build(),
			"ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX");
	}

	/// <summary>
	/// Builds every list from scratch. It reads the three saved JSON arrays first because the XML
	/// passes check them while sorting entries into the available pools.
	/// </summary>
	private void readFileInfo()
	{
		chatlist = new List<string>();

		job_1_list = new List<string>();
		job_2_list = new List<string>();
		
		skill_1_list = new List<string>();
		skill_2_list = new List<string>();

		saved_skill_List = new List<string>();
		saved_job_List = new List<string>();
		
		avail_skill_List = new List<string>();
		avail_job_List = new List<string>();

		special_devil_List = new List<string>();

		saved_special_devil_List = new List<string>();
		
		// The default "[]" makes a first run produce an empty list. Each JSON element is cast to
		// string.
		List<object> objects = Json.Deserialize(EncryptedPlayerPrefs.GetString("saved_skill_List","[]")) as List<object>;
		foreach(object o in objects)
		{
			saved_skill_List.Add((string)o);
		}

		objects = Json.Deserialize(EncryptedPlayerPrefs.GetString("saved_job_List","[]")) as List<object>;
		foreach(object o in objects)
		{
			saved_job_List.Add((string)o);
		}

		objects = Json.Deserialize(EncryptedPlayerPrefs.GetString("saved_special_devil_List","[]")) as List<object>;
		foreach(object o in objects)
		{
			saved_special_devil_List.Add((string)o);
		}


		TextAsset text;
		XmlTextReader textReader;

		//스킬
		text = (TextAsset)Resources.Load("Text/skill", typeof(TextAsset));
		textReader = new XmlTextReader(new StringReader( text.text ));
		// With no resolver, the reader will not fetch any external DTD or entity the resource
		// might reference.
		textReader.XmlResolver = null;
		while( textReader.Read() )
		{
			if(textReader.NodeType == XmlNodeType.Element)
			{
				string skill =  textReader.GetAttribute("skill");
				// Convert.ToInt32 returns 0 for a null string, so an element with a skill
				// attribute but no open attribute counts as always available.
				int open = System.Convert.ToInt32(textReader.GetAttribute("open"));
				if(skill != null)
				{
					// Open 0 is unlocked from the start. Open 1 is the normal reward pool. Open 2
					// is the reward pool after beating a special devil. Tiers 1 and 2 are usable
					// only once saved.
					if(open == 0)
					{
						avail_skill_List.Add(skill);
					}
					else if(open == 1)
					{
						skill_1_list.Add(skill);

						// List.Contains is a linear search. That is fine for small resource lists,
						// and it matches on exact key strings.
						if(saved_skill_List.Contains(skill))
						{
							avail_skill_List.Add(skill);
						}
					}
					else if(open == 2)
					{
						skill_2_list.Add(skill);
						
						if(saved_skill_List.Contains(skill))
						{
							avail_skill_List.Add(skill);
						}
					}
				}

			}

		}
		//직업
		text = (TextAsset)Resources.Load("Text/job", typeof(TextAsset));
		textReader = new XmlTextReader(new StringReader( text.text ));
		textReader.XmlResolver = null;
		while( textReader.Read() )
		{
			if(textReader.NodeType == XmlNodeType.Element)
			{
				string myJob =  textReader.GetAttribute("job");
				int open = System.Convert.ToInt32(textReader.GetAttribute("open"));
				// Job entries use the same open-tier rules as skills, keyed on the job attribute.
				if(myJob != null)
				{
					if(open == 0)
					{
						avail_job_List.Add(myJob);
					}
					else if(open == 1)
					{
						job_1_list.Add(myJob);

						if(saved_job_List.Contains(myJob))
						{
							avail_job_List.Add(myJob);
						}
					}
					else if(open == 2)
					{
						job_2_list.Add(myJob);

						if(saved_job_List.Contains(myJob))
						{
							avail_job_List.Add(myJob);
						}
					}
				}
				
			}
			
		}
		//특수마왕
		text = (TextAsset)Resources.Load("Text/specialdevil", typeof(TextAsset));
		textReader = new XmlTextReader(new StringReader( text.text ));
		textReader.XmlResolver = null;
		while( textReader.Read() )
		{
			if(textReader.NodeType == XmlNodeType.Element)
			{
				// Document order sets each devil's index, which must line up with devilsImage.
				string specialdevil =  textReader.GetAttribute("special");
				if(specialdevil != null)
				{
					special_devil_List.Add(specialdevil);
				}
				
			}
			
		}
		//대사
		text = (TextAsset)Resources.Load("Text/chat", typeof(TextAsset));
		textReader = new XmlTextReader(new StringReader( text.text ));
		textReader.XmlResolver = null;
		while( textReader.Read() )
		{
			if(textReader.NodeType == XmlNodeType.Element)
			{
				string chat =  textReader.GetAttribute("chat");
				if(chat != null)
				{
					// Only elements that carry a chat attribute are kept. Start picks one at
					// random.
					chatlist.Add(chat);
				}

			}

		}

	}
	// Use this for initialization
	void Start () 
	{
		// The int overload of Random.Range excludes its upper bound, so any entry can be chosen.
		// The list must not be empty.
		chat.text = GameManager.Instance.getString( chatlist[Random.Range(0,chatlist.Count)]);

		
		// The bounty is a random whole number from 0 to 999, formatted through the localized
		// template.
		ransom.text = string.Format(GameManager.Instance.getString("[현상금 : {0}억원]"),Random.Range(0,1000) );
		
		// The counter shows the attempt about to be played, zero-padded to three digits. For
		// example, trycount 6 shows as 007.
		order.text = string.Format(GameManager.Instance.getString("[ff0000]{0:D3}번째 [ffffff]모험."),(EncryptedPlayerPrefs.GetInt("trycount" , 0) + 1) );

		//배경음.
		GameManager.Instance.Bg_sound(Resources.Load("Sounds/Main",typeof(AudioClip))as AudioClip);
	
		//야생의 모험단
		groupText.text = GameManager.Instance.groupText;
		if(GameManager.Instance.UserImgUrl != null)
		{
			// The download is asynchronous. The callback replaces the profile sprite only when a
			// texture came back, so a failed load keeps the scene's default.
			GraphUtil.LoadImgFromURL (this.GetComponent<MonoBehaviour>(), GameManager.Instance.UserImgUrl , (Texture2D pictureTexture) =>	
			                          {
				if(pictureTexture != null )
				{
					user.sprite2D = Sprite.Create( pictureTexture, new Rect(0, 0, pictureTexture.width, pictureTexture.height), new Vector2() );
				}
			});
		}

	
	
		if(  GameManager.Instance.Username != null ) 
		{
			userName.text = GameManager.Instance.Username;
		}
		else 
		{
			userName.text = GameManager.Instance.getString("친구없는 나");
		}


		int defaultFriend = 0;
		// The float roll is above 0.8 about 20% of the time. That is the chance of a special devil
		// replacing slot 0.
		if(UnityEngine.Random.Range(0.0f,1.0f) > 0.8f)
		{
			specialDevil = UnityEngine.Random.Range( 0 , special_devil_List.Count );
		}

		for(int i = 0; i < 4 ; i++)
		{
			// Friends from GameManager fill slots while any remain. Once the list runs out, the
			// remaining slots get default names.
			if(GameManager.Instance.FriendsSelectList.Count > 0)
			{
				if( specialDevil > -1 && i == 0 )//스페셜 마왕에 등장을 시킨다.
				{
					friendsName[i].text = GameManager.Instance.getString( special_devil_List[specialDevil] );
					//이미지 셋팅!!
					friends[i].sprite2D = devilsImage[specialDevil];
				}
				else
				{
					// Each pick is removed from the GameManager list below, so no friend fills two
					// slots. The list stays shorter after this scene.
					int random = Random.Range(0 , GameManager.Instance.FriendsSelectList.Count);
					FacebookInfo finfo =  GameManager.Instance.FriendsSelectList[random];

					if( finfo.pictureurl != null )
					{
						// The picture arrives later through getSNSImage, which keeps the slot
						// index for its callback.
						getSNSImage(i,finfo.pictureurl);
					}

					if( finfo.name != null )
					{
						friendsName[i].text = finfo.name;
					}

					GameManager.Instance.FriendsSelectList.RemoveAt(random);
				}
			}
			else //디폴트로 채운다.
			{
				if( specialDevil > -1 && i == 0 )//스페셜 마왕에 등장을 시킨다.
				{
					friendsName[i].text = GameManager.Instance.getString( special_devil_List[specialDevil] );
					//이미지 셋팅!!
					friends[i].sprite2D = devilsImage[specialDevil];
				}
				else if(i == 0)
				{
					friendsName[i].text = GameManager.Instance.getString("알바마왕");
				}
				else
				{
					// Only slots after 0 reach here, numbered in order. With no friends and no
					// special devil, slots 1, 2 and 3 get A, B and C.
					defaultFriend++;
					string albaName = "A";
					switch(defaultFriend)
					{
					case 1:
						albaName = "A";
						break;
					case 2:
						albaName = "B";
						break;
					case 3:
						albaName = "C";
						break;
					}
					friendsName[i].text = string.Format(GameManager.Instance.getString("알바 {0}"),albaName);
				}
			}

			if(i == 0)
			{
				// Appended after the name is set, so it marks whichever name slot 0 received.
				friendsName[i].text += "!!!"; 
			}

			// Each stat is a random number from -10 to 999, shown only as text. battleStart sets
			// the real combat values separately.
			friendsHp[i].text = UnityEngine.Random.Range(-10,1000).ToString();
			friendsAttack[i].text = UnityEngine.Random.Range(-10,1000).ToString();
			friendsPower[i].text = UnityEngine.Random.Range(-10,1000).ToString();
			friendsDefense[i].text = UnityEngine.Random.Range(-10,1000).ToString();
			

			// Jobs and skills are drawn only from the available pools, so allies show only entries
			// the player has unlocked.
			int rand = UnityEngine.Random.Range(0,avail_job_List.Count);
			string recommandJob = avail_job_List[rand];
			friendsJob[i].text =GameManager.Instance.getString( recommandJob );


			
			friendsSkill[i].text = GameManager.Instance.getString(avail_skill_List[UnityEngine.Random.Range(0,avail_skill_List.Count)] );
		}

		if(specialDevil > -1)
		{
			// The special-devil prefix is added only when slot 0 holds a special devil.
			devilText.text =string.Format("{0} {1}", GameManager.Instance.getString("특수") ,GameManager.Instance.getString("마왕의 정체는 바로..") ); 
		}
		else
		{
			devilText.text = GameManager.Instance.getString("마왕의 정체는 바로..");
		}


	}

	/// <summary>
	/// Loads a friend picture asynchronously and puts it in slot idx. If the download fails, the
	/// slot keeps its current sprite.
	/// </summary>
	private void getSNSImage(int idx , string url)
	{

		GraphUtil.LoadImgFromURL (this.GetComponent<MonoBehaviour>(),url , (Texture2D pictureTexture) =>	
		                          {
			if( pictureTexture != null )
			{
				friends[idx].sprite2D = Sprite.Create( pictureTexture, new Rect(0, 0, pictureTexture.width, pictureTexture.height), new Vector2() );
			}
		});	
	}
	// Update is called once per frame
	void Update () 
	{
		// Escape toggles the back popup. It creates one when no object with that name exists and
		// destroys it otherwise. The video and rating popups use the same name, so Escape closes
		// them too.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			GameObject pupup = GameObject.Find("gotoPreviousPopUp");
			
			if(pupup == null)
			{
				GameObject Popup = (GameObject)Instantiate (Resources.Load ("Prefabs/YesNoPopUp"));
				
				Popup.name = "gotoPreviousPopUp";
				// Setting parent keeps the world transform. The prefab's local position is saved
				// first and restored, and the scale is reset, so the popup appears as authored
				// under the camera.
				Vector3 popupPos = Popup.transform.localPosition;
				//넣어준다.
				Popup.transform.parent = Camera.main.transform;
				Popup.transform.localScale = Vector3.one;
				Popup.transform.localPosition = popupPos;
				
				UIPopup popupLogic = Popup.GetComponent<UIPopup>();
				
				
				
				Popup.transform.Find ("Child/title").GetComponent<UILabel> ().text =  GameManager.Instance.getString("이전 화면");

				Popup.transform.Find ("Child/Label").GetComponent<UILabel> ().text = GameManager.Instance.getString("한 걸음 되돌아갈까요?");
				Popup.transform.Find ("Child/YesBtn/text").GetComponent<UILabel> ().text =GameManager.Instance.getString("갈거야!"); 
				Popup.transform.Find ("Child/CloseBtn/text").GetComponent<UILabel> ().text =GameManager.Instance.getString("어머! 실수"); 
				
				
				popupLogic.OnYesCallback = (GameObject g) =>
				{
					// Yes leaves the round for the LogIn scene.
					SceneManager.LoadScene("LogIn");
				};
				
				
				popupLogic.objectdestoy = true;
			}
			else
			{
				Object.Destroy(pupup);
			}
		}
	}

	/// <summary>
	/// Handles the main-panel buttons, chosen by the clicked object's name. Unknown names do
	/// nothing.
	/// </summary>
	public void BtnClick(GameObject obj)
	{
		switch(obj.name)
		{
		case "Retry":
			SceneManager.LoadScene("LogIn");
			break;
		case "Start":
			// A special devil needs the video popup once. After watchVideo sets videoAllow, Start
			// begins the battle.
			if(specialDevil > -1 && videoAllow == false)
			{
				//비디오광고를 본다.
				watchVideoPOPup();
			}
			else
			{
				battleStart();
			}
				

			break;

		case "Share":
			// Captures 1048 rows from the top of the 720×1280 render. GameManager.Screenshot then
			// uses the saved file.
			MakeSquarePngFromOurVirtualThingy(0,1048);
			// 임시 저장된 스크린샷을 불러온다.
			GameManager.Instance.Screenshot();
			break;
		}
	}

	private void watchVideoPOPup()
	{
				GameObject Popup = (GameObject)Instantiate (Resources.Load ("Prefabs/YesNoPopUp"));
				
				// Shares the back popup's name, so Update's Escape check sees it and a second
				// Escape press destroys it.
				Popup.name = "gotoPreviousPopUp";
				Vector3 popupPos = Popup.transform.localPosition;
				//넣어준다.
				Popup.transform.parent = Camera.main.transform;
				Popup.transform.localScale = Vector3.one;
				Popup.transform.localPosition = popupPos;
				
				UIPopup popupLogic = Popup.GetComponent<UIPopup>();
				
				
				
				Popup.transform.Find ("Child/title").GetComponent<UILabel> ().text =  GameManager.Instance.getString("비디오 보기");
				
		Popup.transform.Find ("Child/Label").GetComponent<UILabel> ().text = GameManager.Instance.getString("특수마왕이 출현했습니다! 특수마왕은 동영상 시청 관문을 클리어해야 도전가능합니다!");
				Popup.transform.Find ("Child/YesBtn/text").GetComponent<UILabel> ().text =GameManager.Instance.getString("할수없지"); 
				Popup.transform.Find ("Child/CloseBtn/text").GetComponent<UILabel> ().text =GameManager.Instance.getString("포기한다"); 
				
				
				popupLogic.OnYesCallback = (GameObject g) =>
				{
					watchVideo();
				};
		// Declining the video abandons the round and returns to LogIn.
		popupLogic.OnCloseCallback = (GameObject g) =>
		{
			SceneManager.LoadScene("LogIn");
		};
				
				
				popupLogic.objectdestoy = true;

	}

	/// <summary>
	/// If an ad is ready it is shown. Otherwise another load is requested, and the player can press
	/// Start again.
	/// </summary>
	private void watchVideo()
	{
		videoAllow = true;
		if (this.rewardBasedVideo.IsLoaded())
		{
			this.rewardBasedVideo.Show();
		}
		else
		{
			RequestRewardBasedVideo();
		}
	}
	private void battleStart()
	{
		// The Battle panel is activated before the stats are written below.
		Battle.SetActive (true);
		
		
		// 데이터 셋팅
		enemy.transform.Find ("picture").GetComponent<UI2DSprite> ().sprite2D = friends[0].sprite2D;
		// Base enemy: 20 health, attack 1.5–2.0 and delay 1.0–1.5. Each float range includes both
		// ends.
		enemy.MaxHealth = 20.0f;
		enemy.attack_power = Random.Range (1.5f, 2.0f);
		enemy.attack_delay = Random.Range (1.0f, 1.5f);
		
		// A special devil always gets the boost, and otherwise a coin flip decides. For example,
		// health 20 becomes 22, attack 1.8 becomes 1.98, and delay 1.05 becomes 1.0.
		if (specialDevil > -1 || Random.Range (0.0f, 1.0f) >= 0.5f)
		{
			Debug.Log("패배 확률 80%");
			enemy.MaxHealth *= 1.1f;
			enemy.attack_power *= 1.1f;
			enemy.attack_delay /= 1.05f;
		}
		
		// 우리측 캐릭터 셋팅
		for (int i = 0; i < 4; i++)
		{
			if(i == 0)
			{
				// Ally slot 0 shows the player's own portrait. Slots 1–3 copy the friends'
				// sprites, and friends[0] stays the enemy.
				ourside [i].transform.Find ("picture").GetComponent<UI2DSprite> ().sprite2D = user.sprite2D;
			}
			else
			{
				ourside [i].transform.Find ("picture").GetComponent<UI2DSprite> ().sprite2D = friends[i].sprite2D;
			}
			
			// Each ally has 4 health, attack 1–2 and a delay of 2–3.
			ourside [i].MaxHealth = 4.0f;
			ourside [i].attack_power = Random.Range (1.0f, 2.0f);
			ourside [i].attack_delay = Random.Range (2.0f, 3.0f);
		}
		
		GameManager.Instance.Bg_sound(Resources.Load("Sounds/Battle",typeof(AudioClip))as AudioClip);
	}
	
	/// <summary>
	/// Ends the fight once. It counts the attempt, stops the music, and after about a second fills
	/// the result panel from the enemy's dead flag.
	/// </summary>
	public void FightOver()
	{
		if(!fightOver)
		{
			
			int trycount = EncryptedPlayerPrefs.GetInt("trycount", 0);
			// The count goes up here, before the result screen. ResultBtnClick's rating check sees
			// this new value.
			EncryptedPlayerPrefs.SetInt( "trycount", trycount + 1);
			
			GameManager.Instance.BgAudio.Stop ();
			
			fightOver = true;
			// Tweening localPosition to its current value moves nothing. It only delays the
			// OnComplete work by one second.
			HOTween.To (transform, 
			            1.0f, 
			            new TweenParms().Prop("localPosition", transform.localPosition)
			            .OnComplete( delegate() {
				UI.SetActive (false);
				Battle.SetActive (false);
				Result.SetActive (true);
				Transform desc = Result.transform.Find("child/description");
				
				// The result screen reuses the same portrait mapping as battleStart.
				resultenemy.sprite2D = friends[0].sprite2D;
				
				
				for(int i  = 0 ; i < 4 ; i++)
				{
					if(i == 0 )
					{
						resultourside[i].sprite2D = user.sprite2D;
					}
					else
					{
						resultourside[i].sprite2D = friends[i].sprite2D;
					}
				}
				
				
				if (enemy.dead)
				{
					// 나 승리시
					
					//victory bgm 
					GameManager.Instance.Bg_sound(Resources.Load("Sounds/Win",typeof(AudioClip))as AudioClip);
					
					 Result.transform.Find("child/bar2/text").GetComponent<UILabel>().text =GameManager.Instance.groupText + " " + GameManager.Instance.getString("승리!!");

					if(specialDevil > -1)
					{
						string s_devil = special_devil_List[specialDevil];

						desc.Find("devilImage").GetComponent<UI2DSprite>().sprite2D = devilsImage[specialDevil];

						// A beaten special devil is recorded once and saved. Repeat wins change
						// nothing.
						if(saved_special_devil_List.Contains( s_devil ) == false)
						{
							saved_special_devil_List.Add( s_devil );
							EncryptedPlayerPrefs.SetString("saved_special_devil_List", Json.Serialize(saved_special_devil_List));
						}

					}
					else
					{
						desc.Find("d8").gameObject.SetActive(false);
						desc.Find("devilImage").gameObject.SetActive(false);
					}
					
					
					// A job reward is given 70% of the time. It comes from the tier-2 pool after a
					// special devil and from the tier-1 pool otherwise. Only new jobs are saved,
					// and they join avail_job_List the next time readFileInfo runs.
					if(Random.Range(0.0f,1.0f )< 0.7f )
					{
						string job = job_1_list[Random.Range(0 , job_1_list.Count)];
						if(specialDevil > -1)
						{
							job = job_2_list[Random.Range(0 , job_2_list.Count)];
						}
						desc.Find("d6/detail").GetComponent<UILabel>().text = GameManager.Instance.getString(job);
						if(saved_job_List.Contains( job ) == false)
						{
							saved_job_List.Add( job );
							EncryptedPlayerPrefs.SetString("saved_job_List", Json.Serialize(saved_job_List));
						}
					}
					else
					{
						desc.Find("d6").gameObject.SetActive(false);
					}
					
					
					// A skill reward is given half the time, with the same tier rule and the same
					// save-only-if-new rule as jobs.
					if(Random.Range(0.0f,1.0f )< 0.5f )
					{
						string skill = skill_1_list[Random.Range(0 , skill_1_list.Count)];
						if(specialDevil > -1)
						{
							skill = skill_2_list[Random.Range(0 , skill_2_list.Count)];
						}
						desc.Find("d7/detail").GetComponent<UILabel>().text = GameManager.Instance.getString(skill);
						if(saved_skill_List.Contains( skill ) == false)
						{
							saved_skill_List.Add( skill );
							EncryptedPlayerPrefs.SetString("saved_skill_List", Json.Serialize(saved_skill_List));
						}

					}
					else
					{
						desc.Find("d7").gameObject.SetActive(false);
					}
					
					
					
				}
				else             
				{
					//Losebgm
					GameManager.Instance.Bg_sound(Resources.Load("Sounds/Lose",typeof(AudioClip))as AudioClip);
					
					// 나 패배시
					Result.transform.Find("child/bar2/text").GetComponent<UILabel>().text =GameManager.Instance.groupText+ " " + GameManager.Instance.getString("패배!!");
					
					
					// A loss hides every reward row and the devil image.
					desc.Find("devilImage").gameObject.SetActive(false);
					
					desc.Find("d6").gameObject.SetActive(false);
					desc.Find("d7").gameObject.SetActive(false);
					desc.Find("d8").gameObject.SetActive(false);
					
				}
				
				
				// 채점
				for(int i = 1 ; i < 6 ; i++)
				{
					// Rows d1 to d5 get random scores from -10 to 100. The reward rows d6 to d8
					// are never touched by this loop.
					int cal =  UnityEngine.Random.Range(-10,101);
					UILabel uilabel =	desc.Find("d" + i.ToString() + "/detail").GetComponent<UILabel>();
					uilabel.text = string.Format( GameManager.Instance.getString("{0}점"),cal);
					
					// A negative score turns both the value and its parent row label red.
					if(cal < 0 )
					{
						uilabel.color = Color.red;
						uilabel.transform.parent.GetComponent<UILabel>().color = Color.red;
					}
				}
				
				
				
				
			}) );
		}
	}
	/// <summary>
	/// Handles the result-panel buttons by object name.
	/// </summary>
	public void ResultBtnClick(GameObject obj)
	{
		switch(obj.name)
		{
		case "Main":
			// The rating prompt is tried only if the player has never rated and it has not been
			// shown in this scene.
			if(showrating == false && EncryptedPlayerPrefs.GetInt("rating" ,0) == 0)// 레이팅 유도!
			{
				// trycount has already been raised by FightOver. The prompt appears after attempts
				// 4, 9, 14 and so on, when the count modulo 5 is 4.
				if(EncryptedPlayerPrefs.GetInt("trycount" , 0) % 5 == 4 )
				{
					ratePopUp();
				}
				else
				{
					SceneManager.LoadScene("LogIn");
				}
			}
			else
			{
				SceneManager.LoadScene("LogIn");
			}
			break;
		case "Share":
			// Captures 864 rows starting 115 rows below the top of the 720×1280 render.
			MakeSquarePngFromOurVirtualThingy(115,864);
			GameManager.Instance.Screenshot();
			break;
		}
	}

	private void ratePopUp()
	{
		// Set first, so once the popup closes, the next Main press loads LogIn.
		showrating = true;
		
		GameObject Popup = (GameObject)Instantiate (Resources.Load ("Prefabs/YesNoPopUp"));
		
		Popup.name = "gotoPreviousPopUp";
		
		
		
		Vector3 popupPos = Popup.transform.localPosition;
		
		
		//넣어준다.
		Popup.transform.parent = Camera.main.transform;
		Popup.transform.localScale = Vector3.one;
		Popup.transform.localPosition = popupPos;
		
		UIPopup popupLogic = Popup.GetComponent<UIPopup>();
		
		
		
		Popup.transform.Find ("Child/title").GetComponent<UILabel> ().text =  GameManager.Instance.getString("즐겁게 플레이 하셨나요?");
		Popup.transform.Find ("Child/Label").GetComponent<UILabel> ().text = GameManager.Instance.getString("제발 별5개랑 한줄 리뷰를 남겨주시면 업데이트도 잘하고 착하게 살겠습니다.ㅠㅠ.");
		Popup.transform.Find ("Child/YesBtn/text").GetComponent<UILabel> ().text =GameManager.Instance.getString("그래 인심쓰지"); 
		Popup.transform.Find ("Child/CloseBtn/text").GetComponent<UILabel> ().text =GameManager.Instance.getString("아직은 때가.."); 
		
		
		popupLogic.OnYesCallback = (GameObject g) =>
		{
			// Asks the native side to open rating and stores the flag, so the prompt is never
			// offered again.
			GameManager.Instance.ToMobileNative("rating", string.Empty);
			EncryptedPlayerPrefs.SetInt("rating" , 1);
		};
		
		// Closing does nothing more, and the player stays on the result screen.
		popupLogic.OnCloseCallback = (GameObject g) =>
		{
		};
		
		popupLogic.objectdestoy = true;
		
	}

	/// <summary>
	/// Renders the main camera into a 720×1280 texture and keeps a horizontal band of it. The band
	/// starts start rows from the top and is height rows tall. It is written as screenshot.png in
	/// persistent storage.
	/// </summary>
	public static void MakeSquarePngFromOurVirtualThingy(int start , int height)
	{
		int width = 720;
		RenderTexture rt = new RenderTexture (width, 1280, 24);

		// The camera is pointed at the render texture only for this one Render call and reset
		// afterwards, so normal drawing is unaffected.
		Camera.main.targetTexture = rt;
		Camera.main.Render ();
		
		RenderTexture.active = rt;
		Texture2D screenShot = new Texture2D(width, height, TextureFormat.RGB24, false);
		// ReadPixels counts rows from the bottom, so the top offset is converted. For example,
		// start 115 and height 864 give y = 1280 − 864 − 115 = 301.
		screenShot.ReadPixels(new Rect(0, 1280 - height - start, width, height), 0, 0);
		RenderTexture.active = null;
		
		Camera.main.targetTexture = null;
		
		byte[] bytes = screenShot.EncodeToPNG();
		
		string destination = Path.Combine(Application.persistentDataPath, "screenshot.png");
		// Each call overwrites the same file.
		File.WriteAllBytes(destination, bytes);

		
	}
}

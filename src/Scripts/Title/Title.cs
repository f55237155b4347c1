/*
 * Runs the title screen. Awake first loads the saved unlock lists and the skill, job and special
 * devil definitions into lists, and the collect popup reads them later. Button handlers start
 * play, open the settings popup with the current sound and language state, or fill the collect
 * popup's three tabs on its first opening. Settings changes are written to EncryptedPlayerPrefs
 * and applied to GameManager's audio sources at once. A language change reloads the Title scene,
 * so Awake runs again with the new language.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Xml;
using System.IO;

public class Title : MonoBehaviour {

	public GameObject settingPopup, collectPopup;

	//Data
	public UI2DSprite LogoTitle;

	#region CollectPopup 
	public GameObject JobTap;
	public GameObject SkillTap;
	public GameObject DevilTap;

	public Sprite FocusTap,UnFocusTap;	

	public Sprite[] devilsImage, devilsGrayImage, logoImage;
	public NGUIBtn JobBtn, SkillBtn, DevilBtn;

	private Dictionary<string, string> supportlaunguage = new Dictionary<string, string> { { "Korean", "한국어" }, { "English", "English" }, { "Japanese", "日本語" }, { "Chinese", "简体中文" }};


	/// <summary>
	/// Definitions grouped by their "open" attribute: 0 and 1 make up the normal section and 2 the
	/// special section. The saved_ lists hold the names the player has unlocked.
	/// </summary>
	private List<string> job_0_list, job_1_list, job_2_list;
	private List<string> skill_0_list, skill_1_list, skill_2_list;

	private List<string> special_devil_List;

	private List<string> saved_skill_List,saved_job_List,saved_special_devil_List;


	/// <summary>
	/// Set the first time the collect popup opens, so its cells are instantiated only once per
	/// scene load.
	/// </summary>
	private bool collectPopupShowed = false;
	#endregion

	#region Setting

	public Sprite SoundOn, SoundOff;

	public UI2DSprite music2DSprite, effect2DSprite;

	public UILabel Launguagetext, order;

	#endregion
	void Awake()
	{
		// The shown number is the stored try count plus one, padded to three digits, so a count of
		// 4 shows "005".
		order.text = string.Format(GameManager.Instance.getString("[ff0000]{0:D3}번째 [ffffff]모험."),EncryptedPlayerPrefs.GetInt("trycount", 0) + 1);

		readFileInfo();

		// Languages other than Korean and Japanese keep whatever logo sprite the scene assigned.
		if (GameManager.Instance.Launguage == SystemLanguage.Korean) {
			LogoTitle.sprite2D = logoImage[0];
		} else if (GameManager.Instance.Launguage == SystemLanguage.Japanese) {
			LogoTitle.sprite2D = logoImage[1];
		}
		LogoTitle.MakePixelPerfect ();
	}

	/// <summary>
	/// Fills every collect list. Each saved list is stored as a JSON array string and defaults to
	/// "[]". If the stored value does not deserialize to a List&lt;object&gt;, tempList is null and
	/// the foreach throws. An element that is not a string throws on the cast.
	/// </summary>
	void readFileInfo() {

		job_0_list = new List<string>();

		job_1_list = new List<string>();

		job_2_list = new List<string>();

		skill_0_list = new List<string>();

		skill_1_list = new List<string>();

		skill_2_list = new List<string>();

		saved_skill_List = new List<string>();

		saved_job_List = new List<string>();

		special_devil_List = new List<string>();

		saved_special_devil_List = new List<string>();

		//collect
		List<object> tempList;

		tempList = Json.Deserialize(EncryptedPlayerPrefs.GetString("saved_skill_List", "[]")) as List<object>;

		foreach (string temp in tempList) {
			saved_skill_List.Add (temp);
		}

		tempList = Json.Deserialize(EncryptedPlayerPrefs.GetString("saved_job_List", "[]")) as List<object>;

		foreach (string temp in tempList) {
			saved_job_List.Add (temp);
		}

		tempList = Json.Deserialize(EncryptedPlayerPrefs.GetString("saved_special_devil_List", "[]")) as List<object>;

		foreach (string temp in tempList) {
			saved_special_devil_List.Add (temp);
		}

		//skill
		TextAsset bindata = (TextAsset)Resources.Load("Text/skill", typeof(TextAsset));

		// Setting XmlResolver to null stops the reader from fetching external resources that the
		// XML refers to.
		XmlTextReader reader = new XmlTextReader(new StringReader(bindata.text));
		reader.XmlResolver = null;
		while (reader.Read()) {
			if (reader.NodeType == XmlNodeType.Element)
			{
				string skill = reader.GetAttribute ("skill");
				// Convert.ToInt32 of a missing attribute (null) gives 0, so such elements land in
				// the open-0 list. A non-numeric value throws, and values other than 0, 1 or 2 are
				// dropped.
				int open = System.Convert.ToInt32(reader.GetAttribute ("open"));

				// Only elements that carry a skill attribute are recorded; the root and any other
				// elements are skipped.
				if (skill != null) {
					if (open == 0) {
						skill_0_list.Add (skill);
					} else if (open == 1) {
						skill_1_list.Add (skill);
					} else if (open == 2) {
						skill_2_list.Add (skill);
					}
				}
			}
		}

		//job
		bindata = (TextAsset)Resources.Load("Text/job", typeof(TextAsset));

		reader = new XmlTextReader(new StringReader(bindata.text));
		reader.XmlResolver = null;
		while (reader.Read()) {
			if (reader.NodeType == XmlNodeType.Element)
			{
				string job = reader.GetAttribute ("job");
				int open = System.Convert.ToInt32(reader.GetAttribute ("open"));

				if (job != null) {
					if (open == 0) {
						job_0_list.Add (job);
					} else if (open == 1) {
						job_1_list.Add (job);
					} else if (open == 2) {
						job_2_list.Add (job);
					}
				}
			}
		}

		//Special Devil
		bindata = (TextAsset)Resources.Load("Text/specialdevil", typeof(TextAsset));

		reader = new XmlTextReader(new StringReader(bindata.text));
		reader.XmlResolver = null;
		// Special devils are kept in file order, and fillDevilTap uses that position to pick
		// sprites from devilsImage and devilsGrayImage.
		while (reader.Read()) {
			if (reader.NodeType == XmlNodeType.Element)
			{
				string special = reader.GetAttribute ("special");

				if (special != null) {
					special_devil_List.Add (special);
				}
			}
		}
	}
	void Start () {

		GameManager.Instance.Bg_sound(Resources.Load("Sounds/Main", typeof(AudioClip)) as AudioClip);
	}

	private void OnDisable()
	{
		// Skipped when the manager is already gone, for example while the application is shutting
		// down.
		if (GameManager.Instance != null) {
			GameManager.Instance.BgAudio.Stop();
		}
	}
	void Update () {
		// Escape toggles the quit popup. If one named "quitPopUp" exists it is destroyed;
		// otherwise a new one is created. The name is what lets the next press find it.
		if (Input.GetKeyDown (KeyCode.Escape)) {
			GameObject isquit = GameObject.Find("quitPopUp");
			if (isquit == null)
			{
				GameObject quitPopup = Instantiate (Resources.Load ("Prefabs/YesNoPopUp")) as GameObject;
                quitPopup.name = "quitPopUp";

                // The prefab's local position is read before reparenting and restored afterwards,
                // so it keeps the same offset relative to the main camera.
                Vector3 pos = quitPopup.transform.localPosition;

                quitPopup.transform.parent = Camera.main.transform;
                quitPopup.transform.localScale = Vector3.one;
                quitPopup.transform.localPosition = pos;

                UIPopup uiPopup =quitPopup.GetComponent<UIPopup>();

				quitPopup.transform.Find ("Child/title").GetComponent<UILabel> ().text = GameManager.Instance.getString("게임 종료");
				quitPopup.transform.Find ("Child/Label").GetComponent<UILabel> ().text = GameManager.Instance.getString("정말 이대로 떠나실건가요?;ㅁ;");
				quitPopup.transform.Find ("Child/YesBtn/text").GetComponent<UILabel> ().text = GameManager.Instance.getString("갈거야!");
				quitPopup.transform.Find ("Child/CloseBtn/text").GetComponent<UILabel>().text = GameManager.Instance.getString("어머! 실수");

				uiPopup.OnYesCallback = delegate(GameObject g) {

					Application.Quit();
				};


                uiPopup.objectdestoy = true;
            }
            else {
                Destroy(isquit);
			}
		}
	}

	/// <summary>
	/// Looks up the display name by the clicked object's name, which must be a key of
	/// supportlaunguage or the indexer throws. It then scans SystemLanguage values 0 to 41 for a
	/// name match. If none matches, the current language is saved unchanged. Reloading Title makes
	/// Awake relabel the screen.
	/// </summary>
	private void launguageSelect(GameObject obj) {

		Launguagetext.text = supportlaunguage [obj.transform.name];
		for (int i = 0; i < 42; i++) {
			SystemLanguage temp = (SystemLanguage)i;

			if (temp.ToString () == obj.transform.name) {
				GameManager.Instance.Launguage = temp;
				break;
			}
		}
		EncryptedPlayerPrefs.SetInt("Launguage",(int)GameManager.Instance.Launguage);

		GameManager.Instance.lanuageInit ();

		SceneManager.LoadScene ("Title");

	}

	#region BtnClick
	public void BtnClick(GameObject obj) {
		switch (obj.name) {

		case "play":

			SceneManager.LoadScene ("LogIn");

			break;

		case "setting":

			settingPopup.SetActive (true);

			// Resets the sub panel's clip offset and position each time the popup opens, so it
			// starts from the same place rather than where it was left.
			UIPanel panel = settingPopup.transform.Find ("child/menu/SubPanel").GetComponent<UIPanel> ();

			panel.clipOffset = new Vector2 (0f, -344f);

			panel.transform.localPosition = Vector3.zero;


			//sound
			if(EncryptedPlayerPrefs.GetInt("music",1) > 0){
				music2DSprite.sprite2D = SoundOn;
			}else{
				music2DSprite.sprite2D = SoundOff;
			}
			if(EncryptedPlayerPrefs.GetInt("effect",1) > 0){
				effect2DSprite.sprite2D = SoundOn;
			}else{
				effect2DSprite.sprite2D = SoundOff;
			}
			Launguagetext.text = supportlaunguage [GameManager.Instance.Launguage.ToString()];

			break;

		case "collect":
			collectPopup.SetActive (true);

			//collectPopup Fill
			if (collectPopupShowed == false) {

				collectPopupShowed = true;

				//Job-------------------------------------------
				filljobTap();

				//skill--------------------------------------
				fillskillTap();


				//Special Devil-------------------------------------------
				fillDevilTap();
			}
			break;
		}
	}

	/// <summary>
	/// Fills the job tab. Open-0 and open-1 jobs share the first table. Open-0 names are always
	/// shown, and open-1 names show "???" until saved. Special jobs go in the second table in
	/// yellow. i counts saved jobs that are special.
	/// </summary>
	void filljobTap() {

		Transform Tap = collectPopup.transform.Find ("child/JobTap");

		int i = 0;

		for (int j = 0; j < saved_job_List.Count; j++) {
			if (job_2_list.Contains (saved_job_List [j])) {
				i++;
			}
		}

		// The normal count assumes every saved job that is not special belongs to the normal
		// group. With 3 open-0 jobs, 4 open-1 jobs and 3 saved jobs of which 1 is special, i is 1
		// and the label shows (3+3-1)/(3+4) = 5/7.
		Tap.Find ("SubPanel1/text").GetComponent<UILabel> ().text = string.Format ("{0} {1}({2}/{3})", GameManager.Instance.getString("일반"),GameManager.Instance.getString("직업"), 
			job_0_list.Count + saved_job_List.Count - i, job_0_list.Count + job_1_list.Count);

		UITable job_0_Table = Tap.Find ("SubPanel1/Table").GetComponent<UITable> ();

		foreach (string job in job_0_list) {
			GameObject job_Cell_0 = Instantiate (Resources.Load ("Prefabs/jobText")) as GameObject;
			job_Cell_0.name = job;
			job_Cell_0.transform.parent = job_0_Table.transform;
			job_Cell_0.transform.localScale = Vector3.one;
			job_Cell_0.transform.localPosition = Vector3.zero;

			job_Cell_0.GetComponent<UILabel> ().text = GameManager.Instance.getString( job);
		}



		foreach (string job in job_1_list) {
			GameObject job_Cell_1 = Instantiate (Resources.Load ("Prefabs/jobText")) as GameObject;
			job_Cell_1.name = job;
			job_Cell_1.transform.parent = job_0_Table.transform;
			job_Cell_1.transform.localScale = Vector3.one;
			job_Cell_1.transform.localPosition = Vector3.zero;
			if (saved_job_List.Contains (job) == false) {
				job_Cell_1.GetComponent<UILabel> ().text ="???";
			} else {
				job_Cell_1.GetComponent<UILabel> ().text =GameManager.Instance.getString( job);
			}
		}
		// Reposition lays out the cells just added; it runs after each table is filled.
		job_0_Table.Reposition ();

		Tap.Find ("SubPanel2/text").GetComponent<UILabel> ().text = string.Format ("{0} {1}({2}/{3})", GameManager.Instance.getString("특수"),GameManager.Instance.getString("직업"), i, job_2_list.Count);

		job_0_Table = Tap.Find ("SubPanel2/Table").GetComponent<UITable> ();

		foreach (string job in job_2_list) {
			GameObject job_Cell_2 = Instantiate (Resources.Load ("Prefabs/jobText")) as GameObject;
			job_Cell_2.name = job;
			job_Cell_2.transform.parent = job_0_Table.transform;
			job_Cell_2.transform.localScale = Vector3.one;
			job_Cell_2.transform.localPosition = Vector3.zero;
			job_Cell_2.GetComponent<UILabel> ().color = Color.yellow;

			if (saved_job_List.Contains (job) == false) {
				job_Cell_2.GetComponent<UILabel> ().text ="???";
			} else {
				job_Cell_2.GetComponent<UILabel> ().text =GameManager.Instance.getString( job);
			}
		}
		job_0_Table.Reposition ();
	}

	/// <summary>
	/// Mirrors filljobTap for skills, counting and laying out cells the same way with the jobText
	/// prefab.
	/// </summary>
	void fillskillTap() {
		Transform Tap = collectPopup.transform.Find ("child/SkillTap");


		int i = 0;

		for (int j = 0; j < saved_skill_List.Count; j++) {
			if (skill_2_list.Contains (saved_skill_List[j])) {
				i++;
			}
		}

		// Same arithmetic as the job tab: open-0 count plus saved skills, minus the saved ones
		// that are special, over open-0 plus open-1.
		Tap.Find ("SubPanel1/text").GetComponent<UILabel> ().text = string.Format ("{0} {1}({2}/{3})", GameManager.Instance.getString("일반"), GameManager.Instance.getString("스킬"),
			skill_0_list.Count + saved_skill_List.Count - i, skill_0_list.Count + skill_1_list.Count);

		UITable skill_0_Table = Tap.Find ("SubPanel1/Table").GetComponent<UITable> ();

		foreach (string skill in skill_0_list) {
			GameObject skill_Cell_0 = Instantiate (Resources.Load ("Prefabs/jobText")) as GameObject;
			skill_Cell_0.name = skill;
			skill_Cell_0.transform.parent = skill_0_Table.transform;
			skill_Cell_0.transform.localScale = Vector3.one;
			skill_Cell_0.transform.localPosition = Vector3.zero;

			skill_Cell_0.GetComponent<UILabel> ().text =GameManager.Instance.getString( skill);
		}



		foreach (string skill in skill_1_list) {
			GameObject skill_Cell_1 = Instantiate (Resources.Load ("Prefabs/jobText")) as GameObject;
			skill_Cell_1.name = skill;
			skill_Cell_1.transform.parent = skill_0_Table.transform;
			skill_Cell_1.transform.localScale = Vector3.one;
			skill_Cell_1.transform.localPosition = Vector3.zero;
			if (saved_skill_List.Contains (skill) == false) {
				skill_Cell_1.GetComponent<UILabel> ().text ="???";
			} else {
				skill_Cell_1.GetComponent<UILabel> ().text =GameManager.Instance.getString( skill);
			}
		}
		skill_0_Table.Reposition ();

		Tap.Find ("SubPanel2/text").GetComponent<UILabel> ().text = string.Format ("{0} {1}({2}/{3})", GameManager.Instance.getString("특수"),GameManager.Instance.getString("스킬"), i, skill_2_list.Count);

		skill_0_Table = Tap.Find ("SubPanel2/Table").GetComponent<UITable> ();

		foreach (string skill in skill_2_list) {


			GameObject skill_Cell_2 = Instantiate (Resources.Load ("Prefabs/jobText")) as GameObject;
			skill_Cell_2.name = skill;
			skill_Cell_2.transform.parent = skill_0_Table.transform;
			skill_Cell_2.transform.localScale = Vector3.one;
			skill_Cell_2.transform.localPosition = Vector3.zero;
			skill_Cell_2.GetComponent<UILabel> ().color = Color.yellow;

			if (saved_skill_List.Contains (skill) == false) {
				skill_Cell_2.GetComponent<UILabel> ().text = "???";
			} else {
				skill_Cell_2.GetComponent<UILabel> ().text = GameManager.Instance.getString( skill);
			}


		}
		skill_0_Table.Reposition ();
	}

	void fillDevilTap() {
		Transform Tap = collectPopup.transform.Find ("child/DevilTap");

		// Shows how many special devils are saved out of all defined, for example 2/5.
		Tap.Find ("SubPanel1/text").GetComponent<UILabel> ().text = string.Format ("{0}({1}/{2})", GameManager.Instance.getString("특수마왕"), saved_special_devil_List.Count, special_devil_List.Count);

		UITable special_devil_Table = Tap.Find ("SubPanel1/Table").GetComponent<UITable> ();

		// Sprites are picked by list position, so devilsImage and devilsGrayImage need at least as
		// many entries as special_devil_List, in the same order.
		for (int i = 0; i < special_devil_List.Count; i++) {
			string devil = special_devil_List [i];

			GameObject devil_Cell = Instantiate (Resources.Load ("Prefabs/devilImage")) as GameObject;
			devil_Cell.name = devil;
			devil_Cell.transform.parent = special_devil_Table.transform;
			devil_Cell.transform.localScale = Vector3.one;
			devil_Cell.transform.localPosition = Vector3.zero;

			if (saved_special_devil_List.Contains (devil)) {
				devil_Cell.GetComponent<UI2DSprite> ().sprite2D = devilsImage [i];
			} else {
				devil_Cell.GetComponent<UI2DSprite> ().sprite2D = devilsGrayImage [i];

			}
		}
		special_devil_Table.Reposition ();
	}

	/// <summary>
	/// Hides all three tabs and unfocuses their buttons before showing the one clicked. An
	/// unrecognised name leaves every tab hidden.
	/// </summary>
	private void TabBtnClick(GameObject obj) {
		JobTap.SetActive (false);
		SkillTap.SetActive (false);
		DevilTap.SetActive (false);

		JobBtn.ui2DSprite.sprite2D = UnFocusTap;
		SkillBtn.ui2DSprite.sprite2D = UnFocusTap;
		DevilBtn.ui2DSprite.sprite2D = UnFocusTap;
		switch (obj.name) {

		case "JobBtn":
			JobTap.SetActive (true);
			JobBtn.ui2DSprite.sprite2D = FocusTap;
			break;
		case "SkillBtn" :
			SkillTap.SetActive (true);
			SkillBtn.ui2DSprite.sprite2D = FocusTap;

			break;
		case "DevilBtn" :
			DevilTap.SetActive (true);
			DevilBtn.ui2DSprite.sprite2D = FocusTap;

			break;
		}
	}

	public void collectBtnClick(GameObject obj) {

		switch (obj.name) {
		case "Back":

			collectPopup.SetActive (false);

			break;
		case "Share":

			// Calls GameScene.MakeSquarePngFromOurVirtualThingy before GameManager's Screenshot.
			GameScene.MakeSquarePngFromOurVirtualThingy (0,1008);

			GameManager.Instance.Screenshot ();

			break;
		}
	}
	#endregion BtnClick

	#region Setting
	/// <summary>
	/// Each button flips its stored flag between 1 and 0, updates its icon, and mutes or unmutes
	/// the matching GameManager sources straight away, so no restart is needed.
	/// </summary>
	public void SoundBtnClick(GameObject obj) {
		if (obj.name == "Music") {
			if (EncryptedPlayerPrefs.GetInt ("music", 1) > 0) {
				EncryptedPlayerPrefs.SetInt("music",0);
				GameManager.Instance.BgAudio.mute = true;
				music2DSprite.sprite2D = SoundOff;
			} else {
				EncryptedPlayerPrefs.SetInt("music",1);
				GameManager.Instance.BgAudio.mute = false;
				music2DSprite.sprite2D = SoundOn;
			}


		} else if (obj.name == "Effect") {
			if (EncryptedPlayerPrefs.GetInt ("effect", 1) > 0) {
				EncryptedPlayerPrefs.SetInt("effect",0);
				// Every effect source is muted, not just one that is playing, so effects started
				// later stay silent too.
				for (int i = 0; i < GameManager.Instance.EffectAudios.Length; i++) {
					GameManager.Instance.EffectAudios [i].mute = true;
				}
				effect2DSprite.sprite2D = SoundOff;
			} else {
				EncryptedPlayerPrefs.SetInt("effect",1);

				for (int i = 0; i < GameManager.Instance.EffectAudios.Length; i++) {
					GameManager.Instance.EffectAudios [i].mute = false;
				}
				effect2DSprite.sprite2D = SoundOn;
			}
		}
	}

	void settingInactive() {
		settingPopup.SetActive (false);
	}
	#endregion
}

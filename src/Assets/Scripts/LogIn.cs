/*
 * Runs the login screen. Start sets up the Facebook and Twitter plugins and the background music.
 * Two UI panels then let the player pick a login route, and afterwards start the game or go back.
 * Picking Facebook or Twitter clears the player fields on the GameManager singleton and shows the
 * Waiting overlay; SelectLogin then fetches profile and friend data, either at once or after the
 * service's login event fires. Callbacks fill Username, UserImgUrl and FriendsSelectList
 * asynchronously, and the Start button copies the group label into GameManager before loading the
 * Game scene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class LogIn : MonoBehaviour {

    /// <summary>
    /// UI1 is the login-choice panel and UI2 the Start/Back panel; the click handlers swap which
    /// one is active.
    /// </summary>
    public GameObject UI1;
    public GameObject UI2;
    /// <summary>
    /// Overlay shown while login requests are in flight; the last fetch callback of each route
    /// hides it.
    /// </summary>
    public GameObject Waiting;
    /// <summary>
    /// Its text is set per login route and is copied to GameManager.groupText when Start is
    /// pressed.
    /// </summary>
    public UILabel groupText;

    void Start () {
        // Both plugins are initialized here, before any button click can reach SelectLogin and
        // query their session state.
        FacebookCombo.init();
        TwitterCombo.init("YOUR_TWITTER_CONSUMER_KEY", "YOUR_TWITTER_CONSUMER_SECRET");
        GameManager.Instance.Bg_sound(Resources.Load("Sounds/Main", typeof(AudioClip))as AudioClip);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // The popup is looked up by the name given below, so a second Escape press destroys
            // the open popup instead of stacking another one.
            GameObject previous = GameObject.Find("gotoPreviousPopUp");
            if (previous == null)
            {
                GameObject popupNew = (GameObject)Instantiate(Resources.Load("Prefabs/YesNoPopUp"));
                popupNew.name = "gotoPreviousPopUp";
                // The prefab's local position is saved before reparenting under the main camera
                // and then restored, so the popup keeps its prefab offset relative to the camera.
                Vector3 originalPos = popupNew.transform.localPosition;
                popupNew.transform.parent = Camera.main.transform;
                popupNew.transform.localScale = Vector3.one;
                popupNew.transform.localPosition = originalPos;
                UIPopup tempUIPopup = popupNew.GetComponent<UIPopup>();

                popupNew.transform.Find("Child/title").GetComponent<UILabel>().text = GameManager.Instance.getString("이전 화면");
                popupNew.transform.Find("Child/Label").GetComponent<UILabel>().text = GameManager.Instance.getString("한 걸음 되돌아갈까요?");
                popupNew.transform.Find("Child/YesBtn/text").GetComponent<UILabel>().text = GameManager.Instance.getString("갈거야!");
                popupNew.transform.Find("Child/CloseBtn/text").GetComponent<UILabel>().text = GameManager.Instance.getString("어머! 실수");

                // Only the Yes path is wired here; it leaves this screen for the Title scene.
                tempUIPopup.OnYesCallback = delegate (GameObject g)
                {
                    SceneManager.LoadScene("Title");
                };
                tempUIPopup.objectdestoy = true;
            }
            else Destroy(previous);
        }
    }

    /// <summary>
    /// Dispatches on the clicked object's name. loginMethod is 0 for "nofriend", 1 for Facebook and
    /// 2 for Twitter. Facebook and Twitter re-run login only when the stored method differs.
    /// Example: with loginMethod already 1, clicking "facebook" just sets the label and swaps
    /// panels, keeping the earlier name, picture and friend list.
    /// </summary>
    void UI1BtnClick(GameObject obj)
    {
        UI2.SetActive(true);
        
        switch (obj.name)
        {
            case "facebook":
                groupText.text = GameManager.Instance.getString("개나 소나 용사");
                groupText.transform.parent.Find("inputText").gameObject.SetActive(true);
                if (GameManager.Instance.loginMethod != 1)
                {
                    // The chained assignment sets all three GameManager fields to null in one
                    // statement.
                    GameManager.Instance.Username = GameManager.Instance.UserImgUrl = GameManager.Instance.groupText = null;
                    GameManager.Instance.FriendsSelectList.Clear();
                    GameManager.Instance.loginMethod = 1;
                    Waiting.SetActive(true);
                    SelectLogin();
                }
                break;
            case "twitter":
                groupText.text = GameManager.Instance.getString("개나 소나 용사");
                groupText.transform.parent.Find("inputText").gameObject.SetActive(true);
                if (GameManager.Instance.loginMethod != 2)
                {
                    GameManager.Instance.Username = GameManager.Instance.UserImgUrl = GameManager.Instance.groupText = null;
                    GameManager.Instance.FriendsSelectList.Clear();
                    GameManager.Instance.loginMethod = 2;
                    Waiting.SetActive(true);
                    SelectLogin();
                }
                break;
            case "nofriend":
                // The no-friends route always resets the player data, hides the input field and
                // sends no login request.
                GameManager.Instance.Username = GameManager.Instance.UserImgUrl = GameManager.Instance.groupText = null;
                GameManager.Instance.FriendsSelectList.Clear();
                GameManager.Instance.loginMethod = 0;
                groupText.text = GameManager.Instance.getString("나는 친구가 없다.");
                groupText.transform.parent.Find("inputText").gameObject.SetActive(false);
                break;
            default:
                break;
        }


        // Runs for every name, including unmatched ones, so UI1 is hidden whichever button was
        // clicked.
        UI1.SetActive(false);
    }

    void UI2BtnClick(GameObject obj)
    {
        
        switch (obj.name)
        {
            case "Start":
                // Takes the label text as it is at the moment Start is pressed.
                GameManager.Instance.groupText = groupText.text;
                SceneManager.LoadScene("Game");
                break;
            case "Back":
                UI2.SetActive(false);
                UI1.SetActive(true);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// For each service, an existing session goes straight to the fetch method. Otherwise the login
    /// UI opens and the fetch runs from the service's success event.
    /// </summary>
    void SelectLogin()
    {
        switch (GameManager.Instance.loginMethod)
        {
            case 1:
                if (FacebookCombo.isSessionValid())
                {
                    FBGetInfo();
                }
                else
                {
                    FacebookCombo.loginWithReadPermissions(new string[] { "public_profile", "email", "user_friends" });
                    FacebookManager.sessionOpenedEvent += () => {
                        FBGetInfo();
                    };
                }
                break;
            case 2:
                if (TwitterCombo.isLoggedIn())
                {
                    TwitterGetInfo();
                }
                else
                {
                    TwitterCombo.showLoginDialog();
                    TwitterManager.loginSucceededEvent += (screenname) =>
                    {
                        TwitterGetInfo();
                    }; 
                }

                    break;
            default:
                break;
        }
    }

    /// <summary>
    /// Sends three Graph requests back to back without waiting between them. The friends and
    /// invitable-friends callbacks both append to the same FriendsSelectList, which is cleared only
    /// once here, so the list ends up holding both sets.
    /// </summary>
    void FBGetInfo()
    {
        GameManager.Instance.FriendsSelectList.Clear();
        string query = "/me?fields=id,name,picture.width(128).height(128)";
        Facebook.instance.graphRequest(query,
            delegate (string error, object dataList)
            {
                if (error != null)
                {
                    return;
                }
                var dict = dataList as Dictionary<string, object>;
                // The picture field was requested at 128x128, and GraphUtil pulls its URL out of
                // the returned dictionary.
                GameManager.Instance.UserImgUrl = GraphUtil.DeserializePictureURL(dict);
                GameManager.Instance.Username = dict["name"] as string;
                Debug.Log("name :" + GameManager.Instance.Username);
            }
            );
        
            query = "/me/friends?fields=id,name,picture.width(128).height(128)";
            Facebook.instance.graphRequest(query,
                delegate (string error, object dataList)
                {
                    if (error != null)
                    {
                        return;
                    }
                    var dict = dataList as Dictionary<string, object>;
                    // The response keeps its entries under "data", and each entry is a dictionary
                    // holding a name and a picture.
                    List<object> objlist = (List<object>)dict["data"];
                    for (int i = 0; i < objlist.Count; i++)
                    {
                        var dicto = objlist[i] as Dictionary<string, object>;
                        FacebookInfo fi = new FacebookInfo();
                        fi.name = dicto["name"] as string;
                        fi.pictureurl = GraphUtil.DeserializePictureURL(dicto);
                    GameManager.Instance.FriendsSelectList.Add(fi);
                    }
                }
                );
        
        query = "/me/invitable_friends?fields=id,name,picture.width(128).height(128)";
        Facebook.instance.graphRequest(query,
            delegate (string error, object dataList)
            {
                if (error != null)
                {
                    return;
                }
                var dict = dataList as Dictionary<string, object>;
                List<object> objlist = (List<object>)dict["data"];
                for (int i = 0; i < objlist.Count; i++)
                {
                    var dicto = objlist[i] as Dictionary<string, object>;
                    FacebookInfo fi = new FacebookInfo();
                    fi.name = dicto["name"] as string;
                    fi.pictureurl = GraphUtil.DeserializePictureURL(dicto);
                    GameManager.Instance.FriendsSelectList.Add(fi);
                }
                // Only this callback hides the overlay; the profile and friends callbacks leave it
                // visible.
                Waiting.SetActive(false);
            }
            );
    }

    /// <summary>
    /// Issues the verify_credentials call, whose result comes back through
    /// TwitterManager.requestDidFinishEvent rather than as a return value.
    /// </summary>
    void TwitterGetInfo()
    {
        GameManager.Instance.FriendsSelectList.Clear();

        var twParams = new Dictionary<string, string>
        {
             {"include_entities", "false"},
             {"skip_status", "true"},
             {"include_email", "false"}
         };

        TwitterCombo.performRequest("get", "/1.1/account/verify_credentials.json", twParams);


        // Declaring the delegate as null first lets the lambda refer to itself and unsubscribe.
        // The followers request reports on the same event, so without this removal the profile
        // handler would also run on the followers response.
        Action<object> requestDidFinishEventCallback = null;
        requestDidFinishEventCallback = (data) =>
        {
            var dict = data as Dictionary<string, object>;
            GameManager.Instance.Username = dict["name"] as string;
            GameManager.Instance.UserImgUrl = dict["profile_image_url"] as string;
            // Swaps the avatar size suffix in the URL, for example ".../abc_normal.jpg" becomes
            // ".../abc_bigger.jpg".
            GameManager.Instance.UserImgUrl = GameManager.Instance.UserImgUrl.Replace("_normal", "_bigger");
            TwitterManager.requestDidFinishEvent -= requestDidFinishEventCallback;
            getTwitterFollowers();
        };

        TwitterManager.requestDidFinishEvent += requestDidFinishEventCallback;
    }

    void getTwitterFollowers()
    {
        var twParams = new Dictionary<string, string>
        {
             {"skip_status", "true"},
             {"include_user_entities", "false"},
             {"count", "200"}
         };

        TwitterCombo.performRequest("get", "/1.1/followers/list.json", twParams);

        Action<object> Callback = null;
        Callback = (data) =>
        {
            var dict = data as Dictionary<string, object>;
            // Follower entries sit under "users", and each entry supplies a name and a profile
            // image URL.
            List<object> objlist = (List<object>)dict["users"];
            for (int i = 0; i < objlist.Count; i++)
            {
               var dicto = objlist[i] as Dictionary<string, object>;
               FacebookInfo fi = new FacebookInfo();
               fi.name = dicto["name"] as string;
               fi.pictureurl = dicto["profile_image_url"] as string;
               fi.pictureurl = fi.pictureurl.Replace("_normal", "_bigger");
               GameManager.Instance.FriendsSelectList.Add(fi);
            }
            // Removes this one-shot handler and then hides the overlay, which ends the Twitter
            // login flow.
            TwitterManager.requestDidFinishEvent -= Callback;
            Waiting.SetActive(false);
        };
        TwitterManager.requestDidFinishEvent += Callback;
    }
}

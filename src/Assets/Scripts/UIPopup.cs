using UnityEngine;

// YesNoPopUp 프리팹의 로직: YesBtn, CloseBtn 이 BtnClick 을 보내면 해당 콜백을 부르고, objectdestoy 면 팝업을 지운다.
public class UIPopup : MonoBehaviour {
	public delegate void OnPopupCallback(GameObject g);

	public OnPopupCallback OnYesCallback;
	public OnPopupCallback OnCloseCallback;
	public bool objectdestoy;

	void BtnClick(GameObject obj) {
		if (obj.name == "YesBtn" && OnYesCallback != null) {
			OnYesCallback(obj);
		} else if (obj.name == "CloseBtn" && OnCloseCallback != null) {
			OnCloseCallback(obj);
		}
		if (objectdestoy) {
			Destroy(gameObject);
		}
	}
}

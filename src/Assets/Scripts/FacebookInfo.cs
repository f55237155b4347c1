// 친구 정보: LogIn 이 채우고 GameScene 이 읽는다.
public class FacebookInfo {
	public string name;
	public string pictureurl;
}

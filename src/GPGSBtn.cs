using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sign-in button that polls the login state every frame and shows the player's name, picture and
/// saved data.
/// </summary>
public class GPGSBtn : MonoBehaviour 
{
    // 버튼 라벨
    public Text Login_Label;

    // 텍스트
    public Text User_Label;     // 유저 닉네임
    public Text Debug_Label;    // 디버그
    public Text Data_Label;     // 저장한 데이터

    // 텍스처
    public Image User_Texture;     // 유저 이미지

    public GPGSDataBase DB;

    void Start ()
    {
        // 초기화
        Singleton<GPGSMng>.GetInstance.InitializeGPGS();

        // 디버그 ON
        Debug_Label.text = "Initialize Start";

        User_Texture.enabled = false;
    }

	/// <summary>
	/// Polls instead of using callbacks, so labels follow login changes made elsewhere within one
	/// frame.
	/// </summary>
	void Update ()
	{
        // 구글에 로그인이 되어 있지 않을 경우
        if(!Singleton<GPGSMng>.GetInstance.bLogin)
        {
            Login_Label.text = "Login";

            // 타입이 로그인 버튼일 경우
            LogOutUser();   // 로그아웃
        }   
        else
        {
            Login_Label.text = "Logout";

            // 타입이 로그아웃 버튼일 경우
            SettingUser();  // 유저 세팅
        }

        Data_Label.text = DB.saveData;
	}

    /// <summary>
    /// The same button logs in or out, depending on the current state.
    /// </summary>
    public void ClickEvent()
    {
        // 로그인 하지 않음
        if (!Singleton<GPGSMng>.GetInstance.bLogin)
        {
            Debug_Label.text = "User Login Start";
            // 로그인
            Singleton<GPGSMng>.GetInstance.LoginGPGS();
        }
        else
        {
            Debug_Label.text = "User Logout Start";
            // 로그아웃 처리
            Singleton<GPGSMng>.GetInstance.LogoutGPGS();
        }
            
    }

    // 유저 정보 세팅
    void SettingUser()
    {

        // 처음 세팅할 때
        if (!User_Texture.enabled)
        {
            User_Texture.enabled = true;
            Debug_Label.text = User_Texture.sprite.name;
        }
        else
        {
            User_Label.text = Singleton<GPGSMng>.GetInstance.GetNameGPGS();
            User_Texture.sprite = Singleton<GPGSMng>.GetInstance.GetImageGPGS();
            Debug_Label.text = "User Setting Success (Image and Name)";
        }
    }

    void LogOutUser()
    {
        User_Texture.enabled = false;
        User_Label.text = "Unknown";
        Debug_Label.text = "Success Logout";
    }

}

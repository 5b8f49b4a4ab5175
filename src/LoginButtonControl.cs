using UnityEngine;
using UnityEngine.UI;

public class LoginButtonControl : MonoBehaviour
{

    //instance variables
    public Button button;
    private GameObject loginImage,
      logoutImage;

    // Use this for initialization
    void Awake()
    {
        //get references - don't use GetComponent cuz we are looking at a tree of many, all with the same components
        button = this.GetComponent<Button>();
        loginImage = this.transform.FindChild("LoginTextImage").gameObject;
        logoutImage = this.transform.FindChild("LogoutTextImage").gameObject;

    }

    //update the view
    public void SetLoginVisibility(bool showLogin)
    {
        //show login label if required
        loginImage.SetActive(showLogin);
        //hide the signout if visible
        logoutImage.SetActive(!showLogin);

        //the button will only be intractible if we are in the logout state
        button.enabled = showLogin;

    }
}

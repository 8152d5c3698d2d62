/*
 * Start screen that checks the typed nickname, stores it on the game manager and starts networking
 * as host or client. Each button runs the same checks in order: an empty name and then an overlong
 * name each show a short-lived warning and stop. On success it stores the name, starts networking
 * and hides this screen.
 */
using TMPro;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.UI;

public class StartUI : NetworkBehaviour
{
    [Header("Button")]
    [SerializeField] Button B_Host;
    [SerializeField] Button B_Client;

    [Header("Panle")]
    public GameObject P_Warring;

    [SerializeField]
    [Header("InputField")]
    private TMP_InputField input_PlayerName;


    void Awake()
    {
        // With a limit of 31 characters, a full-length name still reaches the length check below,
        // which rejects anything over 30 and shows the warning.
        input_PlayerName.characterLimit = 31;

        B_Host.onClick.AddListener(() =>
        {
            if (input_PlayerName.text == "")
            {
                ShowUI(P_Warring, "Please enter anick name");
                return;
            }
            if (input_PlayerName.text.Length > 30)
            {
                ShowUI(P_Warring, "Please shorten your name");
                return;
            }
            SetNickName(input_PlayerName.text);
            Debug.Log("Start Host");
            NetworkManager.Singleton.StartHost();
            Hide(gameObject);
        });


        B_Client.onClick.AddListener(() =>
        {
            if (input_PlayerName.text == "")
            {
                ShowUI(P_Warring, "Please enter nick name");
                return;
            }
            if (input_PlayerName.text.Length > 30)
            {
                ShowUI(P_Warring, "Please shorten your name");
                return;
            }
            SetNickName(input_PlayerName.text);
            Debug.Log("Start Client");
            NetworkManager.Singleton.StartClient();
            Hide(gameObject);
        });
    }

    void Hide(GameObject gameObject)
    {
        gameObject.SetActive(false);
    }

    void ShowUI(GameObject ui, string message)
    {
        // Each call spawns a fresh copy of the warning prefab under this object and removes it
        // after three seconds, so repeated clicks stack several warnings.
        GameObject warning = Instantiate(ui, transform);
        warning.GetComponentInChildren<TextMeshProUGUI>().text = message;
        Destroy(warning, 3f);
    }

    void SetNickName(string inputNickName)
    {
        // The name is stored before networking starts.
        GameManager.Instance.nickName = inputNickName;
    }

}

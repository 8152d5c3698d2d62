/*
 * A panel that creates a lobby named from its input field when its button is clicked, and stays
 * hidden until Show is called.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CreatLobbyUI : MonoBehaviour
{
    [SerializeField] private Button B_Create;
    [SerializeField] private TMP_InputField Input_LobbyName;

    private void Awake()
    {
        B_Create.onClick.AddListener(() => {
            GameLobby.Instance.CreateLobby(Input_LobbyName.text);
        });

        Hide();
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    private void Hide()
    {
        gameObject.SetActive(false);
    }
}

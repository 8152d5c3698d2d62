/*
 * Settings panel whose buttons either leave the lobby for the start scene or close the panel and
 * disable the cursor again.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingUI : MonoBehaviour
{
    [SerializeField] private Button B_Leave;
    [SerializeField] private Button B_Close;

    private void Awake()
    {
        B_Leave.onClick.AddListener(() => {
            GameLobby.Instance.LeaveLobby();
            Loader.Load(Loader.Scene.Start);
        });

        B_Close.onClick.AddListener(() => {
            GameUI.Instance.HideSetting();
            GameUI.Instance.DisableCursor();
        });

    }

    void OnEnable()
    {
        // Frees and shows the cursor each time the panel is enabled, so its buttons can be
        // clicked.
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
    }
}

/*
 * Holds the in-game settings panel and shows or hides it on request, and locks and hides the
 * cursor for play.
 */
using UnityEngine;

public class GameUI : MonoBehaviour
{
    public static GameUI Instance { get; private set; }

    [SerializeField] private GameObject settingUI;

    private void Awake()
    {
        Instance = this;
    }

    public void ShowSetting()
    {
        settingUI.SetActive(true);
    }

    public void HideSetting()
    {
        settingUI.SetActive(false);
    }

    public void DisableCursor()
    {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }
}

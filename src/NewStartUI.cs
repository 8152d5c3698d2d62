/*
 * Start menu: one button loads the Lobby scene and the other quits the application. Awake also
 * sets time scale to 1 so the game runs at normal speed.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewStartUI : MonoBehaviour
{
    [SerializeField] private Button B_Start;
    [SerializeField] private Button B_Quit;

    private void Awake()
    {
        B_Start.onClick.AddListener(() =>
        {
            Loader.Load(Loader.Scene.Lobby);
        });

        B_Quit.onClick.AddListener(() =>
        {
            Application.Quit();
        });


        Time.timeScale = 1f;
    }
}

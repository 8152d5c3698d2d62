/*
 * A character-select button. Clicking it asks GameMultyPlayer to set the local player's body id to
 * this button's bodyId. Whenever the networked player data list changes, the button resizes itself
 * to show whether that id is the one currently chosen.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CharacterSelectButton : MonoBehaviour
{
    [SerializeField] private int bodyId;
    [SerializeField] private Image image;

    private void Awake()
    {
        GetComponent<Button>().onClick.AddListener(() =>
        {
            GameMultyPlayer.Instance.ChangePlayerBodyId(bodyId);
        });
    }

    private void Start()
    {
        GameMultyPlayer.Instance.OnPlayerDataNetworkListChanged += GameMultyPlayer_OnPlayerDataNetworkListChanged;

        UpdateIsSelected();
    }

    private void GameMultyPlayer_OnPlayerDataNetworkListChanged(object sender, EventArgs e)
    {
        UpdateIsSelected();
    }

    private void UpdateIsSelected()
    {
        // The chosen character's button is drawn at 1.5 times normal size, and every other button
        // goes back to scale 1.
        if (GameMultyPlayer.Instance.GetPlayerData().bodyId == bodyId)
        {
            transform.localScale=new Vector3(1.5f,1.5f,1.5f);
        }
        else {
            transform.localScale=new Vector3(1f,1f,1f);
        }
    }

    private void OnDestroy()
    {
        GameMultyPlayer.Instance.OnPlayerDataNetworkListChanged -= GameMultyPlayer_OnPlayerDataNetworkListChanged;
    }
}

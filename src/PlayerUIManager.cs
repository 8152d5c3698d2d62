/*
 * Shows a player's nickname by writing the given fixed string into a UI Text.
 */
using UnityEngine;
using Unity.Collections;
using UnityEngine.UI;

public class PlayerUIManager : MonoBehaviour
{
    [Header("Text")]
    [SerializeField] private Text T_nickName;

    public void SetNameUI(FixedString32Bytes name)
    {
        T_nickName.text = name.ToString();
    }
}

/*
 * Drives the player's Animator: Start sets the avatar chosen by the player data's bodyId and turns
 * off root motion in the Game scene, and the other methods write the Horizontal, Vertical and
 * Jumping parameters.
 */
using UnityEngine;

public class PlayerAnimation : MonoBehaviour
{
    [SerializeField] private PlayerValue playerValue;
    [SerializeField] private Animator animator;
    // Start is called before the first frame update
    void Start()
    {
        if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == Loader.Scene.Game.ToString())
        {
            SetApplyRootMotion(false);
        }
        SetPlayerAvatar(GameMultyPlayer.Instance.GetPlayerAvatar(playerValue.GetPlayerData().bodyId));
    }

    public void SetPlayerAvatar(Avatar newAvatar, int characterIndex = 0)
    {
        animator.avatar = newAvatar;
    }

    public void SetApplyRootMotion(bool rootMotion)
    {
        animator.applyRootMotion = rootMotion;
        
    }
    public void SetMoveAnimation(float newH,float newV)
    {
        // Each call moves halfway to the target, e.g. 0 toward 1 gives 0.5, then 0.75, so how fast
        // it settles depends on how often it is called.
        float smooth = 0.5f;
        float H = animator.GetFloat("Horizontal");
        float V = animator.GetFloat("Vertical");
        animator.SetFloat("Horizontal", Mathf.Lerp(H, newH, smooth));
        animator.SetFloat("Vertical", Mathf.Lerp(V, newV, smooth));
    }

    public void SetJump()
    {
        animator.SetBool("Jumping",true);
    }

    public void SetLanded()
    {
        animator.SetBool("Jumping", false);
    }
}

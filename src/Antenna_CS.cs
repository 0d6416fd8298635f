using UnityEngine;

/// <summary>
/// Antenna near which the player can switch between colour and black and white; its animator
/// shows when the player is in range and when a switch is made.
/// </summary>
public class Antenna_CS : MonoBehaviour
{
    private Animator animator;

    void Awake()
    {
        animator = GetComponentInChildren<Animator>();
    }

    public void SetOnline()
    {
        animator.SetBool("online", true);
    }

    public void SetOffLine()
    {
        animator.SetBool("online", false);
    }

    public void Activate()
    {
        animator.SetBool("activate", true);
    }
}

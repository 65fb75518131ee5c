/*
 * Guards the sheep's animator triggers with a small state machine. Each public method fires its
 * trigger only from allowed states and then records the new state. Idle is reachable from any
 * other state. Walk and Run are reachable from Idle or from each other, and Eat and Sit only from
 * Idle.
 */
using UnityEngine;

public class SheepScript : MonoBehaviour
{
    Animator anim;
    private enum Anim
    {
        Idle,
        Walk,
        Run,
        Sit,
        Eat
    }
    /// <summary>
    /// Starts as Idle, the enum's default value, so a first call to Idle fires nothing.
    /// </summary>
    private Anim currentAnim;
    // Start is called before the first frame update
    void Start()
    {
        // The animator is fetched in Start, so the trigger methods need Start to have run first.
        anim = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void Idle()
    {
        if (currentAnim != Anim.Idle)
        {
            anim.SetTrigger("Idle");
            currentAnim = Anim.Idle;
        }
    }
    public void Walk()
    {
        if (currentAnim == Anim.Idle || currentAnim == Anim.Run)
        {
            anim.SetTrigger("Walk");
            currentAnim = Anim.Walk;
        }
    }
    public void Run()
    {
        if (currentAnim == Anim.Idle || currentAnim == Anim.Walk)
        {
            anim.SetTrigger("Run");
            currentAnim = Anim.Run;
        }
    }
    public void Eat()
    {
        if (currentAnim == Anim.Idle)
        {
            anim.SetTrigger("Eat");
            currentAnim = Anim.Eat;
        }
    }
    public void Sit()
    {
        if (currentAnim == Anim.Idle)
        {
            anim.SetTrigger("Sit");
            currentAnim = Anim.Sit;
        }
    }
}

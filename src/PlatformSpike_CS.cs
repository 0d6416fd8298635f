using UnityEngine;
using DG.Tweening;

/// <summary>
///  The PlatformSpike_CS class controls the behavior of spike platforms,
///  including rotation, pre-movement before rotation, and sound effects.
/// </summary>
public class PlatformSpike_CS : MonoBehaviour {
    public float rotationStartDelay;
    public float rotationTime = 1f;
    public float rotationDelay = 2f;
    public bool left;
    /// <summary>
    /// 180 degrees added each turn with LocalAxisAdd; left makes it -180 so the platform turns the
    /// other way.
    /// </summary>
    private float angle = 180f;

    private float startX;

    private float preRotateTime = 0.5f;

    private PlatformEffector2D[] effectors;

    private string soundShake = "Play_fx_platform_rotating_shake";
	
	void Start () {
        if(left)
        {
            angle = -180;
        }

        // Effectors start disabled and are toggled after every half turn, so one-way collision is
        // on only every other half turn.
        effectors = GetComponentsInChildren<PlatformEffector2D>();
        foreach (Effector2D effector in effectors)
        {
            effector.enabled = false;
        }

        startX = transform.localPosition.x;

        // The first half turn waits rotationStartDelay; each later one is chained from
        // OnRotateComplete, so the platform keeps turning forever while this object lives.
        transform.DORotate(new Vector3(0f, 0f, angle), rotationTime, RotateMode.LocalAxisAdd).OnComplete(OnRotateComplete).SetDelay(rotationStartDelay);
    }

    void Update () {
		
	}

    /// <summary>
    /// Once the rotation is done we trigger the next rotation after the delay.
    /// </summary>
    void OnRotateComplete()
    {
        if (left)
        {
            angle = -180;
        }

        transform.DORotate(new Vector3(0f, 0f, angle), rotationTime, RotateMode.LocalAxisAdd).OnComplete(OnRotateComplete).SetDelay(rotationDelay);

        // The shake warning needs rotationDelay above 0.9 seconds (0.5 lead plus 0.4 margin);
        // shorter delays shake right away with a scaled step instead.
        if (rotationDelay > preRotateTime + 0.4f)
        {
            // Starts the shake preRotateTime (0.5 s) before the next turn, e.g. a 2 s delay shakes
            // at 1.5 s.
            Invoke("PreMove", rotationDelay - preRotateTime);
        }
        else 
        {
            PreMoveRapid();
        }

        foreach (Effector2D effector in effectors)
        {
            effector.enabled = !effector.enabled;
        }
    }

    /// <summary>
    /// Logic before rotation of the spike platform to give a visual cue to the player.
    /// </summary>
    public void PreMove()
    {
        // Ten yoyo loops of 0.04 s give a 0.4 s shake that ends back at startX, before the turn
        // begins.
        transform.DOLocalMoveX(startX + 0.1f, 0.04f).SetLoops(10, LoopType.Yoyo);

        SoundManager_CS.Instance.SetRTPCValue("player_distance", (10f), gameObject);
        SoundManager_CS.Instance.PostEvent(soundShake, gameObject);
    }

    public void PreMoveRapid()
    {
        // Shake length scales with the delay: 10 loops of 0.08 x rotationDelay take 0.8 x
        // rotationDelay, so it ends before the turn starts.
        transform.DOLocalMoveX(startX + 0.1f, rotationDelay * 0.08f).SetLoops(10, LoopType.Yoyo);
    }
}

/*
 * Gives each butterfly a random wing speed between 0.8 and 1.2 and a random facing direction, then
 * starts a DOTween position shake.
 */
using UnityEngine;
using DG.Tweening;

public class Butterfly_CS : MonoBehaviour
{
    private Animator animator;
    private SpriteRenderer sprite;

    private void Start()
    {
        animator = GetComponentInChildren<Animator>();
        sprite = GetComponentInChildren<SpriteRenderer>();

        // Randomize Wings Speed
        float wingsSpeed = UnityEngine.Random.Range(0.8f, 1.2f);
        animator.SetFloat("WingsSpeed", wingsSpeed);

        // Randomize Orientation
        if (UnityEngine.Random.value > 0.5f)
        {
            sprite.flipX = true;
        }

        // A 10 s, 0.15-strength shake with vibrato 1 repeats forever as a yoyo loop, which gives a
        // slow drift.
        transform.DOShakePosition(10f, 0.15f, 1, 90f, false, false).SetLoops(-1,LoopType.Yoyo);
    }

    // Update is called once per frame
    void Update()
    {
    }
}

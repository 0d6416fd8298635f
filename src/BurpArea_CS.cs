/*
 * Grows a circular trigger each physics step and sends "BurpArea" with a delay of 0 to every
 * object that enters while the radius is under 3. Once the radius passes 3, the collider is
 * removed.
 */
using UnityEngine;

public class BurpArea_CS : MonoBehaviour
{
    private CircleCollider2D burpCollider;

    // Use this for initialization
    void Start()
    {
        burpCollider = transform.GetComponent<CircleCollider2D>();
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        if (burpCollider != null)
        {
            if (burpCollider.radius <= 3f)
            {
                // The radius grows 5 units per second; with a 0.02 s fixed step, that is 0.1 per
                // step, so a radius of 1 exceeds 3 after about 21 steps.
                burpCollider.radius += Time.fixedDeltaTime * 5f;
            }
            else
            {
                // Only the collider component is destroyed; the null checks then stop growth and
                // messages for the rest of this object's life.
                Destroy(burpCollider);
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (burpCollider != null)
        {
            if (other.gameObject != null)
            {
                if (burpCollider.radius < 3f)
                {                   
                    other.gameObject.SendMessage("BurpArea", 0f, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }
}

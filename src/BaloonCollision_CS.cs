using UnityEngine;

/// <summary>
/// The balloon's part of BombBaloon_CS, as BombCollision_CS is the bomb's: the first touch, burp
/// or hit pops it.
/// </summary>
public class BaloonCollision_CS : MonoBehaviour
{
    private bool touched;
    // for respawn
    private Vector3 startPos;

    void Start()
    {
        startPos = transform.localPosition;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            Touched();
        }
    }

    public void Burp()
    {
        Touched();
    }

    public void BurpArea(float delay)
    {
        Invoke("Burp", delay);
    }

    public void Hit(Vector2 hitPos)
    {
        Touched();
    }

    void Touched()
    {
        if (touched == false)
        {
            touched = true;
            GetComponentInParent<BombBaloon_CS>().BaloonTouched();
        }
    }

    public void Respawn()
    {
        touched = false;
        transform.localPosition = startPos;
        GetComponent<Rigidbody2D>().velocity = Vector2.zero;
    }
}

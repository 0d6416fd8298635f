/*
 * Rebuilds a ladder whenever refresh is set. It deletes the existing sprite children, stretches
 * the collider's Y scale to ladderHight, and stacks that many active copies of the sprite template
 * one unit apart.
 */
using UnityEngine;
using UnityEngine.UI;

public class LadderCreator_CS : MonoBehaviour
{
	public BoxCollider2D ladderCollider;

	public Transform sprite;

	public int ladderHight = 2;

	public bool refresh = false;

	// Use this for initialization
	void Start ()
	{

	}

	// Update is called once per frame
	void Update ()
	{
		if (refresh)
		{
			refresh = false;

			// GetComponentsInChildren skips inactive objects by default, so an inactive template
			// under this object survives the purge.
			SpriteRenderer[] sp = transform.GetComponentsInChildren<SpriteRenderer>();
			for (int i = 0; i < sp.Length; i++)
			{
				if (sp[i] != null)
				{
					DestroyImmediate(sp[i].gameObject);
					sp[i] = null;
				}
			}

			ladderCollider.transform.localScale = new Vector2(ladderCollider.transform.localScale.x, ladderHight);

			for (int i = 0; i < ladderHight; i++)
			{
				Transform go = Instantiate(sprite, sprite.parent);
				go.localPosition = new Vector3(0, i, 0);
				go.gameObject.SetActive(true);
			}
		}
	}
}

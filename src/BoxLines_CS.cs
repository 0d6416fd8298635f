/*
 * Draws a width by height rectangle centered on the object with Debug.DrawLine each frame while
 * refresh is set, as a visual guide in the scene.
 */
using UnityEngine;

internal class BoxLines_CS : MonoBehaviour
{
    public bool refresh;

    public float width = 21;
    public float hight = 16;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (refresh)
        {
            // With the defaults 21 and 16, the edges lie 10.5 units to each side and 8 units above
            // and below the center.
            float tempWidth = width * 0.5f;
            float tempHight = hight * 0.5f;

            float leftX = this.transform.position.x - tempWidth;
            float rightX = this.transform.position.x + tempWidth;
            float topY = this.transform.position.y + tempHight;
            float bottomY = this.transform.position.y - tempHight;

            //Up
            Debug.DrawLine(new Vector3(leftX, topY), new Vector3(rightX, topY));
            //Bottom
            Debug.DrawLine(new Vector3(leftX, bottomY), new Vector3(rightX, bottomY));
            //Left
            Debug.DrawLine(new Vector3(leftX, topY), new Vector3(leftX, bottomY));
            //Right
            Debug.DrawLine(new Vector3(rightX, bottomY), new Vector3(rightX, topY));
        }
    }
}

/*
 * Holds one shop entry's price, title, description and animation number, and swaps its background
 * between the selected and unselected sprites when the shop controller asks.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopItem_CS : MonoBehaviour
{
    public int price;
    public string title;
    public int animNum;

    public string description;

    public Image bg;

    public Sprite selected;
    public Sprite notSelected;


    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void setSelected()
    {
        bg.sprite = selected;
    }

    public void setNotSelected()
    {
        bg.sprite = notSelected;
    }
}

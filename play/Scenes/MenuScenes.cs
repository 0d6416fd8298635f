using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The menu scenes (Splash, StartScene, Kickstarter_Scene) and the UI pieces the Home scene shares:
/// a camera, a canvas and RectTransform objects with texts and images.
/// </summary>
public static class MenuScenes
{
    /// <summary>
    /// The red of a selected menu entry.
    /// </summary>
    public static readonly Color Red = new Color32(235, 33, 46, 255);

    /// <summary>
    /// Splash: the logo; Splash_CS loads StartScene after 1 s.
    /// </summary>
    public static void Splash()
    {
        Camera();
        GameObject canvas = Canvas();
        Picture("Logo", canvas, 0f, 0f, Color.white);
        Kit.Obj("Splash").AddComponent<Splash_CS>();
    }

    /// <summary>
    /// StartScene: three entries, the first selected (red, bold) as the scene saves it.
    /// </summary>
    public static void StartScene()
    {
        Camera();
        GameObject canvas = Canvas();
        Font bold = Kit.Font("Bold");
        Font normal = Kit.Font("Regular");
        Picture("Logo", canvas, 0f, 200f, Color.white);
        StartController_CS controller = Kit.Obj("StartController").AddComponent<StartController_CS>();
        controller.start = Label("Start", canvas, 0f, -100f, "START", Red, bold);
        controller.options = Label("Options", canvas, 0f, -170f, "KICKSTARTER", Color.white, normal);
        controller.exit = Label("Exit", canvas, 0f, -240f, "EXIT", Color.white, normal);
        controller.boldFont = bold;
        controller.normalFont = normal;
    }

    /// <summary>
    /// Kickstarter_Scene: the pulsing campaign image and two entries, the first selected.
    /// </summary>
    public static void Kickstarter()
    {
        Camera();
        GameObject canvas = Canvas();
        Font bold = Kit.Font("Bold");
        Font normal = Kit.Font("Regular");
        KickstarterController_CS controller = Kit.Obj("KickstarterController").AddComponent<KickstarterController_CS>();
        controller.kickstarterImg = Picture("KickstarterImg", canvas, 0f, 150f, Color.white);
        // The pulse scales it up to 8 and back, so it rests a little below that.
        controller.kickstarterImg.transform.localScale = new Vector3(7.5f, 7.5f, 7.5f);
        controller.kickstarterImg.gameObject.AddComponent<KickstarterImgPulse_CS>();
        controller.kickstarterTxt = Label("KickstarterTxt", canvas, 0f, -150f, "BACK US ON KICKSTARTER", Red, bold);
        controller.continueTxt = Label("ContinueTxt", canvas, 0f, -230f, "CONTINUE", Color.white, normal);
        controller.boldFont = bold;
        controller.normalFont = normal;
    }

    /// <summary>
    /// The scene's "Main Camera", tagged MainCamera.
    /// </summary>
    public static Camera Camera()
    {
        GameObject go = Kit.Obj("Main Camera");
        go.tag = "MainCamera";
        go.transform.position = new Vector3(0f, 0f, -10f);
        return go.AddComponent<Camera>();
    }

    /// <summary>
    /// The root of a scene's UI, at the origin.
    /// </summary>
    public static GameObject Canvas()
    {
        return Ui("Canvas", null, 0f, 0f);
    }

    /// <summary>
    /// A UI object (with a RectTransform) at anchored position (x, y) under parent.
    /// </summary>
    public static GameObject Ui(string name, GameObject parent, float x, float y)
    {
        GameObject go = Kit.Obj(name, parent);
        RectTransform rect = go.AddComponent<RectTransform>();
        rect.anchoredPosition = new Vector2(x, y);
        return go;
    }

    /// <summary>
    /// A UI text with its content, colour and font.
    /// </summary>
    public static Text Label(string name, GameObject parent, float x, float y, string content, Color color, Font font)
    {
        Text text = Ui(name, parent, x, y).AddComponent<Text>();
        text.text = content;
        text.color = color;
        text.font = font;
        return text;
    }

    /// <summary>
    /// A UI image with a placeholder sprite of its own name.
    /// </summary>
    public static Image Picture(string name, GameObject parent, float x, float y, Color color)
    {
        Image image = Ui(name, parent, x, y).AddComponent<Image>();
        image.sprite = Kit.Sprite(name);
        image.color = color;
        return image;
    }
}

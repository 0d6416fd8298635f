using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Home scene: the shows carousel (two shows and the shop), the episodes carousel (three
/// episodes), the shop (six items) and the player, the doc and the vortex.
/// Carousel slots run left to right from targets[0], the selected slot; the last target is off
/// screen on the left, where wrapping items enter and leave and idle items are parked, so the one
/// before it is the rightmost slot, where a right wrap snaps its item.
/// </summary>
public static class HomeScene
{
    private static readonly Color Clear = new Color(1f, 1f, 1f, 0f);
    private static readonly Color ClearRed = new Color(MenuScenes.Red.r, MenuScenes.Red.g, MenuScenes.Red.b, 0f);

    private static readonly string[] ShowNames = { "SHOW 1", "SHOW 2", "SHOP" };
    private static readonly string[] ShopTitles = { "BURP", "BURP AREA", "SWORD", "PETRIFY", "EXTRA HEART", "EXTRA BEER" };

    /// <summary>
    /// Builds the scene's objects and wires every field the Home scripts use.
    /// </summary>
    public static void Build()
    {
        MenuScenes.Camera();
        GameObject canvas = MenuScenes.Canvas();
        Font bold = Kit.Font("Bold");
        Font normal = Kit.Font("Regular");
        HomeController_CS home = Kit.Obj("HomeController").AddComponent<HomeController_CS>();

        // The shows carousel updates before the shop, so a Power1 that closes the buy prompt does
        // not also close the shop.
        ShowScrollController_CS shows = Kit.Obj("Shows").AddComponent<ShowScrollController_CS>();
        EpisodeScrollController_CS episodes = Kit.Obj("Episodes").AddComponent<EpisodeScrollController_CS>();
        ShopController_CS shop = Kit.Obj("Shop").AddComponent<ShopController_CS>();
        HomePlayer_CS player = Player(canvas);

        // Shows: items, their previews, texts and titles (the last of each is the shop's), all
        // transparent until Start shows the selected one.
        GameObject showRow = MenuScenes.Ui("ShowItems", canvas, 0f, 300f);
        shows.items = new ShowItem_CS[ShowNames.Length];
        shows.previews = new GameObject[ShowNames.Length];
        shows.texts = new GameObject[ShowNames.Length];
        shows.titles = new GameObject[ShowNames.Length];
        for (int i = 0; i < ShowNames.Length; i++)
        {
            string n = i < ShowNames.Length - 1 ? "Show" + (i + 1) : "Shop";
            Image bg = MenuScenes.Picture(n + "Item", showRow, 0f, 0f, Color.white);
            ShowItem_CS item = bg.gameObject.AddComponent<ShowItem_CS>();
            item.idx = i;
            item.bg = bg;
            shows.items[i] = item;
            shows.previews[i] = MenuScenes.Picture(n + "Preview", canvas, 0f, 0f, Clear).gameObject;
            shows.texts[i] = MenuScenes.Label(n + "Text", canvas, 300f, -100f, "About " + ShowNames[i], Clear, normal).gameObject;
            shows.titles[i] = MenuScenes.Label(n + "Title", canvas, 300f, 0f, ShowNames[i], ClearRed, bold).gameObject;
        }
        shows.targets = Targets("ShowTarget", showRow, ShowNames.Length, 300f);
        shows.arrows = MenuScenes.Ui("ShowArrows", canvas, 0f, 300f);
        shows.homeControl = home;
        shows.episodeController = episodes;
        shows.shop = shop;
        shows.player = player;

        // Shown while the shop is open.
        GameObject shopParent = MenuScenes.Ui("ShopParent", canvas, 0f, 0f);
        shows.shopParent = shopParent;

        // Episodes: each item knows its name in both shows; texts line up with items.
        GameObject episodeRow = MenuScenes.Ui("EpisodeItems", canvas, 0f, -50f);
        episodes.items = new GameObject[3];
        episodes.texts = new Text[3];
        for (int i = 0; i < 3; i++)
        {
            Image bg = MenuScenes.Picture("Episode" + (i + 1), episodeRow, 0f, 0f, Color.white);
            EpisodeItem_CS item = bg.gameObject.AddComponent<EpisodeItem_CS>();
            item.idx = i;
            item.episodeNames = new string[] { "EPISODE 1-" + (i + 1), "EPISODE 2-" + (i + 1) };
            item.bg = bg;
            episodes.items[i] = item.gameObject;
            episodes.texts[i] = MenuScenes.Label("EpisodeText" + (i + 1), canvas, 0f, -200f, "", Clear, normal);
        }
        episodes.targets = Targets("EpisodeTarget", episodeRow, 3, 300f);
        episodes.selector = MenuScenes.Picture("EpisodeSelector", episodeRow, 0f, 0f, Clear);
        episodes.arrows = MenuScenes.Ui("EpisodeArrows", canvas, 0f, -50f);
        GameObject collectibles = MenuScenes.Ui("Collectibles", canvas, 0f, -300f);
        CanvasGroup group = collectibles.AddComponent<CanvasGroup>();
        group.alpha = 0f;
        episodes.collectibles = group;
        episodes.coinsAmount = MenuScenes.Label("CoinsAmount", collectibles, -100f, 0f, "0/100", Color.white, normal);
        episodes.blueprintsAmount = MenuScenes.Label("BlueprintsAmount", collectibles, 100f, 0f, "0/3", Color.white, normal);
        episodes.homeControl = home;
        episodes.showController = shows;

        // Shop: six items with two background sprites each; the preview, prompts, blueprint total
        // and the dude showing the selected power sit under ShopParent.
        GameObject shopRow = MenuScenes.Ui("ShopItems", canvas, -600f, -50f);
        Sprite selected = Kit.Sprite("ShopItemSelected");
        Sprite notSelected = Kit.Sprite("ShopItemNotSelected");
        shop.items = new GameObject[ShopTitles.Length];
        for (int i = 0; i < ShopTitles.Length; i++)
        {
            Image bg = MenuScenes.Picture("ShopItem" + (i + 1), shopRow, 0f, 0f, Color.white);
            ShopItem_CS item = bg.gameObject.AddComponent<ShopItem_CS>();
            item.price = i + 1;
            item.title = ShopTitles[i];
            item.description = "What " + ShopTitles[i] + " does.";
            item.animNum = i;
            item.bg = bg;
            item.selected = selected;
            item.notSelected = notSelected;
            shop.items[i] = item.gameObject;
        }
        shop.targets = Targets("ShopTarget", shopRow, ShopTitles.Length, 400f);
        shop.selector = MenuScenes.Picture("ShopSelector", shopRow, 0f, 0f, Clear);
        shop.arrows = MenuScenes.Ui("ShopArrows", canvas, -600f, -50f);
        shop.previewTitle = MenuScenes.Label("ShopPreviewTitle", shopParent, 300f, 200f, "", Color.white, bold);
        shop.previewDescription = MenuScenes.Label("ShopPreviewDescription", shopParent, 300f, 120f, "", Color.white, normal);
        shop.blueprintText = MenuScenes.Label("ShopBlueprints", shopParent, 600f, 300f, "0", Color.white, normal);
        shop.confirmBuy = MenuScenes.Label("ConfirmBuy", shopParent, 0f, -250f, "BUY", Color.white, bold).gameObject;
        shop.confirmCancel = MenuScenes.Label("ConfirmCancel", shopParent, 0f, -250f, "CANCEL", Color.white, bold).gameObject;
        shop.dude = MenuScenes.Picture("ShopDude", shopParent, -300f, 150f, Color.white).gameObject.AddComponent<Animator>();
        shop.homeControl = home;
        shopParent.SetActive(false);
    }

    /// <summary>
    /// The player (a container and its animated sprite), the doc and the vortex, which opens
    /// from scale 0 when the player walks in.
    /// </summary>
    private static HomePlayer_CS Player(GameObject canvas)
    {
        HomePlayer_CS homePlayer = Kit.Obj("HomePlayer").AddComponent<HomePlayer_CS>();
        GameObject player = MenuScenes.Ui("Player", canvas, -700f, -350f);
        Image sprite = MenuScenes.Picture("PlayerSprite", player, 0f, 0f, Color.white);
        sprite.gameObject.AddComponent<Animator>();
        homePlayer.player = (RectTransform)player.transform;
        homePlayer.playerSprite = (RectTransform)sprite.transform;
        homePlayer.doc = (RectTransform)MenuScenes.Picture("Doc", canvas, 750f, -350f, Color.white).transform;
        GameObject vortex = MenuScenes.Picture("Vortex", canvas, 500f, -300f, Color.white).gameObject;
        vortex.transform.localScale = Vector3.zero;
        homePlayer.Vortex = (RectTransform)vortex.transform;
        homePlayer.endXPlayer = -450f;
        homePlayer.endXDoc = 550f;
        return homePlayer;
    }

    /// <summary>
    /// count slots from x 0 rightwards, step apart, then the off-screen one on the left.
    /// </summary>
    private static RectTransform[] Targets(string name, GameObject parent, int count, float step)
    {
        RectTransform[] targets = new RectTransform[count + 1];
        for (int i = 0; i < count; i++)
        {
            targets[i] = (RectTransform)MenuScenes.Ui(name + i, parent, i * step, 0f).transform;
        }
        targets[count] = (RectTransform)MenuScenes.Ui(name + count, parent, -1200f, 0f).transform;
        return targets;
    }
}

// The scenes, prefabs and card assets that the Unity editor would hold, built in code: every field
// that the scripts use is set here as the inspector would. Art and sounds are blank placeholders.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;

/// <summary>
/// Each builder lays out one scene's objects through the helpers at the end, so their defaults hold
/// throughout: hidden panels and icons, and objects without a parent left at the root.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        Engine.AddScene("MainMenu", MainMenu);
        Engine.AddScene("Game", Game);
        Engine.AddScene("GameRM", Game);
    }

    static void MainMenu()
    {
        Camera("menuMusic");
        // AdUnity, SoundManager, SaveGame and PlayGamesScript each keep their first copy alive
        // across scene loads in Awake.
        Obj("AdManager").AddComponent<AdUnity>();
        GameObject sound = Obj("SoundManager");
        // The effects AudioSource sits on the SoundManager's own object, so it survives scene
        // loads along with it.
        sound.AddComponent<SoundManager>().efxSource = sound.AddComponent<AudioSource>();
        Obj("SaveGame").AddComponent<SaveGame>();
        Obj("PlayGamesScript").AddComponent<PlayGamesScript>();
        GameObject background = Obj("Background");
        background.AddComponent<Renderer>();
        background.AddComponent<BackgroundScroll>().yVelocity = 0.05f;

        // Every visible control goes under this Canvas, the object PrintScreen starts from. Menu
        // and Impostazioni sit on it directly.
        GameObject canvas = Obj("Canvas");
        Transform c = canvas.transform;
        Menu menu = canvas.AddComponent<Menu>();
        Impostazioni settings = canvas.AddComponent<Impostazioni>();
        menu.versionText = Label("Version", c);
        menu.pianoIniziale = Clip("startGame");
        // With a null key the Logo button gets no Text child, so it prints as a bare [Logo].
        Btn("Logo", c, null, menu.Trucco);

        menu.modePanel = Panel("ModePanel", c);
        GameObject loading = Panel("LoadingPanel", c);
        loading.AddComponent<LoadingPanel>().tipText = Label("Tip", loading.transform);
        menu.startButton = Btn("StartButton", c, "play", () => menu.modePanel.SetActive(true)).gameObject;
        // Listeners run in the order given: the menu's start method first, then the loading panel
        // is shown.
        Btn("Normal", menu.modePanel.transform, "normal", menu.IniziaGioco, () => loading.SetActive(true));
        Btn("Challenge", menu.modePanel.transform, "challenge", menu.IniziaGiocoRM, () => loading.SetActive(true));

        menu.impostazioniPanel = Panel("SettingsPanel", c);
        Btn("SettingsButton", c, "settings", () => menu.impostazioniPanel.SetActive(true));
        // One call creates both volume sliders and the AutoFood button and stores them straight
        // into the settings fields through out parameters.
        SettingsControls(menu.impostazioniPanel.transform, out settings.sliderVolumeGeneral, out settings.sliderVolumeMusic,
            settings.Volume, settings.VolumeMusic, settings.AutoFood, out settings.autoFood);
        settings.click = Clip("click");
        // The language buttons get their Text child after Btn, with a fixed text and no key. Each
        // language therefore keeps its own name in every language and prints as, say, [ENG]
        // English.
        Label("Text", Btn("ENG", menu.impostazioniPanel.transform, null, () => settings.ChangeIdioma("ENG")).transform).text = "English";
        Label("Text", Btn("ITA", menu.impostazioniPanel.transform, null, () => settings.ChangeIdioma("ITA")).transform).text = "Italiano";
        Label("Text", Btn("SPA", menu.impostazioniPanel.transform, null, () => settings.ChangeIdioma("SPA")).transform).text = "Español";
        // SaveSettings runs before the panel is hidden.
        Btn("Close", menu.impostazioniPanel.transform, "close", settings.SaveSettings, () => menu.impostazioniPanel.SetActive(false));

        // Both purchase buttons share the remove_ads product and the same handlers; only their
        // label keys differ.
        menu.noAds = RemoveAds("NoAdsButton", c, "remove_ads", menu);
        menu.noAdsRestore = RemoveAds("RestoreButton", c, "restore_purchase", menu);
        menu.acquistoPanel = Panel("PurchasePanel", c);
        menu.acquistoPanelText = Label("Message", menu.acquistoPanel.transform);
        Btn("Close", menu.acquistoPanel.transform, "close", () => menu.acquistoPanel.SetActive(false));
        menu.ratePanel = Panel("RatePanel", c);
        Label("Message", menu.ratePanel.transform, "rate_game");
        Btn("Close", menu.ratePanel.transform, "close", () => menu.ratePanel.SetActive(false));
        menu.scontoPanel = Panel("DiscountPanel", c);
        Label("Message", menu.scontoPanel.transform, "discount");
        // The discount panel gets its own purchase button, not stored on the menu but wired to the
        // same handlers.
        RemoveAds("NoAdsButton", menu.scontoPanel.transform, "remove_ads", menu);
        Btn("Close", menu.scontoPanel.transform, "close", () => menu.scontoPanel.SetActive(false));

        menu.statsPanel = Panel("StatsPanel", c);
        StatsPanel stats = menu.statsPanel.AddComponent<StatsPanel>();
        Label("Title", menu.statsPanel.transform, "stats");
        // Labels without a key get their text from StatsPanel.Start; only the title is localised
        // through a key.
        stats.partiteText = Label("GamesLabel", menu.statsPanel.transform);
        stats.partiteValue = Label("Games", menu.statsPanel.transform);
        stats.killsText = Label("KillsLabel", menu.statsPanel.transform);
        stats.killsValue = Label("Kills", menu.statsPanel.transform);
        stats.carteText = Label("TurnedLabel", menu.statsPanel.transform);
        stats.carteValue = Label("Turned", menu.statsPanel.transform);
        stats.tempoText = Label("TimeLabel", menu.statsPanel.transform);
        stats.tempoValue = Label("Time", menu.statsPanel.transform);
        stats.record = Label("RecordLabel", menu.statsPanel.transform);
        stats.recordValue = Label("Record", menu.statsPanel.transform);
        stats.punti = Label("PointsLabel", menu.statsPanel.transform);
        stats.puntiValue = Label("Points", menu.statsPanel.transform);
        Btn("Close", menu.statsPanel.transform, "close", () => menu.statsPanel.SetActive(false));
        menu.statsButton = Btn("StatsButton", c, "stats", () => menu.statsPanel.SetActive(true)).gameObject;
        menu.leaderboardPanel = Panel("LeaderboardPanel", c);
        Btn("Normal", menu.leaderboardPanel.transform, "normal", menu.ShowLeaderBoard);
        Btn("Challenge", menu.leaderboardPanel.transform, "challenge", menu.ShowLeaderBoardRM);
        menu.leaderboardButton = Btn("LeaderboardButton", c, "leaderboards", () => menu.leaderboardPanel.SetActive(true)).gameObject;
        menu.achievementButton = Btn("AchievementsButton", c, "achievements", menu.ShowAchievement).gameObject;
        menu.blackScreen = Panel("BlackScreen", c);
    }

    // Game and GameRM share one layout; GameManager reads the mode that the menu saved.
    static void Game()
    {
        // The card table is read each time Game is built, so every load of Game or GameRM gets its
        // own Card instances.
        Dictionary<string, Card> cards = LoadCards();
        // A name missing from the table makes the dictionary indexer throw KeyNotFoundException
        // while the scene is being built.
        Card[] Pool(params string[] names) { return names.Select(n => cards[n]).ToArray(); }

        GameObject camera = Camera("gameMusic");
        GameObject canvas = Obj("Canvas");
        Transform c = canvas.transform;
        CheckInternet check = camera.AddComponent<CheckInternet>();
        check.connectPanel = Panel("ConnectPanel", c);
        Label("Message", check.connectPanel.transform, "no_connection");

        GameObject manager = Obj("GameManager");
        GameManager gm = manager.AddComponent<GameManager>();
        manager.AddComponent<Achievements>();
        gm.dungeonLiv = Label("Floor", c);
        gm.vitaText = Label("Life", c);
        gm.vitaMaxText = Label("MaxLife", c);
        gm.vitaMaxText.gameObject.AddComponent<AudioSource>();
        gm.vitaMaxText.gameObject.AddComponent<Animator>();
        // maxValue is the number PrintScreen prints after the slash, e.g. "LifeBar: 10/10" when
        // the value is 10.
        gm.vitaSlider = Bar("LifeBar", c, 10f);
        gm.fameSlider = Bar("Hunger", c, 7f);
        gm.fillSliderFame = Obj("Fill", gm.fameSlider.transform);
        gm.fillSliderFame.AddComponent<Image>();
        gm.fameIcon = Obj("HungerIcon", c);
        gm.fameIcon.AddComponent<Animator>();
        gm.textCoins = Label("Coins", c);
        gm.textCoins.gameObject.AddComponent<Animator>();
        gm.expSlider = Bar("ExpBar", c, 50f);
        gm.expCapText = Label("Exp", c).gameObject;
        gm.expGainedText = Label("ExpGained", c).gameObject;
        gm.blood = Img("Blood", c);
        gm.blood.gameObject.AddComponent<Animator>();
        gm.rosso = Img("Red", c);
        gm.rosso.gameObject.AddComponent<Animator>();
        gm.shuffle = Obj("Shuffle", c);
        gm.passPanel = Panel("PassPanel", c);
        gm.thunderEffect = Panel("Thunder", c);
        // Both names end in Board, so PrintScreen shows them as headings and lists their cards
        // under them by index.
        gm.cardBoard = Obj("CardBoard", c);
        gm.handBoard = Obj("HandBoard", c);
        gm.handBoard.AddComponent<CarteInMano>();
        gm.armorZone = Obj("ArmorZone", c);
        ArmorZone armor = gm.armorZone.AddComponent<ArmorZone>();
        armor.equip = Clip("equip");
        // The Button's onClick calls ArmorZone.Click, so a pointer click like the one the click
        // command sends runs it. The drop zone below is wired the same way.
        gm.armorZone.AddComponent<Button>().onClick.AddListener(armor.Click);
        DropZone trash = Obj("DropZone", c).AddComponent<DropZone>();
        trash.dropEffect = Clip("drop");
        trash.gameObject.AddComponent<Button>().onClick.AddListener(trash.Click);
        gm.textInfoPanel = Obj("InfoPanel", c);
        gm.textInfoPanel.AddComponent<InfoTextCount>();

        // These prefabs are built without a parent, outside the Canvas.
        gm.textInfo = InfoTextPrefab();
        gm.mainCard = CardPrefab(cards);
        gm.cardNull = Obj("EmptySlot");
        // The CarteNull tag is what lets PrintScreen list an empty slot beside the cards.
        gm.cardNull.tag = "CarteNull";
        gm.cardNull.AddComponent<Image>();
        Engine.Prefab(gm.cardNull);
        gm.scalaCard = cards["stairs"];
        gm.amuletoCard = cards["amulet"];
        gm.finalBoss = cards["boss"];
        // Each pool is an array of card assets, and every name listed here must be a row of
        // Cards.tsv.
        gm.closedCards = Pool("lockedStairs", "key");
        gm.randomVeryCommonCards = Pool("coin", "emptyRoom");
        gm.randomCommonACards = Pool("rat", "bat", "orc", "spider");
        gm.randomCommonBCards = Pool("food", "potion", "dagger", "sword", "shield", "trap", "alarm");
        // The RM pools are the normal ones with star added: at the end of the common B list and at
        // the front of the very rare list.
        gm.randomCommonBCardsRM = Pool("food", "potion", "dagger", "sword", "shield", "trap", "alarm", "star");
        gm.randomRareCards = Pool("torch", "hypnosis", "chest", "merchant", "compass");
        gm.randomVeryRareCards = Pool("lightning", "metamorphosis", "mask", "bigPotion");
        gm.randomVeryRareCardsRM = Pool("star", "lightning", "metamorphosis", "mask", "bigPotion");
        gm.randomVeryVeryRareCards = Pool("troll", "axe");
        gm.goCard = Clip("goCard");
        gm.colpoMostro = Clip("monsterHit");
        // colpoMostroStandard is an AudioSource on the manager object, unlike the plain clip on
        // the line above.
        gm.colpoMostroStandard = Source(manager, "monsterHit");
        gm.colpoShield = Clip("shieldBroken");
        gm.fuoco = Clip("fire");
        gm.fulmini = Clip("lightning");
        gm.amuletSound = Clip("amulet");
        gm.alarm = Clip("alarm");
        gm.trovaScala = Clip("stairsFound");
        gm.stairs = Clip("stairs");
        gm.risataEvil = Clip("evilLaugh");

        gm.merchantPanel = Panel("MerchantPanel", c);
        MerchantPanel merchant = gm.merchantPanel.AddComponent<MerchantPanel>();
        merchant.textInfoMerchant = Label("Message", gm.merchantPanel.transform);
        merchant.handBoard = gm.handBoard;
        merchant.mainCard = gm.mainCard;
        merchant.cardTake = Clip("cardTake");
        merchant.acquistoCoins = Clip("buy");
        // Each merchant item is an object named after its card asset with a fixed price, from food
        // at 3 to torch at 10. merchantSword must also be a row of the table.
        foreach ((string asset, int cost) in new[] { ("food", 3), ("potion", 5), ("shield", 6), ("merchantSword", 8), ("torch", 10) })
        {
            GameObject item = Obj(asset, gm.merchantPanel.transform);
            BuyItem buy = item.AddComponent<BuyItem>();
            buy.cardToBuy = cards[asset];
            buy.costo = cost;
            buy.merchantPanel = gm.merchantPanel;
            // The Cost label is not named Text, so PrintScreen lists it indented under the item's
            // button line instead of folding it in.
            Img("Image", item.transform);
            buy.costText = Label("Cost", item.transform);
            item.AddComponent<Button>().onClick.AddListener(buy.BuyCard);
        }
        Btn("Close", gm.merchantPanel.transform, "close", merchant.ClosePanel);

        gm.deadPanel = Panel("DeadPanel", c);
        DeadPanel dead = gm.deadPanel.AddComponent<DeadPanel>();
        dead.statsAnim = gm.deadPanel.AddComponent<Animator>();
        dead.deadText = Label("Title", gm.deadPanel.transform);
        dead.deadText.gameObject.AddComponent<UILocalizzazione>();
        // The title starts hidden while the panel's other labels stay active.
        dead.deadText.gameObject.SetActive(false);
        dead.record = Label("RecordLabel", gm.deadPanel.transform);
        dead.recordValue = Label("Record", gm.deadPanel.transform);
        dead.statsText = Label("TimeLabel", gm.deadPanel.transform);
        dead.statsValue = Label("Time", gm.deadPanel.transform);
        dead.statsText2 = Label("KillsLabel", gm.deadPanel.transform);
        dead.statsValue2 = Label("Kills", gm.deadPanel.transform);
        dead.statsText3 = Label("TurnedLabel", gm.deadPanel.transform);
        dead.statsValue3 = Label("Turned", gm.deadPanel.transform);
        dead.deadSound = Clip("dead");
        dead.winSound = Clip("win");
        dead.statsEffect = Clip("stats");
        Btn("MenuButton", gm.deadPanel.transform, "main_menu", dead.MainMenu);

        // Settings is a plain object, not a Panel, so it and its button stay active while the
        // inner SettingsPanel starts hidden.
        GameObject settingsRoot = Obj("Settings", c);
        ImpostazioniGioco settings = settingsRoot.AddComponent<ImpostazioniGioco>();
        settings.gManager = manager;
        // The whole Settings object serves as ImpostazioniGiocoPanel, and gManager receives the
        // GameManager object itself.
        settings.ImpostazioniGiocoPanel = settingsRoot;
        settings.click = Clip("click");
        Btn("SettingsButton", settingsRoot.transform, "settings", settings.ShowImpostazioniGioco);
        settings.ImpostazioniPanel = Panel("SettingsPanel", settingsRoot.transform);
        SettingsControls(settings.ImpostazioniPanel.transform, out settings.sliderVolumeGeneral, out settings.sliderVolumeMusic,
            settings.Volume, settings.VolumeMusic, settings.AutoFood, out settings.autoFood);
        Btn("Close", settings.ImpostazioniPanel.transform, "close", settings.ClosePanelImpostazioniGioco);
        Btn("MainMenu", settings.ImpostazioniPanel.transform, "main_menu", settings.MainMenu);
    }

    static GameObject CardPrefab(Dictionary<string, Card> cards)
    {
        GameObject card = Obj("Card");
        card.tag = "CarteScena";
        Transform t = card.transform;
        DisplayCard display = card.AddComponent<DisplayCard>();
        // Names in this tree are the ones Describe looks for. BackCard and FrontCard decide face
        // down or empty, the icons' names label their numbers, and USES is counted.
        display.frontCard = Img("FrontCard", t).gameObject;
        display.frontCard.SetActive(false);
        Transform front = display.frontCard.transform;
        display.frontCardMask = Img("Mask", front).gameObject;
        display.frontCardImmagine = Img("Immagine", front).gameObject;
        display.frontCardRarityColor = Img("RarityColor", front).gameObject;
        display.nomeCarta = Label("CardText", front).gameObject;
        // Icons start inactive, so a stat that is never switched on is left out of the card's
        // printed line.
        display.attaccoIcon = Icon("ATK", front);
        display.attaccoCarta = Label("AttaccoText", display.attaccoIcon.transform);
        display.vitaIcon = Icon("HP", front);
        display.vitaCarta = Label("VitaText", display.vitaIcon.transform);
        display.defIcon = Icon("DEF", front);
        display.defCarta = Label("DifesaText", display.defIcon.transform);
        display.usiIcon = Icon("USES", front);
        // The pips are plain images with no Text, so Describe counts them without printing
        // anything for them.
        foreach (string pip in new[] { "1", "2", "3" }) Img(pip, display.usiIcon.transform);
        Img("paperText", front);
        // BackCard stays active, so a new card prints as face down until something hides the back.
        display.backCard = Img("BackCard", t).gameObject;
        Img("Placeholder", t);
        Obj("CardGuide", t).SetActive(false);

        display.scrignoAperto = cards["openChest"];
        display.mascheraMostro = cards["maskMonster"];
        display.mascheraScudo = cards["maskShield"];
        display.monstersTreasure = new[] { cards["mimic"] };
        // The reward sprites carry only names. Once one is on the Reward prefab's Image,
        // PrintScreen shows it as, say, "Reward: coins".
        display.ricompensaTreasure = new[] { "coins", "stars", "life", "food" }.Select(n => new Sprite { name = n }).ToArray();
        display.ricompensaPrefab = Obj("Reward");
        display.ricompensaPrefab.AddComponent<Image>();
        display.ricompensaPrefab.AddComponent<AutoDistruzione>();
        Engine.Prefab(display.ricompensaPrefab);
        // The balloon prefab starts inactive and, like Reward, carries AutoDistruzione.
        display.helloText = Obj("Balloon");
        display.helloText.SetActive(false);
        display.helloText.AddComponent<AutoDistruzione>();
        Label("Text", display.helloText.transform).gameObject.AddComponent<UILocalizzazione>();
        Engine.Prefab(display.helloText);
        display.chest = Clip("chest");
        display.stars = Clip("stars");
        display.flipCard = Clip("flipCard");
        display.flipMonster = Clip("flipMonster");
        display.cardTake = Clip("cardTake");
        display.poisoned = Clip("poisoned");
        display.coin = Clip("coin");
        display.merchandSound = Clip("merchant");
        display.ipnotic = Source(card, "hypnosis");

        // MonsterZone, DoorClosedZone and DraggableCard all start disabled on every card.
        MonsterZone monster = card.AddComponent<MonsterZone>();
        monster.enabled = false;
        monster.frontCard = display.frontCard;
        monster.sangue = Obj("Blood", t);
        monster.sangue.SetActive(false);
        monster.colpoPlayer = Source(card, "playerHit");
        monster.failed = Clip("failed");
        monster.coin = display.coin;
        monster.poisoned = display.poisoned;
        monster.metamorph = Clip("metamorphosis");
        monster.monsterPollo = cards["chicken"];
        // The slash effect is given a null parent, so it is its own root object before going to
        // Engine.Prefab.
        monster.slash_effect = Engine.Prefab(Img("Slash", null).gameObject);
        DoorClosedZone door = card.AddComponent<DoorClosedZone>();
        door.enabled = false;
        door.key = Source(card, "door");
        door.scalaAperta = cards["stairs"];

        UseCard use = card.AddComponent<UseCard>();
        card.AddComponent<DraggableCard>().enabled = false;
        card.AddComponent<CanvasGroup>();
        LayoutElement layout = card.AddComponent<LayoutElement>();
        // Each card asks the layout for 150 by 210 units.
        layout.preferredWidth = 150f;
        layout.preferredHeight = 210f;
        card.AddComponent<Animator>();
        Button button = card.AddComponent<Button>();
        // Two listeners run in this order: DisplayCard.Click, then UseCard.Click. A click command
        // on a card reaches both through the Button.
        button.onClick.AddListener(display.Click);
        button.onClick.AddListener(use.Click);
        return Engine.Prefab(card);
    }

    static GameObject InfoTextPrefab()
    {
        GameObject info = Obj("Info");
        Label("InfoText", info.transform).gameObject.AddComponent<Animator>();
        return Engine.Prefab(info);
    }

    static void SettingsControls(Transform panel, out Slider volume, out Slider music, UnityAction onVolume, UnityAction onMusic,
        UnityAction onAutoFood, out GameObject autoFood)
    {
        volume = Bar("Volume", panel, 10f);
        // The listeners discard the new value and call the action, which takes no arguments.
        volume.onValueChanged.AddListener(v => onVolume());
        music = Bar("Music", panel, 10f);
        music.onValueChanged.AddListener(v => onMusic());
        // An empty key, unlike null, still gives the button a Text child, but with no
        // UILocalizzazione, so it prints as [AutoFood].
        autoFood = Btn("AutoFood", panel, "", onAutoFood).gameObject;
    }

    /// <summary>The card assets, one per row of Resources/Cards.tsv, with a blank sprite named after each.</summary>
    public static Dictionary<string, Card> LoadCards()
    {
        // The first row names Card fields. Column 0 of each later row is the asset name, used as
        // the dictionary key, the Card's name and the sprite's name.
        string[] lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "Cards.tsv"));
        string[] header = lines[0].Split('\t');
        Dictionary<string, Card> cards = new Dictionary<string, Card>();
        foreach (string[] row in lines.Skip(1).Select(l => l.Split('\t')))
        {
            Card card = ScriptableObject.CreateInstance<Card>();
            card.name = row[0];
            card.immagine = new Sprite { name = row[0] };
            // Every header after the first must name a public instance field of Card, and its
            // column is read into that field.
            for (int i = 1; i < header.Length; i++)
            {
                var field = typeof(Card).GetField(header[i]);
                // Enum fields parse by member name or number. Others go through Convert.ChangeType
                // with the invariant culture, so a decimal must use a point, e.g. 0.5.
                field.SetValue(card, field.FieldType.IsEnum ? Enum.Parse(field.FieldType, row[i])
                    : Convert.ChangeType(row[i], field.FieldType, CultureInfo.InvariantCulture));
            }
            // A repeated name replaces the card from the earlier row.
            cards[row[0]] = card;
        }
        return cards;
    }

    static GameObject Camera(string music)
    {
        GameObject camera = Obj("Main Camera");
        // The MainCamera tag makes this the camera that Camera.main returns.
        camera.tag = "MainCamera";
        camera.AddComponent<UnityEngine.Camera>();
        Source(camera, music);
        return camera;
    }

    static GameObject RemoveAds(string name, Transform parent, string key, Menu menu)
    {
        Button button = Btn(name, parent, key);
        IAPButton iap = button.gameObject.AddComponent<IAPButton>();
        iap.productId = "remove_ads";
        iap.onPurchaseComplete.AddListener(menu.NoADS);
        iap.onPurchaseFailed.AddListener(menu.AcquistoFallito);
        return button.gameObject;
    }

    static GameObject Obj(string name, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        // Without a parent the object stays at the scene root.
        if (parent != null) go.transform.SetParent(parent);
        return go;
    }

    static GameObject Panel(string name, Transform parent)
    {
        GameObject panel = Obj(name, parent);
        // Every panel starts hidden until a listener or a script activates it.
        panel.SetActive(false);
        return panel;
    }

    static GameObject Icon(string name, Transform parent)
    {
        GameObject icon = Img(name, parent).gameObject;
        icon.SetActive(false);
        return icon;
    }

    static Image Img(string name, Transform parent)
    {
        return Obj(name, parent).AddComponent<Image>();
    }

    /// <summary>A text; with a key, UILocalizzazione writes it in the current language.</summary>
    static Text Label(string name, Transform parent, string key = "")
    {
        Text label = Obj(name, parent).AddComponent<Text>();
        // With the default empty key no UILocalizzazione is added, and the text stays empty until
        // code sets it.
        if (key != "") label.gameObject.AddComponent<UILocalizzazione>()._key = key;
        return label;
    }

    static Button Btn(string name, Transform parent, string key, params UnityAction[] calls)
    {
        Button button = Obj(name, parent).AddComponent<Button>();
        // Listeners are added, and so run, in argument order.
        foreach (UnityAction call in calls) button.onClick.AddListener(call);
        // A null key gives no Text child at all; an empty key gives an unlocalised Text child.
        if (key != null) Label("Text", button.transform, key);
        return button;
    }

    static Slider Bar(string name, Transform parent, float max)
    {
        Slider slider = Obj(name, parent).AddComponent<Slider>();
        // Only the top of the range is set; the minimum stays at the slider's default of 0.
        slider.maxValue = max;
        return slider;
    }

    static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }

    static AudioSource Source(GameObject go, string clip)
    {
        AudioSource source = go.AddComponent<AudioSource>();
        // Each call makes a new clip even for a repeated name, so the monsterHit clip and the
        // monsterHit source on the manager hold separate clips.
        source.clip = Clip(clip);
        return source;
    }
}

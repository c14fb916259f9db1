/*
 * Runs one dungeon card on the board or in the hand. It copies stats from the assigned Card asset,
 * redraws the visible face every frame, and reacts to clicks. Clicking a face-down card flips it,
 * fires an effect for its type and ends the player's turn through the GameManager. Clicking a
 * face-up card acts by type, most often by cloning the card into the HandBoard and blanking the
 * original. Chests, masks and monster treasures replace the card field and call Start again, so
 * stats and components follow the new type. The tags "CarteInMano" and "CarteNull" are shared
 * state that the drag and drop scripts read.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

public class DisplayCard : MonoBehaviour
{
    /// <summary>
    /// Its tipo picks every behaviour in this class. Chest, mask and treasure logic replace it at
    /// runtime, so it is not fixed after spawn.
    /// </summary>
    public Card card;
    /// <summary>
    /// Swapped in when a face-up closed chest is clicked, just before the treasure roll is
    /// scheduled.
    /// </summary>
    public Card scrignoAperto;
    /// <summary>
    /// The two mask outcomes: this one is used on the 40% monster roll in Click, mascheraScudo on
    /// the rest.
    /// </summary>
    public Card mascheraMostro;
    public Card mascheraScudo;
    /// <summary>
    /// Holds only the most recent balloon made by Baloon; earlier instances stay as children of the
    /// front face.
    /// </summary>
    GameObject presentazione;
    public AudioClip chest;
    public AudioClip stars;
    [Header("Flags")]
    bool ipnotizzato=false;
    /// <summary>
    /// True only on the copy placed in the hand; Click ignores such cards.
    /// </summary>
    private bool inMano = false;
    /// <summary>
    /// Set only by GiraCarta and never cleared here, so a card flips once.
    /// </summary>
    private bool flipped = false;
    bool prontoPerAttaccare=false;
    public GameObject frontCard;
    public GameObject frontCardMask;
    public GameObject frontCardImmagine;
    public GameObject frontCardRarityColor;
    public GameObject backCard;
    public GameObject nomeCarta;

    public Text attaccoCarta;
    public Text vitaCarta;
    public Text defCarta;
    public GameObject defIcon;
    public GameObject attaccoIcon;
    public GameObject vitaIcon;
    public GameObject usiIcon;
    /// <summary>
    /// Use dots found in Start under usiIcon by the child names "1", "2" and "3"; SetArma toggles
    /// them.
    /// </summary>
    GameObject pallino1; GameObject pallino2; GameObject pallino3;
    public GameObject iconVeleno;
    [Header("Other")]
    GameObject gManager;
    GameObject handBoard;
    public GameObject helloText;

    [Header("Sounds")]
    public AudioClip flipCard;
    public AudioClip flipMonster;
    public AudioClip cardTake;
    public AudioClip poisoned;
    public AudioClip coin;
    public AudioClip merchandSound;
    public AudioSource ipnotic;

    [Header("Attributi Carta")]
    public int attacco;
    public int vita;
    public bool mostroVeleno = false;
    public bool bossRM=false;
    public int protezione;
    public int potenza;
    /// <summary>
    /// Number of remaining uses. SetArma can show only 1 to 3 dots; other values hide them all.
    /// </summary>
    public int usi;

    //tesori
    [Header("Tesori")]
    public Card[] monstersTreasure;
    /// <summary>
    /// Treasure reads indexes 0 to 3, so this needs at least four sprites.
    /// </summary>
    public Sprite[] ricompensaTreasure;
    public GameObject ricompensaPrefab;
    GameObject ricompensa;

    public bool InMano
    {
        get
        {
            return this.inMano;
        }
        set
        {
            this.inMano = value;
        }
    }

    public bool Flipped
    {
        get
        {
            return this.flipped;
        }
    }

    public bool ProntoPerAttaccare
    {
        get
        {
            return this.prontoPerAttaccare;
        }
        set
        {
            this.prontoPerAttaccare = value;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        // Lookups by object name; both objects must exist in the scene. Start is also called again
        // by hand after a card swap, which repeats these lookups.
        gManager = GameObject.Find("GameManager");
        handBoard = GameObject.Find("HandBoard");
        pallino1 = usiIcon.transform.Find("1").gameObject;
        pallino2 = usiIcon.transform.Find("2").gameObject;
        pallino3 = usiIcon.transform.Find("3").gameObject;
        // Loads image and name before the per-type stats, so a re-run after a swap refreshes the
        // face as well.
        InitCard();
        // Only the fields relevant to the type are copied; the rest keep whatever values they held
        // before.
        switch (this.card.tipo)
        {
            case Card.Tipo.Arma:
                this.potenza = card.potenza;
                this.usi = card.usi;
                break;
            case Card.Tipo.Equipaggiamento:
                this.protezione = card.protezione;
                break;
            case Card.Tipo.Mostro:
                // Monsters and merchants need a MonsterZone component on the object, which is
                // enabled here.
                this.gameObject.GetComponent<MonsterZone>().enabled = true;
                this.attacco = card.attacco;
                this.vita = card.vita;
                this.mostroVeleno = card.mostroVeleno;
                this.bossRM = card.bossRM;
                this.usi = card.usi;
                break;
            case Card.Tipo.Mercante:
                this.gameObject.GetComponent<MonsterZone>().enabled = true;
                break;
            case Card.Tipo.Pozione:
                this.vita = card.vita;
                break;
        }

    }

    /// <summary>
    /// Redraws picture and localized name from card; call it after assigning a new card. It does
    /// not recolour the mask.
    /// </summary>
    public void InitCard()
    {
        frontCardImmagine.GetComponent<Image>().sprite = card.immagine;
        frontCardImmagine.GetComponent<Image>().preserveAspect = true;
        // nomeCarta is a localization key, not display text.
        nomeCarta.GetComponent<Text>().text = LocalizationService.Instance.GetTextByKey(card.nomeCarta);
        
    }

    // Update is called once per frame
    void Update()
    {
        // Face-down or emptied cards have their front hidden, so they skip the redraw, the drag
        // toggle and the life clamp.
        if (frontCard.activeInHierarchy==true)
        {
            switch (this.card.tipo)
            {
                case Card.Tipo.Arma:
                    SetArma();
                    break;
                case Card.Tipo.Pozione:
                    attaccoIcon.SetActive(false);
                    vitaIcon.SetActive(true);
                    usiIcon.SetActive(false);
                    defIcon.SetActive(false);
                    // Potions show their heal amount with a plus sign.
                    vitaCarta.text = "+" + this.vita.ToString();
                    break;
                case Card.Tipo.Equipaggiamento:
                    attaccoIcon.SetActive(false);
                    vitaIcon.SetActive(false);
                    usiIcon.SetActive(false);
                    defIcon.SetActive(true);
                    defCarta.text = "" +this.protezione.ToString();
                    break;

                case Card.Tipo.Mostro:
                    // A hypnotized monster clone is drawn like a weapon, since MostroInArma copied
                    // its attacco into potenza.
                    if(ipnotizzato==false)
                    {
                        attaccoIcon.SetActive(true);
                        vitaIcon.SetActive(true);
                        usiIcon.SetActive(false);
                        defIcon.SetActive(false);
                        attaccoCarta.text = "" + this.attacco.ToString();
                        vitaCarta.text = "" + vita.ToString();
                    }
                    else
                    {
                        SetArma();
                    }
                    break;
            }
            
            // Re-evaluated every frame, so a tag change enables or disables dragging on the next
            // frame.
            if (gameObject.tag == "CarteInMano")
            {
                gameObject.GetComponent<DraggableCard>().enabled = true;
            }
            else
            {
                gameObject.GetComponent<DraggableCard>().enabled = false;
            }
            // The text above is written before this clamp, so a negative life can show for one
            // frame before it reads 0.
            if (vita <= 0) { vita = 0; }
        }
    }
    /// <summary>
    /// Weapon layout: potenza on the attack icon, uses as dots. For example, usi = 2 lights dots 1
    /// and 2 and hides dot 3.
    /// </summary>
    private void SetArma()
    {
        attaccoIcon.SetActive(true);
        vitaIcon.SetActive(false);
        usiIcon.SetActive(true);
        defIcon.SetActive(false);
        attaccoCarta.text = "" + potenza.ToString();
        switch (usi)
        {
            case 1:
                pallino1.SetActive(true);
                pallino2.SetActive(false);
                pallino3.SetActive(false);
                break;
            case 2:
                pallino1.SetActive(true);
                pallino2.SetActive(true);
                pallino3.SetActive(false);
                break;
            case 3:
                pallino1.SetActive(true);
                pallino2.SetActive(true);
                pallino3.SetActive(true);
                break;
            default:
                pallino1.SetActive(false);
                pallino2.SetActive(false);
                pallino3.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Nothing happens for cards in hand, armour cards, emptied slots, or outside the player's turn. A face-up
    /// card acts by type, and a face-down card is flipped and ends the turn.
    /// </summary>
    public void Click()
    {
        if (this.InMano == false && gameObject.tag != "CartaArmor" && gameObject.tag != "CarteNull" && gManager.GetComponent<GameManager>().TurnoPlayer == true)
        {
            if (Flipped == true)
            {
                switch (this.card.tipo)
                {
                    // Staircase and amulet both hand control to GameManager.CheckMonster(true).
                    case Card.Tipo.Scala:
                        gManager.GetComponent<GameManager>().CheckMonster(true);
                        break;
                    case Card.Tipo.ScalaClosed:
                        gManager.GetComponent<GameManager>().InfoText("key");
                        break;
                    case Card.Tipo.Chiave:
                        PrendiCarta();
                        break;
                    case Card.Tipo.Arma:
                        this.PrendiCarta();
                        break;
                    case Card.Tipo.Cibo:
                        PrendiCarta();
                        break;
                    case Card.Tipo.Equipaggiamento:
                        PrendiCarta();
                        break;
                    case Card.Tipo.Mostro:
                        // Monsters are not taken by click; the player only gets a hint key.
                        gManager.GetComponent<GameManager>().InfoText("attack_drag");
                        break;
                    case Card.Tipo.Pozione:
                        PrendiCarta();
                        break;
                    case Card.Tipo.Ipnosi:
                        PrendiCarta();
                        break;
                    case Card.Tipo.Metamorfosi:
                        PrendiCarta();
                        break;
                    case Card.Tipo.Torcia:
                        PrendiCarta();
                        break;
                    case Card.Tipo.Fulmini:
                        PrendiCarta();
                        break;
                    case Card.Tipo.ScrignoChiuso:
                        // The chest becomes the open chest. Its mask colour is not recomputed, but
                        // both chest types use the same yellow. The reward follows 0.65 s later.
                        this.card = scrignoAperto;
                        InitCard();
                        ChestOpening();
                        SoundManager.instance.PlaySound(chest);
                        break;
                    case Card.Tipo.Coin:
                        //la carta coin è stata girata : scompare
                        this.frontCard.SetActive(false);
                        // Tagging "CarteNull" makes later clicks on this slot do nothing.
                        this.gameObject.tag = "CarteNull";
                        //monete= aggiunte e un messaggio 
                        gManager.GetComponent<GameManager>().Coin += 1;
                        gManager.GetComponent<GameManager>().InfoText("coin1");
                        SoundManager.instance.PlaySound(coin);
                        break;
                    case Card.Tipo.Stella:
                        this.frontCard.SetActive(false);
                        this.gameObject.tag = "CarteNull";
                        // A star card adds a fixed 50 through GainedStars.
                        GainedStars(50);
                        break;
                    case Card.Tipo.Mercante:
                        gManager.GetComponent<GameManager>().OpenMerchantPanel();
                        break;
                    case Card.Tipo.Amuleto:
                        gManager.GetComponent<GameManager>().CheckMonster(true);
                        break;
                    case Card.Tipo.Maschera:
                        // Random.value lies in [0, 1], so the card turns into a monster about 40%
                        // of the time and into a shield otherwise.
                        if (Random.value < 0.4f)
                        {
                            this.card = mascheraMostro;
                            SoundManager.instance.PlaySound(flipMonster);
                            this.ProntoPerAttaccare = true;
                            frontCardMask.GetComponent<Image>().color = new Color32(215, 20, 20, 255);
                            gManager.GetComponent<GameManager>().InfoText("mascheraViva");
                            // Start is re-run so the monster stats are copied and MonsterZone is
                            // enabled; the red tint matches what ColoreCarta uses for a non-poison
                            // monster.
                            Start();
                        }
                        else
                        {
                            this.card = mascheraScudo;
                            // card is swapped before Equipaggia is called, so it sees the shield
                            // card.
                            gameObject.GetComponent<UseCard>().Equipaggia();
                            gManager.GetComponent<GameManager>().InfoText("mascheraEquip");
                        }
                        break;
                }
            }
            else if (Flipped == false) //se non ho girato la carta posso farlo 
            {
                //inoltre effetto nuovo sulla carta
                switch (this.card.tipo.ToString())
                {
                    case "Mostro":
                        SoundManager.instance.PlaySound(flipMonster);
                        // bossRM was copied from the asset in Start.
                        if(bossRM==true)
                        {
                            Baloon("finalBoss");
                        }
                        break;
                    // An alarm card removes itself entirely and returns before GiraCarta, so it
                    // gives no experience, counts as no flipped card and never shows its face.
                    case "Alarm":
                        gManager.GetComponent<GameManager>().MonsterAlarm();
                        this.frontCard.SetActive(false);
                        this.backCard.SetActive(false);
                        this.gameObject.tag = "CarteNull";
                        gManager.GetComponent<GameManager>().PassoTurno();
                        return;
                    case "Veleno":
                        SoundManager.instance.PlaySound(poisoned);
                        gManager.GetComponent<GameManager>().ChangeStatus("avvelenato");
                        break;
                    case "Mercante":
                        SoundManager.instance.PlaySound(merchandSound);
                        Baloon("hello");
                        break;
                    case "Orientamento":
                        gManager.GetComponent<GameManager>().TrovaScala();
                        break;
                    default:
                        SoundManager.instance.PlaySound(flipCard);
                        break;
                }
                // Every other face-down type is flipped with full rewards, then the turn passes.
                GiraCarta(false);
                gManager.GetComponent<GameManager>().PassoTurno();
            }
        }
    }

    /// <summary>
    /// Each call makes a new balloon under the front face and sets its localization key on the
    /// child named "Text".
    /// </summary>
    public void Baloon(string talk)
    {
        presentazione = Instantiate(helloText, this.frontCard.transform);
        presentazione.transform.Find("Text").GetComponent<UILocalizzazione>()._key = talk;
        presentazione.gameObject.SetActive(true);        
    }

    /// <summary>
    /// With merchant true, only the visual flip happens: no experience, achievement progress or
    /// cardTurned count.
    /// </summary>
    public void GiraCarta(bool merchant)
    {
        //cambia lo stato di variabili per poter interagire con la carta e ne imposta il colore di sfondo in base al tipo
        this.frontCard.SetActive(true);
        ColoreCarta();
        this.backCard.SetActive(false);
        flipped = true;
        if(merchant==false)
        {
            gManager.GetComponent<GameManager>().Experience(5);
            Achievements.instance.CarteGirate();
            gManager.GetComponent<GameManager>().cardTurned++;
        }
    }

    /// <summary>
    /// Tints the mask by type. Poisonous monsters are green and other monsters red; any type not
    /// listed falls back to grey (100, 100, 100).
    /// </summary>
    public void ColoreCarta()
    {

        switch (this.card.tipo)
        {
            case Card.Tipo.Scala:
                frontCardMask.GetComponent<Image>().color = new Color32(0, 0, 0, 255);
                break;
            case Card.Tipo.ScalaClosed:
                frontCardMask.GetComponent<Image>().color = new Color32(0, 0, 0, 255);
                break;
            case Card.Tipo.Amuleto:
                frontCardMask.GetComponent<Image>().color = new Color32(0, 0, 0, 255);
                break;
            case Card.Tipo.Mostro:
                if(this.card.mostroVeleno==true)
                {
                    frontCardMask.GetComponent<Image>().color = new Color32(20, 215, 20, 255);
                }
                else
                {
                    frontCardMask.GetComponent<Image>().color = new Color32(215, 20, 20, 255);
                }
                break;
            case Card.Tipo.Ipnosi:
                frontCardMask.GetComponent<Image>().color = new Color32(0, 0, 180, 255);
                break;
            case Card.Tipo.Metamorfosi:
                frontCardMask.GetComponent<Image>().color = new Color32(0, 0, 180, 255);
                break;
            case Card.Tipo.Torcia:
                frontCardMask.GetComponent<Image>().color = new Color32(200, 200, 50, 255);
                break;
            case Card.Tipo.Fulmini:
                frontCardMask.GetComponent<Image>().color = new Color32(25, 80, 120, 255);
                break;
            case Card.Tipo.Veleno:
                frontCardMask.GetComponent<Image>().color = new Color32(80, 200, 80, 255);
                break;
            case Card.Tipo.Coin:
                frontCardMask.GetComponent<Image>().color = new Color32(200, 200, 0, 255);
                break;
            case Card.Tipo.Stella:
                frontCardMask.GetComponent<Image>().color = new Color32(200, 200, 0, 255);
                break;
            case Card.Tipo.ScrignoAperto:
                frontCardMask.GetComponent<Image>().color = new Color32(200, 200, 0, 255);
                break;
            case Card.Tipo.ScrignoChiuso:
                frontCardMask.GetComponent<Image>().color = new Color32(200, 200, 0, 255);
                break;
            case Card.Tipo.Mercante:
                frontCardMask.GetComponent<Image>().color = new Color32(160, 80, 45, 255);
                break;
            case Card.Tipo.StanzaVuota:
                frontCardMask.GetComponent<Image>().color = new Color32(0, 0, 0, 255);
                break;
            default:
                frontCardMask.GetComponent<Image>().color = new Color32(100, 100, 100, 255);
                break;

        }
    }


    //funzione per prendere carte 
    public void PrendiCarta()
    {
        // The hand holds at most 5 cards: with 4 counted, the card is taken; with 5, the
        // "full_hand" hint shows instead, unless this card is itself in the hand.
        if (handBoard.GetComponent<CarteInMano>().ConteggioCarte() < 5 && gManager.GetComponent<GameManager>().TurnoPlayer==true)
        {
            // The whole object is cloned into the hand, so the copy is tagged and marked as in
            // hand here rather than inheriting that state.
            GameObject NewCard = Instantiate(this.gameObject, handBoard.transform);
            //posiziono la carta nel punto base delle carte in mano
            NewCard.gameObject.tag = "CarteInMano";
            NewCard.GetComponent<DisplayCard>().InMano = true;
            // The original stays in its board slot with its face hidden, as an empty "CarteNull"
            // slot.
            this.frontCard.SetActive(false);
            this.gameObject.tag = "CarteNull";
            SoundManager.instance.PlaySound(cardTake);
        }
        else if(this.InMano==false)
        {
            //questo è il testo per comunicare che la mano è piena
            gManager.GetComponent<GameManager>().InfoText("full_hand");
        }
    }

    public void ChestOpening()
    {
        // Invoke calls Treasure by name after 0.65 s, so renaming Treasure breaks the reward
        // silently.
        Invoke("Treasure",0.65f);
    }

    private void Treasure()
    {
        // Random.Range with ints excludes the upper bound, so the outcomes 1 to 4 each have a 25%
        // chance.
        switch (Random.Range(1, 5))
        {
            case 1:
                // In mode 0 the reward is 2 to 8 coins; in any other mode it is 50 to 500 points.
                // Both ranges exclude their upper argument.
                if (gManager.GetComponent<GameManager>().Mode == 0)
                {
                    int monete = Random.Range(2, 9);
                    gManager.GetComponent<GameManager>().Coin += monete;
                    gManager.GetComponent<GameManager>().InfoTextVariable("coin2", "coin3", monete);
                    SoundManager.instance.PlaySound(coin);
                    // The reward icon is placed under the object named "Canvas", which must exist.
                    ricompensa = Instantiate(ricompensaPrefab, GameObject.Find("Canvas").transform);
                    ricompensa.GetComponent<Image>().sprite = ricompensaTreasure[0];
                    ricompensa.GetComponent<Image>().preserveAspect = true;
                }
                else
                {
                    int gainedPoints = Random.Range(50, 501);
                    GainedStars(gainedPoints);
                    ricompensa = Instantiate(ricompensaPrefab, GameObject.Find("Canvas").transform);
                    ricompensa.GetComponent<Image>().sprite = ricompensaTreasure[1];
                    ricompensa.GetComponent<Image>().preserveAspect = true;
                }
                break;
            case 2:
                gameObject.GetComponent<UseCard>().VitaTreasure();
                ricompensa = Instantiate(ricompensaPrefab, GameObject.Find("Canvas").transform);
                ricompensa.GetComponent<Image>().sprite = ricompensaTreasure[2];
                ricompensa.GetComponent<Image>().preserveAspect = true;
                break;
            case 3:
                gameObject.GetComponent<UseCard>().CiboTreasure();
                ricompensa = Instantiate(ricompensaPrefab, GameObject.Find("Canvas").transform);
                ricompensa.GetComponent<Image>().sprite = ricompensaTreasure[3];
                ricompensa.GetComponent<Image>().preserveAspect = true;
                break;
            case 4:
                // The open chest becomes a random monster; Start reloads its stats, and the red
                // mask marks it hostile.
                card = monstersTreasure[Random.Range(0, monstersTreasure.Length)];
                SoundManager.instance.PlaySound(flipMonster);
                ProntoPerAttaccare = true;
                frontCardMask.GetComponent<Image>().color = new Color32(215, 20, 20, 255);
                Start();
                break;
        }
    }

    /// <summary>
    /// Points are added to the same Coin counter as coins. The two message keys are passed with the
    /// amount p.
    /// </summary>
    public void GainedStars(int p)
    {
        gManager.GetComponent<GameManager>().Coin += p;
        gManager.GetComponent<GameManager>().InfoTextVariable("gainedPoints1", "gainedPoints2", p);
        SoundManager.instance.PlaySound(stars);
    }

    /// <summary>
    /// Puts a copy of this monster in the hand as a weapon, with attack copied into potenza and the
    /// uses it already had.
    /// </summary>
    public void MostroInArma() 
    {
        GameObject NewCard = Instantiate(this.gameObject, handBoard.transform);
        //conversione mostro - arma
        NewCard.GetComponent<DisplayCard>().potenza = NewCard.GetComponent<DisplayCard>().attacco;
        // ipnotizzato is set on the copy only, so the board original keeps the monster layout
        // until its face is hidden below.
        NewCard.GetComponent<DisplayCard>().ipnotizzato = true;
        //posiziono la carta nel punto base delle carte in mano
        NewCard.gameObject.tag = "CarteInMano";
        NewCard.GetComponent<DisplayCard>().InMano = true;
        this.frontCard.SetActive(false);
        this.gameObject.tag = "CarteNull";
        ipnotic.Play();
        gManager.gameObject.GetComponent<GameManager>().CheckMonster(false);
    }

    /// <summary>
    /// Same move to the hand as MostroInArma, but the card keeps its merchant type unchanged.
    /// </summary>
    public void MercanteInMano()
    {
        GameObject NewCard = Instantiate(this.gameObject, handBoard.transform);
        NewCard.gameObject.tag = "CarteInMano";
        NewCard.GetComponent<DisplayCard>().InMano = true;
        this.frontCard.SetActive(false);
        this.gameObject.tag = "CarteNull";
        ipnotic.Play();
        gManager.gameObject.GetComponent<GameManager>().CheckMonster(false);
    }

}

/*
 * Runs one session of a card-based dungeon crawl. It tracks health, hunger, experience, coins and
 * poison, deals a board of twelve slots per floor, and resolves monster attacks after each turn.
 * Awake reads the mode and rarity weights, and Start sets the opening stats and calls ResetScene.
 * ResetScene clears the board, advances the floor, sets the rarity ceiling and monster cap, then
 * after one second deals through InitDungeon or InitDungeonClosed, both ending in InitComplete.
 * PassoTurno applies poison and hunger, then calls CheckMonster, which also moves to the next
 * floor or ends the run when stairs are taken. Update mirrors stats into the UI each frame and
 * derives TurnoPlayer from the state.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// PLAYERCHOICE is the only state in which TurnoPlayer reads true. WAIT covers dealing and
    /// attack resolution. END stops the play clock, and Update then shows deadPanel every frame.
    /// </summary>
    enum States { PLAYERCHOICE, WAIT, END }
    [HideInInspector]
    public int dungeon;
    private States stato;
    public GameObject mainCard;
    public GameObject cardNull;
    public Card scalaCard;
    public Card amuletoCard;
    public Card finalBoss;
    /// <summary>
    /// RandomCard reads only indices 0 and 1 of this array, so it needs at least two entries.
    /// </summary>
    public Card[] randomVeryCommonCards;
    /// <summary>
    /// Below the balancing floor only indices 0 and 1 are drawn; from that floor on, the whole
    /// array is used.
    /// </summary>
    public Card[] randomCommonACards;
    public Card[] randomCommonBCards;
    /// <summary>
    /// The arrays ending in RM replace their plain counterparts whenever Mode is not 0.
    /// </summary>
    public Card[] randomCommonBCardsRM;
    public Card[] randomRareCards;
    public Card[] randomVeryRareCards;
    public Card[] randomVeryRareCardsRM;
    public Card[] randomVeryVeryRareCards;
    /// <summary>
    /// Index 0 is dealt as the locked stairs and index 1 as the key, only by InitDungeonClosed.
    /// </summary>
    public Card[] closedCards;
    /// <summary>
    /// Scratch array that ResetScene reuses for both tag lookups before destroying the results.
    /// </summary>
    private GameObject[] cardScena;
    public Text dungeonLiv;
    /// <summary>
    /// Number of slots dealt per floor; slot indices run from 0 to 11.
    /// </summary>
    private readonly int cards = 12;
    public Text vitaText;
    public Text vitaMaxText;
    public Text textCoins;
    public Slider fameSlider;
    public Slider vitaSlider;
    public Slider expSlider;
    public GameObject fameIcon;
    public GameObject fillSliderFame;
    public GameObject cardBoard;
    public GameObject handBoard;
    public GameObject shuffle;
    public GameObject deadPanel;
    public GameObject passPanel;
    public GameObject merchantPanel;
    public GameObject armorZone;
    public GameObject thunderEffect;
    public Image blood;
    public Image rosso;
    public AudioClip goCard;
    public AudioClip colpoMostro;
    public AudioSource colpoMostroStandard;
    public AudioClip colpoShield;
    public AudioClip fuoco;
    public AudioClip fulmini;
    public AudioClip amuletSound;
    public AudioClip alarm;
    public AudioClip trovaScala;
    public AudioClip stairs;
    public AudioClip risataEvil;
    [HideInInspector]
    public bool adNow;
    [HideInInspector]
    public float tempoDiGioco;
    [HideInInspector]
    public int monstersKilled, cardTurned;
    private int coin;
    private int exp;
    /// <summary>
    /// Starting at level 1 gives VitaMax 10 and a first experience cap of 50.
    /// </summary>
    private int livPlayer = 1;
    private bool turnoPlayer;
    /// <summary>
    /// The literal "null" marks no active effect; PassoTurno and ChangeStatus act only on
    /// "avvelenato" and "velenoMostro".
    /// </summary>
    private string status = "null";
    /// <summary>
    /// Copied from the "_autoFood" preference by AutoFoodCheck; when true, PassoTurno eats a Food
    /// card from the hand instead of losing health to hunger.
    /// </summary>
    private bool autoFood;
    /// <summary>
    /// Remaining poison turns, counted down once per PassoTurno after the damage step.
    /// </summary>
    private int turniVeleno;
    private Color oldColorVita;
    public GameObject expGainedText;
    public GameObject expCapText;
    private int expCap;
    /// <summary>
    /// Cap and running count of monsters dealt on the current floor; RandomCard redraws once the
    /// count reaches the cap.
    /// </summary>
    private int mostriPermessi, conteggioMostri;
    /// <summary>
    /// Six band weights set in Awake; maxRarity is the top of the roll range, the sum of the bands
    /// unlocked for the current floor.
    /// </summary>
    private float maxRarity,
        _veryCommon,
        _commonA,
        _commonB,
        _rare,
        _veryRare,
        _veryVeryRare;
    public GameObject textInfo;
    public GameObject textInfoPanel;
    private ClassOperations operation = new ClassOperations();
    /// <summary>
    /// Floor from which Mode 0 can deal the whole randomCommonACards array; the RM constant plays
    /// the same role in the other mode.
    /// </summary>
    private const int dungeonBilanciamento = 80;
    private const int dungeonBilanciamentoRM = 20;
    private const int vitaIniziale = 9;
    private const int fameMax = 7;
    /// <summary>
    /// In Mode 1 this floor deals the amulet and the final boss; with any non-zero mode, taking the
    /// stairs on or past it ends the run.
    /// </summary>
    private const int pianoFinaleRM = 25;

    /// <summary>
    /// Read from the "mode" preference in Awake. 0 selects the first set of weights and any other
    /// value the second, though several checks test for exactly 1.
    /// </summary>
    public int Mode { get; set; }
    public bool AmuletoTrovato { get; set; }
    /// <summary>
    /// Read through operation on every access rather than cached.
    /// </summary>
    private bool NoAds { get { return operation.ReadNoAds(); } }

    /// <summary>
    /// Crediti del gioco
    /// </summary>
    public int Coin
    {
        // Every assignment replays the coin animation, including an increase of 0.
        set
        {
            coin = value;
            textCoins.GetComponent<Animator>().Play("coinPointsGain");
        }
        get
        {
            return this.coin;
        }
    }

    /// <summary>
    /// Massima vita
    /// </summary>
    public int VitaMax { get; private set; }

    /// <summary>
    /// Massima quantità di fame
    /// </summary>
    public int FameMax
    {
        get
        {
            return fameMax;
        }
    }


    /// <summary>
    /// Livello di esperienza del personaggio
    /// </summary>
    public int LivPlayer
    {
        // Each level-up recomputes VitaMax as 9 plus the level and refills health to it, so
        // reaching level 2 gives 11/11. Experience may call this several times in one gain,
        // playing the effect and posting levelUp each time.
        set
        {
            vitaMaxText.gameObject.GetComponent<AudioSource>().Play();
            vitaMaxText.gameObject.GetComponent<Animator>().Play("livUp");
            livPlayer = value;
            VitaMax = vitaIniziale + livPlayer;
            Vita = VitaMax;
            vitaSlider.maxValue = VitaMax;
            InfoText("levelUp");
        }
        get
        {
            return livPlayer;
        }
    }

    /// <summary>
    /// Variabile vita
    /// </summary>
    public int Vita { get; set; }

    /// <summary>
    /// Lowered by PassoTurno and clamped at 0 by Update.
    /// </summary>
    public int Fame { get; set; }

    public bool TurnoPlayer
    {
        get
        {
            return turnoPlayer;
        }
    }

    // Dichiarazione delle variabili in Awake
    void Awake()
    {
        // Creates the preference with 0 on first run; an existing 0 is simply rewritten.
        if (PlayerPrefs.GetInt("_autoFood") == 0 || !PlayerPrefs.HasKey("_autoFood"))
        {
            PlayerPrefs.SetInt("_autoFood", 0);
        }
        // Read in Awake so the weights are set before Start calls ResetScene, which sums them at
        // once.
        Mode = PlayerPrefs.GetInt("mode");
        if (Mode == 0)
        {
            // These weights total 100, giving cumulative thresholds of 22.3, 54.6, 84.3, 93.0,
            // 97.3 and 100.
            _veryCommon = 22.3f;
            _commonA = 32.3f;
            _commonB = 29.7f;
            _rare = 8.7f;
            _veryRare = 4.3f;
            _veryVeryRare = 2.7f;
        }
        else
        {
            // This set also totals 100 but moves weight from the common bands to the rare ones:
            // 67.8 through commonB, then 86.7, 95.4 and 100.
            _veryCommon = 15.3f;
            _commonA = 26.8f;
            _commonB = 25.7f;
            _rare = 18.9f;
            _veryRare = 8.7f;
            _veryVeryRare = 4.6f;
        }
    }

    // Inizializzazione variabili all'avvio
    void Start()
    {
        // WAIT keeps TurnoPlayer false until InitComplete finishes the first deal.
        stato = States.WAIT;
        // Saved so the health text can return to its original colour when poison wears off.
        oldColorVita = vitaText.color;

        // 9 + 1 = 10, matching VitaMax at level 1, so the run starts at full health.
        Vita = vitaIniziale + 1;
        VitaMax = vitaIniziale + livPlayer;
        fameSlider.maxValue = FameMax;
        Fame = FameMax;

        AmuletoTrovato = false;

        AutoFoodCheck();
        Achievements.instance.N_Partite();
        if (Mode == 1)
        {
            Achievements.instance.AcceptTheChallenge();
        }
        ResetScene();
    }


    /// <summary>
    /// Any non-zero stored value turns automatic eating on.
    /// </summary>
    public void AutoFoodCheck()
    {
        if (PlayerPrefs.GetInt("_autoFood") == 0 || !PlayerPrefs.HasKey("_autoFood"))
        {
            autoFood = false;
        }
        else
        {
            autoFood = true;
        }
    }

    /// <summary>
    /// Accumulates only while the state is END.
    /// </summary>
    public float TempoMorte { get; set; }

    void Update()
    {
        vitaMaxText.text = VitaMax.ToString();
        if (stato == States.END)
        {
            // These steps repeat every frame while the game is over, not just once.
            TempoMorte += Time.deltaTime;
            blood.GetComponent<Animator>().SetBool("blood", false);
            Camera.main.GetComponent<CheckInternet>().enabled = false;
            Camera.main.gameObject.GetComponent<AudioSource>().volume = 0f;
            deadPanel.SetActive(true);
        }
        else
        {
            tempoDiGioco += Time.deltaTime;
            // Runs before the text update so a negative health value is shown as 0 and the state
            // can switch to END in the same frame.
            ControlloVita();
            vitaText.text = Vita.ToString();
            // At 1 to 3 the hunger bar turns red and the icon animates. At 4 or more it is green.
            // At 0 the value is only clamped, so the look from the previous frame stays.
            if (Fame <= 0)
            {
                Fame = 0;
            }
            else if (Fame <= 3)
            {
                fameIcon.GetComponent<Animator>().SetBool("haFame", true);
                fillSliderFame.GetComponent<Image>().color = Color.red;
            }
            else
            {
                fameIcon.GetComponent<Animator>().SetBool("haFame", false);
                fillSliderFame.GetComponent<Image>().color = Color.green;
            }
            fameSlider.value = Fame;
            vitaSlider.value = Vita;
            textCoins.text = Coin.ToString();
            CheckStato();
        }
    }
    /// <summary>
    /// Health below 5 turns on the blood overlay, and 0 or less ends the game. InitComplete also
    /// calls this before handing the turn back.
    /// </summary>
    private void ControlloVita()
    {
        if (Vita <= 0)
        {
            Vita = 0;
            stato = States.END;
        }
        else if (Vita < 5)
        {
            blood.GetComponent<Animator>().SetBool("blood", true);
        }
        else
        {
            blood.GetComponent<Animator>().SetBool("blood", false);
        }
    }
    /// <summary>
    /// The order is poison damage, then hunger, then the poison countdown, then monster attacks.
    /// With "avvelenato" set to 4 turns, the first call deals no damage because 4 is not below 4,
    /// and the next three each cost 1, so 3 health over 4 turns. "velenoMostro" at 3 turns costs 1
    /// on each of its three turns.
    /// </summary>
    public void PassoTurno()
    {
        switch (status)
        {
            case "avvelenato":
                if (turniVeleno < 4)
                {
                    Vita--;
                }
                break;
            case "velenoMostro":
                Vita--;
                break;
            default:
                break;
        }
        // At 0 hunger, the player loses 1 health unless auto-eat finds a Food card in the hand.
        if (Fame <= 0)
        {
            if (!autoFood)
            {
                Vita--;
                rosso.GetComponent<Animator>().Play("rossoAnim");
                InfoText("affamato");
            }
            else
            {
                // -1 means no Food was found. The loop keeps overwriting, so the last matching
                // card in the hand is chosen, and every hand child must carry a DisplayCard.
                int index = -1;
                foreach (Transform child in handBoard.transform)
                {
                    if (child.GetComponent<DisplayCard>().card.nomeCarta == "Food")
                    {
                        index = child.GetSiblingIndex();
                    }
                }
                if (index == -1)
                {
                    Vita--;
                    rosso.GetComponent<Animator>().Play("rossoAnim");
                    InfoText("affamato");
                }
                else
                {
                    // The card's own Click runs first, then one hunger point is still spent as on
                    // a normal turn.
                    Transform cibo = handBoard.transform.GetChild(index);
                    cibo.GetComponent<UseCard>().Click();
                    Fame--;
                }
            }
        }
        else
        {
            Fame--;
        }
        // Counting down after damage means the clearing turn still deals its damage.
        switch (status)
        {
            case "avvelenato":
                turniVeleno--;
                if (turniVeleno <= 0)
                {
                    vitaText.color = oldColorVita;
                    status = "null";
                }
                break;
            case "velenoMostro":
                turniVeleno--;
                if (turniVeleno <= 0)
                {
                    vitaText.color = oldColorVita;
                    status = "null";
                }
                break;
            default:
                break;
        }
        // Monsters react after every turn; false means no floor change.
        CheckMonster(false);
    }

    //Moltiplicatore Esperienza
    public int MoltiplicatoreExp()
    {
        // Fulmini multiplies each killed monster's attack by this constant.
        return 82;
    }

    //Moltiplicatore Esperienza Mode RM
    public int MoltiplicatoreExpRM()
    {
        return 90;
    }

    //Esperienza massima che hai bisogno fare per passare al livello successivo
    public int ExpCap()
    {
        // The cap grows linearly: 50 at level 1, 100 at level 2, 150 at level 3.
        return 50 * livPlayer;
    }

    //Calcolatore esperienza del personaggio
    public void Experience(int i)
    {
        // A gain of 0, as ResetScene passes, only refreshes the bar. Overflow carries over: at
        // level 1 with 40 exp, gaining 70 makes 110, which reaches level 2 with 60 left against a
        // new cap of 100. The cap subtracted is the one from before the level-up.
        expCap = ExpCap();
        expSlider.maxValue = expCap;
        if (i > 0)
        {
            // Switching the popup off and on again restarts it even if it is already showing.
            expGainedText.SetActive(false);
            expGainedText.SetActive(true);
            expGainedText.GetComponent<Text>().text = "+" + i;
            exp += i;
            while (exp >= expCap)
            {
                LivPlayer++;
                exp -= expCap;
                expCap = ExpCap();
                expSlider.maxValue = expCap;
            }
        }
        expCapText.GetComponent<Text>().text = (exp + "/" + expCap.ToString());
        expSlider.value = exp;
        // Mode 1 also pays coins equal to the gain times 1.2, truncated, so 70 gives 84 and 5
        // gives 6. A gain of exactly 5 posts no message, and a gain of 0 still adds 0 coins and
        // replays the coin animation.
        if (Mode == 1)
        {
            int value = (int)(i * 1.2f);
            Coin += value;
            textCoins.text = Coin.ToString();
            if (i != 5)
            {
                InfoTextVariable("gainedPoints1", "gainedPoints2", value);
            }
        }
    }

    /// <summary>
    /// Attiva o disattiva il turno del giocatore
    /// </summary>
    void CheckStato()
    {
        if (stato == States.PLAYERCHOICE)
        {
            turnoPlayer = true;
        }
        else
        {
            turnoPlayer = false;
        }
    }

    // Comparsa delle carte del dungeon
    public void ResetScene()
    {
        // The shuffle overlay covers the one-second wait until InitComplete hides it.
        shuffle.SetActive(true);
        // Cards that were blanked during play are retagged CarteNull, so both tags must be cleared
        // to empty the board.
        cardScena = GameObject.FindGameObjectsWithTag("CarteScena");
        for (int i = 0; i < cardScena.Length; i++)
        {
            Destroy(cardScena[i]);
        }
        cardScena = GameObject.FindGameObjectsWithTag("CarteNull");
        for (int i = 0; i < cardScena.Length; i++)
        {
            Destroy(cardScena[i]);
        }

        dungeon++;
        dungeonLiv.text = dungeon.ToString();

        // CalcoloRarity returns 3 to 6 or more, so the roll range grows from three bands to all
        // six as floors rise.
        int _disRarity = CalcoloRarity();
        if (_disRarity <= 3)
        {
            maxRarity = _veryCommon + _commonA + _commonB;
            Debug.Log("MaxRarity: COMMON_B | Max value: " + maxRarity);
        }
        else if (_disRarity <= 4)
        {
            maxRarity = _veryCommon + _commonA + _commonB + _rare;
            Debug.Log("MaxRarity: RARE | Max value: " + maxRarity);
        }
        else if (_disRarity <= 5)
        {
            maxRarity = _veryCommon + _commonA + _commonB + _rare + _veryRare;
            Debug.Log("MaxRarity: VERY RARE | Max value: " + maxRarity);
        }
        else if (_disRarity > 5)
        {
            maxRarity = _veryCommon + _commonA + _commonB + _rare + _veryRare + _veryVeryRare;
            Debug.Log("MaxRarity: VERY VERY RARE | Max value: " + maxRarity);
        }
        else
        {
            Debug.LogError("MaxRarity: errore nella scelta della rarità!");
        }
        // Refreshes the experience bar text and cap for the new floor without granting anything.
        Experience(0);
        mostriPermessi = CalcoloMaxMonsters();
        conteggioMostri = 0;
        // Old info lines are removed and three fresh textInfo instances are added with their
        // prefab text.
        foreach (Transform child in textInfoPanel.transform)
        {
            GameObject.Destroy(child.gameObject);
        }
        for (int j = 0; j < 3; j++)
        {
            GameObject textInfoActive = Instantiate(textInfo);
            textInfoActive.transform.SetParent(textInfoPanel.transform);
        }
        // Mode 0 has a 5% chance of a locked floor with a key; any other mode always deals a
        // normal floor.
        if (Random.value <= 0.95f || Mode == 1)
        {
            // Invoke calls the method by its name string, so renaming InitDungeon or
            // InitDungeonClosed would silently stop the deal.
            Invoke("InitDungeon", 1f);
        }
        else
        {
            Invoke("InitDungeonClosed", 1f);
        }
        Achievements.instance.Esplorazione(dungeon);
    }
    /// <summary>
    /// The stairs slot and the boss slot are always dealt. Off the final RM floor, the boss slot
    /// just gets an ordinary random card, and a collision with the stairs slot is rerolled only on
    /// that final floor.
    /// </summary>
    private void InitDungeon()
    {
        int carteScala = Random.Range(0, cards);
        int bossCarta = Random.Range(0, cards);
        if (Mode == 1 && dungeon == pianoFinaleRM)
        {
            if (carteScala == bossCarta)
            {
                do
                {
                    bossCarta = Random.Range(0, cards);
                }
                while (carteScala == bossCarta);
            }
        }
        Debug.Log("La scala si trova nella carta: " + carteScala);
        for (int i = 0; i < cards; i++)
        {
            // Every other slot has a 68% chance of a card and otherwise gets an empty cardNull, so
            // a floor averages about 2 + 10 × 0.68 ≈ 8.8 cards.
            if (Random.value < 0.68 || i == carteScala || i == bossCarta)
            {
                GameObject mainCardTemp = Instantiate(mainCard, cardBoard.transform);
                if (i == carteScala)
                {
                    if (Mode == 1 && dungeon == pianoFinaleRM)
                    {
                        // On the final RM floor the stairs slot holds the amulet instead of
                        // stairs.
                        mainCardTemp.GetComponent<DisplayCard>().card = amuletoCard;
                    }
                    else
                    {
                        mainCardTemp.GetComponent<DisplayCard>().card = scalaCard;
                    }
                }
                else
                {
                    if (i == bossCarta && Mode == 1 && dungeon == pianoFinaleRM)
                    {
                        mainCardTemp.GetComponent<DisplayCard>().card = finalBoss;
                    }
                    else
                    {
                        mainCardTemp.GetComponent<DisplayCard>().card = RandomCard();
                    }
                }
            }
            else
            {
                Instantiate(cardNull, cardBoard.transform);
            }
        }

        InitComplete();
    }
    private void InitDungeonClosed()
    {
        int scalaChiusa;
        int chiave;
        // Rerolls both slots until they differ, so the key never replaces the door.
        do
        {
            scalaChiusa = Random.Range(0, cards);
            chiave = Random.Range(0, cards);
        }
        while (scalaChiusa == chiave);
        Debug.Log("La scala si trova nella carta: " + scalaChiusa + "\nLa chiave si trova nella carta: " + chiave);
        for (int i = 0; i < cards; i++)
        {
            if (Random.value < 0.68 || i == scalaChiusa || i == chiave)
            {
                GameObject mainCardTemp = Instantiate(mainCard, cardBoard.transform);
                if (i == scalaChiusa)
                {
                    mainCardTemp.GetComponent<DisplayCard>().card = closedCards[0];
                    // Only the locked door gets its DoorClosedZone behaviour enabled.
                    mainCardTemp.GetComponent<DoorClosedZone>().enabled = true;
                }
                else if (i == chiave)
                {
                    mainCardTemp.GetComponent<DisplayCard>().card = closedCards[1];
                }
                else
                {
                    mainCardTemp.GetComponent<DisplayCard>().card = RandomCard();
                }
            }
            else
            {
                Instantiate(cardNull, cardBoard.transform);
            }
        }

        InitComplete();
    }
    /// <summary>
    /// Plays the deal sound, shows the first tip on floor 1, hides the transition panels and
    /// re-checks health. Only then is the state set to PLAYERCHOICE, which is what gives the player
    /// the turn.
    /// </summary>
    private void InitComplete()
    {
        SoundManager.instance.PlaySound(goCard);
        if (dungeon == 1)
        {
            InfoText("first_tip");
        }
        passPanel.SetActive(false);
        shuffle.SetActive(false);
        ControlloVita();
        Debug.Log("Mostri Permessi: " + mostriPermessi + " | Mostri Usciti: " + conteggioMostri);
        adNow = true;
        stato = States.PLAYERCHOICE;
    }


    // Pescaggio in base alla rarità
    private Card RandomCard()
    {
        Card result;
        bool ricarica = false;
        do
        {
            float tiro = Random.Range(0f, maxRarity);
            if (tiro <= _veryCommon)
            {
                // The very common band picks index 0 with 63% odds and index 1 otherwise.
                if (Random.value < 0.63f)
                {
                    result = randomVeryCommonCards[0];
                }
                else
                {
                    result = randomVeryCommonCards[1];
                }
            }
            else if (tiro <= _veryCommon + _commonA)
            {
                if (Mode == 0)
                {
                    // Below the balancing floor (80 in Mode 0, 20 otherwise), only the first two
                    // commonA cards can appear.
                    if (dungeon < dungeonBilanciamento)
                    {
                        result = randomCommonACards[Random.Range(0, 2)];
                    }
                    else
                    {
                        result = randomCommonACards[Random.Range(0, randomCommonACards.Length)];
                    }
                }
                else
                {
                    if (dungeon < dungeonBilanciamentoRM)
                    {
                        result = randomCommonACards[Random.Range(0, 2)];
                    }
                    else
                    {
                        result = randomCommonACards[Random.Range(0, randomCommonACards.Length)];
                    }
                }
            }
            else if (tiro <= _veryCommon + _commonA + _commonB)
            {
                if (Mode == 0)
                {
                    result = randomCommonBCards[Random.Range(0, randomCommonBCards.Length)];
                }
                else
                {
                    result = randomCommonBCardsRM[Random.Range(0, randomCommonBCardsRM.Length)];
                }
            }
            else if (tiro <= _veryCommon + _commonA + _commonB + _rare)
            {
                result = randomRareCards[Random.Range(0, randomRareCards.Length)];
            }
            else if (tiro <= _veryCommon + _commonA + _commonB + _rare + _veryRare)
            {
                if (Mode == 0)
                {
                    result = randomVeryRareCards[Random.Range(0, randomVeryRareCards.Length)];
                }
                else
                {
                    result = randomVeryRareCardsRM[Random.Range(0, randomVeryRareCardsRM.Length)];
                }
            }
            else if (tiro <= _veryCommon + _commonA + _commonB + _rare + _veryRare + _veryVeryRare)
            {
                result = randomVeryVeryRareCards[Random.Range(0, randomVeryVeryRareCards.Length)];
            }
            else
            {
                Debug.LogError("ERRORE... Numero uscito: " + tiro);
                return randomCommonACards[0];
            }

            // A monster is identified by its tipo text "Mostro"; each accepted monster counts
            // against mostriPermessi.
            if (result.tipo.ToString() == "Mostro")
            {
                if (conteggioMostri < mostriPermessi)
                {
                    ricarica = false;
                    conteggioMostri++;
                }
                else
                {
                    Debug.Log("Troppi Mostri... Ripesca!");
                    ricarica = true;
                }
            }
            else
            {
                ricarica = false;
            }
        } while (ricarica);
        return result;
    }
    /// <summary>
    /// Mode 0: floor 1 gives 3 (up to commonB), floor 6 gives 4 (rare), floor 11 gives 5 (very
    /// rare) and floor 16 gives 6 (all bands). Other modes reach the same values on floors 5, 10
    /// and 15.
    /// </summary>
    private int CalcoloRarity()
    {
        int temp;
        if (Mode == 0)
        {
            temp = (int)(dungeon * 0.19f) + 3;
        }
        else
        {
            temp = (int)(dungeon * 0.21f) + 3;
        }
        return temp;
    }
    /// <summary>
    /// Mode 0 allows 2 monsters on floor 1 and reaches the cap of 6 on floor 23, since 0.18 × 23
    /// truncates to 4. Other modes reach 6 on floor 18.
    /// </summary>
    private int CalcoloMaxMonsters()
    {
        int temp;
        if (Mode == 0)
        {
            temp = (int)(dungeon * 0.18f) + 2;
        }
        else
        {
            temp = (int)(dungeon * 0.23f) + 2;
        }
        if (temp > 6)
        {
            temp = 6;
        }
        return temp;
    }

    /// <summary>
    /// Fa attaccare i mostri scoperti; se scale è true il giocatore passa al piano successivo
    /// </summary>
    /// <param name="scale"></param>
    public void CheckMonster(bool scale)
    {
        // WAIT blocks player input while attacks and any floor change are resolved.
        stato = States.WAIT;
        bool colpoStandardSuonato = false;
        bool colpoMostroSuonato = false;
        bool colpoShieldSuonato = false;
        foreach (Transform childCarteScena in cardBoard.transform)
        {
            // Only revealed, living monster cards still tagged CarteScena take part.
            if (childCarteScena.gameObject.tag == "CarteScena" && childCarteScena.gameObject.GetComponent<DisplayCard>().card.tipo.ToString() == "Mostro" && childCarteScena.gameObject.GetComponent<DisplayCard>().vita > 0 && childCarteScena.gameObject.GetComponent<DisplayCard>().Flipped)
            {
                // A monster that is not yet ready is only marked ready, so a newly revealed
                // monster first attacks on the following call.
                if (childCarteScena.gameObject.GetComponent<DisplayCard>().ProntoPerAttaccare == true && childCarteScena.gameObject.GetComponent<DisplayCard>().attacco > 0)
                {
                    bool shield = false;
                    Transform shieldFind = null;
                    // Any child in the armour zone counts as a shield, and the first child always
                    // absorbs the hit.
                    foreach (Transform childArmorZone in armorZone.transform)
                    {
                        shieldFind = armorZone.transform.GetChild(0);
                        shield = true;
                    }
                    childCarteScena.gameObject.GetComponent<Animator>().Play("cardInit");
                    if (shield)
                    {
                        // Protection absorbs the attack first: protection 5 against attack 3
                        // leaves 2 and costs no health.
                        shieldFind.gameObject.GetComponent<DisplayCard>().protezione -= childCarteScena.gameObject.GetComponent<DisplayCard>().attacco;
                        if (shieldFind.gameObject.GetComponent<DisplayCard>().protezione <= 0)
                        {
                            // Unity's Destroy takes effect at the end of the frame, so the
                            // shield's protection can still be read on the next line. Damage past
                            // the shield carries over: protection 2 against attack 5 leaves -3,
                            // which costs 3 health. The broken shield is back to 0 once charged, so
                            // a second monster this turn costs only its own attack.
                            Destroy(shieldFind.gameObject);
                            int attaccoRimasto = Mathf.Abs(shieldFind.gameObject.GetComponent<DisplayCard>().protezione);
                            Vita -= attaccoRimasto;
                            shieldFind.gameObject.GetComponent<DisplayCard>().protezione = 0;
                            // Each of the three hit sounds plays at most once per call, however
                            // many monsters attack.
                            if (!colpoShieldSuonato)
                            {
                                colpoShieldSuonato = true;
                                SoundManager.instance.PlaySound(colpoShield);
                            }
                        }
                        else if (!colpoMostroSuonato)
                        {
                            colpoMostroSuonato = true;
                            SoundManager.instance.PlaySound(colpoMostro);
                        }
                    }
                    else
                    {
                        int attaccoMostro = childCarteScena.gameObject.GetComponent<DisplayCard>().attacco;
                        Vita -= attaccoMostro;
                        if (!colpoStandardSuonato)
                        {
                            colpoStandardSuonato = true;
                            colpoMostroStandard.Play();
                        }
                    }
                    // Every attack from a poisonous monster resets monster poison to 3 turns.
                    if (childCarteScena.gameObject.GetComponent<DisplayCard>().mostroVeleno == true)
                    {
                        ChangeStatus("velenoMostro");
                    }
                }
                else
                {
                    childCarteScena.gameObject.GetComponent<DisplayCard>().ProntoPerAttaccare = true;
                }
            }
        }
        // Stairs count only if the player survived this round of attacks. Outside the final RM
        // floor, this plays the stairs sound, shows an interstitial from floor 3 when ads are on,
        // and deals the next floor after one second, with the state held at WAIT until
        // InitComplete.
        if (scale && Vita > 0)
        {
            if (Mode == 0)
            { 
                SoundManager.instance.PlaySound(stairs);
                passPanel.SetActive(true);
                if (dungeon >= 3 && !NoAds)
                {
                    adNow = false;
                    AdUnity.instance.Interstitial();
                }
                Invoke("ResetScene", 1f);
            }
            else if (dungeon >= pianoFinaleRM)
            {
                // Taking the stairs on or past the final floor in a non-zero mode is the win: the
                // amulet flag is set and the game moves straight to END.
                AmuletoTrovato = true;
                SoundManager.instance.PlaySound(amuletSound);
                passPanel.SetActive(true);
                Achievements.instance.PerfectionMode();
                stato = States.END;
            }
            else
            {
                SoundManager.instance.PlaySound(stairs);
                passPanel.SetActive(true);
                if (dungeon >= 3 && !NoAds)
                {
                    adNow = false;
                    AdUnity.instance.Interstitial();
                }
                Invoke("ResetScene", 1f);
            }
        }
        else
        {
            // The turn returns to the player even if health hit 0; Update's ControlloVita then
            // switches to END on the next frame.
            stato = States.PLAYERCHOICE;
        }
    }
    /// <summary>
    /// Reveals every hidden monster on the board at once, with the alarm sound.
    /// </summary>
    public void MonsterAlarm()
    {
        SoundManager.instance.PlaySound(alarm);
        foreach (Transform childCarteScena in cardBoard.transform)
        {
            if (childCarteScena.gameObject.tag == "CarteScena" && childCarteScena.gameObject.GetComponent<DisplayCard>().card.tipo.ToString() == "Mostro" && !childCarteScena.gameObject.GetComponent<DisplayCard>().Flipped)
            {
                childCarteScena.gameObject.GetComponent<DisplayCard>().GiraCarta(false);
            }
        }
    }
    /// <summary>
    /// Reveals any hidden stairs, locked or open, posting a message for each one found.
    /// </summary>
    public void TrovaScala()
    {
        SoundManager.instance.PlaySound(trovaScala);
        foreach (Transform childCarteScena in cardBoard.transform)
        {
            if (childCarteScena.gameObject.tag == "CarteScena" && !childCarteScena.gameObject.GetComponent<DisplayCard>().Flipped)
            {
                if (childCarteScena.gameObject.GetComponent<DisplayCard>().card.tipo.ToString() == "Scala" || childCarteScena.gameObject.GetComponent<DisplayCard>().card.tipo.ToString() == "ScalaClosed")
                {
                    childCarteScena.gameObject.GetComponent<DisplayCard>().GiraCarta(false);
                    InfoText("scalaTrovata");
                }
            }
        }
    }
    /// <summary>
    /// Hidden Alarm cards are blanked and retagged CarteNull, counting as turned without going off.
    /// Hidden monsters are revealed but not ready, and all other hidden cards are simply revealed.
    /// The closing CheckMonster marks the revealed monsters ready, so they first strike on the next
    /// turn, while monsters that were already ready attack now.
    /// </summary>
    public void Torch()
    {
        SoundManager.instance.PlaySound(fuoco);
        foreach (Transform childCarteScena in cardBoard.transform)
        {
            if (childCarteScena.gameObject.tag == "CarteScena" && !childCarteScena.gameObject.GetComponent<DisplayCard>().Flipped)
            {
                if (childCarteScena.gameObject.GetComponent<DisplayCard>().card.tipo.ToString() == "Alarm")
                {
                    childCarteScena.gameObject.GetComponent<DisplayCard>().frontCard.SetActive(false);
                    childCarteScena.gameObject.GetComponent<DisplayCard>().backCard.SetActive(false);
                    childCarteScena.gameObject.tag = "CarteNull";
                    Achievements.instance.CarteGirate();
                    cardTurned++;
                }
                else if (childCarteScena.gameObject.GetComponent<DisplayCard>().card.tipo.ToString() == "Mostro")
                {
                    childCarteScena.gameObject.GetComponent<DisplayCard>().GiraCarta(false);
                    childCarteScena.gameObject.GetComponent<DisplayCard>().ProntoPerAttaccare = false;
                }
                else
                {
                    childCarteScena.gameObject.GetComponent<DisplayCard>().GiraCarta(false);
                }
            }
        }
        CheckMonster(false);
    }
    /// <summary>
    /// Kills every revealed monster with attack above 0 that is not flagged bossRM on its
    /// DisplayCard, awarding attack × 82 each, so monsters with attack 2 and 3 give 410 exp. Killed
    /// cards keep their object but are blanked and retagged CarteNull, so later scans skip them
    /// until ResetScene.
    /// </summary>
    public void Fulmini()
    {
        SoundManager.instance.PlaySound(fulmini);
        thunderEffect.SetActive(true);
        int expFulmini = 0;
        foreach (Transform childCarteScena in cardBoard.transform)
        {
            if (childCarteScena.gameObject.tag == "CarteScena" && childCarteScena.gameObject.GetComponent<DisplayCard>().Flipped)
            {
                if (childCarteScena.gameObject.GetComponent<DisplayCard>().card.tipo.ToString() == "Mostro" && childCarteScena.gameObject.GetComponent<DisplayCard>().attacco > 0 && !childCarteScena.gameObject.GetComponent<DisplayCard>().bossRM)
                {
                    expFulmini += childCarteScena.gameObject.GetComponent<DisplayCard>().attacco * MoltiplicatoreExp();
                    childCarteScena.gameObject.GetComponent<DisplayCard>().frontCard.SetActive(false);
                    childCarteScena.gameObject.tag = "CarteNull";
                    Achievements.instance.Killer();
                    monstersKilled++;
                }
                else if (childCarteScena.gameObject.GetComponent<DisplayCard>().attacco == 0)
                {
                    InfoText("assorbFulmini");
                }
                else if (childCarteScena.gameObject.GetComponent<DisplayCard>().card.bossRM)
                {
                    childCarteScena.gameObject.GetComponent<DisplayCard>().Baloon("ahah");
                    SoundManager.instance.PlaySound(risataEvil);
                    InfoText("assorbFulmini");
                }
            }
        }
        Experience(expFulmini);
        // Invoked by name, so the effect stays visible for half a second.
        Invoke("ThunderEffectOff", 0.5f);
    }
    void ThunderEffectOff()
    {
        thunderEffect.SetActive(false);
    }
    /// <summary>
    /// Every revealed board card whose tipo text equals name must have a child called CardGuide;
    /// Transform.Find returns null otherwise.
    /// </summary>
    public void CheckCardGuide(string name, bool active)
    {
        foreach (Transform childCarteScena in cardBoard.transform)
        {
            if (childCarteScena.gameObject.tag == "CarteScena" && childCarteScena.gameObject.GetComponent<DisplayCard>().card.tipo.ToString() == name && childCarteScena.gameObject.GetComponent<DisplayCard>().Flipped)
            {
                if (active)
                {
                    GameObject cardGuide = childCarteScena.gameObject.transform.Find("CardGuide").gameObject;
                    cardGuide.SetActive(true);
                }
                else
                {
                    GameObject cardGuide = childCarteScena.gameObject.transform.Find("CardGuide").gameObject;
                    cardGuide.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Re-poisoning while already "avvelenato" resets it to 4 turns and costs 1 health at once. Any
    /// other switch to it colours the health text and posts the warning. "velenoMostro" always sets
    /// 3 turns. Whatever string is passed is stored as status.
    /// </summary>
    public void ChangeStatus(string effetto)
    {
        switch (effetto)
        {
            case "avvelenato":
                if (status == effetto)
                {
                    turniVeleno = 4;
                    Vita--;
                }
                else
                {
                    turniVeleno = 4;
                    vitaText.color = Color.green;
                    InfoText("poison");
                }
                break;
            case "velenoMostro":
                turniVeleno = 3;
                vitaText.color = Color.green;
                InfoText("poison");
                break;
            default:
                break;

        }
        status = effetto;
    }
    public void OpenMerchantPanel()
    {
        merchantPanel.SetActive(true);
    }

    /// <summary>
    /// The text is looked up by key in LocalizationService and added as a new line at the end of
    /// the info panel.
    /// </summary>
    public void InfoText(string tip)
    {
        GameObject textInfoActive = Instantiate(textInfo);
        textInfoActive.transform.SetParent(textInfoPanel.transform);
        textInfoActive.transform.Find("InfoText").GetComponent<Text>().text = LocalizationService.Instance.GetTextByKey(tip);
    }
    /// <summary>
    /// Builds text as the first key's string, then the number, then the second key's string, such
    /// as the tip1 text followed by " 84 " and the tip2 text for a Mode 1 gain of 70.
    /// </summary>
    public void InfoTextVariable(string tip1, string tip2, int i)
    {
        GameObject textInfoActive = Instantiate(textInfo);
        textInfoActive.transform.SetParent(textInfoPanel.transform);
        textInfoActive.transform.Find("InfoText").GetComponent<Text>().text = LocalizationService.Instance.GetTextByKey(tip1) + " " + i + " " + LocalizationService.Instance.GetTextByKey(tip2);
    }
}

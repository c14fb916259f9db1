/*
 * Drives whole games from the menu with GameTest's helpers and checks the dungeon's rules. Play
 * and Dealt bring up a floor, and Put overwrites the slots' cards with chosen assets before play
 * resumes. Click, Drag and Take then act through the host on slot paths built by P. Results are
 * read back from GameManager fields, the hand, the info panel and captured screen or console text.
 * Where the game rolls a chance, SeedFor reseeds UnityEngine.Random just before the action, so any
 * draw made in between would use up the steered values.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class DungeonTests : GameTest
{
    [Fact] // job 7
    public void AFloorIsDealtWithTwelveSlotsAndTheStairs()
    {
        Play();
        // Dealt stops before the new slots' first frame, so this lets that frame run before the
        // board is inspected.
        Engine.Run(0.1f);
        Assert.Equal(12, Board.childCount);
        // Open and locked stairs both count as the way down, so each floor must deal exactly one
        // of either kind.
        Assert.Equal(1, Slots().Count(d => d.card.tipo == Card.Tipo.Scala || d.card.tipo == Card.Tipo.ScalaClosed));
        Assert.All(Slots(), d => Assert.False(d.Flipped));
        Assert.Equal("1", Find<Text>("Floor").text);
        Assert.Contains(T("first_tip"), Infos());
    }

    /// <summary>
    /// Redeals the same floor count times within one game and records each deal's card names, so
    /// ranges can be checked across many random deals. dungeon is set one below the wanted floor
    /// before every ResetScene. For example, Deals(1, 25, 1) sets dungeon 24, which is the same
    /// value the amulet test sets before its own ResetScene.
    /// </summary>
    static List<string[]> Deals(int mode, int floor, int count)
    {
        GameManager gm = Play(mode);
        List<string[]> deals = new List<string[]>();
        for (int i = 0; i < count; i++)
        {
            gm.dungeon = floor - 1;
            gm.ResetScene();
            // Waits until twelve slots that were not on the board before have been dealt, so each
            // recorded deal is a new one.
            Dealt();
            deals.Add(Slots().Select(d => d.card.nomeCarta).ToArray());
        }
        return deals;
    }

    [Fact] // job 7: rarity tiers, the monster cap, locked doors and the last challenge floor
    public void DealsFollowTheFloorAndTheMode()
    {
        string[] monsters = { "Rat", "Bat", "Orc", "Spider", "Troll" }, rare = { "Torch", "Hypnosis", "Chest", "Merchant", "Compass" };
        string[] veryRare = { "Lightning", "Metamorphosis", "Mask", "BigPotion", "Troll", "Axe" };
        // Takes the largest monster count over all deals, so the asserts check the cap that is
        // reached, not the count in every deal.
        int MostMonsters(List<string[]> deals) { return deals.Max(d => d.Count(monsters.Contains)); }
        List<string[]> normal = Deals(0, 5, 40);
        Assert.Equal(2, MostMonsters(normal));
        Assert.DoesNotContain(normal.SelectMany(d => d), rare.Concat(veryRare).Contains);
        // A wide range of 1 to 6 out of 40 deals, because locked stairs are a random draw.
        Assert.InRange(normal.Count(d => d.Contains("LockedStairs")), 1, 6);
        List<string[]> challenge = Deals(1, 5, 40);
        Assert.Equal(3, MostMonsters(challenge));
        Assert.Contains(challenge.SelectMany(d => d), rare.Contains);
        // Challenge floor 5 may deal rare cards but no very rare ones, no Orc or Spider and no
        // locked stairs.
        Assert.DoesNotContain(challenge.SelectMany(d => d), veryRare.Concat(new[] { "Orc", "Spider", "LockedStairs" }).Contains);
        List<string[]> deeper = Deals(1, 20, 20);
        Assert.Contains(deeper.SelectMany(d => d), new[] { "Orc", "Spider" }.Contains);
        Assert.Contains(deeper.SelectMany(d => d), new[] { "Troll", "Axe" }.Contains);
        // The last challenge floor deals the Amulet and the Boss and has no plain Stairs card.
        string[] last = Deals(1, 25, 1)[0];
        Assert.Contains("Amulet", last);
        Assert.Contains("Boss", last);
        Assert.DoesNotContain("Stairs", last);
    }

    [Fact] // job 8
    public void FlippingACardCostsTheTurnAndGivesExperience()
    {
        GameManager gm = Play();
        // Put puts the rat in slot 0 and empty rooms in the other eleven slots.
        DisplayCard[] s = Put("rat");
        Click(P(s[0]));
        Assert.True(s[0].Flipped);
        Assert.Equal(1, gm.cardTurned);
        Assert.Equal("5/50", Find<Text>("Exp").text);
        Assert.Equal(6, gm.Fame);
    }

    /// <summary>
    /// Reads the text of the balloon spawned under a slot's front card. If no balloon was spawned,
    /// Find returns null and GetComponent throws.
    /// </summary>
    static string Balloon(DisplayCard d) { return d.frontCard.transform.Find("Balloon(Clone)/Text").GetComponent<Text>().text; }

    [Fact] // job 8: what a flip sets off (the boss's balloon is on the last challenge floor)
    public void FlipsSetOffAlarmsTrapsTheMerchantAndTheCompass()
    {
        GameManager gm = Play();
        DisplayCard[] s = Put("alarm", "rat", "trap", "merchant", "compass", "stairs");
        // Flipping the alarm also turns the rat in slot 1 and empties the alarm's own slot, yet
        // only one turn is counted.
        Click(P(s[0]));
        Assert.True(s[1].Flipped);
        Assert.Equal("CarteNull", s[0].tag);
        Assert.Equal(1, gm.cardTurned);
        // The trap poisons the player, and poisoned life is shown in green.
        Click(P(s[2]));
        Assert.Contains(T("poison"), Infos());
        Assert.Equal(Color.green, Find<Text>("Life").color);
        Click(P(s[3]));
        Assert.Equal(T("hello"), Balloon(s[3]));
        // The compass reveals the stairs in slot 5 without a click on that slot.
        Click(P(s[4]));
        Assert.True(s[5].Flipped);
        Assert.Contains(T("scalaTrovata"), Infos());
    }

    [Fact] // job 9
    public void TakenCardsGoToTheHandUpToFiveAndCoinsCountAtOnce()
    {
        GameManager gm = Play();
        DisplayCard[] s = Put("dagger", "food", "potion", "shield", "key", "torch", "coin");
        // Take clicks each slot twice, once to flip it and once to take it, so the first five
        // cards fill the hand in slot order.
        for (int i = 0; i < 5; i++) Take(s[i]);
        Assert.Equal(new[] { "Dagger", "Food", "Potion", "Shield", "Key" }, HandNames());
        Assert.Equal("CarteNull", s[0].tag);
        // A sixth card is refused with the full_hand message, and the hand stays at five.
        Take(s[5]);
        Assert.Equal(5, Hand.childCount);
        Assert.Contains(T("full_hand"), Infos());
        // A coin never enters the hand, so it is counted straight into Coin even when the hand is
        // full, and its slot empties.
        Take(s[6]);
        Assert.Equal(1, gm.Coin);
        Assert.Equal("CarteNull", s[6].tag);
    }

    [Fact] // job 9: the chest's four rewards and the mask
    public void ChestsGiveCoinsLifeFoodOrAMonsterAndTheMaskBitesOrIsWorn()
    {
        GameManager gm = Play();
        DisplayCard[] s = Put("chest", "chest", "chest", "chest", "mask", "mask");
        // Reseeds so that the chest's next Random.Range(1, 5), which gives 1 to 4, equals the
        // wanted reward, then opens the chest with a full second for the reward to play out.
        void Open(int reward, DisplayCard chest)
        {
            SeedFor(() => UnityEngine.Random.Range(1, 5) == reward);
            Click(P(chest), 1f);
        }
        // All six slots are flipped first, so the later clicks open or take the cards instead of
        // turning them.
        for (int i = 0; i < 6; i++) Click(P(s[i]));
        // Life and food are lowered first so that the refill rewards are seen reaching their
        // maximums.
        gm.Vita = 2;
        gm.Fame = 1;
        Open(1, s[0]);
        Assert.InRange(gm.Coin, 2, 8);
        Open(2, s[1]);
        Assert.Equal(gm.VitaMax, gm.Vita);
        Open(3, s[2]);
        Assert.Equal(gm.FameMax, gm.Fame);
        // Reward 4 turns the chest into a Mimic monster with attack 3.
        Open(4, s[3]);
        Assert.Equal("Mimic", s[3].card.nomeCarta);
        Assert.Equal(3, s[3].attacco);
        // A draw under 0.4 makes the mask bite: it becomes a monster with attack 4 and an enabled
        // MonsterZone. A draw of 0.4 or more has it worn instead, so it leaves the board and shows
        // as DEF 5 in the armor zone.
        SeedFor(() => UnityEngine.Random.value < 0.4f);
        Click(P(s[4]));
        Assert.Equal(4, s[4].attacco);
        Assert.True(s[4].GetComponent<MonsterZone>().enabled);
        SeedFor(() => UnityEngine.Random.value >= 0.4f);
        Click(P(s[5]));
        Assert.Equal("CarteNull", s[5].tag);
        Assert.Contains("[ArmorZone]\n  0: DEF 5", Output(Program.PrintScreen));
    }

    [Fact] // job 9: an emptied slot
    public void TappingAnEmptiedSlotTakesNothing()
    {
        GameManager gm = Play();
        DisplayCard[] s = Put("dagger", "coin");
        Take(s[0]);
        Take(s[1]);
        // Clicking the emptied slots again adds no second Dagger and no second coin.
        Click(P(s[0]));
        Click(P(s[1]));
        Assert.Equal(new[] { "Dagger" }, HandNames());
        Assert.Equal(1, gm.Coin);
    }

    [Fact] // job 10
    public void FoodPotionsAndTheTorchAreUsedFromTheHand()
    {
        GameManager gm = Play();
        DisplayCard[] s = Put("food", "potion", "torch", "rat", "alarm");
        for (int i = 0; i < 3; i++) Take(s[i]);
        gm.Vita = 5;
        // The hand holds Food, Potion and Torch, so index 1 is the Potion, and it raises Vita from
        // 5 to 8.
        Click("HandBoard/1");
        Assert.Equal(8, gm.Vita);
        Assert.Equal(new[] { "Food", "Torch" }, HandNames());
        // Once the Potion is gone, the Food moves to index 0 and the Torch becomes index 1.
        Click("HandBoard/0");
        Assert.Equal(7, gm.Fame);
        // The Torch, now at index 0, turns the face-down cards: the rat flips and the alarm's slot
        // empties, while Vita stays at 8.
        Click("HandBoard/0");
        Assert.True(s[3].Flipped);
        Assert.Equal("CarteNull", s[4].tag);
        Assert.Equal(8, gm.Vita);
        Assert.Empty(HandNames());
    }

    [Fact] // job 10: lightning, the potion's cap and the cards used by dragging
    public void LightningSparesTheBossAndHarmlessMonstersAndOtherCardsOnlyHint()
    {
        GameManager gm = Play();
        DisplayCard[] s = Put("lightning", "potion", "sword", "rat", "chicken", "boss");
        for (int i = 0; i < 3; i++) Take(s[i]);
        for (int i = 3; i < 6; i++) Click(P(s[i]));
        // The earlier test shows a potion adds 3, but here Vita goes from 9 to only 10, so healing
        // stops at the cap.
        gm.Vita = 9;
        Click("HandBoard/1");
        Assert.Equal(10, gm.Vita);
        // With the Potion gone, index 1 is the Sword, and clicking a weapon only shows the hint to
        // drag it.
        Click("HandBoard/1");
        Assert.Contains(T("attack_drag"), Infos());
        // Lightning kills only the rat. The chicken and the boss keep their CarteScena tag, the
        // assorbFulmini message appears, and one kill is counted.
        Click("HandBoard/0", 1f);
        Assert.Equal("CarteNull", s[3].tag);
        Assert.Equal("CarteScena", s[4].tag);
        Assert.Equal("CarteScena", s[5].tag);
        Assert.Contains(T("assorbFulmini"), Infos());
        Assert.Equal(1, gm.monstersKilled);
    }

    [Fact] // job 10: the torch's count
    public void TheTorchCountsEachTurnedCardOnce()
    {
        GameManager gm = Play();
        DisplayCard[] s = Put("torch", "rat", "alarm");
        Take(s[0]);
        // The expected count adds one turn for each slot still face down. If any card were counted
        // twice, the total would be larger.
        int turned = gm.cardTurned + Slots().Count(d => !d.Flipped);
        Click("HandBoard/0");
        Assert.Equal(turned, gm.cardTurned);
    }

    [Fact] // job 11
    public void AWeaponKillsAMonsterOrTheMonsterStrikesBack()
    {
        GameManager gm = Play();
        DisplayCard[] s = Put("sword", "bat", "orc");
        Take(s[0]);
        Click(P(s[1]));
        Click(P(s[2]));
        // The sword dragged onto the revealed bat kills it, empties the slot and counts the kill.
        Drag("HandBoard/0", P(s[1]));
        Assert.Equal("CarteNull", s[1].tag);
        Assert.Equal("+164", Find<Text>("ExpGained").text);
        Assert.Equal(1, gm.monstersKilled);
        int vita = gm.Vita;
        // The same sword against the orc leaves the orc with 2 life and takes 4 Vita in return.
        // The sword is used up, so the hand ends empty.
        Drag("HandBoard/0", P(s[2]));
        Assert.Equal(2, s[2].vita);
        Assert.Equal(vita - 4, gm.Vita);
        Assert.Empty(HandNames());
    }

    [Fact] // job 11: hypnosis, metamorphosis and a harmless monster's experience
    public void HypnosisAndMetamorphosisTurnMonstersAndTheMerchant()
    {
        GameManager gm = Play();
        DisplayCard[] s = Put("hypnosis", "hypnosis", "metamorphosis", "metamorphosis", "orc", "merchant", "rat", "bat");
        for (int i = 0; i < 4; i++) Take(s[i]);
        Click(P(s[4]));
        // The hand starts as Hypnosis, Hypnosis, Metamorphosis, Metamorphosis. Hypnotising the orc
        // empties its slot and adds an Orc card, so the hand becomes Hypnosis, Metamorphosis,
        // Metamorphosis, Orc. That is why the print lists the Orc at index 3.
        Drag("HandBoard/0", P(s[4]));
        Assert.Equal("CarteNull", s[4].tag);
        Assert.Contains(T("monsterControl"), Infos());
        Assert.Contains("3: Orc  ATK 4  USES 2", Output(Program.PrintScreen));
        Click(P(s[5]));
        // The second hypnosis adds the merchant, and the hand becomes Metamorphosis,
        // Metamorphosis, Orc, Merchant. Index 3 is then the merchant card, and clicking it opens
        // the merchant's panel.
        Drag("HandBoard/0", P(s[5]));
        Click("HandBoard/3");
        Assert.NotNull(GameObject.Find("MerchantPanel"));
        Click("MerchantPanel/Close");
        Click(P(s[6]));
        // A metamorphosis draw under 0.8 succeeds, and the rat becomes a Chicken.
        SeedFor(() => UnityEngine.Random.value < 0.8f);
        Drag("HandBoard/0", P(s[6]));
        Assert.Equal("Chicken", s[6].card.nomeCarta);
        gm.Fame = 7;
        int vita = gm.Vita;
        Click(P(s[7]));
        SeedFor(() => UnityEngine.Random.value >= 0.8f);
        // A draw of 0.8 or more fails: the bat stays a Bat, the failed message appears and Vita
        // drops by 2. Fame was set to 7 first so that the turn's hunger adds no loss.
        Drag("HandBoard/0", P(s[7]));
        Assert.Equal("Bat", s[7].card.nomeCarta);
        Assert.Contains(T("failed"), Infos());
        Assert.Equal(vita - 2, gm.Vita);
        // Both metamorphoses are used, so index 0 is now the hypnotised Orc, and it is used as a
        // weapon on the chicken.
        Drag("HandBoard/0", P(s[6]));
        Assert.Equal("+492", Find<Text>("ExpGained").text);
    }

    [Fact] // job 11: a killed monster's slot
    public void AWeaponDroppedOnAnEmptiedSlotDoesNothing()
    {
        GameManager gm = Play();
        DisplayCard[] s = Put("dagger", "rat");
        Take(s[0]);
        Click(P(s[1]));
        Drag("HandBoard/0", P(s[1]));
        // A second drag onto the emptied slot counts no second kill and takes no use from the
        // dagger.
        Drag("HandBoard/0", P(s[1]));
        Assert.Equal(1, gm.monstersKilled);
        Assert.Equal(2, Hand.GetChild(0).GetComponent<DisplayCard>().usi);
    }

    [Fact] // job 12
    public void RevealedMonstersStrikeFromTheNextTurnAndTheShieldTakesTheBlowFirst()
    {
        GameManager gm = Play();
        DisplayCard[] s = Put("shield", "orc");
        Take(s[0]);
        // The shield is worn from the ArmorZone before the orc is revealed.
        Drag("HandBoard/0", "ArmorZone");
        Click(P(s[1]));
        // The orc does not strike on the turn it is revealed, so Vita stays at 10.
        Assert.Equal(10, gm.Vita);
        Click(P(s[2]));
        // On the next turn, the orc's attack of 4, seen in the hypnosis test, meets a shield of
        // DEF 3 (the value printed in the armor test). The 1 left over costs 1 Vita, and the spent
        // shield leaves the ArmorZone.
        Assert.Equal(9, gm.Vita);
        Assert.Equal(0, GameObject.Find("ArmorZone").transform.childCount);
        Click(P(s[3]));
        // With no shield left, the full strike of 4 takes Vita from 9 to 5.
        Assert.Equal(5, gm.Vita);
    }

    [Fact] // job 12: a shield broken by the first of two strikes
    public void ABrokenShieldChargesItsOverflowOnce()
    {
        GameManager gm = Play();
        // Bat and rat are revealed first, so both of them strike on the turn that follows.
        DisplayCard[] s = Put("bat", "rat", "shield");
        Click(P(s[0]));
        Click(P(s[1]));
        Take(s[2]);
        Drag("HandBoard/0", "ArmorZone");
        // The shield's protection is forced to 1, so the first of the two strikes breaks it.
        GameObject.Find("ArmorZone").transform.GetChild(0).GetComponent<DisplayCard>().protezione = 1;
        int vita = gm.Vita;
        Click(P(s[3]));
        // The expected loss of 2 for both strikes means the overflow from the broken shield is
        // charged only once.
        Assert.Equal(vita - 2, gm.Vita);
    }

    [Fact] // job 12: poison counts, hunger and auto-food
    public void PoisonHungerAndAutoFoodFollowTheTurns()
    {
        GameManager gm = Play();
        DisplayCard[] s = Put("food", "potion", "food");
        for (int i = 0; i < 3; i++) Take(s[i]);
        // Runs n turns through PassoTurno and returns the Vita lost in each one, in order.
        int[] Turns(int n)
        {
            return Enumerable.Range(0, n).Select(i => { int before = gm.Vita; gm.PassoTurno(); return before - gm.Vita; }).ToArray();
        }
        // Fame is refilled before each run, because at 0 Fame a turn costs Vita on its own, as the
        // last part of the test shows.
        gm.Fame = 7;
        gm.ChangeStatus("avvelenato");
        // Ordinary poison spares the first turn, costs 1 Vita on each of the next three turns, and
        // then ends.
        Assert.Equal(new[] { 0, 1, 1, 1, 0 }, Turns(5));
        gm.Vita = 10;
        gm.Fame = 7;
        gm.ChangeStatus("velenoMostro");
        // Monster poison costs Vita from the first turn on, also for three turns.
        Assert.Equal(new[] { 1, 1, 1, 0 }, Turns(4));
        gm.Fame = 7;
        gm.ChangeStatus("avvelenato");
        Turns(2);
        int vita = gm.Vita;
        // Poisoning the player again two turns into a poison costs 1 Vita at once, and then the
        // full 0, 1, 1, 1, 0 sequence starts over.
        gm.ChangeStatus("avvelenato");
        Assert.Equal(vita - 1, gm.Vita);
        Assert.Equal(new[] { 0, 1, 1, 1, 0 }, Turns(5));
        gm.Fame = 0;
        // At 0 Fame a turn costs 1 Vita and shows the affamato message.
        Assert.Equal(new[] { 1 }, Turns(1));
        Assert.Contains(T("affamato"), Infos());
        PlayerPrefs.SetInt("_autoFood", 1);
        gm.AutoFoodCheck();
        // With auto-food on, the turn eats a Food from the hand, so it costs no Vita and leaves
        // Fame one below the maximum.
        Assert.Equal(new[] { 0 }, Turns(1));
        Assert.Equal(gm.FameMax - 1, gm.Fame);
        // One more frame lets the eaten Food leave the hand before the hand is checked.
        Engine.Frame();
        Assert.Equal(new[] { "Food", "Potion" }, HandNames());
    }

    [Fact] // job 13
    public void AShieldOnTheArmorSlotReplacesTheOldOneAndShowsOnlyItsDefence()
    {
        Play();
        DisplayCard[] s = Put("shield", "shield", "food");
        for (int i = 0; i < 3; i++) Take(s[i]);
        Drag("HandBoard/0", "ArmorZone");
        Transform armor = GameObject.Find("ArmorZone").transform;
        // The first shield is worn down to 1, so the printed DEF 3 can only come from the new
        // shield.
        armor.GetChild(0).GetComponent<DisplayCard>().protezione = 1;
        Drag("HandBoard/0", "ArmorZone");
        // The new shield replaces the old one rather than being stacked, so the zone holds only
        // one card.
        Assert.Equal(1, armor.childCount);
        Assert.Equal("CartaArmor", armor.GetChild(0).tag);
        Assert.Contains("[ArmorZone]\n  0: DEF 3\n", Output(Program.PrintScreen));
        // Food dropped on the armor slot is refused with the shield_here message and stays in the
        // hand.
        Drag("HandBoard/0", "ArmorZone");
        Assert.Contains(T("shield_here"), Infos());
        Assert.Equal(new[] { "Food" }, HandNames());
    }

    [Fact] // job 14
    public void AHandCardDroppedOnTheTrashIsDestroyedButNeverTheKey()
    {
        Play();
        DisplayCard[] s = Put("food", "key");
        Take(s[0]);
        Take(s[1]);
        Drag("HandBoard/0", "DropZone");
        Assert.Equal(new[] { "Key" }, HandNames());
        // The Key, now the only card, is refused by the trash and stays in the hand.
        Drag("HandBoard/0", "DropZone");
        Assert.Equal(new[] { "Key" }, HandNames());
    }

    [Fact] // job 14: hovering over the trash
    public void HoveringADraggedCardOverTheTrashTintsIt()
    {
        Play();
        Take(Put("food")[0]);
        GameObject card = Hand.GetChild(0).gameObject, trash = GameObject.Find("DropZone");
        // Uses pointer data with the card as the dragged object and fires begin-drag, enter and
        // exit directly through ExecuteEvents, without a real pointer drag.
        PointerEventData data = new PointerEventData { pointerDrag = card };
        Image mask = card.transform.Find("FrontCard/Mask").GetComponent<Image>();
        Color before = mask.color;
        ExecuteEvents.Execute<IBeginDragHandler>(card, data, (h, d) => h.OnBeginDrag(d));
        ExecuteEvents.Execute<IPointerEnterHandler>(trash, data, (h, d) => h.OnPointerEnter(d));
        Assert.Equal(new Color(1f, 0f, 0f, 0.5f), mask.color);
        Assert.True(card.GetComponent<Animator>().GetBool("trash"));
        ExecuteEvents.Execute<IPointerExitHandler>(trash, data, (h, d) => h.OnPointerExit(d));
        Assert.Equal(before, mask.color);
        Assert.False(card.GetComponent<Animator>().GetBool("trash"));
    }

    [Fact] // job 15
    public void TheKeyOpensTheLockedStairs()
    {
        GameManager gm = Play();
        // Redeals up to 200 times until a locked door is dealt; the test then takes the first Key
        // card it finds among the slots.
        for (int i = 0; i < 200 && !Slots().Any(d => d.card.tipo == Card.Tipo.ScalaClosed); i++)
        {
            gm.ResetScene();
            Dealt();
        }
        Engine.Run(0.1f);
        DisplayCard door = Slots().First(d => d.card.tipo == Card.Tipo.ScalaClosed);
        Take(Slots().First(d => d.card.tipo == Card.Tipo.Chiave));
        // The first click flips the door. The second click only shows the key hint, because the
        // door is still locked.
        Click(P(door));
        Click(P(door));
        Assert.Contains(T("key"), Infos());
        int floor = gm.dungeon;
        // The extra 2.5 seconds let the descent finish, so dungeon has risen by one when it is
        // checked.
        Drag("HandBoard/0", P(door), 2.5f);
        Assert.Equal(floor + 1, gm.dungeon);
    }

    [Fact] // job 16
    public void TheMerchantSellsForCoinsIntoTheHand()
    {
        GameManager gm = Play();
        DisplayCard[] s = Put("merchant", "dagger", "dagger", "dagger", "dagger");
        Click(P(s[0]));
        // The merchant is flipped by the first click, and the second click opens its panel.
        Click(P(s[0]));
        gm.Coin = 5;
        Click("MerchantPanel/food");
        // Food costs 3 here, so 5 coins drop to 2, which is then too little for the torch.
        Assert.Equal(2, gm.Coin);
        Assert.Equal(new[] { "Food" }, HandNames());
        Click("MerchantPanel/torch");
        Assert.Equal(T("noMoney"), Find<Text>("MerchantPanel/Message").text);
        Click("MerchantPanel/Close");
        Assert.Null(GameObject.Find("MerchantPanel"));
        // Four daggers join the Food, so the hand is full. Buying then fails with full_hand and
        // leaves Coin untouched.
        for (int i = 1; i < 5; i++) Take(s[i]);
        Click(P(s[0]));
        Click("MerchantPanel/food");
        Assert.Equal(T("full_hand"), Find<Text>("MerchantPanel/Message").text);
        Assert.Equal(2, gm.Coin);
    }

    [Fact] // job 16: hitting the merchant
    public void HittingTheMerchantGivesCoinsAndMayPoison()
    {
        GameManager gm = Play();
        DisplayCard[] s = Put("dagger", "merchant");
        Take(s[0]);
        Click(P(s[1]));
        // The seed makes the merchant's coin roll equal 6 and the poison roll fall under 0.2, so
        // both outcomes happen on the same hit.
        SeedFor(() => UnityEngine.Random.Range(2, 7) == 6 && UnityEngine.Random.value < 0.2f);
        Drag("HandBoard/0", P(s[1]));
        Assert.Equal(6, gm.Coin);
        Assert.Equal("CarteNull", s[1].tag);
        Assert.Contains(T("poison"), Infos());
        // Unlocked captures what the achievements UI prints to the console.
        Assert.Contains("ACHIEVEMENT_ID_MERCHANT", Unlocked());
        int vita = gm.Vita;
        gm.PassoTurno();
        // The poison takes effect on the very next turn and costs 1 Vita.
        Assert.Equal(vita - 1, gm.Vita);
    }

    [Fact] // job 17
    public void TheStairsLeadToTheNextFloorAfterTheMonstersStrike()
    {
        GameManager gm = Play();
        DisplayCard[] s = Put("stairs", "rat");
        Click(P(s[1]));
        Click(P(s[0]));
        Click(P(s[0]));
        // Vita ends at 8, so the revealed rat's strikes land before the floor changes.
        Assert.Equal(8, gm.Vita);
        Dealt();
        Assert.Equal("2", Find<Text>("Floor").text);
    }

    [Fact] // job 17: the interstitial from floor 3 unless no-ads, and the amulet on challenge floor 25
    public void AdsFromTheThirdFloorAndTheAmuletWinsTheChallenge()
    {
        GameManager gm = Play();
        int shown = Advertisement.Shown;
        // Advertisement.Shown keeps counting across the cases, so ads is the running total: floor
        // 2 adds none, floor 3 adds one, and floor 3 with no-ads adds none to that.
        foreach ((int floor, bool noAds, int ads) in new[] { (2, false, 0), (3, false, 1), (3, true, 1) })
        {
            DisplayCard stairs = Put("stairs")[0];
            gm.dungeon = floor;
            if (noAds) PlayerPrefs.SetString("noads", "true");
            Click(P(stairs));
            Click(P(stairs));
            Assert.Equal(shown + ads, Advertisement.Shown);
            Dealt();
        }
        // A new challenge game with dungeon 24 before ResetScene deals floor 25, the floor where
        // the amulet and the boss appear.
        gm = Play(1);
        gm.dungeon = 24;
        gm.ResetScene();
        Dealt();
        Engine.Run(0.1f);
        DisplayCard amulet = Slots().First(d => d.card.tipo == Card.Tipo.Amuleto), boss = Slots().First(d => d.bossRM);
        Click(P(amulet));
        Click(P(boss));
        // Flipping the boss on the last challenge floor shows the finalBoss balloon.
        Assert.Equal(T("finalBoss"), Balloon(boss));
        // Coin is set to a known amount before the amulet is taken, so the record shown on the
        // DeadPanel has a fixed value.
        gm.Coin = 100;
        Click(P(amulet));
        Assert.True(gm.AmuletoTrovato);
        Assert.Equal(T("winText"), Find<Text>("DeadPanel/Title").text);
        Assert.Equal("165 (+65)", Find<Text>("DeadPanel/Record").text);
        Assert.Contains("ACHIEVEMENT_ID_PERFECTION_MODE", Unlocked());
        Assert.Contains("ACHIEVEMENT_ID_AMULET", Unlocked());
    }
}

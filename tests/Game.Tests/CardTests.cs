// Cards: bag and detail, team setup, sell, level-up, evolution and the addcard console, from the start against the server stand-in.
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CardTests
{
    static GameManager GM { get { return GameManager.GetInstance(); } }

    static TeamCharacter NewCard(int characterId, int level = 1)
    {
        GameManager gm = GM;
        if (gm.CharacterContainer == null || gm.CharacterContainer.characters.Count == 0) gm.LoadData();
        return new TeamCharacter(gm.CharacterContainer.GetCharacter(characterId, level));
    }

    // A player past the tutorial with these cards in team slots 0, 1, … and the others in the bag (level 1 unless `levels` says).
    static Player Seed(int[] team, int[] bag, Action<Player> change = null, Dictionary<int, int> levels = null)
    {
        Player p = TestGame.SeedPlayer(q =>
        {
            if (levels != null)
                for (int i = 0; i < q.MyCharacter.Count; i++)
                    if (levels.TryGetValue(q.MyCharacter[i].CharacterId, out int lv)) { TeamCharacter c = NewCard(q.MyCharacter[i].CharacterId, lv); c.JoinTeam(i, i); q.MyCharacter[i] = c; }
            change?.Invoke(q);
        }, team);
        foreach (int id in bag)
        {
            TeamCharacter c = NewCard(id, levels != null && levels.TryGetValue(id, out int lv) ? lv : 1);
            c.PlayerId = p.PlayerId;
            c.ObtainDate = DateTime.Now;
            TestServer.Store.AddCard(c);
        }
        return p;
    }

    static List<TeamCharacter> ServerCards(Player p) { return TestServer.Store.CardsOf(p.PlayerId); }
    static string ServerTeam(Player p)
    {
        List<TeamCharacter> team = ServerCards(p).FindAll(c => c.IsInTeam());
        team.Sort((a, b) => a.TeamIndex - b.TeamIndex);
        return string.Join(",", team.ConvertAll(c => c.CharacterId + "@" + c.TeamIndex));
    }

    static void Click(GameObject go) { Program.Click(go); PlayerLoop.Frames(2); }
    static void ClickBagCard(int characterId) { Click(PocketUI.Instance.GetCardByCharacterId(c => c.GetCard().CharacterId == characterId).gameObject); }
    static void Settle() { PlayerLoop.WaitIdle(); PlayerLoop.Frames(2); }
    static void Clean(int errors) { Assert.True(errors == PlayerLoop.ExceptionCount, "game exception: " + PlayerLoop.LastException); }
    static ShowStageShortcutUI Shortcuts(MainMenu mm) { return mm.screen[MainMenu.SCREEN_TEAM].GetComponent<ShowStageShortcutUI>(); }
    static GameLoadingPopup Popup { get { return GameLoadingPopupManager.Instance.GetLoadingPopup(); } }

    // The bag shows a page of 20 (cards, then empty slots up to the capacity), sorts and pages; a card opens its detail.
    [Fact]
    public void CardBag_ShowsPagesSortsAndOpensDetail()
    {
        Player seeded = Seed(new[] { 41, 25 }, new[] { 9, 241, 216 });
        MainMenu mm = TestGame.ContinueToMainMenu(seeded);
        int errors = PlayerLoop.ExceptionCount;
        PocketUI bag = PocketUI.Instance;

        Shortcuts(mm).OnHeroButtonClicked(); PlayerLoop.Frames(2);   // the team screen's hero button
        Assert.True(mm.screen[MainMenu.SCREEN_POCKETWINDOW].activeSelf);
        Assert.Equal(20, bag.itemGrid.transform.childCount);
        Assert.Equal("5/40", bag.cardCountLabel.text);
        Assert.Equal("1/2", bag.pageLabel.text);
        Assert.Equal("By time", bag.sortLabel.text);
        bag.OnSortButtonClicked(); PlayerLoop.Frames(2);
        Assert.Equal("By level", bag.sortLabel.text);
        bag.OnRightPageClicked(); PlayerLoop.Frames(2);
        Assert.Equal("2/2", bag.pageLabel.text);
        Assert.Null(bag.GetCardByCharacterId(c => true));   // page 2 holds only empty slots
        bag.OnLeftPageClicked(); PlayerLoop.Frames(2);

        ClickBagCard(25);
        Assert.True(mm.screen[MainMenu.SCREEN_HERO_DETAIL].activeSelf);
        Assert.Equal(new[] { "1/5", "60", "300", "4", "甘道夫" }, Array.ConvertAll(mm.heroAttribute, l => l.text));
        Assert.Equal(GM.SkillContainer.Find(SkillCategory.AnswerSkill, 2).Name, mm.skillDescribe[0].text);
        Assert.Equal(GM.SkillContainer.Find(SkillCategory.SpecialSkill, 2).Name, mm.skillDescribe[2].text);
        foreach (string b in new[] { "mButtonConfirm", "OnHeroDeselect" })   // the bag's display mode: no team change
            Assert.Throws<ArgumentException>(() => Program.Command("click " + Scenes.MainMenuPath + "/screen7/" + b));

        // Paging the detail walks the player's cards in bag order.
        CardInfoShowUI info = mm.screen[MainMenu.SCREEN_HERO_DETAIL].GetComponent<CardInfoShowUI>();
        List<TeamCharacter> cards = GM.CurrentPlayer.MyCharacter;
        int at = cards.FindIndex(c => c.CharacterId == 25);
        info.OnPageRightClicked(null);
        Assert.Equal(cards[(at + 1) % cards.Count].Name, mm.heroAttribute[4].text);
        info.OnPageLeftClicked(null);
        Assert.Equal("甘道夫", mm.heroAttribute[4].text);
        Clean(errors);
    }

    // The union panel lists the unions a card belongs to (paging hides them); an evolution material opens the traits popup with the quests that drop it.
    [Fact]
    public void CardDetail_ShowsUnionsAndWhereMaterialsDrop()
    {
        Player seeded = Seed(new[] { 41 }, new[] { 1 });
        MainMenu mm = TestGame.ContinueToMainMenu(seeded);
        int errors = PlayerLoop.ExceptionCount;

        Shortcuts(mm).OnHeroButtonClicked(); PlayerLoop.Frames(2);
        ClickBagCard(1);
        CardInfoShowUI info = mm.screen[MainMenu.SCREEN_HERO_DETAIL].GetComponent<CardInfoShowUI>();
        info.OnCardUnionShow(); PlayerLoop.Frames(2);
        Assert.True(info.cardUnionArea.activeSelf);
        Assert.False(info.normalInfoArea.activeSelf);
        Assert.Equal(1, info.unionGrid.transform.childCount);   // 森林之友: cards 1 and 3
        Assert.Single(CardUnionTable.Instance.MatchUnion(new List<int> { 1, 3 }));
        Assert.Empty(CardUnionTable.Instance.MatchUnion(new List<int> { 1, 41 }));
        info.OnPageRightClicked(null); PlayerLoop.Frames(2);   // paging back to the card's info hides the union items
        Assert.False(info.unionGrid.transform.GetChild(0).gameObject.activeInHierarchy);

        // Card 1 evolves with card 61, which quest 森林入口 drops.
        mm.OnEvoTab(); PlayerLoop.Frames(2);
        mm.OnSelectEvolutionTarget(); PlayerLoop.Frames(2);
        ClickBagCard(1);
        EvolutionMenu evo = mm.screen[MainMenu.SCREEN_HERO_EVO].GetComponent<EvolutionMenu>();
        CardItemUI material = evo.itemList.transform.GetChild(0).GetComponent<CardItemUI>();
        Assert.Equal(61, material.GetCard().CharacterId);
        Click(material.gameObject);
        CardTraitsPopup traits = TestGame.Find<CardTraitsPopup>();
        Assert.NotNull(traits);
        Assert.Equal(1, traits.itemGrid.transform.childCount);
        Assert.Equal("森林入口", traits.itemGrid.GetComponentInChildren<CardTraitsItemTemplate>().descLabel.text);
        Clean(errors);
    }

    // A team slot opens the bag in build mode; a card's detail confirms it into the slot, the server keeps the new team,
    // the team screen shows it and the union the new team forms (森林之友: cards 1 and 3) is played on the team screen's banner.
    [Fact]
    public void TeamSetup_PutsCardIntoSlot()
    {
        Player seeded = Seed(new[] { 1, 25 }, new[] { 3 });
        MainMenu mm = TestGame.ContinueToMainMenu(seeded);
        int errors = PlayerLoop.ExceptionCount;
        HeroTeamUI team = mm.heroTeamUI;

        Click(team.memberTrans[1].gameObject);   // the slot's card model
        Assert.Equal("甘道夫", team.GetSelectedCard().Name);
        Assert.True(mm.screen[MainMenu.SCREEN_POCKETWINDOW].activeSelf);
        Assert.True(PocketUI.Instance.buildTeamTab.gameObject.activeSelf);
        ClickBagCard(3);
        Assert.Equal("森林小精灵", mm.heroAttribute[4].text);
        Assert.True(mm.confirmHeroButon.activeSelf);
        TestGame.Click(Scenes.MainMenuPath + "/screen7/mButtonConfirm");
        Settle();
        Assert.True(TestGame.WaitFor(() => mm.screen[MainMenu.SCREEN_TEAM].activeSelf, 200));

        Assert.Equal("1@0,3@1", ServerTeam(seeded));
        Assert.Equal("森林小精灵", team.memberTrans[1].GetComponent<CardModelTemplate>().GetCard().Name);
        ShowStageShortcutUI shortcut = mm.screen[MainMenu.SCREEN_TEAM].GetComponent<ShowStageShortcutUI>();
        Assert.Equal("6 / 50", shortcut.leaderShipLabel.text);
        Assert.True(TestGame.WaitFor(() => shortcut.unionBattleAnimation.gameObject.activeSelf, 200));
        Assert.Equal("森林之友", shortcut.unionBattleAnimation.labelGrid.GetComponentInChildren<UILabel>().text);
        Clean(errors);
    }

    // A card whose cost would pass the player's leadership is refused with LEADSHIP_NOT_ENOUGH and the team stays.
    [Fact]
    public void TeamSetup_RefusesCardBeyondLeadership()
    {
        Player seeded = Seed(new[] { 41, 25 }, new[] { 3, 211 }, p => p.Leadership = 8);
        MainMenu mm = TestGame.ContinueToMainMenu(seeded);
        int errors = PlayerLoop.ExceptionCount;

        Click(mm.heroTeamUI.memberTrans[1].gameObject);
        CardItemUI knight = PocketUI.Instance.GetCardByCharacterId(c => c.GetCard().CharacterId == 211);
        Assert.False(knight.GetComponent<BoxCollider>().enabled);   // 8 + 8 - 4 > 8: greyed out in the bag
        ClickBagCard(3);
        // From card 3's detail, page to the knight (the detail pages through every card).
        CardInfoShowUI info = mm.screen[MainMenu.SCREEN_HERO_DETAIL].GetComponent<CardInfoShowUI>();
        for (int i = 0; i < 4 && mm.SelectedCardInBag.CharacterId != 211; i++) info.OnPageRightClicked(null);
        Assert.Equal(211, mm.SelectedCardInBag.CharacterId);
        TestGame.Click(Scenes.MainMenuPath + "/screen7/mButtonConfirm");
        Settle();

        Assert.Equal("Not enough leadership to add this card to the team.", Popup.tipLabel.text);
        Assert.Equal("41@0,25@1", ServerTeam(seeded));
        Clean(errors);
    }

    // The selected slot's own card can be taken out of the team, but not the last one.
    [Fact]
    public void TeamSetup_DeselectKeepsAtLeastOneMember()
    {
        Player seeded = Seed(new[] { 41, 25 }, new int[0]);
        MainMenu mm = TestGame.ContinueToMainMenu(seeded);
        int errors = PlayerLoop.ExceptionCount;

        Click(mm.heroTeamUI.memberTrans[1].gameObject);
        ClickBagCard(25);
        Assert.True(mm.deselectButton.activeSelf);
        TestGame.Click(Scenes.MainMenuPath + "/screen7/OnHeroDeselect");
        Settle();
        Assert.True(TestGame.WaitFor(() => mm.screen[MainMenu.SCREEN_TEAM].activeSelf, 200));
        Assert.Equal("41@0", ServerTeam(seeded));

        PlayerLoop.Frames(40);   // the curtain opens again
        Click(mm.heroTeamUI.memberTrans[0].gameObject);
        ClickBagCard(41);
        TestGame.Click(Scenes.MainMenuPath + "/screen7/OnHeroDeselect");
        Settle();
        Assert.Equal("Your team needs at least one card.", Popup.tipLabel.text);
        Assert.Equal("41@0", ServerTeam(seeded));
        Clean(errors);
    }

    // Selected cards are sold: gone on the server and in the bag, their price × level added to the coins.
    [Fact]
    public void Sell_RemovesCardsAndAddsTheirPrice()
    {
        Player seeded = Seed(new[] { 41 }, new[] { 1, 3, 9 }, null, new Dictionary<int, int> { { 3, 2 } });
        MainMenu mm = TestGame.ContinueToMainMenu(seeded);
        int errors = PlayerLoop.ExceptionCount;
        PocketUI bag = PocketUI.Instance;

        Shortcuts(mm).OnHeroButtonClicked(); PlayerLoop.Frames(2);   // the bag, then its sell tab
        TestGame.Click(Scenes.MainMenuPath + "/TabController/rootObject/TabList1");
        Assert.True(bag.sellFooter.activeSelf);
        ClickBagCard(1);
        ClickBagCard(3);
        Assert.Equal("2", bag.sellCountLabel.text);
        Assert.Equal("90", bag.sellValueLabel.text);   // 30 × 1 + 30 × 2
        TestGame.Click(Scenes.MainMenuPath + "/OnSellConfirm");
        Settle();

        Assert.Equal(5090, GM.CurrentPlayer.Coin);
        Assert.Equal(5090, TestServer.Store.FindPlayer(seeded.PlayerId).Coin);
        List<int> left = ServerCards(seeded).ConvertAll(c => c.CharacterId);
        left.Sort();
        Assert.Equal(new List<int> { 9, 41 }, left);
        Assert.Equal("2/40", bag.cardCountLabel.text);
        Assert.Equal("0", bag.sellCountLabel.text);
        Clean(errors);
    }

    // A valuable card (here 211) is sold only after the player confirms the warning.
    [Fact]
    public void Sell_ValuableCardNeedsConfirmation()
    {
        Player seeded = Seed(new[] { 41 }, new[] { 211 });
        MainMenu mm = TestGame.ContinueToMainMenu(seeded);
        int errors = PlayerLoop.ExceptionCount;

        mm.OnSellTab(); PlayerLoop.Frames(2);
        ClickBagCard(211);
        TestGame.Click(Scenes.MainMenuPath + "/OnSellConfirm");
        Settle();
        Assert.Equal("You chose a rare card. Are you sure?", Popup.tipLabel.text);
        Assert.True(Popup.buttonClose.activeSelf);   // OK / cancel
        Assert.Equal(2, ServerCards(seeded).Count);

        Popup.OnTipConfirm();
        Settle();
        Assert.Equal(5300, GM.CurrentPlayer.Coin);
        Assert.Single(ServerCards(seeded));
        Clean(errors);
    }

    // Feeding the exp card (feed 100) takes card 41 from level 1 to its max level 5 for 100 coins.
    [Fact]
    public void LevelUp_FeedsMaterialIntoTarget()
    {
        Player seeded = Seed(new[] { 41 }, new[] { 241 });
        MainMenu mm = TestGame.ContinueToMainMenu(seeded);
        int errors = PlayerLoop.ExceptionCount;
        LevelUpMenu menu = mm.screen[MainMenu.SCREEN_HERO_LEVEL].GetComponent<LevelUpMenu>();

        Shortcuts(mm).OnUpgrateButtonClicked(); PlayerLoop.Frames(2);   // the team screen's level-up button
        Assert.Throws<ArgumentException>(() => TestGame.Click(Scenes.MainMenuPath + "/LevelupScreen/ComfirmButton"));   // no target yet
        mm.OnSelectLevelupTarget(); PlayerLoop.Frames(2);
        ClickBagCard(41);
        Assert.Throws<ArgumentException>(() => TestGame.Click(Scenes.MainMenuPath + "/LevelupScreen/ComfirmButton"));   // no material yet
        Assert.True(mm.screen[MainMenu.SCREEN_HERO_LEVEL].activeSelf);
        Assert.Equal("1", menu.levelLabel.text);
        menu.OnElementButtonClicked(); PlayerLoop.Frames(2);
        ClickBagCard(241);
        Assert.Equal("1", PocketUI.Instance.materialCountLabel.text);
        Assert.Equal("100", PocketUI.Instance.materialCostLabel.text);
        PocketUI.Instance.ReactionButtonClicked(); PlayerLoop.Frames(2);   // the material bag's OK
        Assert.True(mm.screen[MainMenu.SCREEN_HERO_LEVEL].activeSelf);
        Assert.Equal("100", menu.coinLabel.text);
        Assert.Equal("+4", menu.levelPlusLabel.text);
        Assert.True(menu.confirmButon.GetComponent<UIButton>().isEnabled);
        TestGame.Click(Scenes.MainMenuPath + "/LevelupScreen/ComfirmButton");
        Settle();

        Assert.Equal(4900, GM.CurrentPlayer.Coin);
        Assert.Equal(4900, TestServer.Store.FindPlayer(seeded.PlayerId).Coin);
        Assert.Equal(5, GM.CurrentPlayer.MyCharacter.Find(c => c.CharacterId == 41).Level);
        Assert.Null(GM.CurrentPlayer.MyCharacter.Find(c => c.CharacterId == 241));
        List<TeamCharacter> stored = ServerCards(seeded);
        Assert.Single(stored);
        Assert.Equal(5, stored[0].Level);
        Assert.Equal(100, stored[0].Exp);   // the fed exp stays on the card for the next feeding
        Clean(errors);
    }

    // With fewer coins than the feed cost the confirm offers the shop and sends nothing.
    [Fact]
    public void LevelUp_OffersShopWhenCoinsAreShort()
    {
        Player seeded = Seed(new[] { 41 }, new[] { 241 }, p => p.Coin = 50);
        MainMenu mm = TestGame.ContinueToMainMenu(seeded);
        int errors = PlayerLoop.ExceptionCount;
        LevelUpMenu menu = mm.screen[MainMenu.SCREEN_HERO_LEVEL].GetComponent<LevelUpMenu>();

        Shortcuts(mm).OnUpgrateButtonClicked(); PlayerLoop.Frames(2);   // the team screen's level-up button
        mm.OnSelectLevelupTarget(); PlayerLoop.Frames(2);
        ClickBagCard(41);
        menu.OnElementButtonClicked(); PlayerLoop.Frames(2);
        ClickBagCard(241);
        PocketUI.Instance.ReactionButtonClicked(); PlayerLoop.Frames(2);
        TestGame.Click(Scenes.MainMenuPath + "/LevelupScreen/ComfirmButton");
        Settle();

        Assert.True(mm.messageBox.gameObject.activeSelf);
        Assert.Equal("You don't have enough coins to level up. Buy more?", mm.messageBox.textLabel.text);
        Assert.Equal(2, ServerCards(seeded).Count);
        Assert.Equal(50, GM.CurrentPlayer.Coin);

        // Leaving the screen drops the target, also after a trip to the material bag: reopened, the material slot opens no bag.
        Shortcuts(mm).OnHeroButtonClicked(); PlayerLoop.Frames(2);   // the card bag
        Shortcuts(mm).OnUpgrateButtonClicked(); PlayerLoop.Frames(2);
        menu.OnElementButtonClicked(); PlayerLoop.Frames(2);
        Assert.True(mm.screen[MainMenu.SCREEN_HERO_LEVEL].activeSelf);
        Clean(errors);
    }

    // A max-level 41 with card 216 evolves into 42 for 100 coins; 42 takes 41's team slot.
    [Fact]
    public void Evolution_SwapsCardForItsEvolution()
    {
        Player seeded = Seed(new[] { 41 }, new[] { 216 }, null, new Dictionary<int, int> { { 41, 5 } });
        MainMenu mm = TestGame.ContinueToMainMenu(seeded);
        int errors = PlayerLoop.ExceptionCount;
        EvolutionMenu evo = mm.screen[MainMenu.SCREEN_HERO_EVO].GetComponent<EvolutionMenu>();

        mm.OnEvoTab(); PlayerLoop.Frames(2);
        mm.OnSelectEvolutionTarget(); PlayerLoop.Frames(2);
        // 216 cannot evolve: its collider is off, so the console's click does not reach it.
        Assert.Throws<ArgumentException>(() => Program.Command("click " + PlayerLoop.Path(PocketUI.Instance.GetCardByCharacterId(c => c.GetCard().CharacterId == 216).gameObject)));
        ClickBagCard(41);
        Assert.Equal("100", evo.costLabel.text);
        Assert.Equal("", evo.warningLabel.text);
        Assert.True(evo.ConfrimEvolutionButton.isEnabled);
        Assert.Equal(216, evo.itemList.transform.GetChild(0).GetComponent<CardItemUI>().GetCard().CharacterId);
        evo.OnConfirmEvolution();
        Settle();

        Assert.Equal(4900, GM.CurrentPlayer.Coin);
        Assert.Equal(4900, TestServer.Store.FindPlayer(seeded.PlayerId).Coin);
        Assert.Equal(new[] { 42 }, GM.CurrentPlayer.MyCharacter.ConvertAll(c => c.CharacterId).ToArray());
        Assert.Equal("42@0", ServerTeam(seeded));
        Assert.Single(ServerCards(seeded));
        Clean(errors);
    }

    // The evolution screen says what is missing (level, coins) and the confirm refuses without the material.
    [Fact]
    public void Evolution_TellsWhatIsMissing()
    {
        Player seeded = Seed(new[] { 41 }, new[] { 25 }, p => p.Coin = 50, new Dictionary<int, int> { { 25, 5 } });
        MainMenu mm = TestGame.ContinueToMainMenu(seeded);
        int errors = PlayerLoop.ExceptionCount;
        EvolutionMenu evo = mm.screen[MainMenu.SCREEN_HERO_EVO].GetComponent<EvolutionMenu>();

        mm.OnEvoTab(); PlayerLoop.Frames(2);
        mm.OnSelectEvolutionTarget(); PlayerLoop.Frames(2);
        ClickBagCard(41);
        Assert.Equal("Level too low", evo.warningLabel.text);
        Assert.False(evo.ConfrimEvolutionButton.isEnabled);

        mm.OnSelectEvolutionTarget(); PlayerLoop.Frames(2);
        ClickBagCard(25);
        Assert.Equal("Not enough coins", evo.warningLabel.text);
        Assert.False(evo.ConfrimEvolutionButton.isEnabled);
        Assert.True(evo.itemList.transform.GetChild(0).GetComponent<CardItemUI>().GetMaskSprite().gameObject.activeSelf);   // 216 is lacking
        Clean(errors);

        // With the coins but without card 216 the confirm refuses.
        seeded = Seed(new[] { 41 }, new[] { 25 }, null, new Dictionary<int, int> { { 25, 5 } });
        mm = TestGame.ContinueToMainMenu(seeded);
        errors = PlayerLoop.ExceptionCount;
        evo = mm.screen[MainMenu.SCREEN_HERO_EVO].GetComponent<EvolutionMenu>();
        mm.OnEvoTab(); PlayerLoop.Frames(2);
        mm.OnSelectEvolutionTarget(); PlayerLoop.Frames(2);
        ClickBagCard(25);
        Assert.True(evo.ConfrimEvolutionButton.isEnabled);
        evo.OnConfirmEvolution();
        Settle();
        Assert.Equal("Evolution materials are missing.", Popup.tipLabel.text);
        Assert.Equal(2, ServerCards(seeded).Count);
        Clean(errors);
    }

    // "addcard 9 9" typed into the console stores card 9 at its max level 5, shows "GET CARD 9" and opens the bag in sell mode.
    [Fact]
    public void AddCardCommand_SavesCardAndOpensSellBag()
    {
        Player seeded = Seed(new[] { 41 }, new int[0]);
        MainMenu mm = TestGame.ContinueToMainMenu(seeded);
        int errors = PlayerLoop.ExceptionCount;

        Program.Command("type " + Scenes.MainMenuPath + "/CommandInput/commandInput addcard 9 9");
        Settle();

        Assert.Equal("GET CARD 9", Popup.tipLabel.text);
        TeamCharacter stored = ServerCards(seeded).Find(c => c.CharacterId == 9);
        Assert.Equal(5, stored.Level);
        Assert.Equal(stored.GetLevelExp(5), stored.Exp);
        Assert.NotNull(GM.CurrentPlayer.MyCharacter.Find(c => c.Id == stored.Id));
        Assert.True(mm.screen[MainMenu.SCREEN_POCKETWINDOW].activeSelf);
        Assert.True(PocketUI.Instance.sellFooter.activeSelf);
        Assert.Equal("2/40", PocketUI.Instance.cardCountLabel.text);
        Clean(errors);
    }
}

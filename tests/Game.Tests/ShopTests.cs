// Shop (draws, real-money purchase, item shop, meal-time stamina): from the start through Splash's Continue into the shop, against the server stand-in.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so this constructor resets the Unity state before
    /// every test and no scene, singleton or stored player carries over from an earlier one.
    /// </summary>
    public ShopTests() { TestServer.ResetUnity(); }

    /// <summary>
    /// The singleton is read again on every use, so after BootAt starts the game a second time, Gm
    /// refers to whatever instance is current then.
    /// </summary>
    static GameManager Gm { get { return GameManager.GetInstance(); } }

    // Continue to the main menu and open the shop tab (the draw panel).
    static ShopMenu OpenShop(Player seeded, out MainMenu mm)
    {
        mm = TestGame.ContinueToMainMenu(seeded);
        TestGame.Click(Scenes.MainMenuPath + "/BottomLeftButtons/btnShop");   // the scene's shop button
        // C# lambdas cannot capture an out parameter, so the menu is copied into a local before
        // the wait condition reads it.
        MainMenu menu = mm;
        Assert.True(PlayerLoop.RunUntil(() => menu.screen[MainMenu.SCREEN_SHOP].activeSelf, 200), "shop not shown");
        // The fixed frames followed by the idle wait let the shop panel finish opening before the
        // caller reads its controls.
        PlayerLoop.Frames(35);
        PlayerLoop.WaitIdle();
        return mm.shopScreen;
    }

    // The scene's draw button of that name, clicked.
    static void Click(string button)
    {
        // Only buttons under DrawCard can be reached this way; the other shop tabs are opened by
        // calling ShopMenu methods directly.
        TestGame.Click(Scenes.MainMenuPath + "/ShopScreen/DrawCard/" + button);
        PlayerLoop.Frames(5);
        PlayerLoop.WaitIdle();
    }

    static void Settle(int frames = 60)
    {
        PlayerLoop.Frames(frames);
        PlayerLoop.WaitIdle();
    }

    /// <summary>
    /// The seeded player starts with two cards, as the later counts show, so each total below is
    /// two plus the cards drawn so far.
    /// </summary>
    [Fact]
    public void DrawButtonsDrawCardsChargePointsOrDiamondsAndShowTheResult()
    {
        Player seeded = TestGame.SeedPlayer(p => { p.FriendPoint = 120; p.Diamond = 700; }, 41, 25);
        ShopMenu shop = OpenShop(seeded, out MainMenu mm);
        int exceptions = PlayerLoop.ExceptionCount;

        Click("btnDrawCard1");   // 60 diamonds
        // The test waits for both the result panel and the header label, because the header
        // reaches 640 (700 minus 60) separately from the reveal.
        Assert.True(PlayerLoop.RunUntil(() => shop.heroControl[1].activeSelf && mm.header.diamondLabel.text == "640", 600), "no draw result");
        Assert.Equal(3, TestServer.Store.CardsOf(seeded.PlayerId).Count());
        Assert.Equal(3, Gm.CurrentPlayer.MyCharacter.Count);
        // TempCharacter holds the card just drawn, and it must already be in the player's local
        // list.
        Assert.Contains(Gm.CurrentPlayer.MyCharacter, c => c.Id == Gm.TempCharacter.Id);
        Assert.Equal(640, Gm.CurrentPlayer.Diamond);
        Assert.Equal(640, TestServer.Store.FindPlayer(seeded.PlayerId).Diamond);
        Settle(400);
        // OnToBack leaves the result view so the next draw button can be clicked.
        shop.OnToBack();

        Click("btnDrawCard0");   // 50 friend points
        // The friend-point draw is checked by the card count, 3 to 4, and costs 50 points, so 120
        // leaves 70.
        Assert.True(PlayerLoop.RunUntil(() => Gm.CurrentPlayer.MyCharacter.Count == 4, 600), "no friend-point draw");
        Assert.Equal("70", shop.friendPointLabel.text);
        Assert.Equal(70, TestServer.Store.FindPlayer(seeded.PlayerId).FriendPoint);
        Settle(400);
        shop.OnToBack();

        Click("btnDraw10Card1");   // ten for 560 diamonds
        // The ten-card reveal runs much longer, hence the 6000 limit; 640 minus 560 leaves the 80
        // shown in the header.
        Assert.True(PlayerLoop.RunUntil(() => shop.IsDisplayHeroOver && mm.header.diamondLabel.text == "80", 6000), "ten-card reveal did not end");
        Assert.Equal(DrawType.DiamondDraw10, Gm.CommonDrawType);
        // The count is 4 plus 10 drawn, which is 14, both on the server and locally.
        Assert.Equal(14, TestServer.Store.CardsOf(seeded.PlayerId).Count());
        Assert.Equal(14, Gm.CurrentPlayer.MyCharacter.Count);
        Assert.Equal(10, shop.chestSpawn.transform.childCount);
        Assert.Equal(80, TestServer.Store.FindPlayer(seeded.PlayerId).Diamond);
        // An equal exception count means nothing was logged as thrown during the three draws.
        Assert.Equal(exceptions, PlayerLoop.ExceptionCount);
    }

    [Fact]
    public void DrawsAreRefusedWithTooFewPointsOrDiamondsOrFewerThanTenFreeSlots()
    {
        // Each value sits just below what a draw needs: 40 is under 50 points, 59 is under 60
        // diamonds, and 2 cards plus 10 is 12, which exceeds the cap of 11.
        Player seeded = TestGame.SeedPlayer(p => { p.FriendPoint = 40; p.Diamond = 59; p.MaxCharacterCount = 11; }, 41, 25);
        ShopMenu shop = OpenShop(seeded, out MainMenu mm);

        Click("btnDrawCard0");
        Assert.Equal(LocalizationX.instance.Get("noFpT"), mm.messageBox.titleLabel.text);
        Click("btnDrawCard1");
        Assert.Equal(LocalizationX.instance.Get("noDiamondT"), mm.messageBox.titleLabel.text);
        Click("btnDraw10Card2");   // 2 cards + 10 > 11 slots
        Assert.Equal(LocalizationX.instance.Get("boxLess"), mm.messageBox.titleLabel.text);
        // The slot refusal is the only box here that offers a buy button.
        Assert.True(mm.messageBox.buyButton.activeSelf);

        // All three refusals happen before any charge, so the cards, diamonds, points and result
        // panel stay as seeded.
        Assert.Equal(2, TestServer.Store.CardsOf(seeded.PlayerId).Count());
        Assert.Equal(59, Gm.CurrentPlayer.Diamond);
        Assert.Equal(40, Gm.CurrentPlayer.FriendPoint);
        Assert.False(shop.heroControl[1].activeSelf);
    }

    [Fact]
    public void DiamondPurchaseGivesNothingUnpaidAndCreditsTheDiamondsOncePaid()
    {
        Player seeded = TestGame.SeedPlayer(p => p.Diamond = 100, 41, 25);
        ShopMenu shop = OpenShop(seeded, out MainMenu mm);
        int exceptions = PlayerLoop.ExceptionCount;
        shop.OnMasonry();
        Settle(5);
        ShopSystemUI ui = shop.GetComponent<ShopSystemUI>();
        int[] listed = ui.diamondGrid.GetComponentsInChildren<SellItemUI>().Select(s => s.sellid).OrderBy(i => i).ToArray();
        // The ids are sorted first, so only the set of diamond packs is checked, not their order
        // in the grid.
        Assert.Equal(new[] { 200001, 200002, 200003, 200004, 200005, 200006, 210001 }, listed);
        // The month card sits in its own row, apart from the diamond grid.
        Assert.Equal(201010, ui.timeRow1Script.monthItem.GetItem().internal_id);
        SellItemUI pack = ui.diamondGrid.GetComponentsInChildren<SellItemUI>().First(s => s.sellid == 200002);

        UICamera.Notify(pack.gameObject, "OnClick", null);   // the IAP stand-in answers unpaid
        Settle();
        // The start's `call` reaches the game's public methods only: the private order post is refused, also through the engine's messages.
        foreach (string c in new[] { "ShopSystemUI SaveBuyDiamondImpl", "ShopSystemUI SendMessage SaveBuyDiamondImpl", "ShopSystemUI Invoke SaveBuyDiamondImpl 0", "MainMenu BroadcastMessage SaveBuyDiamondImpl" })
            Assert.Throws<ArgumentException>(() => Program.Command("call " + c));
        // Each call form must throw ArgumentException, and the check below then confirms that none
        // of them recorded an order.
        Settle();
        Assert.DoesNotContain(TestServer.Store.Orders, o => o.PlayerId == seeded.PlayerId);
        Assert.Equal(100, Gm.CurrentPlayer.Diamond);
        // When the purchase is unpaid there is no order, the diamonds stay at 100 and no reward is
        // shown.
        Assert.Equal(0, mm.rewardDisplayUIScript.itemGrid.transform.childCount);

        // TestAnswerPaid is static, so it is reset in finally to stop a failed assert from leaking
        // a paid answer into other tests.
        anysdk.AnySDKIAP.TestAnswerPaid = true;
        try
        {
            UICamera.Notify(pack.gameObject, "OnClick", null);
            Settle();
        }
        finally { anysdk.AnySDKIAP.TestAnswerPaid = false; }
        // Assert.Single also proves that the earlier unpaid click left no order behind.
        ShoppingMsg order = Assert.Single(TestServer.Store.Orders, o => o.PlayerId == seeded.PlayerId);
        Assert.Equal(200002, order.InternalId);
        Assert.Equal(300, order.Diamond);
        // The seeded 100 plus the order's 300 gives 400, which appears both locally and in the
        // header.
        Assert.Equal(400, Gm.CurrentPlayer.Diamond);
        Assert.Equal("400", mm.header.diamondLabel.text);
        Assert.True(mm.rewardDisplayUIScript.itemGrid.transform.childCount > 0);
        Assert.Equal(exceptions, PlayerLoop.ExceptionCount);
    }

    [Fact]
    public void PaidMonthCardStartsTheCardAndASecondIsRefusedWhileItRuns()
    {
        // With no seed action the player keeps default values, and the assert at 151 shows that
        // default is 100 diamonds.
        Player seeded = TestGame.SeedPlayer(null, 41, 25);
        ShopMenu shop = OpenShop(seeded, out MainMenu mm);
        shop.OnMasonry();
        Settle(5);
        ShopSystemUI ui = shop.GetComponent<ShopSystemUI>();

        anysdk.AnySDKIAP.TestAnswerPaid = true;
        try
        {
            UICamera.Notify(ui.timeRow1Script.monthItem.gameObject, "OnClick", null);
            Settle();
            Assert.Equal(TaskCategory.Month1, Gm.CurrentPlayer.MonthTaskType);
            // The start date is compared by day only, against the game's server time.
            Assert.Equal(ServerTime.GetNewTime().Now.Date, Gm.CurrentPlayer.MonthCardStartDate.Date);
            Assert.Equal(TaskCategory.Month1, TestServer.Store.FindPlayer(seeded.PlayerId).MonthTaskType);
            Assert.Equal(100, Gm.CurrentPlayer.Diamond);   // a card gives no diamonds at once

            // A second paid click while the card runs must be stopped by the game before any order
            // is made, which the check for a single order confirms.
            UICamera.Notify(ui.timeRow1Script.monthItem.gameObject, "OnClick", null);
            Settle();
        }
        finally { anysdk.AnySDKIAP.TestAnswerPaid = false; }
        Assert.Equal("你的月卡还在有效期哦", TestGame.TipText());
        Assert.Single(TestServer.Store.Orders, o => o.PlayerId == seeded.PlayerId);
    }

    [Fact]
    public void ItemShopSpendsDiamondsOnStaminaAndUnlocksABook()
    {
        // The stored stamina after the potion, 25, means the potion added 20 to the seeded 5.
        Player seeded = TestGame.SeedPlayer(p => { p.Diamond = 600; p.CurrentStamina = 5; }, 41, 25);
        ShopMenu shop = OpenShop(seeded, out MainMenu mm);
        int exceptions = PlayerLoop.ExceptionCount;
        shop.OnIapTab();
        Settle(5);
        SellItemUI[] items = shop.inventoryUI.inventoryGrid.GetComponentsInChildren<SellItemUI>(true);
        // Passing true includes inactive children, so all thirteen ids, 100001 to 100013, are
        // counted even if some rows are hidden.
        Assert.Equal(Enumerable.Range(100001, 13), items.Select(s => s.sellid).OrderBy(i => i));

        UICamera.Notify(items.First(s => s.sellid == 100001).gameObject, "OnClick", null);   // stamina potion, 20 diamonds
        Settle(5);
        // The confirmation tip is formatted with the price, 20, and the item's display name.
        Assert.Equal(string.Format(LocalizationX.instance.Get("SHOP_ARE_YOU_SURE"), 20, IdStringTable.Instance.GetString("100001")), TestGame.TipText());
        TestGame.Tip().OnTipConfirm();
        Settle();
        Player stored = TestServer.Store.FindPlayer(seeded.PlayerId);
        Assert.Equal(25, stored.CurrentStamina);
        // 600 minus 20 is 580, on the server and in the header.
        Assert.Equal(580, stored.Diamond);
        Assert.Equal("580", mm.header.diamondLabel.text);
        // A child in the reward grid shows that a reward was displayed.
        Assert.True(mm.rewardDisplayUIScript.itemGrid.transform.childCount > 0);

        SellItemUI book = items.First(s => s.sellid == 100007);   // book 4, 500 diamonds
        UICamera.Notify(book.gameObject, "OnClick", null);
        Settle(5);
        TestGame.Tip().OnTipConfirm();
        Settle();
        Assert.True(BookShelf.Instance.IsBookUnlocked(4));
        Assert.Contains(TestServer.Store.BooksBought, b => b.PlayerId == seeded.PlayerId && b.BookId == 4);
        // The book costs 500, and 580 minus 500 leaves 80.
        Assert.Equal(80, Gm.CurrentPlayer.Diamond);
        Assert.Equal("80", mm.header.diamondLabel.text);
        // The test relies on stored being the live record held by the store, because it was
        // fetched before the book purchase and must still show the new total.
        Assert.Equal(80, stored.Diamond);
        Assert.False(book.gameObject.activeSelf);   // a bought book leaves the shop
        // `click row#n` counts the rows still shown.
        Transform grid = book.transform.parent;
        // Only active siblings with the book's name count as shown rows, so the hidden bought book
        // is not among them.
        GameObject[] shown = Enumerable.Range(0, grid.childCount).Select(i => grid.GetChild(i).gameObject).Where(g => g.name == book.name && g.activeInHierarchy).ToArray();
        // Path plus #n must return the nth shown row, counting from 1, in sibling order.
        Assert.Equal(shown, shown.Select((g, i) => PlayerLoop.FindByPath(PlayerLoop.Path(book.gameObject) + "#" + (i + 1))));
        Assert.Equal(exceptions, PlayerLoop.ExceptionCount);
    }

    [Fact]
    public void ItemShopRefusesWithTooFewDiamonds()
    {
        Player seeded = TestGame.SeedPlayer(p => p.Diamond = 15, 41, 25);
        ShopMenu shop = OpenShop(seeded, out MainMenu mm);
        shop.OnIapTab();
        Settle(5);
        SellItemUI bag = shop.inventoryUI.inventoryGrid.GetComponentsInChildren<SellItemUI>(true).First(s => s.sellid == 100003);

        UICamera.Notify(bag.gameObject, "OnClick", null);   // 50 diamonds
        Settle(5);
        // The game shows the need-diamonds tip with a price of 50 instead of the confirmation tip;
        // its name argument comes from string id 100005.
        Assert.Equal(string.Format(LocalizationX.instance.Get("NEED_DIAMOND_ITEM"), 50, IdStringTable.Instance.GetString("100005")), TestGame.TipText());
        TestGame.Tip().OnTipClose();
        Settle();
        // Closing the tip buys nothing: the character cap stays at 40 and the diamonds at 15.
        Assert.Equal(40, TestServer.Store.FindPlayer(seeded.PlayerId).MaxCharacterCount);
        Assert.Equal(15, TestServer.Store.FindPlayer(seeded.PlayerId).Diamond);
    }

    // The meal-time window is read from the server clock, which the boot loads from /values/0.
    static MainMenu BootAt(int hour, int minute, Player seeded)
    {
        // The host clock is saved and put back in finally, so it is changed only while the game
        // starts and later code sees the usual clock.
        Func<DateTime> clock = TestServer.Host.Clock;
        TestServer.Host.Clock = () => DateTime.Today.AddHours(hour).AddMinutes(minute);
        // Setting the last recovery time to the faked boot time means no stamina is regained
        // before the claim.
        TestServer.Store.FindPlayer(seeded.PlayerId).LastRecoverTime = TestServer.Host.Clock();   // no stamina regained before the test
        try { return TestGame.ContinueToMainMenu(seeded); }
        finally { TestServer.Host.Clock = clock; }
    }

    [Fact]
    public void FreeStaminaAtLunchTimeGivesFortyOncePerSlotAndDay()
    {
        // Took lunch yesterday: the flag starts again on the new server day.
        Player seeded = TestGame.SeedPlayer(p => { p.Stamina = 60; p.CurrentStamina = 5; p.ReceivePS = "1-0"; p.LoginTime = DateTime.Today.AddDays(-1).AddHours(12); }, 41, 25);
        // At 12:30 the claim falls in the lunch window; the seeded login was yesterday at noon, so
        // the new server day applies.
        MainMenu mm = BootAt(12, 30, seeded);
        int exceptions = PlayerLoop.ExceptionCount;
        ShowStageShortcutUI shortcuts = mm.screen[MainMenu.SCREEN_TEAM].GetComponent<ShowStageShortcutUI>();

        shortcuts.OnPhysicalButtonClicked();
        Settle(5);
        // 5 plus 40 gives 45.
        Assert.Equal(45, Gm.CurrentPlayer.CurrentStamina);
        Assert.Equal(45, TestServer.Store.FindPlayer(seeded.PlayerId).CurrentStamina);
        // After the claim the stored flag still reads the same text as seeded, so the claim is
        // checked by stamina and tip instead.
        Assert.Equal("1-0", TestServer.Store.FindPlayer(seeded.PlayerId).ReceivePS);
        Assert.Equal("你已经成功领取40点体力!", TestGame.TipText());
        TestGame.Tip().OnTipConfirm();

        // A second click in the same window must be refused and must leave the stamina at 45.
        shortcuts.OnPhysicalButtonClicked();
        Settle(5);
        Assert.Equal("你已经领取过体力!", TestGame.TipText());
        Assert.Equal(45, TestServer.Store.FindPlayer(seeded.PlayerId).CurrentStamina);
        Assert.Equal(exceptions, PlayerLoop.ExceptionCount);

        // A new start the same day keeps it.
        BootAt(13, 0, seeded).screen[MainMenu.SCREEN_TEAM].GetComponent<ShowStageShortcutUI>().OnPhysicalButtonClicked();
        Settle(5);
        Assert.Equal("你已经领取过体力!", TestGame.TipText());
        Assert.Equal(45, Gm.CurrentPlayer.CurrentStamina);
    }

    [Fact]
    public void FreeStaminaOutsideMealTimesIsRefused()
    {
        Player seeded = TestGame.SeedPlayer(p => { p.Stamina = 60; p.CurrentStamina = 5; }, 41, 25);
        // At 16:00 the game is outside the meal windows, so the claim shows the refusal tip and
        // the stamina stays at 5 both locally and on the server.
        MainMenu mm = BootAt(16, 0, seeded);

        mm.screen[MainMenu.SCREEN_TEAM].GetComponent<ShowStageShortcutUI>().OnPhysicalButtonClicked();
        Settle(5);
        Assert.Equal(LocalizationX.instance.Get("RECEIVE_PHYSICAL_STRENGH"), TestGame.TipText());
        Assert.Equal(5, TestServer.Store.FindPlayer(seeded.PlayerId).CurrentStamina);
        Assert.Equal(5, Gm.CurrentPlayer.CurrentStamina);
    }
}

/*
 * Tests the city-building part of the game through its real components. Each test first puts
 * buildings, missions and currency into FSSave. It then calls Open, which builds the GUI, builder,
 * lots, camera, court and mission manager in a fixed start order and loads the city from the save.
 * After that it sends the messages a player's clicks and hovers would send, and checks labels,
 * coins, cash, mission state and the save. Seed and NewMission must run before Open, because Open
 * saves the data and the city reads it back from the save. Most tests end by calling FSSave.Load
 * and asserting again, so a change must also be saved, not only shown. Every test also requires
 * EngineHost.Errors to stay empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// City building (issue 6) through the game's own code: the builder menu and the lots,
/// construction, collecting, rushing, repairing, upgrading, demolishing, rotating, entering a
/// court, the world menu, the currency strip and the builder's "new" tags. Each test builds the
/// city as the CoreGameplay, GUI, Missions and environment scenes hold it and then does the city
/// part of the environment load (Manager_Game.OnLevelWasLoaded) as the host.
/// </summary>
public class CityTests : GameTest
{
	/// <summary>
	/// Each id is used three ways: as Placement.cellID, as the placementID of seeded buildings, and
	/// as the key for FSSave.GetBuilding. Open places lot id at x = id * 20, so the lots sit at 220
	/// and 240.
	/// </summary>
	const int Lot1 = 11, Lot2 = 12;
	// The saved ids of the buildings named BURGERS and ARCADE: the same in every run, so a save loads again.
	const int Burgers = -1907943801, Arcade = 876432359;

	/// <summary>
	/// Objects made under it stay inactive with it, so the building prefabs, the construction sign
	/// and the button template never wake up in the scene.
	/// </summary>
	GameObject assets;	// inactive holder: what Unity keeps as prefabs, outside the scene
	/// <summary>
	/// Holds only the "burgers" sprite name, which matches the lower-cased name of the BURGERS
	/// prefab.
	/// </summary>
	UIAtlas atlas;
	Builder builder;
	GameCam cam;
	/// <summary>
	/// The scene's court building. It has no save entry and needs level 1.
	/// </summary>
	BuildingLoad court;
	MenuWorld world;
	MenuBuilder menu;
	BuildingInfo info;
	BuildingPopup popup;
	BuildingUpgrade upgrade;
	DialogBox dialog;
	StatStrip strip;
	/// <summary>
	/// One tab for each BuildingCategory value, filled by BuildGui, so tests can click a category
	/// or read its new tag.
	/// </summary>
	readonly Dictionary<Building.BuildingCategory, StoreCategory> tabs = new Dictionary<Building.BuildingCategory, StoreCategory>();
	/// <summary>
	/// Filled by Open. BuildingOn looks up a lot's building through it.
	/// </summary>
	readonly Dictionary<int, Placement> lots = new Dictionary<int, Placement>();

	/// <summary>
	/// xUnit makes a new instance for each test, so every test starts from a fresh FSData.
	/// </summary>
	public CityTests()
	{
		FSSave.Data = new FSData();
		FSSave.Data.account.name = "COACH K";
		// The expected numbers below are worked from these values: 3 + 5 fans after a build, 1000
		// - 100 = 900 coins after buying BURGERS, 1000 + 30 after a collect, 20 - 2 = 18 cash
		// after a rush.
		FSSave.GetCoach().fans = 3;
		FSSave.GetCoach().coins = 1000;
		FSSave.GetCoach().cash = 20;
	}

	// ---------------------------------------------------------------- jobs

	[Fact]
	public void BuyABuildingFromTheBuilderMenuAndPlaceItOnALot()
	{
		Open();
		// Only Lot1 is allowed, so the later click on Lot2 must leave that lot free, with its
		// collider still enabled.
		builder.PlacementsLocked = true;
		builder.availablePlacements = new int[] { Lot1 };
		Send(world, "PressedBuild");
		Frames(1);
		Assert.True(menu.gameObject.activeSelf);
		Assert.False(world.gameObject.activeSelf);

		// The tab's UISendIntMessageOnClick sends OnCategoryPressed with the category number to
		// the builder menu. The test calls it directly.
		Send(tabs[Building.BuildingCategory.FOOD_DRINK], "OnClick");
		Frames(1);
		Assert.Equal("FOOD DRINK", menu.subMenuTitle.text);
		BuildingButton button = PanelOf("BURGERS");
		// "100" comes from BURGERS' buildingCost. "2 HOURS" comes from its collectionInterval of
		// 2. The lock overlay is off because the prefab is unlocked.
		Assert.Equal("100", button.costLabel.text);
		Assert.Equal("2 HOURS", button.payoutTimeLabel.text);
		Assert.True(button.coinSprite.gameObject.activeSelf);
		Assert.False(button.lockedOverlay.enabled);

		Send(button.button.transform, "OnClick");
		Assert.Equal("DO YOU WANT TO BUY BURGERS?", menu.confirmationMenu.GetComponent<CourtPartConfirm>().confirmLabel.text);
		// Confirming the purchase hands the building to placement. It is paid for and saved only
		// once a lot is confirmed.
		Send(menu, "BuyConfirm");
		Frames(1);
		Send(lots[Lot1], "OnClick");
		Assert.Equal("Are you sure you want to build this building here?", dialog.textLabel.text);
		// This click comes while the build dialog for Lot1 is open. Lot2 must not be taken.
		Send(lots[Lot2], "OnClick");	// a lot the locked placements refuse
		PressDialogButton(0);
		Frames(2);

		// 1000 - 100 for BURGERS, paid in coins.
		Assert.Equal(900, FSSave.GetCoach().GetCoins());
		Building placed = BuildingOn(Lot1);
		Assert.Equal(Building.BuildingState.CONSTRUCTION, placed.buildingState);
		Assert.NotNull(placed.constructionInstance);
		// An occupied lot's collider is switched off, so the lot can't be clicked again.
		Assert.False(lots[Lot1].GetComponent<Collider>().enabled);
		Assert.True(lots[Lot2].GetComponent<Collider>().enabled);
		Assert.True(info.gameObject.activeSelf);
		Assert.Equal("CONSTRUCTION TIME:", info.counterTitle.text);
		Assert.Empty(EngineHost.Errors);

		// Reads the save back, to show the placement and the payment were written and not only
		// applied in memory.
		FSSave.Load();
		FSBuilding saved = FSSave.GetBuilding(Lot1);
		Assert.Equal(Burgers, saved.buildingID);
		Assert.Equal((int)Building.BuildingState.CONSTRUCTION, saved.buildingState);
		Assert.Equal(900, FSSave.GetCoach().GetCoins());
	}

	[Fact]
	public void ConstructionFinishesOnItsTimer()
	{
		// The build takes 1 hour (buildLength) and started 2 hours ago, so it is already over when
		// the city loads.
		Seed(Burgers, Lot1, Building.BuildingState.CONSTRUCTION, 2, 2);	// a 1 hour build, started 2 hours ago
		// This second entry on Lot1 must be dropped. The asserts below find BURGERS, not ARCADE,
		// on Lot1.
		Seed(Arcade, Lot1, Building.BuildingState.DEFAULT, 5, 0);	// a second entry on the same lot is dropped
		Seed(Arcade, Lot2, Building.BuildingState.DEFAULT, 5, 0);
		Mission_CityBuild built = NewMission<Mission_CityBuild>(101, true);
		built.threshold = new int[] { 1 };
		// With an empty types list, the mission counts buildings of any type. One finished
		// building reaches the threshold of 1.
		built.types = new Building.BuildingType[0];
		// Completing this mission pays 7 coins, so coins go to 1000 + 7.
		built.reward_Coin = 7;
		Mission_LocationBuild onLot = NewMission<Mission_LocationBuild>(102, true);
		onLot.lots = new int[] { Lot1 };
		onLot.threshold = 1;
		onLot.type = Building.BuildingType.NONE;
		Open();

		Building b = BuildingOn(Lot1);
		Assert.Equal(Building.BuildingState.DEFAULT, b.buildingState);
		Assert.True(b.transform.Find("Model").GetComponent<MeshRenderer>().enabled);
		Assert.False(b.transform.Find("Glow").GetComponent<MeshRenderer>().enabled);
		Assert.False(b.GetComponentInChildren<LotHighlightColorShift>().enabled);
		// Uses Unity's == rather than Assert.Null: a destroyed Unity object only compares equal to
		// null through that operator, while the C# reference itself remains.
		Assert.True(b.constructionInstance == null);
		// The 3 starting fans plus the prefab's fanBoost of 5.
		Assert.Equal(3 + 5, FSSave.GetCoach().GetFans());
		Assert.True(built.isComplete);
		Assert.True(onLot.isComplete);
		Assert.Equal(1000 + 7, FSSave.GetCoach().GetCoins());
		Assert.Empty(EngineHost.Errors);

		FSSave.Load();
		Assert.Equal((int)Building.BuildingState.DEFAULT, FSSave.GetBuilding(Lot1).buildingState);
		Assert.Equal(Burgers, FSSave.GetBuilding(Lot1).buildingID);
		Assert.NotNull(BuildingOn(Lot2));
		Assert.True(FSSave.GetMission(101).completed);
		Assert.Equal(8, FSSave.GetCoach().GetFans());
	}

	[Fact]
	public void CollectABuildingsRevenueWhenItIsDue()
	{
		// Collected 3 hours ago with a 2-hour interval, so revenue is due and the coin shows on
		// load.
		Seed(Burgers, Lot1, Building.BuildingState.DEFAULT, 5, 3);	// collects every 2 hours
		Mission_Harvest harvest = NewMission<Mission_Harvest>(103, true);
		// coinBased with a threshold of 30: one collect of the prefab's revenue of 30 is enough.
		harvest.threshold = 30;
		harvest.coinBased = true;
		Open();
		Building b = BuildingOn(Lot1);
		Assert.True(b.coin.activeSelf);

		Send(b, "OnClick");
		Frames(1);

		// 1000 + 30.
		Assert.Equal(1030, FSSave.GetCoach().GetCoins());
		Assert.False(b.coin.activeSelf);
		Assert.True(harvest.isComplete);
		Assert.False(info.gameObject.activeSelf);
		Assert.Empty(EngineHost.Errors);
		FSSave.Load();
		Assert.Equal(1030, FSSave.GetCoach().GetCoins());
		// Collecting resets collectedAt to the present, allowing a minute either way for the
		// test's run time.
		Assert.InRange((DateTime.UtcNow - FSUtility.ConvertToUTCTime(FSSave.GetBuilding(Lot1).collectedAt)).TotalMinutes, -1, 1);
	}

	[Fact]
	public void RushABuildingWithCashThroughTheInfoPanel()
	{
		// Built just now, so the full hour of buildLength is left. Per the asserts, the rush price
		// is 2 cash.
		Seed(Burgers, Lot1, Building.BuildingState.CONSTRUCTION, 0, 0);	// an hour left: rush costs 2
		Open();
		// Set after Open, so the city loads with 20 cash but the info panel sees 1, which is below
		// the price of 2.
		FSSave.GetCoach().cash = 1;
		Building b = BuildingOn(Lot1);
		Send(b, "OnClick");
		Frames(1);
		Assert.Equal("2", info.rushCostValue.text);
		Assert.Equal("CAN'T RUSH", info.rushTitle.text);
		Send(info, "HitRush");
		Assert.Equal("Sorry, but you don't have enough cash to rush that building.", dialog.textLabel.text);
		PressDialogButton(0);

		FSSave.GetCoach().cash = 20;
		// One frame lets the panel refresh its title now that 20 cash covers the price.
		Frames(1);
		Assert.Equal("COST TO RUSH", info.rushTitle.text);
		Send(info, "HitRush");
		Assert.Equal("Rushing this building will cost 2 cash. Do you want to continue?", dialog.textLabel.text);
		PressDialogButton(0);
		Frames(1);

		// 20 - 2.
		Assert.Equal(18, FSSave.GetCoach().GetCash());
		Assert.Equal(Building.BuildingState.DEFAULT, b.buildingState);
		Assert.Empty(EngineHost.Errors);
		FSSave.Load();
		Assert.Equal(18, FSSave.GetCoach().GetCash());
		Assert.Equal((int)Building.BuildingState.DEFAULT, FSSave.GetBuilding(Lot1).buildingState);
	}

	[Fact]
	public void RepairADamagedBuildingAndUpgradeAnother()
	{
		Seed(Burgers, Lot1, Building.BuildingState.DISREPAIR, 5, 0);
		Seed(Burgers, Lot2, Building.BuildingState.DEFAULT, 5, 0);
		// Matches the prefab's upgradeUnlock of 300, so completing mission 300 makes the upgrade
		// available.
		FSSave.AddMission(new FSMission { missionID = 300, completed = true, progress = new object[0] });	// unlocks the upgrade
		Mission_Repair repaired = NewMission<Mission_Repair>(104, true);
		repaired.threshold = new int[] { 1 };
		repaired.types = new Building.BuildingType[0];
		Mission_Upgrade upgraded = NewMission<Mission_Upgrade>(105, true);
		upgraded.threshold = new int[] { 1 };
		upgraded.types = new Building.BuildingType[0];
		Open();

		Send(BuildingOn(Lot1), "OnClick");
		Frames(1);
		Assert.Equal("REPAIR", info.repairButton.GetComponentInChildren<UILabel>().text);
		Assert.True(info.repairButton.GetComponent<Collider>().enabled);
		Send(info, "OnRepairPress");
		Assert.Equal("Do you want to repair this building?", dialog.textLabel.text);
		PressDialogButton(0);
		Assert.Equal(Building.BuildingState.DEFAULT, BuildingOn(Lot1).buildingState);
		Assert.True(repaired.isComplete);
		Send(info, "PressedCancel");
		// Lets 1.6 seconds of engine time pass after closing the panel, before the next building
		// is clicked.
		EngineHost.Run(1.6f);

		Send(BuildingOn(Lot2), "OnClick");
		Frames(1);
		Assert.Equal("UPGRADE", info.repairButton.GetComponentInChildren<UILabel>().text);
		Send(info, "OnRepairPress");
		Assert.True(upgrade.gameObject.activeSelf);
		Assert.Equal("UPGRADE BURGERS?", upgrade.menuTitle.text);
		// "40" is upgradeCost[0], the first level's price. "30" is the current revenue.
		Assert.Equal("40", upgrade.upgradeCost.text);
		Assert.Equal("30", upgrade.currentPayout.text);
		Assert.Equal("37", upgrade.newPayout.text);
		Send(upgrade, "RepairConfirmed");

		Assert.False(upgrade.gameObject.activeSelf);
		Assert.Equal(Building.BuildingState.UPGRADE_LEVEL0, BuildingOn(Lot2).buildingState);
		// 1000 - 40 for the first upgrade.
		Assert.Equal(960, FSSave.GetCoach().GetCoins());
		Assert.True(upgraded.isComplete);
		// A scene building with no save entry must still take damage without errors.
		court.Damage();	// a building of the scene, with no save entry
		Assert.Equal(Building.BuildingState.DISREPAIR, court.buildingState);
		Assert.Empty(EngineHost.Errors);
		FSSave.Load();
		Assert.Equal((int)Building.BuildingState.DEFAULT, FSSave.GetBuilding(Lot1).buildingState);
		Assert.Equal((int)Building.BuildingState.UPGRADE_LEVEL0, FSSave.GetBuilding(Lot2).buildingState);
		Assert.Equal(960, FSSave.GetCoach().GetCoins());
	}

	[Fact]
	public void DemolishABuildingFreesItsLotForGood()
	{
		Seed(Burgers, Lot1, Building.BuildingState.DEFAULT, 5, 0);
		FSSave.AddMission(new FSMission { missionID = 8, completed = true, progress = new object[0] });	// unlocks demolishing
		Mission_Demolish demolished = NewMission<Mission_Demolish>(106, true);
		// The threshold is 2 and one building is demolished, so the mission is not completed. The
		// test checks only that its saved progress reads 1.
		demolished.threshold = new int[] { 2 };
		demolished.types = new Building.BuildingType[0];
		Open();
		Building b = BuildingOn(Lot1);
		Assert.False(lots[Lot1].GetComponent<Collider>().enabled);

		Send(b, "OnClick");
		Frames(1);
		Assert.True(info.destroyButton.GetComponent<Collider>().enabled);
		Send(info, "OnDestroyPress");
		Assert.Equal("Are you sure you want to demolish this building?", dialog.textLabel.text);
		PressDialogButton(0);
		Frames(1);

		// Unity's == detects the destroyed building, as with constructionInstance above.
		Assert.True(b == null);
		// The lot's collider is on again, so the lot can be built on.
		Assert.True(lots[Lot1].GetComponent<Collider>().enabled);
		Assert.Null(FSSave.GetBuilding(Lot1));
		Assert.Equal(1, (int)FSSave.GetMission(106).progress[0]);
		Assert.Empty(EngineHost.Errors);
		FSSave.Load();
		Assert.Null(FSSave.GetBuilding(Lot1));
	}

	[Fact]
	public void RotateABuildingThenEnterACourt()
	{
		Seed(Burgers, Lot1, Building.BuildingState.DEFAULT, 5, 0);
		// Meets the court's levelRequired of 1, so HitEnter may load the court.
		FSSave.SetLevelReached(1);
		Open();
		Building b = BuildingOn(Lot1);

		Send(b, "OnClick");
		Frames(1);
		// Right, right, left leaves one net turn: 90 degrees on y, saved as rotationUnits 1.
		Send(info, "OnRightPressed");
		Send(info, "OnRightPressed");
		Send(info, "OnLeftPressed");
		// The last argument is the decimal precision of the comparison.
		Assert.Equal(90f, b.transform.localRotation.eulerAngles.y, 3);
		Send(info, "PressedCancel");
		EngineHost.Run(1.6f);

		// Clicking the court, a BuildingLoad, shows its court controls in the info panel. HitEnter
		// loads LoadSceneName, which is registered in Open.
		Send(court, "OnClick");
		Frames(1);
		Assert.True(info.gameObject.activeSelf);
		Assert.True(info.courtLoadControls.activeSelf);
		Assert.Equal("PRESS BUILDING AGAIN TO ENTER COURT", info.counterTitle.text);
		Send(info, "HitEnter");
		Frames(2);
		Assert.Equal("Court_HS", Application.loadedLevelName);
		Assert.Empty(EngineHost.Errors);
		FSSave.Load();
		Assert.Equal(1, FSSave.GetBuilding(Lot1).rotationUnits);
	}

	[Fact]
	public void WorldMenuOpensItsMenusMovesTheCameraAndCountsMissions()
	{
		NewMission<Mission_Harvest>(107, true).threshold = 99;
		NewMission<Mission_Harvest>(108, true).threshold = 99;
		// Inactive, so it is not counted. The badge must read "2" for the two active missions.
		NewMission<Mission_Harvest>(109, false).threshold = 99;
		Open();
		Assert.True(world.messageNumberIndicator.activeSelf);
		Assert.Equal("2", world.messageNumberLabel.text);

		// Setting the slider moves the camera from its start of height 120 at a 45 degree pitch.
		// The test expects height 140 and pitch 40.05 at the middle of the slider.
		world.worldCamslider.sliderValue = 0.5f;
		Assert.Equal(140f, cam.transform.localPosition.y, 3);
		Assert.Equal(40.05f, cam.transform.rotation.eulerAngles.x, 2);

		Send(world, "PressedBuild");
		Frames(1);
		Assert.True(menu.gameObject.activeSelf);
		Assert.Equal("BUILDING CATEGORIES", menu.subMenuTitle.text);
		Assert.False(world.gameObject.activeSelf);
		Send(menu, "PressedBack");
		Assert.False(menu.gameObject.activeSelf);
		Assert.True(world.gameObject.activeSelf);
		// Going back from the builder menu must restore the world menu's state to having no
		// sub-menu open.
		Assert.Equal(MenuWorld.subMenus.subNone, world.State);

		Send(world, "PressedMainMenu");
		Assert.True(dialog.gameObject.activeSelf);
		Assert.Equal("Are you sure you want to return to the main menu?", dialog.textLabel.text);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void CurrencyStripShowsTheSaveAndFollowsChanges()
	{
		// Revenue is due, as in the collect test. Hovering over it is expected to add the 30 coins
		// to the strip.
		Seed(Burgers, Lot1, Building.BuildingState.DEFAULT, 5, 3);
		Open();
		Assert.Equal("COACH K", strip.playerName.text);
		Assert.Equal(new[] { "3", "1000", "20" }, StripTexts());

		Send(BuildingOn(Lot1), "OnHover", true);
		// values[1] is the coin label. It turns green while the amount changes and is white again
		// after 2.5 seconds.
		Assert.Equal(Color.green, strip.values[1].GetComponent<UILabel>().color);
		EngineHost.Run(2.5f);
		Assert.Equal(new[] { "3", "1030", "20" }, StripTexts());
		Assert.Equal(Color.white, strip.values[1].GetComponent<UILabel>().color);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void BuilderCategoriesTagUnseenBuildingsAsNew()
	{
		// Only ARCADE is marked seen. BURGERS is not, and ZOO's category is locked.
		FSSave.Data.seenBuildings.Add(Arcade);
		Open();
		Send(world, "PressedBuild");
		Frames(1);

		Assert.True(tabs[Building.BuildingCategory.FOOD_DRINK].newTag.activeSelf);	// BURGERS not seen yet
		Assert.False(tabs[Building.BuildingCategory.ENTERTAINMENT].newTag.activeSelf);	// ARCADE seen
		Assert.False(tabs[Building.BuildingCategory.PARKS_REC].newTag.activeSelf);	// locked category

		// listing a category's buildings marks them seen and saves it: back at the categories its tag is off
		Send(tabs[Building.BuildingCategory.FOOD_DRINK], "OnClick");
		Send(menu, "PressedBack");
		Assert.False(tabs[Building.BuildingCategory.FOOD_DRINK].newTag.activeSelf);
		// The seen list is read from the saved data, not from FSSave.Data, so this checks that it
		// was written.
		Assert.True(SavedData().seenBuildings.Contains(Burgers));
		Assert.Empty(EngineHost.Errors);
	}

	// ---------------------------------------------------------------- rules and mended faults

	[Fact]
	public void HoverPopupRushSpendsTheCash()
	{
		// An hour of construction is left, so the rush costs 2 cash, as in the info panel test.
		Seed(Burgers, Lot1, Building.BuildingState.CONSTRUCTION, 0, 0);
		Open();
		Building b = BuildingOn(Lot1);

		Send(b, "OnHover", true);
		Frames(1);
		Assert.True(popup.gameObject.activeSelf);
		Assert.Equal("CONSTRUCTED IN:", popup.counterTitle.text);
		// Rushing from the hover popup has no confirmation dialog. The cash must be spent at once.
		Send(popup, "HitRush");

		Assert.Equal(18, FSSave.GetCoach().GetCash());
		Assert.Equal(Building.BuildingState.DEFAULT, b.buildingState);
		Assert.Empty(EngineHost.Errors);
		FSSave.Load();
		Assert.Equal(18, FSSave.GetCoach().GetCash());
	}

	[Theory]
	[InlineData(Building.Currency.COINS)]
	[InlineData(Building.Currency.CASH)]
	public void BuildPriceIsTakenInTheBuildingsCurrency(int currency)
	{
		// Coins case: BURGERS at 100 coins with 99 held. Cash case: ARCADE at 5 cash with 4 held.
		// Either way the player is one short.
		bool coins = currency == Building.Currency.COINS;
		Building.BuildingCategory category = coins ? Building.BuildingCategory.FOOD_DRINK : Building.BuildingCategory.ENTERTAINMENT;
		FSSave.GetCoach().coins = coins ? 99 : 1000;	// BURGERS costs 100 coins, ARCADE 5 cash
		FSSave.GetCoach().cash = coins ? 20 : 4;
		Open();
		Send(world, "PressedBuild");
		Frames(1);
		Send(tabs[category], "OnClick");
		Frames(1);
		BuildingButton button = PanelOf(coins ? "BURGERS" : "ARCADE");

		Send(button.button.transform, "OnClick");
		// A refused purchase must not start placing a building.
		Assert.Null(builder.ActiveBuilding);
		Assert.StartsWith("Sorry, but you don't have enough " + (coins ? "coins" : "cash") + " to build", dialog.textLabel.text);
		PressDialogButton(0);

		// Adding one to both currencies makes the price affordable.
		FSSave.GetCoach().coins += 1;
		FSSave.GetCoach().cash += 1;
		Send(button.button.transform, "OnClick");
		Send(menu, "BuyConfirm");
		Frames(1);
		Send(lots[Lot2], "OnClick");
		PressDialogButton(0);

		Frames(1);
		// Coins case: 100 - 100 = 0 coins, cash 20 + 1 = 21. Cash case: coins 1000 + 1 = 1001,
		// cash 5 - 5 = 0.
		Assert.Equal(coins ? 0 : 1001, FSSave.GetCoach().GetCoins());
		Assert.Equal(coins ? 21 : 0, FSSave.GetCoach().GetCash());
		Assert.NotNull(FSSave.GetBuilding(Lot2));
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void RevenueIsCollectedOnlyWhenDue()
	{
		// Collected at load time with a 2-hour interval, so the popup counts down from just under
		// two hours, "1:59:...", and no coin shows.
		Seed(Burgers, Lot1, Building.BuildingState.DEFAULT, 5, 0);	// collected just now, due in 2 hours
		Open();
		Building b = BuildingOn(Lot1);
		Assert.False(b.coin.activeSelf);

		Send(b, "OnHover", true);
		Frames(1);
		Assert.Equal("COLLECT IN:", popup.counterTitle.text);
		Assert.StartsWith("1:59:", popup.counter.text);
		Send(b, "OnHover", false);
		Send(b, "OnClick");
		Frames(1);

		// No coins were added: a click on a building that is not due opens the info panel instead.
		Assert.Equal(1000, FSSave.GetCoach().GetCoins());
		Assert.True(info.gameObject.activeSelf);	// the click zooms in instead
		Assert.Equal("COLLECT [FFD700]30 COINS[-] IN:", info.counterTitle.text);
		Assert.Equal("01", info.counterHours.text);
		Assert.Empty(EngineHost.Errors);
	}

	[Theory]
	[InlineData(0)]
	[InlineData(1)]
	public void CourtBuildingsOpenOnlyFromTheirLevel(int levelReached)
	{
		FSSave.SetLevelReached(levelReached);	// the court asks for level 1
		Open();

		// The first click selects the court. The second, two frames later, tries to enter it, and
		// is refused below level 1.
		Send(court, "OnClick");
		Frames(1);
		Send(court, "OnClick");
		Frames(2);

		if (levelReached < 1) {
			Assert.Equal("Sorry you haven't unlocked this level yet. Check your messages and keep completing your Staffs' missions. Your staff knows best! Keep going you will get their soon!", dialog.textLabel.text);
			Assert.NotEqual("Court_HS", Application.loadedLevelName);
		} else {
			Assert.Equal("Court_HS", Application.loadedLevelName);
		}
		Assert.Empty(EngineHost.Errors);
	}

	// ---------------------------------------------------------------- the city

	/// <summary>A building in the save before the city loads; times are hours before now.</summary>
	static void Seed(int id, int lot, Building.BuildingState state, double builtAgo, double collectedAgo)
	{
		// builtAt and collectedAt are UTC times, this many hours before now.
		FSBuilding b = new FSBuilding();
		b.buildingID = id;
		b.placementID = lot;
		b.buildingState = (int)state;
		b.builtAt = DateTime.UtcNow.AddHours(-builtAgo);
		b.collectedAt = DateTime.UtcNow.AddHours(-collectedAgo);
		// Added to FSSave.Data in memory. Open's FSSave.Save writes it before the city loads.
		FSSave.NewBuilding(b);
	}

	/// <summary>A mission of the Missions scene, for every environment, unlocking nothing.</summary>
	static T NewMission<T>(int id, bool active) where T : Mission
	{
		// Made directly in the scene. Manager_Mission's own arrays start empty in Open.
		T m = Make<T>("Mission " + id);
		m.missionID = id;
		m.isActive = active;
		m.isVisible = active;
		// Empty unlock and visibility lists, so completing a test mission changes no other mission
		// or building.
		m.unlock_Mission = new Mission[0];
		m.makeVisible_Mission = new Mission[0];
		m.unlock_Buidling = new Building[0];
		m.makeVisible_Building = new Building[0];
		return m;
	}

	/// <summary>
	/// Builds the scenes and loads the environment: Street, whose scene is "HighSchool". The game
	/// manager's own start-up (loading the GUI and Missions scenes, waiting for every manager) is
	/// the start-up tests' part; here it stays off and the test does what its OnLevelWasLoaded
	/// does for the city.
	/// </summary>
	void Open()
	{
		// Writes the constructor's and the test's seeded data, which the FSSave.Load further down
		// reads back for the city.
		FSSave.Save();
		// Registers the court scene with an empty builder, so loading it succeeds and
		// Application.loadedLevelName reports it.
		EngineHost.RegisterScene("Court_HS", delegate { });
		// Tells the code under test that the city environment is running.
		Manager_Game.CurrentGameMode = Manager_Game.GameMode.ENVIRONMENT;
		Make<Manager_Game>("Manager_Game").enabled = false;

		assets = new GameObject("Prefabs");
		assets.SetActive(false);
		atlas = Child<UIAtlas>(assets, "Atlas");
		// Only the BURGERS sprite name is in the atlas.
		atlas.spriteList.Add("burgers");
		GameObject sign = Obj(assets, "Construction");
		sign.AddComponent<Animation>();
		sign.AddComponent<Construction>();

		// Start order as the scenes give it: the GUI's menus start before Manager_UI hides them
		// (MenuWorld finds the builder menu while it is shown); the court menu, looked at but not
		// used here, is hidden before its start; the city starts after the elements are registered.
		BuildGui();
		Make<Manager_UI>("Manager_UI");
		Make<MenuCourt>("MenuCourt");
		Make<MenuChallenge_Select>("MenuChallenge_Select");

		builder = Make<Builder>("Builder");
		// The builder object carries the camera-movement component the builder works with.
		builder.gameObject.AddComponent<builderCam>().maxSpeedDist = 1f;
		builder.availableBuildings = new GameObject[] {
			Prefab("BURGERS", Building.BuildingType.BURGERS, Building.BuildingCategory.FOOD_DRINK, 100, Building.Currency.COINS, true),
			Prefab("ARCADE", Building.BuildingType.ARCADE, Building.BuildingCategory.ENTERTAINMENT, 5, Building.Currency.CASH, true),
			Prefab("ZOO", Building.BuildingType.ZOO, Building.BuildingCategory.PARKS_REC, 500, Building.Currency.COINS, false),
		};
		builder.constructionPrefab = sign;
		builder.coinCollectPrefab = Obj(assets, "CoinBurst");
		// Starts empty. A test can set its own allowed lots after Open.
		builder.availablePlacements = new int[0];
		Manager_Game.builder = builder;

		foreach (int id in new[] { Lot1, Lot2 }) {
			Placement lot = Make<Placement>("Lot " + id);
			lot.cellID = id;
			lot.gameObject.AddComponent<BoxCollider>();
			lot.transform.position = new Vector3(id * 20f, 0f, 0f);
			lots[id] = lot;
		}

		cam = Make<GameCam>("Main Camera");
		cam.tag = "MainCamera";
		cam.gameObject.AddComponent<Camera>();
		cam.gameObject.AddComponent<BlendPointController>();
		// Start pose for the camera: height 120, pitched 45 degrees. The slider test measures its
		// move from here.
		cam.transform.position = new Vector3(0f, 120f, 0f);
		cam.transform.rotation = Quaternion.Euler(45f, 0f, 0f);

		court = Make<BuildingLoad>("Court");
		court.gameObject.AddComponent<BoxCollider>();
		court.transform.position = new Vector3(0f, 0f, 60f);
		Fill(court, "COURT", Building.BuildingType.MISC, Building.BuildingCategory.COMMUNITY);
		// Referenced by the level tests: level 0 is refused and level 1 enters.
		court.levelRequired = 1;
		court.LoadSceneName = "Court_HS";
		AddParts(court);

		Manager_Mission missions = Make<Manager_Mission>("Manager_Mission");	// arrays as Unity serializes them
		missions.activeMissions = new Mission[0];
		missions.visibleMissions = new Mission[0];
		missions.currentEnvironmentMissions = new Mission[0];
		// One frame runs the Awake and Start of everything made so far, before the save is loaded.
		Frames(1);

		Manager_Game.gameCamera = cam;
		// Load runs before the two OnEnvironmentLoad calls, because both read the buildings and
		// missions from the save.
		FSSave.Load();
		builder.OnEnvironmentLoad();
		Manager_Game.mManager.OnEnvironmentLoad();
		// Shows the background, world menu and stat strip that the city uses.
		Manager_UI.EnableUIElement(new[] { UI_Element.UI_ElementTypes.BACKGROUND_PANEL, UI_Element.UI_ElementTypes.MENU_WORLD, UI_Element.UI_ElementTypes.STAT_STRIP });
		EngineHost.Run(1.2f);	// the camera's first glide, which locks selection
	}

	/// <summary>
	/// Every prefab shares buildLength 1, revenue 30, a 2-hour interval, fanBoost 5, upgrade prices
	/// 40 and 80, and unlock mission 300. Only name, type, category, price, currency and locking
	/// differ.
	/// </summary>
	GameObject Prefab(string name, Building.BuildingType type, Building.BuildingCategory category, int cost, int currency, bool unlocked)
	{
		GameObject go = Obj(assets, name);
		go.AddComponent<BoxCollider>();
		Building b = go.AddComponent<Building>();
		Fill(b, name, type, category);
		b.buildingCost = cost;
		b.buildingCurrency = currency;
		b.isUnlocked = unlocked;
		// Hours, as the seeded times in Seed use.
		b.buildLength = 1f;
		b.revenue = 30;
		b.collectionInterval = 2f;
		b.fanBoost = 5;
		b.upgradeCost = new int[] { 40, 80 };
		b.upgradeUnlock = 300;
		b.maxUpgradeLevel = 2;
		b.spriteName = name.ToLower();
		AddParts(b);
		return go;
	}

	/// <summary>
	/// Fills in empty arrays for the fields the Building code reads, as Unity would serialize them
	/// rather than leaving them null.
	/// </summary>
	static void Fill(Building b, string name, Building.BuildingType type, Building.BuildingCategory category)
	{
		b.buildingName = name;
		b.buildingType = type;
		b.category = category;
		b.availableHighSchool = true;
		b.matToggle = new MaterialToggle[0];
		b.stateRenderers = new GameObject[0];
		b.SpriteNames = new string[0];
		b.upgradeRevenue = new int[0];
	}

	/// <summary>The close-up camera, the lot's glow and the coin that a building model carries.</summary>
	static void AddParts(Building b)
	{
		// The close-up view with blend point 1, sitting 15 up and 15 back from the building.
		GameObject view = Obj(b.gameObject, "EditorCam");
		view.AddComponent<Camera>();
		view.AddComponent<EditorCam>().blendPointID = 1;
		view.transform.localPosition = new Vector3(0f, 15f, -15f);
		Child<MeshRenderer>(b.gameObject, "Model");
		GameObject glow = Obj(b.gameObject, "Glow");
		glow.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Diffuse"));
		glow.AddComponent<LotHighlightColorShift>();
		// The coin object is shown while revenue is due and hidden after a collect.
		b.coin = Obj(b.gameObject, "Coin");
	}

	/// <summary>The GUI scene's elements this job touches, filled in while inactive (their Awake reads the fields).</summary>
	void BuildGui()
	{
		// Kept inactive until every field is set, so no menu's Awake sees an empty field.
		// Activating it at the end wakes them all.
		GameObject gui = new GameObject("GUI");
		gui.SetActive(false);

		world = Child<MenuWorld>(gui, "MenuWorld");
		GameObject w = world.gameObject;
		world.buttonPanel = Obj(w, "Buttons");
		world.extendPosition = Obj(w, "Extended").transform;
		world.hidePosition = Obj(w, "Hidden").transform;
		world.buildButton = Button(world.buttonPanel, "Build");
		world.rosterButton = Button(world.buttonPanel, "Roster");
		world.missionsButton = Button(world.buttonPanel, "Missions");
		world.minigameButton = Button(world.buttonPanel, "Minigames");
		world.courtButton = Button(world.buttonPanel, "Court");
		world.inviteButton = Button(world.buttonPanel, "Invite");
		world.messagesButton = Button(world.buttonPanel, "Messages");
		world.exitCourtButton = Button(world.buttonPanel, "ExitCourt");
		world.buildLabel = LabelOf(world.buildButton);
		world.buildMenuBackgroud = Child<UISprite>(w, "BuildBackground");
		world.buildMenuColors = new Color[] { Color.white, Color.white };
		world.buildingPopup = Obj(w, "BuildingPopup");
		world.messageNotifier = Obj(w, "MessageNotifier");
		world.messageNumberIndicator = Obj(w, "MissionBadge");
		world.messageNumberLabel = Child<UILabel>(world.messageNumberIndicator, "Count");
		world.clickArrow = Obj(w, "ClickArrow");
		world.stateColors = new UIStateColors[0];
		world.worldCamslider = Child<UISlider>(w, "CameraSlider");
		// Makes the slider report its changes to the world menu, which moves the camera.
		world.worldCamslider.eventReceiver = w;

		strip = Child<StatStrip>(gui, "StatStrip");
		strip.playerName = Child<UILabel>(strip.gameObject, "Name");
		strip.values = new GameObject[] { Obj(strip.gameObject, "Fans"), Obj(strip.gameObject, "Coins"), Obj(strip.gameObject, "Cash") };
		foreach (GameObject v in strip.values) v.AddComponent<UILabel>();
		Child<MissionComplete>(gui, "MissionComplete");

		dialog = Child<DialogBox>(gui, "Dialog");
		dialog.titleLabel = Child<UILabel>(dialog.gameObject, "Title");
		dialog.textLabel = Child<UILabel>(dialog.gameObject, "Text");
		dialog.actorSprite = Child<UISprite>(dialog.gameObject, "Actor");
		dialog.iconSprite = Child<UISprite>(dialog.gameObject, "Icon");
		// Five buttons, each with a label. PressDialogButton(0) presses the first, which every
		// confirm in these tests uses.
		dialog.buttons = new GameObject[5];
		dialog.buttonLabels = new UILabel[5];
		for (int i = 0; i < 5; i++) {
			dialog.buttons[i] = Button(dialog.gameObject, "Button" + i);
			dialog.buttons[i].AddComponent<UISendIntMessageOnClick>();
			dialog.buttonLabels[i] = LabelOf(dialog.buttons[i]);
		}

		info = Child<BuildingInfo>(gui, "BuildingInfo");
		GameObject n = info.gameObject;
		info.title = Child<UILabel>(n, "Title");
		info.counterTitle = Child<UILabel>(n, "CounterTitle");
		info.counterHours = Child<UILabel>(n, "Hours");
		info.counterMinutes = Child<UILabel>(n, "Minutes");
		info.counterSeconds = Child<UILabel>(n, "Seconds");
		info.rushButton = Button(n, "Rush");
		info.rushButton.AddComponent<UIGrowOnHover>();
		info.rushTitle = Child<UILabel>(n, "RushTitle");
		info.rushCostValue = Child<UILabel>(n, "RushCost");
		info.notifierPanel = Obj(n, "Notifier");
		info.notifierLabel = Child<UILabel>(info.notifierPanel, "Text");
		info.payoutLabel = Child<UILabel>(n, "Payout");
		info.courtLoadControls = Obj(n, "CourtControls");
		// A single group of controls for ordinary buildings.
		info.standardBuildingControls = new GameObject[] { Obj(n, "Controls") };
		info.rotationButtons = Obj(n, "Rotation");
		info.repairButton = Button(n, "Repair");
		info.destroyButton = Button(n, "Destroy");
		info.clickArrow = Obj(n, "ClickArrow");
		info.clickArrow.AddComponent<WorldToScreenSpace>();

		popup = Child<BuildingPopup>(gui, "BuildingPopup");
		popup.title = Child<UILabel>(popup.gameObject, "Title");
		popup.counterTitle = Child<UILabel>(popup.gameObject, "CounterTitle");
		popup.counter = Child<UILabel>(popup.gameObject, "Counter");
		popup.rushButton = Button(popup.gameObject, "Rush");

		upgrade = Child<BuildingUpgrade>(gui, "BuildingUpgrade");
		GameObject u = upgrade.gameObject;
		upgrade.menuTitle = Child<UILabel>(u, "Title");
		upgrade.upgradeCost = Child<UILabel>(u, "Cost");
		upgrade.currentSprite = Sprite(u, "CurrentSprite");
		upgrade.currentPayout = Child<UILabel>(u, "CurrentPayout");
		upgrade.currentHours = Child<UILabel>(u, "CurrentHours");
		upgrade.currentMinutes = Child<UILabel>(u, "CurrentMinutes");
		upgrade.currentSeconds = Child<UILabel>(u, "CurrentSeconds");
		upgrade.newSprite = Sprite(u, "NewSprite");
		upgrade.newPayout = Child<UILabel>(u, "NewPayout");
		upgrade.newHours = Child<UILabel>(u, "NewHours");
		upgrade.newMinutes = Child<UILabel>(u, "NewMinutes");
		upgrade.newSeconds = Child<UILabel>(u, "NewSeconds");

		menu = Child<MenuBuilder>(gui, "MenuBuilder");
		GameObject m = menu.gameObject;
		menu.tCam = ListCamera(m);
		menu.grid = Child<GridInstantiater>(m, "Grid");
		menu.grid.parentTrans = Obj(m, "Panels").transform;
		// The grid places the building buttons 200 apart on x.
		menu.grid.normalOffset = new Vector3(200f, 0f, 0f);
		menu.grid.prefab = ButtonPrefab();
		menu.subMenuTitle = Child<UILabel>(m, "Title");
		menu.introMenu = Obj(m, "Intro");
		menu.partMenu = Obj(m, "Parts");
		menu.leftArrow = Obj(m, "Left");
		menu.rightArrow = Obj(m, "Right");
		menu.clickArrow = Obj(m, "ClickArrow");
		menu.lockTypes = new Building.BuildingType[0];
		menu.confirmationMenu = Obj(m, "Confirm");
		CourtPartConfirm confirm = menu.confirmationMenu.AddComponent<CourtPartConfirm>();
		confirm.confirmLabel = Child<UILabel>(menu.confirmationMenu, "Question");
		confirm.priceLabel = Child<UILabel>(menu.confirmationMenu, "Price");
		confirm.hoursLabel = Child<UILabel>(menu.confirmationMenu, "Hours");
		confirm.minutesLabel = Child<UILabel>(menu.confirmationMenu, "Minutes");
		confirm.secondsLabel = Child<UILabel>(menu.confirmationMenu, "Seconds");
		menu.categoryTabs = Obj(m, "Categories");
		// One tab for every category. Only PARKS_REC is locked, and each tab's new tag starts
		// hidden.
		foreach (Building.BuildingCategory category in Enum.GetValues(typeof(Building.BuildingCategory))) {
			StoreCategory tab = Child<StoreCategory>(menu.categoryTabs, category.ToString());
			tab.gameObject.AddComponent<BoxCollider>();
			tab.category = category;
			tab.isLocked = category == Building.BuildingCategory.PARKS_REC;
			tab.lockSprite = Child<UISprite>(tab.gameObject, "Lock");
			tab.newTag = Obj(tab.gameObject, "New");
			tab.newTag.SetActive(false);
			UISendIntMessageOnClick press = tab.gameObject.AddComponent<UISendIntMessageOnClick>();
			press.target = m;
			press.functionName = "OnCategoryPressed";
			press.valueToSend = (int)category;
			tabs[category] = tab;
		}

		// The friends and minigames menus are built here too, with grids and list cameras.
		MenuFriends friends = Child<MenuFriends>(gui, "MenuFriends");
		friends.tCam = ListCamera(friends.gameObject);
		friends.grid = Child<GridInstantiater>(friends.gameObject, "Grid");
		friends.grid.parentTrans = Obj(friends.gameObject, "Panels").transform;
		friends.minDisplayed = 0;
		friends.staticFriendButton = Child<FriendButton>(friends.gameObject, "AddFriend");
		friends.staticFriendButton.friendName = Child<UILabel>(friends.staticFriendButton.gameObject, "Name");
		friends.staticFriendButton.friendPicture = Child<UITexture>(friends.staticFriendButton.gameObject, "Picture");
		// The static add-friend button doubles as the grid's template.
		friends.grid.prefab = friends.staticFriendButton.gameObject;
		friends.chatChallengePopup = Obj(friends.gameObject, "ChatChallenge");
		friends.addFriendTag = Obj(friends.gameObject, "AddFriendTag");
		friends.leftArrow = Obj(friends.gameObject, "Left");
		friends.rightArrow = Obj(friends.gameObject, "Right");

		MenuMinigames minigames = Child<MenuMinigames>(gui, "MenuMinigames");
		minigames.tCam = ListCamera(minigames.gameObject);
		minigames.grid = Child<GridInstantiater>(minigames.gameObject, "Grid");

		// Last, so it is still shown when the hiding of the others looks up its collider.
		BackgroundPanel background = Child<BackgroundPanel>(gui, "Background");
		// The collider that the hiding of the other menus looks up.
		Child<BoxCollider>(background.gameObject, "Collider");
		gui.SetActive(true);
	}

	GameObject ButtonPrefab()
	{
		// Made under the inactive holder, so only the grid's copies appear in the menu.
		GameObject go = Obj(assets, "BuildingButton");
		BuildingButton b = go.AddComponent<BuildingButton>();
		b.partIcon = Sprite(go, "Icon");
		b.partLabel = Child<UILabel>(go, "Name");
		b.costLabel = Child<UILabel>(go, "Cost");
		b.coinSprite = Child<UISprite>(go, "Coin");
		b.cashSprite = Child<UISprite>(go, "Cash");
		b.lockedOverlay = Child<UISprite>(go, "Locked");
		b.lockedIcon = Child<UISprite>(go, "LockedIcon");
		b.payoutAmountLabel = Child<UILabel>(go, "Payout");
		b.payoutTimeLabel = Child<UILabel>(go, "PayoutTime");
		b.button = Button(go, "Button");
		// A press sends PressedPanelButton. The test sends OnClick to this object to buy a
		// building.
		b.button.AddComponent<UISendIntMessageOnClick>().functionName = "PressedPanelButton";
		return go;
	}

	UISprite Sprite(GameObject parent, string name)
	{
		UISprite s = Child<UISprite>(parent, name);
		s.atlas = atlas;
		return s;
	}

	static Camera ListCamera(GameObject parent)
	{
		// A list camera whose UIViewport spans from its own origin to (600, -200).
		Camera c = Child<Camera>(parent, "ListCamera");
		UIViewport view = c.gameObject.AddComponent<UIViewport>();
		view.topLeft = Obj(c.gameObject, "TopLeft").transform;
		view.bottomRight = Obj(c.gameObject, "BottomRight").transform;
		view.bottomRight.localPosition = new Vector3(600f, -200f, 0f);
		return c;
	}

	static GameObject Button(GameObject parent, string name)
	{
		GameObject go = Obj(parent, name);
		go.AddComponent<BoxCollider>();
		// Every button gets a child named "Label". LabelOf finds it by that name.
		Child<UILabel>(go, "Label");
		return go;
	}

	static UILabel LabelOf(GameObject button)
	{
		return button.transform.Find("Label").GetComponent<UILabel>();
	}

	// ---------------------------------------------------------------- reading the city

	Building BuildingOn(int lot)
	{
		// A placed building is looked for among the lot's children. It returns null when the lot
		// is empty.
		return lots[lot].GetComponentInChildren<Building>();
	}

	BuildingButton PanelOf(string name)
	{
		// Looks through the panels the grid made for the open category. It throws if none matches,
		// which fails the test.
		foreach (GameObject panel in menu.grid.GridInstances) {
			BuildingButton b = panel.GetComponent<BuildingButton>();
			if (b.partLabel.text == name)
				return b;
		}
		throw new InvalidOperationException("no panel for " + name);
	}

	void PressDialogButton(int index)
	{
		// Fails the test at once if no dialog is showing, rather than sending the click to a
		// hidden button.
		Assert.True(dialog.gameObject.activeSelf);
		Send(dialog.buttons[index].transform, "OnClick");
	}

	string[] StripTexts()
	{
		// In the order of strip.values: fans, coins, cash.
		return Array.ConvertAll(strip.values, v => v.GetComponent<UILabel>().text);
	}
}

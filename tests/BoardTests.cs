/*
 * Drives the game through scripted input and checks what the screen and the board show. Each test
 * calls Play.Boot, sets any saved state through StateManager, then builds a board with Load, which
 * turns rows written top row first into a level, loads the GameBoard scene and plays half a
 * second. Play.Do runs taps, drags over grid cells given as x,y, waits in seconds and key presses.
 * Play.Show gives the whole screen as text, and Grid gives the board alone, one line per row from
 * the top, each cell two characters as Cells reads them. At, Cell and Hinted find a balloon by its
 * grid position, so they need a board loaded first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OnePF;
using Pop.Host;
using UnityEngine;
using Xunit;

namespace Pop.Tests
{
	/// <summary>The board: tiles, joining and popping, specials, blockers, power-ups, the quit overlay, tutorials.</summary>
	public class BoardTests
	{
		[Fact]
		public void BoardSpawnsEveryTileKindWithEdgeSprites()
		{
			Play.Boot();
			// A player back for more: not the first play (which opens level 1's tutorial by itself),
			// levels 1 and 2 won, so level 3 is open.
			StateManager.plays = 1;
			StateManager.levelResults.Add(new LevelResult { number = 1, highScore = 900, stars = 1 });
			StateManager.levelResults.Add(new LevelResult { number = 2, highScore = 1300, stars = 1 });
			// From the map, tapping Level_3 opens its objective screen, which must show level 3's
			// own target before PlayButton opens its board with 22 moves.
			Play.Do("tap PlayButton", "wait 2", "drag 500,300 400,300 300,300 200,300", "wait 2", "tap Level_3", "wait 1");
			Assert.Contains("text ObjectiveText: score 1,500 points", Play.Show());
			Play.Do("tap PlayButton", "wait 2");
			string screen = Play.Show();
			Assert.Contains("scene: GameBoard", screen);
			Assert.Contains("text MovesText: 22", screen);
			// Row 6 is seven cells wide, and the pattern allows one-letter tiles only in columns 2
			// to 4 with blank cells either side, so the level's own shape is drawn rather than a
			// full rectangle.
			Assert.Matches(@"6 \|       \w  \w  \w       \n", screen);
			foreach (string corner in new[] { "topLeft", "topRight", "bottomLeft", "bottomRight" })
				Assert.Equal(3, GridSprites().Count(name => name == "grid_" + corner));

			// The rows use the loader's notation, which Grid draws differently: 3 as B3, % as %%,
			// = as ==, *g* as g*, {b} as b@; i, f and c show the level colour y beneath them (yi,
			// yf, yc), and x leaves the cell empty.
			Load("y", "r i f c x", "3 % = *g* {b}", "y y y y y", "y y y y y", "y y y y x");
			Assert.Contains("4 | r  yi yf yc   \n3 | B3 %% == g* b@\n", Grid());
			Assert.Contains("0 | y  y  y  y    \n", Grid());
			// With x at (4,4) and (4,0), the top-right and bottom-right corners move in to column
			// 3, while (0,4) keeps the top-left corner.
			Assert.Equal(new[] { "grid_topLeft", "grid_topRight", "grid_bottomRight" }, new[] { GridSprite(0, 4), GridSprite(3, 4), GridSprite(3, 0) });
		}

		[Fact]
		public void JoiningNeighboursOfOneColourPopsScoresRefillsAndSpendsAMove()
		{
			Play.Boot();
			// The red pair at (0,0),(1,0) pops for 5 x 2 x 2 = 20, and the two emptied cells
			// refill with y, the level's only colour.
			Load("y", "g b g b", "b g b g", "g b g b", "r r g b");
			Play.Do("drag 0,0 1,0", "wait 1");
			string screen = Play.Show();
			Assert.Contains("text ScoreText: 20", screen);
			Assert.Contains("text MovesText: 19", screen);
			Assert.Contains("1 | g  b  g  b \n0 | y  y  g  b \n", screen);
			Assert.Equal(2, Play.Events().FindAll(e => e == "levelFirstMovegoogle").Count);

			// A board taller than wide: every row spawns, and the upper rows refill too.
			Load("y", "r g b g", "r b g b", "r g b g", "r b g b", "r g b g", "r b g b");
			// Six reds up column 0: the special lands on the last cell dragged, (0,5), drawn r@,
			// and (0,4) below it refills with y.
			Play.Do("drag 0,0 0,1 0,2 0,3 0,4 0,5", "wait 1");
			Assert.Contains("5 | r@ g  b  g \n4 | y  b  g  b \n", Grid());

			// The line to the finger spans the gap whatever angle it was last drawn at.
			ToucherLine line = (ToucherLine)UnityEngine.Object.Instantiate(Play.Find<BalloonToucher>().toucherLinePrefab);
			line.Draw(Vector3.zero, new Vector3(1f, 1f, 0f), Color.white);
			line.Draw(Vector3.zero, new Vector3(2f, 0f, 0f), Color.white);
			Assert.Equal(2f, line.GetComponent<SpriteRenderer>().bounds.size.x, 3);
		}

		[Fact]
		public void BackingUpUnlinksAndOtherColoursDoNotJoin()
		{
			Play.Boot();
			Load("y", "g b g b", "b g b g", "g b g b", "r r r g");
			// Dragging back from (2,0) to (1,0) unlinks (2,0), so only the first two reds pop and
			// the third stays at (2,0).
			Play.Do("drag 0,0 1,0 2,0 1,0", "wait 1");
			Assert.Contains("0 | y  y  r  g \n", Grid());
			// Red to green does not join: the board, the score of 20 and the 19 moves stay as they
			// were, so a failed join spends no move.
			Play.Do("drag 2,0 3,0", "wait 1");
			string screen = Play.Show();
			Assert.Contains("0 | y  y  r  g \n", screen);
			Assert.Contains("text ScoreText: 20", screen);
			Assert.Contains("text MovesText: 19", screen);
		}

		[Fact]
		public void FourMakeAStarFiveAMoonAndALoopARainbowThatPopsWhatItEncloses()
		{
			Play.Boot();
			string[] below = { "b g b g b g", "g b g b g b", "b g b g b g", "g b g b g b" };
			Load("y", new[] { "r r r r g b", "g b g b g b" }.Concat(below).ToArray());
			Play.Do("drag 0,5 1,5 2,5 3,5", "wait 1");
			// The special takes the last cell dragged; the columns under the others float up.
			Assert.Contains("5 | g  b  g  r* g  b \n", Grid());
			// 5 x 4 x 4 popped, plus 300 for forming a star.
			Assert.Contains("text ScoreText: 380", Play.Show());

			// Five in a row: 5 x 5 x 5 = 125, so forming the moon gives the other 400 of 525; each
			// Load starts the score again from 0.
			Load("y", new[] { "r r r r r b", "g b g b g b" }.Concat(below).ToArray());
			Play.Do("drag 0,5 1,5 2,5 3,5 4,5", "wait 1");
			Assert.Contains("5 | g  b  g  b  r@ b \n", Grid());
			Assert.Contains("text ScoreText: 525", Play.Show());

			Load("y", "r r r b g b", "r g r g b g", "r r r b g b", "b g b g b g", "g b g b g b", "b g b g b g");
			// The drag returns to (0,5), closing the ring, and the rainbow takes that closing
			// cell, drawn ==.
			Play.Do("drag 0,5 1,5 2,5 2,4 2,3 1,3 0,3 0,4 0,5", "wait 1");
			Assert.Contains("5 | == g  b  b  g  b \n4 | b  b  g  g  b  g \n", Grid());
			// The eight of the ring and the green inside: 5 x 9 x 9, plus 500 for a rainbow.
			Assert.Contains("text ScoreText: 905", Play.Show());
		}

		[Fact]
		public void HintAfterTenSecondsAndReshuffleWhenNoMoveIsLeft()
		{
			Play.Boot();
			// One pair; once it pops, the magenta refills land diagonally apart (a hole under
			// column 0), so no move is left.
			Load("m", "g b g b", "b g b g", "r r g b", "x y b g");
			// The hint is still off after 9 seconds and on after 10.5, for both reds of the pair
			// at (0,1),(1,1) but not for the green beside them.
			Play.Do("wait 9");
			Assert.False(Hinted(0, 1));
			Play.Do("wait 1.5");
			Assert.True(Hinted(0, 1) && Hinted(1, 1));
			Assert.False(Hinted(2, 1));
			// A tenth of a second after the pop, the board is caught before the reshuffle, with
			// (0,0) empty and the new magentas at (0,1) and (1,0).
			Play.Do("drag 0,1 1,1", "wait 0.1");
			string before = Grid();
			Assert.Contains("1 | m  y  g  b \n0 |    m  b  g \n", before);
			Play.Do("wait 1");
			Assert.NotEqual(before, Grid());
			// Cells sorts every cell's two characters, blanks included, so the reshuffle must move
			// balloons around without adding, removing or changing any.
			Assert.Equal(Cells(before), Cells(Grid()));

			// A hinted balloon that a star's line hits still pops.
			Load("m", "m b m b m", "b m b m b", "m b m b m", "b m b m b", "g g m *r* r");
			// After 10.5 seconds (0,0) is hinted; dragging the star at (3,0) with the red at (4,0)
			// fires the star's row through (0,0), and the hinted balloon's animator must still get
			// the pop flag.
			Play.Do("wait 10.5");
			Assert.True(Hinted(0, 0));
			Animator hinted = At(0, 0).GetComponentInChildren<Animator>();
			Play.Do("drag 4,0 3,0", "wait 0.5");
			Assert.True(hinted.GetBool(Balloon.ANIMATION_POP));
		}

		[Fact]
		public void StarsClearTheirLineMoonsTheirBoxAndRainbowsTheirColour()
		{
			Play.Boot();
			Load("y", "g b g b g", "b g b g b", "r *r* i i g", "b g b g b", "g b g b g");
			// The star at (1,2) fires along row 2 when it pops with the red beside it, and each of
			// the two ice cubes takes one hit and becomes frost, yf; the score works out as 125 +
			// 1,000 = 1,125, times 1.15 is 1,293.75, shown as 1,293.
			Play.Do("drag 0,2 1,2", "wait 1");
			Assert.Contains("2 | b  g  yf yf b \n", Grid());
			// Five hit, two ice broken: (5 x 5 x 5 + 2 x 500) x 1.15 for a star popped.
			Assert.Contains("text ScoreText: 1,293", Play.Show());

			Load("y", "i b g b i", "b i i i b", "r i {g} g b", "b i i i g", "i b g b r");
			// The moon at (2,2) joined with the green at (3,2) clears the 3 x 3 box around (2,2):
			// ice inside ends as plain y, not the yf that one hit leaves elsewhere, while ice
			// outside it, at (0,4) and (4,4), stays yi.
			Play.Do("drag 3,2 2,2", "wait 1");
			Assert.Contains("4 | yi b  g  b  yi\n3 | b  y  y  y  b \n2 | r  y  y  y  b \n", Grid());

			Load("y", "r b g b r", "b g b g b", "g r = g b", "b g b g b", "r b g b r");
			// The red at (1,2) joins the rainbow at (2,2) and every red on the board pops with
			// them, so no cell is left that starts with r.
			Play.Do("drag 1,2 2,2", "wait 1");
			Assert.DoesNotContain(" r", Grid());
			// Six popped, a rainbow among them: 5 x 6 x 6 x 1.3, rounded down in float.
			Assert.Contains("text ScoreText: 233", Play.Show());
		}

		[Fact]
		public void JoinedSpecialsCombineAsTheComboTableSays()
		{
			Play.Boot();
			// Moon and star: the moon's box, and the star's row and column at double damage (ice at
			// the row's ends melts, the corner ice is untouched).
			Load("y", "i g i b i", "b g b g b", "i *r* {r} b i", "g b g b g", "i b i g i");
			Play.Do("drag 1,2 2,2", "wait 1");
			// (0,2) and (4,2) held ice at the ends of the star's row and end as plain y, while the
			// ice at (0,0) and (4,4) stays; every cell of column 1, the star's column, is plain y
			// as well.
			Assert.Equal(new[] { "y ", "y ", "yi", "yi" }, new[] { Cell(0, 2), Cell(4, 2), Cell(0, 0), Cell(4, 4) });
			Assert.All(Enumerable.Range(0, 5), y => Assert.Equal("y ", Cell(1, y)));

			// Two rainbows: the two commonest of the level's colours (blue, green) pop, red stays.
			Load("b,g", "r r r r", "r = = r", "b g b g", "g b g b");
			// The two rainbows at (1,2) and (2,2) join; every blue and green goes, and the six
			// reds stay, the four of row 3 among them.
			Play.Do("drag 1,2 2,2", "wait 1");
			Assert.Contains("3 | r  r  r  r \n", Grid());
			Assert.Equal(6, Grid().Count(c => c == 'r'));
			Assert.Contains("text ScoreText: 799", Play.Show());
		}

		[Fact]
		public void IceTakesTwoHitsFrostOneAndEachGivesItsBonus()
		{
			Play.Boot();
			Load("y", "g b g b", "b g b g", "g b g b", "i i f g");
			// The two yellows under ice pop and each ice takes its first hit, becoming yf, while
			// the frost at (2,0) is not in the drag and stays: 20 + 2 x 500 = 1,020.
			Play.Do("drag 0,0 1,0", "wait 1");
			Assert.Contains("0 | yf yf yf g \n", Grid());
			// 5 x 2 x 2, plus 500 for each ice broken; then 5 x 3 x 3 plus 500 for each frost cleared.
			Assert.Contains("text ScoreText: 1,020", Play.Show());
			// The three yellows now under frost pop and clear it: 45 + 3 x 500 = 1,545, for 2,565
			// in all.
			Play.Do("drag 0,0 1,0 2,0", "wait 1");
			Assert.Contains("0 | y  y  y  g \n", Grid());
			Assert.Contains("text ScoreText: 2,565", Play.Show());
		}

		[Fact]
		public void CreepingChillSpreadsToOneNeighbourEveryThirdMove()
		{
			Play.Boot();
			Load("y", "c b g b", "b g b g", "g b g b", "y y y y");
			// Two moves, each with time to settle, leave one chill cell; the third move spreads it
			// to a second cell, and only the yc cells hold the letter c.
			Play.Do("drag 0,0 1,0", "wait 2", "drag 0,0 1,0", "wait 2");
			Assert.Equal(1, Grid().Count(c => c == 'c'));
			Play.Do("drag 0,0 1,0", "wait 1");
			Assert.Equal(2, Grid().Count(c => c == 'c'));
		}

		[Fact]
		public void BombsCountDownAndExplodeButButterfliesAndBombsAtTheTopAreFreed()
		{
			Play.Boot();
			Load("y", "g b g b", "b g b g", "g 2 g b", "y y b g");
			// The bomb at (1,1) starts at 2 and shows B1 after one move; the next move takes it
			// off the board and the level is lost.
			Play.Do("drag 0,0 1,0", "wait 2");
			Assert.Contains("1 | g  B1 g  b \n", Grid());
			Play.Do("drag 0,0 1,0", "wait 0.1");
			Assert.DoesNotContain("B", Grid());
			Play.WaitFor("LoseScreen");

			Play.Do("wait 1");
			// Popping what is above them lifts the butterfly, then the bomb, to the top.
			Load("y", "g g b g", "b % 5 b", "g b g b", "b g b g");
			// Popping the greens at (0,3),(1,3) lifts the butterfly at (1,2) to the top, where it
			// is freed, and the bomb counts down to B4 with that move.
			Play.Do("drag 0,3 1,3", "wait 2");
			Assert.Contains("3 | b  b  b  g \n2 | g  g  B4 b \n", Grid());
			// Popping the blues above it lifts the bomb to the top row, where it is freed instead
			// of exploding, so no B is left.
			Play.Do("drag 1,3 2,3", "wait 0.5");
			Assert.DoesNotContain("B", Grid());
			// Two pairs, the second with 1000 for the butterfly freed after the first.
			Assert.Contains("text ScoreText: 1,040", Play.Show());
		}

		[Fact]
		public void WandMakesTheBalloonClearAndSpendsTheSavedStock()
		{
			Play.Boot();
			StateManager.SetPowerUpCount(StateManager.PowerUp.wand, 2);
			Load("y", "g b g b", "b g b g", "g r b g", "b g b g");
			// The wand is used by a single-cell drag on (1,1), which turns the red there into a
			// clear balloon, drawn +.
			Play.Do("tap PowerUpsButton", "wait 1", "tap WandButton", "wait 0.3", "drag 1,1", "wait 1.5");
			string screen = Play.Show();
			Assert.Contains("1 | g  +  b  g \n", screen);
			Assert.Contains("text WandButtonCount: 1", screen);
			// The stock of 2 drops to 1 both on the button and in PlayerPrefs under wands.
			Assert.Equal(1, PlayerPrefs.GetInt("wands"));
			Assert.Contains("powerUpUsedgoogle:wand", Play.Events());
			Assert.DoesNotContain("tap: BackButton, PowerUpsButton, WandButton", screen);
			// The clear balloon joins the green and the blue either side of it: three pop for 5 x
			// 3 x 3 = 45.
			Play.Do("drag 0,1 1,1 2,1", "wait 1");
			Assert.Contains("text ScoreText: 45", Play.Show());
		}

		[Fact]
		public void PowerUpsSpawnTheirSpecialAndWithoutStockOfferAPurchase()
		{
			Play.Boot();
			// Unlocks the three rainbow power-ups with one use each; each is then used by a
			// single-cell drag on row 1, turning cells 0, 1 and 2 into ==, +* and +@.
			foreach (StateManager.PowerUp type in new[] { StateManager.PowerUp.rainbowBalloon, StateManager.PowerUp.rainbowStar, StateManager.PowerUp.rainbowMoon })
			{
				StateManager.SetPowerUpLocked(type, false);
				StateManager.SetPowerUpCount(type, 1);
			}
			Load("y", "g b g b", "b g b g", "g b g b", "y y b *g*");
			Play.Do("tap PowerUpsButton", "wait 1", "tap RainbowBalloonButton", "wait 0.3", "drag 0,1", "wait 1.5");
			Play.Do("tap PowerUpsButton", "wait 1", "tap RainbowStarButton", "wait 0.3", "drag 1,1", "wait 1.5");
			Play.Do("tap PowerUpsButton", "wait 1", "tap RainbowMoonButton", "wait 0.3", "drag 2,1", "wait 1.5");
			Assert.Contains("1 | == +* +@ b \n", Grid());
			Assert.Equal(0, StateManager.GetPowerUpCount(StateManager.PowerUp.rainbowMoon));

			StateManager.SetPowerUpCount(StateManager.PowerUp.wand, 1);
			// Released on the star at once, while the panel cannot hide yet: the wand stays armed.
			Play.Do("tap PowerUpsButton", "tap WandButton", "drag 3,0", "wait 0.2");
			Assert.True(Play.Find<BalloonToucher>().negativePowerupClick.isPlaying);
			Assert.Equal(1, StateManager.GetPowerUpCount(StateManager.PowerUp.wand));
			// The refused balloon is let go, so the error sound is not played again; the wand still
			// works on a plain balloon.
			Play.Do("wait 1");
			Assert.False(Play.Find<BalloonToucher>().negativePowerupClick.isPlaying);
			// Spends the wand's last use on the plain balloon at (0,0).
			Play.Do("drag 0,0", "wait 1.5");
			// With no wands left, the wand button opens the purchase screen with its title and
			// price instead of arming the wand.
			Play.Do("tap PowerUpsButton", "wait 1", "tap WandButton", "wait 0.3");
			string screen = Play.Show();
			Assert.Contains("text PowerUpTitle: Magic Wand", screen);
			Assert.Contains("text PowerUpPrice: $1.29", screen);
			Assert.Contains("purchasePowerupScreenShowngoogle:wand", Play.Events());
			// A drag while the purchase screen is open pops nothing; after Cancel the same drag
			// scores 20.
			Play.Do("drag 0,0 1,0", "tap CancelButton", "wait 0.5");
			Assert.Contains("text ScoreText: 0", Play.Show());
			Play.Do("drag 0,0 1,0", "wait 1");
			Assert.Contains("text ScoreText: 20", Play.Show());
		}

		[Fact]
		public void LockedPowerUpsSayLockedAndLevelSixHintsTheNewWand()
		{
			Play.Boot();
			// The wand is marked as the newly unlocked power-up, and the scene is loaded again
			// after the number is changed to 6 so that the board is level 6's.
			StateManager.newPowerUp = StateManager.PowerUp.wand;
			StateManager.SetPowerUpCount(StateManager.PowerUp.wand, 1);
			Load("y", "g b g b g b", "b g b g b g", "g b g b g b", "b g b g b g", "g b g b g b", "b g b g b g");
			StateManager.currentLevel.number = 6;
			EngineHost.LoadScene("GameBoard");
			// The rainbow moon is still locked here, so its panel says so and offers no BuyButton,
			// and nothing is hinted yet.
			Play.Do("wait 0.5", "tap PowerUpsButton", "wait 1", "tap RainbowMoonButton", "wait 0.3");
			string screen = Play.Show();
			Assert.Contains("text PowerUpTitle: Locked", screen);
			Assert.Contains("text PowerUpDescription1: This power up is not yet unlocked.", screen);
			Assert.DoesNotContain("BuyButton", screen);
			Assert.False(Hinted(2, 5));
			Play.Do("tap CancelButton", "tap PowerUpsButton", "wait 1", "tap WandButton", "wait 0.1");
			// Tapping the wand button on level 6 hints (2,5) and clears newPowerUp back to none.
			Assert.True(Hinted(2, 5));
			Assert.Equal(StateManager.PowerUp.none, StateManager.newPowerUp);
		}

		[Fact]
		public void QuitOverlayOpensByBackButtonOrEscapeAndLeadsOn()
		{
			Play.Boot();
			Load("y", "g b g b", "b g b g", "g b g b", "r r g b");
			// While the overlay is open, the drag pops nothing and the tap list gains the
			// overlay's buttons.
			Play.Do("tap BackButton", "drag 0,0 1,0", "wait 0.5");
			Assert.Contains("tap: BackButton, PowerUpsButton, ContinueButton, QuitSettingsButton, QuitNoAdsButton, LevelSelectButton, MainMenuButton\n", Play.Show());
			Assert.Contains("0 | r  r  g  b \n", Grid());
			// Settings open from the overlay and ExitButton closes them; the no-ads button then
			// opens its buy panel.
			Play.Do("tap QuitSettingsButton", "wait 0.1");
			Assert.Contains("MusicButton", Play.Show());
			Play.Do("tap ExitButton", "tap QuitNoAdsButton", "wait 0.1");
			Assert.Contains("NoAdsBuyButton, NoAdsCancelButton", Play.Show());
			// After Continue, drags pop again and the tap list is back to the board's two buttons.
			Play.Do("tap NoAdsCancelButton", "tap ContinueButton", "drag 0,0 1,0", "wait 0.5");
			Assert.Contains("tap: BackButton, PowerUpsButton\n", Play.Show());
			Assert.Contains("0 | y  y  g  b \n", Grid());
			// Escape opens the same overlay as the back button.
			Play.Do("key Escape", "wait 0.1");
			Assert.Contains("ContinueButton", Play.Show());
			// Escape closes the overlay with the settings panel it holds.
			Play.Do("tap QuitSettingsButton", "wait 0.1", "key Escape", "wait 0.1");
			Assert.Contains("tap: BackButton, PowerUpsButton\n", Play.Show());
		}

		[Fact]
		public void QuitOverlayLeadsToTheMapOrMainMenuAndDropsNoAdsOnceBought()
		{
			Play.Boot();
			Load("y", "g b g b", "b g b g", "g b g b", "r r g b");
			Play.Do("key Escape", "wait 0.1", "tap QuitNoAdsButton", "wait 0.1", "tap NoAdsBuyButton", "wait 1");
			// Unpaid, the purchase is cancelled and the no-ads panel closes.
			Assert.Contains("QuitNoAdsButton, LevelSelectButton, MainMenuButton\n", Play.Show());
			// Once the no-ads product is marked paid, buying it shows ThanksButton and drops
			// QuitNoAdsButton from the overlay.
			StoreStandIn.MarkPaid("com.melvelor.pop.ads");
			Play.Do("tap QuitNoAdsButton", "wait 0.1", "tap NoAdsBuyButton", "wait 1");
			Assert.Contains("ContinueButton, QuitSettingsButton, LevelSelectButton, MainMenuButton, ThanksButton", Play.Show());
			Play.Do("tap ThanksButton", "key F12");
			Play.WaitFor("Map");
			// The quit is logged with the numberString 0001 that Level gives every test level.
			Assert.Contains("levelQuitgoogle:0001", Play.Events());

			Load("y", "g b g b", "b g b g", "g b g b", "r r g b");
			// On a new board the overlay no longer offers no-ads, since it was bought.
			Play.Do("tap BackButton", "wait 0.1");
			Assert.DoesNotContain("QuitNoAdsButton", Play.Show());
			Play.Do("tap MainMenuButton");
			Play.WaitFor("MainMenu");
		}

		[Fact]
		public void TutorialsTeachAPairThenASquareThenNextOpensTheLevel()
		{
			Play.Boot();
			// On a first play, PlayButton opens level 1's tutorial rather than the map.
			Play.Do("tap PlayButton");
			Play.WaitFor("TutorialScreen");
			Play.Do("wait 0.5");
			Assert.Contains("text WinConditionDesc: Join two balloons", Play.Show());
			// Joining the pair at (2,2),(3,2) leaves their cells as .., and the Next button with
			// the Nice! text comes only about a second later.
			Play.Do("drag 2,2 3,2", "wait 0.5");
			Assert.DoesNotContain("NextButton", Play.Show());
			Play.Do("wait 1");
			string screen = Play.Show();
			Assert.Contains("text WinConditionDesc: Nice!", screen);
			Assert.Contains("2 | g  r  .. .. g \n", screen);
			Play.Do("tap NextButton");
			Play.WaitFor("GameBoard");
			Play.Do("wait 0.5");
			// Next leads to level 1's board with its 20 moves.
			Assert.Contains("text MovesText: 20", Play.Show());

			// Sets the second tutorial directly, with level 2 as the level that follows it.
			StateManager.currentLevel = LevelDataParser.tutorials[1];
			StateManager.level = LevelDataParser.levels[2];
			EngineHost.LoadScene("TutorialScreen");
			// The drag walks the 2 x 2 square from (2,1) round and back to (2,1); the closing cell
			// becomes a rainbow, ==, and the other three show ...
			Play.Do("wait 0.5", "drag 2,1 3,1 3,2 2,2 2,1", "wait 2");
			screen = Play.Show();
			Assert.Contains("text WellDoneLine: Well done!", screen);
			Assert.Contains("text WinConditionDescLine2: be joined to any balloon.", screen);
			Assert.Contains("2 | b  y  .. .. b \n1 | g  b  == .. y \n", screen);
			Play.Do("tap NextButton");
			Play.WaitFor("GameBoard");
			Play.Do("wait 0.5");
			Assert.Matches(@"4 \| \w  r  r ", Play.Show());
		}

		/// <summary>After the boot, a level of 20 moves (targets 1000, 2000, 3000) with these rows, top row first.</summary>
		internal static void Load(string colours, params string[] rows)
		{
			Load(20, new[] { 1000, 2000, 3000 }, colours, rows);
		}

		internal static void Load(int moves, int[] targets, string colours, params string[] rows)
		{
			// The level is set before LoadScene, which builds the board from it; callers drag
			// straight after the half second of play that ends each Load.
			StateManager.currentLevel = Level(moves, targets, colours, rows);
			StateManager.levelNumber = 1;
			EngineHost.LoadScene("GameBoard");
			Play.Do("wait 0.5");
		}

		/// <summary>Level 1 as LevelDataParser would give it, with rows written top row first.</summary>
		internal static LevelData Level(int moves, int[] targets, string colours, params string[] rows)
		{
			// Reverses a copy, not the caller's array, so shared arrays such as EndTests' Rows
			// keep their order for later tests; Level(.., "a", "b") gives rows {"b", "a"}, row 0
			// being the bottom.
			string[] bottomFirst = (string[])rows.Clone();
			Array.Reverse(bottomFirst);
			return new LevelData { number = 1, numberString = "0001", moves = moves, targets = targets, colors = BalloonColors.ParseColors(colours), rows = bottomFirst };
		}

		internal static string Grid()
		{
			// Draws only the board, without the rest of the text that Play.Show gives.
			return Board.Draw(Play.Find<BalloonSpawner>());
		}

		private static Balloon At(int x, int y)
		{
			// First throws when no balloon sits at (x, y), as on an empty cell.
			return Play.Find<BalloonSpawner>().balloons.First(b => b.gridPosition == new Vector2(x, y));
		}

		private static string Cell(int x, int y)
		{
			return Board.Cell(At(x, y));
		}

		private static bool Hinted(int x, int y)
		{
			return At(x, y).GetComponentInChildren<Animator>().GetBool(Balloon.ANIMATION_HINT);
		}

		private static string Cells(string grid)
		{
			// Each board line is "n | " followed by cells of two characters and a space, so cells
			// start at index 4 and every third index after; "0 | y  m " gives "y " and "m ".
			List<string> cells = new List<string>();
			foreach (string line in grid.Split('\n').Where(l => l.Contains('|')))
				for (int i = 4; i + 2 <= line.Length; i += 3)
					cells.Add(line.Substring(i, 2));
			// Sorting makes the result depend only on which cells there are, not where, so two
			// boards with the same balloons moved around give the same string.
			cells.Sort(StringComparer.Ordinal);
			return string.Join(",", cells);
		}

		private static List<string> GridSprites()
		{
			return EngineHost.sceneObjects.Where(go => go.name == "gridSection").Select(go => go.GetComponent<SpriteRenderer>().sprite.name).ToList();
		}

		private static string GridSprite(int x, int y)
		{
			BalloonSpawner spawner = Play.Find<BalloonSpawner>();
			// A cell's world position is its grid position times the spawner's spacing, less the
			// board offset, and a grid section must sit exactly there, or First throws.
			Vector3 position = new Vector3(x * spawner.spacing.x, y * spawner.spacing.y) - spawner.boardOffset;
			return EngineHost.sceneObjects.First(go => go.name == "gridSection" && go.transform.position == position).GetComponent<SpriteRenderer>().sprite.name;
		}
	}
}

/*
 * Plays the game end to end through its command host and checks the results. Each test launches
 * the scene on a temporary prefs file seeded with stored values, sends touch, wait and click
 * commands through Program.Command, and reads back the controller's state, the label texts and the
 * stored values. Launch uses reflection to reset the Storage change cache, the PurchaseManager
 * billing fields and the Services flag, then starts the program and keeps the returned controller
 * in the game field, which every helper reads. Output captures console text, where calls such as
 * URL opening, vibration and billing show up. Start, Crash and ToFinish build on each other to
 * reach each stage of a race.
 */
using System;
using System.IO;
using System.Reflection;
using Telretor;
using Telretor.Application;
using Telretor.Application.Entities;
using Telretor.Application.UI.Store;
using Telretor.Platform;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// What a player does, played through the host: the scene is built, the commands are typed,
    /// and the game's state is read back.
    /// </summary>
    public class JobTests : IDisposable
    {
        /// <summary>
        /// One prefs file per test instance, with a random name in the temp folder. Because xUnit
        /// builds a new instance for each test, no two tests share saved values.
        /// </summary>
        private readonly string prefs = Path.Combine(Path.GetTempPath(), "jobs-" + Path.GetRandomFileName() + ".json");
        /// <summary>
        /// Set by each Launch, so every helper that reads it must run after a launch; a second
        /// Launch in the same test replaces it.
        /// </summary>
        private Controller game;

        public void Dispose()
        {
            // File.Delete does not throw when the file is missing, so a test that never saved
            // still disposes cleanly.
            File.Delete(prefs);
        }

        /// <summary>
        /// A launch on the prefs file, with the given key/value pairs stored first: the scene is
        /// built and runs 2 s. A launch is a new process, so the statics in which PurchaseManager
        /// keeps billing, Services its sign-in attempt and Storage its unsaved values start blank.
        /// </summary>
        private void Launch(params object[] stored)
        {
            // The engine is reset before any value is stored. PlayerPrefs is then pointed at this
            // test's file, so the seeded values and the game's own reads and writes all land
            // there.
            Engine.Reset();
            PlayerPrefs.path = prefs;
            ((System.Collections.IDictionary)typeof(Storage).GetField("changes", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
            // The arguments come in key/value pairs: a string key at each even index, followed by
            // its int value. ("counter.currency", 60) stores 60 gems; an odd count would read past
            // the end, and a non-int value fails the cast.
            for (int i = 0; i < stored.Length; i += 2)
            {
                Storage.SetInt((string)stored[i], (int)stored[i + 1]);
            }
            // Saving before Program.Start lets the new game read the seeded values as its saved
            // state.
            Storage.Save();
            // Clearing both billing fields makes billing initialise again on this launch, which
            // PurchasesReachBillingAndEndUnpaid checks through its initialization message.
            foreach (string name in new[] { "m_StoreController", "m_StoreExtensionProvider" })
            {
                typeof(PurchaseManager).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            }
            // With this flag back at false, the first automatic service call of the launch signs
            // in again; SignInReportAndShowScoresAndProgress expects State() to be false after a
            // relaunch.
            typeof(Services).GetField("connections", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            // Program.Start builds the scene and returns its controller. The two-second wait that
            // follows lets the menu finish coming up before any assertion.
            game = Program.Start();
            Run("wait 2");
        }

        /// <summary>
        /// A launch of a player past the fly tutorial.
        /// </summary>
        private void Played(params object[] stored)
        {
            // The tutorial flag takes the first pair and the caller's pairs are copied behind it.
            // Played("counter.currency", 60) therefore launches with {"counter.tutorial", 1,
            // "counter.currency", 60}.
            object[] all = new object[stored.Length + 2];
            all[0] = "counter.tutorial";
            all[1] = 1;
            stored.CopyTo(all, 2);
            Launch(all);
        }

        /// <summary>
        /// Commands run in order, each through Program.Command; "wait" commands advance game time,
        /// so their place in the list matters.
        /// </summary>
        private static void Run(params string[] commands)
        {
            foreach (string command in commands)
            {
                Program.Command(command);
            }
        }

        /// <summary>
        /// What the commands print.
        /// </summary>
        private static string Output(params string[] commands)
        {
            return Output(() => Run(commands));
        }

        /// <summary>
        /// Console.Out is swapped for a StringWriter while play runs and restored in finally, even
        /// when a command or an assertion throws, so later output is not lost into a discarded
        /// writer.
        /// </summary>
        private static string Output(Action play)
        {
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                play();
            }
            finally
            {
                Console.SetOut(console);
            }
            // Returns everything written during play, such as "OpenURL: ..." lines, "Vibrate" or
            // billing messages.
            return output.ToString();
        }

        private static string Shown(Telretor.Entities.Text label)
        {
            // The game's text entity carries a Unity UI Text component, and the string it holds is
            // what the player sees.
            return label.GetComponent<UnityEngine.UI.Text>().text;
        }

        private int Gems
        {
            // The gem balance is read straight from the counter's live values, not from storage,
            // so it reflects changes that have not been saved yet.
            get { return game.counter.values.currency; }
        }

        /// <summary>
        /// An element of the pool placed on the track in the character's path, dz ahead.
        /// </summary>
        private Node Ahead(Pool pool, float dz)
        {
            // Placed at the character's x, on the ground at y 0, and dz further along z, the
            // running direction. With the character at z 30 and dz 8, the element lands at z 38.
            Node node = pool.Create();
            Node_Position.SetPosition(node, game.character.GetPositionX(), 0, game.character.GetPositionZ() + dz);
            return node;
        }

        /// <summary>
        /// A block in the character's path; the game-over flow runs 1 s after the hit.
        /// </summary>
        private void Crash()
        {
            // A block 8 units ahead at the character's x. The two-second wait covers reaching it
            // plus the flow's delay, and the assertion that follows proves the hit destroyed the
            // character.
            Ahead(game.elements.figure.firegure10, 8);
            Run("wait 2");
            Assert.False(game.character.states.create);
        }

        private void Start()
        {
            // A tap at y 1000, above the 200-pixel strip that
            // ATapStartsTheRaceAboveTheLowest200Pixels shows ignores taps; the one-second wait
            // lets the state change to GAME.
            Run("down 540 1000", "up 540 1000", "wait 1");
            Assert.Equal(Controller.State.GAME, game.state);
        }

        /// <summary>
        /// A race lost at once: the crash, the revive offer closed, the finish screen.
        /// </summary>
        private void ToFinish()
        {
            Start();
            Crash();
            // Closing the revive offer gives up the race, so the finish screen follows after a
            // one-second wait.
            Run("click screens.revive.OnClose", "wait 1");
            Assert.Equal(Controller.State.FINISH, game.state);
        }

        [Fact]
        public void LaunchShowsTheMenuFromTheSavedState()
        {
            // States are stored as ints, hence the casts. Stored track 4 shows as "TRACK 5", so
            // the label is one higher than the stored track number.
            Launch("store.element.1000.state", (int)Reference.State.NORMAL, "store.element.1002.state", (int)Reference.State.SELECTED,
                "counter.track.current", 4, "sound.state", (int)Sound.State.DISABLED);

            Assert.Equal(Controller.State.MENU, game.state);
            Assert.True(game.screens.menu.states.create && game.screens.game.states.create && game.screens.task.states.create);
            // Skin 1002 was stored as selected, and the character wears its texture, so the saved
            // choice reaches both the store and the model.
            Assert.Equal(Reference.State.SELECTED, game.screens.store.GetReferenceByIndex(1002).state);
            Assert.Equal("Skin1002", game.character.GetComponent<Renderer>().material.mainTexture.name);
            Assert.Equal("TRACK 5", Shown(game.screens.game.texts.track));
            Assert.True(game.screens.menu.normalLine.states.create);
            Assert.False(game.screens.menu.endlessLine.states.create);
            Assert.Equal("SoundOff", game.screens.menu.buttons.btnSound.GetComponent<UnityEngine.UI.Image>().sprite.name);
            // Bots are already placed ahead of the character while the menu is showing, before any
            // race starts.
            Assert.Contains(game.elements.bot.GetElements(), bot => bot.states.create && bot.GetPositionZ() > game.character.GetPositionZ());
        }

        /// <summary>
        /// The next day pays slot 3; after a 48 h gap day 1 comes again (left open, its count-down
        /// closes the screen); after day 7 day 1 comes again.
        /// </summary>
        [Theory]
        [InlineData(25, 2, 3, 3, 150)]
        [InlineData(49, 5, 1, 1, 0)]
        [InlineData(25, 7, 1, 1, 50)]
        public void DailyRewardOnALaunchADayLater(int hoursAgo, int index, int day, int stored, int gems)
        {
            // The last claim is set hoursAgo hours before now, with the last claimed day in
            // promotion.index. In the first row, 25 h and index 2 open day 3, which is claimed for
            // 150 gems; in the second, the 49 h gap falls back to day 1 with nothing claimed.
            Played("promotion.time", Times.Now() - Times.Hours(hoursAgo), "promotion.index", index);
            Assert.Equal(Controller.State.PROMOTION, game.state);
            Assert.Equal(day, game.screens.promotion.GetIndex());
            // The day on show is already written to storage when the screen opens, before any
            // claim.
            Assert.Equal(stored, Storage.GetInt("promotion.index"));
            // The count-down starts a full day out; the pattern allows up to about ten seconds to
            // have passed since the launch.
            Assert.Matches("^(24:00:00|23:59:5[0-9])$", Shown(game.screens.promotion.GetComponentInChildren<Telretor.Application.Misc.DisplayPromotionCounter>().text));

            string closed;
            if (gems > 0)
            {
                // Clicks the next day's slot first (day % 7 + 1, so 4 after day 3 and 1 after day
                // 7), then the current slot twice. The balance check after the clicks shows that
                // only one of the three clicks paid.
                Run("click screens.promotion.element" + (day % 7 + 1), "click screens.promotion.element" + day, "click screens.promotion.element" + day);
                Assert.Equal(gems, Gems);
                // The screen closes during this wait, and the console text captured meanwhile must
                // contain an OpenURL line.
                closed = Output("wait 3");
            }
            else
            {
                // The count-down reaches its deadline.
                Storage.SetInt("promotion.time", Times.Now() - Times.Hours(24));
                closed = Output("wait 3");
            }
            Assert.Equal(Controller.State.MENU, game.state);
            Assert.False(game.screens.promotion.states.create);
            Assert.Contains("OpenURL", closed);
            // The balance is unchanged once the screen has closed, so closing pays nothing extra.
            Assert.Equal(gems, Gems);

            if (gems > 0)
            {
                // A launch later that day shows the claimed day again.
                Played();
                // The screen is reopened by hand; it must show the claimed day rather than move on
                // to the next one.
                Run("click screens.promotion.Show");
                Assert.Equal(day, game.screens.promotion.GetIndex());
            }
        }

        [Fact]
        public void ModeSwitchResetsTheRaceForTheMode()
        {
            Played();
            // Endless mode swaps the underline and colours on the menu, switches the race to track
            // 241, shows the endless widget and hides the track label.
            Run("click screens.menu.OnEndless");
            Assert.Equal(Controller.GameType.ENDLESS, game.gameType);
            Assert.True(game.screens.menu.endlessLine.states.create);
            Assert.False(game.screens.menu.normalLine.states.create);
            Assert.Equal(game.screens.menu.selColor, game.screens.menu.txtEndless.GetComponent<UnityEngine.UI.Text>().color);
            Assert.Equal(241, game.race.GetTrack());
            Assert.True(game.screens.game.endless.componentEndless.states.create);
            Assert.False(game.screens.game.texts.track.gameObject.activeInHierarchy);

            Run("click screens.menu.OnPlay");
            Assert.Equal(Controller.GameType.NORMAL, game.gameType);
            Assert.True(game.screens.menu.normalLine.states.create);
            Assert.Equal(game.screens.menu.unSelColor, game.screens.menu.txtEndless.GetComponent<UnityEngine.UI.Text>().color);
            // Going back to normal mode resets the race to track 1, whose length is 2280;
            // TheRaceLaysTheTrackAndItsPieces divides by this value for the progress bar.
            Assert.Equal(2280, game.race.GetTrackDistance());
            Assert.Equal("TRACK 1", Shown(game.screens.game.texts.track));
        }

        [Fact]
        public void SoundToggleTakesMusicAlong()
        {
            Played();
            // Music is turned off on its own first, through the settings popup.
            Run("click popups.more.Show", "click popups.more.OnMusic", "click popups.more.OnClose");
            Assert.Equal(Music.State.DISABLED, Music.state);

            Run("click screens.menu.OnSound");
            Assert.Equal(Sound.State.DISABLED, Sound.state);
            // Turning sound off leaves the music off.
            Assert.Equal(Music.State.DISABLED, Music.state);
            Assert.Equal("SoundOff", game.screens.menu.buttons.btnSound.GetComponent<UnityEngine.UI.Image>().sprite.name);

            Run("click screens.menu.OnSound");
            Assert.Equal(Sound.State.ENABLED, Sound.state);
            // Turning sound back on also turns the music on, even though the music was switched
            // off separately before.
            Assert.Equal(Music.State.ENABLED, Music.state);
            Assert.Equal("SoundOn", game.screens.menu.buttons.btnSound.GetComponent<UnityEngine.UI.Image>().sprite.name);
        }

        [Fact]
        public void ATapStartsTheRaceAboveTheLowest200Pixels()
        {
            Played();
            // A tap at y 150 lies inside the lowest 200 pixels, so the menu stays.
            Run("down 540 150", "up 540 150", "wait 1");
            Assert.Equal(Controller.State.MENU, game.state);

            Start();
            Assert.False(game.screens.menu.states.create);
            Assert.True(game.screens.game.progress.states.create);
            // After the one-second start the character has already passed z 20.
            Assert.True(game.character.GetPositionZ() > 20);
        }

        [Fact]
        public void DragSteersAndTheCameraFollowsWithinBounds()
        {
            Played();
            Start();
            Node camera = game.cameras.main;
            // Dragging 250 pixels, from x 540 to 790, moves the ball 2.5 units, or 0.01 per pixel.
            // The camera follows at half that (1.25), rolls 5 degrees and stands at height 2.2.
            Run("down 540 1000", "move 540 1000", "move 790 1000", "wait 0.2");
            Assert.Equal(2.5, game.character.GetPositionX(), 1);
            Assert.Equal(1.25, camera.GetPositionX(), 2);
            Assert.Equal(5, camera.transform.localEulerAngles.z, 1);
            Assert.Equal(2.2, camera.GetPositionY(), 1);

            // Another 750 pixels would mean 10 units, but the ball stops at x 4.5 and the camera
            // at x 2 with a 9-degree roll, which are the bounds this test pins.
            Run("move 1540 1000", "wait 0.2");
            Assert.Equal(4.5, game.character.GetPositionX(), 1);
            Assert.Equal(2, camera.GetPositionX(), 1);
            Assert.Equal(9, camera.transform.localEulerAngles.z, 1);

            // After a release the next drag starts from where the character is.
            Run("up 1540 1000", "down 240 1000", "move 240 1000", "wait 0.2");
            // The new drag has not moved since it went down at x 240, so the ball stays at 4.5; no
            // jump to the new finger position.
            Assert.Equal(4.5, game.character.GetPositionX(), 1);
        }

        [Fact]
        public void TheRaceLaysTheTrackAndItsPieces()
        {
            Played();
            // Hue and curvature are read before the start so the end of the test can show that the
            // race changed them.
            float hue = game.environment.GetColorH(), curve = game.curvature.GetPositionX();
            Start();

            // A bot at the side and a block in its way: the bot dodges it.
            Bot bot = (Bot)game.elements.bot.Create();
            // The bot is placed in the lane at x 4, 20 units ahead; OnActive sets it going. The
            // block sits 40 units further on in the same lane.
            Node_Position.SetPosition(bot, 4, 0.5, game.character.GetPositionZ() + 20);
            bot.OnActive();
            Node block = game.elements.figure.firegure10.Create();
            Node_Position.SetPosition(block, 4, 0, bot.GetPositionZ() + 40);

            int gems = Gems;
            Node coin = Ahead(game.elements.coin.elements, 5);
            // Up to 60 steps of 0.01 s, stopping once the coin is gone; the balance then has to be
            // exactly one higher.
            for (int i = 0; i < 60 && coin.states.create; i++)
            {
                Run("wait 0.01");
            }
            Assert.Equal(gems + 1, Gems);

            Ahead(game.elements.boost.elements, 5);
            Run("wait 0.3");
            Assert.True(game.character.GetBoost() > 0);

            // Waits up to 90 × 0.02 s = 1.8 s for the bot's "move" tween to begin. 0.2 s later its
            // x has to be below 3.5, that is, moved out of the block's lane at 4.
            for (int i = 0; i < 90 && bot.GetTween("move") == null; i++)
            {
                Run("wait 0.02");
            }
            Run("wait 0.2");
            Assert.True(bot.GetPositionX() < 3.5);

            // A mile sign pays 5 gems or starts a flight.
            Ahead(game.elements.mileSign, 5);
            Run("wait 2");
            // The earlier coin gave 1 gem, so a paying sign makes at least gems + 6.
            Assert.True(Gems >= gems + 6 || game.character.IsInFly());

            Assert.Contains(game.elements.plane.current.GetElements(), tile => tile.states.create && tile.GetPositionZ() > game.character.GetPositionZ() + 100);
            Assert.NotEmpty(game.elements.events.GetElements());
            // Reflection over every field of the Figure group, each cast to Pool. At least one
            // pool must hold a live figure laid at z 200 or beyond.
            Assert.Contains(typeof(Controller.Elements.Figure).GetFields(), f => ((Pool)f.GetValue(game.elements.figure)).GetElements().Exists(n => n.states.create && n.GetPositionZ() >= 200));
            Assert.Contains(game.elements.bot.GetElements(), b => b.states.create && Node_Physics.GetVelocityZ(b) > 15);
            int place = game.character.GetRacePosition();
            Assert.Equal(place.ToString(), Shown(game.screens.game.texts.positionValue));
            Assert.Equal(game.environment.PositionIndex(place), Shown(game.screens.game.texts.positionIndex));
            // Progress is distance over the track length: at z 1140 the bar reads 1140 / 2280 =
            // 0.5, checked to two decimals.
            Assert.Equal(game.character.GetPositionZ() / 2280, game.screens.game.progressForeground.GetProgress(), 2);
            Assert.NotEqual(hue, game.environment.GetColorH());
            Assert.NotEqual(curve, game.curvature.GetPositionX());

            // A trampoline is a box tilted up: the ball running onto it leaves the ground (shielded
            // from the blocks the track may have laid there).
            game.character.ReviveInvulnerable();
            Ahead(game.elements.trampoline, 6);
            float top = 0;
            // 60 steps of 0.02 s cover 1.2 s; the highest y seen has to pass 1.
            for (int i = 0; i < 60; i++)
            {
                Run("wait 0.02");
                top = System.Math.Max(top, game.character.GetPositionY());
            }
            Assert.True(top > 1);
        }

        [Fact]
        public void FlightsSpendAChargeAndTheFirstIsTheTutorial()
        {
            // Launched without the tutorial flag, and with no flight charges. The fly button in
            // the menu opens the store on the item tab instead.
            Launch();
            Run("click screens.game.BtnUseFly");
            Assert.Equal(Controller.State.STORE, game.state);
            Assert.True(game.screens.store.tabItem.states.create);
            Run("click screens.store.OnBack", "wait 1");
            Assert.Equal(Controller.State.MENU, game.state);

            Start();
            Assert.True(game.screens.game.tutorialFly.states.create);
            // The tutorial slows the game to half speed.
            Assert.Equal(0.5f, Time.timeScale);

            // A crash before the tap: the revive runs at full speed and brings the tutorial back.
            Crash();
            Run("wait 2");
            Assert.Equal(Controller.State.REVIVE, game.state);
            Assert.Equal(1f, Time.timeScale);
            Run("click screens.revive.OnAction", "wait 3");
            Assert.Equal(0.5f, Time.timeScale);
            Assert.True(game.screens.game.tutorialFly.states.create);
            int gems = Gems;
            // A touch at y 600, held 0.1 s and released, starts the free tutorial flight. It shows
            // 10.0 seconds, returns time to full speed, hides the tutorial and stores the flag.
            Run("down 540 600", "wait 0.1", "up 540 1000");
            Assert.True(game.character.IsInFly());
            Assert.Equal("10.0", Shown(game.screens.game.texts.flyTime));
            Assert.Equal(1f, Time.timeScale);
            Assert.False(game.screens.game.tutorialFly.states.create);
            Assert.Equal(1, Storage.GetInt("counter.tutorial"));

            // A coin the flight pulls up to the risen ball counts once.
            Run("wait 2");
            // Clearing the live coins leaves only the one placed next, so the balance moves by
            // exactly that coin.
            game.elements.coin.elements.Clear();
            int pulled = Gems;
            Ahead(game.elements.coin.elements, 5);
            Run("wait 1");
            Assert.Equal(pulled + 1, Gems);

            // The tutorial flight used no charge and there are none, so the button shows the shop
            // message.
            Run("click screens.game.BtnUseFly");
            Assert.Equal("Not enough props to buy in the shop", Shown(game.screens.msgUi.txtMsg));
            game.counter.BuyFly(1);
            game.counter.Save();
            Run("click screens.game.BtnUseFly");
            // Still in flight: the click leaves the newly bought charge unspent, and the counter
            // stays at 1.
            Assert.Equal("1", Shown(game.counter.texts.fly));

            while (game.character.IsInFly())
            {
                Run("wait 0.02");
            }
            // Coins collected during the flights have raised the balance above its value before
            // the tutorial flight.
            Assert.True(Gems > gems);
            Run("click screens.game.BtnUseFly");
            Assert.True(game.character.IsInFly());
            // Once the flight is over, the button spends the charge and starts a new flight.
            Assert.Equal("0", Shown(game.counter.texts.fly));
        }

        [Fact]
        public void ACrashOffersARevive()
        {
            Played("counter.currency", 60);
            Start();
            // Vibration is on by default, so the hit prints a vibrate call.
            Assert.Contains("Vibrate", Output(Crash));
            Assert.Equal(Controller.State.REVIVE, game.state);
            Assert.Equal("50", Shown(game.screens.revive.texts.reviveCost));
            // The count-down drops by one for each second waited.
            int count = int.Parse(Shown(game.screens.revive.textCountDown));
            Run("wait 1");
            Assert.Equal(count - 1, int.Parse(Shown(game.screens.revive.textCountDown)));

            Run("click screens.revive.OnBuy");
            // The first revive costs 50 of the 60 gems, leaving 10.
            Assert.Equal(10, Gems);
            Run("wait 2");
            Assert.Equal(Controller.State.GAME, game.state);
            Assert.True(game.character.states.create);

            // A hit destroys the character; the second revive costs 70.
            game.character.Destroy();
            Run("wait 2");
            Assert.Equal("70", Shown(game.screens.revive.texts.reviveCost));
            // With 10 gems the 70-gem revive is refused and the offer stays open; OnAction then
            // revives without spending gems.
            Run("click screens.revive.OnBuy");
            Assert.Equal("Not enough Gems", Shown(game.screens.msgUi.txtMsg));
            Assert.Equal(Controller.State.REVIVE, game.state);
            Run("click screens.revive.OnAction", "wait 2");
            Assert.True(game.character.states.create);

            game.character.Destroy();
            Run("wait 2", "click screens.revive.OnAction", "wait 2");
            // The counter has recorded three revives: the bought one and two through OnAction.
            Assert.Equal(3, game.counter.reviveTime);

            // After three revives a crash goes straight to the finish.
            game.character.Destroy();
            Run("wait 2");
            Assert.Equal(Controller.State.FINISH, game.state);
            Assert.False(game.screens.revive.states.create);
        }

        [Fact]
        public void TheTopThreeWinTheTrackTheOthersRestart()
        {
            // Seeded with 10 flight charges, plus award and pass progress stored for the track.
            Played("counter.track.awardLv", 3, "counter.track.passLv", 2, "counter.track.passLvCoin", 60, "counter.fly", 10);
            Start();
            // Flying all the way, over every obstacle and ahead of the bots.
            for (int i = 0; i < 6000 && game.character.GetPositionZ() < game.race.GetTrackDistance(); i++)
            {
                Run("click screens.game.BtnUseFly");
            }
            Assert.Contains(game.elements.plane.finish.GetElements(), tile => tile.states.create);
            // The finish tiles are live; 2.2 s later the finish screen shows a win for a place
            // from 1 to 3.
            Run("wait 2.2");
            Assert.Equal(Controller.State.FINISH, game.state);
            Assert.InRange(game.character.GetRacePosition(), 1, 3);
            Assert.Equal("WIN", Shown(game.screens.finish.texts.status));
            // The ball rolls on past the line and may pick up a few more coins; with the bots off
            // the track none shoves it back behind the camera, which would end it and offer a revive.
            game.elements.bot.Clear();
            int gems = Gems;
            Run("wait 4");
            Assert.Equal(1f, game.screens.finish.imgLv3.fillAmount);
            // The seeded 60-gem pass reward arrives, plus up to 10 coins picked up on the run-out.
            Assert.InRange(Gems, gems + 60, gems + 70);
            // Winning moves the current track from 0 to 1 (shown as "TRACK 2" below) and resets
            // the pass level to 0.
            Assert.Equal(1, game.counter.values.track.current);
            Assert.Equal(0, game.counter.values.track.passLv);
            gems = Gems;
            Run("click screens.finish.OnVideo");
            // The video reward adds 50; the 2 gems of slack are for coins still being picked up.
            Assert.InRange(Gems, gems + 50, gems + 52);
            Run("click screens.finish.buttons.start", "click screens.finish.OnBtnStart", "wait 1");
            Assert.Equal(Controller.State.MENU, game.state);
            Assert.Equal("TRACK 2", Shown(game.screens.game.texts.track));
            Assert.False(game.screens.menu.other.states.create);
            // The next race's bots wait at rest on the grid.
            Run("wait 2");
            Assert.DoesNotContain(game.elements.bot.GetElements(), bot => bot.states.create && bot.GetVelocityZ() != 0);

            // A lost race: the revive offer runs out.
            Start();
            Crash();
            // Six seconds cover the delay after the hit and the revive count-down running out
            // without a choice.
            Run("wait 6");
            Assert.Equal(Controller.State.FINISH, game.state);
            Assert.Equal("FAILED", Shown(game.screens.finish.texts.status));
            // After a loss the finish screen offers restart instead of start, and going home shows
            // the menu's other panel, which was hidden after the win.
            Assert.True(game.screens.finish.buttons.restart.states.create);
            Assert.False(game.screens.finish.buttons.start.states.create);
            Run("click screens.finish.OnHome", "wait 1");
            Assert.Equal(Controller.State.MENU, game.state);
            Assert.True(game.screens.menu.other.states.create);
        }

        [Fact]
        public void EndlessRunsCountTheDistance()
        {
            Played("counter.maxDistance", 10, "counter.rewardDistance", 990);
            Run("click screens.menu.OnEndless");
            Start();
            Run("wait 1");
            // The displayed distance is z minus 10, rounded; one less than that is also accepted,
            // because the label may lag the position.
            int distance = (int)System.Math.Round(game.character.GetPositionZ() - 10);
            Assert.InRange(int.Parse(Shown(game.screens.game.endless.distance)), distance - 1, distance);
            // The best distance shows the seeded record of 10 during the run.
            Assert.Equal("10", Shown(game.screens.game.endless.distanceBest));

            Crash();
            Run("click screens.revive.OnClose", "wait 1");
            Assert.Equal(Controller.State.FINISH, game.state);
            Assert.Equal("NEW RECORD", Shown(game.screens.finish.texts.status));
            int run = game.counter.values.distance;
            Assert.Equal(run, game.counter.values.maxDistance);
            Assert.Equal(run.ToString(), Shown(game.screens.finish.texts.curDistance));
            int gems = Gems;
            Run("wait 3");
            Assert.Equal(gems + 50, Gems);
            // The stored count crosses 1000, which pays 50 gems and keeps the remainder: a 30-unit
            // run gives 990 + 30 = 1020, so 50 gems are paid and 20 kept.
            Assert.Equal(990 + run - 1000, game.counter.values.rewardDistance);

            // A shorter run is no record.
            Run("click screens.finish.OnRestart", "wait 1");
            Start();
            Crash();
            Run("click screens.revive.OnClose", "wait 1");
            Assert.Equal("FINISHED", Shown(game.screens.finish.texts.status));
            // The shorter second run leaves the record, and the label showing it, at the first
            // run's distance.
            Assert.Equal(run, game.counter.values.maxDistance);
            Assert.Equal(run.ToString(), Shown(game.screens.finish.texts.maxDistance));
        }

        [Fact]
        public void TheStoreOpensFromMenuAndFinishAndGoesBack()
        {
            Played();
            Run("click screens.menu.OnShop");
            Assert.Equal(Controller.State.STORE, game.state);
            Assert.True(game.screens.store.tabStore.states.create);
            Run("click screens.store.OnTabItem");
            Assert.True(game.screens.store.tabItem.states.create && !game.screens.store.tabStore.states.create);
            Run("click screens.store.OnTabBall");
            Assert.True(game.screens.store.tabBall.states.create && !game.screens.store.tabItem.states.create);

            // The store video pays 50, and the first coin pack is declined by billing.
            Run("click screens.store.OnVideo");
            Assert.Equal(50, Gems);
            Assert.Contains("declined", Output("click screens.store.OnCoin1"));
            Run("click screens.store.OnAd");
            Assert.True(game.screens.removeAdUi.states.create);
            // The remove-ads screen pauses the game until it is closed.
            Assert.Equal(0f, Time.timeScale);
            Assert.Contains("declined", Output("click screens.removeAdUi.OnRemoveAd"));
            Assert.Contains("Restore", Output("click screens.removeAdUi.OnRestore"));
            Run("click screens.removeAdUi.OnClose");
            Assert.Equal(1f, Time.timeScale);
            Assert.False(AdsManager.Instance.HasRemoveAd());
            // Neither billing call changed anything: ads stay on and the balance stays at the
            // video's 50.
            Assert.Equal(50, Gems);

            Run("click screens.store.OnBack", "wait 1");
            Assert.Equal(Controller.State.MENU, game.state);
            Assert.False(game.screens.store.states.create);

            ToFinish();
            // Back from a store opened on the finish screen returns to that finish screen, not to
            // the menu.
            Run("click screens.finish.OnStore", "click screens.store.OnBack", "wait 1");
            Assert.Equal(Controller.State.FINISH, game.state);
            Assert.True(game.screens.finish.states.create);
        }

        [Fact]
        public void ItemsCost100GemsOrAVideo()
        {
            Played("counter.currency", 250);
            Run("click screens.menu.OnShop", "click screens.store.OnTabItem");
            // A shield and a flight cost 100 each, taking 250 gems down to 50.
            Run("click screens.store.OnBuyShield", "click screens.store.OnBuyFly");
            Assert.Equal(50, Gems);
            Assert.Equal("4", Shown(game.counter.texts.shield));
            Assert.Equal("2", Shown(game.counter.texts.fly));

            Run("click screens.store.OnBuyFly");
            // The third purchase is refused with the balance and the flight count left unchanged.
            Assert.Equal("Not Enough Gems", Shown(game.screens.msgUi.txtMsg));
            Assert.Equal(50, Gems);
            Assert.Equal("2", Shown(game.counter.texts.fly));

            // The free flight comes from a video and costs no gems.
            Run("click screens.store.OnFreeFly");
            Assert.Equal("3", Shown(game.counter.texts.fly));
            Assert.Equal(50, Gems);
        }

        [Fact]
        public void SkinsAreSelectedOrBoughtAndWorn()
        {
            Played("counter.currency", 300);
            Run("click screens.menu.OnShop", "click screens.store.OnTabBall", "wait 1");
            // Skin 1 is selected at no cost, and the character wears it at once.
            Run("click skins.1.OnAction");
            Assert.Equal(Reference.State.SELECTED, game.screens.store.GetReferenceByIndex(1001).state);
            Assert.Equal(Reference.State.NORMAL, game.screens.store.GetReferenceByIndex(1000).state);
            Assert.Equal("Skin1001", game.character.GetComponent<Renderer>().material.mainTexture.name);

            Run("click skins.3.OnAction");
            // Skin 3 costs 200 of the 300 gems, and selecting it moves skin 1 back to normal.
            Assert.Equal(100, Gems);
            Assert.Equal(Reference.State.SELECTED, game.screens.store.GetReferenceByIndex(1003).state);
            Assert.Equal(Reference.State.NORMAL, game.screens.store.GetReferenceByIndex(1001).state);

            // Store element 4 is the one the skins.4 click acts on; its x is recorded to show that
            // the refused purchase shakes the tile.
            Node tile = ((Telretor.Application.UI.Store.Element)game.screens.store.GetElements()[4]).element;
            float x = tile.GetPositionX();
            Run("click skins.4.OnAction", "wait 0.1");
            Assert.NotEqual(x, tile.GetPositionX());
            Assert.Equal("Not Enough Gems", Shown(game.screens.msgUi.txtMsg));
            Assert.Equal(Reference.State.LOCKED, game.screens.store.GetReferenceByIndex(1004).state);
            Assert.Equal(100, Gems);

            // A relaunch keeps the bought skin selected and worn.
            Launch();
            Assert.Equal(Reference.State.SELECTED, game.screens.store.GetReferenceByIndex(1003).state);
            Assert.Equal("Skin1003", game.character.GetComponent<Renderer>().material.mainTexture.name);
        }

        [Fact]
        public void SettingsToggleWithTheirIconsAndLink()
        {
            Played();
            Run("click popups.more.Show");
            Telretor.Application.Popups.More more = game.popups.more;
            Assert.True(more.states.create);
            Assert.Equal("vibrationEnable", more.buttons.vibration.icon.GetComponent<UnityEngine.UI.Image>().sprite.name);

            // Each button toggles its setting off and swaps its icon to the matching "Disable"
            // sprite.
            Run("click popups.more.OnVibration", "click popups.more.OnSound", "click popups.more.OnMusic");
            Assert.Equal(Vibration.State.DISABLE, Vibration.state);
            Assert.Equal(Sound.State.DISABLED, Sound.state);
            Assert.Equal(Music.State.DISABLED, Music.state);
            Assert.Equal("vibrationDisable", more.buttons.vibration.icon.GetComponent<UnityEngine.UI.Image>().sprite.name);
            Assert.Equal("soundDisable", more.buttons.sound.icon.GetComponent<UnityEngine.UI.Image>().sprite.name);
            Assert.Equal("musicDisable", more.buttons.music.icon.GetComponent<UnityEngine.UI.Image>().sprite.name);

            // The three links print OpenURL lines for the two configured pages and a leaderboard
            // call.
            string links = Output("click popups.more.OnFacebook", "click popups.more.OnTwitter", "click popups.more.OnServices");
            Assert.Contains("OpenURL: " + Settings.facebook, links);
            Assert.Contains("OpenURL: " + Settings.twitter, links);
            Assert.Contains("Leaderboards:", links);
            Run("click popups.more.OnClose");
            Assert.False(more.states.create);
            Start();
            // With vibration off, a crash prints no vibrate call.
            Assert.DoesNotContain("Vibrate", Output(Crash));
        }

        [Fact]
        public void LinksFromTheMenuAndTheFinish()
        {
            Played();
            // The menu links include OnTop, which is the source of the leaderboard line checked
            // only for the menu.
            string menu = Output("click screens.menu.OnRate", "click screens.menu.OnMore", "click screens.menu.OnFacebook", "click screens.menu.OnTop");
            ToFinish();
            string finish = Output("click screens.finish.OnRate", "click screens.finish.OnMore", "click screens.finish.OnFacebook");
            foreach (string links in new[] { menu, finish })
            {
                Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=", links);
                Assert.Contains("OpenURL: https://play.google.com/store/apps/developer?id=", links);
                Assert.Contains("OpenURL: " + Settings.facebook, links);
            }
            Assert.Contains("Leaderboards:", menu);
        }

        [Fact]
        public void TextsAreInThePlayersLanguage()
        {
            SystemLanguage language = UnityEngine.Application.systemLanguage;
            try
            {
                // The language is set before the launch so the labels are built in it; the finally
                // block puts the original back for the tests that follow.
                UnityEngine.Application.systemLanguage = SystemLanguage.ChineseSimplified;
                // Ads are stored as already removed, so the remove-ads button answers with a
                // message instead of starting a purchase.
                Played("ads.removed", 1);
                Assert.Contains(game.screens.menu.GetComponentsInChildren<LocalizationText>(true), label => label.key == "TAP TO PLAY" && label.GetComponent<UnityEngine.UI.Text>().text == "点击开始");
                Assert.Equal("赛道 1", Shown(game.screens.game.texts.track));

                Run("click screens.menu.OnShop", "click screens.store.OnTabItem", "click screens.store.OnBuyFly");
                Telretor.Application.Screens.Msg box = game.screens.msgUi;
                Assert.True(box.states.create);
                Assert.Equal("宝石不足", Shown(box.txtMsg));
                Run("click screens.store.OnAd", "click screens.removeAdUi.OnRemoveAd");
                Assert.Equal("已经购买过了！", Shown(box.txtMsg));
                // After two messages there is still only one message box under the same parent.
                Assert.Single(box.transform.parent.GetComponentsInChildren<Telretor.Application.Screens.Msg>(true));

                Achievement achievement = GameObject.Find("Achievement").GetComponent<Achievement>();
                Assert.Equal("收集20个金币", achievement.references[0].GetName());
                UnityEngine.Application.systemLanguage = SystemLanguage.English;
                // Achievement names follow the current system language each time they are read,
                // without a relaunch.
                Assert.Equal("Collect 20 coins", achievement.references[0].GetName());
            }
            finally
            {
                UnityEngine.Application.systemLanguage = language;
            }
        }

        [Fact]
        public void CurrencyPopupCreditsItsAmountAndCloses()
        {
            Played();
            // The popup shows the amount at once, but the gems arrive only between 0.3 and 0.7 s;
            // it is gone within two seconds more, with no second credit.
            Run("click popups.promotion.Show 300", "wait 0.3");
            Assert.True(game.popups.promotion.states.create);
            Assert.Equal("+300", Shown(game.popups.promotion.text));
            Assert.Equal(0, Gems);
            Run("wait 0.4");
            Assert.Equal(300, Gems);
            Run("wait 2");
            Assert.False(game.popups.promotion.states.create);
            Assert.Equal(300, Gems);
        }

        [Fact]
        public void PurchasesReachBillingAndEndUnpaid()
        {
            // Billing reports its initialization during the launch.
            Assert.Contains("OnInitialized: PASS", Output(() => Played()));
            string billing = Output("click screens.menu.OnShop", "click screens.store.OnCoin1", "click screens.store.OnCoin2", "click screens.store.OnCoin3",
                "click screens.store.OnAd", "click screens.removeAdUi.OnRemoveAd");
            foreach (string product in new[] { "buyCoin1", "buyCoin2", "buyCoin3", "removeAd" })
            {
                // Each of the four products reaches billing and is declined, and no gems or ad
                // removal are granted.
                Assert.Contains("the purchase of " + product + " was declined", billing);
            }
            Assert.Equal(0, Gems);
            Assert.False(AdsManager.Instance.HasRemoveAd());

            // Billing restores on Apple devices; it finds nothing.
            UnityEngine.Application.platform = RuntimePlatform.IPhonePlayer;
            try
            {
                Assert.Contains("Restore Failed!", Output("click screens.removeAdUi.OnRestore"));
            }
            finally
            {
                UnityEngine.Application.platform = RuntimePlatform.Android;
            }

            // Only a purchase billing grants pays: 300 gems for the first pack.
            UnityPurchasing.GrantForTest("buyCoin1");
            Assert.Equal(300, Gems);
            Assert.Equal("Purchase successful!", Shown(game.screens.msgUi.txtMsg));
        }

        [Fact]
        public void ProgressIsKeptBetweenLaunches()
        {
            Played("promotion.time", Times.Now() - Times.Hours(25));
            // A day-1 claim after a 25-hour gap pays 50, the popup adds 300, and the flight and
            // shield cost 200: 50 + 300 − 200 = 150 gems.
            Run("click screens.promotion.element1", "wait 3", "click popups.promotion.Show 300", "wait 1");
            Run("click screens.menu.OnShop", "click screens.store.OnTabItem", "click screens.store.OnBuyFly", "click screens.store.OnBuyShield",
                "click screens.store.OnTabBall", "wait 1", "click skins.1.OnAction", "click screens.store.OnBack", "wait 1");
            Run("click screens.menu.OnSound", "click popups.more.Show", "click popups.more.OnVibration", "click popups.more.OnClose");
            Assert.Equal(150, Gems);

            // After the relaunch, every change from the session above is read back from the prefs
            // file.
            Launch();
            Assert.Equal(Controller.State.MENU, game.state);
            Assert.Equal(150, Gems);
            Assert.Equal("2", Shown(game.counter.texts.fly));
            Assert.Equal("4", Shown(game.counter.texts.shield));
            Assert.Equal("Skin1001", game.character.GetComponent<Renderer>().material.mainTexture.name);
            Assert.Equal(Sound.State.DISABLED, Sound.state);
            Assert.Equal(Music.State.DISABLED, Music.state);
            Assert.Equal(Vibration.State.DISABLE, Vibration.state);
            Assert.Equal(1, Storage.GetInt("counter.tutorial"));
        }

        [Fact]
        public void CrossPromotionOpensTheOtherApp()
        {
            Played();
            Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.example.othergame", Output("click app"));
        }

        [Fact]
        public void CoinAchievementsCountNormalGamesAndPay()
        {
            Played();
            Achievement achievement = GameObject.Find("Achievement").GetComponent<Achievement>();
            // Two coin events in a normal game count 2.
            Run("click achievement.OnCoin", "click achievement.OnCoin");
            Assert.Equal(2, achievement.addCoinNum);
            string spawns = Output(() =>
            {
                // 21 spawn requests: the first 20 print "= True" and the last one "= False".
                for (int i = 0; i < 21; i++)
                {
                    Run("click achievement.GenCoin");
                }
            });
            Assert.Equal(20, spawns.Split("= True").Length - 1);
            Assert.EndsWith("= False", spawns.Trim());

            // In endless mode the coin event is not counted, but a spawn still succeeds.
            Run("click screens.menu.OnEndless", "click achievement.OnCoin");
            Assert.Equal(2, achievement.addCoinNum);
            Assert.Contains("= True", Output("click achievement.GenCoin"));

            // The pass animation pays its 50 gems between 0.5 and 2 s and moves the stored task
            // index to 1.
            Run("click achievement.ShowPassAni", "wait 0.5");
            Assert.Equal(0, Gems);
            Run("wait 1.5");
            Assert.Equal(50, Gems);
            Assert.Equal(1, Storage.GetInt("achievement.taskIndex"));
        }

        [Fact]
        public void SignInReportAndShowScoresAndProgress()
        {
            // An automatic call signs in once a session.
            Played();
            // The first service call signs in, the score is reported, and the leaderboard shows
            // 500; a later 700 is shown in its place.
            string scores = Output("click Services.UpdateLeaderboard 0 500", "click Services.ShowLeaderboards");
            Assert.True(Services.State());
            Assert.Contains(GPGSIds.leaderboard_best_score + ": 500", scores);
            Assert.Contains(GPGSIds.leaderboard_best_score + ": 700", Output("click Services.UpdateLeaderboard 0 700", "click Services.ShowLeaderboards"));

            // The relaunch resets the sign-in flag, and the achievement call then reports its id
            // at 100%.
            Played();
            Assert.False(Services.State());
            Assert.Contains("7: 100%", Output("click Services.UpdateAchievement 7 100", "click Services.ShowAchievements"));
        }
    }
}

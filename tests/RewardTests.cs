/*
 * Drives the main menu's reward features through scripted clicks and waits: the hourly free gift,
 * the prize wheel, the seven-day bonus calendar that gets its time from a local web server, and
 * promo codes. The expected totals assume a starting balance of 1500 read from
 * RewardedVideoController, so each figure is 1500 plus the payouts. Tests plant saved state
 * through PlayerPrefs and then reload the Main scene with Restart, which fakes elapsed time
 * without waiting for it.
 */
using System;
using System.Linq;
using System.Threading;
using Pet;
using UnityEngine;
using Xunit;

public class RewardTests : GameTest
{
    /// <summary>
    /// The balance is read again on every access, so an assert sees the value left by the last Run.
    /// </summary>
    static int Currency { get { return RewardedVideoController.Instance.currency; } }

    /// <summary>
    /// Find reports a missing object by throwing ArgumentException, which is read here as not
    /// active. A found object counts as active without any check of activeSelf.
    /// </summary>
    static bool Active(string path)
    {
        try { return Find(path) != null; }
        catch (ArgumentException) { return false; }
    }

    /// <summary>Runs frames until the web answer has come (tests run frames at once, the network does not).</summary>
    void WaitFor(Func<bool> done)
    {
        // Polls with real sleeps for up to ten seconds of wall clock and runs one frame on each
        // pass, because a response that arrives partway through needs further frames before it is
        // picked up.
        for (var end = DateTime.Now.AddSeconds(10); !done() && DateTime.Now < end; Thread.Sleep(5)) player.Frames(Host.FrameTime);
        // A timeout fails the test here instead of letting it go on with a half-loaded panel.
        Assert.True(done());
        // One extra frame lets the UI react to the answer that has just arrived.
        player.Frames(Host.FrameTime);
    }

    void Restart()
    {
        // Reloading Main makes the scripts read again the PlayerPrefs values just planted; the
        // frame lets their start-up code run.
        Host.LoadScene("Main");
        player.Frames(Host.FrameTime);
    }

    // ---- timed reward ----

    [Fact]
    public void TimedGiftPaysOnceThenCountsDown()
    {
        // The gift's dialog offers +500, and accepting it takes the balance from 1500 to 2000.
        Run("click Play", "wait 0.5", "click FreeGift");
        Assert.Equal("+500", Find("FreeRewardAmount").GetComponent<UILabel>().text);
        Run("click FreeRewardYes", "wait 1");
        Assert.Equal(2000, Currency);
        Assert.False(Active("RewardDialogFree"));
        Assert.False(Find("FreeGift").GetComponent<TimeBasedItem>().available);
        // A fresh claim restarts the one-hour period, so the timer begins in its 59th minute.
        Assert.StartsWith("59m:", Find("FreeGift/Timer").GetComponent<UILabel>().text);
        Assert.False(Active("FreeGift/Glow"));

        // While the gift counts down, tapping it opens nothing and pays nothing.
        Run("click FreeGift", "wait 0.5");
        Assert.False(Active("RewardDialogFree"));
        Assert.Equal(2000, Currency);
    }

    [Fact]
    public void TimedGiftIsAvailableOnceItsPeriodHasPassedSinceTheSavedTime()
    {
        // A claim time planted 1800 seconds ago puts the gift halfway through its 3600-second
        // period: the fill is about 0.5 and 29 minutes are left.
        PlayerPrefs.SetString("timebaseditem_1", DateTime.Now.AddSeconds(-1800).ToBinary().ToString());
        Restart();
        Run("click Play", "wait 0.5");
        var gift = Find("FreeGift").GetComponent<TimeBasedItem>();
        Assert.False(gift.available);
        Assert.InRange(gift.timeIndicator.fillAmount, 0.49f, 0.52f);
        Assert.StartsWith("29m:", Find("FreeGift/Timer").GetComponent<UILabel>().text);

        // 3601 seconds is just past the period, so the gift is ready, labelled FREE! and glowing.
        PlayerPrefs.SetString("timebaseditem_1", DateTime.Now.AddSeconds(-3601).ToBinary().ToString());
        Restart();
        Run("click Play", "wait 0.5");
        Assert.True(Find("FreeGift").GetComponent<TimeBasedItem>().available);
        Assert.Equal("FREE!", Find("FreeGift/Timer").GetComponent<UILabel>().text);
        Assert.True(Active("FreeGift/Glow"));
    }

    // ---- roulette ----

    static Roulette Wheel { get { return Find("Wheel").GetComponent<Roulette>(); } }

    /// <summary>
    /// The prize at the top has a z angle within half a degree of 0. The 360 - z branch covers
    /// angles just below 360, so 359.7 counts as 0.3.
    /// </summary>
    static bool AtTop(RoulettePrize p)
    {
        float z = p.transform.eulerAngles.z;
        return Math.Min(z, 360 - z) < 0.5f;
    }

    [Fact]
    public void FreeSpinTurnsTheWheelPaysThePrizeAtTheTopAndOffersTheVideoSpin()
    {
        // The button's collider is off during the spin, so a second tap can't start another spin.
        Run("click Play", "wait 0.5", "click RouletteButton", "click SpinButton");
        Assert.False(Find("SpinButton").GetComponent<Collider>().enabled);
        Assert.True(Wheel.GetComponent<TweenRotation>().enabled);
        Run("wait 3.5");
        // Single also asserts that exactly one prize sits at the top once the 3.5 second spin
        // ends.
        var first = Wheel.roulettePrizes.Single(AtTop);
        Assert.Equal(1500 + first.num, Currency);
        Assert.False(Active("FreeSpin"));
        Assert.True(Active("VideoSpin"));
        Assert.True(Active("SpinTimer"));

        // The second tap uses the video spin and pays a second top prize on top of the first.
        Run("click SpinButton", "wait 3.5");
        Assert.Equal(1500 + first.num + Wheel.roulettePrizes.Single(AtTop).num, Currency);
        Assert.Equal(2, Wheel.coins);
    }

    [Fact]
    public void TheRollPicksThePrizeWhoseCumulativeChanceCoversIt()
    {
        Run("click Play", "wait 0.5", "click RouletteButton");
        var prizes = Wheel.roulettePrizes;
        // Six prizes at 16 each sum to 96. Zeroing all but one of them forces where the roll
        // lands.
        Assert.Equal(6, prizes.Count);
        Assert.All(prizes, p => Assert.Equal(16, p.chance));
        foreach (var p in prizes) p.chance = 0;
        // With only prize 2 set to 100, the roll falls inside its range and prize 2 must stop at
        // the top.
        prizes[2].chance = 100;
        Run("click SpinButton", "wait 3.5");
        Assert.True(AtTop(prizes[2]));
        Assert.Equal(1500 + prizes[2].num, Currency);

        // No chance covers the roll: the first prize.
        prizes[2].chance = 0;
        // With all chances at zero, nothing covers the roll and prize 0 is the fallback.
        Run("click SpinButton", "wait 3.5");
        Assert.True(AtTop(prizes[0]));
        Assert.Equal(1500 + prizes[2].num + prizes[0].num, Currency);
    }

    // ---- daily rewards ----

    DailyRewardsController OpenBonusPanel()
    {
        Run("click Play", "wait 0.5", "click BonusButton");
        var drc = DailyRewardsController.Instance;
        // Either the seven items are filled once the server answers or the offline dialog shows;
        // either one ends the wait.
        WaitFor(() => drc.rewardItemsMono.Count > 0 || drc.offlineDialog.activeSelf);
        return drc;
    }

    void Claim(DailyRewardsController drc, int day)
    {
        Run("click ClaimButton");
        // A claim goes through the web time, so the flag is polled rather than checked right after
        // the click.
        WaitFor(() => drc.dailyRewards[day].rewardClaimed);
    }

    [Fact]
    public void BonusPanelShowsTheGeneratedWeekAndTheClaimPaysDayOne()
    {
        // WebServer.Start supplies the time source, and the end of the using block disposes it.
        using (WebServer.Start())
        {
            var drc = OpenBonusPanel();
            Assert.True(drc.dailyRewardContainer.activeSelf);
            // Day 7 is a crystal reward; the first six days raise the balance.
            Assert.Equal(new[] { "100", "150", "250", "400", "600", "850", "100" }, drc.rewardItemsMono.Select(d => d.rewardValueLabel.text));
            Assert.Equal("Day 7", drc.rewardItemsMono[6].dayLabel.text);
            Assert.Equal(DailyRewardType.Crystals, drc.dailyRewards[6].rewardType);
            Assert.True(drc.rewardItemsMono[0].activeBg.activeSelf);

            // Reopened, the calendar refreshes its seven days.
            drc.rewardItemsMono[0].rewardValueLabel.text = "";
            Run("click BonusPanelClose", "click BonusButton");
            WaitFor(() => drc.rewardItemsMono[0].rewardValueLabel.text == "100");
            Assert.Equal(7, Find("Days").transform.childCount);

            // Day one pays 100, taking 1500 to 1600. The claim button then locks and the bonus
            // button hides.
            Claim(drc, 0);
            Assert.Equal(1600, Currency);
            Assert.False(Find("ClaimButton").GetComponent<Collider>().enabled);
            Assert.True(drc.rewardItemsMono[0].claimedBg.activeSelf);
            Assert.False(Active("BonusButton"));
        }
    }

    [Fact]
    public void TheDayAfterAClaimOpensTheNextDayAndAMissedDayRestartsTheWeek()
    {
        using (WebServer.Start())
        {
            Claim(OpenBonusPanel(), 0);
            // The saved next-claim time has come.
            PlayerPrefs.SetString("DailyRewardLastClaimDate", DateTime.Now.AddHours(-1).ToBinary().ToString());
            Restart();
            var drc = OpenBonusPanel();
            Assert.Equal(1, drc.currentRewardDay);
            Assert.Equal(7, drc.rewardItemsMono.Count);
            Assert.True(drc.rewardItemsMono[0].claimedBg.activeSelf);
            Assert.True(drc.rewardItemsMono[1].activeBg.activeSelf);
            Claim(drc, 1);
            // Day two adds 150, taking 1600 to 1750.
            Assert.Equal(1750, Currency);

            // A day missed: the week starts again.
            PlayerPrefs.SetString("DailyRewardLastClaimDate", DateTime.Now.AddDays(-2).ToBinary().ToString());
            Restart();
            drc = OpenBonusPanel();
            Assert.Equal(0, drc.currentRewardDay);
            Assert.True(drc.rewardItemsMono[0].activeBg.activeSelf);
            Assert.False(drc.rewardItemsMono[1].claimedBg.activeSelf);
        }
    }

    [Fact]
    public void TheFastTimeWaitsForTheServersDateAndItsSecondsFitALong()
    {
        using (WebServer.Start())
        {
            DateTime now = DateTime.Now;
            DateTime? called = null;
            InternetTime.GetInternetTimeFast(t => called = t);
            // The Date header counts whole seconds; the device clock does not.
            foreach (var t in new[] { InternetTime.GetInternetTimeFast(), called.Value })
            {
                // Both the returning form and the callback form give a time with no sub-second
                // ticks that lies within two seconds of the device clock.
                Assert.Equal(0, t.Ticks % TimeSpan.TicksPerSecond);
                Assert.InRange(t, now.AddSeconds(-2), now.AddSeconds(2));
            }
        }
        // The result exceeds int.MaxValue, so it needs a long.
        Assert.Equal(63902822400L, InternetTime.DateTimeToSeconds(new DateTime(2026, 1, 1)));
    }

    [Fact]
    public void WithoutTheServerTheOfflineDialogShows()
    {
        // Starting and then disposing the server makes sure nothing is listening when the panel
        // opens.
        WebServer.Start().Dispose();
        var drc = OpenBonusPanel();
        Assert.True(drc.offlineDialog.activeSelf);
        Assert.False(drc.dailyRewardContainer.activeSelf);

        // Once a server is up, reopening leaves the offline state and builds the seven days
        // without duplicating them.
        var server = WebServer.Start();
        Run("click BonusPanelClose", "click BonusButton");
        WaitFor(() => drc.dailyRewardContainer.activeSelf);
        Assert.False(drc.offlineDialog.activeSelf);
        Assert.Equal(7, drc.rewardItemsMono.Count);
        Assert.Equal(7, Find("Days").transform.childCount);

        // Losing the server before a claim brings the offline dialog back and pays nothing.
        server.Dispose();
        Run("click ClaimButton");
        Assert.True(drc.offlineDialog.activeSelf);
        Assert.Equal(1500, Currency);
    }

    // ---- promo codes ----

    [Fact]
    public void TypedCodePaysOnceAndClosesTheWindow()
    {
        // SEQUINS adds 1000, taking 1500 to 2500, and is marked used under PromoCode_SEQUINS.
        Run("click Play", "wait 0.5", "click PromoButton", "type PromoInput SEQUINS", "click Redeem");
        Assert.Equal(2500, Currency);
        Assert.False(Active("PromoWindow"));
        Assert.Equal(1, PlayerPrefs.GetInt("PromoCode_SEQUINS"));
    }

    [Fact]
    public void WrongUsedOrExpiredCodeLeavesTheInvalidMessage()
    {
        // Marking SEQUINS used before the restart makes it fail in the same way as an unknown
        // code.
        PlayerPrefs.SetInt("PromoCode_SEQUINS", 1);
        Restart();
        Run("click Play", "wait 0.5", "click PromoButton");
        Assert.False(Active("InvalidCode"));
        // Every failing code keeps the window open, shows the message and leaves the balance
        // untouched.
        foreach (var code in new[] { "WRONG", "SEQUINS", "SPRING2018" })
        {
            Run("type PromoInput " + code, "click Redeem");
            Assert.True(Active("InvalidCode"));
            Assert.True(Active("PromoWindow"));
            Assert.Equal(1500, Currency);
        }
    }
}

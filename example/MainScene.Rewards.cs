/*
 * Builds the reward parts of "Main". RegisterRewardAssets makes the roulette prize and calendar
 * day prefabs and keeps them in static fields, which BuildRoulette and BuildDailyRewards later
 * hand to RouletteManager and DailyRewardsController. BuildRewards fills the dialogs that
 * BuildCurrency already created on rvc, then fills a UIGrid bar on the picture menu with two timed
 * gifts and the roulette, bonus panel and promo code buttons. It reads the shared pictureMenu, ui
 * and rvc fields, so it must run after the builders that set them.
 */
using System.Collections.Generic;
using Pet;
using PromoCodes;
using UnityEngine;
using static Build;

/// <summary>"Main"'s rewards: the timed gifts and the reward dialogs, the roulette,
/// the daily rewards' bonus panel and the promo codes window, opened from a bar of the picture menu.</summary>
public static partial class MainScene
{
    /// <summary>
    /// Both fields are set during registration and stay null until then, so the prefabs handed to
    /// the roulette and calendar exist only if registration ran before the scene was built.
    /// </summary>
    static GameObject prizePrefab, dayPrefab;

    static partial void RegisterRewardAssets()
    {
        // One slot of the wheel: its amount and its icon.
        prizePrefab = Host.Prefab("Prize", typeof(RoulettePrize));
        var prize = prizePrefab.GetComponent<RoulettePrize>();
        // In UI pixels the amount sits 200 above the slot's origin and the icon 150. The icon
        // starts with no sprite.
        prize.text = Label("Amount", prizePrefab.transform, "", new Vector3(0, 200, 0));
        prize.portrait = Sprite("Icon", prizePrefab.transform, null, new Vector3(0, 150, 0));

        // One day of the calendar.
        dayPrefab = Host.Prefab("Day", typeof(UIWidget), typeof(DailyRewardItemMono));
        var day = dayPrefab.GetComponent<DailyRewardItemMono>();
        day.dayLabel = Label("DayName", dayPrefab.transform, "");
        day.rewardIcon = Sprite("Icon", dayPrefab.transform, null);
        day.rewardValueLabel = Label("Value", dayPrefab.transform, "");
        // The claimed and today markers start hidden under each day.
        day.claimedBg = Inactive(Label("Claimed", dayPrefab.transform, "claimed").gameObject);
        day.activeBg = Inactive(Label("Today", dayPrefab.transform, "today").gameObject);
    }

    static partial void BuildRewards()
    {
        // The bar is a child of the picture menu, which BuildMenus creates inactive, so the reward
        // buttons show only while that menu is open.
        var bar = Obj("Rewards", pictureMenu.transform, new Vector3(0, 420, 0), typeof(UIGrid)).transform;
        // The dialogs are filled first. They rely on rvc's dialog objects, which exist because
        // BuildScene calls BuildCurrency before BuildRewards.
        BuildRewardDialogs();
        // Each timed item gets its own itemIndex: 1 and 2 here, and 10 for the roulette's spin
        // button. The free gift's period is 3600 seconds and the video gift's is 1800.
        TimedGift("FreeGift", bar, TypeOfReward.Free, 3600f, 1);
        TimedGift("VideoGift", bar, TypeOfReward.Video, 1800f, 2);
        BuildRoulette(bar);
        BuildDailyRewards(bar);
        BuildPromoCodes(bar);
    }

    static void BuildRewardDialogs()
    {
        RewardDialog(rvc.rewardDialogUIFree.transform, "A free gift:", rvc.rewardAmountLabelFree, "FreeReward");
        RewardDialog(rvc.rewardDialogUI.transform, "Watch a video for:", rvc.rewardAmountLabel, "Reward");
        var bonus = rvc.bonusDialogUI;
        Label("Text", bonus.transform, "Watch a video for a bonus?");
        Button("BonusYes", bonus.transform, rvc, "RewardDialogYes");
        // The close button has no method target; its lambda captures the bonus dialog and just
        // hides it.
        Button("BonusClose", bonus.transform, null, null).GetComponent<UIButton>().onClick.Add(new EventDelegate(() => bonus.SetActive(false)));
    }

    /// <summary>A reward dialog: its text, its amount label, and its yes and close buttons.</summary>
    static void RewardDialog(Transform dialog, string text, UILabel amount, string prefix)
    {
        Label("Text", dialog, text);
        // The amount label was made hidden at the UI root. It is moved into the dialog with its
        // local position kept and then reactivated, so from now on it shows only while its
        // inactive parent dialog is shown.
        amount.transform.SetParent(dialog, false);
        amount.gameObject.SetActive(true);
        Button(prefix + "Yes", dialog, rvc, "RewardDialogYes");
        Button(prefix + "Close", dialog, rvc, "CloseRewardDialog");
    }

    /// <summary>A gift button that is free again `period` seconds after it was taken.</summary>
    static void TimedGift(string name, Transform bar, TypeOfReward type, float period, int index)
    {
        // The UIButton is added as a plain component rather than through Build.Button, so its only
        // click delegate is the ShowUserDialog call added below.
        var go = Obj(name, bar, typeof(BoxCollider), typeof(UI2DSprite), typeof(UIButton));
        var item = Add<TimeBasedItem>(go);
        item.itemIndex = index;
        item.rewardType = type;
        item.timeBetweenOperations = period;
        item.available = true;
        // The fill indicator, glow and timer label are children of the gift button.
        item.timeIndicator = Sprite("Indicator", go.transform, UnityEngine.Sprite.Blank("giftFill"));
        item.availableEffect = Sprite("Glow", go.transform, UnityEngine.Sprite.Blank("giftGlow")).gameObject;
        item.timerLabel = Label("Timer", go.transform, "");
        go.GetComponent<UIButton>().onClick.Add(new EventDelegate(item, "ShowUserDialog"));
    }

    static void BuildRoulette(Transform bar)
    {
        // The panel starts hidden. The bar button's lambda shows it and the close button's lambda
        // hides it again.
        var panel = Inactive(Obj("RoulettePanel", ui));
        Button("RouletteButton", bar, null, null).GetComponent<UIButton>().onClick.Add(new EventDelegate(() => panel.SetActive(true)));
        Add<RewardManager>(Obj("RewardManager", ui));

        var wheel = Obj("Wheel", panel.transform, typeof(UI2DSprite));
        var tween = Add<TweenRotation>(wheel);
        tween.duration = 3f;
        // The rotation tween is disabled so the wheel does not turn when the scene starts. Its
        // duration is 3 seconds.
        tween.enabled = false;
        var roulette = Add<Roulette>(wheel);
        roulette.rollSound = Resources.Load<AudioClip>("Sounds/roll");
        roulette.getRewardSound = Resources.Load<AudioClip>("Sounds/getReward");

        var manager = Add<RouletteManager>(panel);
        manager.prefab = prizePrefab;
        manager.roulette = roulette;
        // Six slots are made, all of money type, with sprites named coins0 to coins5.
        manager.items = new RouletteManager.RouletteItem[6];
        for (int i = 0; i < manager.items.Length; i++)
            manager.items[i] = new RouletteManager.RouletteItem { type = RewardManager.RewardType.money, sprite = UnityEngine.Sprite.Blank("coins" + i) };

        var spin = Obj("SpinButton", panel.transform, new Vector3(0, -400, 0), typeof(BoxCollider), typeof(UI2DSprite));
        // The roulette is given the spin object's collider.
        roulette.theButton = spin.GetComponent<Collider>();
        var item = Add<CustomTimeBasedItem>(spin);
        item.itemIndex = 10;
        item.timeBetweenOperations = 3600f;
        item.available = true;
        item.rouletteScript = roulette;
        item.freeButton = Label("FreeSpin", spin.transform, "Free spin").gameObject;
        item.videoButton = Label("VideoSpin", spin.transform, "Spin for a video").gameObject;
        item.timerLabel = Label("SpinTimer", spin.transform, "");
        item.timeIndicator = Sprite("SpinIndicator", spin.transform, UnityEngine.Sprite.Blank("spinFill"));

        // Close is wired through a lambda on the panel, not through a method of the roulette.
        roulette.btnClose = Button("RouletteClose", panel.transform, null, null).GetComponent<UIButton>();
        roulette.btnClose.onClick.Add(new EventDelegate(() => panel.SetActive(false)));
    }

    static void BuildDailyRewards(Transform bar)
    {
        // The opener and the close button both carry OpenBonusPanel pointing at the same panel.
        // Only the opener sets active to true.
        var panel = Inactive(Obj("BonusPanel", ui));
        var open = Obj("BonusButton", bar, typeof(BoxCollider), typeof(UI2DSprite));
        var opener = Add<OpenBonusPanel>(open);
        opener.bonusPanel = panel;
        opener.active = true;
        var close = Add<OpenBonusPanel>(Obj("BonusPanelClose", panel.transform, typeof(BoxCollider), typeof(UI2DSprite)));
        close.bonusPanel = panel;

        var drc = Add<DailyRewardsController>(Obj("DailyRewards", ui));
        drc.rewardsPeriod = DailyRewardsPeriod.Week;
        drc.generateDailyRewards = true;
        drc.useUIGenerator = true;
        drc.rewardItemPrefab = dayPrefab;
        drc.useOpenButton = true;
        drc.openButton = open;
        var dailySound = Resources.Load<AudioClip>("Sounds/dailyReward");
        // Two reward types share one sound, each with two icons, for example coinsDay0 and
        // coinsDay1.
        drc.rewardItemSprites = new List<DailyRewardSprite>
        {
            new DailyRewardSprite { type = DailyRewardType.Money, getRewardSound = dailySound, activeIcons = new List<Sprite>(Sprites("coinsDay", 2)) },
            new DailyRewardSprite { type = DailyRewardType.Crystals, getRewardSound = dailySound, activeIcons = new List<Sprite>(Sprites("crystalsDay", 2)) },
        };
        var calendar = drc.dailyRewardContainer = Obj("Calendar", panel.transform);
        // The day items go into this UITable at (-300, 300) inside the calendar. The controller is
        // told to use the table with the custom grid type.
        var days = drc.rewardItemsContainer = Obj("Days", calendar.transform, new Vector3(-300, 300, 0), typeof(UITable));
        drc.useTable = true;
        drc.uiTableScript = days.GetComponent<UITable>();
        drc.tableGridType = TableGridType.Custom;
        var claim = Obj("ClaimButton", calendar.transform, new Vector3(0, -300, 0), typeof(UI2DSprite), typeof(BoxCollider));
        Label("ClaimLabel", claim.transform, "Claim");
        drc.claimButton = Add<ClaimButton>(claim);
        // The calendar stays active in the closed panel, so that its claim button wakes when the panel opens.
        drc.offlineDialog = Inactive(Label("OfflineDialog", panel.transform, "No internet connection").gameObject);
        drc.debugCoundownLabel = Label("Countdown", panel.transform, "");
    }

    static void BuildPromoCodes(Transform bar)
    {
        var promo = Add<PromoCodeController>(Obj("PromoCodes", ui));
        var window = promo.promoWindow = Inactive(Obj("PromoWindow", ui));
        // The UILabel and UIInput sit on one object with a collider, and the input's label is the
        // same label the controller holds.
        var inputGo = Obj("PromoInput", window.transform, typeof(BoxCollider));
        promo.userInputLabel = Add<UILabel>(inputGo);
        var input = Add<UIInput>(inputGo);
        input.label = promo.userInputLabel;
        input.defaultText = "Enter a code";
        promo.invalidCode = Label("InvalidCode", window.transform, "Invalid code").gameObject;
        Button("Redeem", window.transform, promo, "CheckPromoCode");
        Button("PromoClose", window.transform, promo, "ClosePromoWindow");
        // The opener is placed on the rewards bar. Redeem and close sit inside the hidden window.
        Button("PromoButton", bar, promo, "OpenPromoWindow");
        // Two codes are set up: SEQUINS gives 1000 with no expiry check, and the second gives 2000
        // with useExpireDate on.
        promo.promoCodes = new List<PromoCode>
        {
            Code("SEQUINS", 1000, false, Vector3.zero),
            Code("SPRING2018", 2000, true, new Vector3(31, 5, 2018)),
        };
    }

    /// <summary>
    /// Each code carries exactly one reward item of Currency type whose value is the given amount.
    /// The expiry vector is passed through unchanged.
    /// </summary>
    static PromoCode Code(string word, int currency, bool useExpireDate, Vector3 expireDate)
    {
        return new PromoCode
        {
            promoWord = word, useExpireDate = useExpireDate, expireDate = expireDate,
            rewardItems = new List<PromoRewardItem> { new PromoRewardItem { type = PromoRewardItemType.Currency, value = currency } },
        };
    }
}

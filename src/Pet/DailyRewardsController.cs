using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;

namespace Pet
{
    public enum DailyRewardType { Money, Crystals, GameItem, Custom }

    /// <summary>
    /// Each value is the number of days in the period.
    /// </summary>
    public enum DailyRewardsPeriod { Week = 7, Month = 30 }

    public enum TableGridType { Custom, Center }

    public class DailyRewardsController : MonoBehaviour
    {
        public static DailyRewardsController Instance;

        [Header("Base Settings")]
        public DailyRewardsPeriod rewardsPeriod;
        [Tooltip("Defaul value 86401")]
        public int updateDayTime = 86401;
        public List<DailyRewardSprite> rewardItemSprites = new List<DailyRewardSprite>();

        [Header("Reward Generator Settings")]
        public bool generateDailyRewards = false;
        public int generatedRewardStartValue = 100;
        public int generatedRewardStepValue = 50;
        public int generatedRewardBonusStep = 7;
        public DailyRewardType mainGeneratedRewardType;
        public DailyRewardType bonusGeneratedRewardType = DailyRewardType.Crystals;

        [Header("Daily Rewards List")]
        public List<DailyRewardItem> dailyRewards = new List<DailyRewardItem>();

        [Header("Common UI Settings")]
        public GameObject dailyRewardContainer;
        public GameObject offlineDialog;
        public ClaimButton claimButton;
        public bool useOpenButton = false;
        public bool hideOpenButtonIfRewardClaimed = true;
        public GameObject openButton;
        public bool closeDailyRewardContainerOnStart = false;

        [Header("UI Generator Settings")]
        public bool useUIGenerator = false;
        public List<DailyRewardItemMono> rewardItemsMono = new List<DailyRewardItemMono>();
        public GameObject rewardItemPrefab;
        public GameObject rewardItemsContainer;

        [Header("UITable Settings")]
        public bool useTable = false;
        public UITable uiTableScript;
        public TableGridType tableGridType;
        public int customTableGridCols = 4;

        [Header("ScrollView Settings")]
        public UIScrollView itemsScrollView;
		public bool needDragScrollView = true;
        public GameObject dragScrollView;
        public UICenterOnChild cocScript;

        [Header("Debug variables")]
        public int currentRewardDay;
        public bool debug = false;
        public UILabel debugCoundownLabel;

        private bool updateOnce = true;

        private bool isUpdated = false;        
        private bool needCountDown = false;
        private bool needToBeCentered = false;

        private DateTime currentDate;
        private DateTime currentInternetDate;
        private DateTime nextClaimDate;

        private string prefKey = "DailyRewardDay";
        private string prefTimeKey = "DailyRewardLastClaimDate";
        
        private TimeSpan difference;

        private void Awake()
        {
            Instance = this;

            if (closeDailyRewardContainerOnStart)
                CloseRewardsWindow();

            if (!debug)
                debugCoundownLabel.gameObject.SetActive(false);
        }

        private void Update()
        {
            UpdateAvalabilityRuntime();
        }

        #region Init regions

        /// <summary>
        /// Init daily rewards if connected to internet
        /// </summary>
        private void InitRewards()
        {
            InternetTime.GetInternetTimeSafe(this, (realDate) =>
            {
                if (realDate != DateTime.MinValue)
                {
                    currentDate = realDate;

                    Init();

                    dailyRewardContainer.SetActive(true);
                    offlineDialog.SetActive(false);
                }
                else
                {
                    dailyRewardContainer.SetActive(false);
                    offlineDialog.SetActive(true);
                }
            });
        }

        /// <summary>
        /// Init Daily Rewards UI
        /// </summary>
        private void Init()
        {
            currentRewardDay = LoadRewardData();

            CheckLastTime();
            GenerateDailyRewards();

            CreateDailyRewardItemsUI();

            if (!needDragScrollView && dragScrollView != null)
                dragScrollView.SetActive(false);

            if (!useOpenButton || (hideOpenButtonIfRewardClaimed && ClaimToday() && !debug))
                openButton.SetActive(false);
        }

        /// <summary>
        /// Claim daily reward
        /// </summary>
        public void ClaimReward()
        {
            if (InternetTime.CheckInternetConnection())
            {
                ClaimCurrentDailyReward();
            }
            else
            {
                dailyRewardContainer.SetActive(false);
                offlineDialog.SetActive(true);
            }
        }

        #endregion

        #region claim regions

        private void ClaimCurrentDailyReward()
        {
            claimButton.DisableButton();

            InternetTime.GetInternetTimeSafe(this, (realDate) =>
            {
                if (realDate != DateTime.MinValue)
                {
                    currentDate = realDate;
                    isUpdated = false;

                    dailyRewards[currentRewardDay].ClaimReward();

                    AudioClip rewardSound = GetRewardSoundByType(dailyRewards[currentRewardDay].rewardType);
                    if (rewardSound != null)
                        SoundPlayer.Instance.PlaySound(rewardSound);

                    if (!useOpenButton || (hideOpenButtonIfRewardClaimed && ClaimToday() && !debug))
                        openButton.SetActive(false);

                    SaveRewardData();
                    UpdateDailyRewards();
                    UpdateDailyRewardItemsUI();
                }
                else
                {
                    dailyRewardContainer.SetActive(false);
                    offlineDialog.SetActive(true);
                }
            });
        }

        // Return true if reward claimed
        public bool ClaimToday()
        {
            if (dailyRewards[currentRewardDay].rewardClaimed)
                return true;

            return false;
        }

        #endregion

        #region save/load data

        private void SaveRewardData()
        {
            DebugLog("Save Reward Data!");

            UpdateLastTime();// save last local time
            PlayerPrefs.SetInt(prefKey, currentRewardDay);
            PlayerPrefs.SetInt(prefKey + "_" + currentRewardDay, 1);
            PlayerPrefs.Save();
        }

        public void UpdateLastTime()
        {
            TimeSpan timeToAdd = new TimeSpan(0, 24 - currentDate.Hour - 1, 60 - currentDate.Minute - 1, 60 - currentDate.Second);
            Debug.Log(timeToAdd);

            if (debug)
                timeToAdd = new TimeSpan(0, 0, updateDayTime);

            nextClaimDate = currentDate.Add(timeToAdd);

            PlayerPrefs.SetString(prefTimeKey, nextClaimDate.ToBinary().ToString());
            needCountDown = PlayerPrefs.HasKey(prefTimeKey);            
        }

        private int LoadRewardData()
        {
            int lastClaimedDay = PlayerPrefs.GetInt(prefKey, 0);

            return lastClaimedDay;
        }

        private void CheckLastTime()
        {
			needCountDown = PlayerPrefs.HasKey(prefTimeKey);
            if (needCountDown)
            {
                long temp = Convert.ToInt64(PlayerPrefs.GetString(prefTimeKey, currentDate.ToBinary().ToString()));
                nextClaimDate = DateTime.FromBinary(temp);

                difference = currentDate.Subtract(nextClaimDate);

                DebugLog("Current difference: " + difference.TotalSeconds);

                /*
                 * Если пользователь НЕ позже обновления дня.
                 */
                if (difference.TotalSeconds >= 0 && difference.TotalSeconds < updateDayTime)
                {
                    if (currentRewardDay < (int)rewardsPeriod - 1)
                    {
                        ++currentRewardDay;
                        claimButton.EnableButton();
                    }
                    else
                    {
                        ResetDailyRewards();
                    }

                    isUpdated = true;
                }
                // Если игрок переводит время назад
                else if (difference.TotalSeconds < 0)
                {
                    isUpdated = false;
                    claimButton.DisableButton();
                }
                /*
                 * Если пользователь пропустил обновление.
                 */
                else if (difference.TotalSeconds > updateDayTime)
                {
                    ResetDailyRewards();

                    isUpdated = true;
                }
            }
        }

        // Refreshing update date runtime
        private void UpdateAvalabilityRuntime()
        {
            if (needCountDown)
            {
                UpdateCurrentDate();
                difference = currentDate.Subtract(nextClaimDate);
                debugCoundownLabel.text = ((int)difference.TotalSeconds).ToString();

                if (ClaimToday())
                {
                    /*
                  * 0 = обновилось
                  * Если дифф больше 0, значит прошли сутки
                  * Обновим страницу и включим возможность для нового получения награды
                  */
                    if (difference.TotalSeconds >= 0 && !isUpdated)
                    {
                        isUpdated = true;

                        DebugLog("Turn on next Reward!");

                        InternetTime.GetInternetTimeSafe(this, (realDate) =>
                        {
                            if (realDate != DateTime.MinValue)
                            {
                                currentDate = realDate;

                                CheckLastTime();
                                UpdateDailyRewards();
                                UpdateDailyRewardItemsUI();
                            }
                            else
                            {
                                dailyRewardContainer.SetActive(false);
                                offlineDialog.SetActive(true);
                            }
                        });
                    }
                }
                else if (difference.TotalSeconds >= updateDayTime)
                {
                    ResetDailyRewards();
                }
            }
        }    

        private void UpdateCurrentDate()
        {
            currentDate = currentDate.AddSeconds(Time.deltaTime);   
        }

        #endregion

        #region reward generator

        /// <summary>
        /// Generate next rewards.
        /// </summary>
        private void GenerateDailyRewards()
        {
            if (generateDailyRewards)
            {
                dailyRewards.Clear();

                int currentMainRewardValue = generatedRewardStartValue;
                int currentBonusRewardValue = generatedRewardStartValue;
                int mainRewardStepCounter = 0;
                int bonusRewardStepCounter = 0;

                for (int i = 0; i < (int)rewardsPeriod; i++)
                {
                    DailyRewardItem rewardItem = new DailyRewardItem();

                    bool bonus = ((i + 1) % generatedRewardBonusStep != 0) ? false : true;

                    if (!bonus)
                    {
                        currentMainRewardValue += generatedRewardStepValue*mainRewardStepCounter;

                        rewardItem.name = mainGeneratedRewardType.ToString() + "_" + currentMainRewardValue;
                        rewardItem.rewardType = mainGeneratedRewardType;
                        rewardItem.rewardValue = currentMainRewardValue.ToString();

                        ++mainRewardStepCounter;
                    }
                    else
                    {
                        currentBonusRewardValue += generatedRewardStepValue * bonusRewardStepCounter;

                        rewardItem.name = bonusGeneratedRewardType.ToString() + "_" + currentBonusRewardValue;
                        rewardItem.rewardType = bonusGeneratedRewardType;
                        rewardItem.rewardValue = currentBonusRewardValue.ToString();

                        ++bonusRewardStepCounter;
                    }

                    rewardItem.rewardIcon = GetRewardIconByType(rewardItem.rewardType);

                    dailyRewards.Add(rewardItem);
                }
            }

            UpdateDailyRewards();
        }
        #endregion

		#region daily rewards controll

        /// <summary>
        /// Update daily reward list.
        /// </summary>
        private void UpdateDailyRewards()
        {
            if (dailyRewards.Count > 0)
            {
                for (int i = 0; i < dailyRewards.Count; i++)
                {
                    dailyRewards[i].rewardIcon = GetRewardIconByType(dailyRewards[i].rewardType);
                    dailyRewards[i].rewardClaimed = (PlayerPrefs.GetInt(prefKey + "_" + i, 0) == 1) ? true : false;

                    if (i == currentRewardDay && !dailyRewards[i].rewardClaimed)
                        dailyRewards[i].rewardActive = true;
                    else
                        dailyRewards[i].rewardActive = false;
                }
            }
            else
            {
                Debug.LogError("Daily Rewards List is Empty!!!");
            }
        }

        private List<Sprite> GetRewardIconByType(DailyRewardType type)
        {
            foreach (DailyRewardSprite icon in rewardItemSprites)
            {
                if (icon.type == type)
                    return icon.activeIcons;
            }

            return null;
        }

        private AudioClip GetRewardSoundByType(DailyRewardType type)
        {
            foreach (DailyRewardSprite icon in rewardItemSprites)
            {
                if (icon.type == type && icon.getRewardSound != null)
                    return icon.getRewardSound;
            }

            return null;
        }

		#endregion

		#region daily rewards items controll

        /// <summary>
        /// Init daily rewards UI components.
        /// </summary>
        private void CreateDailyRewardItemsUI()
        {
            if (itemsScrollView != null)
                itemsScrollView.contentPivot = (tableGridType == TableGridType.Custom) ? UIWidget.Pivot.Center : UIWidget.Pivot.Left;

            if (useTable)
                uiTableScript.columns = (tableGridType == TableGridType.Custom) ? customTableGridCols : 0;

            // Generates the cells once; a reopened window refreshes them below.
            if (useUIGenerator && rewardItemsMono.Count == 0)
            {
                rewardItemsMono.Clear();

                for (int i = 0; i < (int)rewardsPeriod; i++)
                {
                    int dayIndex = i + 1;

                    DailyRewardItem item = dailyRewards[i];

                    GameObject rewardItem = NGUITools.AddChild(rewardItemsContainer, rewardItemPrefab);
                    DailyRewardItemMono rewardItemMono = rewardItem.GetComponent<DailyRewardItemMono>();
                    rewardItemMono.InitItem(dayIndex, item.rewardIcon, item.rewardClaimed, item.rewardActive, item.rewardValue);

                    rewardItemsMono.Add(rewardItemMono);
                }

                needToBeCentered = true;
            }
            else
            {
                if (rewardItemsMono.Count != dailyRewards.Count)
                {
                    Debug.LogError("rewardItemsMono items count != dailyRewards items count!!");
                    return;
                }

                for (int i = 0; i < (int)rewardsPeriod; i++)
                {
                    int dayIndex = i + 1;

                    DailyRewardItem item = dailyRewards[i];

                    DailyRewardItemMono rewardItemMono = rewardItemsMono[i];
                    rewardItemMono.InitItem(dayIndex, item.rewardIcon, item.rewardClaimed, item.rewardActive, item.rewardValue);
                }
            }
        }

        // Setup all left, because of LateUpdate
        private void LateUpdate()
        {
            if (needToBeCentered)
            {
                needToBeCentered = false;

                if (updateOnce)
                {
                    updateOnce = false;

                    if (useTable)
                        uiTableScript.Reposition();

                    if (itemsScrollView != null)
                        itemsScrollView.ResetPosition();
                }

                if (tableGridType == TableGridType.Center)
                {
                    cocScript.CenterOn(rewardItemsMono[currentRewardDay].transform);
                }
            }
        }

        private void UpdateDailyRewardItemsUI()
        {           
            // Over the cells made so far: a reset in Init's CheckLastTime comes before they exist.
            for (int i = 0; i < rewardItemsMono.Count; i++)
            {
                int dayIndex = i + 1;
                DailyRewardItem item = dailyRewards[i];
                DailyRewardItemMono rewardItemMono = rewardItemsMono[i];         

                rewardItemMono.InitItem(dayIndex, item.rewardIcon, item.rewardClaimed, item.rewardActive, item.rewardValue);
            }

            needToBeCentered = true;
        }

        #endregion

        #region common

        /// <summary>
        /// Resets all rewards.
        /// </summary>
        public void ResetDailyRewards()
        {
            needCountDown = false;
            DebugLog("Reset Daily Rewards!");

            PlayerPrefs.DeleteKey(prefKey);
            PlayerPrefs.DeleteKey(prefTimeKey);


            for (int i = 0; i < (int)rewardsPeriod; i++)
            {
                if (PlayerPrefs.HasKey(prefKey + "_" + i))
                    PlayerPrefs.DeleteKey(prefKey + "_" + i);
            }

            currentRewardDay = LoadRewardData();
            CheckLastTime();
            UpdateDailyRewards();

            UpdateDailyRewardItemsUI();

            claimButton.EnableButton();
        }

        public void OpenRewardsWindow()
        {
            InitRewards();
        }

        public void CloseRewardsWindow()
        {
            if (dailyRewardContainer.activeSelf)
                dailyRewardContainer.SetActive(false);
            if (offlineDialog.activeSelf)
                offlineDialog.SetActive(false);
        }

        private void DebugLog(object message)
        {
#if UNITY_EDITOR
            if (debug)
                Debug.Log(message);
#endif
        }

        #endregion

		#region unity default

        private void OnApplicationPause(bool pauseStatus)
        {
            /*
             * Если вернулись из бэкграунда.
             * Проверим состояние ресурса.
             */
            if (!pauseStatus)
            {
                InternetTime.GetInternetTimeSafe(this, (realDate) =>
                {
                    if (realDate != DateTime.MinValue)
                    {
                        currentDate = realDate;
                    }
                    else
                    {
                        dailyRewardContainer.SetActive(false);
                        offlineDialog.SetActive(true);
                    }
                });
            }
        }	

		#endregion
    }
}

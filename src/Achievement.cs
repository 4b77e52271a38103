/*
 * Tracks a coin-collecting task during NORMAL games and pays out its award. OnCoin adds collected
 * coins to addCoinNum, and GenCoin caps how many coins a level may spawn; both act only in NORMAL
 * mode, and OnGame calls Reset when the reset flag is set. ShowPassAni fills the progress bar and
 * then runs PassAchievement, which after a delay credits the current task's award to
 * controller.counter and writes the next task index and zeroed counters to Storage.
 * AchievementEntity is the serializable record for one task: its category, action, thresholds,
 * award and two localized names.
 */
using UnityEngine.UI;
using Telretor.Application.Entities;
using Telretor.Entities;
using System.Collections.Generic;
using Telretor.Application.Achie;
using UnityEngine;
using DG.Tweening;

namespace Telretor.Application
{
    public class Achievement : Entity
    {
        #region 填写字段
        /// <summary>
        /// Image whose fillAmount ShowPassAni sets to 0 and then tweens when a task is passed.
        /// </summary>
        public Image progress;
        public Telretor.Entities.Text achievementName;

        /// <summary>
        /// Task records filled in through the inspector.
        /// </summary>
        [Header("achievement entity items references")]
        public List<AchievementEntity> references;
        #endregion

        /// <summary>
        /// When true, OnGame calls Reset at the start of a NORMAL game; ENDLESS games skip it.
        /// </summary>
        [HideInInspector] public bool reset;
        /// <summary>
        /// PassAchievement stores taskIndex + 1 under "achievement.taskIndex" but does not change
        /// this field itself.
        /// </summary>
        [HideInInspector] public int taskIndex;
        /// <summary>
        /// PassAchievement writes 0 for both finish counters to Storage, not to these fields.
        /// </summary>
        [HideInInspector] public int finishCount1;
        [HideInInspector] public int finishCount2;
        [HideInInspector] public AchievementEntity curAchievement;
        /// <summary>
        /// Zeroed in Storage on pass, like the finish counters.
        /// </summary>
        [HideInInspector] public int maxCoinNum;
        /// <summary>
        /// Running total of coins collected in NORMAL games, raised by OnCoin.
        /// </summary>
        [HideInInspector] public int addCoinNum;
        [HideInInspector] public bool curAchievementPass;
        [HideInInspector] public bool curAchievementFail;
        /// <summary>
        /// GenCoin compares genCoinNum, the coins spawned so far, against lvCoinNum, the per-level
        /// limit.
        /// </summary>
        [HideInInspector] public int genCoinNum;
        [HideInInspector] public int lvCoinNum;
        public Node taskNode;
        public AudioSource coinSound;

        protected override void OnStart()
        {
         
        }

        public virtual void OnMenu()
        {
        }
        public virtual void OnGame()
        {
            if(controller.gameType == Controller.GameType.NORMAL)
            {
                if(reset)
                {
                    Reset();
                }
            }
        }
        public virtual void OnStore()
        {
        }
        public virtual void OnFinish()
        {
        }
        public virtual void OnRevive()
        {
        }
        public virtual void OnCoin(int count = 1)
        {
            // Coins picked up in ENDLESS games are not counted.
            if (controller.gameType != Controller.GameType.NORMAL)
            {
                return;
            }
            addCoinNum += count;
        }
        public virtual bool GenCoin()
        {
            // Outside NORMAL mode every request is allowed, so spawning is unlimited there.
            if (controller.gameType != Controller.GameType.NORMAL)
            {
                return true;
            }
            // With lvCoinNum 3 and genCoinNum 0, three calls return true (genCoinNum becomes 1, 2,
            // 3) and the fourth returns false.
            if (genCoinNum < lvCoinNum)
            {
                genCoinNum += 1;
                return true;
            }
            return false;
        }
        public virtual void Reset()
        {
        }
        public virtual void PassAchievement()
        {
            // The award is copied into a local before the delay, so the callback pays this value
            // even if curAchievement changes meanwhile; curAchievement must be set before calling.
            int award = curAchievement.award;
            // The payout and Storage writes run in the Complete callback after the 0.4 Delay in
            // the sequence, not immediately.
            Sequence(this.Delay(0.4f), 
                this.Complete(() => {
                controller.counter.OnCoin(award);
                controller.counter.Save();
                Sound.Play(this, coinSound);
                controller.counter.Save();
                // Only the stored value advances; the in-memory taskIndex keeps its old value.
                Storage.SetInt("achievement.taskIndex", taskIndex + 1);
                Storage.SetInt("achievement.finishCount1", 0);
                Storage.SetInt("achievement.finishCount2", 0);
                Storage.SetInt("achievement.maxCoinNum", 0);
         
                // Called after all four keys are set.
                Storage.Save();
           }));
        }
        public virtual void Save()
        {
        }
        public virtual void UpdateMenu()
        {
        }
        public virtual void UpdateGame()
        {
        }
        public virtual void UpdateFinish()
        {
        }
        public virtual void UpdateRevive()
        {
        }
        public virtual void UpdateData()
        {
        }
        public virtual void ShowPassAni()
        {
            // Resetting to 0 first makes the fill animation always start from empty.
            progress.fillAmount = 0;
            // When the one-second DOTween fill finishes, passTask runs and pays the award.
            progress.DOFillAmount(100, 1f).OnComplete(() => {
                passTask(this);
            });
        }
        /// <summary>
        /// Forwards to PassAchievement on the given instance; ShowPassAni passes itself.
        /// </summary>
        private void passTask(Achievement achi)
        {
            achi.PassAchievement();

        }
    }

    
}

namespace Telretor.Application.Achie
{
    /// <summary>
    /// Serializable so its fields can be edited inside the references list in the inspector.
    /// </summary>
    [System.Serializable]
    public class AchievementEntity
    {
        public enum Category 
        {
            NONE = 0,
            SINGLELV = 1,
            SUMMATION = 2,
            CONTIMUITY = 3,
        }
        public enum Action {
            NONE = 0,
            PASS_LV_FIRST = 1,
            PASS_LV_NO_COIN = 2,
            COIN_GREATE = 3,
            COIN_EQUAL = 4,
        }
        public Category category;
        public Action action;
        public int Index;
        public string name;
        public string nameEn;
        public int count;
        public int count2;
        /// <summary>
        /// Number of coins PassAchievement adds to controller.counter when this task is passed.
        /// </summary>
        public int award;
        public virtual void Reset() {
                
        }
        public virtual void Save(bool recursive = false)
        {

        }
        /// <summary>
        /// Returns name when I18NManager reports a Chinese locale, otherwise nameEn.
        /// </summary>
        public virtual string GetName()
        {
            if (I18NManager.Instance.IsChinese())
            {
                return this.name;
            }
            else
            {
                return this.nameEn;
            }
        }
    }
}

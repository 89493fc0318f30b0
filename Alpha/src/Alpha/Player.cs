/*
 * Keeps one player's persistent game state in a DataTree of values with dotted keys such as
 * "Player.Money" and "Stats.Turns", and writes that tree to a binary save file under the
 * application's persistent data path. Most properties read straight from the tree with a default
 * and write back through a setter that sets the dirty flag. Money, Turns, Consul, Fee, MoneySpend,
 * NextQuestTime and Language also keep a cached field that stands for "not read yet" until first
 * use. Some setters also raise game events through Events.Instance or advance achievements through
 * AchievementProgress. File loading, saving, removal and synchronization do nothing unless the
 * instance is the one held in RealPlayer. LoadFromFile must succeed before SaveToFile will write
 * anything.
 */
using System;
using System.IO;
using UnityEngine;

namespace Alpha
{
	public class Player
	{
		public event AchievementCompleteDelegate AchievementComplete;

		/// <summary>
		/// Raises AchievementComplete with the given achievement when at least one handler is
		/// attached; with no handlers it does nothing.
		/// </summary>
		protected internal void OnAchievementComplete(Achievement achv)
		{
			if (this.AchievementComplete != null)
			{
				this.AchievementComplete(achv);
			}
		}

		/// <summary>
		/// Created on first access. SaveToFile serializes it into the "Achievements" node of the
		/// tree, and LoadFromFile fills it back from that node.
		/// </summary>
		public AchievementsCollection Achievements
		{
			get
			{
				if (this._achievements == null)
				{
					this._achievements = new AchievementsCollection();
				}
				return this._achievements;
			}
		}

		/// <summary>
		/// Created on first access. It is stored under the "Leaderboards" node in the same way as
		/// Achievements.
		/// </summary>
		public LeaderboardsCollection Leaderboards
		{
			get
			{
				if (this._leaderboards == null)
				{
					this._leaderboards = new LeaderboardsCollection();
				}
				return this._leaderboards;
			}
		}

		/// <summary>
		/// Creates a Player on first read if none is set. Assigning a different Player makes that
		/// object the one the file and sync methods act on; any other instance skips them.
		/// </summary>
		public static Player RealPlayer
		{
			get
			{
				if (Player._instance == null)
				{
					Player._instance = new Player();
				}
				return Player._instance;
			}
			set
			{
				Player._instance = value;
			}
		}

		/// <summary>
		/// Compares object references, so an equal-looking copy is not the real player.
		/// </summary>
		public bool IsRealPlayer
		{
			get
			{
				return this == Player._instance;
			}
		}

		public Player()
		{
			this._dataRoot = new DataTree();
		}

		public DataTreeNode DataRoot
		{
			get
			{
				return this._dataRoot;
			}
		}

		/// <summary>
		/// Builds three sibling paths from one name, with null treated as "player.dat". For
		/// "player.dat" they are &lt;persistentDataPath&gt;/player.dat, the same path with "_old"
		/// appended, and the same path with "_tmp" appended.
		/// </summary>
		private void GetFilenames(string filename, out string currentName, out string oldName, out string tempName)
		{
			if (filename == null)
			{
				filename = "player.dat";
			}
			currentName = Application.persistentDataPath + "/" + filename;
			oldName = currentName + "_old";
			tempName = currentName + "_tmp";
		}

		/// <summary>
		/// Writes nothing before a successful LoadFromFile, or when nothing is dirty unless force
		/// is true. That way an unloaded, empty tree never replaces an existing save.
		/// </summary>
		public void SaveToFile(string filename = null, bool force = false)
		{
			if (!this.IsRealPlayer)
			{
				return;
			}
			if (!this._isLoaded || (!this.dirty && !force))
			{
				return;
			}
			// Achievements and leaderboards are serialized into the tree first, so the stream
			// written below holds their current state.
			this.Achievements.Serialize(this._dataRoot.GetNode("Achievements", true));
			this.Leaderboards.Serialize(this._dataRoot.GetNode("Leaderboards", true));
			QuestManager.Instance.SaveProgress();
			string currentPath;
			string oldPath;
			string tempPath;
			this.GetFilenames(filename, out currentPath, out oldPath, out tempPath);
			FileStream fileStream = File.Create(tempPath);
			if (fileStream == null)
			{
				return;
			}
			BinaryWriter binaryWriter = new BinaryWriter(fileStream);
			// The literal 1 is an int, so this writes a 4-byte Int32 header that LoadFromFile
			// reads back and requires to be at least 1.
			binaryWriter.Write(1);
			this._dataRoot.SaveToStream(binaryWriter);
			binaryWriter.Close();
			// The new data goes to the temp file first. The current save is then moved to _old,
			// and only after that does temp become current. If the process stops between the two
			// moves, _old still holds the previous save, and LoadFromFile falls back to it.
			if (File.Exists(currentPath))
			{
				if (File.Exists(oldPath))
				{
					File.Delete(oldPath);
				}
				File.Move(currentPath, oldPath);
			}
			File.Move(tempPath, currentPath);
			// Cleared only after the final move, so if any earlier step throws, the state stays
			// dirty.
			this.dirty = false;
		}

		/// <summary>
		/// Reads the current save, or the _old copy if there is no current save. If neither exists,
		/// it still deserializes from the in-memory tree and marks the player as loaded, which lets
		/// later saves proceed.
		/// </summary>
		public void LoadFromFile(string filename = null)
		{
			if (!this.IsRealPlayer)
			{
				return;
			}
			string currentPath;
			string oldPath;
			string tempPath;
			this.GetFilenames(filename, out currentPath, out oldPath, out tempPath);
			FileStream fileStream = null;
			if (File.Exists(currentPath))
			{
				fileStream = File.OpenRead(currentPath);
			}
			else if (File.Exists(oldPath))
			{
				fileStream = File.OpenRead(oldPath);
			}
			if (fileStream != null)
			{
				BinaryReader binaryReader = new BinaryReader(fileStream);
				int header = binaryReader.ReadInt32();
				// A header below 1 returns before _isLoaded is set, so SaveToFile keeps skipping
				// and does not overwrite this file.
				if (header < 1)
				{
					fileStream.Close();
					return;
				}
				this._dataRoot.LoadFromStream(binaryReader);
				fileStream.Close();
			}
			// Runs after the tree is loaded, so achievements and leaderboards are rebuilt from the
			// data just read.
			this.Achievements.Deserialize(this._dataRoot.GetNode("Achievements", false));
			this.Leaderboards.Deserialize(this._dataRoot.GetNode("Leaderboards", false));
			this._isLoaded = true;
			this.dirty = false;
		}

		/// <summary>
		/// Deletes all three paths. File.Delete does not throw when a file is missing. The
		/// in-memory tree and cached fields are left as they are.
		/// </summary>
		public void RemoveSave(string filename = null)
		{
			if (!this.IsRealPlayer)
			{
				return;
			}
			string currentPath;
			string oldPath;
			string tempPath;
			this.GetFilenames(filename, out currentPath, out oldPath, out tempPath);
			File.Delete(currentPath);
			File.Delete(oldPath);
			File.Delete(tempPath);
		}

		/// <summary>
		/// Hands off to the achievement and leaderboard collections, and only for the real player.
		/// </summary>
		public void Synchronize()
		{
			if (!this.IsRealPlayer)
			{
				return;
			}
			this.Achievements.Synchronize();
			this.Leaderboards.Synchronize();
		}

		/// <summary>
		/// Never returns a time earlier than the last one it recorded. If the stored time is 10:00
		/// and the clock now reads 09:50, it returns 10:00 and leaves the stored value unchanged.
		/// When the clock is at or past the stored time, it stores the current time and sets dirty,
		/// which happens on almost every call.
		/// </summary>
		public DateTime SafeUtcNow
		{
			get
			{
				if (this._safeUtcNow == DateTime.MinValue)
				{
					// On first use this seeds from the saved ticks, or from the current UTC time
					// if nothing is stored.
					this._safeUtcNow = new DateTime(this.DataRoot.GetInt64("Player.LastDateTime", DateTime.UtcNow.Ticks));
				}
				DateTime utcNow = DateTime.UtcNow;
				if (utcNow >= this._safeUtcNow)
				{
					this._safeUtcNow = utcNow;
					this.DataRoot.SetInt64("Player.LastDateTime", this._safeUtcNow.Ticks, true);
					this.dirty = true;
				}
				return this._safeUtcNow;
			}
		}

        /// <summary>
        /// Starts from GameConst.STARTING_MONEY when the tree has no value. In the setter, a
        /// decrease is recorded as spending. If the cache holds 500 and 300 is assigned, MoneySpend
        /// and TotalMoneySpend each grow by 200.
        /// </summary>
        public int Money
        {
            get
            {
                if (this._money == -1)
                {
                    this._money = this.DataRoot.GetInt32("Player.Money", GameConst.STARTING_MONEY);
                }
                return this._money;
            }
            set
            {
                // Once dirty is already true from any other change, this branch runs even for an
                // unchanged value. The event is then raised again and the tree is written again.
                this.dirty = (this.dirty || this._money != value);
                if (this.dirty)
                {
                    Events.Instance.Raise(new MoneyChangedEvent(value));
                    // The comparison uses the cached field, which holds -1 until the getter has
                    // run.
                    if (this._money > value)
                    {
                        int spent = this._money - value;
                        this.MoneySpend += spent;
                        this.TotalMoneySpend += spent;
                    }
                    this._money = value;
                    this.DataRoot.SetInt32("Player.Money", value, true);
                }
            }
        }

        /// <summary>
        /// Any change feeds the difference into the "BudgetMaster" achievement before the cache is
        /// updated. For example, going from 200 to 350 adds 150.
        /// </summary>
        public int MoneySpend
        {
            get
            {
                if (this._moneySpend == -1)
                {
                    this._moneySpend = this.DataRoot.GetInt32("Player.MoneySpend", 0);
                }
                return this._moneySpend;
            }
            set
            {
                this.dirty = (this.dirty || this._moneySpend != value);
                if (this.dirty)
                {
                    // The difference is taken against the cached field, which holds -1 until the
                    // getter has run.
                    AchievementProgress.IncreaseBy(RealPlayer.Achievements.FindAchievement("BudgetMaster"), value - this._moneySpend);
                    this._moneySpend = value;
                    this.DataRoot.SetInt32("Player.MoneySpend", value, true);
                }
            }
        }

        /// <summary>
        /// Defaults to 1 when the tree has no value. It raises TurnsChangedEvent with the new value
        /// before storing it.
        /// </summary>
        public int Turns
        {
            get
            {
                if (this._turns == -1)
                {
                    this._turns = this.DataRoot.GetInt32("Player.Turns", 1);
                }
                return this._turns;
            }
            set
            {
                this.dirty = (this.dirty || this._turns != value);
                if (this.dirty)
                {
                    Events.Instance.Raise(new TurnsChangedEvent(value));
                    this._turns = value;
                    this.DataRoot.SetInt32("Player.Turns", value, true);
                }
            }
        }

        /// <summary>
        /// Defaults to GameConst.STARTING_CONSUL. It raises ConsulChangedEvent before storing the
        /// value.
        /// </summary>
        public int Consul
        {
            get
            {
                if (this._consul == -1)
                {
                    this._consul = this.DataRoot.GetInt32("Player.Consul", GameConst.STARTING_CONSUL);
                }
                return this._consul;
            }
            set
            {
                this.dirty = (this.dirty || this._consul != value);
                if (this.dirty)
                {
                    Events.Instance.Raise(new ConsulChangedEvent(value));
                    this._consul = value;
                    this.DataRoot.SetInt32("Player.Consul", value, true);
                }
            }
        }

        /// <summary>
        /// Defaults to 100000 when the tree has no value. It raises FeeChangedEvent before storing
        /// the value.
        /// </summary>
        public int Fee
        {
            get
            {
                if (this._fee == -1)
                {
                    this._fee = this.DataRoot.GetInt32("Player.Fee", 100000);
                }
                return this._fee;
            }
            set
            {
                this.dirty = (this.dirty || this._fee != value);
                if (this.dirty)
                {
                    Events.Instance.Raise(new FeeChangedEvent(value));
                    this._fee = value;
                    this.DataRoot.SetInt32("Player.Fee", value, true);
                }
            }
        }

        /// <summary>
        /// Kept only in memory. It is not written to the tree, so it is lost on reload.
        /// </summary>
        public bool Security
        {
            get
            {
                return this._security;
            }
            set
            {
                this._security = value;
            }
        }

        /// <summary>
        /// Becomes true when no next-quest time is stored, and nothing in this class sets it back
        /// to false.
        /// </summary>
        public bool FirstLaunch
        {
            get
            {
                if (this.NextQuestTime == DateTime.MinValue)
                {
                    this._firstLaunch = true;
                }
                return this._firstLaunch;
            }
        }

        /// <summary>
        /// DateTime.MinValue means "not set". While the tree also holds no value, every read goes
        /// back to the tree.
        /// </summary>
        public DateTime NextQuestTime
        {
            get
            {
                if (this._nextQuestTime == DateTime.MinValue)
                {
                    this._nextQuestTime = new DateTime(this.DataRoot.GetInt64("Player.NextQuestTime", DateTime.MinValue.Ticks));
                }
                return this._nextQuestTime;
            }
            set
            {
                // Always marks the state dirty, even when the same time is assigned again.
                this.dirty = true;
                this._nextQuestTime = value;
                this.DataRoot.SetInt64("Player.NextQuestTime", value.Ticks, true);
            }
        }

        /// <summary>
        /// The three social-login flags default to true and always set dirty when assigned.
        /// </summary>
        public bool FBFirstLogin
		{
			get
			{
				return this.DataRoot.GetBoolean("Stats.FBFirstLogin", true);
			}
			set
			{
				this.DataRoot.SetBoolean("Stats.FBFirstLogin", value, true);
				this.dirty = true;
			}
		}

		public bool TWFirstLogin
		{
			get
			{
				return this.DataRoot.GetBoolean("Stats.TWFirstLogin", true);
			}
			set
			{
				this.DataRoot.SetBoolean("Stats.TWFirstLogin", value, true);
				this.dirty = true;
			}
		}

		public bool VKFirstLogin
		{
			get
			{
				return this.DataRoot.GetBoolean("Stats.VKFirstLogin", true);
			}
			set
			{
				this.DataRoot.SetBoolean("Stats.VKFirstLogin", value, true);
				this.dirty = true;
			}
		}

		/// <summary>
		/// Lifetime statistics under "Stats." read the tree on every access. Each assignment sets
		/// dirty without checking whether the value changed.
		/// </summary>
		public int TotalTurns
		{
			get
			{
				return this.DataRoot.GetInt32("Stats.Turns", 0);
			}
			set
			{
				this.DataRoot.SetInt32("Stats.Turns", value, true);
				this.dirty = true;
			}
		}

		public int TotalMoneySpend
		{
			get
			{
				return this.DataRoot.GetInt32("Stats.MoneySpend", 0);
			}
			set
			{
				this.DataRoot.SetInt32("Stats.MoneySpend", value, true);
				this.dirty = true;
			}
		}

		public int TotalMoneyIncome
		{
			get
			{
				return this.DataRoot.GetInt32("Stats.TotalMoneyIncome", 0);
			}
			set
			{
				// Both achievements advance by the increase over the stored total, which is read
				// before the new value is written. Going from 500 to 800 adds 300 to each.
				AchievementProgress.IncreaseBy(Player.RealPlayer.Achievements.FindAchievement("Rich"), value - this.TotalMoneyIncome);
				AchievementProgress.IncreaseBy(Player.RealPlayer.Achievements.FindAchievement("SoRich"), value - this.TotalMoneyIncome);
				this.DataRoot.SetInt32("Stats.TotalMoneyIncome", value, true);
				this.dirty = true;
			}
		}

		public int ConsulUsed
		{
			get
			{
				return this.DataRoot.GetInt32("Stats.ConsulUsed", 0);
			}
			set
			{
				this.DataRoot.SetInt32("Stats.ConsulUsed", value, true);
				this.dirty = true;
			}
		}

		public int Revolutions
		{
			get
			{
				return this.DataRoot.GetInt32("Stats.Revolutions", 0);
			}
			set
			{
				this.DataRoot.SetInt32("Stats.Revolutions", value, true);
				this.dirty = true;
			}
		}

		public int TotalBribes
		{
			get
			{
				return this.DataRoot.GetInt32("Stats.TotalBribes", 0);
			}
			set
			{
				this.DataRoot.SetInt32("Stats.TotalBribes", value, true);
				this.dirty = true;
			}
		}

		public int TotalJails
		{
			get
			{
				return this.DataRoot.GetInt32("Stats.TotalJails", 0);
			}
			set
			{
				this.DataRoot.SetInt32("Stats.TotalJails", value, true);
				this.dirty = true;
			}
		}

		public int PlotsRemoved
		{
			get
			{
				return this.DataRoot.GetInt32("Stats.PlotsRemoved", 0);
			}
			set
			{
				this.DataRoot.SetInt32("Stats.PlotsRemoved", value, true);
				this.dirty = true;
			}
		}

		public int RedFactionsCount
		{
			get
			{
				return this.DataRoot.GetInt32("Stats.RedFactionsCount", 0);
			}
			// Every assignment also adds one to WarningsCount, whatever value is assigned.
			set
			{
				this.DataRoot.SetInt32("Stats.RedFactionsCount", value, true);
				this.dirty = true;
				this.WarningsCount++;
			}
		}

		public int WarningsCount
		{
			get
			{
				return this.DataRoot.GetInt32("Stats.WarningsCount", 0);
			}
			set
			{
				this.DataRoot.SetInt32("Stats.WarningsCount", value, true);
				this.dirty = true;
			}
		}

		public int PlotsCount
		{
			get
			{
				return this.DataRoot.GetInt32("Stats.PlotsCount", 0);
			}
			set
			{
				this.DataRoot.SetInt32("Stats.PlotsCount", value, true);
				this.dirty = true;
			}
		}

		public int TotalPlotsCount
		{
			get
			{
				return this.DataRoot.GetInt32("Stats.TotalPlotsCount", 0);
			}
			set
			{
				this.DataRoot.SetInt32("Stats.TotalPlotsCount", value, true);
				this.dirty = true;
			}
		}

		public int YesAnswers
		{
			get
			{
				return this.DataRoot.GetInt32("Stats.YesAnswers", 0);
			}
			set
			{
				this.DataRoot.SetInt32("Stats.YesAnswers", value, true);
				this.dirty = true;
			}
		}

		public int NoAnswers
		{
			get
			{
				return this.DataRoot.GetInt32("Stats.NoAnswers", 0);
			}
			set
			{
				this.DataRoot.SetInt32("Stats.NoAnswers", value, true);
				// Adds 1 to "SayNo" on every assignment, regardless of how far the value moved.
				AchievementProgress.IncreaseBy(Player.RealPlayer.Achievements.FindAchievement("SayNo"), 1);
				this.dirty = true;
			}
		}

		public int WarsVictored
		{
			get
			{
				return this.DataRoot.GetInt32("Stats.WarsVictored", 0);
			}
			set
			{
				this.DataRoot.SetInt32("Stats.WarsVictored", value, true);
				this.dirty = true;
			}
		}

		public int WarsDefeated
		{
			get
			{
				return this.DataRoot.GetInt32("Stats.WarsDefeated", 0);
			}
			set
			{
				this.DataRoot.SetInt32("Stats.WarsDefeated", value, true);
				this.dirty = true;
			}
		}

		public int SecurityKilled
		{
			get
			{
				return this.DataRoot.GetInt32("Stats.SecurityKilled", 0);
			}
			set
			{
				this.DataRoot.SetInt32("Stats.SecurityKilled", value, true);
				this.dirty = true;
			}
		}

		public int AttempAvoided
		{
			get
			{
				return this.DataRoot.GetInt32("Stats.AttempAvoided", 0);
			}
			set
			{
				this.DataRoot.SetInt32("Stats.AttempAvoided", value, true);
				this.dirty = true;
			}
		}

		public int PopularPassions
		{
			get
			{
				return this.DataRoot.GetInt32("Stats.PopularPassions", 0);
			}
			set
			{
				this.DataRoot.SetInt32("Stats.PopularPassions", value, true);
				this.dirty = true;
			}
		}

		/// <summary>
		/// Per-faction counters are stored under "Stats.Factions.Instance.&lt;KeyName&gt;.", built
		/// from the faction's KeyName.
		/// </summary>
		public int GetAudienceCount(Faction faction)
		{
			return this.DataRoot.GetInt32(string.Format("Stats.Factions.Instance.{0}.AudienceCount", faction.KeyName), 0);
		}

		public void SetAudienceCount(Faction faction, int value)
		{
			this.DataRoot.SetInt32(string.Format("Stats.Factions.Instance.{0}.AudienceCount", faction.KeyName), value, true);
			this.dirty = true;
		}

		/// <summary>
		/// Adds up each faction's TotalAudienceCount, not its AudienceCount. With no factions the
		/// total is 0.
		/// </summary>
		public int AllAudienceCount
		{
			get
			{
				int total = 0;
				foreach (Faction faction in Factions.Instance.All)
				{
					total += this.GetTotalAudienceCount(faction);
				}
				return total;
			}
		}

		public int GetGoldCount(Faction faction)
		{
			return this.DataRoot.GetInt32(string.Format("Stats.Factions.Instance.{0}.GoldCount", faction.KeyName), 0);
		}

		public void SetGoldCount(Faction faction, int value)
		{
			this.DataRoot.SetInt32(string.Format("Stats.Factions.Instance.{0}.GoldCount", faction.KeyName), value, true);
			this.dirty = true;
		}

		/// <summary>
		/// Adds up each faction's GoldCount across Factions.Instance.All.
		/// </summary>
		public int GoldCrossGained
		{
			get
			{
				int total = 0;
				foreach (Faction faction in Factions.Instance.All)
				{
					total += this.GetGoldCount(faction);
				}
				return total;
			}
		}

		public int GetTotalAudienceCount(Faction faction)
		{
			return this.DataRoot.GetInt32(string.Format("Stats.Factions.Instance.{0}.TotalAudienceCount", faction.KeyName), 0);
		}

		public void SetTotalAudienceCount(Faction faction, int value)
		{
			this.DataRoot.SetInt32(string.Format("Stats.Factions.Instance.{0}.TotalAudienceCount", faction.KeyName), value, true);
			this.dirty = true;
		}

		/// <summary>
		/// These flags use the shorter prefix "Stats.&lt;KeyName&gt;.", unlike the counters above.
		/// </summary>
		public bool GetWasGold(Faction faction)
		{
			return this.DataRoot.GetBoolean(string.Format("Stats.{0}.WasGold", faction.KeyName), false);
		}

		public bool GetWasRed(Faction faction)
		{
			return this.DataRoot.GetBoolean(string.Format("Stats.{0}.WasRed", faction.KeyName), false);
		}

		/// <summary>
		/// Advances "AllGold" only the first time a faction is marked, so marking the same faction
		/// again does not count twice.
		/// </summary>
		public void SetWasGold(Faction faction)
		{
			if (!this.GetWasGold(faction))
			{
				AchievementProgress.IncreaseBy(Player.RealPlayer.Achievements.FindAchievement("AllGold"), 1);
			}
			this.DataRoot.SetBoolean(string.Format("Stats.{0}.WasGold", faction.KeyName), true, true);
		}

		/// <summary>
		/// Advances "Hitler" only the first time a given faction is marked red.
		/// </summary>
		public void SetWasRed(Faction faction)
		{
			if (!this.GetWasRed(faction))
			{
				AchievementProgress.IncreaseBy(Player.RealPlayer.Achievements.FindAchievement("Hitler"), 1);
			}
			this.DataRoot.SetBoolean(string.Format("Stats.{0}.WasRed", faction.KeyName), true, true);
		}

		/// <summary>
		/// The getter reads the tree each time. The setter writes only when the value changed or
		/// another change has already set dirty.
		/// </summary>
		public bool IsApplicationRated
		{
			get
			{
				return this.DataRoot.GetBoolean("Game.IsRated", false);
			}
			set
			{
				this.dirty = (this.dirty || this.IsApplicationRated != value);
				if (this.dirty)
				{
					this.DataRoot.SetBoolean("Game.IsRated", value, true);
				}
			}
		}

		/// <summary>
		/// If no language is stored, it picks "ru-RU" when the system language is Russian and
		/// "en-US" otherwise. It then writes that choice back and sets dirty, so the choice
		/// persists on the next save.
		/// </summary>
		public string Language
		{
			get
			{
				if (this._language == null)
				{
					this._language = this.DataRoot.GetString("Game.Language", null);
					if (this._language == null)
					{
						if (UnityEngine.Application.systemLanguage == SystemLanguage.Russian)
						{
							this._language = "ru-RU";
						}
						else
						{
							this._language = "en-US";
						}
						this.dirty = true;
						this.DataRoot.SetString("Game.Language", this._language, true);
					}
				}
				return this._language;
			}
			set
			{
				// The comparison is against the cached field, which is still null if the getter
				// has never run.
				this.dirty = (this.dirty || this._language != value);
				if (this.dirty)
				{
					this._language = value;
					this.DataRoot.SetString("Game.Language", value, true);
				}
			}
		}

		/// <summary>
		/// A stored 0 means "not set yet". The first read records the current local time in ticks,
		/// unlike SafeUtcNow, which uses UTC.
		/// </summary>
		public long FirstStartTimeStamp
		{
			get
			{
				long num = this.DataRoot.GetInt64("Player.FirstStartTimeStamp", 0L);
				if (num == 0L)
				{
					num = DateTime.Now.Ticks;
					this.DataRoot.SetInt64("Player.FirstStartTimeStamp", num, true);
					this.dirty = true;
				}
				return num;
			}
		}

		public long InGameTicks
		{
			get
			{
				return this.DataRoot.GetInt64("Player.InGameTicks", 0L);
			}
			set
			{
				this.DataRoot.SetInt64("Player.InGameTicks", value, true);
				this.dirty = true;
			}
		}

		/// <summary>
		/// Audio and tutorial flags default to true until a false value is saved. Their setters
		/// write only when the value changes or dirty is already set.
		/// </summary>
		public bool MusicEnabled
		{
			get
			{
				return this.DataRoot.GetBoolean("Player.MusicEnabled", true);
			}
			set
			{
				this.dirty = (this.dirty || this.MusicEnabled != value);
				if (this.dirty)
				{
					this.DataRoot.SetBoolean("Player.MusicEnabled", value, true);
				}
			}
		}

		public bool SfxEnabled
		{
			get
			{
				// The stored key is spelled differently from the property. Changing it would make
				// existing saves fall back to the default of true.
				return this.DataRoot.GetBoolean("Player.SxfEnabled", true);
			}
			set
			{
				this.dirty = (this.dirty || this.SfxEnabled != value);
				if (this.dirty)
				{
					this.DataRoot.SetBoolean("Player.SxfEnabled", value, true);
				}
			}
		}

		public bool LaunchWarScenario
		{
			get
			{
				return this.DataRoot.GetBoolean("Player.LaunchWarScenario", true);
			}
			set
			{
				// Sets dirty on every assignment, unlike the neighbouring flags.
				this.dirty = true;
				this.DataRoot.SetBoolean("Player.LaunchWarScenario", value, true);
			}
		}

		public bool IsMainTutorial
		{
			get
			{
				return this.DataRoot.GetBoolean("Player.IsMainTutorial", true);
			}
			set
			{
				this.dirty = (this.dirty || this.IsMainTutorial != value);
				if (this.dirty)
				{
					this.DataRoot.SetBoolean("Player.IsMainTutorial", value, true);
				}
			}
		}

		public bool IsQuestionTutorial
		{
			get
			{
				return this.DataRoot.GetBoolean("Player.IsQuestionTutorial", true);
			}
			set
			{
				this.dirty = (this.dirty || this.IsQuestionTutorial != value);
				if (this.dirty)
				{
					this.DataRoot.SetBoolean("Player.IsQuestionTutorial", value, true);
				}
			}
		}

		public bool IsReportTutorial
		{
			get
			{
				return this.DataRoot.GetBoolean("Player.IsReportTutorial", true);
			}
			set
			{
				this.dirty = (this.dirty || this.IsReportTutorial != value);
				if (this.dirty)
				{
					this.DataRoot.SetBoolean("Player.IsReportTutorial", value, true);
				}
			}
		}

		public bool IsSecondAudienceTutorial
		{
			get
			{
				return this.DataRoot.GetBoolean("Player.IsSecondAudienceTutorial", true);
			}
			set
			{
				this.dirty = (this.dirty || this.IsSecondAudienceTutorial != value);
				if (this.dirty)
				{
					this.DataRoot.SetBoolean("Player.IsSecondAudienceTutorial", value, true);
				}
			}
		}

		public bool IsConsulTutorial
		{
			get
			{
				return this.DataRoot.GetBoolean("Player.IsConsulTutorial", true);
			}
			set
			{
				this.dirty = (this.dirty || this.IsConsulTutorial != value);
				if (this.dirty)
				{
					this.DataRoot.SetBoolean("Player.IsConsulTutorial", value, true);
				}
			}
		}

		public bool IsGoldCrossTutorial
		{
			get
			{
				return this.DataRoot.GetBoolean("Player.IsGoldCrossTutorial", true);
			}
			set
			{
				this.dirty = (this.dirty || this.IsGoldCrossTutorial != value);
				if (this.dirty)
				{
					this.DataRoot.SetBoolean("Player.IsGoldCrossTutorial", value, true);
				}
			}
		}

		public bool IsWarningTutorial
		{
			get
			{
				return this.DataRoot.GetBoolean("Player.IsWarningTutorial", true);
			}
			set
			{
				this.dirty = (this.dirty || this.IsWarningTutorial != value);
				if (this.dirty)
				{
					this.DataRoot.SetBoolean("Player.IsWarningTutorial", value, true);
				}
			}
		}

		public bool IsPlotTutorial
		{
			get
			{
				return this.DataRoot.GetBoolean("Player.IsPlotTutorial", true);
			}
			set
			{
				this.dirty = (this.dirty || this.IsPlotTutorial != value);
				if (this.dirty)
				{
					this.DataRoot.SetBoolean("Player.IsPlotTutorial", value, true);
				}
			}
		}

		public bool IsJailTutorial
		{
			get
			{
				return this.DataRoot.GetBoolean("Player.IsJailTutorial", true);
			}
			set
			{
				this.dirty = (this.dirty || this.IsJailTutorial != value);
				if (this.dirty)
				{
					this.DataRoot.SetBoolean("Player.IsJailTutorial", value, true);
				}
			}
		}

		public bool IsQuestTutorial
		{
			get
			{
				return this.DataRoot.GetBoolean("Player.IsQuestTutorial", true);
			}
			set
			{
				this.dirty = (this.dirty || this.IsQuestTutorial != value);
				if (this.dirty)
				{
					this.DataRoot.SetBoolean("Player.IsQuestTutorial", value, true);
				}
			}
		}

		public bool IsOverflowTutorial
		{
			get
			{
				return this.DataRoot.GetBoolean("Player.IsOverflowTutorial", true);
			}
			set
			{
				this.dirty = (this.dirty || this.IsOverflowTutorial != value);
				if (this.dirty)
				{
					this.DataRoot.SetBoolean("Player.IsOverflowTutorial", value, true);
				}
			}
		}

		public bool YouCanEarnTutorial
		{
			get
			{
				return this.DataRoot.GetBoolean("Player.YouCanEarnTutorial", true);
			}
			set
			{
				this.dirty = (this.dirty || this.YouCanEarnTutorial != value);
				if (this.dirty)
				{
					this.DataRoot.SetBoolean("Player.YouCanEarnTutorial", value, true);
				}
			}
		}

		public bool AttemptTutorial
		{
			get
			{
				return this.DataRoot.GetBoolean("Player.AttemptTutorial", true);
			}
			set
			{
				this.dirty = (this.dirty || this.AttemptTutorial != value);
				if (this.dirty)
				{
					this.DataRoot.SetBoolean("Player.AttemptTutorial", value, true);
				}
			}
		}

		public bool EndAttemptTutorial
		{
			get
			{
				return this.DataRoot.GetBoolean("Player.EndAttemptTutorial", true);
			}
			set
			{
				this.dirty = (this.dirty || this.EndAttemptTutorial != value);
				if (this.dirty)
				{
					this.DataRoot.SetBoolean("Player.EndAttemptTutorial", value, true);
				}
			}
		}

		public bool BuySecurityTutorial
		{
			get
			{
				return this.DataRoot.GetBoolean("Player.BuySecurityTutorial", true);
			}
			set
			{
				this.dirty = (this.dirty || this.BuySecurityTutorial != value);
				if (this.dirty)
				{
					this.DataRoot.SetBoolean("Player.BuySecurityTutorial", value, true);
				}
			}
		}

		public bool PassionTutorial
		{
			get
			{
				return this.DataRoot.GetBoolean("Player.PassionTutorial", true);
			}
			set
			{
				this.dirty = (this.dirty || this.PassionTutorial != value);
				if (this.dirty)
				{
					this.DataRoot.SetBoolean("Player.PassionTutorial", value, true);
				}
			}
		}

		public bool WarTutorial
		{
			get
			{
				return this.DataRoot.GetBoolean("Player.WarTutorial", true);
			}
			set
			{
				this.dirty = (this.dirty || this.WarTutorial != value);
				if (this.dirty)
				{
					this.DataRoot.SetBoolean("Player.WarTutorial", value, true);
				}
			}
		}

		/// <summary>
		/// Holds every persisted value. It is created once in the constructor, filled by
		/// LoadFromFile and written by SaveToFile.
		/// </summary>
		private DataTree _dataRoot;

		private static Player _instance = null;

		/// <summary>
		/// Set only by LoadFromFile. Until it is set, SaveToFile returns without writing.
		/// </summary>
		private bool _isLoaded;

		/// <summary>
		/// Set by setters and by some getters that create default values. Cleared after a load or a
		/// completed save, and checked by SaveToFile unless force is true.
		/// </summary>
		protected bool dirty;

		private AchievementsCollection _achievements;

		private LeaderboardsCollection _leaderboards;

		/// <summary>
		/// A value of -1 in these cached fields means the tree has not been read yet.
		/// </summary>
		private int _money = -1;

		private int _turns = -1;

		private int _consul = -1;

		private int _fee = -1;

		private int _moneySpend = -1;

		/// <summary>
		/// Public field kept only in memory and never written to the tree.
		/// </summary>
		public bool IsActiveConsul;

		private DateTime _safeUtcNow = DateTime.MinValue;

		/// <summary>
		/// Public field kept only in memory and never written to the tree.
		/// </summary>
		public bool NeedToTurnsUp;

		private bool _security;

		private bool _firstLaunch;

		private DateTime _nextQuestTime = DateTime.MinValue;

		/// <summary>
		/// null means "not read yet". The getter fills it from the tree or from the system
		/// language.
		/// </summary>
		private string _language;
	}
}

/*
 * Keeps achievement metadata and a completion percentage for each one, plus a collection that
 * indexes achievements by id and persists their progress. The collection listens for answer events
 * and raises AchievementProgress for every achievement that lists the answered id. IsGained later
 * compares that progress with Count. Percent updates only ever rise, run under SyncRoot, and mark
 * the collection modified until Serialize or Deserialize clears the flag. Deserialize restores
 * only achievements already declared, so declaring must come before loading.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Alpha {
public class Achievement {

	string _id;
	string _caption;
	string _description;
	string _pictureUrl;
	/// <summary>
	/// Threshold that IsGained compares against the progress value held by AchievementProgress.
	/// </summary>
	int _count;
	string _name;
	bool _oneSession;
	/// <summary>
	/// Each AnswerEvent whose id matches an entry here adds 1 to this achievement's progress.
	/// </summary>
	int[] _answerIds;

	SynchronizationState _syncstate;
	float _percent;

	// Public interface
	public Achievement(string id) {
		_id = id;
	}
	
	public Achievement(string name,
					   int count, 
					   bool oneSession,
					   string pictureUrl,
					   params int[] answers) {

		// The id comes from AssemblySettings rather than from the name itself; caption and
		// description become keys built from the name, e.g. name "Win" gives "Ach.Win.Title".
		_id = AssemblySettings.Instance.GetAchievementId(name);
		_caption = string.Format("Ach.{0}.Title", name);
		_description = string.Format("Ach.{0}.Description", name);
		_count = count;
		_name = name;
		_oneSession = oneSession;
		_pictureUrl = pictureUrl;
		_answerIds = answers;
	}

	public string Id {
		get { return _id; }
	}
	
	public string Caption {
		get { return _caption; }
		set { _caption = value; }
	}
	
	public string Description {
		get { return _description; }
		set { _description = value; }
	}

	public string PictureUrl {
		get { return _pictureUrl; }
		set { _pictureUrl = value; }
	}
	
	public int Count {
		get { return _count; }
		set { _count = value; }
	}

	public string Name {
		get { return _name; }
		set { _name = value; }
	}
	
	public bool OneSession {
		get { return _oneSession; }
		set { _oneSession = value; }
	}

	public int[] AnswerIds {
		get { return _answerIds; }
	}

	public bool IsGained {
		// Uses the AchievementProgress counter, not _percent, so an achievement can be gained
		// while PercentComplete is below 100, and the reverse can also happen.
		get { return AchievementProgress.GetData(this) >= Count; }
	}

	public SynchronizationState SynchronizationState {
		get { return _syncstate; }
		internal set { _syncstate = value; }
	}

	public float PercentComplete {
		get { return _percent; }
	}

	protected internal void SetPercentComplete(float percent, bool raiseEvents = true) {
		// Clamping comes first, so 120 is stored as 100. Setting the current value again returns
		// early, which keeps the sync state and avoids raising the completion event twice.
		percent = Mathf.Clamp(percent, 0, 100);
		if (_percent == percent) return;

		_percent = percent;
		_syncstate = SynchronizationState.NotSynchronized;
		
		// The event fires only when the clamped value is exactly 100 and the caller has not
		// suppressed events.
		if (raiseEvents && _percent == 100) {
			Player.RealPlayer.OnAchievementComplete(this);
		}
	}

	public void Serialize(DataTreeNode node) {
		node.SetFloat("percent", _percent);
		// The sync state is stored as a byte. Deserialize casts it back and uses 0 when the key is
		// missing.
		node.SetByte("syncstate", (byte)_syncstate);
	}

	public void Deserialize(DataTreeNode node) {
		// A null node means the saved data has no entry for this achievement, so the current
		// values are kept.
		if (node == null) return;
		
		_percent = node.GetFloat("percent", 0);
		_syncstate = (SynchronizationState)node.GetByte("syncstate", 0);
	}
}

//--------------------------------------------------------------------------------------------------------------------//

public class AchievementsCollection {

	/// <summary>
	/// Keyed by Id. For an achievement built from a name, that Id is the value AssemblySettings
	/// returned.
	/// </summary>
	protected Dictionary<string, Achievement> _achievements = new Dictionary<string,Achievement>();

	protected bool _isModified = false;
	protected bool _inProgress = false;
	protected List<Achievement> _achievementsPending;

	/// <summary>
	/// Guards percent updates and the Serialize/Deserialize passes, so that saving does not
	/// interleave with a change.
	/// </summary>
	public readonly object SyncRoot = new object();
	
	// Non public interface
	protected internal AchievementsCollection() {
		// Subscribes at construction, so every answer event scans all achievements.
		Events.Instance.AddListener<AnswerEvent>(OnAnswerEvent);
	}
	
	public bool IsInProgress {
		get { return _inProgress; }
	}
	
	public bool IsModified {
		get { return _isModified; }
	}
	
	public Dictionary<string, Achievement>  All {
		get {
			// Loads achievements lazily the first time the dictionary is read while empty.
			if (_achievements.Count == 0)
				Help.LoadAchievements();
			
			return _achievements;
		}
	}
	
	void OnAnswerEvent(AnswerEvent e) {
		foreach (Achievement a in All.Values) {
			if (a.AnswerIds == null) continue;
			// Matching is per entry, so an id listed twice in AnswerIds adds 2 for one answer.
			foreach (int id in a.AnswerIds)
				if (id == e.AnswerId)
					AchievementProgress.IncreaseBy(a, 1);
		}
	}

	public Achievement FindAchievement(string id) {
		Achievement achv = null;
		_achievements.TryGetValue (id, out achv);
		
		// A second lookup through AssemblySettings lets callers pass the achievement name instead
		// of its mapped id.
		if (achv == null) _achievements.TryGetValue (AssemblySettings.Instance.GetAchievementId(id), out achv);

		return achv;
	}
	
	public void DeclareAchievement(Achievement achv) {
		if (_inProgress)
			throw new System.Exception("Can't declare achievement when synchronization in progress");
		
		// The duplicate check goes through FindAchievement, so it also catches a name that maps to
		// an existing id.
		if (FindAchievement(achv.Id) != null)
			throw new System.Exception( string.Format("Achievement '{0}' already exists", achv.Id) );

		_achievements.Add(achv.Id, achv);
	}
	
	public void UpdateAchievement(string id, float percent, bool raiseEvents = true) {
		Achievement achv = FindAchievement(id);
		if (achv == null) {
			Debug.Log( string.Format("Achievement '{0}' is not declared", id) );
			return;
		}

		UpdateAchievement(achv, percent, raiseEvents);
	}
	
	public void UpdateAchievement(Achievement achv, float percent, bool raiseEvents = true) {
		if (achv == null) return;
		
		percent = Mathf.Clamp(percent, 0, 100);

		lock (SyncRoot) {
			// Only increases are applied: with 40 stored, an update of 30 is ignored and 60 is
			// applied. An update of 150 clamps to 100 and is ignored if 100 is already stored.
			if (achv.PercentComplete < percent) {
				achv.SetPercentComplete(percent, raiseEvents);
				_isModified = true;
			}
		}
	}
	
	internal virtual void Synchronize() {
	}
	
	public void Serialize(DataTreeNode node) {

		lock (SyncRoot) {
			foreach (KeyValuePair<string, Achievement> kv in _achievements) {
				// Creates one child node per id. GetNode splits on '.' and '/', so an id
				// containing those characters becomes a nested path.
				kv.Value.Serialize( node.GetNode(kv.Key, true) );
			}
			
			_isModified = false;
		}
	}
	
	public void Deserialize(DataTreeNode node) {
		
		lock (SyncRoot) {
			if (node != null) {
				foreach (KeyValuePair<string, Achievement> kv in _achievements) {
					// GetNode without create returns null for an id that was never saved, and
					// Achievement.Deserialize then leaves that achievement unchanged.
					kv.Value.Deserialize( node.GetNode(kv.Key, false) );
				}
			}
			
			_isModified = false;
		}
	}
}

} // namespace Alpha
